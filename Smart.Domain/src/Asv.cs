/*
 * Holds one Asv record as plain auto-properties. AsvId, AsvIdExterno, AsvPacReg and AsvPsvCod are
 * non-nullable ints that read 0 until set, and AsvPatientPreRoom stays null until a time is
 * assigned.
 */
using System;

namespace Smart.Domain.Entities
{
    public class Asv
    {
        public int AsvId { get; set; }
        public int AsvIdExterno { get; set; }
        public string? AsvHost { get; set; }
        public string? AsvRoom { get; set; }
        public int AsvPacReg { get; set; }
        public int AsvPsvCod { get; set; }
        public string? AsvTokenDoctor { get; set; }
        public string? AsvTokenPatient { get; set; }
        public DateTime? AsvPatientPreRoom { get; set; }
    }
}
