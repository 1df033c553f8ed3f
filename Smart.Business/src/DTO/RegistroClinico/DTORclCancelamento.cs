/*
 * Carries the Rcl key, the acting PsvCod and MotivoCancelamento for a cancellation request.
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.RegistroClinico
{
    public class DTORclCancelamento
    {
        [Required]
        public int RclPac { get; set; }

        public string RclTpCod { get; set; } = null!;

        public string RclCod { get; set; } = null!;

        public DateTime RclDthr { get; set; }

        public int PsvCod { get; set; }

        public string MotivoCancelamento { get; set; } = null!;

        /// <summary>
        /// Nullable, so an omitted value can be told apart from an explicit false.
        /// </summary>
        public bool? CancelarVinculoSigop { get; set; }
    }
}
