/*
 * Price-table values for one CnvCod, SmkTipo and SmkCod, grouped by family. It reuses many member
 * names of DTOItemTabelaDePreco, but every member here is nullable, including the PreVlCo and
 * PreVlCopartic families, so an unset value stays null instead of 0. It has no PreUltAjuste,
 * PreUtc or PreFatorMultTabmat.
 */
namespace Smart.Application.DTO.TabelaDePreco;

public class DTOPrecoConvenio
{
    /// <summary>
    /// The three key strings; each is null when not set.
    /// </summary>
    public string? CnvCod { get; set; }
    public string? SmkTipo { get; set; }
    public string? SmkCod { get; set; }

    /// <summary>
    /// Value fields for indexes 1 to 10, declared in order here, unlike in DTOItemTabelaDePreco.
    /// </summary>
    public decimal? PreVlrP1 { get; set; }
    public decimal? PreVlrP2 { get; set; }
    public decimal? PreVlrP3 { get; set; }
    public decimal? PreVlrP4 { get; set; }
    public decimal? PreVlrP5 { get; set; }
    public decimal? PreVlrP6 { get; set; }
    public decimal? PreVlrP7 { get; set; }
    public decimal? PreVlrP8 { get; set; }
    public decimal? PreVlrP9 { get; set; }
    public decimal? PreVlrP10 { get; set; }

    /// <summary>
    /// The PreUrg fields run only to index 6, followed by PreUrgExtraFds.
    /// </summary>
    public decimal? PreUrgP1 { get; set; }
    public decimal? PreUrgP2 { get; set; }
    public decimal? PreUrgP3 { get; set; }
    public decimal? PreUrgP4 { get; set; }
    public decimal? PreUrgP5 { get; set; }
    public decimal? PreUrgP6 { get; set; }
    public decimal? PreUrgExtraFds { get; set; }

    public decimal? PreVlHon1 { get; set; }
    public decimal? PreVlHon2 { get; set; }
    public decimal? PreVlHon3 { get; set; }
    public decimal? PreVlHon4 { get; set; }
    public decimal? PreVlHon5 { get; set; }
    public decimal? PreVlHon6 { get; set; }

    /// <summary>
    /// Nullable here, whereas the same names are plain decimals in DTOItemTabelaDePreco, so copying
    /// them into those fields needs an explicit null fallback or cast.
    /// </summary>
    public decimal? PreVlCo1 { get; set; }
    public decimal? PreVlCo2 { get; set; }
    public decimal? PreVlCo3 { get; set; }
    public decimal? PreVlCo4 { get; set; }
    public decimal? PreVlCo5 { get; set; }
    public decimal? PreVlCo6 { get; set; }

    /// <summary>
    /// Same nullability difference as the PreVlCo family.
    /// </summary>
    public decimal? PreVlCopartic1 { get; set; }
    public decimal? PreVlCopartic2 { get; set; }
    public decimal? PreVlCopartic3 { get; set; }
    public decimal? PreVlCopartic4 { get; set; }
    public decimal? PreVlCopartic5 { get; set; }
    public decimal? PreVlCopartic6 { get; set; }

    /// <summary>
    /// PrePercReduc fields for indexes 1 to 6.
    /// </summary>
    public decimal? PrePercReducP1 { get; set; }
    public decimal? PrePercReducP2 { get; set; }
    public decimal? PrePercReducP3 { get; set; }
    public decimal? PrePercReducP4 { get; set; }
    public decimal? PrePercReducP5 { get; set; }
    public decimal? PrePercReducP6 { get; set; }

    public decimal? PreValorSh { get; set; }
    public decimal? PreValorSp { get; set; }
    public decimal? PreValorSadt { get; set; }
    public decimal? PreValorSanest { get; set; }

    /// <summary>
    /// Three standalone decimals with no index.
    /// </summary>
    public decimal? PreLimiteDesconto { get; set; }
    public decimal? PreFatorBrasindice { get; set; }
    public decimal? PreContaFatorConv { get; set; }

    /// <summary>
    /// PreCcv has no index; PreCcvP1 to PreCcvP6 follow, one per index, and PreCcvUrg closes the
    /// group.
    /// </summary>
    public string? PreCcv { get; set; }
    public string? PreCcvP1 { get; set; }
    public string? PreCcvP2 { get; set; }
    public string? PreCcvP3 { get; set; }
    public string? PreCcvP4 { get; set; }
    public string? PreCcvP5 { get; set; }
    public string? PreCcvP6 { get; set; }
    public string? PreCcvUrg { get; set; }

    public string? PreCnvDescr { get; set; }
    public string? PreNumTiss { get; set; }
    public string? PreCodDespesaTiss { get; set; }
    public string? PreCodOperCoper { get; set; }
    public string? PreRecateg { get; set; }

    /// <summary>
    /// Four flag-like strings held as raw text; this class checks none of their values.
    /// </summary>
    public string? PreTipoPrecoZero { get; set; }
    public string? PreFilmeSeparado { get; set; }
    public string? PreCoSeparado { get; set; }
    public string? PreIndExportZero { get; set; }

    public string? PreUmoSigla { get; set; }
    public string? PreLimiteDescontoTipo { get; set; }
    public string? PreOrigemPrecoMat { get; set; }
    public string? PreTipoCobr { get; set; }

    /// <summary>
    /// PreSmkTipoUrg and PreSmkCodUrg form a second tipo/code pair beside the key trio.
    /// </summary>
    public string? PreSmkTipoUrg { get; set; }
    public string? PreSmkCodUrg { get; set; }

    public string? PreIndSmkUrgSub { get; set; }
    public string? PreTabCod { get; set; }

}
