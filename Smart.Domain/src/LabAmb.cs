/*
 * Pairs a nullable integer PsvCod with a URL string, nothing more.
 */
namespace Smart.Domain.Entities;

public class LabAmb
{
    public int? LabAmbPsvCod { get; set; }
    public string LabAmbUrl { get; set; }
}
