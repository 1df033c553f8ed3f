/*
 * Describes one kit component with Smk strings that default to empty, an optional quantity and
 * optional Mat fields.
 */
namespace Smart.Application.DTO.Opme;

public class DTOOpmeKitItem
{
    public string SmkCod { get; set; } = string.Empty;
    public string SmkNome { get; set; } = string.Empty;
    public string SmkRot { get; set; } = string.Empty;
    public decimal? CmpQt { get; set; }
    public int? MatCod { get; set; }
    public string? MatDescResumida { get; set; }
    public string? MatCodAnvisa { get; set; }
    public string? MatCodRefFabric { get; set; }
    public decimal? MatVlrPm { get; set; }
    /// <summary>
    /// Defaults to true, so a new item counts as selected until cleared.
    /// </summary>
    public bool Selecionado { get; set; } = true;
}
