/*
 * Code and name pair, both kept as strings, with no logic.
 */
namespace Smart.Domain.Entities;

public class Exstt
{
    public string ExsttCod { get; set; }
    public string ExsttNome { get; set; }
}
