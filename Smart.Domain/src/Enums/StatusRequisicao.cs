namespace Smart.Domain.Enums;

/// <summary>
/// Situação de um item de prescrição (PSC_STAT).
/// </summary>
public static class StatusRequisicao
{
    public const string Pendente = "P";
    public const string Aprovado = "A";
}
