/*
 * Carries one Rcl record's key parts (RclPac, RclTpcod, RclCod, RclDthr), status and blocking
 * strings, SmkIndSigiloso, and optional Osm series/number and Smm links.
 */
using System;

namespace Smart.Application.DTO.ImagensPaciente
{
    public class DTOImagensPacienteDadosAcesso
    {
        public int RclPac { get; set; }
        /// <summary>
        /// RclTpcod and RclCod start as empty strings rather than null.
        /// </summary>
        public string RclTpcod { get; set; } = string.Empty;
        public string RclCod { get; set; } = string.Empty;
        public DateTime RclDthr { get; set; }
        public string RclStat { get; set; }
        public int RclMed { get; set; }
        public string RclBloqueio { get; set; }
        public string? RclUsrLoginLibAuto { get; set; }
        /// <summary>
        /// The nullable ints here stay null when there is no link, rather than reading zero like
        /// RclMed.
        /// </summary>
        public int? RclPsvPrevCoAss { get; set; }
        public string SmkIndSigiloso { get; set; }
        public short? RclOsmSerie { get; set; }
        public int? RclOsm { get; set; }
        public int? RclSmm { get; set; }
    }
}
