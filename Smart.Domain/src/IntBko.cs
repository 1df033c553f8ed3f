/*
 * Two strings plus a Dpr collection that starts empty, so it is not null on a new instance.
 */
using System.Collections.Generic;

namespace Smart.Domain.Entities;

public class IntBko
{
    public string IntBkoCodigo { get; set; }

    public string IntBkoDescricao { get; set; }

    public virtual ICollection<Dpr> Dprs { get; set; } = new List<Dpr>();
}
