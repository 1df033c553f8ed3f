/*
 * Holds one cached row in five nullable members, all of which are null on a new object.
 */
namespace Smart.Domain.Entities;
public class SetoresCache
{
    public decimal? utc { get; set; }

    public int? empCod { get; set; }

    public string? strCod { get; set; }

    public string? strCodStrCod { get; set; }

    public string? strNome { get; set; }
}
