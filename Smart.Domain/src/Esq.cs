/*
 * Plain Esq record: two required string codes plus short numbers and many optional strings, with
 * no behaviour.
 */
namespace Smart.Domain.Entities;

public partial class Esq
{
    public string EsqAdpTipo { get; set; } = null!;

    public string EsqAdpCod { get; set; } = null!;

    /// <summary>
    /// EsqNum, EsqAsc and EsqOrdem are short, so only values from -32768 to 32767 fit.
    /// </summary>
    public short EsqNum { get; set; }

    public short EsqAsc { get; set; }

    public string? EsqTipo { get; set; }

    public string? EsqCod { get; set; }

    public string? EsqDose { get; set; }

    public string? EsqUnid { get; set; }

    public string? EsqUso { get; set; }

    public string? EsqVia { get; set; }

    public string? EsqQtd { get; set; }

    public string? EsqUnidqt { get; set; }

    public short? EsqOrdem { get; set; }

    public string? EsqDescr { get; set; }

    public string? EsqCalendario { get; set; }

    public string? EsqTxt { get; set; }

    public string? EsqTxtPrescr { get; set; }

    public string? EsqBmoCod { get; set; }

    public string? EsqBulDiluente { get; set; }

    /// <summary>
    /// Nullable decimal with no range check, so zero, negative and null values are all accepted.
    /// </summary>
    public decimal? EsqDiluenteQt { get; set; }

    public string? EsqIncluir { get; set; }

    public string? EsqDescrExtendida { get; set; }

    public string? EsqBulGenerico { get; set; }

    public string? EsqConvenio { get; set; }

    public string? EsqCnvModo { get; set; }

    public string? EsqTapCod { get; set; }
}
