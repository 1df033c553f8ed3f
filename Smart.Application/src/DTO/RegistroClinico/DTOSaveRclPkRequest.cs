/*
 * Save request for one Rcl record: four [Required] key parts, plus rclhsp, rclStr, rclBloqueio,
 * rclStat, a novo flag and optional dados.
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Application.DTO.RegistroClinico;
public class DTOSaveRclPkRequest
{
    [Required]
    public int rclPac { get; set; }
    [Required]
    public string rclTpCod { get; set; }
    [Required]
    public string rclCod { get; set; }
    [Required]
    public DateTime rclDthr { get; set; }

    /// <summary>
    /// A non-nullable short, so it reads 0 when not sent.
    /// </summary>
    public short rclhsp { get; set; }
    public string rclStr { get; set; }

    public string? rclBloqueio { get; set; }

    public bool novo { get; set; }
    public string? dados { get; set; }

    public string? rclStat { get; set; }
}
