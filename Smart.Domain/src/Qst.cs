/*
 * Holds one Qst row as settable properties with no behavior. QstCod is a non-null decimal and
 * QstDthrReg a non-null DateTime, and every other member is nullable, so a new instance starts
 * with 0, DateTime.MinValue and nulls.
 */
using System;

namespace Smart.Domain.Entities;

public class Qst
{
    public decimal QstCod { get; set; }

    public string? QstTitulo { get; set; }

    public DateTime QstDthrReg { get; set; }

    public string? QstUsrCriador { get; set; }

    public string? QstVinculo { get; set; }

    public string? QstIndCimp { get; set; }

    public string? QstCidCod { get; set; }

    public string? QstCidTip { get; set; }

    public string? QstIndRestrito { get; set; }

    public string? QstDelLogica { get; set; }

    public string? QstIndAtende { get; set; }

    public string? QstIndEscoreUti { get; set; }

    public string? QstIndicFormula { get; set; }

    public string? QstIndicTitulo { get; set; }

    public int? QstOrdem { get; set; }

    public string? QstSmkConvenio { get; set; }

    public string? QstSmkCnvModo { get; set; }

    public string? QstIndEscoreExibe { get; set; }

    public string? QstIndRd { get; set; }

    public string? QstIndProtocolo { get; set; }

    public string? QstPrescLocalAplic { get; set; }

    public string? QstPrescObrig { get; set; }

    public string? QstPrescTipo { get; set; }

    public string? QstPrescIncluir { get; set; }

    /// <summary>
    /// Nullable int paired by name with QstPrescMsgNotaMin. The class sets no link between them, so
    /// a null here alongside a message, or the reverse, can be stored.
    /// </summary>
    public int? QstPrescNotaMin { get; set; }

    public string? QstPrescMsgNotaMin { get; set; }
}
