/*
 * Holds one entry with Pde-prefixed fields, two description strings, nullable integer keys Pac,
 * Hsp and Num, status and resolution strings, an interruption group and a logical-deletion string.
 */
using System;

namespace Smart.Application.DTO.Diagnostico
{
    public class DTOProblemaEnfermagem
    {
        public string Descricao { get; set; }
        public string DescricaoFilho { get; set; }
        public int PdeNum { get; set; }
        /// <summary>
        /// Non-nullable, so PdeDthr reads as DateTime.MinValue when unset.
        /// </summary>
        public DateTime PdeDthr { get; set; }
        public string PdeStat { get; set; }
        public string PdePri { get; set; }
        public int PdfNanFSeq { get; set; }
        public string PdeTipo { get; set; }
        public string PdeObs { get; set; }
        /// <summary>
        /// Nullable int, unlike PdeNum, so it can be absent without reading as zero.
        /// </summary>
        public int? PdePdeNum { get; set; }
        public int? Pac { get; set; }
        public int? Hsp { get; set; }
        public int? Num { get; set; }
        public string Tipo { get; set; }
        public string? Responsavel { get; set; }
        public string Status { get; set; }
        public string TipoResolvido { get; set; }
        public string Resolvido { get; set; }
        /// <summary>
        /// Interruption time is nullable, while the user, reason and justification beside it are
        /// plain strings.
        /// </summary>
        public DateTime? DtHoraInterrupcao { get; set; }
        public string UsuInterrupcao { get; set; }
        public string MotivoInterrupcao { get; set; }
        public string JustificativaInterrupcao { get; set; }
        public string DelLogica { get; set; }
    }
}
