/*
 * Holds one flat record with no methods, and every value is stored exactly as assigned. Its PexPac
 * and PexDthr are matched by same-typed int and DateTime pairs in Peo and PexRcl, but none of
 * these classes enforces that match. Many related members come as parallel slots or as text, and
 * none is derived from another.
 */
using System;

namespace Smart.Domain.Entities;

public class Pex
{
    public int PexPac { get; set; }

    public short? PexHsp { get; set; }

    public int? PexMed { get; set; }

    /// <summary>
    /// PexDthr and PexDthrAgenda are non-nullable and default to DateTime.MinValue. DateTime
    /// equality compares ticks, so a time truncated to whole seconds will not equal a stored value
    /// that has a fractional part.
    /// </summary>
    public DateTime PexDthr { get; set; }

    public short? PexApm { get; set; }

    /// <summary>
    /// PexCid through PexCid4 are four separate strings, not a list. Nothing orders them or stops
    /// the same value appearing in more than one.
    /// </summary>
    public string? PexCid { get; set; }

    public short? PexOsmSerie { get; set; }

    public int? PexOsmNum { get; set; }

    public DateTime PexDthrAgenda { get; set; }

    public string? PexUsrLogin { get; set; }

    public string? PexObs { get; set; }

    public string? PexIndLea { get; set; }

    public string? PexCid2 { get; set; }

    public string? PexCid3 { get; set; }

    public int? PexCvcSerie { get; set; }

    public int? PexCvcNum { get; set; }

    /// <summary>
    /// From here on, plain string is used where earlier members use string?. The difference affects
    /// only compiler analysis, since both can hold null at run time.
    /// </summary>
    public string PexTipoDoenca { get; set; }

    public int? PexTempoDoenca { get; set; }

    public string PexEscalaDoenca { get; set; }

    public int? PexTipoAcidente { get; set; }

    public string PexTipoSaida { get; set; }

    public string PexTissGuia { get; set; }

    public string PexTissTipoAtende { get; set; }

    public string PexTissGuiaPrincipal { get; set; }

    public string PexEmpnomeSolic { get; set; }

    public string PexTissIntHosp { get; set; }

    public string PexTissIntClincCir { get; set; }

    public string PexEmpnomeExec { get; set; }

    public string PexTissObs { get; set; }

    public int? PexTissQtdDiarias { get; set; }

    public string PexTissCarater { get; set; }

    public DateTime? PexDtProvAdd { get; set; }

    public string PexUsoQuimio { get; set; }

    public string PexEmpcodoperExec { get; set; }

    public string PexIndCirurgia { get; set; }

    public string PexCodExterno { get; set; }

    public int? PexCdgSerie { get; set; }

    public int? PexCdgNum { get; set; }

    /// <summary>
    /// As with the other Del groups, setting PexDelLogica does not fill the user, reason or time;
    /// each must be assigned.
    /// </summary>
    public string PexDelLogica { get; set; }

    public string PexDelUsrLogin { get; set; }

    public string PexDelMotivo { get; set; }

    public DateTime? PexDelDthr { get; set; }

    public string PexIndAss { get; set; }

    public string PexImportUsiLogin { get; set; }

    public int? PexId { get; set; }

    public int? PexAgmPrxId { get; set; }

    public string PexForaRondaJustific { get; set; }

    public string PexUtc { get; set; }

    public string PexEstadiamento { get; set; }

    public string PexEcog { get; set; }

    public string PexFinalidade { get; set; }

    public string PexCirurgia { get; set; }

    public string PexQuimioterapia { get; set; }

    /// <summary>
    /// PexUltimaCirurgia and PexDataUltimCirurg are distinct DateTime? members, so setting one
    /// leaves the other null.
    /// </summary>
    public DateTime? PexUltimaCirurgia { get; set; }

    public int? PexNumCampos { get; set; }

    /// <summary>
    /// The dose and day counts are int?, so fractional amounts cannot be stored. PexDoseTotal is
    /// not computed from PexDoseDiaria and PexNumDias.
    /// </summary>
    public int? PexDoseDiaria { get; set; }

    public int? PexDoseTotal { get; set; }

    public int? PexNumDias { get; set; }

    public DateTime? PexDataUltimCirurg { get; set; }

    public DateTime? PexDataUltimAplic { get; set; }

    public DateTime? PexDataDagnosticoRadio { get; set; }

    public string PexDiagImagem { get; set; }

    public DateTime? PexDthrAgdRadio { get; set; }

    public string PexIndUrg { get; set; }

    public string PexTapCod { get; set; }

    public int? PexCodIntegraNexodata { get; set; }

    public DateTime? PexDthrDigit { get; set; }

    public string PexUtcDigit { get; set; }

    /// <summary>
    /// PexDthrRegUtc and PexDthrRegIndVerao are strings despite the Dthr prefix, so any time in
    /// them must be parsed by the reader.
    /// </summary>
    public string PexDthrRegUtc { get; set; }

    public string PexIndVeraoDigit { get; set; }

    public string PexDthrRegIndVerao { get; set; }

    public int? PexPacVersao { get; set; }

    public string PexAguardandoAprovacao { get; set; }

    public string PexUsrAprovacao { get; set; }

    public DateTime? PexDthrAprovacao { get; set; }

    public string PexIndVerao { get; set; }

    public string PexUtcIso { get; set; }

    public int? PexContador { get; set; }

    public int? PexPsvVersao { get; set; }

    public DateTime? PexDthrAgendamento { get; set; }

    public int? PexPsvPref { get; set; }

    public string PexUtcAprovacao { get; set; }

    public string PexJustifRetroativa { get; set; }

    public string PexEspPref { get; set; }

    public string PexCid4 { get; set; }

    public string PexIpsemgPsv { get; set; }

    public string PexIpsemgHipoteseDiag { get; set; }

    public string PexIpsemgFinalidade { get; set; }

    public string PexIpsemgTipoExame { get; set; }

    public string PexIpsemgJustificativa { get; set; }

    public string PexIpsemgFundamento { get; set; }

    public string PexIpsemgExamesRealizados { get; set; }

    public string PexTipoExameNeo { get; set; }

    public string PexMedicoQuadroNeo { get; set; }

    public string PexJustificativaNeo { get; set; }

    public string PexFundamentoNeo { get; set; }

    public string PexRealizadosNeo { get; set; }

    public string PexHipoteseNeo { get; set; }

    public string PexPedMarc { get; set; }
    /// <summary>
    /// PexCnvCod is a string, the same type as PlnCnvCod in Pln.
    /// </summary>
    public string PexCnvCod { get; set; }
    public int? PexPathPsv { get; set; }
    public string PexSolic { get; set; }
    public string PexTpatd { get; set; }
    public string PexPrior { get; set; }
    public string PexLocInternacao { get; set; }
    public int? PexSetorSol { get; set; }
}
