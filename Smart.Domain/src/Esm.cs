/*
 * Plain Esm record. EsmEsp is a string, the same type as Esp.EspCod, and it sits beside an Esp
 * navigation that holds null until set.
 */
namespace Smart.Domain.Entities;

public partial class Esm
{
    public int EsmMed { get; set; }

    public string EsmEsp { get; set; } = null!;

    public string? EsmDefault { get; set; }

    public string? EsmIndSus { get; set; }

    public string EsmIndRqe { get; set; } = null!;

    public string EsmCodRqe { get; set; } = null!;

    public virtual Esp EsmEspNavigation { get; set; } = null!;
}
