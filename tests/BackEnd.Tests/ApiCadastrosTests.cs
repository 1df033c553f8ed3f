using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using netDumbster.smtp;
using Smart.Application.DTO.TabelaDePreco;
using Smart.Application.Services.Cadastros;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace BackEnd.Tests;

/// <summary>
/// Smart.Api's prices, catalogue, outside referrals; vital signs, fluid balance, weight; provider
/// workspace, diagnosis codes; and users, access, settings, colours,
/// through the real program on the SQLite stand-in. Rows no job creates are added through the
/// program's own SmartDbContext; codes carry 11, 12, 16 or 17 so they stay apart from the seed.
/// </summary>
[Collection("Programas")]
public class ApiCadastrosTests : IClassFixture<SmartApiFactory>
{
    /// <summary>
    /// Every client is bound to this unit code, and the seeded prices, contracts and vital-sign
    /// rows below are looked up against it.
    /// </summary>
    private const string Unidade = "001";
    /// <summary>
    /// The default caller for `Cliente()`. Records made through the API are expected back with this
    /// login as their author.
    /// </summary>
    private const string Admin = "ADMIN";
    /// <summary>
    /// A second login used wherever a test needs a caller other than the author. The constructor
    /// creates it in group ADM, linked to provider 1.
    /// </summary>
    private const string Medico = "MED16";
    /// <summary>
    /// Shared by every test in the class through the class fixture. Rows added in one test stay in
    /// the same database for later tests, which is why each seeding step goes through `Garantir`.
    /// </summary>
    private readonly SmartApiFactory _factory;

    /// <summary>
    /// xUnit makes a new instance for each test, so this body runs once per test; `Garantir` turns
    /// the user insert into a no-op after the first run.
    /// </summary>
    public ApiCadastrosTests(SmartApiFactory factory)
    {
        _factory = factory;
        // A second user, in the seed's group ADM (so it passes the API's access check) and linked
        // to the seed's provider 1.
        Garantir(db => db.Usrs.Any(u => u.UsrLogin == Medico), db => db.Usrs.Add(new Usr
        {
            UsrLogin = Medico, UsrCod = 16, UsrGrp = "ADM", UsrNome = "MEDICO 16", UsrNivel = "9",
            UsrStatus = "A", UsrStrCod = Unidade, UsrPsv = 1, UsrAtivoSn = true
        }));
    }

    // ---- Prices, catalogue and outside referrals -------------------------------------------

    [Fact]
    public async Task TabelaDePreco_TabelaItemEPrecoDoConvenio_GravadosSaoLidosDeVolta()
    {
        // One client is reused so the three writes and the three reads all go out under the same
        // ADMIN token.
        var cliente = Cliente();

        // Each POST is expected to answer 204 with no body, so the status is checked directly
        // instead of going through `Json`, which would try to parse an empty body.
        Assert.Equal(HttpStatusCode.NoContent, (await cliente.PostAsJsonAsync("/TabelaDePreco/tabela-precos",
            new { tabCod = "T11", tabNome = "TABELA 11", tabIndBase = "N" })).StatusCode);
        Assert.Equal(HttpStatusCode.NoContent, (await cliente.PostAsJsonAsync("/TabelaDePreco/itens",
            new { preTabCod = "T11", preSmkTipo = "S", preSmkCod = "GLI", preUmoSigla = "R$", preVlrP1 = 33 })).StatusCode);
        Assert.Equal(HttpStatusCode.NoContent, (await cliente.PostAsJsonAsync("/TabelaDePreco/convenio",
            new { cnvCod = "PAR", smkTipo = "S", smkCod = "HEMO", preVlrP1 = 27 })).StatusCode);

        // The GET wraps its rows in a `precos` array, even though the filter names a single table
        // code.
        using var tabela = await Json(await cliente.GetAsync("/TabelaDePreco/tabela-precos?tabCod=T11"));
        Assert.Equal("TABELA 11", tabela.RootElement.GetProperty("precos")[0].GetProperty("tabNome").GetString());
        // The POST never sent `tabDelLogica`, so the "N" read back shows the API fills it in on
        // insert.
        Assert.Equal("N", tabela.RootElement.GetProperty("precos")[0].GetProperty("tabDelLogica").GetString());
        // Items are keyed by table, service type and service code; this reads back the row written
        // with value 33 in column P1.
        using var item = await Json(await cliente.GetAsync("/TabelaDePreco/itens?tabCod=T11&smkTipo=S&smkCod=GLI"));
        Assert.Equal(33m, item.RootElement.GetProperty("preVlrP1").GetDecimal());
        // The agreement price is read by agreement code and service rather than by table, and is
        // expected to echo the 27 posted above.
        using var preco = await Json(await cliente.GetAsync("/TabelaDePreco/convenio?cnvCod=PAR&smkTipo=S&smkCod=HEMO"));
        Assert.Equal(27m, preco.RootElement.GetProperty("preVlrP1").GetDecimal());
    }

    /// <summary>
    /// The first body leaves out `tabIndBase`, the second leaves out the unit sign and every price
    /// column, and the third leaves out `smkCod`; each is expected to be rejected with 400.
    /// </summary>
    [Theory]
    [InlineData("/TabelaDePreco/tabela-precos", "{\"tabCod\":\"T11X\",\"tabNome\":\"SEM BASE\"}")]
    [InlineData("/TabelaDePreco/itens", "{\"preTabCod\":\"TAB\",\"preSmkTipo\":\"S\",\"preSmkCod\":\"GLI\"}")]
    [InlineData("/TabelaDePreco/convenio", "{\"cnvCod\":\"PAR\",\"smkTipo\":\"S\"}")]
    public async Task TabelaDePreco_SemCampoObrigatorio_Responde400ENaoGrava(string url, string corpo)
    {
        // Raw JSON strings are posted instead of anonymous objects so that a field can be left out
        // entirely, rather than sent as null.
        var resposta = await Cliente().PostAsync(url, new StringContent(corpo, System.Text.Encoding.UTF8, "application/json"));

        Assert.Equal(HttpStatusCode.BadRequest, resposta.StatusCode);
        // T11X is the table code sent by the first case, so this shows that the rejected table was
        // never inserted.
        Assert.False(Banco(db => db.Tabs.Any(t => t.TabCod == "T11X")));
    }

    /// <summary>
    /// An unknown agreement and an unknown service each answer with the custom 490 status and a
    /// reason. A known service that has no price row answers 404 with a hint to use POST.
    /// </summary>
    [Theory]
    [InlineData("NAO11", "HEMO", 490, "Convênio não encontrado.")]
    [InlineData("PAR", "NAO11", 490, "Serviço não encontrado.")]
    [InlineData("PAR", "SEMPRECO11", 404, "Registro não encontrado. Use POST para inclusão.")]
    public async Task TabelaDePreco_PrecoDoConvenioAusente_RespondeOMotivo(string convenio, string servico, int status, string mensagem)
    {
        // The third case needs a service that exists but has no price in any table, so that the
        // lookup gets past the service check.
        Garantir(db => db.Smks.Any(s => s.SmkCod == "SEMPRECO11"), db => db.Smks.Add(new Smk { SmkTipo = "S", SmkCod = "SEMPRECO11", SmkNome = "SEM PRECO", SmkRot = "SEM PRECO" }));

        // This reply is parsed by hand rather than through `Json`, because the 404 case would fail
        // that helper's success check.
        var resposta = await Cliente().GetAsync($"/TabelaDePreco/convenio?cnvCod={convenio}&smkTipo=S&smkCod={servico}");

        Assert.Equal(status, (int)resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        // 490 replies carry their text under `aviso`, while the 404 reply carries it under
        // `mensagem`.
        Assert.Equal(mensagem, json.RootElement.GetProperty(status == 490 ? "aviso" : "mensagem").GetString());
    }

    /// <summary>
    /// TabelaDePrecoService.ObterValorPadraoContrato: a patient's price for an item of the unit's
    /// agreement (table TAB: P1 10, P4 200, P5 50) follows the contract of the patient's company
    /// (own column, percentage discount, group coverage, expired contract back to the
    /// classification's column) or, with no company, the community column; no classification is 0.
    /// </summary>
    [Theory]
    [InlineData(1111, 10)]
    [InlineData(1112, 170)]
    [InlineData(1113, 0)]
    [InlineData(1114, 200)]
    [InlineData(1115, 50)]
    [InlineData(1116, 0)]
    public async Task ValorPadraoContrato_SegueOContratoDaEmpresaDoPaciente(int paciente, decimal valor)
    {
        // Expected values, traced from the seed. 1111 has its own column "A" and gets P1, 10. 1112
        // has discount "D" at 15% on P4, so 200 − 30 = 170. 1113 has group coverage "G" and gets
        // 0. 1114's contract ended yesterday, so it falls back to its classification's P4 of 200.
        // 1115 has no company and type 002, so it gets P5, 50. 1116 has no classification and gets
        // 0.
        Garantir(db => db.Smks.Any(s => s.SmkCod == "PRECO11"), db =>
        {
            db.Smks.Add(new Smk { SmkTipo = "S", SmkCod = "PRECO11", SmkNome = "PRECO 11", SmkRot = "PRECO 11" });
            db.Pres.Add(new Pre { PreTabCod = "TAB", PreSmkTipo = "S", PreSmkCod = "PRECO11", PreUmoSigla = "R$", PreVlrP1 = 10, PreVlrP4 = 200, PreVlrP5 = 50 });
            // Patient 1116 is deliberately left out of this list, so it has no classification at
            // all.
            foreach (var (pac, tipo) in new[] { (1111, "001"), (1112, "001"), (1113, "001"), (1114, "001"), (1115, "002") })
                db.ClsPacs.Add(new ClsPac { ClsPPacReg = pac, ClsPTpGrupo = "COM", ClsPTpCod = tipo, ClsPCatCod = "001", ClsPClsCod = "001" });
            // Each company code equals its patient's code, so the loop variable serves both as the
            // patient link and as the contract key.
            foreach (var (emp, servProc, cobBen, fim) in new (int, string, string, DateTime)[]
            {
                (1111, "A", null, DateTime.Today.AddYears(1)), (1112, null, "D", DateTime.Today.AddYears(1)),
                (1113, null, "G", DateTime.Today.AddYears(1)), (1114, "A", null, DateTime.Today.AddDays(-1))
            })
            {
                // Patient 1115 gets no company link, so its price comes from the classification
                // alone.
                db.PacEmps.Add(new PacEmp { PacEPacReg = emp, PacEEmpCod = emp, PacEDtreg = DateTime.Today, PacEIndDelLogica = "S" });
                // Every contract has the same 15% discount and starts a year back; only the fourth
                // one ends before today, which is what sends 1114 down the expired path.
                db.CtrSss.Add(new CtrSs { CtrSEmpCod = emp, CtrSIndServProc = servProc, CtrSTipoCobBen = cobBen, CtrSTipoCobertura = "F", CtrSPercDesc = 15, CtrSDtVigIni = DateTime.Today.AddYears(-1), CtrSDtVigFim = fim });
                // Ties each contract to unit 001, the unit sent as `strCod` in the request below.
                db.CtrSsStrs.Add(new CtrSsStr { CtrSsEmpCod = emp, CtrSsStrCod = Unidade });
            }
        });

        // The endpoint takes an array of requests and returns one result per entry; here there is
        // a single entry.
        using var json = await Json(await Cliente().PostAsJsonAsync("/TabelaDePreco/valor-padrao-contrato",
            new[] { new { pacReg = paciente, smkTpCod = "S", smkCod = "PRECO11", strCod = Unidade } }));

        var resultado = Assert.Single(json.RootElement.EnumerateArray());
        Assert.Equal(valor, resultado.GetProperty("valor").GetDecimal());
        // Even the cases that price to 0 are expected to come back without an error message.
        Assert.Equal(JsonValueKind.Null, resultado.GetProperty("msgErro").ValueKind);
    }

    /// <summary>
    /// With a contract of kind "O" the price is the lowest column 4 among the tables of the unit's
    /// company's addendum contracts (ctr_ss_apt); those of another company (1 here, a smaller code) don't count.
    /// </summary>
    [Fact]
    public async Task ValorPadraoContrato_OutrasTabelas_SoAsDaEmpresaDaUnidade()
    {
        // The check looks only for unit 118, so the whole block below is inserted at most once per
        // database.
        Garantir(db => db.Strs.Any(s => s.StrCod == "118"), db =>
        {
            var hoje = DateTime.Today;
            db.Emps.Add(new Emp { EmpCod = 1118, EmpNomeFantasia = "EMPRESA 1118", EmpStatus = "A" });
            db.Cnvs.Add(new Cnv { CnvCod = "C118", CnvNome = "CONVENIO 118", CnvRsoc = "CONVENIO 118", CnvTab = "TAB", CnvTabm = "TAB", CnvBase = "TAB", CnvStat = "A", CnvTipo = "P", CnvEmpCod = 1118 });
            db.Strs.Add(new Str { StrCod = "118", StrNome = "UNIDADE 118", StrResp = 1, StrEmpCod = 1118, StrCodorg = "118", StrStatus = "A" });
            db.Tabs.Add(new Tab { TabCod = "T118", TabNome = "TABELA 118", TabSvmm = "N", TabDelLogica = "N" });
            db.Smks.Add(new Smk { SmkTipo = "S", SmkCod = "PRECO118", SmkNome = "PRECO 118", SmkRot = "PRECO 118" });
            // The same service has P4 200 in table TAB and 80 in table T118. Table T118 is
            // reachable only through the addendum of company 1.
            db.Pres.Add(new Pre { PreTabCod = "TAB", PreSmkTipo = "S", PreSmkCod = "PRECO118", PreUmoSigla = "R$", PreVlrP4 = 200 });
            db.Pres.Add(new Pre { PreTabCod = "T118", PreSmkTipo = "S", PreSmkCod = "PRECO118", PreUmoSigla = "R$", PreVlrP4 = 80 });
            db.CtrSsApts.Add(new CtrSsApt { CtrSaEmpCod = 1118, CtrSaTpTab = "P", CtrSaCodTab = "TAB", CtrSaOrdem = 1, CtrSaDthrIni = hoje.AddYears(-1), CtrSaDthrVcto = hoje.AddYears(1) });
            // If company 1's addendum were counted, the lowest column 4 would be 80; the expected
            // 200 shows that only company 1118's addendum, which names TAB, is used.
            db.CtrSsApts.Add(new CtrSsApt { CtrSaEmpCod = 1, CtrSaTpTab = "P", CtrSaCodTab = "T118", CtrSaOrdem = 2, CtrSaDthrIni = hoje.AddYears(-1), CtrSaDthrVcto = hoje.AddYears(1) });
            db.ClsPacs.Add(new ClsPac { ClsPPacReg = 1118, ClsPTpGrupo = "COM", ClsPTpCod = "001", ClsPCatCod = "001", ClsPClsCod = "001" });
            db.PacEmps.Add(new PacEmp { PacEPacReg = 1118, PacEEmpCod = 1118, PacEDtreg = hoje, PacEIndDelLogica = "S" });
            // Contract kind "O" is what sends the price through the addendum tables, rather than
            // through the percentage and coverage rules of the previous test.
            db.CtrSss.Add(new CtrSs { CtrSEmpCod = 1118, CtrSIndServProc = "O", CtrSDtVigIni = hoje.AddYears(-1), CtrSDtVigFim = hoje.AddYears(1) });
            db.CtrSsStrs.Add(new CtrSsStr { CtrSsEmpCod = 1118, CtrSsStrCod = "118" });
        });

        using var json = await Json(await Cliente().PostAsJsonAsync("/TabelaDePreco/valor-padrao-contrato",
            new[] { new { pacReg = 1118, smkTpCod = "S", smkCod = "PRECO118", strCod = "118" } }));

        Assert.Equal(200m, Assert.Single(json.RootElement.EnumerateArray()).GetProperty("valor").GetDecimal());
    }

    /// <summary>
    /// TabelaDePrecoService.CalcPrecoAsync on a kit (asked of the service itself; the lab import prices
    /// only plain services): the kit's own value is -1 and its component lines come back priced, per
    /// kit unit (3 per kit, 2 kits, at 12).
    /// </summary>
    [Fact]
    public async Task CalculoDePreco_Kit_DevolveOsComponentesPrecificados()
    {
        Garantir(db => db.Smks.Any(s => s.SmkCod == "COMP11"), db =>
        {
            db.Smks.Add(new Smk { SmkTipo = "S", SmkCod = "COMP11", SmkNome = "COMPONENTE 11", SmkRot = "COMPONENTE 11", SmkStr = Unidade });
            db.Pres.Add(new Pre { PreTabCod = "TAB", PreSmkTipo = "S", PreSmkCod = "COMP11", PreUmoSigla = "R$", PreVlrP1 = 12 });
        });
        // The service is resolved from a fresh scope, because its dependencies such as
        // `SmartDbContext` live per scope.
        using var scope = _factory.Services.CreateScope();

        // The kit code "K"/"KIT11" has no row of its own; its contents arrive through
        // `componentes`, which lets the service price a kit without a stored composition.
        var calculo = await scope.ServiceProvider.GetRequiredService<TabelaDePrecoService>().CalcPrecoAsync(
            "K", "KIT11", 2, "PAR", new DateTime(2026, 1, 14, 10, 0, 0), Unidade, Unidade,
            componentes: new[] { new DTOComponenteCalculoPreco { Tipo = "S", Codigo = "COMP11", Quantidade = 3 } });

        // -1 marks the kit line itself as having no value of its own; the price lives in the
        // exploded components.
        Assert.Equal(-1m, calculo.ValorReal);
        var linha = Assert.Single(calculo.ItensExplodidos);
        // Quantity is 3 per kit × 2 kits = 6, and value is 6 × 12 = 72. `SmmVlr` is a float, hence
        // the 72f.
        Assert.Equal(("COMP11", 6m, 72f), (linha.SmmCod, linha.SmmQt, linha.SmmVlr));
    }

    [Fact]
    public async Task Encaminhamento_CriaComContadorEAtualizaSoAcrescentandoServicosNovos()
    {
        // A request with no `encId` creates a referral; the same route with `encId` set updates
        // one.
        var cliente = Cliente();
        var pedido = new
        {
            strSolicitante = Unidade, strAtendente = Unidade, empCod = 1, prioridade = "N", status = "P",
            descricao = "ENCAMINHAMENTO 11", psv = Medico,
            servicos = new[] { new { smkCod = "HEMO", smkTipo = "S" } }
        };

        // `psv` is sent as a login here, MED16, and the reply is expected to carry provider code
        // 1, the provider that login is linked to.
        using var criado = await Json(await cliente.PostAsJsonAsync("/ServicoMaterialKit/encaminhamento-servicos-externos", pedido));
        int id = criado.RootElement.GetProperty("encLeId").GetInt32();
        // The user's login is turned into its provider's code before saving.
        Assert.Equal(1, criado.RootElement.GetProperty("encLePsvCod").GetInt32());
        // The new id must equal the ELE counter's current number, so the id is taken from that
        // counter. `Single` also expects exactly one ELE counter row.
        Assert.Equal((int?)id, Banco(db => db.Cnts.AsNoTracking().Single(c => c.CntTipo == "ELE").CntNum));

        // The update sends `psv` as the numeric code "1" and repeats HEMO while adding GLI, to
        // show that existing services are not duplicated.
        var atualizacao = new
        {
            encId = id, strSolicitante = Unidade, strAtendente = Unidade, empCod = 1, prioridade = "U", status = "R",
            descricao = "ENCAMINHAMENTO 11", psv = "1",
            servicos = new[] { new { smkCod = "HEMO", smkTipo = "S" }, new { smkCod = "GLI", smkTipo = "S" } }
        };
        using var atualizado = await Json(await cliente.PostAsJsonAsync("/ServicoMaterialKit/encaminhamento-servicos-externos", atualizacao));

        Assert.Equal(id, atualizado.RootElement.GetProperty("encLeId").GetInt32());
        // Priority moved from N to U, so the header row itself was updated, not copied.
        Assert.Equal("U", Banco(db => db.EncLabExts.AsNoTracking().Single(e => e.EncLeId == id).EncLePrioridade));
        // Codes are sorted before comparing. The expected list holds exactly two entries, so HEMO
        // was not inserted a second time.
        Assert.Equal(new[] { "GLI", "HEMO" },
            Banco(db => db.EncLabExtSmks.AsNoTracking().Where(s => s.EncLesEncLeId == id).Select(s => s.EncLesSmkCod).OrderBy(c => c).ToList()));
    }

    /// <summary>
    /// The outside referrals and companies' services come from tables outside the model
    /// (res0114, lis0010, res0110, res0055, res0058), which the stand-in database makes.
    /// </summary>
    [Fact]
    public async Task Encaminhamento_ListasDasTabelasExternas_RespondemAsLinhasGravadas()
    {
        // Raw SQL is used because these tables have no entity sets. `SqlQueryRaw<int>` reads a
        // column named `Value`, hence the alias. The seed is keyed on the res0110 row.
        Garantir(db => db.Database.SqlQueryRaw<int>("SELECT COUNT(*) AS Value FROM res0110 WHERE emp_cod = 1104").Single() > 0, db => db.Database.ExecuteSqlRaw("""
            INSERT INTO res0114 (enc_le_id, enc_le_pac_reg, enc_le_psv_cod, enc_le_enc_num, enc_le_status, enc_le_dt_hr_validade) VALUES (1104, 1104, 1, 1104, 'P', '2030-01-01 00:00:00');
            INSERT INTO lis0010 (apt_tpl, apt_pac_reg, apt_situacao_interno) VALUES (1104, 1104, 'L');
            INSERT INTO res0110 (emp_cod, emp_rescod, emp_com_servico) VALUES (1104, 1104, 'MOL1104');
            INSERT INTO res0055 (re_cod, smk_cod, smk_rot, smk_nome, smk_tipo) VALUES (1104, 'EXM1104', 'EXM1104', 'EXAME 1104', 'EXM');
            INSERT INTO res0058 (mol_foi_cod, mol_status, smk_cod, smk_rot, smk_nome, smk_tipo) VALUES ('MOL1104', 'A', 'PDF1104', 'PDF1104', 'MODELO 1104', 'PDF');
            """));
        var cliente = Cliente();

        // The referral is looked up by provider 1 and patient 1104, in a date range wide enough to
        // hold the seeded validity date.
        using var encaminhamentos = await Json(await cliente.GetAsync("/ServicoMaterialKit/lista-encaminhamento?psvCod=1&pacreg=1104&dataInicio=2025-01-01&dataFim=2031-01-01"));
        using var externos = await Json(await cliente.GetAsync("/ServicoMaterialKit/servicos-externos?empCod=1104"));
        // Company 1104's rows in res0110 point, by equal values, to res0055 through
        // `emp_rescod`/`re_cod` and to res0058 through `emp_com_servico`/`mol_foi_cod`; one
        // service is expected from each.
        using var servicos = await Json(await cliente.GetAsync("/ServicoMaterialKit/servicos-encaminhamento?empCod=1104"));

        Assert.Single(encaminhamentos.RootElement.EnumerateArray());
        Assert.Single(externos.RootElement.EnumerateArray());
        // `Assert.Equal` compares these as sequences, so the order EXM then PDF is part of what is
        // checked.
        Assert.Equal(new[] { "EXM1104", "PDF1104" }, servicos.RootElement.EnumerateArray().Select(s => s.GetProperty("smkCod").GetString()));
    }

    /// <summary>A company's services for referral include the kit it is set up with (res0110.emp_com_servico).</summary>
    [Fact]
    public async Task Encaminhamento_ServicosDaEmpresa_TrazemOKitDaEmpresa()
    {
        // The company row points `emp_com_servico` straight at a kit code, and no res0055 or
        // res0058 rows exist for 1105, so the kit is the only expected service.
        Garantir(db => db.Smks.Any(s => s.SmkCod == "KIT1105"), db =>
        {
            db.Smks.Add(new Smk { SmkTipo = "KIT", SmkCod = "KIT1105", SmkNome = "KIT 1105", SmkRot = "KIT1105", SmkStatus = "A" });
            // `ExecuteSqlRaw` runs immediately, while the kit added above is written only when
            // `Garantir` calls `SaveChanges`.
            db.Database.ExecuteSqlRaw("INSERT INTO res0110 (emp_cod, emp_rescod, emp_com_servico) VALUES (1105, 1105, 'KIT1105')");
        });

        using var servicos = await Json(await Cliente().GetAsync("/ServicoMaterialKit/servicos-encaminhamento?empCod=1105"));

        Assert.Equal(new[] { "KIT1105" }, servicos.RootElement.EnumerateArray().Select(s => s.GetProperty("smkCod").GetString()));
    }

    [Fact]
    public async Task Encaminhamento_EmpresaComEmail_RecebeOAvisoMontadoDoModelo()
    {
        // A local SMTP server on a free port catches the mail; `using` stops it when the test
        // ends.
        using var smtp = SimpleSmtpServer.Start(Maquina.PortaLivre());
        // The angle brackets in the company's display name are there to check HTML escaping in the
        // message body.
        Garantir(db => db.Emps.Any(e => e.EmpCod == 1103), db => db.Emps.Add(new Emp { EmpCod = 1103, EmpNomeFantasia = "LAB <1103>", EmpEmail = "lab1103@teste.local", EmpStatus = "A" }));
        // The mail settings and template are Ini rows under session SMART. They are written once,
        // and the port saved is the one this server got on that first run.
        Garantir(db => db.Inis.Any(i => i.IniIngCod == "SMART" && i.IniCod == "SMTP_HOST"), db =>
        {
            // `EMAIL_ENC` is the body template; its `$` placeholders are replaced with the request
            // id, the requester, the company and the description.
            foreach (var (parametro, valor) in new[]
            {
                ("SMTP_HOST", "127.0.0.1"), ("SMTP_PORT", smtp.Configuration.Port.ToString()), ("SMTP_SSL", "N"), ("SMTP_FROM", "smart@teste.local"),
                ("EMAIL_ENC", "<p>Pedido $solicitacao</p><p>$solicitante</p><p>$empresa</p><p>$descricao</p>")
            })
                db.Inis.Add(new Ini { IniIngCod = "SMART", IniCod = parametro, IniValor = valor });
        });

        using var criado = await Json(await Cliente().PostAsJsonAsync("/ServicoMaterialKit/encaminhamento-servicos-externos", new
        {
            strSolicitante = Unidade, strAtendente = Unidade, empCod = 1103, prioridade = "N", status = "P", descricao = "A & B", psv = "1",
            servicos = new[] { new { smkCod = "HEMO", smkTipo = "S" } }
        }));

        var email = Assert.Single(smtp.ReceivedEmail);
        Assert.Equal("lab1103@teste.local", email.ToAddresses.Single().Address);
        Assert.Equal("Encaminhamento de Solicitação de Serviço", email.Subject);
        var corpo = string.Concat(email.MessageParts.Select(p => p.BodyData));
        // The id is followed by "<" so that a longer number cannot match by prefix. "MEDICO
        // RESPONSAVEL" is provider 1's name. The last two fragments show that the company name and
        // the description are HTML-escaped.
        foreach (var trecho in new[] { $"Pedido {criado.RootElement.GetProperty("encLeId").GetInt32()}<", "MEDICO RESPONSAVEL", "LAB &lt;1103&gt;", "A &amp; B" })
            Assert.Contains(trecho, corpo);
    }

    /// <summary>
    /// The cases are: empty priority, empty status, company code 0, and a company code with no row;
    /// each has its own 490 warning.
    /// </summary>
    [Theory]
    [InlineData("\"prioridade\":\"\",\"status\":\"P\",\"empCod\":1", "É necessário informar a prioridade")]
    [InlineData("\"prioridade\":\"N\",\"status\":\"\",\"empCod\":1", "É necessário informar o status")]
    [InlineData("\"prioridade\":\"N\",\"status\":\"P\",\"empCod\":0", "É necessário informar a empresa")]
    [InlineData("\"prioridade\":\"N\",\"status\":\"P\",\"empCod\":11999", "Empresa não encontrada.")]
    public async Task Encaminhamento_DadoFaltandoOuEmpresaInexistente_Responde490(string campos, string aviso)
    {
        // The row count before the request, so the last assertion can show that a rejected request
        // saved nothing.
        var antes = Banco(db => db.EncLabExts.Count());
        // The varying fields come first from the case, and the rest are fixed; together they are a
        // complete body apart from the one fault under test.
        var corpo = "{" + campos + ",\"strSolicitante\":\"001\",\"strAtendente\":\"001\",\"psv\":\"1\",\"servicos\":[{\"smkCod\":\"HEMO\",\"smkTipo\":\"S\"}]}";

        var resposta = await Cliente().PostAsync("/ServicoMaterialKit/encaminhamento-servicos-externos",
            new StringContent(corpo, System.Text.Encoding.UTF8, "application/json"));

        // 490 passes the `Json` helper's check, so the warning body can be parsed with it.
        Assert.Equal(490, (int)resposta.StatusCode);
        using var json = await Json(resposta);
        Assert.Equal(aviso, json.RootElement.GetProperty("aviso").GetString());
        Assert.Equal(antes, Banco(db => db.EncLabExts.Count()));
    }

    [Fact]
    public async Task ServicosAtivos_ExigeFiltroEListaSoOsAtivos()
    {
        // Both rows share the label UREIA, but only the first is active, so any match on the
        // second would show in the result.
        Garantir(db => db.Smks.Any(s => s.SmkCod == "UREIA11"), db =>
        {
            db.Smks.Add(new Smk { SmkTipo = "S", SmkCod = "UREIA11", SmkNome = "UREIA", SmkRot = "UREIA", SmkStatus = "A" });
            db.Smks.Add(new Smk { SmkTipo = "S", SmkCod = "UREIA11X", SmkNome = "UREIA ANTIGA", SmkRot = "UREIA", SmkStatus = "I" });
        });
        var cliente = Cliente();

        // A call with no `busca` is refused with 490 instead of listing the whole catalogue.
        var semFiltro = await cliente.GetAsync("/ServicoMaterialKit/servicos-ativos");
        using var lista = await Json(await cliente.GetAsync("/ServicoMaterialKit/servicos-ativos?busca=ureia"));

        Assert.Equal(490, (int)semFiltro.StatusCode);
        // The lowercase search finds the uppercase name, so matching ignores case, and the
        // inactive row is left out.
        Assert.Equal(new[] { "UREIA11" }, lista.RootElement.EnumerateArray().Select(s => s.GetProperty("smkCod").GetString()).ToArray());
    }

    [Fact]
    public async Task Empresa_TercerizadaSoComContratoVigenteNaUnidade()
    {
        // Both labs serve HEMO at unit 001. Lab 1101's contract runs a year ahead, while lab
        // 1102's ended yesterday.
        Garantir(db => db.Emps.Any(e => e.EmpCod == 1101), db =>
        {
            foreach (var (cod, fim) in new[] { (1101, DateTime.Today.AddYears(1)), (1102, DateTime.Today.AddDays(-1)) })
            {
                db.Emps.Add(new Emp { EmpCod = cod, EmpNomeFantasia = $"LAB {cod}", EmpRazSocExtendida = $"LABORATORIO {cod}", EmpStatus = "A" });
                db.SmkEmpTercs.Add(new SmkEmpTerc { SmkEtEmpCod = cod, SmkEtSmkTipo = "S", SmkEtSmkCod = "HEMO", SmkEtStrCod = Unidade });
                db.CtrSss.Add(new CtrSs { CtrSEmpCod = cod, CtrSDtVigIni = DateTime.Today.AddYears(-1), CtrSDtVigFim = fim });
                db.CtrSsStrs.Add(new CtrSsStr { CtrSsEmpCod = cod, CtrSsStrCod = Unidade });
            }
        });

        using var json = await Json(await Cliente().GetAsync($"/Empresa/empresas-smk-terc?busca=lab&setorSolic={Unidade}"));

        // Only the lab with a contract in force at the requesting unit comes back, even though
        // "lab" matches both names.
        Assert.Equal(new[] { 1101 }, json.RootElement.EnumerateArray().Select(e => e.GetProperty("empCod").GetInt32()).ToArray());
    }

    // ---- Vital signs, fluid balance, weight -------------------------------------------------

    [Fact]
    public async Task SinaisVitais_IncluidoELidoDeVoltaComOUsuarioDoToken()
    {
        var cliente = Cliente();

        // The request names no user; the author is expected to come from the client's token.
        var incluir = await cliente.PostAsJsonAsync("/ControleSinaisVitais/incluir-ctl",
            new { paciente = 1201, internacao = 1, temperatura = 36.5, pulsoRadial = 80, dataHora = "2026-01-02T10:00:00" });
        using var json = await Json(await cliente.GetAsync("/ControleSinaisVitais?paciente=1201&internacao=1"));

        Assert.Equal(HttpStatusCode.OK, incluir.StatusCode);
        var leitura = Assert.Single(json.RootElement.EnumerateArray());
        Assert.Equal(36.5, leitura.GetProperty("temperatura").GetDouble());
        // The stored login is padded, so it is trimmed before comparing with ADMIN.
        Assert.Equal(Admin, leitura.GetProperty("usuarioResponsavelRegistro").GetString().Trim());
        // The delete flag was not sent, and is expected to default to "N".
        Assert.Equal("N", leitura.GetProperty("delecaoLogica").GetString());
    }

    /// <summary>
    /// Each value is just outside its range: one above each upper limit.
    /// </summary>
    [Theory]
    [InlineData("temperatura", 46, "Temperatura deve estar entre 25 e 45 °C.")]
    [InlineData("satO2", 101, "SatO2 deve estar entre 0 e 100 %.")]
    [InlineData("dor", 11, "Escala de dor deve estar entre 0 e 10.")]
    [InlineData("peso", 501, "Peso deve estar entre 0 e 500 kg.")]
    public async Task SinaisVitais_ForaDaFaixa_Responde400ENaoGrava(string campo, double valor, string mensagem)
    {
        // The JSON is built by hand so that a single field can be varied by name.
        var corpo = $"{{\"paciente\":1202,\"internacao\":1,\"{campo}\":{valor}}}";

        var resposta = await Cliente().PostAsync("/ControleSinaisVitais/incluir-ctl", new StringContent(corpo, System.Text.Encoding.UTF8, "application/json"));

        Assert.Equal(HttpStatusCode.BadRequest, resposta.StatusCode);
        // The 400 body is the plain message text, not JSON.
        Assert.Equal(mensagem, await resposta.Content.ReadAsStringAsync());
        // Patient 1202 is used only by this theory, so any row for it would be one that was saved
        // despite the error.
        Assert.False(Banco(db => db.Ctls.Any(c => c.CtlPac == 1202)));
    }

    [Fact]
    public async Task SinaisVitais_ExclusaoSoPeloAutorEUmaVez()
    {
        // Created by ADMIN, so ADMIN is the author checked by the delete below.
        await Cliente().PostAsJsonAsync("/ControleSinaisVitais/incluir-ctl",
            new { paciente = 1203, internacao = 1, temperatura = 37.0, dataHora = "2026-01-03T08:00:00" });
        // A reading is identified by patient, stay and time; the reason is sent as
        // `justificativa`.
        const string url = "/ControleSinaisVitais/excluir-ctl?pac=1203&hsp=1&dthr=2026-01-03T08:00:00&justificativa=ERRO";

        // The other user's attempt comes first, so the row is still undeleted when it is refused.
        var porOutro = await Cliente(Medico).PostAsync(url, null);
        var peloAutor = await Cliente().PostAsync(url, null);
        // The third call hits a row that is already deleted, and gets its own message instead of
        // succeeding again.
        var denovo = await Cliente().PostAsync(url, null);

        Assert.Equal("A exclusão só pode ser realizada pelo usuário que o fez.", await porOutro.Content.ReadAsStringAsync());
        Assert.Equal(HttpStatusCode.OK, peloAutor.StatusCode);
        Assert.Equal("Registro já excluído.", await denovo.Content.ReadAsStringAsync());
        var ctl = Banco(db => db.Ctls.AsNoTracking().Single(c => c.CtlPac == 1203));
        // Deletion is logical: the row stays, with flag "S" and the reason stored.
        Assert.Equal(("S", "ERRO"), (ctl.CtlDelLogica, ctl.CtlMotivoDel));
    }

    [Fact]
    public async Task BalancoHidrico_LancamentoEntraNaTabelaComEntradaMenosSaida()
    {
        // The fluid type is stored once and shared by the other fluid-balance tests, which repeat
        // the same guard.
        Garantir(db => db.Liqs.Any(l => l.LiqCod == "L12"), db => db.Liqs.Add(new Liq { LiqCod = "L12", LiqDescr = "SORO 12", LiqTipo = "E" }));
        var cliente = Cliente();

        // `@in` and `@out` are escaped because `in` and `out` are C# keywords; the JSON names come
        // out as `in` and `out`.
        var gravar = await cliente.PostAsJsonAsync("/ControleSinaisVitais/gravar-bh",
            new { pac = 1204, hsp = 1, liq = "L12", tipo = "E", @in = 250, @out = 40, dthr = "2026-01-04T09:00:00" });
        using var json = await Json(await cliente.GetAsync("/ControleSinaisVitais/tabela?paciente=1204&internacao=1&dtIni=2026-01-04&dtFin=2026-01-05"));

        Assert.Equal(HttpStatusCode.OK, gravar.StatusCode);
        var linha = Assert.Single(json.RootElement.EnumerateArray());
        // `qtde` is intake minus output: 250 − 40 = 210.
        Assert.Equal(210m, linha.GetProperty("qtde").GetDecimal());
        Assert.Equal("SORO 12", linha.GetProperty("liqDescr").GetString());
    }

    [Fact]
    public async Task BalancoHidrico_LancamentoLidoDoRegistroExcluidoSoPeloAutor()
    {
        Garantir(db => db.Liqs.Any(l => l.LiqCod == "L12"), db => db.Liqs.Add(new Liq { LiqCod = "L12", LiqDescr = "SORO 12", LiqTipo = "E" }));
        await Cliente().PostAsJsonAsync("/ControleSinaisVitais/gravar-bh", new { pac = 1207, hsp = 1, liq = "L12", tipo = "E", @in = 80, dthr = "2026-01-07T09:00:00" });
        using var registros = await Json(await Cliente().GetAsync("/ControleSinaisVitais/registro?paciente=1207&internacao=1"));
        // The whole record, as read back, is posted as the delete body, so the delete finds the
        // row from the record's own fields.
        var linha = Assert.Single(registros.RootElement.EnumerateArray()).GetRawText();

        // MED16 did not create the record and is refused; ADMIN, the author, succeeds on the next
        // line.
        var porOutro = await Cliente(Medico).PostAsync("/ControleSinaisVitais/delete-bh", new StringContent(linha, System.Text.Encoding.UTF8, "application/json"));
        var peloAutor = await Cliente().PostAsync("/ControleSinaisVitais/delete-bh", new StringContent(linha, System.Text.Encoding.UTF8, "application/json"));

        Assert.Equal("A exclusão só pode ser realizada pelo usuário que criou o registro.", await porOutro.Content.ReadAsStringAsync());
        Assert.Equal(HttpStatusCode.OK, peloAutor.StatusCode);
        // As with vital signs, the balance row is kept and only flagged "S".
        Assert.Equal("S", Banco(db => db.Bhds.AsNoTracking().Single(b => b.BhdPac == 1207).BhdDelLogica));
    }

    /// <summary>
    /// FecharBalancoAsync: a total closing keeps today's in and out and accumulates earlier days'
    /// balance into the total; it shows among the entries as "FT" and is reopened only with a reason.
    /// </summary>
    [Fact]
    public async Task BalancoHidrico_FechamentoAcumulaOsDiasAnterioresEReabreComMotivo()
    {
        Garantir(db => db.Liqs.Any(l => l.LiqCod == "L12"), db => db.Liqs.Add(new Liq { LiqCod = "L12", LiqDescr = "SORO 12", LiqTipo = "E" }));
        var cliente = Cliente();
        // Yesterday: 30 out. Today: 100 in. The closing below covers both days.
        await cliente.PostAsJsonAsync("/ControleSinaisVitais/gravar-bh", new { pac = 1206, hsp = 1, liq = "L12", tipo = "S", @out = 30, dthr = DateTime.Today.AddDays(-1).AddHours(9) });
        await cliente.PostAsJsonAsync("/ControleSinaisVitais/gravar-bh", new { pac = 1206, hsp = 1, liq = "L12", tipo = "E", @in = 100, dthr = DateTime.Today });

        // `liq` "T" asks for a total closing.
        var fechar = await cliente.PostAsJsonAsync("/ControleSinaisVitais/fechar-balanco", new { pac = 1206, hsp = 1, liq = "T", usuario = Admin });
        using var registros = await Json(await cliente.GetAsync("/ControleSinaisVitais/registro?paciente=1206&internacao=1"));
        // The closing shows among the ordinary entries, and is picked out by its fluid code "FT".
        var fechamento = registros.RootElement.EnumerateArray().Single(r => r.GetProperty("liq").GetString() == "FT");
        // The closing's timestamp, read back as sent, is the key used to reopen it.
        var dthr = fechamento.GetProperty("dthr").GetString();
        var semMotivo = await cliente.PostAsJsonAsync("/ControleSinaisVitais/reabrir-balanco", new { pac = 1206, hsp = 1, dthr, usuario = Admin });
        var comMotivo = await cliente.PostAsJsonAsync("/ControleSinaisVitais/reabrir-balanco", new { pac = 1206, hsp = 1, dthr, usuario = Admin, obs = "LANCAMENTO ESQUECIDO" });

        Assert.Equal(HttpStatusCode.OK, fechar.StatusCode);
        // Today's 100 in is kept as is, and yesterday's 30 out does not count as today's output,
        // so out is 0. Yesterday's balance of −30 is carried into the total: 100 − 30 = 70.
        Assert.Equal((100m, 0m, 70m), (fechamento.GetProperty("in").GetDecimal(), fechamento.GetProperty("out").GetDecimal(), fechamento.GetProperty("tot").GetDecimal()));
        // The first reopen, sent without `obs`, is refused with this message; the second, with a
        // reason, succeeds.
        Assert.Equal("Para realizar a reabertura do fechamento, deve ser informado o motivo!", await semMotivo.Content.ReadAsStringAsync());
        Assert.Equal(HttpStatusCode.OK, comMotivo.StatusCode);
        // The reopening user is stored on the closing row, padded, hence the trim.
        Assert.Equal(Admin, Banco(db => db.BhdFeches.AsNoTracking().Single(f => f.BhdFechPac == 1206).BhdFechUsrCanFech).Trim());
    }

    /// <summary>A line with only intake or only output counts the missing side as 0, in both tables.</summary>
    [Theory]
    [InlineData("tabela", 1208)]
    [InlineData("sinais-bh", 1209)]
    public async Task BalancoHidrico_LinhaSoDeEntradaOuSoDeSaida_ContaOLadoAusenteComoZero(string rota, int paciente)
    {
        // The two routes read the same entries: `tabela` is checked for patient 1208 and
        // `sinais-bh` for patient 1209, so neither sees the other's rows.
        Garantir(db => db.Liqs.Any(l => l.LiqCod == "L12"), db => db.Liqs.Add(new Liq { LiqCod = "L12", LiqDescr = "SORO 12", LiqTipo = "E" }));
        var cliente = Cliente();
        await cliente.PostAsJsonAsync("/ControleSinaisVitais/gravar-bh", new { pac = paciente, hsp = 1, liq = "L12", tipo = "E", @in = 80, dthr = "2026-01-08T09:00:00" });
        await cliente.PostAsJsonAsync("/ControleSinaisVitais/gravar-bh", new { pac = paciente, hsp = 1, liq = "L12", tipo = "S", @out = 30, dthr = "2026-01-08T10:00:00" });

        using var json = await Json(await cliente.GetAsync($"/ControleSinaisVitais/{rota}?paciente={paciente}&internacao=1&dtIni=2026-01-08&dtFin=2026-01-09"));

        Assert.Equal(new[] { -30m, 80m }, json.RootElement.EnumerateArray().Select(l => l.GetProperty("qtde").GetDecimal()).OrderBy(q => q));
    }

    [Fact]
    public async Task Peso_NumeradoPorPacienteAtualizadoEExcluido()
    {
        var cliente = Cliente();

        // The first weight for patient 1205 is expected to get id 1, and the second id 2, so ids
        // count per patient.
        using var primeiro = await Json(await cliente.PostAsJsonAsync("/ControleSinaisVitais/peso",
            new { paciente = 1205, dataHora = "2026-01-05T10:00:00", peso = 70.5, usuarioRegistro = "ADMIN" }));
        using var segundo = await Json(await cliente.PostAsJsonAsync("/ControleSinaisVitais/peso",
            new { paciente = 1205, dataHora = "2026-01-06T10:00:00", peso = 71.0, usuarioRegistro = "ADMIN" }));
        var atualizar = await cliente.PutAsJsonAsync("/ControleSinaisVitais/peso/1205/2",
            new { paciente = 1205, dataHora = "2026-01-06T10:00:00", peso = 69.0, usuarioRegistro = "ADMIN" });
        // Id 9 was never created for this patient, so the update answers 404.
        var atualizarInexistente = await cliente.PutAsJsonAsync("/ControleSinaisVitais/peso/1205/9",
            new { paciente = 1205, dataHora = "2026-01-06T10:00:00", peso = 69.0, usuarioRegistro = "ADMIN" });
        // After deleting id 1, only id 2 is left, carrying the updated 69.
        var excluir = await cliente.DeleteAsync("/ControleSinaisVitais/peso/1205/1");
        using var restantes = await Json(await cliente.GetAsync("/ControleSinaisVitais/peso?paciente=1205"));

        Assert.Equal((1, 2), (primeiro.RootElement.GetProperty("id").GetInt32(), segundo.RootElement.GetProperty("id").GetInt32()));
        Assert.Equal(HttpStatusCode.OK, atualizar.StatusCode);
        Assert.Equal(HttpStatusCode.NotFound, atualizarInexistente.StatusCode);
        Assert.Equal(HttpStatusCode.OK, excluir.StatusCode);
        var peso = Assert.Single(restantes.RootElement.EnumerateArray());
        Assert.Equal((2, 69.0m), (peso.GetProperty("id").GetInt32(), peso.GetProperty("peso").GetDecimal()));
    }

    // ---- Provider workspace and diagnosis codes ---------------------------------------------

    [Fact]
    public async Task Prestador_ExameFavoritoAlternaEntreIncluirERemover()
    {
        // The exam points at the seed's HEMO service. It is added once and toggled as a favourite
        // below.
        Garantir(db => db.Exms.Any(e => e.ExmCod == 1601), db => db.Exms.Add(new Exm
        {
            ExmCod = 1601, ExmNome = "HEMOGRAMA COMPLETO", ExmTipo = "L", ExmRotina = "N", ExmPedInterno = "N", ExmOrdem = 1, ExmSmkTipo = "S", ExmSmkCod = "HEMO"
        }));
        // MED16 is linked to provider 1, so the favourites below belong to that provider.
        var cliente = Cliente(Medico);

        // The name search "medico" is expected to find provider 1 first.
        using var prestador = await Json(await cliente.GetAsync("/PrestadorServico?psvNome=medico"));
        await cliente.PostAsJsonAsync("/PrestadorServico/exames-favoritos", new { exmCod = 1601 });
        using var favoritos = await Json(await cliente.GetAsync("/PrestadorServico/exames-favoritos"));
        // Posting the same exam a second time removes it instead of adding a duplicate.
        await cliente.PostAsJsonAsync("/PrestadorServico/exames-favoritos", new { exmCod = 1601 });
        var depois = await cliente.GetAsync("/PrestadorServico/exames-favoritos");

        Assert.Equal(1, prestador.RootElement[0].GetProperty("psvCod").GetInt32());
        Assert.Equal(1601m, Assert.Single(favoritos.RootElement.EnumerateArray()).GetProperty("exmCod").GetDecimal());
        // With no favourites left, the list answers 204; `depois` is read without `Json` because
        // there is no body.
        Assert.Equal(HttpStatusCode.NoContent, depois.StatusCode);
    }

    [Fact]
    public async Task Prestador_PendenciasDoPacienteNoPeriodoEStatus()
    {
        Garantir(db => db.Pacs.Any(p => p.PacReg == 1602), db =>
        {
            db.Pacs.Add(new Pac { PacReg = 1602, PacNome = "PACIENTE 16", PacDreg = DateTime.Today });
            // The three pending items are: one pending inside the searched month, one inside it
            // but with status F, and one pending after the month. Only the first should match.
            foreach (var (dthr, status) in new[] { (new DateTime(2026, 1, 10, 8, 0, 0), "P"), (new DateTime(2026, 1, 11, 8, 0, 0), "F"), (new DateTime(2026, 3, 1, 8, 0, 0), "P") })
                db.Rcls.Add(new Rcl { RclPac = 1602, RclTpcod = "S", RclCod = "HEMO", RclDthr = dthr, RclMed = 1, RclIndAss = "N", RclStat = status });
        });

        using var json = await Json(await Cliente().GetAsync(
            "/PrestadorServico/minhas-pendencias?pacReg=1602&psvCod=1&rclAss=N&smkCod=HEMO&dataInicial=2026-01-01&dataFinal=2026-01-31&rclStatus=P"));

        var pendencia = Assert.Single(json.RootElement.EnumerateArray());
        // The service label comes from the seed's HEMO row, joined to the pending item.
        Assert.Equal(("PACIENTE 16", "HEMOGRAMA"), (pendencia.GetProperty("pacNome").GetString(), pendencia.GetProperty("smkRot").GetString()));
        Assert.Equal(new DateTime(2026, 1, 10, 8, 0, 0), pendencia.GetProperty("rclDthr").GetDateTime());
    }

    [Fact]
    public async Task Cid_BuscaIgnoraExcluidosEExigeFiltro()
    {
        Garantir(db => db.Cids.Any(c => c.CidCod == "Z16"), db =>
        {
            db.Cids.Add(new Cid { CidCod = "Z16", CidTip = "C", CidNome = "DOENCA DEZESSEIS" });
            // This row matches the same search word but is logically deleted, so it must not
            // appear.
            db.Cids.Add(new Cid { CidCod = "Z161", CidTip = "C", CidNome = "DOENCA DEZESSEIS ANTIGA", CidDelLogica = "S" });
            // Provider 1 marks Z16 as a favourite, which is what `/Cid/favorito` reads.
            db.Cdfs.Add(new Cdf { CdfPsvCod = 1, CdfCidTip = "C", CdfCidCod = "Z16" });
        });
        var cliente = Cliente();

        // Without `busca`, the search answers 204 instead of listing every code.
        var semFiltro = await cliente.GetAsync("/Cid");
        using var busca = await Json(await cliente.GetAsync("/Cid?busca=dezesseis"));
        using var favoritos = await Json(await cliente.GetAsync("/Cid/favorito?psvCod=1"));

        Assert.Equal(HttpStatusCode.NoContent, semFiltro.StatusCode);
        Assert.Equal(new[] { "Z16" }, busca.RootElement.EnumerateArray().Select(c => c.GetProperty("cidCod").GetString()).ToArray());
        Assert.Equal(new[] { "Z16" }, favoritos.RootElement.EnumerateArray().Select(c => c.GetProperty("cidCod").GetString()).ToArray());
    }

    [Fact]
    public async Task Cid_BuscaTrazOTipoDoCodigo()
    {
        Garantir(db => db.Cids.Any(c => c.CidCod == "Y16"), db => db.Cids.Add(new Cid { CidCod = "Y16", CidTip = "S", CidNome = "MOLESTIA TIPADA" }));

        using var busca = await Json(await Cliente().GetAsync("/Cid?busca=molestia tipada"));

        // The type is trimmed because the stored value may be padded.
        Assert.Equal("S", Assert.Single(busca.RootElement.EnumerateArray()).GetProperty("cidTip").GetString()?.Trim());
    }

    // ---- Users, access, settings, colours ---------------------------------------------------

    [Fact]
    public async Task Ini_ParametroGravadoSubstituidoELidoDeVoltaComPadraoParaOAusente()
    {
        var cliente = Cliente();

        // The first write creates the parameter, and the second replaces its value under the same
        // session and key.
        var gravar = await cliente.PostAsJsonAsync("/Ini", new[] { new { sessao = "T17", parametro = "COR", valor = "AZUL", descr = "COR 17" } });
        var substituir = await cliente.PostAsJsonAsync("/Ini", new[] { new { sessao = "T17", parametro = "COR", valor = "VERDE", descr = "COR 17" } });
        // A write without `descr` is refused with 490.
        var semDescricao = await cliente.PostAsJsonAsync("/Ini", new[] { new { sessao = "T17", parametro = "COR", valor = "ROXO" } });
        // The batch read returns one value per request. For a key with no row, the request's
        // `valorDefault` comes back.
        using var lote = await Json(await cliente.PostAsJsonAsync("/Ini/BuscarLote", new[]
        {
            new { sessao = "T17", parametro = "COR", valorDefault = "X" },
            new { sessao = "T17", parametro = "AUSENTE", valorDefault = "PADRAO" }
        }));

        Assert.Equal((HttpStatusCode.OK, HttpStatusCode.OK), (gravar.StatusCode, substituir.StatusCode));
        Assert.Equal(490, (int)semDescricao.StatusCode);
        Assert.Equal(new[] { "VERDE", "PADRAO" }, lote.RootElement.EnumerateArray().Select(i => i.GetProperty("valor").GetString()).ToArray());
        // Replacing kept a single row for the key instead of adding one.
        Assert.Equal(1, Banco(db => db.Inis.Count(i => i.IniIngCod == "T17" && i.IniCod == "COR")));
    }

    /// <summary>
    /// ControleDeAcessoService.BuscaPermissaoAsync: CPG_AUT is open to all, the configuration
    /// functions to group ADM, a function with no rules is open unless blocked, a group rule is met
    /// through an extra group (USG) at the rule's level or the user's own group and level, and a
    /// personal rule (UAF) denies or grants on top while in force.
    /// </summary>
    [Theory]
    [InlineData("NINGUEM17", "CPG_AUT", true)]
    [InlineData("NINGUEM17", "F17LIVRE", false)]
    [InlineData("ADMIN", "F17LIVRE", true)]
    [InlineData("ADMIN", "F17BLOQ", false)]
    [InlineData("ADMIN", "CFODONTO", true)]
    [InlineData("U17B", "CFODONTO", false)]
    [InlineData("U17A", "F17GRP", true)]
    [InlineData("U17B", "F17GRP", false)]
    [InlineData("U17C", "F17GRP", false)]
    [InlineData("U17D", "F17GRP", true)]
    [InlineData("U17E", "F17GRP", false)]
    public async Task ControleDeAcesso_RegrasDePermissao(string login, string funcao, bool autorizado)
    {
        // How each case is met. U17A belongs to G17X but holds G17 at level 7 through USG, which
        // meets the level-5 rule; U17B holds it at level 3 and fails. U17C meets the rule in its
        // own group at level 5, but its UAF "N" denies. U17D, at level 2, is granted by UAF "S".
        // U17E's grant has expired, so level 2 fails. F17LIVRE has no row at all: ADMIN passes,
        // and the unknown login NINGUEM17 does not.
        Garantir(db => db.Grps.Any(g => g.GrpCod == "G17"), db =>
        {
            db.Grps.Add(new Grp { GrpCod = "G17", GrpDescr = "GRUPO 17", GrpDelLogica = "N" });
            db.Grps.Add(new Grp { GrpCod = "G17X", GrpDescr = "OUTRO 17", GrpDelLogica = "N" });
            db.Fncs.Add(new Fnc { FncCod = "F17BLOQ", FncDescr = "BLOQUEADA", FncBloq = "S" });
            db.Fncs.Add(new Fnc { FncCod = "F17GRP", FncDescr = "POR GRUPO" });
            // CFODONTO is blocked, yet ADMIN (group ADM) is expected to pass it while U17B is not,
            // so the ADM check for configuration functions comes before the block.
            db.Fncs.Add(new Fnc { FncCod = "CFODONTO", FncDescr = "CONFIGURACAO", FncBloq = "S" });
            db.Acss.Add(new Acs { AcsFncCod = "F17GRP", AcsGrpCod = "G17", AcsNivel = "5" });
            // `UsrCod` is a short, hence the cast from the tuple's int.
            foreach (var (usuario, codigo, grupo, nivel) in new[] { ("U17A", 171, "G17X", "1"), ("U17B", 172, "G17X", "1"), ("U17C", 173, "G17", "5"), ("U17D", 174, "G17", "2"), ("U17E", 175, "G17", "2") })
                db.Usrs.Add(new Usr { UsrLogin = usuario, UsrCod = (short)codigo, UsrGrp = grupo, UsrNome = usuario, UsrNivel = nivel, UsrStatus = "A", UsrAtivoSn = true });
            // Extra group memberships, in force from yesterday to tomorrow.
            foreach (var (usuario, nivel) in new[] { ("U17A", "7"), ("U17B", "3") })
                db.Usgs.Add(new Usg
                {
                    UsgUsrLogin = usuario, UsgGrpCod = "G17", UsgNivel = nivel, UsgDthrReg = DateTime.Now, UsgUsrLoginReg = "ADMIN",
                    UsgDtIniVigencia = DateTime.Now.AddDays(-1), UsgDtFimVigencia = DateTime.Now.AddDays(1)
                });
            // The three personal rules: a denial for U17C, a grant for U17D, and a grant for U17E
            // that ended yesterday.
            db.Uafs.Add(new Uaf { UafFncCod = "F17GRP", UafUsrLogin = "U17C", UafIndAcesso = "N" });
            db.Uafs.Add(new Uaf { UafFncCod = "F17GRP", UafUsrLogin = "U17D", UafIndAcesso = "S" });
            db.Uafs.Add(new Uaf { UafFncCod = "F17GRP", UafUsrLogin = "U17E", UafIndAcesso = "S", UafDtFimVigencia = DateTime.Now.AddDays(-1) });
        });

        using var json = await Json(await Cliente().GetAsync($"/ControleDeAcesso?login={login}&fncCod={funcao}"));

        Assert.Equal(autorizado, json.RootElement.GetProperty("autorizado").GetBoolean());
    }

    [Fact]
    public async Task AtalhoMenu_SoUmGrupoPorVezESubstituiOsDoGrupo()
    {
        var cliente = Cliente();

        // One call that mixes two groups is refused with 490.
        var misturado = await cliente.PostAsJsonAsync("/Ini/atalho-menu", new[] { new { grpCod = "ADM", smkCod = "HEMO", smkTipo = "S" }, new { grpCod = "G17X", smkCod = "GLI", smkTipo = "S" } });
        await cliente.PostAsJsonAsync("/Ini/atalho-menu", new[] { new { grpCod = "ADM", smkCod = "HEMO", smkTipo = "S" } });
        // Each call replaces all of the group's shortcuts, so the GLI call leaves GLI alone and
        // HEMO is gone.
        await cliente.PostAsJsonAsync("/Ini/atalho-menu", new[] { new { grpCod = "ADM", smkCod = "GLI", smkTipo = "S" } });
        using var atalhos = await Json(await cliente.GetAsync("/Ini/atalho-menu?grpCod=ADM"));

        Assert.Equal(490, (int)misturado.StatusCode);
        // The shortcut is read back with its service's label, GLICOSE, rather than its code.
        Assert.Equal(new[] { "GLICOSE" }, atalhos.RootElement.EnumerateArray().Select(a => a.GetProperty("smkRot").GetString()).ToArray());
    }

    [Fact]
    public async Task Customizacao_CoresGravadasSubstituidasEInativadas()
    {
        var cliente = Cliente();

        await cliente.PostAsJsonAsync("/Customizacao/gravar-cores", new { str = Unidade, dados = "{\"cor\":\"#fff\"}" });
        // The second write replaces the first; the count below shows one row per unit.
        await cliente.PostAsJsonAsync("/Customizacao/gravar-cores", new { str = Unidade, dados = "{\"cor\":\"#000\"}" });
        using var cores = await Json(await cliente.GetAsync($"/Customizacao/consultar-cores?str={Unidade}"));
        var inativar = await cliente.PatchAsync($"/Customizacao/inativar?str={Unidade}", null);
        // Inactivating an already inactive unit answers 400.
        var inativarDenovo = await cliente.PatchAsync($"/Customizacao/inativar?str={Unidade}", null);
        using var depois = await Json(await cliente.GetAsync($"/Customizacao/consultar-cores?str={Unidade}"));

        Assert.Equal("{\"cor\":\"#000\"}", cores.RootElement.GetProperty("dados").GetString());
        Assert.Equal(1, Banco(db => db.Lcs.Count(l => l.LcsStr == Unidade)));
        Assert.Equal(HttpStatusCode.OK, inativar.StatusCode);
        Assert.Equal(HttpStatusCode.BadRequest, inativarDenovo.StatusCode);
        // Once inactivated, the unit's colours read back as null.
        Assert.Equal(JsonValueKind.Null, depois.RootElement.GetProperty("dados").ValueKind);
    }

    [Fact]
    public async Task Customizacao_CoresGravadasDepoisDeInativadasVoltamAtivas()
    {
        var cliente = Cliente();

        // A unit code used only here, so the single-row count is not affected by the other colours
        // test.
        await cliente.PostAsJsonAsync("/Customizacao/gravar-cores", new { str = "C17", dados = "{\"cor\":\"#fff\"}" });
        await cliente.PatchAsync("/Customizacao/inativar?str=C17", null);
        // Saving after an inactivation succeeds and makes the colours active again.
        var gravar = await cliente.PostAsJsonAsync("/Customizacao/gravar-cores", new { str = "C17", dados = "{\"cor\":\"#123\"}" });
        using var cores = await Json(await cliente.GetAsync("/Customizacao/consultar-cores?str=C17"));

        Assert.Equal(HttpStatusCode.OK, gravar.StatusCode);
        Assert.Equal("{\"cor\":\"#123\"}", cores.RootElement.GetProperty("dados").GetString());
        // The same row is reused on reactivation instead of adding another one.
        Assert.Equal(1, Banco(db => db.Lcs.Count(l => l.LcsStr == "C17")));
    }

    [Fact]
    public async Task Usuario_BuscaTrazONomeDoPrestadorEOGrupo()
    {
        var cliente = Cliente();

        using var usuario = await Json(await cliente.GetAsync($"/Usuario?usrLogin={Medico}"));
        using var grupos = await Json(await cliente.GetAsync($"/Usuario/grupos?usrLogin={Medico}"));

        // The user search brings the name of the linked provider: provider 1 for MED16.
        Assert.Equal("MEDICO RESPONSAVEL", Assert.Single(usuario.RootElement.EnumerateArray()).GetProperty("psvNome").GetString());
        // MED16 belongs to the one group given by the constructor; the stored code is padded and
        // is trimmed.
        Assert.Equal("ADM", Assert.Single(grupos.RootElement.EnumerateArray()).GetProperty("grpCod").GetString().Trim());
    }

    [Fact]
    public async Task Usuario_GruposDeLoginInexistente_NenhumGrupo()
    {
        // A login with no row answers 204 instead of an empty list.
        var resposta = await Cliente().GetAsync("/Usuario/grupos?usrLogin=NINGUEM17");

        Assert.Equal(HttpStatusCode.NoContent, resposta.StatusCode);
    }

    // ---- helpers ----

    private HttpClient Cliente(string usuario = null) => _factory.Cliente(usuario ?? Admin, Unidade);

    /// <summary>
    /// A 204 passes the check below but has an empty body, which `JsonDocument.Parse` rejects, so
    /// tests that expect 204 read the response directly. The caller owns the returned document and
    /// disposes it.
    /// </summary>
    private static async Task<JsonDocument> Json(HttpResponseMessage resposta)
    {
        var texto = await resposta.Content.ReadAsStringAsync();
        // 490 is let through alongside success codes because it carries a JSON `aviso`. The
        // failure message shows the status and body.
        Assert.True(resposta.IsSuccessStatusCode || (int)resposta.StatusCode == 490, $"{(int)resposta.StatusCode}: {texto}");
        return JsonDocument.Parse(texto);
    }

    /// <summary>
    /// Runs a query through the factory, so assertions read what the API actually saved.
    /// </summary>
    private T Banco<T>(Func<SmartDbContext, T> consulta) => _factory.Banco(consulta);

    /// <summary>
    /// Static, so it is shared by every instance of this class, one per test; it serialises the
    /// check-then-insert in `Garantir`.
    /// </summary>
    private static readonly object Trava = new();

    /// <summary>Adds rows once per database: when <paramref name="existe"/> is false.</summary>
    private void Garantir(Func<SmartDbContext, bool> existe, Action<SmartDbContext> incluir)
    {
        // Without the lock, two tests could both find no row and both insert it.
        lock (Trava)
        {
            // A scope of its own gives a fresh context for each seeding step, so nothing tracked
            // leaks between calls.
            using var scope = _factory.Services.CreateScope();
            var db = scope.ServiceProvider.GetRequiredService<SmartDbContext>();
            // The check runs against what is already saved, so rows from an earlier call are not
            // added again.
            if (existe(db)) return;
            incluir(db);
            // Saves everything added by `incluir`. Raw SQL run inside `incluir` has already taken
            // effect by this point.
            db.SaveChanges();
        }
    }
}
