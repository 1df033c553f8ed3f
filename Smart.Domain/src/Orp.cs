/*
 * Holds one Orp record, with integer OrpNum, OrpPacReg and OrpIdade, a required OrpDthr, required
 * OrpCnvCod, OrpPacNome, OrpPacSexo and OrpRespFin strings, and many optional members. Its Iops
 * collection starts as an empty list, so callers can add or iterate without a null check.
 * OrpDesconto and OrpValDesc are non-nullable decimals that default to 0 rather than null.
 */
using System;
using System.Collections.Generic;

namespace Smart.Domain.Entities;

public partial class Orp
{
    public int OrpNum { get; set; }

    public int OrpPacReg { get; set; }

    public DateTime? OrpDthrReg { get; set; }

    public string? OrpUsrLoginLanc { get; set; }

    /// <summary>
    /// OrpDthr reads DateTime.MinValue until assigned, unlike OrpDthrReg, which stays null.
    /// </summary>
    public DateTime OrpDthr { get; set; }

    public string? OrpUsrLogin { get; set; }

    public string? OrpStatus { get; set; }

    public string OrpCnvCod { get; set; } = null!;

    public string? OrpStrSolic { get; set; }

    /// <summary>
    /// OrpIdade is a plain int with no range check, and it reads 0 when unset.
    /// </summary>
    public int OrpIdade { get; set; }

    public decimal? OrpQtdDias { get; set; }

    public string? OrpObs { get; set; }

    public string? OrpCidCod { get; set; }

    public string OrpPacNome { get; set; } = null!;

    public string OrpPacSexo { get; set; } = null!;

    /// <summary>
    /// OrpOsmSerie is short?, so assigning an int? such as OdontoPlano.OsmSerie needs an explicit
    /// cast, and values outside -32768 to 32767 wrap in an unchecked context.
    /// </summary>
    public short? OrpOsmSerie { get; set; }

    public int? OrpOsmNum { get; set; }

    public DateTime? OrpDthrAlter { get; set; }

    public string? OrpTipo { get; set; }

    /// <summary>
    /// OrpPsvSolic, OrpPsvSolic2 and OrpPsvSolic3 are independent int? members, as are OrpDtSolic,
    /// OrpDtSolic2 and OrpDtSolic3, and nothing keeps each number paired with its date.
    /// </summary>
    public int? OrpPsvSolic { get; set; }

    public string? OrpLegCod { get; set; }

    public DateTime? OrpDtSolic { get; set; }

    public int? OrpNumPre { get; set; }

    public string? OrpPlnCod { get; set; }

    public string? OrpTissGuiaPrincipal { get; set; }

    public string? OrpIndColetaDom { get; set; }

    /// <summary>
    /// OrpDesconto reads 0m when unset, as does OrpValDesc, and nothing here relates the two.
    /// </summary>
    public decimal OrpDesconto { get; set; }

    public string? OrpAtend { get; set; }

    public string? OrpMcnv { get; set; }

    public string? OrpTdcCod { get; set; }

    public int? OrpCnaId { get; set; }

    public string? OrpIndCalcPreco { get; set; }

    public short? OrpCalcPrecoHspNum { get; set; }

    /// <summary>
    /// OrpCalcPrecoDthrIni and OrpCalcPrecoDthrFim are independent nullable stamps, and nothing
    /// here requires the start to come before the end.
    /// </summary>
    public DateTime? OrpCalcPrecoDthrIni { get; set; }

    public DateTime? OrpCalcPrecoDthrFim { get; set; }

    public string? OrpIndVacina { get; set; }

    public int? OrpAgmId { get; set; }

    public int? OrpPsvSolic2 { get; set; }

    public int? OrpPsvSolic3 { get; set; }

    public string? OrpIndUrg { get; set; }

    public DateTime? OrpDtSolic2 { get; set; }

    public DateTime? OrpDtSolic3 { get; set; }

    public string? OrpLtaCod { get; set; }

    public string? OrpNumExternoAlfa { get; set; }

    public int? OrpIdFilaSolicitacaoRd { get; set; }

    public string? OrpTissGuiaConvenio { get; set; }

    public string? OrpIndVoucherGerado { get; set; }

    public string? OrpAppOrigem { get; set; }

    public DateTime? OrpDthrVal { get; set; }

    public string? SincronizadoSigop { get; set; }

    public int? OrpTdcMtvCod { get; set; }

    public string? OrpTdcObs { get; set; }

    public decimal OrpValDesc { get; set; }

    public string OrpRespFin { get; set; } = null!;

    public string? OrpPrecoEmp { get; set; }

    public string? OrpNumOrcPag { get; set; }

    public int? OrpEmpCodCtr { get; set; }

    public string? OrpFat { get; set; }

    public DateTime? OrpDthrVenc { get; set; }

    public string? OrpPgtCodStatus { get; set; }

    public string? OrpLoginCanc { get; set; }

    public DateTime? OrpCancDt { get; set; }

    public short? OrpHsp { get; set; }

    public virtual ICollection<Iop> Iops { get; set; } = new List<Iop>();
    /// <summary>
    /// These members have no initializers, so the strings start null despite lacking ?.
    /// OrpQtdMedAprov and OrpQtdMedProgr are strings, so numeric use needs parsing, for example
    /// int.TryParse("3", out n).
    /// </summary>
    public string OrpQtdMedAprov { get; set; }
    public string OrpQtdMedProgr { get; set; }
    public DateTime? OrpPropDthr { get; set; }
    public string OrpCsCod { get; set; }
    public string OrpRestEsperaCod { get; set; }
    public int? OrpPlanoCod { get; set; }
    public string OrpPlano { get; set; }
}
