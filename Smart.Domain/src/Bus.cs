/*
 * Holds one Bus record plus Bul and Psc collections that start empty. BusQtDia and BusOrdem are
 * non-nullable decimals that read 0 until set, and BusMed and BusPat are non-nullable strings left
 * null on a new instance.
 */
using System.Collections.Generic;

namespace Smart.Domain.Entities
{
    public class Bus
    {
        public string BusCod { get; set; }
        public string BusNome { get; set; }
        public string BusAbrev { get; set; }
        public decimal BusQtDia { get; set; }
        public decimal BusOrdem { get; set; }
        public string BusStatus { get; set; }
        public string BusIndApraza { get; set; }
        public string BusIndSolic { get; set; }
        public string BusHorAplicPadrao { get; set; }
        public string BusIndUsoCond { get; set; }

        public virtual ICollection<Bul> Buls { get; set; } = new List<Bul>();
        public virtual ICollection<Psc> Pscs { get; set; } = new List<Psc>();
        public string BusMed { get; set; }
        public string BusPat { get; set; }
    }
}
