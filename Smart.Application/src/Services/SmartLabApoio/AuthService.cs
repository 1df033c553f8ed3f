/*
 * Issues JWTs signed with HMAC-SHA256 from the configured secret. It also authenticates a login
 * and password by storing a new session row whose random GUID becomes the returned token. The
 * login path normalizes the input, reads the user through IAuthRepository and saves the Grw row in
 * a transaction opened from IUnitOfWork. Failures in that path come back as an error code and
 * message instead of an exception.
 */
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Smart.Application.DTO.Usuario;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Smart.Application.Services.SmartLabApoio;

public class AuthService
{
    private readonly IUnitOfWork _unitOfWork;
    private readonly DTOJwtSettings _jwtSettings;
    private readonly IAuthRepository _authRepository;

    public AuthService(IUnitOfWork unitOfWork, IOptions<DTOJwtSettings> jwtOptions, IAuthRepository authRepository)
    {
        _unitOfWork = unitOfWork;
        _jwtSettings = jwtOptions.Value;
        _authRepository = authRepository;
    }

    /// <summary>
    /// Null claim values become empty strings, so all five claims are always present. The token has
    /// no issuer, audience or not-before time, and the key comes from the secret's ASCII bytes.
    /// </summary>
    public string GerarJwtToken(ClaimsSmart claimsSmart)
    {
        var claims = new List<Claim>
            {
                new Claim("Usuario", claimsSmart.Usuario ?? ""),
                new Claim("Ambiente", claimsSmart.Ambiente ?? ""),
                new Claim("Unidade", claimsSmart.Unidade ?? ""),
                new Claim("Setor", claimsSmart.Setor ?? ""),
                new Claim("GrSesId", claimsSmart.GrSesId ?? "")
            };

        var creds = new SigningCredentials(
            new SymmetricSecurityKey(Encoding.ASCII.GetBytes(_jwtSettings.Secret)),
            SecurityAlgorithms.HmacSha256
        );

        var token = new JwtSecurityToken(
            claims: claims,
            expires: DateTime.UtcNow.AddHours(8), // expiração longa
            signingCredentials: creds
        );

        return new JwtSecurityTokenHandler().WriteToken(token);
    }
    /// <summary>
    /// The token carries the login and a random jti, takes its issuer and audience from settings,
    /// and is valid from now for ExpirationMinutes. The key comes from the secret's UTF-8 bytes.
    /// </summary>
    public string GerarJwtToken(string usuario)
    {
        var creds = new SigningCredentials(
            new SymmetricSecurityKey(Encoding.UTF8.GetBytes(_jwtSettings.Secret)),
            SecurityAlgorithms.HmacSha256);

        var claims = new List<Claim>
        {
            new Claim("Usuario", usuario),
            new Claim(JwtRegisteredClaimNames.Jti, Guid.NewGuid().ToString("N")) // para rastreamento
        };

        var token = new JwtSecurityToken(
            issuer: _jwtSettings.Issuer,
            audience: _jwtSettings.Audience,
            claims: claims,
            notBefore: DateTime.UtcNow,
            expires: DateTime.UtcNow.AddMinutes(_jwtSettings.ExpirationMinutes),
            signingCredentials: creds);

        return new JwtSecurityTokenHandler().WriteToken(token);
    }

    public async Task<(string? Token, string? Erro, string? MensagemErro)> AutenticarAsync(
        string login,
        string senha,
        CancellationToken ct = default)
    {
        // Validações de entrada
        var loginNorm = login?.Trim().ToUpperInvariant();
        // Login and password are both trimmed and upper-cased, and the stored password is
        // normalized the same way, so "  abc " and "ABC" match the same stored password.
        var senhaNorm = senha?.Trim().ToUpperInvariant();

        // An empty login is reported before an empty password.
        if (string.IsNullOrWhiteSpace(loginNorm))
            return new(null, "LOGIN01", "Login não informado.");

        if (string.IsNullOrWhiteSpace(senhaNorm))
            return new(null, "LOGIN02", "Senha não informada.");

        // Any exception from here on ends as TOKEN001, including cancellation through ct and
        // failures in the user lookup.
        try
        {
            var usuario = await _authRepository.GetByIdAsync(loginNorm, ct);

            // Mensagem genérica p/ não vazar existência de usuário
            if (usuario is null || string.IsNullOrWhiteSpace(usuario.UsiSenha) ||
                !string.Equals(usuario.UsiSenha.Trim().ToUpperInvariant(), senhaNorm, StringComparison.Ordinal))
            {
                return new(null, "LOGIN009", "Usuário ou senha inválidos.");
            }

            DateTime agora = DateTime.UtcNow;
            // The returned token is this GUID as 32 uppercase hex digits, not a JWT; guidRenew is
            // a second, separate GUID stored with it.
            var token = Guid.NewGuid().ToString("N").ToUpperInvariant();
            var guidRenew = Guid.NewGuid().ToString("N").ToUpperInvariant();

            var grw = new Grw
            {
                GrwGuid = token,
                GrwUsrLogin = loginNorm,
                GrwDthr = agora,
                GrwApp = "SmartLabApoio.Api",
                GrwGuidRenew = guidRenew,
                GrwStatus = "A",
            };

            // The row is saved through the unit of work and then the transaction is committed. If
            // either step throws, the unit of work is rolled back and the exception is rethrown to
            // the outer catch.
            await using (var transacao = await _unitOfWork.BeginTransactionAsync())
            {
                try
                {
                    await _authRepository.AddAsync(grw, ct);
                    await _unitOfWork.CommitAsync();
                    await transacao.CommitAsync();
                    return new(token, null, null);
                }
                catch
                {
                    _unitOfWork.RollBack();
                    throw;
                }
            }
        }
        catch
        {
            // aqui não tem como logar do database, então apenas retornar o erro genérico
            return new(null, "TOKEN001", "Erro ao gerar token.");
        }
    }

}
