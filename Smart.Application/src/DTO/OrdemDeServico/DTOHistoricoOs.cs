/*
 * Summarises one Osm row for a history list. It holds serie and number, OsmPac, timestamp,
 * convenio and prestador names, status flags and a TotalItens count. DTOHistoricoOsPaginado wraps
 * a page of these.
 */
using System;

namespace Smart.Application.DTO.OrdemDeServico
{
    public class DTOHistoricoOs
    {
        public short OsmSerie { get; set; }
        public int OsmNum { get; set; }
        public int OsmPac { get; set; }
        public DateTime OsmDthr { get; set; }

        public string? OsmCnv { get; set; }
        public string? NomeConvenio { get; set; }


        public int OsmMreq { get; set; }
        public string? NomePrestador { get; set; }

        public string? OsmStatus { get; set; }
        public string? OsmIndUrg { get; set; }
        public string? OsmAtend { get; set; }
        public int TotalItens { get; set; }
    }
}
