using System.Collections.Generic;

namespace Smart.Domain.Entities;

public partial class Ogp
{
    public int OgpId { get; set; }

    public string OgpDescr { get; set; } = null!;

    public string OgpStatus { get; set; } = null!;

    public string? OgpImg { get; set; }

    public string? OgpLocalImg { get; set; }

    public virtual ICollection<OdontoPlano> OdontoPlanos { get; set; } = new List<OdontoPlano>();
}
