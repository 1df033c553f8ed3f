/*
 * Keys one most-used entry by type letter and an optional code.
 */
namespace Smart.Application.DTO.Prescricao;

public class DTOMaisUsadoChave
{
    public string Tipo { get; set; }   // "M" ou "A"
    public string? Codigo { get; set; }
}
