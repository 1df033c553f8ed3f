/*
 * Holds an OdontoPlanoRcl row for a PlanoCod, with required RclTpcod and RclCod strings. Its
 * optional OsmSerie, OsmNum and SmmNum share name and int? type with those on OdontoPlano.
 */
using System;

namespace Smart.Domain.Entities;

public partial class OdontoPlanoRcl
{
    public int Id { get; set; }

    public int PlanoCod { get; set; }

    public DateTime RclDthr { get; set; }

    public int RclPac { get; set; }

    public string RclTpcod { get; set; } = null!;

    public string RclCod { get; set; } = null!;
    public int? OsmSerie { get; set; }
    public int? OsmNum { get; set; }
    public int? SmmNum { get; set; }
}
