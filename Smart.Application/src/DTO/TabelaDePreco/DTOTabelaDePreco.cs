/*
 * Price-table filter fields, all nullable, plus paging values.
 */
namespace Smart.Application.DTO.TabelaDePreco;

public class DTOTabelaDePreco
{
    public string? TabCod { get; set; }
    public string? TabNome { get; set; }
    public string? TabSvmm { get; set; }
    public string? TabMedOcup { get; set; }
    public decimal? TabMarkUpMatGer { get; set; }
    public decimal? TabMarkUpMatEsp { get; set; }
    public string? TabGccCod { get; set; }
    public int? TabTmeCod { get; set; }
    public string? TabDelLogica { get; set; }
    public string? TabObs { get; set; }
    public string? TabPadrao { get; set; }
    public string? TabIndBase { get; set; }
    public string? TabIndRefCompras { get; set; }
    public string? TabIndPadraoPreco { get; set; }

    /// <summary>
    /// Page starts at 1 and PageSize at 20 when the caller sends neither.
    /// </summary>
    public int Page { get; set; } = 1;
    public int PageSize { get; set; } = 20;
}
