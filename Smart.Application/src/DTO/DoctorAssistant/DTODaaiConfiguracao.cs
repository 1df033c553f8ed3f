/*
 * Carries a Configurado flag with an ApiKey, a CpfProfissional, an Especialidade and a
 * MotivoIndisponibilidade text.
 */
namespace Smart.Application.DTO.DoctorAssistant
{
    public class DTODaaiConfiguracao
    {
        public bool Configurado { get; set; }
        public string ApiKey { get; set; }
        public string CpfProfissional { get; set; }
        public string MotivoIndisponibilidade { get; set; }
        public string Especialidade { get; set; }
    }
}
