/*
 * Entity for the dpr table: a code and description that belong to one IntBko, with the Dpv rows
 * that reference it.
 */
using System.Collections.Generic;

namespace Smart.Database.Models;

public class Dpr
{
    public string DprCod { get; set; } = null!;

    public string DprDesc { get; set; } = null!;

    public string DprIntBkoCodigo { get; set; } = null!;

    public virtual IntBko DprIntBkoCodigoNavigation { get; set; } = null!;

    public virtual ICollection<Dpv> Dpvs { get; set; } = new List<Dpv>();
}
