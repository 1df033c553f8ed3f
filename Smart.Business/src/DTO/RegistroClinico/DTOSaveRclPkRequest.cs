/*
 * Extends the four-part Rcl key with the extra values sent when saving it.
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.RegistroClinico
{
    public class DTOSaveRclPkRequest
    {
        [Required]
        public int rclPac { get; set; }
        [Required]
        public string rclTpCod { get; set; } = null!;
        [Required]
        public string rclCod { get; set; } = null!;
        [Required]
        public DateTime rclDthr { get; set; }
        /// <summary>
        /// Non-nullable short, so an omitted rclhsp binds as 0.
        /// </summary>
        public short rclhsp { get; set; }
        public string? rclStr { get; set; }
        public string? rclBloqueio { get; set; }
        /// <summary>
        /// Defaults to false when omitted.
        /// </summary>
        public bool novo { get; set; }
        public string? dados { get; set; }
        public string? rclStat { get; set; }
    }
}
