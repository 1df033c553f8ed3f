/*
 * Holds one CacheLaudoItem record that repeats CacheLaudo's CacheLaudoSerie and CacheLaudoNumero
 * with the same int types. It has no reference to a CacheLaudo object, so an item is tied to its
 * parent only by matching those two values.
 */
using System;

namespace Smart.Domain.Entities
{
    public class CacheLaudoItem
    {
        public int CacheLaudoSerie { get; set; }
        public int CacheLaudoNumero { get; set; }
        public int CacheLaudoItensRclSmm { get; set; }
        public int CacheLaudoItensRclPac { get; set; }
        public string CacheLaudoItensRclTpcod { get; set; }
        public string CacheLaudoItensRclCod { get; set; }
        public DateTime CacheLaudoItensRclDthr { get; set; }
        public string CacheLaudoItensTexto { get; set; }
        public DateTime? CacheLaudoItensDthr { get; set; }
    }
}
