/*
 * Holds one record as auto-properties plus a collection of Ioc items and an Orp reference. Amounts
 * are decimal apart from IopVlrCopartic, which is a double. IopQtde and IopPrescrQtde are
 * decimals, while IopQtdeSolic, IopQtdeAprov and IopQtdeProgr are strings that must be parsed
 * before any arithmetic. Nothing here keeps Iocs and each Ioc.Iop in step.
 */
using System;
using System.Collections.Generic;

namespace Smart.Domain.Entities;

public class Iop
{
    public int IopOrpNum { get; set; }

    public int IopNum { get; set; }

    public string IopSmkTipo { get; set; }

    public string IopSmkCod { get; set; }

    public decimal IopQtde { get; set; }

    public decimal IopValor { get; set; }

    public decimal? IopPrescrQtde { get; set; }

    public string IopPrescrUso { get; set; }

    public string IopPacote { get; set; }

    public string IopObs { get; set; }

    public DateTime? IopDtResult { get; set; }

    public string IopMsgRestricao { get; set; }

    public string IopAmoCod { get; set; }

    public string IopUsrLogin { get; set; }

    public string IopTabCod { get; set; }

    public string IopUsrLoginLanc { get; set; }

    public DateTime? IopDthrLanc { get; set; }

    public DateTime? IopDthrAlter { get; set; }

    public string IopNoRecalc { get; set; }

    /// <summary>
    /// This is an int?, IopNum's type made nullable. No check here ties its value to any other Iop.
    /// </summary>
    public int? IopNumPai { get; set; }

    public string? IopViaAcesso { get; set; }

    public string? IopPreCcv { get; set; }

    public string IopStatus { get; set; }

    public string? IopMotivoCancela { get; set; }

    public string? IopCancMotTipo { get; set; }

    public string? IopCancMotCod { get; set; }

    public string? IopCodAmostra { get; set; }

    public string? IopCodExterno { get; set; }

    public string? IopIndGeradoSmm { get; set; }

    public string? IopIndPrt { get; set; }

    public decimal? IopPercDesconto { get; set; }

    public string? IopMreq1 { get; set; }

    public string? IopMreq2 { get; set; }

    public string? IopMreq3 { get; set; }

    public decimal? IopCustoOper { get; set; }

    public int? IopMed { get; set; }

    public int? IopAux { get; set; }

    /// <summary>
    /// IopPaiSmkTipo and IopPaiSmkCod are nullable strings with the same shape as IopSmkTipo and
    /// IopSmkCod, and they are set independently of them.
    /// </summary>
    public string? IopPaiSmkTipo { get; set; }

    public string? IopPaiSmkCod { get; set; }

    public string? IopIndUrg { get; set; }

    public string? IopTissGuiaOperadora { get; set; }

    public DateTime? IopSenhaDthrLib { get; set; }

    public string? IopSenha { get; set; }

    public string IopSenhaFinal { get; set; }

    public DateTime? IopSenhaDthrValid { get; set; }

    /// <summary>
    /// This is a double, and C# has no implicit conversion either way between double and decimal,
    /// so adding it to IopValor or IopVlrSemReduc needs a cast.
    /// </summary>
    public double? IopVlrCopartic { get; set; }

    public decimal? IopPercReducVlrBase { get; set; }

    public decimal? IopVlrSemReduc { get; set; }

    /// <summary>
    /// This starts as an empty List. Adding an Ioc here does not set that Ioc's Iop property.
    /// </summary>
    public virtual ICollection<Ioc> Iocs { get; set; } = new List<Ioc>();

    public virtual Orp IopOrpNumNavigation { get; set; }
    public int? IopPctFatCod { get; set; }
    public string IopProcCod { get; set; }
    public string IopSigla { get; set; }
    public string IopEspCod { get; set; }
    public string IopEspNome { get; set; }
    public string IopLocal { get; set; }
    public DateTime? IopDthr { get; set; }
    /// <summary>
    /// These are strings, unlike the decimal IopQtde, so "10" and "9" compare as text with "10"
    /// first. Parse them before comparing or summing.
    /// </summary>
    public string IopQtdeSolic { get; set; }
    public string IopQtdeAprov { get; set; }
    public string IopQtdeProgr { get; set; }
    public string IopSituacao { get; set; }
    public int? IopPctMCod { get; set; }
    public string IopPctMNome { get; set; }
    public int? IopOrpItnCod { get; set; }
    public int? IopPacAtnCod { get; set; }
    /// <summary>
    /// FdpPctCod is an ordinary int? auto-property like IopPctFatCod and IopPctMCod, with nothing
    /// linking their values.
    /// </summary>
    public int? FdpPctCod { get; set; }
    public string IopPctCod { get; set; }
    public string IopOrpSerieIdentOsm { get; set; }
    public string IopOrpIdentOsm { get; set; }
}
