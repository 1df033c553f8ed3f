/*
 * Holds the rows of an exam-order history listing and a page wrapper for them. Each row pairs the
 * order key (patient and date-time) with nullable series/number pairs, an external flag and counts
 * of exams, results and items. The wrapper carries two parallel sets of list and paging
 * properties, one English-named and one Portuguese-named. Setting one set does not update the
 * other.
 */
using System;
using System.Collections.Generic;

namespace Smart.Application.DTO.PedidoExame;

public class DTOHistoricoPedidoExame
{
    public int PexPac { get; set; }

    public DateTime PexDthr { get; set; }

    public string? NomePrestador { get; set; }

    public string? NomeServico { get; set; }

    public string? Observacao { get; set; }

    public string? PexDelLogica { get; set; }

    public int? PexCdgSerie { get; set; }

    public int? PexCdgNum { get; set; }

    public int? PexOsmSerie { get; set; }

    public int? PexOsmNum { get; set; }
    public string? PexJustifRetroativa { get; set; }
    public bool TemExterno { get; set; }
    public int? Pac_Cod { get; set; }
    public DateTime? Pac_Dthr { get; set; }
    public string Pac_Usr { get; set; }
    public string Primeiro_Exame { get; set; }
    /// <summary>
    /// Qtd_Exames, Qtd_Resultados and Total_Itens are non-nullable, so a row that is never filled
    /// in reports zero rather than null.
    /// </summary>
    public int Qtd_Exames { get; set; }
    public int Qtd_Resultados { get; set; }
    public int Total_Itens { get; set; }
}

public class DTOHistoricoPedidoExamePaginado
{
    /// <summary>
    /// Only Items starts as an empty list. Itens has no initializer and stays null until it is
    /// assigned.
    /// </summary>
    public List<DTOHistoricoPedidoExame> Items { get; set; } = new();

    public int Total { get; set; }

    public int Page { get; set; }

    public int PageSize { get; set; }

    public int TotalPages { get; set; }
    public int TotalItens { get; set; }
    public int Pagina { get; set; }
    public int TamanhoPagina { get; set; }
    public List<DTOHistoricoPedidoExame> Itens { get; set; }
}
