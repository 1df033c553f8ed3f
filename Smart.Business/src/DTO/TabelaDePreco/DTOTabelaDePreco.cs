/*
 * Holds four required lookup values plus three nullable fields: a price, a precoEmpresa flag and
 * an error message.
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.TabelaDePreco;

public class DTOTabelaDePreco
{
    [Required]
    public int pacReg { get; set; }
    [Required]
    public string smkTpCod { get; set; } = null!;
    [Required]
    public string smkCod { get; set; } = null!;
    [Required]
    public string strCod { get; set; } = null!;
    /// <summary>
    /// Uses decimal so the monetary value stays exact.
    /// </summary>
    public decimal? valor { get; set; }
    public bool? precoEmpresa { get; set; }
    public string? msgErro { get; set; }

}
