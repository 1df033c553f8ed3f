using System.ComponentModel.DataAnnotations;

namespace Smart.Domain.Entities;

/// <summary>
/// Enumerações genéricas do odontograma.
/// </summary>
public static class Generico
{
    public enum OdontoTipo
    {
        [Display(Description = "Padrão")]
        Padrao
    }

    public enum OdontogramaStatus
    {
    }
}
