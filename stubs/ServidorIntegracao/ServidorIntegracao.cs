// Stand-in for the integration server that Smart.Api sends approved budgets to: the budget sync
// (OrcamentoController's sincronizar route) posts the budget as JSON to
// ini WEB/PXCON_URL + WEB/PXCON_ORP with Basic authentication (WEB/PXUSR, WEB/PXPWD) and only reads
// the status code. This server checks the credentials (401 otherwise), reads the budget (400 when it
// has no code or no items), keeps the last one received for each budget code and prints each request.
// It also takes the dental chart results that the odontogram sync posts to the fixed path
// CaminhoOdontologia, keeping the last one received for each treatment (idTratamento).
using System.Net;
using System.Text;
using System.Text.Json;

namespace Smart.ServidorIntegracao;

public sealed class ServidorIntegracao : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly string _autorizacao;
    private readonly string _caminhoOrcamento;
    private readonly Dictionary<string, JsonElement> _orcamentos = new();
    private readonly Dictionary<int, JsonElement> _tratamentos = new();

    /// <summary>The dental results endpoint, fixed in VelvibexConnectService.EnviaOdontologiaSigopAsync.</summary>
    public const string CaminhoOdontologia = "/api/v1/smart/resultado/pep/odontograma";

    public string Endereco { get; }

    /// <param name="caminhoOrcamento">The budget endpoint, as set in WEB/PXCON_ORP.</param>
    public ServidorIntegracao(string usuario, string senha, string caminhoOrcamento, int porta)
    {
        _autorizacao = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(usuario + ":" + senha));
        _caminhoOrcamento = caminhoOrcamento;
        Endereco = $"http://127.0.0.1:{porta}";
        _listener.Prefixes.Add(Endereco + "/");
        _listener.Start();
        _ = Task.Run(AtenderAsync);
    }

    /// <summary>The budgets received, by orcamentoCodigo.</summary>
    public IReadOnlyDictionary<string, JsonElement> Orcamentos
    {
        get { lock (_orcamentos) return new Dictionary<string, JsonElement>(_orcamentos); }
    }

    /// <summary>The dental chart results received, by idTratamento.</summary>
    public IReadOnlyDictionary<int, JsonElement> Tratamentos
    {
        get { lock (_tratamentos) return new Dictionary<int, JsonElement>(_tratamentos); }
    }

    private async Task AtenderAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext contexto;
            try { contexto = await _listener.GetContextAsync(); }
            catch (Exception) { return; }

            var (status, mensagem) = await ReceberAsync(contexto.Request);
            Console.WriteLine($"{contexto.Request.HttpMethod} {contexto.Request.Url!.AbsolutePath} → {(int)status} {mensagem}");
            var resposta = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { mensagem }));
            contexto.Response.StatusCode = (int)status;
            contexto.Response.ContentType = "application/json";
            await contexto.Response.OutputStream.WriteAsync(resposta);
            contexto.Response.Close();
        }
    }

    private async Task<(HttpStatusCode, string)> ReceberAsync(HttpListenerRequest pedido)
    {
        var odontologia = pedido.Url!.AbsolutePath == CaminhoOdontologia;
        if (pedido.HttpMethod != "POST" || (pedido.Url.AbsolutePath != _caminhoOrcamento && !odontologia))
            return (HttpStatusCode.NotFound, "Endpoint não encontrado.");
        if (pedido.Headers["Authorization"] != _autorizacao)
            return (HttpStatusCode.Unauthorized, "Usuário ou senha inválidos.");

        using var leitor = new StreamReader(pedido.InputStream, Encoding.UTF8);
        JsonElement orcamento;
        try { orcamento = JsonDocument.Parse(await leitor.ReadToEndAsync()).RootElement.Clone(); }
        catch (JsonException) { return (HttpStatusCode.BadRequest, "Corpo inválido."); }

        if (odontologia)
        {
            if (!orcamento.TryGetProperty("idTratamento", out var id) || id.ValueKind != JsonValueKind.Number)
                return (HttpStatusCode.BadRequest, "Tratamento sem código.");
            lock (_tratamentos) _tratamentos[id.GetInt32()] = orcamento;
            return (HttpStatusCode.OK, "Tratamento " + id.GetInt32() + " recebido.");
        }

        var codigo = orcamento.TryGetProperty("orcamentoCodigo", out var c) && c.ValueKind == JsonValueKind.String ? c.GetString() : null;
        if (string.IsNullOrWhiteSpace(codigo))
            return (HttpStatusCode.BadRequest, "Orçamento sem código.");
        if (!orcamento.TryGetProperty("itens", out var itens) || itens.ValueKind != JsonValueKind.Array || itens.GetArrayLength() == 0)
            return (HttpStatusCode.BadRequest, "Orçamento sem itens.");

        lock (_orcamentos) _orcamentos[codigo] = orcamento;
        return (HttpStatusCode.OK, "Orçamento " + codigo + " recebido.");
    }

    public void Dispose()
    {
        _listener.Stop();
        _listener.Close();
    }
}
