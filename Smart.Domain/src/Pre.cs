/*
 * Holds one record of pricing data as get/set properties, with no behavior of its own. Three
 * strings are non-nullable, and most amounts are nullable decimals. Values repeat in numbered
 * slots. Slots P1 to P6 each carry a value, an urgency amount, a fee, a Co amount, a Copartic
 * amount, a reduction percentage and a Ccv code. Slots P7 to P10 carry only a value.
 */
namespace Smart.Domain.Entities;

public partial class Pre
{
    /// <summary>
    /// This is declared non-nullable but initialized with null!, so a new instance holds null here
    /// until a caller assigns it. PreSmkTipo and PreSmkCod work the same way.
    /// </summary>
    public string PreTabCod { get; set; } = null!;

    public string PreSmkTipo { get; set; } = null!;

    public string PreSmkCod { get; set; } = null!;

    public string? PreUmoSigla { get; set; }

    public decimal? PreAux { get; set; }

    public decimal? PrePorte { get; set; }

    /// <summary>
    /// This is slot 1 of the numbered set. Its value member, PreVlrP1, is declared further down
    /// after PreVlrTeste, so the slot 1 members are not next to each other.
    /// </summary>
    public decimal? PreUrgP1 { get; set; }

    public decimal? PreVlrP2 { get; set; }

    public decimal? PreUrgP2 { get; set; }

    public decimal? PreVlrP3 { get; set; }

    public decimal? PreUrgP3 { get; set; }

    public decimal? PreVlrP4 { get; set; }

    public decimal? PreUrgP4 { get; set; }

    public decimal? PreRx { get; set; }

    public string? PreCnvDescr { get; set; }

    public string? PreCcv { get; set; }

    public DateTime? PreUltAjuste { get; set; }

    public string? PreTipoPrecoZero { get; set; }

    public string? PreFilmeSeparado { get; set; }

    public decimal? PreVlrP5 { get; set; }

    public decimal? PreUrgP5 { get; set; }

    public decimal? PreVlHon1 { get; set; }

    public decimal? PreVlHon2 { get; set; }

    public decimal? PreVlHon3 { get; set; }

    public decimal? PreVlHon4 { get; set; }

    public decimal? PreVlHon5 { get; set; }

    /// <summary>
    /// The Co amounts 1 to 5, and PreVlCo6 below, are plain decimals, unlike the nullable value,
    /// urgency and fee slots. An unset field reads 0, not null, so an absent value can't be told
    /// apart from a real zero.
    /// </summary>
    public decimal PreVlCo1 { get; set; }

    public decimal PreVlCo2 { get; set; }

    public decimal PreVlCo3 { get; set; }

    public decimal PreVlCo4 { get; set; }

    public decimal PreVlCo5 { get; set; }

    public string? PreCoSeparado { get; set; }

    public string? PreIndExportZero { get; set; }

    public string? PreCcvP1 { get; set; }

    public string? PreCcvP2 { get; set; }

    public string? PreCcvP3 { get; set; }

    public string? PreCcvP4 { get; set; }

    public string? PreCcvP5 { get; set; }

    /// <summary>
    /// The Copartic amounts follow the same rule as the Co amounts: they are non-nullable and read
    /// 0 until assigned.
    /// </summary>
    public decimal PreVlCopartic1 { get; set; }

    public decimal PreVlCopartic2 { get; set; }

    public decimal PreVlCopartic3 { get; set; }

    public decimal PreVlCopartic4 { get; set; }

    public decimal PreVlCopartic5 { get; set; }

    public string? PreOrigemPrecoMat { get; set; }

    public string? PreSmkTipoUrg { get; set; }

    public string? PreSmkCodUrg { get; set; }

    public string? PreCcvUrg { get; set; }

    public decimal? PreUrgExtraFds { get; set; }

    public decimal? PreFatorBrasindice { get; set; }

    public decimal? PreContaFatorConv { get; set; }

    public decimal? PreVlrTeste { get; set; }

    public decimal? PreVlrP1 { get; set; }

    /// <summary>
    /// This is non-nullable, so a new instance carries 0 here rather than null.
    /// </summary>
    public decimal PreFatorMultTabmat { get; set; }

    public decimal? PrePercReducP1 { get; set; }

    public decimal? PrePercReducP2 { get; set; }

    public decimal? PrePercReducP3 { get; set; }

    public decimal? PrePercReducP4 { get; set; }

    public decimal? PrePercReducP5 { get; set; }

    public string? PreCcvBkTuss { get; set; }

    public string? PreCcvDescrBkTuss { get; set; }

    /// <summary>
    /// Slot 6 repeats all the members of slots 1 to 5 in one block: value, urgency, fee, Co, Ccv,
    /// Copartic and reduction percentage.
    /// </summary>
    public decimal? PreVlrP6 { get; set; }

    public decimal? PreUrgP6 { get; set; }

    public decimal? PreVlHon6 { get; set; }

    public decimal PreVlCo6 { get; set; }

    public string? PreCcvP6 { get; set; }

    public decimal PreVlCopartic6 { get; set; }

    public decimal? PrePercReducP6 { get; set; }

    public string? PreUcoUmoSigla { get; set; }

    public string? PreNumTiss { get; set; }

    public string? PreUnmCod { get; set; }

    public string? PreBrasPrecoBase { get; set; }

    public string? PreIndSmkUrgSub { get; set; }

    public decimal? PreLimiteDesconto { get; set; }

    public string? PreLimiteDescontoTipo { get; set; }

    public string? PreCodDespesaTiss { get; set; }

    public string? PreCodOperCoper { get; set; }

    public string? PreTipoCobr { get; set; }

    public decimal? PreValorSh { get; set; }

    public decimal? PreValorSp { get; set; }

    public decimal? PreValorSadt { get; set; }

    public decimal? PreValorSanest { get; set; }

    public string? PreRecateg { get; set; }

    public string? PreCcvAut { get; set; }

    /// <summary>
    /// Slots 7 to 10 have only a nullable value, with no urgency, fee, Co, Copartic, reduction or
    /// Ccv members.
    /// </summary>
    public decimal? PreVlrP7 { get; set; }

    public decimal? PreVlrP8 { get; set; }

    public decimal? PreVlrP9 { get; set; }

    public decimal? PreVlrP10 { get; set; }
}
