// Stand-in for the sign-in service that issues Smart.Api's bearer tokens (not part of the code):
// signs a token with the API's Jwt settings carrying the "dados" claim that Smart.Api.Shared's TokenMiddleware
// and RequestContextMiddleware read (environment, usr, unidade, encrypted with UtilFormatarDados.Encrypt).
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using Smart.Util;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using System.Text.Json;

namespace Smart.Token;

public static class TokenSmart
{
    public static string Gerar(IConfiguration configuration, string ambiente, string usuario, string unidade)
    {
        var secret = configuration["Jwt:Secret"] ?? throw new InvalidOperationException("Jwt:Secret não configurado.");

        var dados = new Dictionary<string, string>
        {
            ["environment"] = ambiente,
            ["usr"] = usuario,
            ["unidade"] = unidade
        };

        var token = new JwtSecurityToken(
            issuer: configuration["Jwt:Issuer"],
            audience: configuration["Jwt:Audience"],
            claims: new[] { new Claim("dados", UtilFormatarDados.Encrypt(JsonSerializer.Serialize(dados))) },
            notBefore: DateTime.UtcNow,
            expires: DateTime.UtcNow.AddHours(8),
            signingCredentials: new SigningCredentials(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(secret)), SecurityAlgorithms.HmacSha256));

        return new JwtSecurityTokenHandler().WriteToken(token);
    }
}
