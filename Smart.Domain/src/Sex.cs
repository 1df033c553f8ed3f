/*
 * Holds one Sex row. The five leading strings start null despite null! and must be set before use.
 * The rest, including the default Psv numbers and SexIssAliq, may stay null.
 */
namespace Smart.Domain.Entities;

public class Sex
{
    public string SexUnidade { get; set; } = null!;

    public string SexSmkTipo { get; set; } = null!;

    public string SexSmkCod { get; set; } = null!;

    public string SexStrCod { get; set; } = null!;

    public string SexIndRealiza { get; set; } = null!;

    public string? SexDicomStationAetitle { get; set; }

    public string? SexIndBloqVesperaFeriado { get; set; }

    public string? SexIndTerc { get; set; }

    public int? SexPsvExeDefault { get; set; }

    public int? SexTercEmpCod { get; set; }

    public int? SexPsvAuxDefault { get; set; }

    public string? SexAtvCod { get; set; }

    public decimal? SexIssAliq { get; set; }

    public string? SexIndTercViaWs { get; set; }
}
