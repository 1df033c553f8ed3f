/*
 * Represents one line tied to a request by PexPac and PexDthr. It has an optional PeoNum, table,
 * code, description, quantity, manufacturer and value, plus Smk and Mat fields. DTOOpmePedido
 * lists these in Itens.
 */
using System;

namespace Smart.Application.DTO.Opme;

public class DTOOpmeItem
{
    public int? PeoNum { get; set; }
    public int PexPac { get; set; }
    public DateTime PexDthr { get; set; }
    public string? Tabela { get; set; }
    public string? CodOpm { get; set; }
    public string? Descricao { get; set; }
    public int? Qtde { get; set; }
    public string? Fabricante { get; set; }
    public decimal? Valor { get; set; }
    public string? SmkTipo { get; set; }
    public string? SmkCod { get; set; }
    public string? SmkNome { get; set; }
    public string? SmkRot { get; set; }
    public string? MatDescResumida { get; set; }
    public string? MatCodAnvisa { get; set; }
    public string? MatCodRefFabric { get; set; }
}
