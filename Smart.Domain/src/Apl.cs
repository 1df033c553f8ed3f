/*
 * Holds one administration record as settable properties; the four non-nullable AplPsc... fields
 * sit with the required Psc navigation, and AplBunCod has an optional Bun navigation.
 */
namespace Smart.Domain.Entities;

/// <summary>
/// Administration of a prescription item (table apl).
/// </summary>
public partial class Apl
{
    /// <summary>
    /// AplPscPac, AplPscHsp and AplPscNum are int, short and short, the same types as Apm's ApmPac,
    /// ApmHsp and ApmNum.
    /// </summary>
    public int AplPscPac { get; set; }

    public short AplPscHsp { get; set; }

    public short AplPscNum { get; set; }

    public short AplPscAsc { get; set; }

    /// <summary>
    /// Non-nullable, so an unset value reads as DateTime.MinValue; AplDthrAplicOriginal and
    /// AplDthrAplicDpChk are separate nullable fields.
    /// </summary>
    public DateTime AplDthrAplic { get; set; }

    public int? AplBip { get; set; }

    public string? AplBunCod { get; set; }

    public int? AplCdgNum { get; set; }

    public int? AplCdgSerie { get; set; }

    public string? AplDose { get; set; }

    public DateTime? AplDthrAplicDpChk { get; set; }

    public DateTime? AplDthrAplicOriginal { get; set; }

    public DateTime? AplDthrGera { get; set; }

    public DateTime? AplDthrTermino { get; set; }

    public string? AplHoraTermino { get; set; }

    public string? AplIndAprazado { get; set; }

    public string? AplIndAss { get; set; }

    public string? AplIndVerao { get; set; }

    public int? AplIsmSeqDevol { get; set; }

    public string? AplObs { get; set; }

    public string? AplObsFarm { get; set; }

    public int? AplOsmNum { get; set; }

    public short? AplOsmSerie { get; set; }

    public int? AplPacVersao { get; set; }

    /// <summary>
    /// AplQCiclo and AplQDia are decimal?, so fractional quantities are kept and null means no
    /// value.
    /// </summary>
    public decimal? AplQCiclo { get; set; }

    public decimal? AplQDia { get; set; }

    public DateTime? AplRegDthr { get; set; }

    public string? AplRegIndVerao { get; set; }

    public string? AplRegUtcIso { get; set; }

    public string? AplRetroativoJustificativa { get; set; }

    public int? AplSmaNumDevol { get; set; }

    public int? AplSmaSerieDevol { get; set; }

    public int? AplSmmNum { get; set; }

    public string? AplStatus { get; set; }

    public string? AplUsrLogin { get; set; }

    public string? AplUsrLoginDpChk { get; set; }

    public string? AplUsrLoginEnferm { get; set; }

    public string? AplUsrLoginTermino { get; set; }

    public string? AplUtc { get; set; }

    public string? AplUtcIso { get; set; }

    public string? AplViaBeiraleito { get; set; }

    public virtual Bun? AplBunCodNavigation { get; set; }

    /// <summary>
    /// Marked null! as required, yet a new instance holds null here until it is set.
    /// </summary>
    public virtual Psc Psc { get; set; } = null!;
}
