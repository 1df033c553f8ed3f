/*
 * Holds a code, optional descriptive strings and three collections, Acs, Usgs and Usrs, each
 * created empty so items can be added to a new instance directly.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace Smart.Domain.Entities
{
    public partial class Grp
    {
        public string GrpCod { get; set; } = null!;
        public string? GrpDescr { get; set; }
        public string? GrpDelLogica { get; set; }
        public string? GrpIndAdm { get; set; }
        public string? GrpIndDig { get; set; }

        public virtual ICollection<Acs> Acs { get; set; } = new List<Acs>();
        public virtual ICollection<Usg> Usgs { get; set; } = new List<Usg>();
        public virtual ICollection<Usr> Usrs { get; set; } = new List<Usr>();
    }
}
