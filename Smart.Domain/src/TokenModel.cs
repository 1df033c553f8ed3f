/*
 * Carries two non-nullable strings that start null until assigned, and a long that defaults to 0.
 */
namespace Smart.Domain.Entities;

public partial class TokenModel
{
    public string Token { get; set; } = null!;

    public string RefreshToken { get; set; } = null!;

    public long TokenExpired { get; set; }
}
