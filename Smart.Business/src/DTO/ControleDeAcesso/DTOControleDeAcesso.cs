/*
 * Pairs a function code with a nullable authorization flag.
 */
namespace Smart.Business.DTO.ControleDeAcesso
{
    public class DTOControleDeAcesso
    {
        public string FncCod { get; set; }
        public bool? autorizado { get; set; }
    }
}
