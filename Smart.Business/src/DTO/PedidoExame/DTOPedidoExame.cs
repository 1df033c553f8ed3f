/*
 * Holds one record whose exss list carries DTOItemExame lines. It also has optional PexOsmSerie
 * and PexOsmNum, whose short and int types match DTONovaOs.OsmSerie and OsmNum.
 */
using System.ComponentModel.DataAnnotations;

namespace Smart.Business.DTO.PedidoExame;

public class DTOPedidoExame
{
    public int PexPac { get; set; }
    public short? PexHsp { get; set; }
    public int? PexMed { get; set; }
    public string? PexMedNome { get; set; }
    public DateTime PexDthr { get; set; }
    public DateTime PexDthrAgenda { get; set; }
    public string? PexObs { get; set; }
    public DateTime? PexDthrDigit { get; set; }
    public string? PexDelMotivo { get; set; }
    /// <summary>
    /// exss is nullable and has no initializer, so readers must handle a null list as well as an
    /// empty one.
    /// </summary>
    public List<DTOItemExame>? exss { get; set; }
    public int OdontoCod { get; set; }
    public string? StrCod { get; set; }
    //OsmPex 
    public short? PexOsmSerie { get; set; }
    public int? PexOsmNum { get; set; }
    public string? PexPedMarc { get; set; }
    public string? PexIndUrg { get; set; }
    public DateTime? datainicio { get; set; }
    public DateTime? datafim { get; set; }
}
