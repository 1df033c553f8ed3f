namespace Smart.Infrastructure.Persistence.Repositories;

/// <summary>
/// Códigos gravados nas tabelas de exames que as consultas de protocolo comparam.
/// </summary>
public static class Constants
{
    public static class Protocolo
    {
        public const string HealthTipoA = "A";
        public const string ExameTipoINA = "INA";
        public const string ExameStatusA = "A";
    }
}
