/*
 * Reads the "environment", "unidade" and "usr" claims of a principal into a new ClaimsSmart. A
 * null principal gives an object with all three left null, and any exception returns null instead.
 */
using Smart.Domain.Entities;

using System.Security.Claims;

namespace Smart.Autentication.Extensoes
{
    public static class ClaimsPrincipalExtension
    {
        public static ClaimsSmart GetClaimsSmart(this ClaimsPrincipal claims)
        {
            try
            {
                var claimsSmart = new ClaimsSmart();
                claimsSmart.Ambiente = claims?.FindFirst("environment")?.Value;
                claimsSmart.Unidade = claims?.FindFirst("unidade")?.Value;
                claimsSmart.Usuario = claims?.FindFirst("usr")?.Value;                
                return claimsSmart;
            }
            catch
            {
                return null;
            }
            
        }
    }
}
