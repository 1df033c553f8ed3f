/*
 * Stores one record as auto-properties with no logic. Two non-nullable shorts and two non-nullable
 * strings sit beside nullable text and count members.
 */
namespace Smart.Domain.Entities;

public class Idx
{
    public string IdxTipo { get; set; }

    public short IdxN1 { get; set; }

    public short IdxN2 { get; set; }

    public string? IdxTxt2 { get; set; }

    public string IdxCod1 { get; set; }

    public string? IdxCod2 { get; set; }

    public string? IdxBmp { get; set; }

    public string? IdxIndPscSeparado { get; set; }

    /// <summary>
    /// This is an int?, so null is distinct from 0, and nothing here limits the value to positive
    /// numbers.
    /// </summary>
    public int? IdxPscPrtCopias { get; set; }

    public string? IdxDelLogica { get; set; }
}
