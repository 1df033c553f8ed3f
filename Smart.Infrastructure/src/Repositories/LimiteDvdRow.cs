namespace Smart.Infrastructure.Persistence.Repositories;

/// <summary>
/// Linha da consulta de limites de dose diária (DVD) do medicamento, pelos aliases do SELECT.
/// </summary>
public class LimiteDvdRow
{
    public string Cod { get; set; }
    public string Med { get; set; }
    public decimal DoseMaxAlert { get; set; }
    public decimal LimiteInf { get; set; }
    public decimal LimiteSup { get; set; }
}
