/*
 * Holds one Aur record as auto-properties without checks. Date ranges, day counts and the text
 * fields ending in Adequado or Adequada are each stored exactly as assigned, with no member
 * deriving one from another.
 */
using System;

namespace Smart.Domain.Entities
{
    public class Aur
    {
        public int AurPacReg { get; set; }
        public short AurHspNum { get; set; }
        public int AurNum { get; set; }
        public string AurBulMed { get; set; }
        public string AurMotivo { get; set; }
        public string AurFaltaResposta { get; set; }
        public string? AurMaterialEti { get; set; }
        public string? AurAgenteEti { get; set; }
        public string AurSitio { get; set; }
        /// <summary>
        /// AurDtPrevIni and AurDtPrevFim are non-nullable and have no required order, so an end
        /// before the start is accepted. If neither is set, both read DateTime.MinValue.
        /// </summary>
        public DateTime AurDtPrevIni { get; set; }
        public DateTime AurDtPrevFim { get; set; }
        public int? AurPsvCod { get; set; }
        public DateTime AurDthrReg { get; set; }
        public string? AurObs { get; set; }
        public string? AurParecer { get; set; }
        public string? AurParecerObs { get; set; }
        public DateTime? AurParecerDthr { get; set; }
        public int? AurPsvCodCcih { get; set; }
        public decimal? AurLimite { get; set; }
        public string? AurDose { get; set; }
        public string? AurUso { get; set; }
        public string? AurUnid { get; set; }
        /// <summary>
        /// AurPrevDias and AurAutorDias are not computed from the dates: with AurDtPrevIni and
        /// AurDtPrevFim 10 days apart, AurPrevDias can still hold 3.
        /// </summary>
        public int? AurPrevDias { get; set; }
        public int? AurAutorDias { get; set; }
        public string? AurProfMotTipo { get; set; }
        public string? AurProfMotCod { get; set; }
        public string? AurParecerAdequado { get; set; }
        public string? AurDoseAdequada { get; set; }
        public string? AurViaAdequada { get; set; }
        public string? AurIntervaloAdequado { get; set; }
        public string? AurTempoAdequado { get; set; }
    }
}
