/*
 * ClaimsSmart bundles several strings with a short Serie that reads 0 when unset, and
 * ClaimsSmartLabApoio carries only Usuario. Neither class is partial.
 */
namespace Smart.Domain.Entities;

public class ClaimsSmart
{
    public string Ambiente { get; set; }
    public string Unidade { get; set; }
    public string Usuario { get; set; }
    public string Senha { get; set; }
    public string Setor { get; set; }
    public string GrSesId { get; set; }
    public string Host { get; set; }
    public short Serie { get; set; }
}

public class ClaimsSmartLabApoio
{
    public string Usuario { get; set; }

}
