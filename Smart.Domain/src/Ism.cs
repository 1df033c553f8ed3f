/*
 * Holds one record as a flat set of auto-properties with no methods or validation, so the class
 * itself enforces no rule on which fields go together. Most fields are nullable. The non-nullable
 * ones are the first three ints, IsmDataAplicacao, IsmMatCod, and the strings IsmStrCod, IsmPriCod
 * and IsmContaDestino. A new instance reads 0, DateTime.MinValue or null for them until they are
 * assigned.
 */
namespace Smart.Domain.Entities;

public class Ism
{
    /// <summary>
    /// IsmSmaSerie, IsmSmaNum and IsmSeq are non-nullable ints, so an unset instance reports 0 for
    /// each rather than null.
    /// </summary>
    public int IsmSmaSerie { get; set; }

    public int IsmSmaNum { get; set; }

    public int IsmSeq { get; set; }

    /// <summary>
    /// Each quantity is a nullable decimal, so null stays distinct from 0; lifted arithmetic yields
    /// null if either operand is null, e.g. 5m + null is null, not 5.
    /// </summary>
    public decimal? IsmQtdeSolicitada { get; set; }

    public decimal? IsmQtdeBaixa { get; set; }

    public decimal? IsmQtdeCompra { get; set; }

    /// <summary>
    /// A non-nullable DateTime: when never assigned it reads as DateTime.MinValue, so an unset
    /// value cannot be told apart from that date.
    /// </summary>
    public DateTime IsmDataAplicacao { get; set; }

    public string? IsmIndAplicDireta { get; set; }

    public string? IsmStatus { get; set; }

    public int IsmMatCod { get; set; }

    /// <summary>
    /// The null! initializer only silences the compiler's nullable warning; the string is still
    /// null until something assigns it.
    /// </summary>
    public string IsmStrCod { get; set; } = null!;

    public decimal? IsmMcoCod { get; set; }

    public string IsmPriCod { get; set; } = null!;

    public int? IsmIcpSeq { get; set; }

    public int? IsmCopSerie { get; set; }

    public int? IsmCopNum { get; set; }

    public string? IsmSbaRep { get; set; }

    public string? IsmIndAplicRep { get; set; }

    public int? IsmKmtCod { get; set; }

    public string IsmContaDestino { get; set; } = null!;

    /// <summary>
    /// IsmKmtNum is decimal? while IsmKmtCod above is int?; converting decimal to int needs an
    /// explicit cast, which truncates any fraction, e.g. 3.7m becomes 3.
    /// </summary>
    public decimal? IsmKmtNum { get; set; }

    public string? IsmAbertaGerouOs { get; set; }

    public decimal? IsmQtdeSolicOriginal { get; set; }

    public string? IsmMatDescExtra { get; set; }

    public string? IsmObs { get; set; }

    public string? IsmUnmCod { get; set; }

    public string? IsmGcpCod { get; set; }

    public decimal? IsmQtdeSolicExtra { get; set; }

    public string? IsmUsrLoginPend { get; set; }

    public DateTime? IsmDthrPend { get; set; }

    public string? IsmJustifLanc { get; set; }

    public string? IsmFalhaOs { get; set; }

    public DateTime? IsmDtPrev { get; set; }

    public short? IsmPscNum { get; set; }

    public string? IsmIndAgenda { get; set; }

    public string? IsmBviCod { get; set; }

    public decimal? IsmQtdeSolicFrac { get; set; }

    public int? IsmPaiSeq { get; set; }

    public string? IsmLotNum { get; set; }

    public decimal? IsmQtdeCobra { get; set; }

    public DateTime? IsmDthrReserva { get; set; }

    /// <summary>
    /// These three share their types and name stems with IsmSmaSerie, IsmSmaNum and IsmSeq but are
    /// nullable, so any of them may be absent on its own.
    /// </summary>
    public int? IsmSmaSerieFatConsig { get; set; }

    public int? IsmSmaNumFatConsig { get; set; }

    public int? IsmIsmSeqFatConsig { get; set; }

    public string? IsmCodBarra { get; set; }

    public string? IsmObsPend { get; set; }

    public DateTime? IsmDthrAgenda { get; set; }

    public int? IsmIvtId { get; set; }

    public string? IsmIndSeparado { get; set; }

    public string? IsmCodBarraSeparado { get; set; }

    public decimal? IsmQtdeSeparado { get; set; }

    public string? IsmNaoAtendeMotTipo { get; set; }

    public string? IsmNaoAtendeMotCod { get; set; }

    public string? IsmNaoAtendeObs { get; set; }

    public int? IsmLipId { get; set; }

    public int? IsmDevolMmaSerie { get; set; }

    public int? IsmDevolMmaNum { get; set; }

    public int? IsmQtAplic { get; set; }

    public string? IsmOrigemFechamento { get; set; }

    public string? IsmIndEstoquePrt { get; set; }

    public int? IsmValFarmMtrId { get; set; }
}
