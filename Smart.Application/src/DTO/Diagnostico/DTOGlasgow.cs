/*
 * Holds one record of three integer component scores, an observation, a registration timestamp and
 * login, and a logical-deletion flag kept as a string.
 */
using Smart.Domain.Entities;
using System;

namespace Smart.Application.DTO.Diagnostico
{
    public class DTOGlasgow
    {
        public int IhGcsPacReg { get; set; }
        public short IhGcsHspNum { get; set; }
        public int IhGcsOcular { get; set; }
        public int IhGcsVerbal { get; set; }
        public int IhGcsMotora { get; set; }
        public string IhGcsObs { get; set; }
        /// <summary>
        /// Nullable, so a record with no registration time stays null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? IhGcsDthrReg { get; set; }
        public string IhGcsUsrLoginReg { get; set; }
        public string IhGcsDelLogica { get; set; }
    }
}
