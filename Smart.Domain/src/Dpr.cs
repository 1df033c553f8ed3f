/*
 * Holds a string code and description, a virtual IntBko navigation paired with DprIntBkoCodigo,
 * and a Dpvs collection that starts as an empty list.
 */
using System.Collections.Generic;
namespace Smart.Domain.Entities
{
    public class Dpr
    {
        public virtual IntBko DprIntBkoCodigoNavigation { get; set; }
        public virtual ICollection<Dpv> Dpvs { get; set; } = new List<Dpv>();
        
        public string  DprCod { get; set; }
        public string  DprDesc { get; set; }
        public string  DprIntBkoCodigo { get; set; }
    }
}
