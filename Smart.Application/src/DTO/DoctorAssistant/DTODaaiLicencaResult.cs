/*
 * Result holder with a Sucesso flag, optional Jwt and MensagemErro, and an integer IdConexao that
 * reads zero when unset.
 */
namespace Smart.Application.DTO.DoctorAssistant
{
    public class DTODaaiLicencaResult
    {
        public bool Sucesso { get; set; }
        public string? Jwt { get; set; }
        public int IdConexao { get; set; }
        public string? MensagemErro { get; set; }
    }
}
