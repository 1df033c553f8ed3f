/*
 * Holds an OdontoDente record with OdontogramaCod and DenteCod integers and an optional
 * SituacaoDenteCod. Its DenteTotal counters are nullable, so an unset counter reads null rather
 * than 0.
 */
using System;

namespace Smart.Domain.Entities;

public partial class OdontoDente
{
    public int OdontogramaCod { get; set; }

    public int DenteCod { get; set; }

    public int? SituacaoDenteCod { get; set; }

    public DateTime DthrReg { get; set; }

    public string? Obs { get; set; }

    public bool? Ausente { get; set; }
    /// <summary>
    /// The DenteTotal counters are independent int? members. Adding them with + yields null if any
    /// one is null, for example 2 + null gives null, so callers needing a sum must coalesce first.
    /// </summary>
    public int? DenteTotalCoronLesac { get; set; }
    public int? DenteTotalFrat { get; set; }
    public int? DenteTotalCaries { get; set; }
    public int? DenteTotalDiast { get; set; }
    public int? DenteTotalFaltTrat { get; set; }
    public int? DenteTotalAusenc { get; set; }
    /// <summary>
    /// These strings have no initializer and no ? annotation, yet they start as null on a new
    /// instance.
    /// </summary>
    public string DenteCorHexa { get; set; }
    public string DenteCorNome { get; set; }
    public string DenteExt { get; set; }
    public int? DenteRelativo { get; set; }
    public string OdontoDenteCir { get; set; }
    public string OdontoDenteCol { get; set; }
    public string DenteNumeroSuperinumerario { get; set; }
}
