/*
 * Default IRequestContext. Only Str starts non-null, so ClaimSmart, Claims, Origem and Dados must
 * be assigned before use.
 */
using System.Security.Claims;
using Smart.Database.Interface;

namespace Smart.Database.Models;

public class RequestContext : IRequestContext
{
public string Str { get; set; } = string.Empty;
public ClaimsSmart ClaimSmart { get; set; }
public IEnumerable<Claim>? Claims { get; set; }
public string? Origem { get; set; }
public Dictionary<string,string> Dados { get; set; }
}
