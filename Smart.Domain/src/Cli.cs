/*
 * Holds a non-nullable int code and a nullable string, CliNome.
 */
namespace Smart.Domain.Entities;

public class Cli
{
    public int CliCod { get; set; }

    public string? CliNome { get; set; }
}
