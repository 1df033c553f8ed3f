/*
 * Plain Eti record: two required strings and optional counter settings, with no logic tying them
 * together.
 */
namespace Smart.Domain.Entities;

public partial class Eti
{
    public string EtiCod { get; set; } = null!;

    public string EtiCodAmostra { get; set; } = null!;

    public string? EtiContador { get; set; }

    public int? EtiQtdDgt { get; set; }

    public string? EtiContadorPrefixo { get; set; }

    public string? EtiContadorSufixo { get; set; }
}
