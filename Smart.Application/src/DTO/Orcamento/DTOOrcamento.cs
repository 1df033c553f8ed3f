/*
 * Holds Orp fields, an optional list of DTOOrcamentoItem, extra front-end values, and NotMapped
 * query helpers. The helpers are orpNums, dataInicio, dataFim and buscaResumida. NotMapped from
 * DataAnnotations tells Entity Framework not to map a property to a column, so these members
 * travel with the object without matching any column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Application.DTO.Orcamento
{
    public class DTOOrcamento
    {
        public int? OrpNum { get; set; }
        public int OrpPacReg { get; set; }
        public DateTime OrpDthr { get; set; }
        public string? OrpCnvCod { get; set; }
        public string? OrpStrSolic { get; set; }
        public string? OrpObs { get; set; }
        public string? OrpCidCod { get; set; }
        public short? OrpOsmSerie { get; set; }
        public int? OrpOsmNum { get; set; }
        public int? OrpPsvSolic { get; set; }
        public string? OrpPlnCod { get; set; }
        /// <summary>
        /// OrpDesconto is a non-nullable decimal, so an unset discount reads as 0. OrpValDesc
        /// further down is decimal? and can be null.
        /// </summary>
        public decimal OrpDesconto { get; set; }
        public string? OrpTdcCod { get; set; }
        public DateTime? OrpDthrVal { get; set; }
        public string? SincronizadoSigop { get; set; }
        public int? OrpTdcMtvCod { get; set; }
        public string? OrpTdcObs { get; set; }

        /// <summary>
        /// Starts as an empty array rather than null, so code can read Length or enumerate it
        /// without a null check.
        /// </summary>
        [NotMapped]
        public int?[] orpNums { get; set; } = Array.Empty<int?>();   // <<< MULTI

        //Lista com as nova iops, só recebe na api de cirar
        public List<DTOOrcamentoItem>? dtoIops { get; set; }

        //a serem usados pelo front-end, n existem na orp
        public int? encId { get; set; }
        public bool? editOpr { get; set; }
        public decimal? OrpValDesc { get; set; }
        public string? OrpStrSolicNome { get; set; }
        public string? OrpRespFin { get; set; }
        public string? OrpPrecoEmp { get; set; }
        public string? OrpNumOrcPag { get; set; }
        public int? OrpEmpCodCtr { get; set; }
        public string? OrpFat { get; set; }
        public DateTime? OrpDthrVenc { get; set; }
        public string? OrpLoginCanc { get; set; }
        public DateTime? OrpCancDt { get; set; }
        public string? OrpNumExternoAlfa { get; set; }
        public string? OrpStatus { get; set; }
        public short? OrpHsp { get; set; }






        /// <summary>
        /// Both bounds are nullable and independent, and nothing here checks that dataInicio comes
        /// before dataFim.
        /// </summary>
        [NotMapped]
        public DateTime? dataInicio { get; set; }
        [NotMapped]
        public DateTime? dataFim { get; set; }
        [NotMapped]
        public bool? buscaResumida { get; set; }
    }
}
