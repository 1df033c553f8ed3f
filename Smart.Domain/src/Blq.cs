/*
 * Holds one Blq record made entirely of auto-properties with no checks. BlqDthrIni, BlqDthrFim and
 * BlqDthrBloqueio are non-nullable and read DateTime.MinValue until set, and nothing requires
 * BlqDthrFim to come after BlqDthrIni.
 */
using System;

namespace Smart.Domain.Entities
{
    public class Blq
    {
        public int BlqPsvCod { get; set; }
        public DateTime BlqDthrIni { get; set; }
        public DateTime BlqDthrFim { get; set; }
        public string BlqUsrLogin { get; set; }
        public DateTime BlqDthrBloqueio { get; set; }
        public string BlqMotivo { get; set; }
        public string BlqCtfTipo { get; set; }
        public string BlqCtfCod { get; set; }
        public string BlqLocCod { get; set; }
        public string BlqStrUnid { get; set; }
        public DateTime? BlqDthrGera { get; set; }
        public string BlqStrCod { get; set; }
        public string BlqSmkTipo { get; set; }
        public string BlqSmkCod { get; set; }
        public string BlqMotTipo { get; set; }
        public string BlqMotCod { get; set; }
        public string BlqCodExterno { get; set; }
        /// <summary>
        /// This is a second CtfTipo/CtfCod pair, held apart from the first, with no rule tying the
        /// two together.
        /// </summary>
        public string BlqCtfTipo2 { get; set; }
        public string BlqCtfCod2 { get; set; }
    }
}
