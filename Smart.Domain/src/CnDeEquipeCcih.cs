/*
 * Holds one row of settable fields: seven strings, two nullable date-times and two nullable ints,
 * with no logic; the strings have no initializer and start as null.
 */
namespace Smart.Domain.Entities;

public class CnDeEquipeCcih
{
    public string CndeqCod { get; set; }
    public string CndeqTipo { get; set; }
    public string CndeqEquipe { get; set; }
    public string CndeqPostofixo { get; set; }
    public string CndeqAtivoInativoAll { get; set; }
    public DateTime? CndeqHistoricoData { get; set; }
    public DateTime? CndeqHistoricoDataFim { get; set; }
    public int? CndeqNum { get; set; }
    public int? CndeqCentroCod { get; set; }
    public string CndeqLocCod { get; set; }
    public string CndeqNome { get; set; }
}
