using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Smart.Application.DTO.Laboratorio;
using Smart.Application.DTO.SmartLabApoio;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities.Api;
using Smart.Infrastructure.Persistence.Context;
using SmartLabApoio.Api.Controllers;

namespace BackEnd.Tests;

/// <summary>SmartLabApoio (004) through its real Program (its entry assembly is found from a controller type).</summary>
public sealed class LabApoioFactory : WebApplicationFactory<HealthCheckController>
{
    private readonly string _banco;

    public LabApoioFactory()
    {
        _banco = BancoDeTeste.Preparar();
        _ = Services;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        File.Delete(_banco);
    }
}

[Collection("Programas")]
public class LabApoioTests : IClassFixture<LabApoioFactory>
{
    private const string Crm = "52-771234";
    private readonly LabApoioFactory _factory;

    public LabApoioTests(LabApoioFactory factory)
    {
        _factory = factory;
    }

    [Fact]
    public async Task HealthCheck_RespondeSemToken()
    {
        var resposta = await _factory.CreateClient().GetAsync("/api/HealthCheck");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        Assert.Equal("Ok", json.RootElement.GetProperty("status").GetString());
    }

    [Fact]
    public async Task Login_ComParceiroDoSeed_DevolveTokenDoUsuario()
    {
        var (login, senha) = ParceiroDoSeed();

        var resposta = await _factory.CreateClient().PostAsJsonAsync("/api/Auth/login", new AuthRequestDto { Usuario = login, Senha = senha });

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        var corpo = await resposta.Content.ReadFromJsonAsync<DTOAuthResponse>();
        var jwt = new JwtSecurityTokenHandler().ReadJwtToken(corpo.Token);
        Assert.Equal(login, jwt.Claims.Single(c => c.Type == "Usuario").Value);
    }

    [Theory]
    [InlineData("senha-errada", HttpStatusCode.Unauthorized, "LOGIN009")]
    [InlineData(" ", HttpStatusCode.BadRequest, "REQ001")]
    public async Task Login_SemASenhaDoParceiro_RecusaComOCodigo(string senha, HttpStatusCode status, string codigo)
    {
        var (login, _) = ParceiroDoSeed();

        var resposta = await _factory.CreateClient().PostAsJsonAsync("/api/Auth/login", new AuthRequestDto { Usuario = login, Senha = senha });

        Assert.Equal(status, resposta.StatusCode);
        Assert.Equal(codigo, (await resposta.Content.ReadFromJsonAsync<DTOAuthResponse>()).CodigoErro);
    }

    [Fact]
    public async Task ImportarRequisicao_SemToken_Responde401()
    {
        var resposta = await _factory.CreateClient().PostAsJsonAsync("/LabApoio/importar-requisicao", new { });

        Assert.Equal(HttpStatusCode.Unauthorized, resposta.StatusCode);
    }

    [Fact]
    public async Task ImportarRequisicao_ComDoisExames_CriaPacienteMedicoOsERegistros()
    {
        var dados = await DadosDoSeedAsync();

        var resposta = await (await ClienteAsync()).PostAsync("/LabApoio/importar-requisicao", Requisicao(dados, "880101", "PACIENTE IMPORTADO UM"));

        var corpo = await resposta.Content.ReadAsStringAsync();
        Assert.True(resposta.StatusCode == HttpStatusCode.OK, corpo);
        var retorno = JsonSerializer.Deserialize<DTORootRet>(corpo);
        Assert.Equal(dados.Exames, retorno.Respostas.Solicitacao.Single().Exame.Select(e => e.Codigo));

        var serie = short.Parse(dados.Entidade);
        Banco(db =>
        {
            var os = db.Osms.AsNoTracking().Single(o => o.OsmSerie == serie && o.OsmNum == 880101);
            Assert.Equal("PACIENTE IMPORTADO UM", db.Pacs.AsNoTracking().Single(p => p.PacReg == os.OsmPac).PacNome.Trim());
            Assert.Equal(771234, db.Psvs.AsNoTracking().Single(p => p.PsvCod == os.OsmMreq).PsvCrm);
            Assert.Equal(dados.Exames.OrderBy(c => c), db.Smms.AsNoTracking().Where(s => s.SmmOsmSerie == serie && s.SmmOsm == 880101).Select(s => s.SmmCod.Trim()).OrderBy(c => c));
            Assert.Equal(dados.Exames.OrderBy(c => c), db.Rcls.AsNoTracking().Where(r => r.RclOsmSerie == serie && r.RclOsm == 880101).Select(r => r.RclCod.Trim()).OrderBy(c => c));
            return 0;
        });
    }

    /// <summary>
    /// Before its results are released the order is refused with the service's message (BaseRet);
    /// once the records are released (RclStat "L", as the lab does) the answer carries what the
    /// database holds for the order.
    /// </summary>
    [Fact]
    public async Task Resultado_DaRequisicaoImportada_RespondeOQueOBancoGuarda()
    {
        var dados = await DadosDoSeedAsync();
        var cliente = await ClienteAsync();
        var importacao = await cliente.PostAsync("/LabApoio/importar-requisicao", Requisicao(dados, "880202", "PACIENTE IMPORTADO DOIS"));
        Assert.True(importacao.StatusCode == HttpStatusCode.OK, await importacao.Content.ReadAsStringAsync());
        var pedido = new { codigo_lis = "880202", codigo_entidade = dados.Entidade };

        var antes = await cliente.PostAsJsonAsync("/Resultado", pedido);

        Assert.Equal(HttpStatusCode.BadRequest, antes.StatusCode);
        Assert.Contains("liberada", (await antes.Content.ReadFromJsonAsync<BaseRet<string>>()).Mensagem);

        var serie = short.Parse(dados.Entidade);
        Banco(db =>
        {
            foreach (var rcl in db.Rcls.Where(r => r.RclOsmSerie == serie && r.RclOsm == 880202))
            {
                rcl.RclStat = "L";
                rcl.RclDthrLib = DateTime.Now;
            }
            return db.SaveChanges();
        });

        var depois = await cliente.PostAsJsonAsync("/Resultado", pedido);

        var corpo = await depois.Content.ReadAsStringAsync();
        Assert.True(depois.StatusCode == HttpStatusCode.OK, corpo);
        var resultado = JsonSerializer.Deserialize<DTOResultadoResponse>(corpo);
        Assert.Equal($"{serie}.880202", resultado.OrdemDeServico);
        var solicitacao = resultado.Solicitacoes.Single();
        Banco(db =>
        {
            var os = db.Osms.AsNoTracking().Single(o => o.OsmSerie == serie && o.OsmNum == 880202);
            Assert.Equal(os.OsmPac.ToString(), solicitacao.Paciente);
            Assert.Equal(db.Pacs.AsNoTracking().Single(p => p.PacReg == os.OsmPac).PacNome.Trim(), solicitacao.NomePaciente.Trim());
            Assert.Equal(
                db.Rcls.AsNoTracking().Where(r => r.RclOsmSerie == serie && r.RclOsm == 880202).Select(r => r.RclCod.Trim()).OrderBy(c => c).ToList(),
                solicitacao.Exames.Select(e => e.Codigo.Trim()).OrderBy(c => c).ToList());
            Assert.All(solicitacao.Exames, e => Assert.Equal("L", e.Status));
            return 0;
        });
    }

    private sealed record DadosSeed(string Entidade, List<string> Exames, string Material);

    /// <summary>
    /// Picks from the seed, through the program's own repository, a numeric sector that has a
    /// partner agreement and two active services of type "S".
    /// </summary>
    private async Task<DadosSeed> DadosDoSeedAsync()
    {
        using var scope = _factory.Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<SmartDbContext>();
        var repositorio = scope.ServiceProvider.GetRequiredService<ILabApoioRepository>();

        string entidade = null;
        foreach (var codigo in db.Strs.AsNoTracking().Select(s => s.StrCod.Trim()).ToList())
        {
            if (short.TryParse(codigo, out _) && await repositorio.ObterConvenioPorStrAsync(codigo) != null)
            {
                entidade = codigo;
                break;
            }
        }
        Assert.True(entidade != null, "o seed precisa de um setor de código numérico ligado a um convênio");

        var exames = new List<string>();
        foreach (var codigo in db.Smks.AsNoTracking().Where(s => s.SmkTipo == "S").Select(s => s.SmkCod.Trim()).ToList())
        {
            if (exames.Count < 2 && await repositorio.BuscarServicosAtivosAsync("S", codigo) != null)
                exames.Add(codigo);
        }
        Assert.True(exames.Count == 2, "o seed precisa de dois serviços ativos do tipo S");

        return new DadosSeed(entidade, exames, db.Amos.AsNoTracking().Select(a => a.AmoCod.Trim()).FirstOrDefault());
    }

    private static StringContent Requisicao(DadosSeed dados, string codigoLis, string nomePaciente)
    {
        var solicitacoes = dados.Exames.Select((exame, i) => new Dictionary<string, object>
        {
            ["codigo_lis"] = codigoLis,
            ["codigo_paciente"] = "44" + codigoLis,
            ["crm"] = Crm,
            ["data"] = "2025-01-10 10:00:00",
            ["amostra"] = new Dictionary<string, object>
            {
                ["material"] = dados.Material,
                ["identificacao"] = $"{codigoLis}-{i + 1}",
                ["exame"] = new Dictionary<string, object>
                {
                    ["codigo"] = exame,
                    ["num_item"] = (i + 1).ToString(),
                    ["data_coleta"] = "2025-01-10 09:30:00"
                }
            }
        }).ToList();

        var requisicao = new Dictionary<string, object>
        {
            ["entidade"] = new Dictionary<string, object>
            {
                ["codigo"] = dados.Entidade,
                ["pacientes"] = new { paciente = new Dictionary<string, object> { ["codigo_lis"] = "44" + codigoLis, ["nome"] = nomePaciente, ["sexo"] = "F", ["data_nasc"] = "1985-03-15" } },
                ["medicos"] = new { medico = new { crm = Crm, nome = "MEDICA REQUISITANTE TESTE" } },
                ["solicitacao"] = solicitacoes
            }
        };

        return new StringContent(JsonSerializer.Serialize(requisicao), System.Text.Encoding.UTF8, "application/json");
    }

    private (string Login, string Senha) ParceiroDoSeed() =>
        Banco(db => db.Usi.AsNoTracking().Where(u => u.UsiSenha != null).Select(u => new { u.UsiLogin, u.UsiSenha }).AsEnumerable()
            .Select(u => (u.UsiLogin.Trim(), u.UsiSenha.Trim())).First());

    private async Task<HttpClient> ClienteAsync()
    {
        var (login, senha) = ParceiroDoSeed();
        var cliente = _factory.CreateClient();
        var login_ = await cliente.PostAsJsonAsync("/api/Auth/login", new AuthRequestDto { Usuario = login, Senha = senha });
        var token = (await login_.Content.ReadFromJsonAsync<DTOAuthResponse>()).Token;
        cliente.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        return cliente;
    }

    private T Banco<T>(Func<SmartDbContext, T> consulta)
    {
        using var scope = _factory.Services.CreateScope();
        return consulta(scope.ServiceProvider.GetRequiredService<SmartDbContext>());
    }
}
