/*
 * Holds one Mte record as auto-properties only, with no methods or validation, so every rule on
 * its values lives in the code that fills or reads it. The non-nullable value members are
 * MteSerie, MteSeq, MtePacReg, MteDthr and MteValor. The non-nullable strings are MteTipo,
 * MteRespNome, MteUsrLogin, MteRespEnder and MteProdRural. Every other member is nullable. Unlike
 * the other entity classes in this folder, it is not declared partial.
 */
using System;

namespace Smart.Domain.Entities;

public class Mte
{
    /// <summary>
    /// MteSerie and MteSeq are plain ints, so an instance created without setting them carries 0 in
    /// both rather than an absent value.
    /// </summary>
    public int MteSerie { get; set; }

    public int MteSeq { get; set; }

    public int MtePacReg { get; set; }

    /// <summary>
    /// The null! initializer only silences nullable warnings, so a new instance still holds null
    /// here until a caller assigns a string.
    /// </summary>
    public string MteTipo { get; set; } = null!;

    /// <summary>
    /// MteDthr is a non-nullable DateTime and reads DateTime.MinValue until assigned, whereas
    /// nullable stamps such as MteDtReg stay null.
    /// </summary>
    public DateTime MteDthr { get; set; }

    /// <summary>
    /// MteValor defaults to 0m, while MteDesconto and MteJuros are decimal?. With lifted operators,
    /// MteValor - MteDesconto is a decimal? that is null whenever MteDesconto is null. For example,
    /// 100m - 10m gives 90m, but 100m - null gives null.
    /// </summary>
    public decimal MteValor { get; set; }

    public string? MteObs { get; set; }

    public string MteRespNome { get; set; } = null!;

    public string? MteNumCpf { get; set; }

    public string? MteRespRg { get; set; }

    public string? MteRespFone { get; set; }

    public string MteRespEnder { get; set; } = null!;

    public decimal? MteDesconto { get; set; }

    public string MteUsrLogin { get; set; } = null!;

    public string? MteIndRecNf { get; set; }

    public string? MteIndPacResp { get; set; }

    /// <summary>
    /// MteOsmSerie is short? while OdontoPlano.OsmSerie is int?, so copying that value here needs
    /// an explicit cast, and anything outside -32768 to 32767 wraps in an unchecked context.
    /// </summary>
    public short? MteOsmSerie { get; set; }

    public int? MteOsm { get; set; }

    public short? MteHspNum { get; set; }

    public int? MteCthNum { get; set; }

    /// <summary>
    /// MteCdeCod is decimal? rather than an integer type, and nothing here restricts it to whole
    /// values.
    /// </summary>
    public decimal? MteCdeCod { get; set; }

    public string? MteNumCgc { get; set; }

    public string? MteInscEst { get; set; }

    public int? MteNfsNumero { get; set; }

    public string? MteNfsTipo { get; set; }

    public string? MteNfsSerie { get; set; }

    public string? MteDelLogica { get; set; }

    public decimal? MteJuros { get; set; }

    public string? MteStatus { get; set; }

    public string? MteDescontoIdent { get; set; }

    public string? MteRecepcao { get; set; }

    public DateTime? MteDtReg { get; set; }

    public string? MteOutrosCcrReceita { get; set; }

    public string? MteOutrosCfoReceita { get; set; }

    public int? MteMccSerieCaixa { get; set; }

    public int? MteMccLoteCaixa { get; set; }

    public string? MteStrRecep { get; set; }

    public string? MteTcaCod { get; set; }

    public string? MteMotivoCancela { get; set; }

    public string? MteUsrLoginCancela { get; set; }

    public DateTime? MteDthrCancela { get; set; }

    public int? MteRdiMteSerieDev { get; set; }

    public int? MteRdiMteSeqDev { get; set; }

    public int? MteRdiSeqDev { get; set; }

    public int? MteMteSerieRec { get; set; }

    public int? MteMteSeqRec { get; set; }

    public string? MteRecExtraEmitente { get; set; }

    public int? MteCpgSerieTroco { get; set; }

    public int? MteCpgNumTroco { get; set; }

    public string? MteFisJur { get; set; }

    public string? MteDescontoJustific { get; set; }

    public string? MteDescontoCateg { get; set; }

    public decimal? MtePercDescIh { get; set; }

    public string? MteIndCopartic { get; set; }

    public DateTime? MteDthrLibPag { get; set; }

    public string? MteEstorno { get; set; }

    public string? MteTipoDesconto { get; set; }

    public string? MteObsDesconto { get; set; }

    public string? MteRespCep { get; set; }

    public int? MteNumRecibo { get; set; }

    public int? MteSerieRecibo { get; set; }

    public DateTime? MteRhpDthrDesconto { get; set; }

    public string? MteTdcCod { get; set; }

    public string? MteIndTdcAuditado { get; set; }

    public string? MteTdcAuditUsr { get; set; }

    public DateTime? MteTdcAuditDthr { get; set; }

    public string? MteTdcExtraInfo { get; set; }

    public string? MteRpsSerie { get; set; }

    public int? MteRpsNum { get; set; }

    /// <summary>
    /// MteRespEndNum is decimal?, not a string, so it accepts only numeric content.
    /// </summary>
    public decimal? MteRespEndNum { get; set; }

    public string? MteRespBairro { get; set; }

    public string? MteRespEmail { get; set; }

    public string? MteCancMotTipo { get; set; }

    public string? MteCancMotCod { get; set; }

    public string? MteInscMun { get; set; }

    public DateTime? MteRespDtNasc { get; set; }

    public int? MteRespPacReg { get; set; }

    public string? MteRespSexo { get; set; }

    public int? MteTipoIcms { get; set; }

    public string? MteRespEndLgr { get; set; }

    public string? MteImportRef { get; set; }

    public DateTime? MteDthrImport { get; set; }

    public int? MteOrpNum { get; set; }

    public string? MteAprovaDescUsr { get; set; }

    public int? MtePpoCod { get; set; }

    /// <summary>
    /// MteProdRural is initialized with null! like the other required strings, so it is null on a
    /// new instance until set.
    /// </summary>
    public string MteProdRural { get; set; } = null!;

    public string? MteRespFinCompl { get; set; }
}
