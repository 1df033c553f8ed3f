/*
 * Carries PacReg, two integer identifiers, a required DataAplicacao, optional Lote and Observacao
 * strings, and a SituacaoVacina string.
 */
using System;

namespace Smart.Application.DTO.Diagnostico
{
    public class DTOIncluirVacinaAplicada
    {
        public int PacReg { get; set; }
        public int VcnVId { get; set; }
        public int VcnDId { get; set; }
        /// <summary>
        /// Non-nullable DateTime, so an omitted value reads as DateTime.MinValue, not null.
        /// </summary>
        public DateTime DataAplicacao { get; set; }
        public string? Lote { get; set; }
        public string? Observacao { get; set; }
        public string SituacaoVacina { get; set; }
    }
}
