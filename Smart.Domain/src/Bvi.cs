/*
 * Holds one Bvi record with Bul and Psc collections that start as empty lists. BviOrdem is a
 * non-nullable decimal that reads 0 until assigned, so unset records sort together.
 */
using System.Collections.Generic;

namespace Smart.Domain.Entities
{
    public class Bvi
    {
        public string BviCod { get; set; }
        public string BviNome { get; set; }
        public string BviAbrev { get; set; }
        public decimal BviOrdem { get; set; }
        public string BviStatus { get; set; }
        public string BviIndTermino { get; set; }
        public string BviCodTiss { get; set; }

        public virtual ICollection<Bul> Buls { get; set; } = new List<Bul>();
        public virtual ICollection<Psc> Pscs { get; set; } = new List<Psc>();
    }
}
