// Stand-in for IIS's Microsoft.Web.Administration.ServerManager (IIS is not to be had here):
// reads the sites and their bindings from an applicationHost.config file, as IIS keeps them.
using System.Xml;

namespace Microsoft.Web.Administration;

public sealed class ServerManager : IDisposable
{
    public List<Site> Sites { get; } = new List<Site>();

    /// <summary>
    /// Reads the file named by APPLICATIONHOST_CONFIG, else IIS's own
    /// %windir%\system32\inetsrv\config\applicationHost.config. No file means no sites.
    /// </summary>
    public ServerManager()
    {
        string arquivo = Environment.GetEnvironmentVariable("APPLICATIONHOST_CONFIG")
            ?? Path.Combine(Environment.GetEnvironmentVariable("windir") ?? "", "system32", "inetsrv", "config", "applicationHost.config");
        if (!File.Exists(arquivo))
            return;

        var documento = new XmlDocument();
        documento.Load(arquivo);
        foreach (XmlElement site in documento.SelectNodes("//sites/site"))
            Sites.Add(new Site(
                site.GetAttribute("name"),
                site.SelectNodes("bindings/binding").Cast<XmlElement>().Select(b => new Binding(b.GetAttribute("bindingInformation")))));
    }

    public void Dispose()
    {
    }
}
