namespace Smart.Domain.Entities;

/// <summary>
/// Three strings, AmbCod, NpmTipo and NpmSetor, with no behaviour.
/// </summary>
public class PatNaoEncontradoMV
{
    public string AmbCod { get; set; }
    public string NpmTipo { get; set; }
    public string NpmSetor { get; set; }
}
