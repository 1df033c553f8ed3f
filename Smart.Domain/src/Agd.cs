/*
 * Holds one schedule-grid row for a professional, a location and a date as settable properties,
 * with a navigation property beside each key field it points at; it has no logic of its own.
 */
namespace Smart.Domain.Entities;

/// <summary>
/// Schedule grid of a professional at a location and date (table AGD).
/// </summary>
public partial class Agd
{
    /// <summary>
    /// Non-nullable int paired with the required AgdMedNavigation; AgdAux is the nullable
    /// counterpart with an optional navigation.
    /// </summary>
    public int AgdMed { get; set; }

    public string AgdLoc { get; set; } = null!;

    /// <summary>
    /// Non-nullable DateTime, so an unset value reads as DateTime.MinValue rather than null.
    /// </summary>
    public DateTime AgdDt { get; set; }

    public string AgdTpctf { get; set; } = null!;

    public string AgdCtf { get; set; } = null!;

    public int? AgdAux { get; set; }

    public string? AgdCnvModo { get; set; }

    public string? AgdConvenio { get; set; }

    public DateTime? AgdDtGera { get; set; }

    public DateTime? AgdDtReconstr { get; set; }

    public string? AgdGerando { get; set; }

    public string? AgdGrupoHorFim { get; set; }

    public string? AgdGrupoHorIni { get; set; }

    public decimal? AgdHorOferecidos { get; set; }

    public int? AgdId { get; set; }

    public string? AgdIndOrdemCheg { get; set; }

    public decimal? AgdInt1 { get; set; }

    public decimal? AgdInt2 { get; set; }

    public decimal? AgdInt3 { get; set; }

    public decimal? AgdLimiteExtra { get; set; }

    /// <summary>
    /// Mad, Mat, Not and Vesp each come as a plain field, an ...Original field and an ...Sn field,
    /// all nullable strings.
    /// </summary>
    public string? AgdMad { get; set; }

    public string? AgdMadOriginal { get; set; }

    public string? AgdMadSn { get; set; }

    public string? AgdMat { get; set; }

    public string? AgdMatOriginal { get; set; }

    public string? AgdMatSn { get; set; }

    public string? AgdNot { get; set; }

    public string? AgdNotOriginal { get; set; }

    public string? AgdNotSn { get; set; }

    public int? AgdNum { get; set; }

    public int? AgdQtHorBloq { get; set; }

    public string? AgdStrCod { get; set; }

    public string? AgdUsrGera { get; set; }

    public string? AgdUsrReconstr { get; set; }

    public string? AgdVesp { get; set; }

    public string? AgdVespOriginal { get; set; }

    public string? AgdVespSn { get; set; }

    public string? AgmObs2 { get; set; }

    public string? AgdDescrGrupo { get; set; }

    /// <summary>
    /// Each navigation's nullability follows its key field: int AgdMed and string AgdLoc get
    /// required ones marked null!, while AgdAux, AgdStrCod and AgdUsrGera get nullable ones.
    /// </summary>
    public virtual Psv? AgdAuxNavigation { get; set; }

    public virtual Loc AgdLocNavigation { get; set; } = null!;

    public virtual Psv AgdMedNavigation { get; set; } = null!;

    public virtual Str? AgdStrCodNavigation { get; set; }

    public virtual Usr? AgdUsrGeraNavigation { get; set; }
    /// <summary>
    /// Declared non-nullable without an initializer, so it is null on a new instance until
    /// assigned.
    /// </summary>
    public string AgdAgeNumero { get; set; }
}
