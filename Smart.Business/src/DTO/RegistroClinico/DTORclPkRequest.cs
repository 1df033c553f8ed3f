/*
 * Carries the four-part Rcl key as a request body, and a type that pairs an old key with a new
 * one.
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.RegistroClinico
{
    public class DTORclPkRequest
    {
        [Required]
        public int rclPac { get; set; }
        [Required]
        public string rclTpCod { get; set; } = null!;
        [Required]
        public string rclCod { get; set; } = null!;
        [Required]
        public DateTime rclDthr { get; set; }
    }

    public class AtualizarRclRequest
    {
        /// <summary>
        /// Neither key is initialized or marked [Required], so either one can be null after
        /// binding.
        /// </summary>
        public DTORclPkRequest RclOld { get; set; }
        public DTORclPkRequest RclNew { get; set; }
    }
}
