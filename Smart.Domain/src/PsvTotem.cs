/*
 * Holds one record as get/set properties. PsvTPsvCod is a plain int, and every other member,
 * whether text, number or DateTime, is nullable.
 */
namespace Smart.Domain.Entities;

public partial class PsvTotem
{
    public int PsvTPsvCod { get; set; }

    public string? PsvTPrefixo { get; set; }

    public string? PsvTTitulo { get; set; }

    public int? PsvTOrdem { get; set; }

    public int? PsvTQdt { get; set; }

    public int? PsvTCnt { get; set; }

    public string? PsvTIndProx { get; set; }

    public string? PsvTUltChamado { get; set; }

    public DateTime? PsvTDthrAlteracao { get; set; }
}
