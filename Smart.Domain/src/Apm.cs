/*
 * Holds one prescription header as settable properties; ApmPac, ApmHsp, ApmNum and ApmMed are
 * non-nullable, and the Pscs collection holds Psc objects.
 */
namespace Smart.Domain.Entities;

/// <summary>
/// Prescription header of a patient stay (table apm).
/// </summary>
public partial class Apm
{
    /// <summary>
    /// ApmPac, ApmHsp and ApmNum are int, short and short; an unset instance has 0 in each.
    /// </summary>
    public int ApmPac { get; set; }

    public short ApmHsp { get; set; }

    public short ApmNum { get; set; }

    public string? ApmAguardandoAprovacao { get; set; }

    public string? ApmArea { get; set; }

    public int? ApmCdgNum { get; set; }

    public int? ApmCdgSerie { get; set; }

    public int? ApmCodIntegraNexodata { get; set; }

    public string? ApmDelLogica { get; set; }

    public string? ApmDestaque { get; set; }

    public DateTime? ApmDthr { get; set; }

    public DateTime? ApmDthrAprovacao { get; set; }

    public DateTime? ApmDthrAtual { get; set; }

    public DateTime? ApmDthrDigit { get; set; }

    public string? ApmDthrRegIndVerao { get; set; }

    public string? ApmDthrRegUtc { get; set; }

    public string? ApmIdNexodata { get; set; }

    public string? ApmIndAss { get; set; }

    public string? ApmIndImp { get; set; }

    public string? ApmIndVerao { get; set; }

    public string? ApmIndVeraoDigit { get; set; }

    public string? ApmInfMedicamentosUso { get; set; }

    /// <summary>
    /// ApmMed is a non-nullable int, whereas ApmMedAss, ApmPsvCod and ApmPsv are int?.
    /// </summary>
    public int ApmMed { get; set; }

    public int? ApmMedAss { get; set; }

    public string? ApmObs { get; set; }

    public int? ApmPacVersao { get; set; }

    public int? ApmPsvVersao { get; set; }

    /// <summary>
    /// ApmQtDias is decimal?, so it can hold a fraction or be null.
    /// </summary>
    public decimal? ApmQtDias { get; set; }

    public int? ApmSmaNum { get; set; }

    public int? ApmSmaNumIni { get; set; }

    public int? ApmSmaSerie { get; set; }

    public int? ApmSmaSerieIni { get; set; }

    public string? ApmTipo { get; set; }

    public string? ApmUsrAprovacao { get; set; }

    public string? ApmUsrLogin { get; set; }

    public string? ApmUtc { get; set; }

    public string? ApmUtcAprovacao { get; set; }

    public string? ApmUtcDigit { get; set; }

    public string? ApmUtcIso { get; set; }

    /// <summary>
    /// Starts as an empty List, so a new header can be enumerated or added to without a null check.
    /// </summary>
    public virtual ICollection<Psc> Pscs { get; set; } = new List<Psc>();
    /// <summary>
    /// From here on the properties lack the ? annotation; the strings have no initializer and stay
    /// null until assigned, while ApmDthrSaida, ApmPsvCod, ApmPsv and ApmPcr are nullable by type.
    /// </summary>
    public DateTime? ApmDthrSaida { get; set; }
    public int? ApmPsvCod { get; set; }
    public string ApmStatus { get; set; }
    public string ApmStatusLib { get; set; }
    public string ApmExibir { get; set; }
    public string ApmForma { get; set; }
    public string ApmProtocolo { get; set; }
    public string ApmIP { get; set; }
    public string ApmTipoIntervencao { get; set; }
    public int? ApmPsv { get; set; }
    public int? ApmPcr { get; set; }
    public string ApmCod { get; set; }
    public string ApmBmo { get; set; }
    public string ApmCnv { get; set; }
    public string ApmUsu { get; set; }
}
