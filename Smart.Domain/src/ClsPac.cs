/*
 * ClsPac holds an int ClsPPacReg, four strings initialized with null!, and two further strings
 * with no initializer; all six strings are null until assigned.
 */
namespace Smart.Domain.Entities;

public partial class ClsPac
{
    public int ClsPPacReg { get; set; }

    public string ClsPCatCod { get; set; } = null!;

    public string ClsPClsCod { get; set; } = null!;

    public string ClsPTpGrupo { get; set; } = null!;

    public string ClsPTpCod { get; set; } = null!;
    public string ClspNumRg { get; set; }
    public string ClspNumCpf { get; set; }
}
