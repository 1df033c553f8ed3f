/*
 * Holds two ints and three strings, all non-nullable, with the strings null until assigned.
 */
namespace Smart.Domain.Entities;

public class LabUsi
{
    public int LabUsiEmpCod { get; set; }

    public string LabUsiTipo { get; set; } = null!;

    public int LabUsiCodN { get; set; }

    public string LabUsiLogin { get; set; } = null!;

    public string LabUsiSenha { get; set; } = null!;
}
