/*
 * Holds one record as get/set properties, with no behavior, plus references to related Apm, Apl,
 * Bul, Bun, Bus and Bvi objects. Most members are nullable. A few numeric and date members are
 * value types and read as zero or DateTime.MinValue until assigned. The members after the object
 * references form a separate group whose strings have no nullable annotation and no initializer.
 */
namespace Smart.Domain.Entities;

public partial class Psc
{
    /// <summary>
    /// PscPac is an int, while PscHsp, PscNum and PscAsc are shorts, so each of those three holds
    /// only -32768 to 32767.
    /// </summary>
    public int PscPac { get; set; }

    public short PscHsp { get; set; }

    public short PscNum { get; set; }

    public short PscAsc { get; set; }

    /// <summary>
    /// Setting this number does not update the Apm reference below, and setting that reference does
    /// not update this number. Nothing in the class links them.
    /// </summary>
    public short? PscApm { get; set; }

    /// <summary>
    /// This is a DateTime, not DateTime?, so an unassigned value reads DateTime.MinValue rather
    /// than null. PscDhini0 below is a separate, nullable member.
    /// </summary>
    public DateTime PscDhini { get; set; }

    public int PscMed { get; set; }

    public DateTime? PscDhat { get; set; }

    public int? PscMed2 { get; set; }

    public string? PscTip { get; set; }

    public string? PscDose { get; set; }

    public string? PscUso { get; set; }

    public string? PscVia { get; set; }

    public string? PscModo { get; set; }

    public string? PscStat { get; set; }

    /// <summary>
    /// This text code sits beside the non-nullable PscCodNavigation Bul reference. The class itself
    /// does not keep the two in step.
    /// </summary>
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

    public int? PscMedAss1 { get; set; }

    public int? PscMedAss2 { get; set; }

    public string? PscHorAplicUsr { get; set; }

    public DateTime? PscHorAplicDthr { get; set; }

    public string? PscTxtResumido { get; set; }

    public string? PscObs2 { get; set; }

    public string? PscCalendario { get; set; }

    public string? PscBulDiluente { get; set; }

    public decimal? PscDiluenteQt { get; set; }

    public string? PscQCidTipSistema { get; set; }

    public string? PscQCidCodSistema { get; set; }

    public decimal? PscQCiclos { get; set; }

    public decimal? PscQDuracao { get; set; }

    public decimal? PscQIntervalo { get; set; }

    public short? PscNumPai { get; set; }

    public string? PscDoseCalc { get; set; }

    /// <summary>
    /// PscQCiclo is an int?, while PscQCiclos above is a decimal?. They are separate members.
    /// </summary>
    public int? PscQCiclo { get; set; }

    public string? PscIndSma { get; set; }

    public int? PscSmaSerie { get; set; }

    public int? PscSmaNum { get; set; }

    public DateTime? PscDhSuspenso { get; set; }

    public string? PscIndRelatAlta { get; set; }

    public string? PscObsRelatAlta { get; set; }

    public string? PscQCnvCod { get; set; }

    public short? PscNumManut { get; set; }

    public string? PscObs { get; set; }

    public string? PscJustifLanc { get; set; }

    public decimal? PscResCreat { get; set; }

    public int? PscQDia { get; set; }

    public DateTime? PscQDtDiaBase { get; set; }

    public string? PscIndAdministrado { get; set; }

    public string? PscAdmUsrLogin { get; set; }

    public string? PscDiluenteUnid { get; set; }

    public string? PscQCidCod { get; set; }

    public string? PscQCidTip { get; set; }

    public string? PscQEcog { get; set; }

    public string? PscQEstadio { get; set; }

    public string? PscQIndEstadioProv { get; set; }

    public int? PscQPsvAssist { get; set; }

    public string? PscQQmodCod { get; set; }

    public string? PscQQobjCod { get; set; }

    public int? PscQScoId { get; set; }

    public decimal? PscSupCorp { get; set; }

    public string? PscIndProprio { get; set; }

    public string? PscJustifLancUrg { get; set; }

    public string? PscIndLancUrg { get; set; }

    public string? PscDestaque { get; set; }

    public string? PscHorAplicForaPadrao { get; set; }

    /// <summary>
    /// The four Mtr id members are independent nullable ints, and any of them may be null on its
    /// own.
    /// </summary>
    public int? PscInterMtrId { get; set; }

    public int? PscAlergMtrId { get; set; }

    public int? PscDuplicMtrId { get; set; }

    public int? PscDoseMtrId { get; set; }

    public int? PscCodIntegraNexodata { get; set; }

    /// <summary>
    /// PscDataInicioDd, PscDataInicioMm and PscDataInicioYyyy are three independent nullable ints.
    /// The class does not combine or validate them, so any subset of them may be set.
    /// </summary>
    public int? PscDataInicioDd { get; set; }

    public int? PscDataInicioMm { get; set; }

    public int? PscDataInicioYyyy { get; set; }

    public string? PscFormaFarmaceutica { get; set; }

    public string? PscInfMedicamentosUso { get; set; }

    public string? PscAguardandoAprovacao { get; set; }

    public string? PscUsrAprovacao { get; set; }

    public DateTime? PscDthrAprovacao { get; set; }

    public string? PscIndVerao { get; set; }

    public string? PscDelLogica { get; set; }

    public string? PscMotivoCancelamento { get; set; }

    public DateTime? PscDthrCancelamento { get; set; }

    public string? PscUsrCancelamento { get; set; }

    public string? PscUtcCancelamento { get; set; }

    public string? PscUtcAprovacao { get; set; }

    public string? PscJustifRetroativa { get; set; }

    public string? PscJustifSuspensao { get; set; }

    public string? PscUtcSuspensao { get; set; }

    public string? PscUsrSuspensao { get; set; }

    public string? PscUtc { get; set; }

    public int? PscDurTrat { get; set; }

    public string? PscIndUsoCont { get; set; }

    public string? PscPrazoUso { get; set; }

    public int? PscQtdMtrId { get; set; }

    public int? PscDuracao { get; set; }

    public virtual Apm? Apm { get; set; }

    /// <summary>
    /// This starts as an empty list, so a new instance can be enumerated or added to without a null
    /// check.
    /// </summary>
    public virtual ICollection<Apl> Apls { get; set; } = new List<Apl>();

    /// <summary>
    /// This is declared non-nullable but set to null!, so it is null on a new instance until it is
    /// assigned.
    /// </summary>
    public virtual Bul PscCodNavigation { get; set; } = null!;

    /// <summary>
    /// PscDiluenteUn, PscUn and PscUnidqtNavigation are three separate optional Bun references.
    /// Each can point to a different Bun or be null.
    /// </summary>
    public virtual Bun? PscDiluenteUn { get; set; }

    public virtual Bun? PscUn { get; set; }

    public virtual Bun? PscUnidqtNavigation { get; set; }

    public virtual Bus? PscUsoNavigation { get; set; }

    public virtual Bvi? PscViaNavigation { get; set; }
    /// <summary>
    /// From here on, the strings have no ? and no initializer, so each one starts as null on a new
    /// instance despite its annotation.
    /// </summary>
    public string PscMatPadronizado { get; set; }
    public string PscSoliNom { get; set; }
    /// <summary>
    /// This is a plain bool, so it reads false unless set.
    /// </summary>
    public bool IsPrescrFeitaFarmacia { get; set; }
    public DateTime? PscDataInt { get; set; }
    /// <summary>
    /// Composicoes has no initializer, so it is null until a list is assigned. On a new instance,
    /// code must create the list before adding to it. Each item is a Tupla of one string, one
    /// decimal and five more strings.
    /// </summary>
    public List<Tupla<string, decimal, string, string, string, string, string>> Composicoes { get; set; }
    public DateTime? PscDth { get; set; }
    public string PscNumRef { get; set; }
    public string PscUsoVia { get; set; }
    public string PscCodPsc { get; set; }
    public string PscDesc { get; set; }
    public string PscApres { get; set; }
    public string PscUsoNaoPadronizado { get; set; }
    public string PscDvdCp { get; set; }
    public int? PscPsv { get; set; }
    public string PscConc { get; set; }
    public string PscUnconc { get; set; }
    public string PscPoolDiluente { get; set; }
    public string PscTesq { get; set; }
    public string PscIntgts { get; set; }
    public string PscTinf { get; set; }
    public string PscVia2 { get; set; }
    public string PscDoseInf { get; set; }
    public string PscPsn { get; set; }
    public string PscObs1 { get; set; }
    /// <summary>
    /// PscOridOrg and PscOridNum are nullable ints, while PscOridIte is a string.
    /// </summary>
    public int? PscOridOrg { get; set; }
    public int? PscOridNum { get; set; }
    public string PscOridIte { get; set; }
}
