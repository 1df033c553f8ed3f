/*
 * Holds one record with a serie/number pair, a date, a material code and MmaStrCod, plus many
 * optional fields; only those five are non-nullable. The class has no behaviour, so the rules
 * linking its many optional references are kept by the code that fills it.
 */
namespace Smart.Domain.Entities;

public class Mma
{
    public int MmaSerie { get; set; }

    public int MmaNum { get; set; }

    /// <summary>
    /// Non-nullable DateTime, so it reads DateTime.MinValue until set, while MmaDataAtual below is
    /// nullable.
    /// </summary>
    public DateTime MmaDataMov { get; set; }

    /// <summary>
    /// MmaQtd and MmaValor are nullable decimals, so a product such as MmaQtd * MmaValor is null
    /// whenever either side is null, e.g. 2m * null.
    /// </summary>
    public decimal? MmaQtd { get; set; }

    public decimal? MmaValor { get; set; }

    public string? MmaTipoOperacao { get; set; }

    public string? MmaUsrLogin { get; set; }

    /// <summary>
    /// MmaIsmSeq, MmaSmaSerie and MmaSmaNum share types and name stems with IsmSeq, IsmSmaSerie and
    /// IsmSmaNum, but all are nullable here.
    /// </summary>
    public int? MmaIsmSeq { get; set; }

    public int MmaMatCod { get; set; }

    public string? MmaSbaCod { get; set; }

    public int? MmaSmaSerie { get; set; }

    public int? MmaSmaNum { get; set; }

    public int? MmaIneNfeNum { get; set; }

    public string? MmaIneNfeSerie { get; set; }

    public string? MmaIneFneCod { get; set; }

    public decimal? MmaIneSeq { get; set; }

    public string? MmaIneNfeTipo { get; set; }

    public DateTime? MmaDataAtual { get; set; }

    public string? MmaInfo { get; set; }

    public string? MmaDoc { get; set; }

    public string? MmaTpdCod { get; set; }

    public string? MmaTipoEs { get; set; }

    /// <summary>
    /// A nullable decimal kept beside the MmaTipoEs string; the class does not require one when the
    /// other is set.
    /// </summary>
    public decimal? MmaTipoEsFator { get; set; }

    public string? MmaSbaTransf { get; set; }

    public DateTime? MmaDtEmprestPrev { get; set; }

    public string MmaStrCod { get; set; } = null!;

    public string? MmaObs { get; set; }

    public int? MmaMemCod { get; set; }

    public int? MmaEmpCod { get; set; }

    public decimal? MmaVlrPm { get; set; }

    public decimal? MmaValorOld { get; set; }

    public string? MmaIndAtivoFixo { get; set; }

    public string? MmaLotNum { get; set; }

    public string? MmaIndCancelada { get; set; }

    public string? MmaIndImpOpmConsig { get; set; }

    public string? MmaCodBarra { get; set; }

    public decimal? MmaValorExterno { get; set; }

    public int? MmaGrSesId { get; set; }

    public string? MmaIndConsig { get; set; }

    public string? MmaConsigFneCod { get; set; }

    public string? MmaIndAplicDireta { get; set; }

    public string? MmaGmmCod { get; set; }

    public int? MmaIneSeqFatConsig { get; set; }

    public string? MmaIndRecebido { get; set; }

    public DateTime? MmaDthrRecebido { get; set; }

    public string? MmaUsrLoginRecebido { get; set; }

    public string? MmaIndRomaneio { get; set; }

    public string? MmaUsrLoginEntrega { get; set; }

    public int? MmaCopSerieFatConsig { get; set; }

    public int? MmaCopNumFatConsig { get; set; }

    public int? MmaIcpSeqFatConsig { get; set; }

    public decimal? MmaSd { get; set; }

    public decimal? MmaSdL { get; set; }

    public string? MmaLmaCod { get; set; }

    /// <summary>
    /// These mirror the MmaSerie/MmaNum pair as nullables, so a record can carry a second
    /// serie/number pair that may be absent.
    /// </summary>
    public int? MmaEmprestMmaSerie { get; set; }

    public int? MmaEmprestMmaNum { get; set; }
}
