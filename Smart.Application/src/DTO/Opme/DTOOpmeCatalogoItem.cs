/*
 * Describes one catalog entry. The three Smk strings start as empty strings rather than null,
 * while the Mat fields, codes and sector are nullable.
 */
namespace Smart.Application.DTO.Opme;

public class DTOOpmeCatalogoItem
{
    public string SmkCod { get; set; } = string.Empty;
    public string SmkNome { get; set; } = string.Empty;
    public string SmkRot { get; set; } = string.Empty;
    public int? MatCod { get; set; }
    public string? MatDescResumida { get; set; }
    public string? MatCodAnvisa { get; set; }
    public string? MatCodRefFabric { get; set; }
    public decimal? MatVlrPm { get; set; }
    public string? SmkCodTuss { get; set; }
    public string? SmkSusCodUnico { get; set; }
    public string? Setor { get; set; }

}
