/*
 * Cid holds one record whose five required members are all strings: CidCod, CidTip, CidNomeOld,
 * CidMnemonic and CidNome. Every other member is nullable, and the class has no behavior.
 */
namespace Smart.Domain.Entities;

public partial class Cid
{
    /// <summary>
    /// CidCod and CidTip form the same string pair shape that the CapCidTip/CapCidCod members in
    /// Cap and the two strings in Cdf use.
    /// </summary>
    public string CidCod { get; set; } = null!;

    public string CidTip { get; set; } = null!;

    public string CidNomeOld { get; set; } = null!;

    public string? CidBmp { get; set; }

    /// <summary>
    /// CidN1 and CidN2 are short?, so their range tops out at 32767.
    /// </summary>
    public short? CidN1 { get; set; }

    public short? CidN2 { get; set; }

    public string CidMnemonic { get; set; } = null!;

    public string CidNome { get; set; } = null!;

    public string? CidIndOnco { get; set; }

    public string? CidTipSistema { get; set; }

    public string? CidCodSistema { get; set; }

    public string? CidDelLogica { get; set; }

    public string? CidIndUsual { get; set; }

    public string? CidIndPermanente { get; set; }

    public string? CidNomeOriginal { get; set; }

    public string? CidCodGrupo { get; set; }

    public string? CidApelido { get; set; }

    /// <summary>
    /// Declared decimal? rather than int?, so comparing it with int codes requires a conversion.
    /// </summary>
    public decimal? CidQstCod { get; set; }

    public string? CidSexo { get; set; }

    public string? CidSexoAcao { get; set; }

    public string? CidAgravo { get; set; }

    public string? CidVersao { get; set; }

    public string? CidIdioma { get; set; }

    public string? CidResAcao { get; set; }

    public string? CidUtc { get; set; }

    public string? CidIndVerao { get; set; }
}
