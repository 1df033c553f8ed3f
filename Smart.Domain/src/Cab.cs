/*
 * Holds one Cab record. CabId and CabPplId are nullable ints, so a new instance has no id until
 * one is assigned, and CabDthrUltAlter is never updated automatically.
 */
using System;

namespace Smart.Domain.Entities
{
    public class Cab
    {
        public string CabTipo { get; set; }
        public string CabStrCod { get; set; }
        public string CabNome { get; set; }
        public string CabTexto { get; set; }
        public string CabBanda { get; set; }
        public string CabUsrLogin { get; set; }
        public DateTime? CabDthrUltAlter { get; set; }
        public int? CabId { get; set; }
        public int? CabPplId { get; set; }
    }
}
