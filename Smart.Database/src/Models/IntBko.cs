/*
 * Entity for the int_bko table: a short code, its description and the Dpr rows under it.
 */
using System.Collections.Generic;

namespace Smart.Database.Models;

public class IntBko
{
    public string IntBkoCodigo { get; set; } = null!;

    public string IntBkoDescricao { get; set; } = null!;

    public virtual ICollection<Dpr> Dprs { get; set; } = new List<Dpr>();
}
