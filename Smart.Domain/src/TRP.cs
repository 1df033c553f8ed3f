/*
 * Holds one mutable record with no behaviour. TrpPac, TrpNum, TrpDthrIni, TrpDthrReg and
 * TrpPsvSolic are non-nullable value types, and every other member may be null.
 */
using System;

namespace Smart.Domain.Entities;

public partial class Trp
{
    public int TrpPac { get; set; }

    /// <summary>
    /// TrpNum is a short, so it holds at most 32767.
    /// </summary>
    public short TrpNum { get; set; }

    public string? TrpTipo { get; set; }

    public string? TrpStatus { get; set; }

    public string? TrpStr { get; set; }

    public string? TrpSmkTipo { get; set; }

    public string? TrpSmkCod { get; set; }

    public int? TrpQtde { get; set; }

    public DateTime TrpDthrIni { get; set; }

    /// <summary>
    /// TrpDthrFim and TrpDthrPrevfim are nullable while TrpDthrIni is not, so a record can have a
    /// start without an end. Nothing here checks that the end comes after the start.
    /// </summary>
    public DateTime? TrpDthrFim { get; set; }

    public DateTime? TrpDthrPrevfim { get; set; }

    public DateTime TrpDthrReg { get; set; }

    public string? TrpUsrLogin { get; set; }

    public string? TrpObs { get; set; }

    /// <summary>
    /// The five Canc members are all nullable and independent, and the class does not require them
    /// to be set together.
    /// </summary>
    public DateTime? TrpDthrCanc { get; set; }

    public string? TrpUsrLoginCanc { get; set; }

    public string? TrpMotTipoCanc { get; set; }

    public string? TrpMotCodCanc { get; set; }

    public string? TrpObsCanc { get; set; }

    public string? TrpCnv { get; set; }

    public string? TrpPln { get; set; }

    public int TrpPsvSolic { get; set; }

    public string? TrpFreqAmg { get; set; }

    public string? TrpDiasAmg { get; set; }
}
