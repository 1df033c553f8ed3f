/*
 * Holds values as plain auto-properties with no logic; GrSesDthrIni is a non-nullable DateTime,
 * while the other DateTime members accept null.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System;

namespace Smart.Domain.Entities
{
    public partial class GrSes
    {       

        public int GrSesId { get; set; }
        public string GrSesEqpNome { get; set; }
        public string GrSesAplCod { get; set; }
        public string GrSesVersao { get; set; }
        /// <summary>
        /// Plain int, so an unset instance reads 0, unlike GrSesSid, which can be null.
        /// </summary>
        public int GrSesPid { get; set; }
        public string GrUsrLogin { get; set; }
        public DateTime GrSesDthrIni { get; set; }
        public DateTime? GrSesDthrFim { get; set; }
        public string GrSesStatus { get; set; }
        public string GrSesUserRede { get; set; }
        public int? GrSesSid { get; set; }
        public DateTime? GrSesDthrPulso { get; set; }
        public string GrSesKillObs { get; set; }
        public DateTime? GrSesKillDthr { get; set; }
        public string GrSesServerName { get; set; }
        public string GrSesRemoteAddr { get; set; }
        public string GrSesMsgUsr { get; set; }
        public string GrSesBrowser { get; set; }
        public int? GrSesUtc { get; set; }

        /// <summary>
        /// GrSesCheckIn and GrSesCheckInHour are both DateTime?, so each carries a full date and
        /// time; nothing here keeps them in step.
        /// </summary>
        public DateTime? GrSesCheckIn { get; set; }
        public DateTime? GrSesCheckInHour { get; set; }
    }
}
