/*
 * Holds one Apq record as auto-properties without logic. ApqQstCod, ApqCod and ApqDthr are the
 * only non-nullable value fields, so they read as 0, 0 and DateTime.MinValue until set.
 */
using System;

namespace Smart.Domain.Entities
{
    public class Apq
    {
        /// <summary>
        /// This is a decimal, the same type as AppQstCod and BulQstCod, so values compare without
        /// conversion.
        /// </summary>
        public decimal ApqQstCod { get; set; }
        public decimal ApqCod { get; set; }
        public DateTime ApqDthr { get; set; }
        /// <summary>
        /// ApqQuestionadoC and ApqQuestionadoN are separate text and decimal fields, and neither is
        /// derived from the other.
        /// </summary>
        public string? ApqQuestionadoC { get; set; }
        public decimal? ApqQuestionadoN { get; set; }
        public string? ApqQuestionadoNome { get; set; }
        public string? ApqConceito { get; set; }
        /// <summary>
        /// Nothing keeps ApqNota within ApqNotaMaxima: a value of 12 against a maximum of 10 is
        /// stored as given.
        /// </summary>
        public decimal? ApqNota { get; set; }
        public decimal? ApqNotaMaxima { get; set; }
        public string? ApqDoc { get; set; }
        public string? ApqUsrLogin { get; set; }
        public short? ApqOsmSerie { get; set; }
        public int? ApqOsmNum { get; set; }
        public int? ApqSmmNum { get; set; }
        public DateTime? ApqDthrReg { get; set; }
        public DateTime? ApqDthrAlter { get; set; }
        public string? ApqUsrLoginReg { get; set; }
        public short? ApqHspNum { get; set; }
        public int? ApqCapNum { get; set; }
        public int? ApqRciSerie { get; set; }
        public int? ApqRciNum { get; set; }
        public int? ApqPexId { get; set; }
        public DateTime? ApqDelDthr { get; set; }
        public string? ApqDelLogica { get; set; }
        public string? ApqDelUsrLogin { get; set; }
        public int? ApqApmPac { get; set; }
        public short? ApqApmNum { get; set; }
        public string? ApqQuestionadoNomesocial { get; set; }
    }
}
