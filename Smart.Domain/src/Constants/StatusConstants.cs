namespace Smart.Domain.Constants;

/// <summary>
/// Valores de status gravados nas tabelas do odontograma.
/// </summary>
public static class StatusConstants
{
    public const string ProcedimentoAtivo = "A";
}
