/*
 * Holds filter fields that are all nullable, so any criterion can be left null. buscaResumida and
 * possuiImagem are bool? with three states, and buscaGeral is a single general term.
 */
namespace Smart.Application.DTO.Paciente
{
    public class DTOPacienteFiltro
    {
        public string? PacNome { get; set; }
        public string? PacNomeSocial { get; set; }
        public int? PacReg { get; set; }
        public int? PacPront { get; set; }
        public string? PacNumcpf { get; set; }
        public string? PacNumrg { get; set; }
        public string? PacSexo { get; set; }
        public string? PacFone { get; set; }
        public bool? buscaResumida { get; set; }
        public bool? possuiImagem { get; set; }

        public int? Idade { get; set; }

        public string? buscaGeral { get; set; }
    }
}
