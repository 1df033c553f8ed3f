using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using Smart.Api.Controllers;
using Smart.BancoSqlite;
using Smart.Infrastructure.Persistence.Context;
using Smart.Token;
using Smart.Util;

namespace BackEnd.Tests;

/// <summary>
/// Points the programs at a new seeded SQLite stand-in (stubs/BancoSqlite). The settings name
/// environment variables (Smart.Api's and SmartLabApoio's appsettings.json), so the values are set there, in plain text
/// (UtilFormatarDados.Decrypt passes plain text through).
/// </summary>
internal static class BancoDeTeste
{
    /// <summary>
    /// This value is both the environment in tokens and SMART_TIPO_AMBIENTE.
    /// </summary>
    public const string Ambiente = "TESTE";
    /// <summary>
    /// /Versao must answer this value.
    /// </summary>
    public const string Versao = "1.0.0-teste";

    public static string Preparar()
    {
        var arquivo = BancoSqlite.Criar(Path.Combine(Path.GetTempPath(), $"smart-teste-{Guid.NewGuid():N}.db"));

        Environment.SetEnvironmentVariable("SMART_CONEXAO", $"Data Source={arquivo}");
        Environment.SetEnvironmentVariable("SMART_TIPO_DB", "SQLITE");
        Environment.SetEnvironmentVariable("SMART_TIPO_AMBIENTE", Ambiente);
        Environment.SetEnvironmentVariable("SMART_VERSAO_ORACLE", "19");
        Environment.SetEnvironmentVariable("VERSAO", Versao);
        // The double underscore makes this key read as Jwt:Secret in configuration.
        Environment.SetEnvironmentVariable("Jwt__Secret", "chave-de-teste-dos-programas-smart-0123456789");
        return arquivo;
    }
}

/// <summary>What the tests that start a server or a program look up on this machine.</summary>
internal static class Maquina
{
    /// <summary>A port on 127.0.0.1 that nothing listens on now.</summary>
    public static int PortaLivre()
    {
        // Port 0 lets the system pick a free port. The listener is stopped so the caller can bind
        // it, and the port is free only as of this check.
        var escuta = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        escuta.Start();
        int porta = ((IPEndPoint)escuta.LocalEndpoint).Port;
        escuta.Stop();
        return porta;
    }

    /// <summary>The repository's root (the folder of BackEnd.sln), found upwards from the tests' output.</summary>
    public static string Raiz()
    {
        var raiz = new DirectoryInfo(AppContext.BaseDirectory);
        // If no ancestor holds BackEnd.sln, Parent becomes null at the root and the next check
        // throws.
        while (!File.Exists(Path.Combine(raiz.FullName, "BackEnd.sln")))
            raiz = raiz.Parent;
        return raiz.FullName;
    }
}

/// <summary>The programs read process-wide settings at start, so their tests never run side by side.</summary>
[CollectionDefinition("Programas", DisableParallelization = true)]
public sealed class ProgramasCollection { }

/// <summary>
/// A program on its own seeded SQLite stand-in (its entry assembly is found from a controller
/// type: the stubs' tools have a Program too).
/// </summary>
public abstract class ProgramaFactory<TControlador> : WebApplicationFactory<TControlador> where TControlador : class
{
    private readonly string _banco;

    protected ProgramaFactory()
    {
        _banco = BancoDeTeste.Preparar();
        // Reading Services starts the host now, while the environment variables just set by
        // Preparar still hold this factory's values; another factory's Preparar would overwrite
        // these process-wide values.
        _ = Services;
    }

    /// <summary>Runs the query on the program's own SmartDbContext, in a scope of its own.</summary>
    public T Banco<T>(Func<SmartDbContext, T> consulta)
    {
        using var scope = Services.CreateScope();
        return consulta(scope.ServiceProvider.GetRequiredService<SmartDbContext>());
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        // The file is deleted only after the host is disposed, so the program's context no longer
        // holds it.
        File.Delete(_banco);
    }
}

/// <summary>Smart.Api through its real Program.</summary>
public sealed class SmartApiFactory : ProgramaFactory<VersaoController>
{
    /// <summary>A client with the sign-in stand-in's token of the user in the sector.</summary>
    public HttpClient Cliente(string usuario, string setor)
    {
        var token = TokenSmart.Gerar(Services.GetRequiredService<IConfiguration>(), BancoDeTeste.Ambiente, usuario, setor);
        var cliente = CreateClient();
        cliente.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        return cliente;
    }
}

[Collection("Programas")]
public class ApiTests : IClassFixture<SmartApiFactory>
{
    private readonly SmartApiFactory _factory;

    public ApiTests(SmartApiFactory factory)
    {
        _factory = factory;
    }

    /// <summary>
    /// Each non-abstract ControllerBase type of Smart.Api becomes one case, passed by name.
    /// </summary>
    public static IEnumerable<object[]> Controllers =>
        typeof(VersaoController).Assembly.GetTypes()
            .Where(t => typeof(ControllerBase).IsAssignableFrom(t) && !t.IsAbstract)
            .Select(t => new object[] { t.FullName });

    [Theory]
    [MemberData(nameof(Controllers))]
    public void Controller_ResolveDoContainer(string controller)
    {
        using var scope = _factory.Services.CreateScope();
        var tipo = typeof(VersaoController).Assembly.GetType(controller);

        // CreateInstance throws if a constructor dependency is not registered. The scope lets
        // scoped services resolve.
        Assert.NotNull(ActivatorUtilities.CreateInstance(scope.ServiceProvider, tipo));
    }

    [Fact]
    public async Task Versao_RespondeSemToken()
    {
        var resposta = await _factory.CreateClient().GetAsync("/Versao");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        Assert.Equal(BancoDeTeste.Versao, json.RootElement.GetProperty("versao").GetString());
    }

    [Fact]
    public async Task Convenio_ComToken_RespondeAsLinhasDoBanco()
    {
        // Codes are trimmed on both sides and sorted, so only the set of codes is compared, not
        // order or padding.
        var esperados = Banco(db => db.Cnvs.AsNoTracking().Where(c => c.CnvCod != null).Select(c => c.CnvCod.Trim()).ToList());
        Assert.NotEmpty(esperados);

        var resposta = await Cliente().GetAsync("/Convenio");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        Assert.Equal(esperados.OrderBy(c => c), await CodigosDeConvenio(resposta));
    }

    [Fact]
    public async Task ParametroQCifrado_FiltraComoAQueryString()
    {
        var codigo = Banco(db => db.Cnvs.AsNoTracking().Where(c => c.CnvCod != null).Select(c => c.CnvCod.Trim()).First());
        // This is base64url without padding, so the value needs no escaping in the query string. A
        // 10-byte JSON gives 16 base64 characters ending in "==", and 14 remain.
        var q = Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { cnvCod = codigo })))
            .TrimEnd('=').Replace('+', '-').Replace('/', '_');

        var resposta = await Cliente().GetAsync($"/Convenio?q={q}");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        // The filter must leave exactly the rows with that code.
        Assert.Equal(new[] { codigo }, await CodigosDeConvenio(resposta));
    }

    [Theory]
    [InlineData("sem-token", "Dados inválidos na comunicação[4].")]
    [InlineData("assinado-com-outra-chave", "Dados inválidos na comunicação[4].")]
    [InlineData("sem-claim-dados", "Dados inválidos na comunicação[4].")]
    [InlineData("usuario-fora-da-tabela-usr", "Acesso bloqueado.")]
    public async Task ChamadaSemAcessoValido_Responde401(string caso, string mensagem)
    {
        var configuracao = _factory.Services.GetRequiredService<IConfiguration>();
        string token = caso switch
        {
            "sem-token" => null,
            "assinado-com-outra-chave" => TokenSmart.Gerar(
                new ConfigurationBuilder().AddConfiguration(configuracao)
                    .AddInMemoryCollection(new Dictionary<string, string> { ["Jwt:Secret"] = "outra-chave-que-a-api-nao-conhece-0123456789" }).Build(),
                BancoDeTeste.Ambiente, UsuarioDoSeed(), UnidadeDoSeed()),
            "sem-claim-dados" => new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(
                configuracao["Jwt:Issuer"], configuracao["Jwt:Audience"], new[] { new Claim("usr", UsuarioDoSeed()) },
                DateTime.UtcNow, DateTime.UtcNow.AddHours(1),
                new SigningCredentials(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(configuracao["Jwt:Secret"])), SecurityAlgorithms.HmacSha256))),
            _ => TokenSmart.Gerar(configuracao, BancoDeTeste.Ambiente, "NINGUEM_" + Guid.NewGuid().ToString("N")[..8], UnidadeDoSeed())
        };
        var cliente = _factory.CreateClient();
        if (token != null)
            cliente.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

        var resposta = await cliente.GetAsync("/Convenio");

        Assert.Equal(HttpStatusCode.Unauthorized, resposta.StatusCode);
        // StartsWith lets the body carry more after the message.
        Assert.StartsWith(mensagem, await resposta.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task HorarioUnidade_RespondeAHoraUtcDeslocadaPeloFusoDoSetor()
    {
        var resposta = await Cliente().GetAsync("/Util/horarioUnidade");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        var hora = JsonSerializer.Deserialize<DateTime>(await resposta.Content.ReadAsStringAsync());
        var deslocamento = hora - DateTime.UtcNow;
        // UTC offsets lie between -12 and +14 hours.
        Assert.InRange(Math.Abs(deslocamento.TotalHours), 0, 14);
        // The offset must be whole hours within 2 minutes of request time. For -3h00m30s,
        // TotalMinutes is -180.5, the rounded hours give -180, and the gap of 0.5 passes.
        Assert.InRange(Math.Abs(deslocamento.TotalMinutes - Math.Round(deslocamento.TotalHours) * 60), 0, 2);
    }

    /// <summary>
    /// ExceptionHandlingMiddleware: a known warning keeps its own status (490) and message; any
    /// other error answers 491 with the generic notice.
    /// </summary>
    [Theory]
    [InlineData("POST", "/Os", "{\"osmStr\":\"ZZZ\"}", 490, "aviso", "Setor solicitante não encontrado")]
    [InlineData("GET", "/Convenio/convenio-unidade?strCod=ZZZ", null, 490, "aviso", "Setor informado não encontrado")]
    public async Task ErroNaChamada_RespondeComOCodigoDoTipoDeErro(string metodo, string url, string corpo, int status, string campo, string inicio)
    {
        var cliente = Cliente();
        // The logged-in sector is sent encrypted, and "ZZZ" must not exist in the seed, so that
        // the "not found" warnings fire.
        cliente.DefaultRequestHeaders.Add("setorLogado", UtilFormatarDados.Encrypt("ZZZ"));
        var pedido = new HttpRequestMessage(new HttpMethod(metodo), url);
        if (corpo != null)
            pedido.Content = new StringContent(corpo, Encoding.UTF8, "application/json");

        var resposta = await cliente.SendAsync(pedido);

        Assert.Equal(status, (int)resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        Assert.StartsWith(inicio, json.RootElement.GetProperty(campo).GetString());
    }

    /// <summary>
    /// ExceptionHandlingMiddleware stores an unexpected error in ERR; a token that carries the
    /// user's password (usr_senha, as the sign-in issues it) leaves it unrecoverable there.
    /// </summary>
    [Fact]
    public async Task ErroInesperado_RegistroNaoGuardaASenhaDoUsuario()
    {
        var configuracao = _factory.Services.GetRequiredService<IConfiguration>();
        string senha = Banco(db => db.Usrs.AsNoTracking().Select(u => u.UsrSenha).First());
        var dados = new Dictionary<string, string> { ["environment"] = BancoDeTeste.Ambiente, ["usr"] = UsuarioDoSeed(), ["unidade"] = UnidadeDoSeed(), ["usr_senha"] = senha };
        var chave = new SigningCredentials(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(configuracao["Jwt:Secret"])), SecurityAlgorithms.HmacSha256);
        var token = new JwtSecurityToken(configuracao["Jwt:Issuer"], configuracao["Jwt:Audience"],
            new[] { new Claim("dados", UtilFormatarDados.Encrypt(JsonSerializer.Serialize(dados))) }, null, DateTime.UtcNow.AddHours(1), chave);
        var cliente = _factory.CreateClient();
        cliente.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", new JwtSecurityTokenHandler().WriteToken(token));

        Assert.Equal(491, (int)(await cliente.GetAsync("/Dente/faces?denteCod=11")).StatusCode);

        // The newest ERR row by ErrSeq is taken as the one this call wrote. GetProperty throws if
        // smartInfo or Senha is absent, so Senha must be present and differ from the password.
        using var registro = JsonDocument.Parse(Banco(db => db.Errs.AsNoTracking().OrderByDescending(e => e.ErrSeq).First().ErrMsgLonga));
        Assert.NotEqual(senha, UtilFormatarDados.Decrypt(registro.RootElement.GetProperty("smartInfo").GetProperty("Senha").GetString()));
    }

    private HttpClient Cliente() => _factory.Cliente(UsuarioDoSeed(), UnidadeDoSeed());

    /// <summary>
    /// Each call queries the database again.
    /// </summary>
    private string UsuarioDoSeed() => Banco(db => db.Usrs.AsNoTracking().Select(u => u.UsrLogin.Trim()).First());

    private string UnidadeDoSeed() => Banco(db => db.Strs.AsNoTracking().Select(s => s.StrCod.Trim()).First());

    private T Banco<T>(Func<SmartDbContext, T> consulta) => _factory.Banco(consulta);

    private static async Task<List<string>> CodigosDeConvenio(HttpResponseMessage resposta)
    {
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        return json.RootElement.EnumerateArray().Select(c => c.GetProperty("cnvCod").GetString().Trim()).OrderBy(c => c).ToList();
    }
}
