namespace Smart.Domain.Entities;

/// <summary>
/// Access of a user group to a function (table ACS).
/// </summary>
public partial class Acs
{
    public string AcsFncCod { get; set; } = null!;

    public string AcsGrpCod { get; set; } = null!;

    public DateTime? AcsDtFimVigencia { get; set; }

    public DateTime? AcsDtIniVigencia { get; set; }

    public string? AcsIndVerao { get; set; }

    public string? AcsNivel { get; set; }

    public string? AcsUtc { get; set; }

    public virtual Fnc AcsFncCodNavigation { get; set; } = null!;

    public virtual Grp AcsGrpCodNavigation { get; set; } = null!;
}
