/*
 * Header of one OsmSerie/OsmNum record with its timestamp, optional Cnv code and name, and an
 * EdicaoBloqueada flag that defaults to false.
 */
using System;

namespace Smart.Application.DTO.DocumentoTiss;

public class DTOOrdemServicoDocumento
{
    public short OsmSerie { get; set; }
    public int OsmNum { get; set; }
    public DateTime OsmDthr { get; set; }

    public string? OsmCnv { get; set; }
    public string? OsmCnvNome { get; set; }

    public bool EdicaoBloqueada { get; set; }
}
