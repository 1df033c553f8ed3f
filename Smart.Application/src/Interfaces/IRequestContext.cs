/*
 * Defines settable per-request state, namely claims, origin and a string dictionary, plus a
 * separate interface that holds lab-support claims.
 */
using Smart.Domain.Entities;
using System.Security.Claims;

namespace Smart.Application.Interfaces;

public interface IRequestContext
{
    string Str { get; set; }
    ClaimsSmart ClaimSmart { get; set; }
    IEnumerable<Claim> Claims { get; set; }
    string Origem { get; set; }
    Dictionary<string, string> Dados { get; set; }
}

public interface IRequestContextLabApoio
{
    ClaimsSmartLabApoio ClaimsSmartLabApoio { get; set; }
}
