/*
 * Request naming one attribute, by dscCod and atrNum, inside one Rcl record named by patient, type
 * code, code and date-time; all six are [Required].
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Application.DTO.RegistroClinico;

public class DTOFiguraValorRequest
{
    [Required]
    public int dscCod { get; set; }

    [Required]
    public int atrNum { get; set; }

    [Required]
    public int rclPac { get; set; }

    [Required]
    public string rclTpCod { get; set; }

    [Required]
    public string rclCod { get; set; }

    [Required]
    public DateTime rclDthr { get; set; }
}
