/*
 * Flat row of a price-table item keyed by PreTabCod, PreSmkTipo and PreSmkCod. Most numeric fields
 * are nullable, but the PreVlCo and PreVlCopartic families and PreFatorMultTabmat are plain
 * decimals, so they read 0 when unset. The numbered families run from index 1 to 6, and only the
 * PreVlr value fields continue to index 10.
 */
namespace Smart.Application.DTO.TabelaDePreco;

public class DTOItemTabelaDePreco
{
    public string PreTabCod { get; set; }
    public string PreSmkTipo { get; set; }
    public string PreSmkCod { get; set; }
    public string PreUmoSigla { get; set; }
    public decimal? PreAux { get; set; }
    public decimal? PrePorte { get; set; }
    /// <summary>
    /// Index 1's value field is PreVlrP1, declared far below next to PreVlrTeste; PreUrgP1 here
    /// pairs with it.
    /// </summary>
    public decimal? PreUrgP1 { get; set; }
    public decimal? PreVlrP2 { get; set; }
    public decimal? PreUrgP2 { get; set; }
    public decimal? PreVlrP3 { get; set; }
    public decimal? PreUrgP3 { get; set; }
    public decimal? PreVlrP4 { get; set; }
    public decimal? PreUrgP4 { get; set; }
    public decimal? PreRx { get; set; }
    public string PreCnvDescr { get; set; }
    public string PreCcv { get; set; }
    /// <summary>
    /// Nullable, so a row with no PreUltAjuste keeps null instead of DateTime.MinValue.
    /// </summary>
    public DateTime? PreUltAjuste { get; set; }
    public string PreTipoPrecoZero { get; set; }
    public string PreFilmeSeparado { get; set; }
    public decimal? PreVlrP5 { get; set; }
    public decimal? PreUrgP5 { get; set; }
    public decimal? PreVlHon1 { get; set; }
    public decimal? PreVlHon2 { get; set; }
    public decimal? PreVlHon3 { get; set; }
    public decimal? PreVlHon4 { get; set; }
    public decimal? PreVlHon5 { get; set; }
    /// <summary>
    /// Not nullable: a missing value and an explicit 0 look the same, unlike PreVlHon1 to PreVlHon5
    /// above.
    /// </summary>
    public decimal PreVlCo1 { get; set; }
    public decimal PreVlCo2 { get; set; }
    public decimal PreVlCo3 { get; set; }
    public decimal PreVlCo4 { get; set; }
    public decimal PreVlCo5 { get; set; }
    public string PreCoSeparado { get; set; }
    public string PreIndExportZero { get; set; }
    public string PreCcvP1 { get; set; }
    public string PreCcvP2 { get; set; }
    public string PreCcvP3 { get; set; }
    public string PreCcvP4 { get; set; }
    public string PreCcvP5 { get; set; }
    /// <summary>
    /// Same non-nullable rule as PreVlCo1 to PreVlCo5: an unset value reads 0.
    /// </summary>
    public decimal PreVlCopartic1 { get; set; }
    public decimal PreVlCopartic2 { get; set; }
    public decimal PreVlCopartic3 { get; set; }
    public decimal PreVlCopartic4 { get; set; }
    public decimal PreVlCopartic5 { get; set; }
    public string PreOrigemPrecoMat { get; set; }
    public string PreSmkTipoUrg { get; set; }
    public string PreSmkCodUrg { get; set; }
    public string PreCcvUrg { get; set; }
    public decimal? PreUrgExtraFds { get; set; }
    public decimal? PreFatorBrasindice { get; set; }
    public decimal? PreContaFatorConv { get; set; }
    public decimal? PreVlrTeste { get; set; }
    public decimal? PreVlrP1 { get; set; }
    /// <summary>
    /// Plain decimal, so it is 0 when never assigned.
    /// </summary>
    public decimal PreFatorMultTabmat { get; set; }
    public decimal? PrePercReducP1 { get; set; }
    public decimal? PrePercReducP2 { get; set; }
    public decimal? PrePercReducP3 { get; set; }
    public decimal? PrePercReducP4 { get; set; }
    public decimal? PrePercReducP5 { get; set; }
    public string PreCcvBkTuss { get; set; }
    public string PreCcvDescrBkTuss { get; set; }
    /// <summary>
    /// The index 6 set is declared apart from indexes 1 to 5 and repeats the seven per-index
    /// families: PreVlrP6, PreUrgP6, PreVlHon6, PreVlCo6, PreCcvP6, PreVlCopartic6 and
    /// PrePercReducP6.
    /// </summary>
    public decimal? PreVlrP6 { get; set; }
    public decimal? PreUrgP6 { get; set; }
    public decimal? PreVlHon6 { get; set; }
    public decimal PreVlCo6 { get; set; }
    public string PreCcvP6 { get; set; }
    public decimal PreVlCopartic6 { get; set; }
    public decimal? PrePercReducP6 { get; set; }
    public string PreUcoUmoSigla { get; set; }
    public string PreNumTiss { get; set; }
    public string PreUnmCod { get; set; }
    public string PreBrasPrecoBase { get; set; }
    public string PreIndSmkUrgSub { get; set; }
    public decimal? PreLimiteDesconto { get; set; }
    public string PreLimiteDescontoTipo { get; set; }
    public string PreCodDespesaTiss { get; set; }
    public string PreCodOperCoper { get; set; }
    public string PreTipoCobr { get; set; }
    public decimal? PreValorSh { get; set; }
    public decimal? PreValorSp { get; set; }
    public decimal? PreValorSadt { get; set; }
    public decimal? PreValorSanest { get; set; }
    public string PreRecateg { get; set; }
    public string PreCcvAut { get; set; }

    /// <summary>
    /// Two strings with no initializer, null until set, like every string property in this class.
    /// </summary>
    public string PreUtc { get; set; }
    public string PreIndVerao { get; set; }

    /// <summary>
    /// Indexes 7 to 10 exist only as value fields; there are no matching PreUrg, PreVlHon, PreVlCo,
    /// PreCcv, PreVlCopartic or PrePercReduc members for them.
    /// </summary>
    public decimal? PreVlrP7 { get; set; }
    public decimal? PreVlrP8 { get; set; }
    public decimal? PreVlrP9 { get; set; }
    public decimal? PreVlrP10 { get; set; }

    public decimal? PreQtFrasco { get; set; }
}
