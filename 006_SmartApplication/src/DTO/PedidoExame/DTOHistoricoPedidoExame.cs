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
}

public class DTOHistoricoPedidoExamePaginado
{
    public List<DTOHistoricoPedidoExame> Items { get; set; } = new();

    public int Total { get; set; }

    public int Page { get; set; }

    public int PageSize { get; set; }

    public int TotalPages { get; set; }
}
