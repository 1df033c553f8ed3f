/*
 * An integration user record. ativo is a string, while ehAdministrador and primeiroAcesso are
 * bools. The two DateTime fields are non-nullable and default to DateTime.MinValue when unset.
 */
namespace Smart.Application.DTO.VelvibexConnect;

public class DTOVelvibexConnectUsuario
{
    public string idLogIntegracao { get; set; }
    public string login { get; set; }
    public string nome { get; set; }
    public string email { get; set; }
    public string senha { get; set; }
    public string ativo { get; set; }
    public bool ehAdministrador { get; set; }
    public bool primeiroAcesso { get; set; }
    public DateTime dataHoraUltimoAcesso { get; set; }
    public DateTime dataCadastro { get; set; }
}
