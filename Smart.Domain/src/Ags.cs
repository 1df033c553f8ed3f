/*
 * Holds five settable fields: a status string, an int, two shorts and a string.
 */
namespace Smart.Domain.Entities;

public class Ags
{
    public string AgsStatus { get; set; }
    public int AgsPac { get; set; }
    public short AgsHsp { get; set; }
    public short AgsPsc { get; set; }
    public string AgsMatPadronizado { get; set; }
}
