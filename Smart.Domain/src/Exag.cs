/*
 * Plain data holder with two nullable integer codes and one string.
 */
namespace Smart.Domain.Entities;

public class Exag
{
    public int? ExagCod { get; set; }
    public int? ExagGrupCod { get; set; }
    public string ExagStr { get; set; }
}
