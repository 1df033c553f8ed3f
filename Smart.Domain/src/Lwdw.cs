/*
 * Pairs two string key parts and an int number with a required syntax string and an optional
 * LwdwDthrRegistro.
 */
namespace Smart.Domain.Entities;

public class Lwdw
{
    public string LwdwSmkTipo { get; set; } = null!;

    public string LwdwSmkCod { get; set; } = null!;

    public int LwdwNum { get; set; }

    public string LwdwSyntax { get; set; } = null!;

    public DateTime? LwdwDthrRegistro { get; set; }
}
