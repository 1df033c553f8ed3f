namespace Smart.Domain.Domains.RegistroClinico;

/// <summary>
/// Situações de um registro clínico (RCL_STAT).
/// </summary>
public static class StatusRcl
{
    public const string Aberto = "A";
    public const string EmExecucao = "P";
    public const string Cancelado = "C";

    /// <summary>
    /// Situações em que o exame ainda não tem laudo: aberto, em execução ou cancelado.
    /// </summary>
    public static readonly IReadOnlyCollection<string> SemLaudoDeExame = new[] { Aberto, EmExecucao, Cancelado };
}
