/*
 * Required OdontogramaCod with nullable PacReg and DataIns, plus strings for type, name and
 * inserting user.
 */
namespace Smart.Domain.Entities;

public class OdontoHistGeral
{
    public int? PacReg { get; set; }
    public string TipoOdon { get; set; }
    public DateTime? DataIns { get; set; }
    public string UserNameIns { get; set; }
    public string OdontoNome { get; set; }
    public int OdontogramaCod { get; set; }
}
