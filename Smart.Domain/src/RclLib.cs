namespace Smart.Domain.Entities;

/// <summary>
/// Nullable short OsmSerie and integer Osm and Pac codes, with user, Rcl and type-code strings and
/// a date-time.
/// </summary>
public class RclLib
{
    public string RclLibUsr { get; set; }
    public string RclLibRcl { get; set; }
    public short? RclLibOsmSerie { get; set; }
    public int? RclLibOsm { get; set; }
    public int? RclLibPac { get; set; }
    public string RclLibTpCod { get; set; }
    public DateTime? RclLibDthr { get; set; }
}
