/*
 * Groups optional lookup fields (codes, name, label, sector) with Smk code and description fields.
 * All strings lack initializers and are null until set.
 */
namespace Smart.Application.DTO.Opme;

public class DTOOpmeCatalogoBusca
{
    public string? Codigo { get; set; }
    public string? Nome { get; set; }
    public string? CodAnvisa { get; set; }
    public string? CodRefFabricante { get; set; }
    public string? Rotulo { get; set; }
    public string? CodTuss { get; set; }
    public string? CodSusUnificado { get; set; }
    public string? CodExterno { get; set; }
    public string? CodAmb { get; set; }
    public string? CodSiaSus { get; set; }
    public string? CodSihSus { get; set; }
    public string? Setor { get; set; }
    public string SmkCod { get; set; }
    public string SmkTipo { get; set; }
    public string SmkCodAmb { get; set; }
    public string SmkCodSiaSus { get; set; }
    public string SmkCodSihSus { get; set; }
    public string SmkCodPro { get; set; }
    /// <summary>
    /// SmkCodFabr is the only numeric member, an int? that stays null when absent.
    /// </summary>
    public int? SmkCodFabr { get; set; }
    public string SmkDescr { get; set; }
}
