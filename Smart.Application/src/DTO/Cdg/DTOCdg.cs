/*
 * Holds a CdgSerie and CdgNum pair with text, an optional certificadora id and a CdgAssInfo
 * string.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.Cdg;

public class DTOCdg
{
    public int CdgSerie { get; set; }
    public int CdgNum { get; set; }

    public string CdgTexto { get; set; }
    public int? CdgCertificadora { get; set; }
    public string CdgAssInfo { get; set; }
}
