/*
 * Links the PatCod and Bul strings to a nullable decimal dose and two nullable send date-times,
 * BulDthrEnvio and BulDthrEnvioLocal.
 */
namespace Smart.Domain.Entities;

public class Itbul
{
    public string PatCod { get; set; }
    public string Bul { get; set; }
    public decimal? ItbulDoseAplicada { get; set; }
    public int? ItapPacReg { get; set; }
    public int? ItapHspNum { get; set; }
    public DateTime? BulDthrEnvio { get; set; }
    public DateTime? BulDthrEnvioLocal { get; set; }
}
