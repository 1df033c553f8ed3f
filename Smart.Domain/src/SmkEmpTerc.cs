/*
 * Holds three non-nullable strings and an int with no behavior; SmkEtEmpCod defaults to 0.
 */
namespace Smart.Domain.Entities;

public class SmkEmpTerc
{
    public string SmkEtSmkCod { get; set; } = null!;

    public string SmkEtSmkTipo { get; set; } = null!;

    public string SmkEtStrCod { get; set; } = null!;

    public int SmkEtEmpCod { get; set; }
}
