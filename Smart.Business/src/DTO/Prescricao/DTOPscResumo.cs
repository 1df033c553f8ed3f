/*
 * Holds one flat record with no behaviour. Five members are non-nullable: PscPac, PscHsp, PscNum,
 * PscDose and PscDoseCalc. The rest are nullable shorts, ints, decimals, DateTimes, strings and
 * one bool. Several properties ending in Descr sit beside properties with the same stem, and
 * nothing in the class links or checks their values.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json;
using Smart.Business.Helpers;

namespace Smart.Business.DTO.Prescricao;

public class DTOPscResumo
{
    public int PscPac { get; set; }
    /// <summary>
    /// PscHsp and PscNum are short, so each holds at most 32767. An unchecked cast from a larger
    /// int wraps around; for example, 40000 becomes -25536.
    /// </summary>
    public short PscHsp { get; set; }
    public short PscNum { get; set; }
    public short? PscAsc { get; set; }
    public short? PscApm { get; set; }
    public DateTime? PscDhini { get; set; }
    public int? PscMed { get; set; }
    public DateTime? PscDhat { get; set; }
    public int? PscMed2 { get; set; }
    public string? PscTip { get; set; }
    /// <summary>
    /// PscDose and PscDoseCalc are non-nullable strings with no initializer, so they are null until
    /// assigned.
    /// </summary>
    public string PscDose { get; set; }
    public string? PscUso { get; set; }
    public string? PscVia { get; set; }
    public string? PscModo { get; set; }
    public string? PscStat { get; set; }
    public string? PscCod { get; set; }
    public string? PscQtd { get; set; }
    public string? PscAdp { get; set; }
    public short? PscApm2 { get; set; }
    public string? PscUnid { get; set; }
    public short? PscOrdem { get; set; }
    public string? PscDescr { get; set; }
    public string? PscUnidqt { get; set; }
    public DateTime? PscDhini0 { get; set; }
    public string? PscTxt { get; set; }
    public string? PscHorAplic { get; set; }
    public string? PscTxtResumido { get; set; }
    public string? PscCalendario { get; set; }
    public string? PscBulDiluente { get; set; }
    public decimal? PscDiluenteQt { get; set; }
    public string? PscQCidTipSistema { get; set; }
    public string? PscQCidCodSistema { get; set; }
    public decimal? PscQCiclos { get; set; }
    public decimal? PscQDuracao { get; set; }
    public decimal? PscQIntervalo { get; set; }
    /// <summary>
    /// PscNumPai has the same short type as PscNum but is nullable, so a null value stays distinct
    /// from zero.
    /// </summary>
    public short? PscNumPai { get; set; }
    public string PscDoseCalc { get; set; }
    public int? PscQCiclo { get; set; }
    public string? PscIndSma { get; set; }
    public int? PscSmaSerie { get; set; }
    public int? PscSmaNum { get; set; }
    public string? PscQCnvCod { get; set; }
    public short? PscNumManut { get; set; }
    public string? PscObs { get; set; }
    public string? PscJustifLanc { get; set; }
    public decimal? PscResCreat { get; set; }
    public int? PscQDia { get; set; }
    public string? PscDiluenteUnid { get; set; }
    public string? PscQCidCod { get; set; }
    public string? PscQEcog { get; set; }
    public string? PscQEstadio { get; set; }
    public string? PscQIndEstadioProv { get; set; }
    public int? PscQPsvAssist { get; set; }
    public string? PscQQmodCod { get; set; }
    public int? PscQScoId { get; set; }
    public decimal? PscSupCorp { get; set; }
    public string? PscIndProprio { get; set; }
    public string? PscJustifLancUrg { get; set; }
    public int? PscInterMtrId { get; set; }
    public int? PscAlergMtrId { get; set; }
    public int? PscDuplicMtrId { get; set; }
    /// <summary>
    /// PscDataInicioDd, PscDataInicioMm and PscDataInicioYyyy are independent nullable ints.
    /// Nothing here validates their combination or ties them to any DateTime property.
    /// </summary>
    public int? PscDataInicioDd { get; set; }
    public int? PscDataInicioMm { get; set; }
    public int? PscDataInicioYyyy { get; set; }
    public string? PscFormaFarmaceutica { get; set; }
    public string? PscJustifRetroativa { get; set; }
    public int? PscDurTrat { get; set; }
    public string? PscIndUsoCont { get; set; }
    public string? PscPrazoUso { get; set; }
    public string? PscCodDescr { get; set; }
    public string? PscUnidDescr { get; set; }
    public string? PscViaDescr { get; set; }
    public string? PscUsoDescr { get; set; }
    public string? PscModoDescr { get; set; }
    public string? PscUniQtDescr { get; set; }
    public int? PscCodIntegraNexodata { get; set; }
    public string? PscTxtReceitaExterna { get; set; }
    /// <summary>
    /// PscReceitaExterna starts as false rather than null, so null appears only if a caller assigns
    /// it explicitly.
    /// </summary>
    public bool? PscReceitaExterna { get; set; } = false;
}
