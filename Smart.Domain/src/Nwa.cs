/*
 * Holds an Nwa record with an integer id and required NwaDescricao and NwaXml strings.
 */
namespace Smart.Domain.Entities;

public partial class Nwa
{
    public int NwaId { get; set; }

    public string NwaDescricao { get; set; } = null!;

    public string NwaXml { get; set; } = null!;
}
