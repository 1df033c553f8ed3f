using System;
using System.Collections.Generic;

namespace Smart.Application.DTO.Prescricao;

public class DTOHistoricoPrescricao
{
    public short ApmNum { get; set; }
    public short? ApmHsp { get; set; }
    public int ApmPac { get; set; }
    public string? ApmTipo { get; set; }
    public DateTime? ApmDthr { get; set; }
    public string? Prestador { get; set; }
    public int? ApmCodIntegraNexodata { get; set; }
    public int? CdgSerie { get; set; }
    public int? CdgNum { get; set; }
    public string? IndAss { get; set; }
    public string? Assinante { get; set; }
    public DateTime? CdgDthr { get; set; }
    public int? QuantidadeItens { get; set; }
}

public class DTOHistoricoPrescricaoPaginado
{
    public List<DTOHistoricoPrescricao> Items { get; set; } = new();
    public int Total { get; set; }
    public int Page { get; set; }
    public int PageSize { get; set; }
    public int TotalPages { get; set; }
}
