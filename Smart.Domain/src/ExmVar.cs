/*
 * Plain ExmVar record. Its decimal code matches Exm.ExmCod's type, and its later non-nullable
 * strings have no initializer, so they read null until assigned.
 */
namespace Smart.Domain.Entities;

public partial class ExmVar
{
    public decimal ExmVExmCod { get; set; }

    public string ExmVDescr { get; set; } = null!;

    public string? ExmVSmkTipo { get; set; }

    public string? ExmVSmkCod { get; set; }

    public string? ExmVIndCompl { get; set; }
    public string ExmPadrao { get; set; }
    public string ExmPai { get; set; }
    public string ExmVarKeywords { get; set; }
}
