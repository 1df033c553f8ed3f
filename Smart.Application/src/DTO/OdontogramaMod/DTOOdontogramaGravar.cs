/*
 * Holds the header fields also found on DTOOdontogramaBusca, without any nested collections.
 */
using System;

namespace Smart.Application.DTO.OdontogramaMod
{
    public class DTOOdontogramaGravar
    {
        /// <summary>
        /// OdontoCod and OdontoDthr are nullable, so a caller can leave them unset. OdontoPsvCod
        /// and OdontoPac default to 0 instead.
        /// </summary>
        public int? OdontoCod { get; set; }
        public DateTime? OdontoDthr { get; set; }
        public int OdontoPsvCod { get; set; }
        public string OdontoStatus { get; set; }
        public int OdontoPac { get; set; }
        public short? OdontoHspNum { get; set; }
        public bool? OdontoPossuiAparelho { get; set; }
        public bool? OdontoPossuiContencao { get; set; }
        public bool? Deciduo { get; set; }
        public bool? ProteseTotalSuperior { get; set; }
        public bool? ProteseTotalInferior { get; set; }
    }
}
