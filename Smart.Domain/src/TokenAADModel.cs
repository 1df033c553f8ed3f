/*
 * Carries two non-nullable strings, a long that starts at 0, and a nullable usr_login whose null!
 * initialiser simply leaves it null.
 */
namespace Smart.Domain.Entities
{
    public class TokenAADModel
    {
        public string Token { get; set; } = null!;
        public string RefreshToken { get; set; } = null!;
        public long TokenExpired { get; set; } = 0;
        public string? usr_login { get; set; } = null!;
    }
}
