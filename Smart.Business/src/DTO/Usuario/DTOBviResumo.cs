/*
 * Bvi summary in which BviOrdem is a non-nullable decimal, so a missing value reads as 0.
 */
using System.ComponentModel.DataAnnotations;
using Smart.Business.DTO.Bvi;

namespace Smart.Business.DTO.Usuario;

public class DTOBviResumo
{
    public string? BviCod { get; set; }
    public string? BviNome { get; set; }
    public decimal BviOrdem { get; set; }
    public string? BviStatus { get; set; }
}
