namespace Smart.Domain.Entities;

/// <summary>
/// Two nullable integers, OrdOrgCod and OrdNum, plus two string fields.
/// </summary>
public class Ord
{
    public int? OrdOrgCod { get; set; }
    public int? OrdNum { get; set; }
    public string OrdIte { get; set; }
    public string OrdFaprDescLista { get; set; }
}
