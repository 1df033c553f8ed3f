/*
 * Holds per-request data behind IRequestContext: claims in two forms, an origin string, a string
 * defaulting to empty, and a string dictionary.
 */
using Smart.Application.Interfaces;
using Smart.Domain.Entities;
using System.Security.Claims;

namespace Smart.Application
{
    public class RequestContext : IRequestContext
    {
        public ClaimsSmart ClaimSmart { get; set; }
        public IEnumerable<Claim> Claims { get; set; }
        public string Origem { get; set; }
        public string Str { get; set; } = string.Empty;

        /// <summary>
        /// Not initialized, so it stays null until assigned.
        /// </summary>
        public Dictionary<string, string> Dados { get; set; }
    }
}
