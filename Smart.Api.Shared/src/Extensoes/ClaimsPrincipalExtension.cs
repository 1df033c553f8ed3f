/*
 * Reads the environment, unidade and usr claims of a principal into a new ClaimsSmart; a null
 * principal gives empty fields, and an exception gives null.
 */
using Smart.Domain.Entities;
using System.Security.Claims;

namespace Smart.Api.Shared.Extensoes;

public static class ClaimsPrincipalExtension
{
    public static ClaimsSmart? GetClaimsSmart(this ClaimsPrincipal claims)
    {
        try
        {
            return new ClaimsSmart() { Ambiente = claims?.FindFirst("environment")?.Value, Unidade = claims?.FindFirst("unidade")?.Value, Usuario = claims?.FindFirst("usr")?.Value };
        }
        catch
        {
            return null;
        }
    }
}
