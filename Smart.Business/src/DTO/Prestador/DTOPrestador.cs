/*
 * Minimal Prestador projection with a required code and name.
 */
namespace Smart.Business.DTO.Prestador;

public class DTOPrestador
{
    public int PsvCod { get; set; }

    public string? PsvApel { get; set; }

    /// <summary>
    /// The null! only quiets the compiler, so callers must set it and nothing enforces this at
    /// runtime.
    /// </summary>
    public string PsvNome { get; set; } = null!;

    public string? PsvUf { get; set; }

    public int? PsvCrm { get; set; }
}
