/*
 * Holds six nullable face flags for one OdontoPlano, so each reads true, false or null. The int
 * OdontoPlano member and OdontoPlanoNavigation are set independently.
 */
namespace Smart.Domain.Entities;

public partial class OdontoPlanoDenteFace
{
    public int PlanoDenteFaceCod { get; set; }

    public int OdontoPlano { get; set; }

    public bool? FaceLeft { get; set; }

    public bool? FaceRight { get; set; }

    public bool? FaceTop { get; set; }

    public bool? FaceLow { get; set; }

    public bool? FaceCenter { get; set; }

    public bool? FaceFundo { get; set; }

    public virtual OdontoPlano OdontoPlanoNavigation { get; set; } = null!;
}
