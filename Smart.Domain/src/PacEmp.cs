/*
 * Holds a link between a Pac number and an Emp code, with a timestamp and a flag string.
 */
namespace Smart.Domain.Entities;

public partial class PacEmp
{
    public int PacEPacReg { get; set; }

    public int PacEEmpCod { get; set; }

    public DateTime PacEDtreg { get; set; }

    public string PacEIndDelLogica { get; set; } = null!;
}
