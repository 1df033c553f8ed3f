/*
 * Data holder with one nullable integer code and two string fields.
 */
namespace Smart.Domain.Entities;

public class Exgrm
{
    public int? ExgrmCod { get; set; }
    public string ExgrmStr { get; set; }
    public string ExgrmNome { get; set; }
}
