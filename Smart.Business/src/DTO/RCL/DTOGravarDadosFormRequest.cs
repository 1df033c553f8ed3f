/*
 * Request body for saving form data against one Rcl, identified by the four-part key rclPac,
 * rclTpCod, rclCod and rclDthr.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Data.Context;
using Smart.Data.Entidades;
using Smart.Data.Prototipo;
using System.Text.Json;

namespace Smart.Business.DTO.RCL;
using System;
using System.ComponentModel.DataAnnotations;

public class DTOGravarDadosFormRequest
{
    /// <summary>
    /// [Required] on value types such as int and DateTime does not catch an omitted value, because
    /// the default 0 or MinValue still counts as present.
    /// </summary>
    [Required]
    public int rclPac { get; set; }
    [Required]
    public string rclTpCod { get; set; } = null!;
    [Required]
    public string rclCod { get; set; } = null!;
    [Required]
    public DateTime rclDthr { get; set; }
    public bool novo { get; set; }
    public string? dados { get; set; }
}
