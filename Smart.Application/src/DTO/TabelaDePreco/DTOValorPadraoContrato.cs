/*
 * Four [Required] keys with an optional valor, precoEmpresa and msgErro.
 */
using System.ComponentModel.DataAnnotations;
namespace Smart.Application.DTO.TabelaDePreco;

public class DTOValorPadraoContrato
{
    [Required]
    public int pacReg { get; set; }
    /// <summary>
    /// With DataAnnotations defaults, [Required] rejects both null and empty strings on these
    /// string? members.
    /// </summary>
    [Required]
    public string? smkTpCod { get; set; }
    [Required]
    public string? smkCod { get; set; }
    [Required]
    public string? strCod { get; set; }

    public decimal? valor { get; set; }
    public bool? precoEmpresa { get; set; }

    public string? msgErro { get; set; }
}
