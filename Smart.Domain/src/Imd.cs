/*
 * Ten string auto-properties with no initializers and none marked nullable, yet each one reads as
 * null on a new instance until a caller assigns it.
 */
namespace Smart.Domain.Entities;

public class Imd
{
    public string ImdPatCod1 { get; set; }

    public string ImdPatCod2 { get; set; }

    public string ImdTipo { get; set; }

    public string ImdObs { get; set; }

    public string ImdGrauRisco { get; set; }

    public string ImdAcaoRisco { get; set; }
    public string ImdMed { get; set; }
    public string ImdEqp { get; set; }
    public string ImdCriterioExameFeito { get; set; }
    public string ImdIndAtivo { get; set; }
}
