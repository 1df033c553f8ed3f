/*
 * Defines StrParm, four required strings that pair a StrPStrCod and StrPId with a description and
 * a value.
 */
namespace Smart.Domain.Entities;

public class StrParm
{
    public string StrPStrCod { get; set; } = null!;

    public string StrPId { get; set; } = null!;

    public string StrPDescr { get; set; } = null!;

    /// <summary>
    /// StrPValor is always text, so callers convert it to any other type themselves.
    /// </summary>
    public string StrPValor { get; set; } = null!;
}
