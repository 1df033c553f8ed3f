/*
 * Listing row for one stored document: decimal ImgCod, name, registration time, notes, document
 * type as code plus description, Smk type, code and description, status and protocol strings, and
 * two bool flags.
 */
using System;

namespace Smart.Application.DTO.DocumentoTiss;

public class DTODocumentoTiss
{
    public decimal ImgCod { get; set; }
    public string? ImgNome { get; set; }
    public DateTime? ImgDthrReg { get; set; }
    public string? ImgObs { get; set; }

    public string? ImgTipoDoc { get; set; }      // Sigla
    public string? ImgTipoDocDescr { get; set; } // Descrição

    public string? ImgSmkTipo { get; set; }
    public string? ImgSmkCod { get; set; }
    public string? ImgSmkDescr { get; set; }    // Sigla/Descrição do procedimento

    public string? ImgStatusDoc { get; set; }
    public string? ImgProtocoloDoc { get; set; }

    /// <summary>
    /// Plain bools, so both read false when the source sets nothing.
    /// </summary>
    public bool Excluido { get; set; }
    public bool Transmitido { get; set; }
}
