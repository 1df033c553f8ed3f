/*
 * Carries an integer DenteCod with a DenteNome string that is null until set.
 */
namespace Smart.Application.DTO.OdontogramaMod
{
    public class DTODente
    {
        public int DenteCod { get; set; }
        public string DenteNome { get; set; }
    }
}
