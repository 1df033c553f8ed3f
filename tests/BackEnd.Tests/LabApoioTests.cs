/*
 * Integration tests that drive the SmartLabApoio program over HTTP and then read its database
 * directly to check what each call stored or returned. Each test signs in as a partner user taken
 * from the seed, gets a bearer token and posts requisitions to the import endpoint or asks for
 * results. Between calls, tests edit the result records through the shared context so that later
 * result queries find released values. Every test builds its input from seed data found at run
 * time, so it depends on the seed holding a numeric sector with an agreement and two active type
 * "S" services.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Smart.Application.DTO.Laboratorio;
using Smart.Application.DTO.SmartLabApoio;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Domain.Entities.Api;
using Smart.Infrastructure.Persistence.Context;
using SmartLabApoio.Api.Controllers;

namespace BackEnd.Tests;

/// <summary>SmartLabApoio through its real Program.</summary>
public sealed class LabApoioFactory : ProgramaFactory<HealthCheckController> { }

/// <summary>
/// The fixture is created once for the class, so every test works on the same running program and
/// database. Rows written by one test stay for the next, which is why each test uses its own
/// codigo_lis numbers (880101, 880202, 880404 and so on) and never reuses another test's order.
/// </summary>
[Collection("Programas")]
public class LabApoioTests : IClassFixture<LabApoioFactory>
{
    /// <summary>
    /// The tests expect the import to store only the digits after the dash, so this value ends up
    /// as PsvCrm 771234. Every request uses this same CRM, so across the class all imports share
    /// one doctor row.
    /// </summary>
    private const string Crm = "52-771234";
    /// <summary>
    /// Shared fixture that gives both HTTP clients and direct database access through Banco.
    /// </summary>
    private readonly LabApoioFactory _factory;

    public LabApoioTests(LabApoioFactory factory)
    {
        _factory = factory;
    }

    [Fact]
    public async Task HealthCheck_RespondeSemToken()
    {
        // No Authorization header is set on this client, so a 200 shows the health route is open
        // without a token.
        var resposta = await _factory.CreateClient().GetAsync("/api/HealthCheck");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        Assert.Equal("Ok", json.RootElement.GetProperty("status").GetString());
    }

    [Fact]
    public async Task Login_ComParceiroDoSeed_DevolveTokenDoUsuario()
    {
        var (login, senha) = ParceiroDoSeed();
        // The session row count is taken before login, so the later check needs exactly one new
        // row for this login and app even though earlier tests may have added their own.
        var sessoesAntes = Banco(db => db.Grw.Count(g => g.GrwUsrLogin == login && g.GrwApp == "SmartLabApoio.Api"));

        var resposta = await _factory.CreateClient().PostAsJsonAsync("/api/Auth/login", new AuthRequestDto { Usuario = login, Senha = senha });

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        var corpo = await resposta.Content.ReadFromJsonAsync<DTOAuthResponse>();
        var jwt = new JwtSecurityTokenHandler().ReadJwtToken(corpo.Token);
        // The token is decoded without validation, only to read the "Usuario" claim, and it must
        // equal the trimmed stored login.
        Assert.Equal(login, jwt.Claims.Single(c => c.Type == "Usuario").Value);
        // the sign-in keeps its session row (grw)
        Assert.Equal(sessoesAntes + 1, Banco(db => db.Grw.Count(g => g.GrwUsrLogin == login && g.GrwApp == "SmartLabApoio.Api")));
    }

    [Theory]
    [InlineData("senha-errada", HttpStatusCode.Unauthorized, "LOGIN009")]
    [InlineData(" ", HttpStatusCode.BadRequest, "REQ001")]
    public async Task Login_SemASenhaDoParceiro_RecusaComOCodigo(string senha, HttpStatusCode status, string codigo)
    {
        // Only the login comes from the seed. The password comes from the theory: a wrong one must
        // give 401 with LOGIN009, and a single space must fail as an invalid request (400, REQ001)
        // before any credential check.
        var (login, _) = ParceiroDoSeed();

        var resposta = await _factory.CreateClient().PostAsJsonAsync("/api/Auth/login", new AuthRequestDto { Usuario = login, Senha = senha });

        Assert.Equal(status, resposta.StatusCode);
        // Both refusals use the same response DTO as a successful login, with the error code in
        // CodigoErro.
        Assert.Equal(codigo, (await resposta.Content.ReadFromJsonAsync<DTOAuthResponse>()).CodigoErro);
    }

    [Fact]
    public async Task ImportarRequisicao_SemToken_Responde401()
    {
        // An empty object is enough as the body, because only the missing bearer token is under
        // test.
        var resposta = await _factory.CreateClient().PostAsJsonAsync("/LabApoio/importar-requisicao", new { });

        Assert.Equal(HttpStatusCode.Unauthorized, resposta.StatusCode);
    }

    [Fact]
    public async Task ImportarRequisicao_ComDoisExames_CriaPacienteMedicoOsERegistros()
    {
        var dados = await DadosDoSeedAsync();

        // Requisicao builds one solicitacao per seed exam, so this order carries both exams under
        // codigo_lis 880101.
        var resposta = await (await ClienteAsync()).PostAsync("/LabApoio/importar-requisicao", Requisicao(dados, "880101", "PACIENTE IMPORTADO UM"));

        var corpo = await resposta.Content.ReadAsStringAsync();
        // The response body is passed as the failure message, so a failed import shows the
        // service's own error text.
        Assert.True(resposta.StatusCode == HttpStatusCode.OK, corpo);
        var retorno = JsonSerializer.Deserialize<DTORootRet>(corpo);
        // The returned exam codes must match the sent ones in the same order as dados.Exames.
        Assert.Equal(dados.Exames, retorno.Respostas.Solicitacao.Single().Exame.Select(e => e.Codigo));

        // The order series is the entity code read as a number. DadosDoSeedAsync only picks sector
        // codes that parse as short, so this cannot fail.
        var serie = short.Parse(dados.Entidade);
        Banco(db =>
        {
            var os = db.Osms.AsNoTracking().Single(o => o.OsmSerie == serie && o.OsmNum == 880101);
            Assert.Equal("PACIENTE IMPORTADO UM", db.Pacs.AsNoTracking().Single(p => p.PacReg == os.OsmPac).PacNome.Trim());
            // The requesting doctor of the order must carry CRM 771234, the numeric part of
            // "52-771234".
            Assert.Equal(771234, db.Psvs.AsNoTracking().Single(p => p.PsvCod == os.OsmMreq).PsvCrm);
            // Both exams must appear as an Smms row and as an Rcls row of the order. Stored codes
            // are trimmed and both sides are sorted so that padding and row order do not matter.
            Assert.Equal(dados.Exames.OrderBy(c => c), db.Smms.AsNoTracking().Where(s => s.SmmOsmSerie == serie && s.SmmOsm == 880101).Select(s => s.SmmCod.Trim()).OrderBy(c => c));
            Assert.Equal(dados.Exames.OrderBy(c => c), db.Rcls.AsNoTracking().Where(r => r.RclOsmSerie == serie && r.RclOsm == 880101).Select(r => r.RclCod.Trim()).OrderBy(c => c));
            // Banco needs a return value, so lambdas that only assert return 0.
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

        // The records are still unreleased right after import, so this call must be refused with a
        // message that contains "liberada".
        var antes = await cliente.PostAsJsonAsync("/Resultado", pedido);

        Assert.Equal(HttpStatusCode.BadRequest, antes.StatusCode);
        Assert.Contains("liberada", (await antes.Content.ReadFromJsonAsync<BaseRet<string>>()).Mensagem);

        var serie = short.Parse(dados.Entidade);
        Banco(db =>
        {
            // These entities are tracked, with no AsNoTracking, so setting status "L" and a
            // release time here is saved by the SaveChanges below.
            foreach (var rcl in db.Rcls.Where(r => r.RclOsmSerie == serie && r.RclOsm == 880202))
            {
                rcl.RclStat = "L";
                rcl.RclDthrLib = DateTime.Now;
            }
            // The change count is returned only to satisfy Banco's generic return type.
            return db.SaveChanges();
        });

        var depois = await cliente.PostAsJsonAsync("/Resultado", pedido);

        var corpo = await depois.Content.ReadAsStringAsync();
        Assert.True(depois.StatusCode == HttpStatusCode.OK, corpo);
        var resultado = JsonSerializer.Deserialize<DTOResultadoResponse>(corpo);
        // The order id comes back as series and number joined by a dot, for example "1.880202"
        // when the entity is "1".
        Assert.Equal($"{serie}.880202", resultado.OrdemDeServico);
        var solicitacao = resultado.Solicitacoes.Single();
        Banco(db =>
        {
            var os = db.Osms.AsNoTracking().Single(o => o.OsmSerie == serie && o.OsmNum == 880202);
            // The patient field holds the patient's register number as text, the OsmPac value of
            // the order.
            Assert.Equal(os.OsmPac.ToString(), solicitacao.Paciente);
            Assert.Equal(db.Pacs.AsNoTracking().Single(p => p.PacReg == os.OsmPac).PacNome.Trim(), solicitacao.NomePaciente.Trim());
            Assert.Equal(
                db.Rcls.AsNoTracking().Where(r => r.RclOsmSerie == serie && r.RclOsm == 880202).Select(r => r.RclCod.Trim()).OrderBy(c => c).ToList(),
                solicitacao.Exames.Select(e => e.Codigo.Trim()).OrderBy(c => c).ToList());
            // Every exam comes back with the "L" status set in the database above.
            Assert.All(solicitacao.Exames, e => Assert.Equal("L", e.Status));
            return 0;
        });
    }

    /// <summary>
    /// Each stage is refused with its own message: an entity with no agreement, a birth date in
    /// none of the accepted formats, an exam that is not an active service.
    /// </summary>
    [Theory]
    [InlineData("999", null, null, "Convênio não encontrado")]
    [InlineData(null, "15-03-1985", null, "Data inválida: 15-03-1985")]
    [InlineData(null, null, "NAOEXISTE", "Serviço inválido: NAOEXISTE")]
    public async Task ImportarRequisicao_ComDadoInvalido_RecusaComAMensagemDaEtapa(string entidade, string dataNasc, string exame, string mensagem)
    {
        var dados = await DadosDoSeedAsync();
        // Only the field under test is replaced and the others keep their seed values, so the
        // import fails at exactly one stage. An exam override sends a single solicitacao holding
        // only that code.
        dados = dados with { Entidade = entidade ?? dados.Entidade, Exames = exame == null ? dados.Exames : [exame] };

        // The accepted default is year-month-day, while "15-03-1985" puts the day first and must
        // be rejected.
        var resposta = await (await ClienteAsync()).PostAsync("/LabApoio/importar-requisicao", Requisicao(dados, "880404", "PACIENTE RECUSADO", dataNasc: dataNasc ?? "1985-03-15"));

        Assert.Equal(HttpStatusCode.BadRequest, resposta.StatusCode);
        Assert.Contains(mensagem, (await resposta.Content.ReadFromJsonAsync<BaseRet<string>>()).Mensagem);
        // No order numbered 880404 may exist in any series, so a refused import must leave nothing
        // saved.
        Assert.False(Banco(db => db.Osms.Any(o => o.OsmNum == 880404)));
    }

    /// <summary>
    /// A second order for the same partner patient (its code's npp row) and the same CRM
    /// updates that patient and reuses that doctor instead of registering them again.
    /// </summary>
    [Fact]
    public async Task ImportarRequisicao_MesmoPacienteEMedico_ReaproveitaOsCadastros()
    {
        var dados = await DadosDoSeedAsync();
        var cliente = await ClienteAsync();

        // Both posts use patient code "1880500" and the same CRM but different collection dates
        // and codigo_lis, so the second import must find what the first one created.
        foreach (var (codigoLis, coleta) in new[] { ("880501", "2025-01-10 09:30:00"), ("880502", "2025-02-10 09:30:00") })
        {
            var resposta = await cliente.PostAsync("/LabApoio/importar-requisicao", Requisicao(dados, codigoLis, "PACIENTE REPETIDO", codigoPaciente: "1880500", dataColeta: coleta));
            Assert.True(resposta.StatusCode == HttpStatusCode.OK, await resposta.Content.ReadAsStringAsync());
        }

        var serie = short.Parse(dados.Entidade);
        Banco(db =>
        {
            var ordens = db.Osms.AsNoTracking().Where(o => o.OsmSerie == serie && (o.OsmNum == 880501 || o.OsmNum == 880502)).ToList();
            Assert.Equal(2, ordens.Count);
            Assert.Single(ordens.Select(o => o.OsmPac).Distinct());
            Assert.Single(ordens.Select(o => o.OsmMreq).Distinct());
            // The patient code is stored whole as an npp row, in both its numeric and text fields.
            Assert.Single(db.Npp.AsNoTracking().Where(n => n.NppPront == 1880500 && n.NppProntAlfa == "1880500"));
            // This count covers the whole database. It holds only because every import in the
            // class sends the same CRM and each must reuse the first doctor row.
            Assert.Single(db.Psvs.AsNoTracking().Where(p => p.PsvCrm == 771234));
            return 0;
        });
    }

    [Theory]
    [InlineData("", "001", "codigo_lis é obrigatório")]
    [InlineData("880101", "", "codigo_entidade é obrigatório")]
    [InlineData("880101", "ABC", "codigo_entidade inválido")]
    [InlineData("880101", "777", "Setor inválido")]
    public async Task Resultado_PedidoInvalido_RecusaComAMensagem(string codigoLis, string entidade, string mensagem)
    {
        // Each case stops at a different check: empty codigo_lis, empty entity, non-numeric entity
        // "ABC", and numeric "777", which the tests take as a code with no sector.
        var resposta = await (await ClienteAsync()).PostAsJsonAsync("/Resultado", new { codigo_lis = codigoLis, codigo_entidade = entidade });

        Assert.Equal(HttpStatusCode.BadRequest, resposta.StatusCode);
        Assert.Equal(mensagem, (await resposta.Content.ReadFromJsonAsync<BaseRet<string>>()).Mensagem);
    }

    /// <summary>
    /// The released record's text holds the attribute's value (numbers kept times 1000); the
    /// answer gives it in the attribute's format, with the method named in the text ("@MET;")
    /// or else the attribute's own, the method's unit, and the signed report (cdg) as the PDF.
    /// </summary>
    [Theory]
    [InlineData("880601", "@#4001@1%4500@", "AUTOMATIZADO", "10^6/uL")]
    [InlineData("880602", "@#4001@1%4500@MET;0009@", "MANUAL", "milhoes/mm3")]
    [InlineData("880603", "@#4000@1%1@MET;0009@#4001@1%4500@", "AUTOMATIZADO", "10^6/uL")]
    public async Task Resultado_ComValorNoRegistro_DevolveResultadoFormatadoMetodoEPdf(string codigoLis, string texto, string metodo, string unidade)
    {
        var dados = await DadosDoSeedAsync();
        var exame = dados.Exames[0];
        var cliente = await ClienteAsync();
        var importacao = await cliente.PostAsync("/LabApoio/importar-requisicao", Requisicao(dados, codigoLis, "PACIENTE RESULTADO " + codigoLis));
        Assert.True(importacao.StatusCode == HttpStatusCode.OK, await importacao.Content.ReadAsStringAsync());

        var serie = short.Parse(dados.Entidade);
        var numero = int.Parse(codigoLis);
        Banco(db =>
        {
            // The theory runs three times against the same database, so the descriptor, attribute,
            // methods and exam link are added only on the first run. The result record and Cdgs
            // row are added on every run, keyed by that run's order number.
            if (!db.Dscs.Any(d => d.DscCod == 4001))
            {
                db.Dscs.Add(new Dsc { DscCod = 4001, DscTipo = "S", DscRot = "SERIE VERMELHA" });
                // AtrForm "0,00" sets two decimals with a comma, and AtrMetCod 7 makes
                // AUTOMATIZADO the attribute's own method.
                db.Atrs.Add(new Atr { AtrDsc = 4001, AtrNum = 1, AtrRot = "HEMACIAS", AtrTipo = "V", AtrForm = "0,00", AtrUnid = "milhoes/mm3", AtrMetCod = 7 });
                db.Mets.Add(new Met { MetDscCod = 4001, MetAtrNum = 1, MetCod = 7, MetDescr = "AUTOMATIZADO", MetStatus = "A", MetUnid = "10^6/uL" });
                // MANUAL has no unit, so when the text picks method 9 the answer falls back to the
                // attribute's unit, "milhoes/mm3".
                db.Mets.Add(new Met { MetDscCod = 4001, MetAtrNum = 1, MetCod = 9, MetDescr = "MANUAL", MetStatus = "A", MetUnid = null });
                // This Dics row ties the first exam to descriptor 4001 attribute 1, so the service
                // can find which attributes to read for that exam.
                db.Dics.Add(new Dic { DicTpsmk = "S", DicSmk = exame, DicDsc = 4001, DicN1 = 1 });
            }
            // The stored report text is used as-is, and the answer's Pdf must return exactly this
            // string.
            db.Cdgs.Add(new Cdg { CdgSerie = serie, CdgNum = numero, CdgUsrLogin = "LABAPOIO", CdgDthrReg = DateTime.Now, CdgIndCompact = "N", CdgTexto = "JVBERi0xLjQ=" });
            foreach (var rcl in db.Rcls.Where(r => r.RclOsmSerie == serie && r.RclOsm == numero))
            {
                rcl.RclStat = "L";
                rcl.RclDthrLib = DateTime.Now;
                // RclCod can carry padding, so it is trimmed before it is compared with the seed
                // code.
                if (rcl.RclCod.Trim() == exame)
                {
                    rcl.RclTxt = texto;
                    rcl.RclCdgSerie = serie;
                    rcl.RclCdgNum = numero;
                }
            }
            return db.SaveChanges();
        });

        var resposta = await cliente.PostAsJsonAsync("/Resultado", new { codigo_lis = codigoLis, codigo_entidade = dados.Entidade });

        var corpo = await resposta.Content.ReadAsStringAsync();
        Assert.True(resposta.StatusCode == HttpStatusCode.OK, corpo);
        // Only the first exam was given a value and a report, so the check looks only at that
        // exam's entry.
        var exameResposta = JsonSerializer.Deserialize<DTOResultadoResponse>(corpo).Solicitacoes.Single().Exames.Single(e => e.Codigo.Trim() == exame);
        var linha = Assert.Single(exameResposta.Resultados);
        // Worked through the first case: 4500 stored as value times 1000 is 4.5, formatted with
        // "0,00" as "4,50". Method 7 has unit "10^6/uL". In the third case the MET;0009 tag lies
        // in descriptor 4000's segment, so 4001 keeps method 7. The line code 4001001 pairs
        // descriptor 4001 with attribute 1.
        Assert.Equal(("HEMACIAS", "4001001", "4,50", metodo, unidade), (linha.Atributo, linha.LinhaResultado, linha.Resultado, linha.Metodo, linha.Unidade));
        // The record points to the Cdgs row through RclCdgSerie and RclCdgNum, and its text comes
        // back as the Pdf.
        Assert.Equal("JVBERi0xLjQ=", exameResposta.Pdf);
    }

    /// <summary>
    /// A returning patient whose external code starts with 2 to 9 is found again: the code is
    /// written where the search looks, an npp row of its whole number.
    /// </summary>
    [Theory]
    [InlineData("3880700", "880701", "880702")]
    [InlineData("7880710", "880711", "880712")]
    public async Task ImportarRequisicao_PacienteQueVolta_ComCodigoDe2a9_ReaproveitaOCadastro(string codigoPaciente, string primeiraLis, string segundaLis)
    {
        var dados = await DadosDoSeedAsync();
        var cliente = await ClienteAsync();

        // The same external code is sent twice with different codigo_lis and collection dates, and
        // the second import must reuse the first patient.
        foreach (var (codigoLis, coleta) in new[] { (primeiraLis, "2025-01-10 09:30:00"), (segundaLis, "2025-02-10 09:30:00") })
        {
            var resposta = await cliente.PostAsync("/LabApoio/importar-requisicao", Requisicao(dados, codigoLis, "PACIENTE QUE VOLTA " + codigoPaciente, codigoPaciente: codigoPaciente, dataColeta: coleta));
            Assert.True(resposta.StatusCode == HttpStatusCode.OK, await resposta.Content.ReadAsStringAsync());
        }

        var numeros = new[] { int.Parse(primeiraLis), int.Parse(segundaLis) };
        // Both orders must point to one patient register.
        Assert.Single(Banco(db => db.Osms.AsNoTracking().Where(o => numeros.Contains(o.OsmNum)).Select(o => o.OsmPac).Distinct().ToList()));
        // The name includes the code, so it is unique to this case, and finding exactly one Pacs
        // row shows no duplicate register was made.
        Assert.Single(Banco(db => db.Pacs.AsNoTracking().Where(p => p.PacNome == "PACIENTE QUE VOLTA " + codigoPaciente).ToList()));
    }

    /// <summary>
    /// Two partner patients of the same name whose codes differ only in the first digit are two
    /// patients: the whole code is the npp number, no digit is taken as a prefix and cut.
    /// </summary>
    [Fact]
    public async Task ImportarRequisicao_HomonimosComCodigosQueSoDiferemNoPrimeiroDigito_CriaDoisPacientes()
    {
        var dados = await DadosDoSeedAsync();
        var cliente = await ClienteAsync();

        // Same name, codes 5881100 and 6881100 that differ only in the first digit.
        foreach (var (codigoLis, codigoPaciente) in new[] { ("881101", "5881100"), ("881102", "6881100") })
        {
            var resposta = await cliente.PostAsync("/LabApoio/importar-requisicao", Requisicao(dados, codigoLis, "PACIENTE HOMONIMO", codigoPaciente: codigoPaciente));
            Assert.True(resposta.StatusCode == HttpStatusCode.OK, await resposta.Content.ReadAsStringAsync());
        }

        Assert.Equal(2, Banco(db => db.Osms.AsNoTracking().Where(o => o.OsmNum == 881101 || o.OsmNum == 881102).Select(o => o.OsmPac).Distinct().Count()));
        // Both codes must be kept whole as npp numbers, one row each.
        Assert.Equal(new[] { 5881100, 6881100 }, Banco(db => db.Npp.AsNoTracking().Where(n => n.NppPront == 5881100 || n.NppPront == 6881100).Select(n => n.NppPront).OrderBy(n => n).ToList()));
    }

    /// <summary>
    /// Two requisitions (two codigo_lis, each numbering its item 1) in one POST make two orders,
    /// each with its own exam and record.
    /// </summary>
    [Fact]
    public async Task ImportarRequisicao_DuasRequisicoes_CriaUmaOsParaCada()
    {
        var dados = await DadosDoSeedAsync();
        // The built JSON is edited as a node tree: the second solicitacao gets its own codigo_lis
        // and item number 1, which turns one two-exam order into two one-exam requisitions.
        var corpo = JsonNode.Parse(await Requisicao(dados, "880801", "PACIENTE DUAS REQUISICOES").ReadAsStringAsync());
        var segunda = corpo["entidade"]["solicitacao"][1];
        segunda["codigo_lis"] = "880802";
        segunda["amostra"]["exame"]["num_item"] = "1";

        var resposta = await (await ClienteAsync()).PostAsync("/LabApoio/importar-requisicao", new StringContent(corpo.ToJsonString(), System.Text.Encoding.UTF8, "application/json"));

        Assert.True(resposta.StatusCode == HttpStatusCode.OK, await resposta.Content.ReadAsStringAsync());
        var serie = short.Parse(dados.Entidade);
        Banco(db =>
        {
            // The first exam must land in order 880801 and the second in 880802, each with exactly
            // one Smms row and one Rcls row.
            foreach (var (numero, exame) in new[] { (880801, dados.Exames[0]), (880802, dados.Exames[1]) })
            {
                Assert.True(db.Osms.Any(o => o.OsmSerie == serie && o.OsmNum == numero));
                Assert.Equal(exame, db.Smms.AsNoTracking().Single(s => s.SmmOsmSerie == serie && s.SmmOsm == numero).SmmCod.Trim());
                Assert.Equal(exame, db.Rcls.AsNoTracking().Single(r => r.RclOsmSerie == serie && r.RclOsm == numero).RclCod.Trim());
            }
            return 0;
        });
    }

    /// <summary>
    /// Each exam of the order is read with its own attributes, so every exam returns its value.
    /// </summary>
    [Fact]
    public async Task Resultado_OsComDoisExames_DevolveOValorDeCadaExame()
    {
        var dados = await DadosDoSeedAsync();
        var cliente = await ClienteAsync();
        var importacao = await cliente.PostAsync("/LabApoio/importar-requisicao", Requisicao(dados, "880901", "PACIENTE DOIS RESULTADOS"));
        Assert.True(importacao.StatusCode == HttpStatusCode.OK, await importacao.Content.ReadAsStringAsync());

        var serie = short.Parse(dados.Entidade);
        // Each exam gets its own descriptor and value, for example 12000 stored for UREIA is 12.0,
        // formatted "12,00". The test runs once, so these rows are added without a guard.
        var atributos = new[] { (4011, "GLICOSE", dados.Exames[0], "@#4011@1%4500@"), (4012, "UREIA", dados.Exames[1], "@#4012@1%12000@") };
        Banco(db =>
        {
            foreach (var (dsc, rotulo, exame, texto) in atributos)
            {
                db.Dscs.Add(new Dsc { DscCod = dsc, DscTipo = "S", DscRot = rotulo });
                db.Atrs.Add(new Atr { AtrDsc = dsc, AtrNum = 1, AtrRot = rotulo, AtrTipo = "V", AtrForm = "0,00" });
                db.Dics.Add(new Dic { DicTpsmk = "S", DicSmk = exame, DicDsc = dsc, DicN1 = 1 });
                // Only the record of the matching exam is released and given that exam's text.
                foreach (var rcl in db.Rcls.Where(r => r.RclOsmSerie == serie && r.RclOsm == 880901 && r.RclCod == exame))
                {
                    rcl.RclStat = "L";
                    rcl.RclDthrLib = DateTime.Now;
                    rcl.RclTxt = texto;
                }
            }
            return db.SaveChanges();
        });

        var resposta = await cliente.PostAsJsonAsync("/Resultado", new { codigo_lis = "880901", codigo_entidade = dados.Entidade });

        var corpo = await resposta.Content.ReadAsStringAsync();
        Assert.True(resposta.StatusCode == HttpStatusCode.OK, corpo);
        var exames = JsonSerializer.Deserialize<DTOResultadoResponse>(corpo).Solicitacoes.Single().Exames;
        // Each exam must return exactly one line, and it must be its own attribute and value,
        // never the other exam's.
        Assert.Equal(("GLICOSE", "4,50"), exames.Where(e => e.Codigo.Trim() == dados.Exames[0]).Select(e => Assert.Single(e.Resultados)).Select(r => (r.Atributo, r.Resultado)).Single());
        Assert.Equal(("UREIA", "12,00"), exames.Where(e => e.Codigo.Trim() == dados.Exames[1]).Select(e => Assert.Single(e.Resultados)).Select(r => (r.Atributo, r.Resultado)).Single());
    }

    /// <summary>
    /// A login typed in lower case signs in, its token carries the stored login, and an import
    /// made with that token is saved.
    /// </summary>
    [Fact]
    public async Task Login_EmMinusculas_TokenLevaOLoginGuardadoEImportaRequisicao()
    {
        var (login, senha) = ParceiroDoSeed();
        var cliente = _factory.CreateClient();
        // The login is sent in lower case while the seed holds it as stored, so sign-in must match
        // it regardless of case.
        var entrada = await cliente.PostAsJsonAsync("/api/Auth/login", new AuthRequestDto { Usuario = login.ToLowerInvariant(), Senha = senha });
        var token = (await entrada.Content.ReadFromJsonAsync<DTOAuthResponse>()).Token;
        // The claim must hold the stored spelling, not the lower-case text that was sent.
        Assert.Equal(login, new JwtSecurityTokenHandler().ReadJwtToken(token).Claims.Single(c => c.Type == "Usuario").Value);
        // The token from the lower-case login is then used for an import, which must succeed just
        // as one made with ClienteAsync does.
        cliente.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

        var resposta = await cliente.PostAsync("/LabApoio/importar-requisicao", Requisicao(await DadosDoSeedAsync(), "881001", "PACIENTE LOGIN MINUSCULO"));

        Assert.True(resposta.StatusCode == HttpStatusCode.OK, await resposta.Content.ReadAsStringAsync());
    }

    /// <summary>
    /// Seed values that build a valid requisition: a numeric sector code, exactly two exam codes
    /// and one material code, which may be null.
    /// </summary>
    private sealed record DadosSeed(string Entidade, List<string> Exames, string Material);

    /// <summary>
    /// Picks from the seed, through the program's own repository, a numeric sector that has a
    /// partner agreement and two active services of type "S".
    /// </summary>
    private async Task<DadosSeed> DadosDoSeedAsync()
    {
        // A scope is created so that the context and repository are resolved the same way the
        // program resolves them per request.
        using var scope = _factory.Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<SmartDbContext>();
        var repositorio = scope.ServiceProvider.GetRequiredService<ILabApoioRepository>();

        string entidade = null;
        foreach (var codigo in db.Strs.AsNoTracking().Select(s => s.StrCod.Trim()).ToList())
        {
            // The code must parse as short because tests use it as the order series. The first
            // such sector for which the repository finds an agreement is taken.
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
            // The && short-circuits, so once two exams are found the repository is no longer
            // called for the remaining codes.
            if (exames.Count < 2 && await repositorio.BuscarServicosAtivosAsync("S", codigo) != null)
                exames.Add(codigo);
        }
        Assert.True(exames.Count == 2, "o seed precisa de dois serviços ativos do tipo S");

        // The first material code in the table is used, or null when the table is empty.
        return new DadosSeed(entidade, exames, db.Amos.AsNoTracking().Select(a => a.AmoCod.Trim()).FirstOrDefault());
    }

    private static StringContent Requisicao(DadosSeed dados, string codigoLis, string nomePaciente, string codigoPaciente = null, string dataNasc = "1985-03-15", string dataColeta = "2025-01-10 09:30:00")
    {
        // With no patient code given, a code is derived from the order, for example "44880101" for
        // codigo_lis 880101, so each order gets its own patient.
        codigoPaciente ??= "44" + codigoLis;
        // Each exam becomes one solicitacao sharing codigo_lis, patient and CRM, with num_item and
        // identificacao counted from 1, for example "880101-1" and "880101-2".
        var solicitacoes = dados.Exames.Select((exame, i) => new Dictionary<string, object>
        {
            ["codigo_lis"] = codigoLis,
            ["codigo_paciente"] = codigoPaciente,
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
                    ["data_coleta"] = dataColeta
                }
            }
        }).ToList();

        // Dictionaries are used so the JSON keys come out exactly as written, in the snake_case
        // field names the import endpoint reads.
        var requisicao = new Dictionary<string, object>
        {
            ["entidade"] = new Dictionary<string, object>
            {
                ["codigo"] = dados.Entidade,
                ["pacientes"] = new { paciente = new Dictionary<string, object> { ["codigo_lis"] = codigoPaciente, ["nome"] = nomePaciente, ["sexo"] = "F", ["data_nasc"] = dataNasc } },
                ["medicos"] = new { medico = new { crm = Crm, nome = "MEDICA REQUISITANTE TESTE" } },
                ["solicitacao"] = solicitacoes
            }
        };

        return new StringContent(JsonSerializer.Serialize(requisicao), System.Text.Encoding.UTF8, "application/json");
    }

    /// <summary>
    /// Takes the first user row that has a password, as the database returns it. AsEnumerable moves
    /// the trimming and tuple building into memory.
    /// </summary>
    private (string Login, string Senha) ParceiroDoSeed() =>
        Banco(db => db.Usi.AsNoTracking().Where(u => u.UsiSenha != null).Select(u => new { u.UsiLogin, u.UsiSenha }).AsEnumerable()
            .Select(u => (u.UsiLogin.Trim(), u.UsiSenha.Trim())).First());

    /// <summary>
    /// Every call signs in again and sets the token as the default bearer header on a new client,
    /// so tests never share an authenticated client.
    /// </summary>
    private async Task<HttpClient> ClienteAsync()
    {
        var (login, senha) = ParceiroDoSeed();
        var cliente = _factory.CreateClient();
        var login_ = await cliente.PostAsJsonAsync("/api/Auth/login", new AuthRequestDto { Usuario = login, Senha = senha });
        var token = (await login_.Content.ReadFromJsonAsync<DTOAuthResponse>()).Token;
        cliente.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        return cliente;
    }

    /// <summary>
    /// Runs a query or change through the factory's database access and passes back its result.
    /// </summary>
    private T Banco<T>(Func<SmartDbContext, T> consulta) => _factory.Banco(consulta);
}
