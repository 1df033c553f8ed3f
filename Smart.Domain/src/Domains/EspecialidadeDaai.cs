namespace Smart.Domain.Domains.Clinico;

/// <summary>
/// Especialidades do serviço de ditado (ESP_DAAI); "generic" é a usada quando o serviço não tem uma.
/// </summary>
public static class EspecialidadeDaai
{
    public const string Generica = "generic";

    private static readonly IReadOnlyDictionary<string, string> Descricoes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
        { Generica, "Clínica geral" }
    };

    /// <summary>
    /// Descrição do código; um código sem descrição conhecida volta como veio.
    /// </summary>
    public static string ObterDescricao(string codigo)
        => Descricoes.TryGetValue(codigo.Trim(), out var descricao) ? descricao : codigo;
}
