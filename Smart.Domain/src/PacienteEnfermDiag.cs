namespace Smart.Domain.Entities;

/// <summary>
/// Record identified by the nullable PegdiagPac, PegdiagHsp and PegdiagNum. It holds type,
/// description, responsible, status and resolution strings, an interruption group (date-time, user,
/// reason, justification) and a PegdiagDelLogica string. Every member is nullable or a reference
/// type, so no field is required.
/// </summary>
public class PacienteEnfermDiag
{
    public int? PegdiagPac { get; set; }
    public int? PegdiagHsp { get; set; }
    public int? PegdiagNum { get; set; }
    public string PegdiagTipo { get; set; }
    public string PegdiagDescricao { get; set; }
    public string PegdiagResp { get; set; }
    public string PegdiagStatus { get; set; }
    public string PegdiagResolvidoTipo { get; set; }
    public string PegdiagResolvidoJust { get; set; }
    public DateTime? PegdiagInterrDtHora { get; set; }
    public string PegdiagInterrUsu { get; set; }
    public string PegdiagInterrMotivo { get; set; }
    public string PegdiagInterrJust { get; set; }
    public string PegdiagDelLogica { get; set; }
}
