/*
 * Per-item values sent back for an Esq entry: EsqNum picks the item, and every other field,
 * including EsqJustifLanc, is an optional string.
 */
namespace Smart.Application.DTO.Prescricao;

public class DTOEsqItemPersonalizado
{
    public short EsqNum { get; set; }
    public string? EsqDose { get; set; }
    public string? EsqUnid { get; set; }
    public string? EsqUso { get; set; }
    public string? EsqVia { get; set; }
    public string? EsqQtd { get; set; }
    public string? EsqUnidqt { get; set; }
    public string? EsqBmoCod { get; set; }
    public string? EsqJustifLanc { get; set; }
    public string? BulIndMav { get; set; }
}
