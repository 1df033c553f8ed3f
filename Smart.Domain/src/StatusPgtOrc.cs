/*
 * Defines StatusPgtOrc, with one required CodStatus and four optional text fields.
 */
namespace Smart.Domain.Entities;

public class StatusPgtOrc
{
    public string CodStatus { get; set; } = null!;

    public string? DscStatusExt { get; set; }

    public string? DscStatus { get; set; }

    /// <summary>
    /// Executavel and Cancela are nullable strings, so a missing value reads as null, not an empty
    /// string.
    /// </summary>
    public string? Executavel { get; set; }

    public string? Cancela { get; set; }
}
