/*
 * Key of one Rcl plus a setor, used as a lookup request.
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.RCL
{
    public class DTOInfoRclRequest
    {
        public int rclPac { get; set; }
        public string rclTpCod { get; set; } = null!;
        public string rclCod { get; set; } = null!;
        /// <summary>
        /// The timestamp is a string here, unlike in the other Rcl key types, so the receiver must
        /// parse it.
        /// </summary>
        public string rclDthr { get; set; } = null!;
        public string setor { get; set; } = null!;
    }
}
