/*
 * Detail row for one item of an Esq scheme, identified by EsqNum, EsqAsc and the EsqTipo/EsqCod
 * and EsqAdpTipo/EsqAdpCod pairs, with optional dose-related strings and a nested LmedItens list.
 */
namespace Smart.Application.DTO.Prescricao;

public class DTOEsqItemDetalhe
{
    public short EsqNum { get; set; }
    public short EsqAsc { get; set; }
    public string EsqAdpTipo { get; set; }
    public string EsqAdpCod { get; set; }
    /// <summary>
    /// Declared nullable, yet it starts as an empty string rather than null.
    /// </summary>
    public string? Nome { get; set; } = string.Empty;
    public string EsqTipo { get; set; }
    public string EsqCod { get; set; }
    public string? EsqDose { get; set; }
    public string? EsqUnid { get; set; }
    public string? EsqUso { get; set; }
    public string? EsqVia { get; set; }
    public string? EsqQtd { get; set; }
    public string? EsqUnidqt { get; set; }
    public string? EsqDescr { get; set; }
    public string? EsqTxt { get; set; }
    public string? EsqBmoCod { get; set; }
    public string? EsqBulDiluente { get; set; }
    public decimal? EsqDiluenteQt { get; set; }
    public string? BulIndMav { get; set; }
    /// <summary>
    /// Starts true, so a new item counts as included until a caller turns it off.
    /// </summary>
    public bool Incluir { get; set; } = true;
    public string EsqGrupo { get; set; }
    public string AdpTipo { get; set; }
    public string AdpCod { get; set; }
    /// <summary>
    /// Not initialized, so it stays null until filled.
    /// </summary>
    public List<DTOLmedItem> LmedItens { get; set; }
}
