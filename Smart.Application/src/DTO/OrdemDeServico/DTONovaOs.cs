/*
 * Carries an Osm header with an optional list of DTONovaSmm items. It also has NotMapped members
 * for filtering and display (inicioFiltro, fimFiltro, mostrarItens, NomePaciente), which Entity
 * Framework does not map to columns.
 */
using Smart.Application.DTO.Orcamento;
using Smart.Application.DTO.Paciente;
using Smart.Domain.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Security.Principal;

namespace Smart.Application.DTO.OrdemDeServico
{
    public class DTONovaOs
    {
        /// <summary>
        /// OsmSerie and OsmNum are nullable here, unlike the same pair on DTOHistoricoOs, so they
        /// can be left unset.
        /// </summary>
        public short? OsmSerie { get; set; }
        public int? OsmNum { get; set; }
        public int OsmPac { get; set; }
        public DateTime OsmDthr { get; set; }

        public string? OsmCnv { get; set; }
        public int OsmMreq { get; set; }
        public string? OsmStr { get; set; }
        public string? OsmStatus { get; set; }
        public int? OsmHspNum { get; set; }
        public string? OsmTipo { get; set; }
        public string? OsmAtend { get; set; }
        public string? OsmCidCod { get; set; }
        public string? OsmCtleCnv { get; set; }
        public string? OsmTissGuiaPrincipal { get; set; }
        public int? OsmNumExterno { get; set; }
        public string? OsmNumExternoAlfa { get; set; }
        public string? OsmLegCod { get; set; }
        public string? OsmCmlConvCod { get; set; }
        public string? OsmIndUrg { get; set; }
        public string? OsmTissTipoAtende { get; set; }
        public string? OsmTissTipoSaida { get; set; }
        public string? OsmMcnv { get; set; }
        public string? OsmObs { get; set; }
        public string? OsmCmlConvNome { get; set; }
        /// <summary>
        /// OsmDtSolic and OsmDthr are non-nullable DateTime values and read as DateTime.MinValue
        /// when not set.
        /// </summary>
        public DateTime OsmDtSolic { get; set; }
        /// <summary>
        /// itens has no initializer and is null unless filled.
        /// </summary>
        public List<DTONovaSmm>? itens { get; set; }


        [NotMapped]
        public DateTime? inicioFiltro { get; set; }

        [NotMapped]
        public DateTime? fimFiltro { get; set; }

        [NotMapped]
        public bool? mostrarItens { get; set; }

        [NotMapped]
        public string? NomePaciente { get; set; }

        public string? TipoCriacao { get; set; }
    }
}
