/*
 * JWT settings values; ExpirationMinutes is a plain int, so it reads 0 when never set.
 */
namespace Smart.Application.DTO.Usuario
{
    public class DTOJwtSettings
    {
        public string? Secret { get; set; }
        public string? Issuer { get; set; }
        public string? Audience { get; set; }
        public int ExpirationMinutes { get; set; }
    }

}
