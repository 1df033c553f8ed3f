/*
 * Carries one vaccine dose given to a patient: the vaccine, dose order, quantity, lot, timing and
 * application details.
 */
namespace Smart.Application.DTO.Diagnostico
{
    public class DTOVacinaPaciente
    {
        public int VcnVId { get; set; }
        public string Vacina { get; set; }
        public int DoseSeq { get; set; }
        public int DoseOrdem { get; set; }
        public string Dose { get; set; }
        public decimal Quantidade { get; set; }
        public DateTime? DataHora { get; set; }
        public string Lote { get; set; }
        public DateTime? PacNasc { get; set; }
        /// <summary>
        /// TempoMeses is nullable, so an unknown value stays null, while TempoPrevisto is free
        /// text.
        /// </summary>
        public int? TempoMeses { get; set; } // IDADE
        public string TempoPrevisto { get; set; }
        public string PacNome { get; set; }
        public string LoteEstoque { get; set; }
        public string Tipo { get; set; }
        public int DoseId { get; set; }
        public int AplicacaoId { get; set; }
        public string Observacao { get; set; }
        public string IndReaplicacao { get; set; }

        public string SituacaoVacina { get; set; }
        /// <summary>
        /// Id, VcnVId, DoseId and AplicacaoId are separate non-nullable ints, and each reads 0 when
        /// not filled.
        /// </summary>
        public int Id { get; set; }
        public DateTime? DT_SISTEMA { get; set; }
        public DTOAplicativoVacina LOCAL_APLICACAO { get; set; }
    }
}
