// Stand-in for the cloud-certificate SOAP service (OCUP/CERT_WS) as far as
// CertificadoDigitalService's token check calls it: ExecuteTokenCmd (TOKEN_STATUS) answers whether
// the user's token was released, and SimpleSignature releases it when the OTP matches the one the
// stand-in was given for that CPF (StatusCode 100), else refuses it as a wrong password (223).
// Any other operation is answered 501. Each request is printed with its answer.
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace Smart.CertificadoNuvem;

public sealed class ServidorCertificadoNuvem : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly Dictionary<string, string> _otpPorCpf;
    private readonly HashSet<string> _tokensLiberados = new();

    public string Endereco { get; }

    public ServidorCertificadoNuvem(int porta, Dictionary<string, string> otpPorCpf)
    {
        _otpPorCpf = otpPorCpf;
        Endereco = $"http://127.0.0.1:{porta}/";
        _listener.Prefixes.Add(Endereco);
        _listener.Start();
        _ = Task.Run(AtenderAsync);
    }

    private async Task AtenderAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext contexto;
            try { contexto = await _listener.GetContextAsync(); }
            catch (Exception) { return; }

            string corpo;
            using (var leitor = new StreamReader(contexto.Request.InputStream, Encoding.UTF8))
                corpo = await leitor.ReadToEndAsync();

            var (status, resposta) = Responder(corpo);
            Console.WriteLine($"{contexto.Request.HttpMethod} {contexto.Request.Url!.AbsolutePath} → {status} {resposta}");
            var bytes = Encoding.UTF8.GetBytes(resposta);
            contexto.Response.StatusCode = status;
            contexto.Response.ContentType = "text/xml; charset=utf-8";
            await contexto.Response.OutputStream.WriteAsync(bytes);
            contexto.Response.Close();
        }
    }

    private (int, string) Responder(string corpo)
    {
        XDocument pedido = XDocument.Parse(corpo);
        string cpf = pedido.Descendants("User").FirstOrDefault()?.Attribute("Identifier")?.Value?.Trim() ?? "";

        if (pedido.Descendants("TokenCmdReq").Any())
        {
            bool liberado;
            lock (_tokensLiberados) liberado = _tokensLiberados.Contains(cpf);
            return (200, Envelope($"<TokenCmdResp><Value>status={(liberado ? "valid" : "invalid")}</Value></TokenCmdResp>"));
        }

        if (pedido.Descendants("SimpleSignatureReqType").Any())
        {
            string impressao = pedido.Descendants("Fingerprint").FirstOrDefault()?.Value ?? "";
            string otp = impressao.Split(';').Select(p => p.Split('=', 2)).Where(p => p.Length == 2 && p[0] == "OtpValue").Select(p => p[1]).FirstOrDefault() ?? "";

            if (_otpPorCpf.TryGetValue(cpf, out var esperado) && otp == esperado)
            {
                lock (_tokensLiberados) _tokensLiberados.Add(cpf);
                return (200, Envelope("<SimpleSignatureRespType><Status><StatusCode>100</StatusCode><StatusMessage>REQUEST_OK</StatusMessage></Status></SimpleSignatureRespType>"));
            }
            return (200, Envelope("<SimpleSignatureRespType><Status><StatusCode>223</StatusCode><StatusMessage>WRONG_PASSWORD</StatusMessage></Status></SimpleSignatureRespType>"));
        }

        return (501, Envelope("<Fault>operação não atendida pelo stand-in</Fault>"));
    }

    private static string Envelope(string corpo) =>
        "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\"><soapenv:Body>" + corpo + "</soapenv:Body></soapenv:Envelope>";

    public void Dispose()
    {
        _listener.Stop();
        _listener.Close();
    }
}
