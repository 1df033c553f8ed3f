/*
 * Paging data: the current page, total count, number of pages and limit, all plain ints.
 */
namespace Smart.Application.DTO.Diagnostico;

public class DTOPaginacao
{
    public int PaginaAtual { get; set; }
    public int Total { get; set; }
    public int Paginas { get; set; }
    public int Limite { get; set; }
}
