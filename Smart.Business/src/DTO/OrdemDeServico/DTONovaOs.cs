/*
 * Holds one record made of its own fields, a list of DTONovaSmm items in itens, and four
 * [NotMapped] properties. Those four travel with the object, but attribute-driven mappers such as
 * Entity Framework leave them out of the column mapping.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Business.DTO.OrdemDeServico
{
    public class DTONovaOs
    {
        /// <summary>
        /// OsmSerie and OsmNum are nullable here. DTONovaSmm uses the same short and int types for
        /// SmmOsmSerie and SmmOsm but makes them non-nullable, so a null must be resolved before
        /// copying a value across.
        /// </summary>
        public short? OsmSerie { get; set; }
        public int? OsmNum { get; set; }
        public int OsmPac { get; set; }
        public DateTime OsmDthr { get; set; }
        public string OsmCnv { get; set; }
        public int OsmMreq { get; set; }
        public string OsmStr { get; set; }
        public string OsmStatus { get; set; }
        public int? OsmHspNum { get; set; }
        public string? OsmTipo { get; set; }
        public string? OsmAtend { get; set; }
        public string? OsmCidCod { get; set; }
        public string? OsmCtleCnv { get; set; }
        //campo p/ smk
        public string? OsmTissGuiaPrincipal { get; set; }

        //lista de smk
        public List<DTONovaSmm> itens { get; set; }

        //informações adicionais
        [NotMapped]
        public DateTime? inicioFiltro { get; set; }
        [NotMapped]
        public DateTime? fimFiltro { get; set; }
        [NotMapped]
        public bool? mostrarItens { get; set; }
        [NotMapped]
        public string NomePaciente { get; set; }
    }
}
