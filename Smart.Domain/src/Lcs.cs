/*
 * Holds fourteen non-nullable strings and one optional byte array, with no behaviour; the strings
 * stay null until set despite their declared type.
 */
namespace Smart.Domain.Entities;

public class Lcs
{
    public string LcsStr { get; set; } = null!;

    public string LcsAtivo { get; set; } = null!;

    public string LcsCbg { get; set; } = null!;

    public string LcsCfl { get; set; } = null!;

    public string LcsTbf { get; set; } = null!;

    public string LcsTbsf { get; set; } = null!;

    public string LcsChd { get; set; } = null!;

    public string LcsCdb { get; set; } = null!;

    public string LcsCfb { get; set; } = null!;

    public string LcsCfbt { get; set; } = null!;

    public string LcsCcflh { get; set; } = null!;

    public string LcsCcfl { get; set; } = null!;

    public string LcsChds { get; set; } = null!;

    public string LcsCfhds { get; set; } = null!;

    /// <summary>
    /// Kept as a raw byte array rather than a string, so any text encoding is up to the code that
    /// writes and reads it; null means nothing is stored.
    /// </summary>
    public byte[]? LcsCustomizacaoJson { get; set; }
}
