/*
 * Holds a token, its type (Bearer by default) and its expiry time.
 */
namespace SmartLabApoio.Models;

public sealed class AuthResponseDto
{
    public string Token { get; set; } = string.Empty;
    public string Tipo { get; set; } = "Bearer";
    public DateTime ExpiresAt { get; set; }
}
