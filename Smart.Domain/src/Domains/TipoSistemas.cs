namespace Smart.Domain.Domains.Generico;

/// <summary>
/// Sistemas de origem de um agendamento, gravados com um caractere (ex.: HORARIO_RESTRICAO_ORIGEM).
/// </summary>
public static class TipoSistemas
{
    public const string Smart = "S";
    public const string Web = "W";
    public const string Aplicativo = "A";
    public const string Totem = "T";

    public static readonly IReadOnlyCollection<string> Todos = new[] { Smart, Web, Aplicativo, Totem };

    /// <summary>
    /// Lança ArgumentException quando a origem não é um dos sistemas conhecidos.
    /// </summary>
    public static void Validar(string? origem)
    {
        if (origem == null || !Todos.Contains(origem))
        {
            throw new ArgumentException($"Origem '{origem}' inválida. Valores permitidos: {string.Join(", ", Todos)}.", nameof(origem));
        }
    }
}
