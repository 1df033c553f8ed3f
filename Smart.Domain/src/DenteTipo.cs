/*
 * Pairs an int DenteTipoCod with a name and has no behavior.
 */
namespace Smart.Domain.Entities
{
    public class DenteTipo
    {
        
        public int  DenteTipoCod { get; set; }
        public string  DenteTipoNome { get; set; }
    }
}
