/*
 * Holds two ints, a nullable time and a text body, and CacheLaudoDthr is not set automatically.
 */
using System;

namespace Smart.Domain.Entities
{
    public class CacheLaudo
    {
        public int CacheLaudoSerie { get; set; }
        public int CacheLaudoNumero { get; set; }
        public DateTime? CacheLaudoDthr { get; set; }
        public string CacheLaudoTexto { get; set; }
    }
}
