/*
 * Holds seventeen required strings and five optional ones, with no behaviour beyond defaults. It
 * also has a collection of Aud instances that starts empty. The required strings are null on a new
 * instance until assigned.
 */
namespace Smart.Domain.Entities;

public class Mot
{
    public string MotTipo { get; set; } = null!;

    public string MotCod { get; set; } = null!;

    public string MotDescr { get; set; } = null!;

    public string MotDelLogica { get; set; } = null!;

    public string MotIndCmlRpeFaturar { get; set; } = null!;

    public string? MotAutoEdlCod { get; set; }

    public string MotIndObsObrig { get; set; } = null!;

    public string MotTrakDelCap { get; set; } = null!;

    public string MotIndRemarc { get; set; } = null!;

    public string? MotCancExt { get; set; }

    public string MotEscopoRd { get; set; } = null!;

    public string MotIndNotificacaoRd { get; set; } = null!;

    public string MotIndEvolEnfBl { get; set; } = null!;

    public string MotIndNovaAmostra { get; set; } = null!;

    public string MotIndVerao { get; set; } = null!;

    /// <summary>
    /// MotIndVerao is required but MotUtc is optional, so readers must handle a null MotUtc even
    /// when MotIndVerao is set.
    /// </summary>
    public string? MotUtc { get; set; }

    public string MotMailPac { get; set; } = null!;

    public string MotMailRec { get; set; } = null!;

    public string MotMailStr { get; set; } = null!;

    public string MotMailCnv { get; set; } = null!;

    public string? MotMailList { get; set; }

    public string? MotCodExterno { get; set; }

    /// <summary>
    /// Initialized to an empty List&lt;Aud&gt;, so a new Mot can be enumerated or added to at once.
    /// </summary>
    public virtual ICollection<Aud> Auds { get; set; } = new List<Aud>();
}
