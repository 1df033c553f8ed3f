/*
 * Page of DTOProblemaDiagnostico results with integer counters; Items starts empty, while the
 * second list Dados and the DTOPaginacao object start null.
 */
using System.Collections.Generic;

namespace Smart.Application.DTO.Diagnostico
{
    public class DTOProblemaDiagnosticoPaginado
    {
        public List<DTOProblemaDiagnostico> Items { get; set; } = new();
        public int Total { get; set; }
        public int Page { get; set; }
        public int PageSize { get; set; }
        public int TotalPages { get; set; }
        public List<DTOProblemaDiagnostico> Dados { get; set; }
        public DTOPaginacao Paginacao { get; set; }
    }
}
