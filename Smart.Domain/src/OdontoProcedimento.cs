namespace Smart.Domain.Entities;

/// <summary>
/// Flat procedure record: nullable DenteSu and DenteSi, arch, hemiarch and sextant codes, status,
/// Outros and description strings, plus launch and change date-times, each with its operator.
/// </summary>
public class OdontoProcedimento
{
    public int? OdontoProcedimentoDenteSu { get; set; }
    public int? OdontoProcedimentoDenteSi { get; set; }
    public string OdontoProcedimentoStatus { get; set; }
    public int? OdontoProcedimentoArcada { get; set; }
    public int? OdontoProcedimentoHemiarco { get; set; }
    public int? OdontoProcedimentoSextante { get; set; }
    public string OdontoProcedimentoOutros { get; set; }
    public int? OdontoProcedimentoCod { get; set; }
    public string OdontoProcedimentoDescricao { get; set; }
    public DateTime? OdontoProcedimentoDthrLan { get; set; }
    public DateTime? OdontoProcedimentoDthrAlt { get; set; }
    public string OdontoProcedimentoOperadorLan { get; set; }
    public string OdontoProcedimentoOperadorAlt { get; set; }
    /// <summary>
    /// Both flags are kept as strings here, unlike the bool? ProcedimentoExterno in
    /// OdontoPlanoProc, so copying between the two types needs a conversion.
    /// </summary>
    public string OdontoProcedimentoCirurgico { get; set; }
    public string OdontoProcedimentoExterno { get; set; }
}
