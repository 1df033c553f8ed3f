/*
 * Plain Esp record keyed by string codes. It can refer to one other Esp and hold collections of
 * Esp and Esm objects. The class itself does not link or validate these members.
 */
using System.Collections.Generic;

namespace Smart.Domain.Entities;

public partial class Esp
{
    public string EspCod { get; set; } = null!;

    public string EspNome { get; set; } = null!;

    public string EspAmb { get; set; } = null!;

    public string EspSus { get; set; } = null!;

    public string? EspStrCod { get; set; }

    public string? EspCboS { get; set; }

    public string? EspEspCod { get; set; }

    public string? EspCbo2002 { get; set; }

    public string? EspIndAtende { get; set; }

    public int? EspPsvFilaCr { get; set; }

    public string? EspSmkTipoCr { get; set; }

    public string? EspSmkCodCr { get; set; }

    public string? EspCboNovo { get; set; }

    public string? EspCodExterno { get; set; }

    public string? EspDelLogica { get; set; }

    public string? EspCtfMarcWeb { get; set; }

    public string? EspCboTiss3 { get; set; }

    public string? EspCboTiss302 { get; set; }

    public string? EspIndApiAgenda { get; set; }

    public string? EspDaai { get; set; }

    /// <summary>
    /// Starts as an empty List&lt;Esp&gt;, like Esms below. Adding to it does not set
    /// EspEspCodNavigation on the added item.
    /// </summary>
    public virtual ICollection<Esp> InverseEspEspCodNavigation { get; set; } = new List<Esp>();

    public virtual ICollection<Esm> Esms { get; set; } = new List<Esm>();

    /// <summary>
    /// Nullable single Esp reference, separate from the string EspEspCod. Assigning one does not
    /// update the other.
    /// </summary>
    public virtual Esp? EspEspCodNavigation { get; set; }
}
