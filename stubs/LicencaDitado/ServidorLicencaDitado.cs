// Stand-in for the dictation (DAAI) licence server that DaaiLicencaService calls at DAAI_CFG's
// authentication (daai_cfg_urla) and usage (daai_cfg_urlr) addresses. A licence server's stand-in
// always refuses: every request is kept and printed (path and body) and answered 403 with success=false.
using System.Net;
using System.Text;

namespace Smart.LicencaDitado;

public sealed class ServidorLicencaDitado : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly List<(string Caminho, string Corpo)> _recebidos = new();

    public string Endereco { get; }

    public ServidorLicencaDitado(int porta)
    {
        Endereco = $"http://127.0.0.1:{porta}/";
        _listener.Prefixes.Add(Endereco);
        _listener.Start();
        _ = Task.Run(AtenderAsync);
    }

    public IReadOnlyList<(string Caminho, string Corpo)> Recebidos
    {
        get { lock (_recebidos) return _recebidos.ToList(); }
    }

    private async Task AtenderAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext contexto;
            try { contexto = await _listener.GetContextAsync(); }
            catch (Exception) { return; }

            using (var leitor = new StreamReader(contexto.Request.InputStream, Encoding.UTF8))
            {
                var corpo = await leitor.ReadToEndAsync();
                lock (_recebidos) _recebidos.Add((contexto.Request.Url!.AbsolutePath, corpo));
                Console.WriteLine($"{contexto.Request.HttpMethod} {contexto.Request.Url.AbsolutePath} → 403 {corpo}");
            }

            var resposta = Encoding.UTF8.GetBytes("{\"success\":false,\"message\":\"Licença recusada.\"}");
            contexto.Response.StatusCode = (int)HttpStatusCode.Forbidden;
            contexto.Response.ContentType = "application/json";
            await contexto.Response.OutputStream.WriteAsync(resposta);
            contexto.Response.Close();
        }
    }

    public void Dispose()
    {
        _listener.Stop();
        _listener.Close();
    }
}
