namespace Smart.Domain.Domains.DocumentoTiss;

/// <summary>
/// Situação de um documento anexado (IMG_STATUS_DOC, um caractere); a exclusão de um anexo grava "I".
/// </summary>
public static class StatusDocumento
{
    public const string Ativo = "A";
    public const string Inativo = "I";

    public static readonly IReadOnlyCollection<string> Todos = new[] { Ativo, Inativo };

    /// <summary>
    /// Verdadeiro quando o status, sem os espaços das pontas, é um dos conhecidos.
    /// </summary>
    public static bool EhValido(string? status)
        => status != null && Todos.Contains(status.Trim());
}
