/*
 * Edit request keyed by ImgCod with OsmSerie and OsmNum; the four optional strings carry the type,
 * the Smk pair and notes.
 */
namespace Smart.Application.DTO.DocumentoTiss;

public class DTODocumentoTissEditar
{
    public decimal ImgCod { get; set; }
    public short OsmSerie { get; set; }
    public int OsmNum { get; set; }
    public string? ImgTipoDoc { get; set; }
    public string? ImgSmkTipo { get; set; }
    public string? ImgSmkCod { get; set; }
    public string? ImgObs { get; set; }
}
