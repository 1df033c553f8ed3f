/*
 * Holds one prescribable-item row as plain settable properties with no logic, so any rule on the
 * values lives outside it; AdpTipo and AdpCod form its key, and AdpCids holds the linked AdpCid
 * rows.
 */
namespace Smart.Domain.Entities;

/// <summary>
/// Prescribable item (table ADP), keyed by type and code.
/// </summary>
public partial class Adp
{
    /// <summary>
    /// Non-nullable key part, but the null! initializer only silences the compiler, so a new
    /// instance still holds null here until a value is assigned.
    /// </summary>
    public string AdpTipo { get; set; } = null!;

    public string AdpCod { get; set; } = null!;

    public string? AdpAbrev { get; set; }

    public string? AdpBusCod { get; set; }

    public string? AdpCcih { get; set; }

    public string? AdpCidCod { get; set; }

    public string? AdpCidTip { get; set; }

    public string? AdpCont { get; set; }

    public string? AdpDietaAlmoco { get; set; }

    public string? AdpDietaCeia { get; set; }

    public string? AdpDietaColacao { get; set; }

    public string? AdpDietaDesjejum { get; set; }

    public string? AdpDietaJantar { get; set; }

    public string? AdpDietaLanche { get; set; }

    public string? AdpDietaOrient { get; set; }

    public string? AdpDoseTitulo { get; set; }

    /// <summary>
    /// AdpIdxN1 and AdpIdxN2 are short? while most other numbers here are int? or decimal?, so any
    /// value assigned to them must fit in 16 bits.
    /// </summary>
    public short? AdpIdxN1 { get; set; }

    public short? AdpIdxN2 { get; set; }

    public string? AdpIdxTipo { get; set; }

    public string? AdpIndDialise { get; set; }

    public string? AdpIndInfoDose { get; set; }

    public string? AdpIndQtLibBloco { get; set; }

    public string? AdpIndResumo { get; set; }

    public string? AdpIndVerao { get; set; }

    public int? AdpKmtCod { get; set; }

    public string? AdpNome { get; set; }

    public string? AdpNomeExtendido { get; set; }

    public string? AdpObs { get; set; }

    public int? AdpOrdem { get; set; }

    public int? AdpPsvCodFila { get; set; }

    public string? AdpPsvTipoHab { get; set; }

    /// <summary>
    /// AdpQstCod and the AdpQt... quantities are decimal?, so they can keep fractions, and null
    /// means no value rather than zero.
    /// </summary>
    public decimal? AdpQstCod { get; set; }

    public decimal? AdpQtCiclos { get; set; }

    public decimal? AdpQtDuracao { get; set; }

    public decimal? AdpQtInterv { get; set; }

    public int? AdpQtMinTempoSessao { get; set; }

    public string? AdpRelAlta { get; set; }

    public string? AdpSmkCod { get; set; }

    public string? AdpSmkTipo { get; set; }

    public string? AdpStatus { get; set; }

    public string? AdpTapCod { get; set; }

    public string? AdpTipoPsc { get; set; }

    public string? AdpTituloCcih { get; set; }

    public string? AdpUnmCodDose { get; set; }

    public string? AdpUtc { get; set; }

    public decimal? AdpValorCusto { get; set; }

    /// <summary>
    /// Starts as an empty List, so code can add to or enumerate a new instance without a null
    /// check; each AdpCid in it repeats the item's type and code and points back through its Adp
    /// property.
    /// </summary>
    public virtual ICollection<AdpCid> AdpCids { get; set; } = new List<AdpCid>();
    /// <summary>
    /// From here on the strings are declared non-nullable but have no initializer, so, unlike
    /// AdpTipo and AdpCod, they hold null on a new instance until set.
    /// </summary>
    public string AdpInd { get; set; }
    public string AdpDstCodigo { get; set; }
    /// <summary>
    /// AdpPsv is the only nullable int in this trailing block of strings.
    /// </summary>
    public int? AdpPsv { get; set; }
    public string AdpMod { get; set; }
    public string AdpTempoInfusao { get; set; }
    public string AdpFreq { get; set; }
    public string AdpDur { get; set; }
    public string AdpTempo { get; set; }
    public string AdpRemarc { get; set; }
    public string AdpDrg { get; set; }
    public string AdpDil { get; set; }
    public string AdpGts { get; set; }
    public string AdpTip { get; set; }
    public string AdpUrg { get; set; }
    public string AdpRef { get; set; }
    public string AdpRat { get; set; }
    public string AdpRotulo { get; set; }
}
