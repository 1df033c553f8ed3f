/*
 * Describes one search hit for prescribing. Tipo, Codigo, Nome and TipoItem identify the hit, and
 * MaisUsado flags it. The Bul* group carries the Bulario columns and the Adp* group carries the
 * auxiliary prescription columns, as the section comments mark.
 */
namespace Smart.Application.DTO.Prescricao;

public class DTOItemBusca
{
    public string? Tipo { get; set; }
    public string? Codigo { get; set; }
    public string? Nome { get; set; }
    public string? TipoItem { get; set; }
    /// <summary>
    /// MaisUsado is a plain bool, so it reads as false unless it is explicitly set.
    /// </summary>
    public bool MaisUsado { get; set; }

    // Bulario
    public string? BulMed { get; set; }
    public string? BulApr { get; set; }
    public string? BulVia { get; set; }
    public string? BulDose { get; set; }
    public string? BulUnid { get; set; }
    public string? BulUso { get; set; }
    public string? BulModo { get; set; }
    public string? BulObs { get; set; }
    public string? BulRotulo { get; set; }
    public string? BulIndMav { get; set; }

    // Auxiliar de prescricao / ECP
    public string? AdpTipo { get; set; }
    public string? AdpCod { get; set; }
    public string? AdpNome { get; set; }
    public string? AdpCont { get; set; }
    public string? AdpCidCod { get; set; }
    public string? AdpAbrev { get; set; }
    public string? AdpNomeExtendido { get; set; }
    public string? AdpBusCod { get; set; }
    /// <summary>
    /// AdpIdxN1 (nullable short) and AdpPsv (nullable int) are the only non-string Adp fields.
    /// </summary>
    public short? AdpIdxN1 { get; set; }
    public int? AdpPsv { get; set; }
    /// <summary>
    /// From AdpMod onward the strings lack the nullable marker, yet nothing initializes them, so
    /// they start as null.
    /// </summary>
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
}
