/*
 * CrCor record: a required string code, an optional name and three optional ints.
 */
namespace Smart.Domain.Entities;

public class CrCor
{
    public string CrCorCod { get; set; } = null!;

    public string? CrCorNome { get; set; }

    public int? CrCorPrioridade { get; set; }

    public int? CrCorValor { get; set; }

    public int? CrCorTempoMaxEspera { get; set; }
}
