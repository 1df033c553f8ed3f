// Stand-in for IIS's Microsoft.Web.Administration.Binding: the end point of a bindingInformation
// such as "*:8080:host" or "[::1]:443:" (address, port, host name).
using System.Net;

namespace Microsoft.Web.Administration;

public sealed class Binding
{
    public IPEndPoint EndPoint { get; }

    internal Binding(string bindingInformation)
    {
        int fimPorta = bindingInformation.LastIndexOf(':');
        int fimEndereco = bindingInformation.LastIndexOf(':', fimPorta - 1);
        string endereco = bindingInformation.Substring(0, fimEndereco).Trim('[', ']');
        int porta = int.Parse(bindingInformation.Substring(fimEndereco + 1, fimPorta - fimEndereco - 1));
        EndPoint = new IPEndPoint(endereco == "*" || endereco == "" ? IPAddress.Any : IPAddress.Parse(endereco), porta);
    }
}
