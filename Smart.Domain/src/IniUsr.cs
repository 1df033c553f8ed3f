/*
 * Has the same nine Ini properties plus IniUsrLogin. With no shared base type, code that treats
 * Ini, IniHost and IniUsr alike needs a separate mapping for each.
 */
namespace Smart.Domain.Entities;

public class IniUsr
{
    public string IniUsrLogin { get; set; }

    public string? IniIngCod { get; set; }

    public string IniCod { get; set; }

    public string? IniDescr { get; set; }

    public string? IniValor { get; set; }

    public string? IniValorSimples { get; set; }

    public string? IniValid { get; set; }

    public string? IniValidTipo { get; set; }

    public string? IniObs { get; set; }

    public string? IniPadrao { get; set; }
}
