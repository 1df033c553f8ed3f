/*
 * Holds one entry with a required timestamp and sender, and optional destination, status and text
 * fields. It also has an optional link to a Loc through MflLocOrigemChamada and its navigation
 * property.
 */
namespace Smart.Domain.Entities;

public class Mfl
{
    public DateTime MflDthr { get; set; }

    public string MflUsrRemetente { get; set; } = null!;

    public string? MflDestino { get; set; }

    public string? MflStrDestino { get; set; }

    public string? MflUsrDestino { get; set; }

    public string? MflStatus { get; set; }

    public string? MflIndUrg { get; set; }

    public string? MflTexto { get; set; }

    /// <summary>
    /// Declared decimal?, while IpcPacReg and LbtEnvPacReg are int?, so moving a value across needs
    /// an explicit cast that drops any fraction.
    /// </summary>
    public decimal? MflPacReg { get; set; }

    public DateTime? MflFleDthrCheg { get; set; }

    public string? MflFleStrCod { get; set; }

    public int? MflFlePsvCod { get; set; }

    public string? MflUsrLeitura { get; set; }

    public string? MflLocOrigemChamada { get; set; }

    public int? MflGrSesId { get; set; }

    public virtual Loc? MflLocOrigemChamadaNavigation { get; set; }
}
