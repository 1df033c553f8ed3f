/*
 * Bundles one header and its item list, both created on construction. OsmSerie and OsmNum stay
 * null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Smart.Application.DTO.Opme;

public class DTOOpmePedido
{
    public short? OsmSerie { get; set; }
    public int? OsmNum { get; set; }
    public int PexPac { get; set; }
    public DateTime PexDthr { get; set; }
    public DTOOpmeCabecalho Cabecalho { get; set; } = new();
    public List<DTOOpmeItem> Itens { get; set; } = new();
}
