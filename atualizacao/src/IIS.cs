/*
 * Looks up an IIS site by name, ignoring case, and returns the port of its first binding, or null
 * when the site or a binding is missing.
 */
using Microsoft.Web.Administration;

namespace atualizacao
{
    public static class IIS
    {
        public static int? ObterPortaDoSite(string nomeSite)
        {
            using (ServerManager serverManager = new ServerManager())
            {
                var site = serverManager.Sites.FirstOrDefault(s => s.Name.Equals(nomeSite, StringComparison.OrdinalIgnoreCase));
                if (site != null)
                {
                    var binding = site.Bindings.FirstOrDefault();
                    if (binding != null)
                    {
                        return binding.EndPoint.Port;
                    }
                }
            }
            return null;
        }
    }
}
