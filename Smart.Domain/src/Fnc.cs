/*
 * Holds descriptive string values plus two collections, Acs and Uafs, which the constructor fills
 * with empty lists.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;

namespace Smart.Domain.Entities
{
    public partial class Fnc
    {
        /// <summary>
        /// Acs and Uafs have no initializers of their own, so this constructor is what makes them
        /// empty lists rather than null; assigning null to them later is not blocked.
        /// </summary>
        public Fnc()
        {
            Acs = new List<Acs>();
            Uafs = new List<Uaf>();
        }

        public string FncCod { get; set; } = null!;
        public string FncDescr { get; set; } = null!;
        public string? FncArea { get; set; }
        public string? FncObs { get; set; }
        public string? FncBloq { get; set; }
        public string? FncVersaoMin { get; set; }
        public string? FncExec { get; set; }
        public string? FncDataobject { get; set; }
        public string? FncDwCampos { get; set; }
        public string? FncDwTipo { get; set; }
        public string? FncModuloChave { get; set; }
        public string? FncIndWeb { get; set; }
        public string? FncFunctionChave { get; set; }
        public int? FncQuant { get; set; }

        public virtual ICollection<Acs> Acs { get; set; }
        public virtual ICollection<Uaf> Uafs { get; set; }
    }
}
