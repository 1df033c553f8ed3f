/*
 * Holds one flat record matched by name and type to Pex through PeoPexPac and PeoPexDthr, plus
 * PeoNum. PeoQtde and PeoValor are stored separately, and nothing multiplies them.
 */
using System;

namespace Smart.Domain.Entities;

public class Peo
{
    public int PeoPexPac { get; set; }

    public DateTime PeoPexDthr { get; set; }

    public int PeoNum { get; set; }

    public string? PeoTabPadrao { get; set; }

    public string? PeoCodOpm { get; set; }

    public string? PeoDescr { get; set; }

    public int? PeoQtde { get; set; }

    public string? PeoFornecedor { get; set; }

    public decimal? PeoValor { get; set; }

    public string? PeoSmkTipo { get; set; }

    public string? PeoSmkCod { get; set; }
}
