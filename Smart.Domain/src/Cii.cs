/*
 * Holds a nullable int, CirCod, and a string, CirDescr.
 */
namespace Smart.Domain.Entities;

public class Cii
{
    public int? CirCod { get; set; }
    public string CirDescr { get; set; }
}
