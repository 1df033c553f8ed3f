/*
 * Same field types as Ags: a status string, an int, two shorts and a string.
 */
namespace Smart.Domain.Entities;

public class Axm
{
    public string AxmStatus { get; set; }
    public int AxmPac { get; set; }
    public short AxmHsp { get; set; }
    public short AxmPsc { get; set; }
    public string AxmMatPadronizado { get; set; }
}
