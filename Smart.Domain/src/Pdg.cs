/*
 * Holds one flat record with nullable analysis disabled, so its string members raise no
 * nullability warnings and may hold null. It has no methods: every value is stored as assigned,
 * and related fields are not kept in step. Besides plain values, it carries a Dpds collection of
 * Dpd objects that has no initializer.
 */
#nullable disable
using System;

namespace Smart.Domain.Entities;

public class Pdg
{
    public int PdgPac { get; set; }

    public int PdgNum { get; set; }

    /// <summary>
    /// Being a short, this is limited to -32768..32767. That matches the short PitHspNum in Pit but
    /// not the int PdeHspNum in Pde.
    /// </summary>
    public short PdgHsp { get; set; }

    public string PdgTip { get; set; }

    public string PdgCid { get; set; }

    public string PdgStat { get; set; }

    public int? PdgMedIni { get; set; }

    public int? PdgMedFim { get; set; }

    public short? PdgPri { get; set; }

    /// <summary>
    /// PdgDthrIni is non-nullable and defaults to DateTime.MinValue, while PdgDthrFim defaults to
    /// null. Nothing checks that the end falls after the start.
    /// </summary>
    public DateTime PdgDthrIni { get; set; }

    public DateTime? PdgDthrFim { get; set; }

    public string PdgPrincipal { get; set; }

    public string PdgDescr { get; set; }

    public string PdgObsResolvido { get; set; }

    public string PdgProced { get; set; }

    public string PdgUsrLoginReg { get; set; }

    public DateTime? PdgDthrReg { get; set; }

    public string PdgUsrLoginAlter { get; set; }

    public DateTime? PdgDthrAlter { get; set; }

    public int? PdgPdgNum { get; set; }

    public string PdgObs { get; set; }

    public string PdgTipoDoenca { get; set; }

    public int? PdgTempoDoenca { get; set; }

    public string PdgEscalaDoenca { get; set; }

    public int? PdgTipoAcidente { get; set; }

    /// <summary>
    /// The four PdgDel members are independent. Setting PdgDelLogica does not stamp the user,
    /// reason or time, which must each be assigned separately.
    /// </summary>
    public string PdgDelLogica { get; set; }

    public string PdgDelUsrLogin { get; set; }

    public string PdgDelMotivo { get; set; }

    public DateTime? PdgDelDthr { get; set; }

    public int? PdgCdgSerie { get; set; }

    public int? PdgCdgNum { get; set; }

    public string PdgIndAss { get; set; }

    public string PdgIndFat { get; set; }

    public decimal? PdgApqCod { get; set; }

    public DateTime? PdgDthrDiag { get; set; }

    public int? PdgPsvCodAssistente { get; set; }

    public int? PdgPsvCodReferidor { get; set; }

    public decimal? PdgQstCod { get; set; }

    public int? PdgScoId { get; set; }

    public string PdgUtc { get; set; }

    public string PdgPermanente { get; set; }

    public string PdgRelAlta { get; set; }

    public int? PdgPacVersao { get; set; }

    public string PdgAguardandoAprovacao { get; set; }

    public string PdgUsrAprovacao { get; set; }

    public DateTime? PdgDthrAprovacao { get; set; }

    public string PdgIndVerao { get; set; }

    public string PdgNotificacaoEnviada { get; set; }

    public string PdgUtcIso { get; set; }

    public int? PdgPsvVersao { get; set; }

    public string PdgUtcAprovacao { get; set; }

    public string PdgUtcIni { get; set; }

    public string PdgJustifRetroativa { get; set; }

    /// <summary>
    /// Day, month and year are held as separate int? values with no validation. A consumer building
    /// a DateTime from 31, 2 and 2024 gets an ArgumentOutOfRangeException.
    /// </summary>
    public int? PdgDataDd { get; set; }

    public int? PdgDataMm { get; set; }

    public int? PdgDataYyyy { get; set; }

    public string PdgIndicacao { get; set; }

    public string PdgJustificativa { get; set; }
    /// <summary>
    /// PdgDta and PdgHra are plain strings kept apart from the DateTime members, and this class
    /// neither parses nor compares them.
    /// </summary>
    public string PdgDta { get; set; }
    public string PdgHra { get; set; }
    public int? PdgOrdNum { get; set; }
    public string PdgOrdInst { get; set; }
    public string PdgPeriodicidade { get; set; }
    public string PdgDiasDuracao { get; set; }
    public string PdgUnico { get; set; }
    public int? PdgCidCod { get; set; }
    public int? PdgObsCid { get; set; }
    public int? PdgSetorCid { get; set; }
    /// <summary>
    /// MotAltaCid and MotAltaCidExt lack the Pdg prefix. One is int? and the other a string, and
    /// nothing here keeps them consistent.
    /// </summary>
    public int? MotAltaCid { get; set; }
    public string MotAltaCidExt { get; set; }
    public string PdgIndicador { get; set; }
    public DateTime? PdgDthrInterrompido { get; set; }
    public string PdgUsrInterrompido { get; set; }
    public string PdgMotInterrompido { get; set; }
    public string PdgObsInterrompido { get; set; }
    public string PdgHrInc { get; set; }
    public string PdgHrAlt { get; set; }
    public string PdgOrig { get; set; }
    public string PdgAutorTp { get; set; }
    /// <summary>
    /// Dpds starts null because it has no initializer, so adding to it before assigning a
    /// collection throws NullReferenceException.
    /// </summary>
    public ICollection<Dpd> Dpds { get; set; }
}
