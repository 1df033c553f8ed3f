/*
 * Holds one Pat record with strings, numbers and references. It also keeps a collection of Dpd
 * objects that starts empty. There is no logic, and the required strings start null behind null!.
 */
namespace Smart.Domain.Entities;

public partial class Pat
{
    public string PatCod { get; set; } = null!;

    public string PatNome { get; set; } = null!;

    public string PatIndAntib { get; set; } = null!;

    public string PatIndDisp { get; set; } = null!;

    public int? PatDscCod { get; set; }

    public string? PatCodAparelho { get; set; }

    public string? PatDelLogica { get; set; }

    public string? PatIndRestrito { get; set; }

    public int? PatDscCodMult { get; set; }

    public string? PatCodMv { get; set; }

    public string? PatCodSus { get; set; }

    /// <summary>
    /// double stores binary floating-point, so decimal fractions may not round-trip exactly, unlike
    /// the decimal fields in PatRef.
    /// </summary>
    public double? PatDcb { get; set; }

    public double? PatNumCas { get; set; }

    public string? PatClassificacao { get; set; }

    public string? PatHistorico { get; set; }

    public string? IdxTipo { get; set; }

    public double? IdxFarm1 { get; set; }

    public double? IdxFarm2 { get; set; }

    public string? PatNomeEstendido { get; set; }

    public string? PatMsClinical { get; set; }

    public string? ImdAcaoRisco { get; set; }

    public string? PatUtc { get; set; }

    public string? PatIndVerao { get; set; }

    public string? PatAcao { get; set; }

    /// <summary>
    /// Starts as an empty List, so enumeration and Add work without a null check.
    /// </summary>
    public virtual ICollection<Dpd> Dpds { get; set; } = new List<Dpd>();
    /// <summary>
    /// Non-nullable string without an initializer, so it is null until set.
    /// </summary>
    public string PatDescri { get; set; }
}
