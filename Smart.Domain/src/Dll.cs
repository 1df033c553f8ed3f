/*
 * Stores one entry as plain properties. DllOsmSerie, DllOsmNum, DllSmmNum and DllDthr are
 * non-nullable and read as zero or DateTime.MinValue until assigned, while the rest may be null.
 */
using System;
namespace Smart.Domain.Entities
{
    public class Dll
    {
        
        public short  DllOsmSerie { get; set; }
        public int  DllOsmNum { get; set; }
        public int  DllSmmNum { get; set; }
        public DateTime  DllDthr { get; set; }
        public string  DllEdlCod { get; set; }
        public string  DllUsrLogin { get; set; }
        public string  DllObs { get; set; }
        public string  DllIndImp { get; set; }
        public DateTime?  DllDthrRef { get; set; }
        public int?  DllPdlSerie { get; set; }
        public int?  DllPdlNum { get; set; }
        /// <summary>
        /// DllEmailDestino and DllEmailOutros are plain strings, and no format or separator is
        /// checked here.
        /// </summary>
        public string  DllEmailDestino { get; set; }
        public string  DllContato { get; set; }
        public string  DllMotTipo { get; set; }
        public string  DllMotCod { get; set; }
        public string  DllMotObs { get; set; }
        public string  DllIndChecado { get; set; }
        public string  DllEmailOutros { get; set; }
        public string  DllIndEmailPsvSolic { get; set; }
        public int?  DllGrSesId { get; set; }
        public string  DllUtc { get; set; }
        public string  DllIndVerao { get; set; }
    }
}
