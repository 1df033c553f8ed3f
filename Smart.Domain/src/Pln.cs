/*
 * Holds text values and one decimal? limit, with no logic. PlnNome and PlanoNome are separate
 * strings, and assigning one never fills the other.
 */
namespace Smart.Domain.Entities;

public class Pln
{
    public string PlnCnvCod { get; set; }

    public string PlnCod { get; set; }

    public string PlnNome { get; set; }

    public string PlnStatus { get; set; }

    public string PlnCleCod { get; set; }

    public string PlnCodConv { get; set; }

    public decimal? PlnLimiteVlrAmb { get; set; }

    public string PlnCodExterno { get; set; }

    public string PlnMatricIni { get; set; }
    public string PlanoNome { get; set; }
}
