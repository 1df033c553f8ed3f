/*
 * Holds one entry: integer id and owner key, a login, text, a non-nullable timestamp, a status
 * string, an optional integer version and a UTC string.
 */
using System;

namespace Smart.Application.DTO.Diagnostico
{
    public class DTOPacienteNota
    {
        public int PacNotId { get; set; }
        public int PacNotPacReg { get; set; }
        public string PacNotUsrLogin { get; set; }
        public string PacNotTexto { get; set; }
        public DateTime PacNotDthr { get; set; }
        public string PacNotStatus { get; set; }
        /// <summary>
        /// Nullable, so an entry without a version stays null instead of zero.
        /// </summary>
        public int? PacNotPacVersao { get; set; }
        public string PacNotUtc { get; set; }
    }
}
