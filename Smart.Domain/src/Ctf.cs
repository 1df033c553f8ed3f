/*
 * Describes a Ctf record with three required strings (CtfTipo, CtfCod, CtfNome) and many optional
 * settings, all set through public properties without validation. CtfNavigation optionally links
 * to another Ctf, while InverseCtfNavigation, an empty List on creation, lists the Ctf objects
 * that link back to this one. Nothing in this class keeps the two sides of that link in step, and
 * a chain of links can loop back on itself.
 */
using System.Collections.Generic;

namespace Smart.Domain.Entities;

public class Ctf
{
    public string CtfTipo { get; set; } = null!;

    public string CtfCod { get; set; } = null!;

    public string CtfNome { get; set; } = null!;

    public string? CtfCfoCod { get; set; }

    public string? CtfCtfTipo { get; set; }

    public string? CtfCtfCod { get; set; }

    public string? CtfCateg { get; set; }

    public string? CtfIndMed { get; set; }

    public decimal? CtfCctCod1 { get; set; }

    public decimal? CtfCctCod2 { get; set; }

    public string? CtfGolden { get; set; }

    public decimal? CtfOrdem { get; set; }

    public string? CtfEspCod { get; set; }

    public string? CtfTpMatPlanserv { get; set; }

    public string? CtfGeapLocalAtend { get; set; }

    public string? CtfIndGases { get; set; }

    public string? CtfIndRhpRepBase { get; set; }

    public int? CtfLimiteExecDia { get; set; }

    public string? CtfTituloAgendaOcup { get; set; }

    public string? CtfGrupoPmmg { get; set; }

    public int? CtfOrdemMarc { get; set; }

    public string? CtfDelLogica { get; set; }

    public string? CtfIndLab { get; set; }

    public string? CtfIndRateioPacs { get; set; }

    public string? CtfNfdet { get; set; }

    public string? CtfNftxtf { get; set; }

    public virtual Ctf? CtfNavigation { get; set; }

    public virtual ICollection<Ctf> InverseCtfNavigation { get; set; } = new List<Ctf>();
}
