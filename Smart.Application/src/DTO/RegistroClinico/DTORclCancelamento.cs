/*
 * Cancel request for one Rcl record: only RclPac is [Required], and PsvCod and MotivoCancelamento
 * travel with the key.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Smart.Application.DTO.RegistroClinico;

public class DTORclCancelamento
{
    [Required]
    public int RclPac { get; set; }
    public string? RclTpCod { get; set; }
    public string? RclCod { get; set; }
    public DateTime RclDthr { get; set; }
    public int PsvCod { get; set; }
    public string MotivoCancelamento { get; set; }
}
