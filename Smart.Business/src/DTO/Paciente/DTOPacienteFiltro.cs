/*
 * Every property is nullable, so an instance can be built with any subset of values set and the
 * rest left null. The class has no logic of its own.
 */
namespace Smart.Business.DTO.Paciente;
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
