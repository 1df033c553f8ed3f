/*
 * Contract for per-request values: Str, the ClaimsSmart and raw claims, an origin and a free-form
 * string dictionary.
 */
using System.Security.Claims;
using Smart.Database.Models;

namespace Smart.Database.Interface;

public interface IRequestContext
{
string Str { get; set; }
ClaimsSmart ClaimSmart { get; set; }
IEnumerable<Claim>? Claims { get; set; }
string? Origem { get; set; }
Dictionary<string,string> Dados { get; set; }
}
