/*
 * Holds numeric key parts, a required type, colour and title, and optional LgaTamanho and
 * LgaImgCod stored as nullable decimals.
 */
namespace Smart.Domain.Entities;

public class Lga
{
    public int LgaNum { get; set; }

    public int LgaAtrDsc { get; set; }

    public short LgaAtrNum { get; set; }

    public string LgaTipo { get; set; } = null!;

    public decimal LgaCor { get; set; }

    public string LgaTitulo { get; set; } = null!;

    public decimal? LgaTamanho { get; set; }

    public decimal? LgaImgCod { get; set; }
}
