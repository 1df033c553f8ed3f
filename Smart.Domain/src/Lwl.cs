/*
 * Holds one entry with an id, a timestamp, a user, URL and method, two more int ids, and optional
 * details; only the first eight fields are non-nullable.
 */
namespace Smart.Domain.Entities;

public class Lwl
{
    public int LwlId { get; set; }

    public DateTime LwlDthr { get; set; }

    public string LwlUsrLogin { get; set; } = null!;

    public int LwlGrSesId { get; set; }

    public string LwlUrl { get; set; } = null!;

    public string LwlMethod { get; set; } = null!;

    /// <summary>
    /// LwlNwaIdEnvio and LwlNwaIdRetorno are non-nullable ints, so a missing value reads as 0 and
    /// cannot be told apart from an id of 0.
    /// </summary>
    public int LwlNwaIdEnvio { get; set; }

    public int LwlNwaIdRetorno { get; set; }

    public string? LwlB2bPadrao { get; set; }

    /// <summary>
    /// LwlOsmSerie is short? while LwlOsmNum is int?, the same short/int split as IpcOsmSerie and
    /// IpcOsmNum.
    /// </summary>
    public short? LwlOsmSerie { get; set; }

    public int? LwlOsmNum { get; set; }

    public string? LwlMsg { get; set; }

    public string? LwlNumOrigem { get; set; }

    public string? LwlVersao { get; set; }

    public int? LwlSmmNum { get; set; }

    public string? LwlIndPdf { get; set; }

    public string? LwlRclCod { get; set; }

    public string? LwlTabela { get; set; }

    public string? LwlChave { get; set; }

    public string? LwlStatus { get; set; }

    public string? LwlCodDebugExterno { get; set; }
}
