/*
 * Upload request of the OsmSerie/OsmNum pair, file name, extension and Base64 content, plus
 * optional type, Smk pair and notes.
 */
namespace Smart.Application.DTO.DocumentoTiss;

public class DTODocumentoTissGravar
{
    public short OsmSerie { get; set; }
    public int OsmNum { get; set; }

    public string ImgNome { get; set; } = string.Empty;
    public string ImgExtensao { get; set; }
    /// <summary>
    /// Defaults to an empty string, so a missing payload shows as zero-length content rather than
    /// null.
    /// </summary>
    public string ImgBase64 { get; set; } = string.Empty;

    public string? ImgTipoDoc { get; set; }
    public string? ImgSmkTipo { get; set; }
    public string? ImgSmkCod { get; set; }
    public string? ImgObs { get; set; }
}
