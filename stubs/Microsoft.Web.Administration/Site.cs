// Stand-in for IIS's Microsoft.Web.Administration.Site: a site's name and bindings.
namespace Microsoft.Web.Administration;

public sealed class Site
{
    public string Name { get; }
    public List<Binding> Bindings { get; }

    internal Site(string name, IEnumerable<Binding> bindings)
    {
        Name = name;
        Bindings = bindings.ToList();
    }
}
