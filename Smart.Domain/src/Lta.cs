/*
 * Holds one record with six required strings, including the key LtaCod and LtaCnvCod, and many
 * optional settings, most of them strings. A self-link lets one Lta refer to another: LtaLtaCod
 * with LtaLtaCodNavigation on one side, and InverseLtaLtaCodNavigation as the reverse collection.
 */
namespace Smart.Domain.Entities;

public class Lta
{
    public string LtaCod { get; set; } = null!;

    public string LtaCnvCod { get; set; } = null!;

    public string LtaDesc { get; set; } = null!;

    public string? LtaLtaCod { get; set; }

    public string? LtaCritConv { get; set; }

    /// <summary>
    /// An int? among mostly string settings, so null means unset and stays distinct from 0.
    /// </summary>
    public int? LtaSoViasAso { get; set; }

    public string LtaStatus { get; set; } = null!;

    public string LtaSoPcmso { get; set; } = null!;

    /// <summary>
    /// LtaPsvCoord1 and LtaPsvCoord2 are independent nullables, so one may be set without the
    /// other.
    /// </summary>
    public int? LtaPsvCoord1 { get; set; }

    public int? LtaPsvCoord2 { get; set; }

    public string LtaAsoInst { get; set; } = null!;

    public string? LtaCnvCodMae { get; set; }

    /// <summary>
    /// Nullable DateTime, so absence is null rather than DateTime.MinValue.
    /// </summary>
    public DateTime? LtaDtValidPcmso { get; set; }

    public string? LtaCodExterno { get; set; }

    public string? LtaCnpj { get; set; }

    public string? LtaSoTemPpp { get; set; }

    public string? LtaIndSempreEmitir { get; set; }

    public string? LtaSaudedCod { get; set; }

    public string? LtaUnidSaudedCod { get; set; }

    public string? LtaNefroTipo { get; set; }

    /// <summary>
    /// An int?, so 0 and null are distinct values here.
    /// </summary>
    public int? LtaTamMatricSd2000 { get; set; }

    public string? LtaIndAsoExamValid { get; set; }

    public string? LtaEpiMedidasProtecao { get; set; }

    public string? LtaEpiCondicoesFunc { get; set; }

    public string? LtaEpiPrazoValidade { get; set; }

    public string? LtaEpiPeriodicidadeTroca { get; set; }

    public string? LtaEpiHigienizacao { get; set; }

    public string? LtaSoIndMedicoInterno { get; set; }

    public string? LtaObs { get; set; }

    public string? LtaEndAsoCoord { get; set; }

    public string? LtaIndAsoExcel { get; set; }

    public string? LtaFormatoMatricSd2000 { get; set; }

    public string? LtaAsoExibeMedCoord { get; set; }

    public string? LtaDescExtendida { get; set; }

    public string? LtaDescrAtividades { get; set; }

    public string? LtaLocAmb { get; set; }

    public string? LtaTipInscr { get; set; }

    public string? LtaNrInsc { get; set; }

    public string? LtaUtc { get; set; }

    public string? LtaIndVerao { get; set; }

    /// <summary>
    /// Starts as an empty list of Lta, the reverse side of the LtaLtaCod link, so it can be
    /// enumerated on a new instance.
    /// </summary>
    public virtual ICollection<Lta> InverseLtaLtaCodNavigation { get; set; } = new List<Lta>();

    public virtual Lta? LtaLtaCodNavigation { get; set; }
}
