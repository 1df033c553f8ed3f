/*
 * Holds two string key parts, an int number, required syntax and registration fields, and optional
 * LdwTitulo and LdwSexo.
 */
namespace Smart.Domain.Entities;

public class Ldw
{
    public string LdwSmkTipo { get; set; } = null!;

    public string LdwSmkCod { get; set; } = null!;

    public int LdwNum { get; set; }

    public string LdwDelLogica { get; set; } = null!;

    public string LdwSyntax { get; set; } = null!;

    /// <summary>
    /// LdwDthrReg is non-nullable, so an unassigned instance holds DateTime.MinValue.
    /// </summary>
    public DateTime LdwDthrReg { get; set; }

    public string LdwUsrReg { get; set; } = null!;

    public string? LdwTitulo { get; set; }

    public string? LdwSexo { get; set; }
}
