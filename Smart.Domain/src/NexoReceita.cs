/*
 * Holds one NexoReceita row. NexoReceitaNexoPscId is a plain int with no navigation property, so
 * matching it to a NexoPsc by NexoPscId is left to calling code.
 */
namespace Smart.Domain.Entities;

public partial class NexoReceita
{
    public int NexoReceitaId { get; set; }

    public int NexoReceitaNexoPscId { get; set; }

    public string NexoReceitaNome { get; set; } = null!;

    public string NexoReceitaLabel { get; set; } = null!;

    public string? NexoReceitaPosologia { get; set; }

    public string? NexoReceitaComentario { get; set; }

    /// <summary>
    /// NexoReceitaQuantidade and NexoReceitaEmbalagem are int?, so unset values read null rather
    /// than 0.
    /// </summary>
    public int? NexoReceitaQuantidade { get; set; }

    public int? NexoReceitaEmbalagem { get; set; }

    public string? NexoReceitaUsoContinuo { get; set; }

    public string? NexoReceitaViaAdministracao { get; set; }

    public string? NexoReceitaConcentracao { get; set; }

    public string? NexoReceitaUnidade { get; set; }
}
