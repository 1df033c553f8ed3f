/*
 * Plain Exm record with no behaviour. It mixes a decimal code, required strings initialised with
 * null!, and many optional strings and ints. Members added at the end are non-nullable strings
 * without an initializer, and they likewise read null until assigned.
 */
namespace Smart.Domain.Entities;

public partial class Exm
{
    /// <summary>
    /// Decimal, not int, so code from other records compared with it must also be decimal or be
    /// converted. Exf, ExmInc, ExmStr and ExmVar all use decimal for their matching members.
    /// </summary>
    public decimal ExmCod { get; set; }

    public string ExmNome { get; set; } = null!;

    public string ExmTipo { get; set; } = null!;

    public string ExmRotina { get; set; } = null!;

    public string ExmPedInterno { get; set; } = null!;

    public decimal ExmOrdem { get; set; }

    public string ExmSmkTipo { get; set; } = null!;

    public string ExmSmkCod { get; set; } = null!;

    public string? ExmRot { get; set; }

    public decimal? ExmPag { get; set; }

    public string? ExmMsgDestino { get; set; }

    public string? ExmMsgGrpDestino { get; set; }

    public string? ExmEscopo { get; set; }

    public string? ExmCodSus { get; set; }

    public string? ExmIndCex { get; set; }

    public string? ExmImpIndividual { get; set; }

    public string? ExmObs { get; set; }

    public string? ExmExgCod { get; set; }

    public string? ExmCodAmb { get; set; }

    public string? ExmAbrev { get; set; }

    public string? ExmDescExtendida { get; set; }

    public string? ExmIndQtde { get; set; }

    public string? ExmIndObsPex { get; set; }

    public int? ExmCexExmCodRef { get; set; }

    public int? ExmPsvCodFila { get; set; }

    public string? ExmIndCirurgia { get; set; }

    public string? ExmObsJustif { get; set; }

    public string? ExmIndCmpNoPedido { get; set; }

    public string? ExmIndPepResumo { get; set; }

    public string? ExmAmoCod { get; set; }

    public int? ExmQtdeDef { get; set; }

    public string ExmStatus { get; set; } = null!;

    public string? ExmEdlCod { get; set; }

    public string? ExmCodSbgrp { get; set; }

    public int? ExmIntervaloDias { get; set; }

    public string? ExmDuplicidadeAcao { get; set; }

    public string? ExmRestricaoSexo { get; set; }

    public string? ExmSexoAcao { get; set; }

    /// <summary>
    /// The minimum and maximum are independent nullable ints. Nothing checks that the minimum is
    /// not above the maximum or that the values are non-negative.
    /// </summary>
    public int? ExmRestricaoIdadeMin { get; set; }

    public int? ExmRestricaoIdadeMax { get; set; }

    public string? ExmIdadeAcao { get; set; }

    public string? ExmOrdemProcedSus { get; set; }
    /// <summary>
    /// Unlike the decimal ExmCod, these codes are int?, so they need conversion before they can be
    /// compared with decimal codes.
    /// </summary>
    public int? ExmPpcCod { get; set; }
    public int? FilExmCod { get; set; }
    public int? ExmCnvCod { get; set; }
    public int? ExmAgrupCod { get; set; }
    public string ExmNumAtd { get; set; }
    public string ExmSitEspCond { get; set; }
    public string ExmSitEspAmb { get; set; }
    public string ExmSitEspUti { get; set; }
    public string ExmSitEspInt { get; set; }
    public string ExmSitEspDoa { get; set; }
    public string ExmStr { get; set; }
}
