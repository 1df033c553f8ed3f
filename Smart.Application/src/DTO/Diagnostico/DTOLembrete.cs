/*
 * Data holder where only LbtEnvId is a non-nullable int; the other keys and the timestamp are
 * nullable, and PacNome is annotated as possibly null.
 */
using System;

namespace Smart.Application.DTO.Diagnostico
{
    public class DTOLembrete
    {
        public int LbtEnvId { get; set; }

        public int? LbtEnvPacReg { get; set; }

        public int? LbtEnvLbtId { get; set; }

        public DateTime? LbtEnvDthr { get; set; }

        public string LbtEnvLog { get; set; }

        public string? PacNome { get; set; }
    }
}
