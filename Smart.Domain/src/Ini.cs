/*
 * Nine string properties, of which only IniCod is non-nullable. IniHost and IniUsr repeat these
 * same names and types.
 */
namespace Smart.Domain.Entities;

public class Ini
{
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
