/*
 * Holds one page of DTOHistoricoOs plus Total, Page, PageSize and TotalPages, which the producer
 * sets. Items starts as an empty list.
 */
using System.Collections.Generic;

namespace Smart.Application.DTO.OrdemDeServico
{
    public class DTOHistoricoOsPaginado
    {
        public List<DTOHistoricoOs> Items { get; set; } = new();
        public int Total { get; set; }
        public int Page { get; set; }
        public int PageSize { get; set; }
        public int TotalPages { get; set; }
    }
}
