/*
 * Holds one Bun record plus six collections of related Apl, Bul and Psc objects, each starting as
 * an empty list so that additions need no null check. BunOrdem is the only non-nullable value
 * field and reads 0 until set.
 */
using System.Collections.Generic;

namespace Smart.Domain.Entities
{
    public class Bun
    {
        public string BunCod { get; set; }
        public string BunNome { get; set; }
        public string BunAbrev { get; set; }
        public decimal BunOrdem { get; set; }
        public string BunStatus { get; set; }
        public string BunUnmCod { get; set; }
        public string BunCalc { get; set; }
        public string BunBunCodCalc { get; set; }
        public string BunTipo { get; set; }
        public string BunIndSolicEstoque { get; set; }
        public string BunFormato { get; set; }
        public decimal? BunPercCaptaAjuste { get; set; }
        public string BunIndXChkBl { get; set; }

        public virtual ICollection<Apl> Apls { get; set; } = new List<Apl>();
        /// <summary>
        /// Bul appears in two separate collections and Psc in three, so the same Bul or Psc object
        /// can sit in more than one of them at once.
        /// </summary>
        public virtual ICollection<Bul> BulBulAprNavigations { get; set; } = new List<Bul>();
        public virtual ICollection<Bul> BulBulUns { get; set; } = new List<Bul>();
        public virtual ICollection<Psc> PscPscDiluenteUns { get; set; } = new List<Psc>();
        public virtual ICollection<Psc> PscPscUnidqtNavigations { get; set; } = new List<Psc>();
        public virtual ICollection<Psc> PscPscUns { get; set; } = new List<Psc>();
    }
}
