/*
 * Holds one Rfe row that refers to two Psv objects and one Str. Each non-null navigation sits
 * beside its scalar key, and all three are null until attached.
 */
namespace Smart.Domain.Entities;

public class Rfe
{
    public string RfeStrCod { get; set; } = null!;

    public int RfePsvCod { get; set; }

    public int RfePsvFilaAnterior { get; set; }

    public string RfeIndRegra { get; set; } = null!;

    public virtual Psv RfePsvCodNavigation { get; set; } = null!;

    public virtual Psv RfePsvFilaAnteriorNavigation { get; set; } = null!;

    public virtual Str RfeStrCodNavigation { get; set; } = null!;
}
