/*
 * Holds one Cap record as a flat set of auto-properties with no behavior, so any rule about which
 * values belong together must be kept by the code that fills and reads it. Only four members are
 * non-nullable value types: CapPacReg, CapNum, CapDthrIni and CapDthrIniReg. An unset one reads as
 * 0 or DateTime.MinValue rather than null, so a reader cannot tell "unset" from "set to that
 * default". Every other member is nullable and starts null. The class is partial, so another
 * declaration of the same class can add members.
 */
using System;

namespace Smart.Domain.Entities;

public partial class Cap
{
    /// <summary>
    /// A non-nullable int that, with CapNum below, forms the only integer pair in this class that
    /// always carries a value.
    /// </summary>
    public int CapPacReg { get; set; }

    public int CapNum { get; set; }

    public DateTime CapDthrIni { get; set; }

    /// <summary>
    /// Nullable, unlike CapDthrIni, so a record can have a start and no end; check HasValue before
    /// comparing it with CapDthrIni.
    /// </summary>
    public DateTime? CapDthrFim { get; set; }

    public string? CapCnvCod { get; set; }

    /// <summary>
    /// CapCidTip and CapCidCod have the same two-string shape as CidTip and CidCod in Cid. The
    /// numbered pairs 2 to 4 repeat that shape, and nothing here requires a later pair to be empty
    /// when an earlier one is.
    /// </summary>
    public string? CapCidTip { get; set; }

    public string? CapCidCod { get; set; }

    public int? CapPsvAssist { get; set; }

    public int? CapEmpCodHosp { get; set; }

    public string? CapLocalApto { get; set; }

    public string? CapIndElegivel { get; set; }

    public int? CapMpeCod { get; set; }

    /// <summary>
    /// A second non-nullable DateTime, accompanied by CapUsrLoginIni; CapDthrFimReg and
    /// CapUsrLoginFim below are their nullable counterparts.
    /// </summary>
    public DateTime CapDthrIniReg { get; set; }

    public string? CapUsrLoginIni { get; set; }

    public DateTime? CapDthrFimReg { get; set; }

    public string? CapUsrLoginFim { get; set; }

    public string? CapObs { get; set; }

    public DateTime? CapDthrLib { get; set; }

    public string? CapIndLiberado { get; set; }

    public string? CapIndicador { get; set; }

    public string? CapRegimeInt { get; set; }

    public string? CapTissTipoDoenca { get; set; }

    public int? CapTissTempoDoenca { get; set; }

    public string? CapTissEscalaDoenca { get; set; }

    public int? CapTissTipoAcidente { get; set; }

    public string? CapIntCarater { get; set; }

    public string? CapIntClincCir { get; set; }

    public string? CapIntHosp { get; set; }

    public string? CapGccCod { get; set; }

    public string? CapTissIndicClinica { get; set; }

    public string? CapCidTip2 { get; set; }

    public string? CapCidCod2 { get; set; }

    public string? CapCidTip3 { get; set; }

    public string? CapCidCod3 { get; set; }

    public string? CapCidTip4 { get; set; }

    public string? CapCidCod4 { get; set; }

    public string? CapIndOpme { get; set; }

    public string? CapIndCuidador { get; set; }

    public string? CapAutCuidador { get; set; }

    public string? CapObsCuidador { get; set; }

    public string? CapTrakPassagem { get; set; }

    public string? CapSatCod { get; set; }

    public string? CapStrSolic { get; set; }

    public int? CapHspProcedCod { get; set; }

    public string? CapQLocTumor { get; set; }

    public string? CapQLocMetastase { get; set; }

    /// <summary>
    /// CapQEstadio is kept as one string and is also split into CapQEstadioT, CapQEstadioN and
    /// CapQEstadioM; no code here keeps the four consistent.
    /// </summary>
    public string? CapQEstadio { get; set; }

    public string? CapQTratAnt { get; set; }

    public string? CapQQobjCod { get; set; }

    /// <summary>
    /// CapQCiclo and CapQCiclos are separate nullable ints with no check between them, so any
    /// comparison of the two must handle either being null.
    /// </summary>
    public int? CapQCiclo { get; set; }

    public int? CapQCiclos { get; set; }

    public int? CapQIntervalo { get; set; }

    public string? CapQAdpTipo { get; set; }

    public string? CapQAdpCod { get; set; }

    /// <summary>
    /// short? tops out at 32767, a narrower range than the int? codes elsewhere in this class.
    /// </summary>
    public short? CapQPscHsp { get; set; }

    public short? CapQPscNum { get; set; }

    /// <summary>
    /// CapPeso, CapAltura and CapSupCorp are independent nullable decimals; nothing here computes
    /// one from another, so each keeps whatever value the caller assigns.
    /// </summary>
    public decimal? CapPeso { get; set; }

    public decimal? CapAltura { get; set; }

    public decimal? CapSupCorp { get; set; }

    public string? CapCshLoca { get; set; }

    public string? CapQEcog { get; set; }

    public string? CapQQmodCod { get; set; }

    public string? CapQEstadioT { get; set; }

    public string? CapQEstadioN { get; set; }

    public string? CapQEstadioM { get; set; }

    public DateTime? CapQDthrDiag { get; set; }

    public string? CapUsrLoginResp { get; set; }

    public string? CapIndPrevQuimio { get; set; }

    public string? CapQAntCirurgia { get; set; }

    public DateTime? CapQAntDtCirurgia { get; set; }

    public string? CapQAntRadioAreaIrrad { get; set; }

    public string? CapQAntIndQt { get; set; }

    public DateTime? CapQAntDtQt { get; set; }

    public string? CapQAntIndTransplante { get; set; }

    public DateTime? CapQAntDtTransplante { get; set; }

    public string? CapSolicTipo { get; set; }

    public string? CapPsvFarmClion { get; set; }

    public string? CapPrioridadeCustom { get; set; }

    public short? CapHspNum { get; set; }

    public string? CapPortocath { get; set; }

    public int? CapPsvEncaminhador { get; set; }

    public DateTime? CapDataSolic { get; set; }

    public string? CapManutTrocaMed { get; set; }

    public string? CapRespTratamento { get; set; }

    public int? CapAplicMegavoltagem { get; set; }

    public int? CapMascBlColi { get; set; }

    public string? CapBraquiterapia { get; set; }

    public int? CapPsvFarmaceutico { get; set; }

    public string? CapTempoDuracaoTrat { get; set; }

    public string? CapLesaoSecundaria { get; set; }

    public string? CapLesaoSecundariaEspec { get; set; }

    public string? CapCompLinfonodo { get; set; }

    public string? CapGrauHispatologico { get; set; }

    public decimal? CapMedHemoglobina { get; set; }

    public decimal? CapMedCreatinina { get; set; }

    public decimal? CapMedCalcioSerico { get; set; }

    public string? CapQQclasCod { get; set; }

    public string? CapQQplanCod { get; set; }

    /// <summary>
    /// CapUtc and CapIndVerao are plain strings, and the same pair also ends Cde, Cid and Cfg.
    /// </summary>
    public string? CapUtc { get; set; }

    public string? CapIndVerao { get; set; }

    public int? CapEspGuia { get; set; }

    public string? CapGerintCondicao { get; set; }
}
