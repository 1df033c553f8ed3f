/*
 * Holds one record: an int id, optional token text, an int PsvTokenPsv, and non-nullable creation
 * and expiration DateTimes.
 */
namespace Smart.Domain.Entities;

public partial class PsvToken
{
    public int PsvTokenId { get; set; }

    public string? PsvTokenToken { get; set; }

    public int PsvTokenPsv { get; set; }

    public DateTime PsvTokenDtCriacao { get; set; }

    public DateTime PsvTokenDtExpiracao { get; set; }
}
