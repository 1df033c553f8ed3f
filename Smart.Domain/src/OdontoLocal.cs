/*
 * Holds an OdontoLocal record. OdontoHemiarcoCod and OdontoCod are int? with no navigation
 * properties, so either may be null.
 */
namespace Smart.Domain.Entities;

public partial class OdontoLocal
{
    public int OdontoLocalId { get; set; }

    public string OdontoLocalDescr { get; set; } = null!;

    public string OdontoLocalStatus { get; set; } = null!;
    public int? OdontoHemiarcoCod { get; set; }
    public int? OdontoCod { get; set; }
}
