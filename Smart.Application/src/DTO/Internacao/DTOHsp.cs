/*
 * Flat record that pairs coded Hsp columns with looked-up display text such as PsvNome, CnvNome
 * and NomeStatus; it holds no logic.
 */
using System;

namespace Smart.Application.DTO.Internacao
{
    public class DTOHsp
    {
        public int HspPac { get; set; }
        public short HspNum { get; set; }
        public string HspStat { get; set; }
        public DateTime HspDthre { get; set; }
        public string HspTipo { get; set; }
        public string HspTratInt { get; set; }
        public int HspMde { get; set; }
        public string HspTpa { get; set; }
        /// <summary>
        /// Nullable, unlike HspMde, so a missing value stays null instead of reading as 0.
        /// </summary>
        public int? HspMda { get; set; }
        /// <summary>
        /// Nullable, whereas HspDthre reads as DateTime.MinValue when it is never set.
        /// </summary>
        public DateTime? HspDthra { get; set; }
        public string HspCondAlta { get; set; }
        public string HspEvasaoIndAtend { get; set; }
        public string? HspMotObito { get; set; }
        public string HspCnv { get; set; }

        public string PsvNome { get; set; }
        public string MotivoInternacao { get; set; }
        public string GihNumero { get; set; }
        public string CnvNome { get; set; }
        public string NomeStatus { get; set; }
        public string NomeTipo { get; set; }
    }
}
