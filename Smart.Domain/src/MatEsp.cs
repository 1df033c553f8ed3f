/*
 * MatCod and MatDescricao pair, both plain strings, with no behaviour.
 */
namespace Smart.Domain.Entities;

public class MatEsp
{
    public string MatCod { get; set; }
    public string MatDescricao { get; set; }
}
