/*
 * Drives the prescription, exam-order, service-order and budget endpoints over HTTP against one
 * shared database owned by the class fixture, then checks both the JSON answers and the stored
 * rows. Each test uses its own patient register, so tests that share the database do not read each
 * other's rows. Catalogue and setup rows are written through Gravar, which opens a fresh DI scope,
 * runs the given edits and saves once; Banco reads through the fixture. Most setup helpers first
 * check whether their row already exists, because the constructor and theory rows run them again
 * on the same database. Settings changed with Ini stay in the database, so tests that switch an
 * order setting on switch it back in a finally block.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Smart.ServidorIntegracao;

namespace BackEnd.Tests;

/// <summary>
/// Smart.Api's prescriptions, exam orders, service orders and budgets (Prescricao with the
/// e-prescription calls, PedidoExame, Os, Orcamento) through the real program on the SQLite
/// stand-in. The catalogue rows a job reads but no job creates (patient, attending sector, drugs,
/// exams) are added here through the program's own SmartDbContext; registers and codes start at 77
/// so they stay apart from the seed.
/// </summary>
[Collection("Programas")]
public class ApiPedidosTests : IClassFixture<SmartApiFactory>
{
    /// <summary>
    /// Sector sent both as the login sector and as the setorLogado header on every client from
    /// Cliente, and used as the performing sector of several catalogue services.
    /// </summary>
    private const string Setor = "001";
    /// <summary>
    /// Sector created in Catalogo with StrTipoAtende "A"; NovaOs and Item default to it, so service
    /// orders and their lines land in a sector that accepts attendance.
    /// </summary>
    private const string SetorAtendimento = "771";
    /// <summary>
    /// Sector created in Catalogo with StrTipoAtende "N"; only the invalid-order case that expects
    /// the "not an attendance sector" notice uses it.
    /// </summary>
    private const string SetorSemAtendimento = "772";
    /// <summary>
    /// Prescriber code used as requester, responsible, signer and item prescriber; the assertions
    /// expect its name to read MEDICO RESPONSAVEL and its state to be SP.
    /// </summary>
    private const int Medico = 1;
    /// <summary>
    /// Prescriber that Catalogo creates with no state; it triggers the e-prescription state notice,
    /// and as a filter value it matches nothing of prescriber 1.
    /// </summary>
    private const int PrescritorSemUf = 77;
    /// <summary>
    /// Shared across every test of the class by IClassFixture, so its database keeps the rows of
    /// earlier tests; the distinct patient registers keep tests apart.
    /// </summary>
    private readonly SmartApiFactory _factory;

    public ApiPedidosTests(SmartApiFactory factory)
    {
        // Must be set before Catalogo, because Catalogo writes through a scope taken from the
        // factory's services.
        _factory = factory;
        // Runs before every test because the framework builds a new instance of the class per
        // test; Catalogo returns early once the sector 771 row exists, so the rows are added only
        // once per database.
        Catalogo();
    }

    // ---------- Prescriptions ----------

    [Fact]
    public async Task Prescricao_GravaReceitaEmNovaApm_EListaOsItensDaApm()
    {
        // NovoPaciente skips the insert when the register already exists, so a rerun on the same
        // database does not fail on a duplicate key.
        NovoPaciente(7701, "F");

        // aberturaApm asks for a new APM with the given responsible, signer, start time, area,
        // type and day count, and its items are saved into it; the item is a diet taken from the
        // Adp row DIETA77.
        var gravar = await Cliente().PostAsJsonAsync("/Prescricao", new
        {
            itens = new[] { new { pscPac = 7701, pscHsp = 0, pscMed = Medico, pscTip = "D", pscAdp = "DIETA77", pscQtd = "1" } },
            aberturaApm = new { psvCodResp = Medico, psvCodAss = Medico, dtApm = DateTime.Today.AddHours(8), area = "M", tipo = "P", dias = 1 }
        });

        Assert.Equal(HttpStatusCode.OK, gravar.StatusCode);
        Assert.True(await gravar.Content.ReadFromJsonAsync<bool>());
        // Single also proves the save opened exactly one APM for the patient; its number is what
        // the GET below needs.
        var apm = Banco(db => db.Apms.AsNoTracking().Single(a => a.ApmPac == 7701));
        Assert.Equal("P", apm.ApmTipo);

        // The items are fetched by patient, stay and APM number; stay 0 is the same value the item
        // was saved with.
        var itens = await Cliente().GetAsync($"/Prescricao?apmPacReg=7701&apmHsp=0&apmNum={apm.ApmNum}");

        Assert.Equal(HttpStatusCode.OK, itens.StatusCode);
        using var json = JsonDocument.Parse(await itens.Content.ReadAsStringAsync());
        var item = Assert.Single(json.RootElement.EnumerateArray());
        Assert.Equal("D", item.GetProperty("pscTip").GetString());
        // The first item saved into a new APM gets number 1.
        Assert.Equal(1, item.GetProperty("pscNum").GetInt32());
    }

    /// <summary>Items the front end discarded come in itensExcluidos: they are deleted, and so is their APM once empty.</summary>
    [Fact]
    public async Task Prescricao_SoItensExcluidos_RemoveOsItensEAApmVazia()
    {
        // The first save creates the APM and its one item; the second request then removes them by
        // the key read back from the database.
        NovoPaciente(7704, "F");
        await Cliente().PostAsJsonAsync("/Prescricao", new
        {
            itens = new[] { new { pscPac = 7704, pscHsp = 0, pscMed = Medico, pscTip = "D", pscAdp = "DIETA77", pscQtd = "1" } },
            aberturaApm = new { psvCodResp = Medico, psvCodAss = Medico, dtApm = DateTime.Today.AddHours(8), area = "M", tipo = "P", dias = 1 }
        });
        // The item's stay, number and pscAsc are read back so that itensExcluidos names the exact
        // stored row.
        var psc = Banco(db => db.Pscs.AsNoTracking().Single(p => p.PscPac == 7704));

        // itens is empty and no aberturaApm is sent, so the request only deletes.
        var resposta = await Cliente().PostAsJsonAsync("/Prescricao", new
        {
            itens = Array.Empty<object>(),
            itensExcluidos = new[] { new { pscPac = 7704, pscHsp = psc.PscHsp, pscNum = psc.PscNum, pscAsc = psc.PscAsc } }
        });

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        // Both checks scan the whole patient: no item row and no APM row may be left.
        Assert.False(Banco(db => db.Pscs.AsNoTracking().Any(p => p.PscPac == 7704)));
        Assert.False(Banco(db => db.Apms.AsNoTracking().Any(a => a.ApmPac == 7704)));
    }

    /// <summary>The search joins drugs and procedures: each catalogue entry comes back once.</summary>
    [Theory]
    [InlineData("dipirona 77", "M", "DIPI77")]
    [InlineData("dieta 77", "D", "DIETA77")]
    public async Task Prescricao_BuscaMedicamentos_RespondeCadaItemDoCatalogoUmaVez(string filtro, string tipo, string codigo)
    {
        // EscapeDataString turns the space into %20; the lowercase filter still finds the
        // uppercase catalogue names, so the search must ignore case.
        var resposta = await Cliente().GetAsync("/Prescricao/buscar-medicamentos?filtro=" + Uri.EscapeDataString(filtro));

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        // Single is the point of the test: the drug DIPIRONA 77 comes from the Bul rows and the
        // diet from the Adp rows, and the joined search must return each only once.
        var item = Assert.Single(json.RootElement.EnumerateArray());
        Assert.Equal(tipo, item.GetProperty("tipoItem").GetString());
        Assert.Equal(codigo, item.GetProperty("codigo").GetString());
    }

    /// <summary>
    /// Each row names the case, the custom status expected and the start of the notice text; 491
    /// and 490 are kept apart only by their number here.
    /// </summary>
    [Theory]
    [InlineData("sem-itens", 491, "Objeto de receita sem itens.")]
    [InlineData("medicamento-sem-dose", 490, "Você precisa definir a dose do medicamento.")]
    [InlineData("item-de-receita-mevo", 490, "Não é permitido criar itens vinculados a uma receita externa Mevo")]
    public async Task Prescricao_ReceitaInvalida_RespondeOAviso(string caso, int status, string mensagem)
    {
        // Patient 7702 is saved as male; none of the three cases depends on sex.
        NovoPaciente(7702, "M");
        // The dose case omits pscDose; every other case carries pscCodIntegraNexodata 99, which
        // ties the item to an external receipt that the endpoint refuses to extend.
        object item = caso switch
        {
            "medicamento-sem-dose" => new { pscPac = 7702, pscHsp = 0, pscMed = Medico, pscTip = "M", pscCod = "DIPI77" },
            _ => new { pscPac = 7702, pscHsp = 0, pscMed = Medico, pscTip = "M", pscCod = "DIPI77", pscCodIntegraNexodata = 99 }
        };
        // For "sem-itens" the item built above is discarded and an empty array is posted instead.
        var itens = caso == "sem-itens" ? Array.Empty<object>() : new[] { item };

        // This aberturaApm sends no area, type or day count, so the refusals come from the item
        // checks and not from missing APM data.
        var resposta = await Cliente().PostAsJsonAsync("/Prescricao", new { itens, aberturaApm = new { psvCodResp = Medico, psvCodAss = Medico, dtApm = DateTime.Today.AddHours(8) } });

        Assert.Equal(status, (int)resposta.StatusCode);
        // StartsWith leaves room for text appended after the notice; Aviso reads the "aviso"
        // property of the error body.
        Assert.StartsWith(mensagem, Aviso(await resposta.Content.ReadAsStringAsync()));
    }

    /// <summary>
    /// The e-prescription service is called by the front end; the API stores what it returned: the
    /// receipt, its PDF and its drugs, as a new APM of type "A" whose items carry the receipt id.
    /// The record view then merges each drug's dosage from the stored receipt.
    /// </summary>
    [Fact]
    public async Task Prescricao_MevoGravarReceita_GravaAApmExternaEOHistoricoTrazAPosologia()
    {
        // The payload below is what the front end got back from the e-prescription service; the
        // API only stores it and makes no outside call here.
        NovoPaciente(7703, "F");
        var receita = new
        {
            idPrescricao = 7703,
            docCertDigital = false,
            referenciaInterna = "REF-7703",
            pdfBase64 = Convert.ToBase64String(Encoding.ASCII.GetBytes("%PDF-1.4 receita")),
            urlModal = "http://127.0.0.1/receita",
            pacReg = 7703,
            psvCod = Medico,
            hspNum = 0,
            tipoDocumento = "RECEITA",
            medicamentos = new[] { new { idPrescricaoMedicamento = 1, nome = "DIPIRONA", label = "DIPIRONA 500MG", posologia = "1 CP DE 6/6H", quantidade = 10, unidade = "CP" } }
        };

        // The receipt goes straight to the store endpoint; no aberturaApm is needed because the
        // endpoint opens the APM itself.
        var gravar = await Cliente().PostAsJsonAsync("/Prescricao/mevo-gravar-receita", receita);

        Assert.Equal(HttpStatusCode.OK, gravar.StatusCode);
        var apm = Banco(db => db.Apms.AsNoTracking().Single(a => a.ApmPac == 7703));
        Assert.Equal("A", apm.ApmTipo);
        // The receipt id 7703 is kept on the APM, which is how the stored receipt is found again
        // later.
        Assert.Equal(7703, apm.ApmCodIntegraNexodata);
        // Ordered by item number, the APM holds an "I" item and then the single drug as an "M"
        // item, so one receipt yields two item rows.
        Assert.Equal(new[] { "I", "M" }, Banco(db => db.Pscs.AsNoTracking().Where(p => p.PscPac == 7703).OrderBy(p => p.PscNum).Select(p => p.PscTip).ToList()));

        // The detail endpoint takes a JSON body with APM number, patient and stay instead of a
        // query string.
        var detalhe = await Cliente().PostAsJsonAsync("/Prescricao/prescricao-paciente", new { apmNum = apm.ApmNum, apmPac = 7703, apmHsp = 0 });

        Assert.Equal(HttpStatusCode.OK, detalhe.StatusCode);
        using var json = JsonDocument.Parse(await detalhe.Content.ReadAsStringAsync());
        // Single over the "M" items picks the drug line, leaving out the "I" line.
        var medicamento = json.RootElement.GetProperty("pscItem").EnumerateArray().Single(p => p.GetProperty("pscTip").GetString() == "M");
        // The dosage is not a column the item was saved with; it is merged in from the stored
        // receipt's drug list.
        Assert.Equal("1 CP DE 6/6H", medicamento.GetProperty("pscMevoPosologia").GetString());
    }

    /// <summary>
    /// The opening request for the e-prescription service: patient, prescriber and the logged unit's
    /// establishment; the prescriber's state is required.
    /// </summary>
    [Theory]
    [InlineData(Medico, 200, null)]
    [InlineData(PrescritorSemUf, 490, "O campo UF do prestador precisa ser informado para usar a integração Mevo.")]
    public async Task Prescricao_MevoRequestInicial_MontaOPedidoDoPrescritorComUf(int psvCod, int status, string mensagem)
    {
        // The request only reads the patient, so an existing register is enough.
        NovoPaciente(7705, "F");

        // Prescriber 1 has a state and yields the request; prescriber 77 has none and must yield
        // status 490 with the notice.
        var resposta = await Cliente().GetAsync($"/Prescricao/mevo-obter-request-inicial?apmPacReg=7705&psvCod={psvCod}");

        Assert.Equal(status, (int)resposta.StatusCode);
        var corpo = await resposta.Content.ReadAsStringAsync();
        // The success row has a null message, so only failure rows check the notice and stop.
        if (mensagem != null)
        {
            Assert.Equal(mensagem, Aviso(corpo));
            return;
        }
        // This endpoint's JSON keeps PascalCase names (Paciente, Medico); GetProperty is
        // case-sensitive, so camelCase lookups would throw here.
        using var json = JsonDocument.Parse(corpo);
        // The patient's external reference is the register written as a string.
        Assert.Equal("7705", json.RootElement.GetProperty("Paciente").GetProperty("ReferenciaExterna").GetString());
        Assert.Equal("SP", json.RootElement.GetProperty("Medico").GetProperty("RegistroProfissional").GetProperty("UF").GetString());
        // The establishment name comes from the unit of the logged-in sector, not from the
        // request.
        Assert.Equal("CLINICA SMART", json.RootElement.GetProperty("Estabelecimento").GetProperty("Nome").GetString());
    }

    /// <summary>
    /// A drug saved without ignorarAvisos goes through the clinical checks (allergy, restriction by
    /// diagnosis) and is saved: no restriction is registered for it here. Its dose is not a number,
    /// so the daily-dose check, whose SQL the stand-in can't run, is skipped.
    /// </summary>
    [Fact]
    public async Task Prescricao_MedicamentoSemIgnorarAvisos_PassaPelasRestricoesEGrava()
    {
        NovoPaciente(7706, "F");
        // The three rows give the codes that pscUnid, pscVia and pscUso refer to; each Gravar call
        // opens a new scope, so running these adds twice would hit a duplicate key.
        Gravar(db =>
        {
            db.Buns.Add(new Bun { BunCod = "CP77", BunNome = "COMPRIMIDO", BunStatus = "A" });
            db.Bvis.Add(new Bvi { BviCod = "VO77", BviNome = "ORAL", BviStatus = "A" });
            // BusQtDia 4 is the number of doses a day for the 6/6H schedule; it is only used once
            // the dose is a number.
            db.Buss.Add(new Bus { BusCod = "6H77", BusNome = "6/6H", BusQtDia = 4, BusStatus = "A" });
        });

        // No ignorarAvisos flag is sent, so the save goes through the allergy and diagnosis
        // checks; the dose "1 CP" is not numeric, so the daily-dose step is skipped.
        await GravarReceita(7706, new { pscPac = 7706, pscHsp = 0, pscMed = Medico, pscTip = "M", pscCod = "DIPI77", pscDose = "1 CP", pscUnid = "CP77", pscVia = "VO77", pscUso = "6H77" });

        // The item is stored with its dose text unchanged, which shows none of the checks stopped
        // the save.
        Assert.Equal("1 CP", Banco(db => db.Pscs.AsNoTracking().Single(p => p.PscPac == 7706).PscDose));
    }

    /// <summary>
    /// The IMD check of a drug for an admitted patient whose team is active reads the team's rules
    /// by date and the patient's IPs: with no IP there is no notice, even when another patient's IP
    /// has a notice rule.
    /// </summary>
    [Fact]
    public async Task Prescricao_InteracoesImd_PacienteSemIpNaoTemAviso()
    {
        // Register 7710 is also used by the signed-APM test; NovoPaciente skips the second insert.
        NovoPaciente(7710, "F");
        // IMD_EQUIPE switches on the team-based check for this team code; the value is never
        // reset, so later reads of this setting see it.
        Ini("ASSIST", "IMD_EQUIPE", "EQIMD77");
        Gravar(db =>
        {
            // An APM numbered 77 gives the patient a prescription for the check to find.
            db.Apms.Add(new Apm { ApmPac = 7710, ApmHsp = 0, ApmNum = 77, ApmMed = Medico, ApmDthr = DateTime.Today });
            db.Adps.Add(new Adp { AdpTipo = "EQP", AdpCod = "EQ77", AdpNome = "EQUIPE 77", AdpInd = "A" });
            // ExecuteSql turns the interpolated date into a parameter and, like ExecuteSqlRaw,
            // runs at once, before SaveChanges stores the rows added above.
            db.Database.ExecuteSql($"INSERT INTO paga (paga_apm, paga_dthr, paga_num, paga_equipe, paga_str_cod) VALUES (77, {DateTime.Today}, 1, 'EQ77', '771')");
            db.Database.ExecuteSqlRaw("INSERT INTO apcp (apcp_filial_praptor_str_cod) VALUES ('771')");
            // This IP row belongs to register 7711, not to 7710, and its ticket has a DCAVISAR
            // rule, so a check that leaked other patients' IPs would return a notice.
            db.Database.ExecuteSqlRaw("INSERT INTO ip (ip_rio_id, ip_hepid, ip_pac_reg, ip_num, ip_observacao) VALUES (7711, '99970', 7711, 1, 'TICKET77')");
            db.Database.ExecuteSqlRaw("INSERT INTO optip (optip_ticket, optip_interacao, optip_ticket2) VALUES ('TICKET77', 'DCAVISAR', 'AVISO 77')");
        });

        // The repository is resolved from a fresh scope and called directly, to test the query
        // without going through a controller.
        using var scope = _factory.Services.CreateScope();
        var interacoes = await scope.ServiceProvider.GetRequiredService<IPrescricaoRepository>().BuscarInteracoesImdAsync("DIPI77", 7710, 0);

        // With no IP of patient 7710, the answer must be empty despite the notice rule stored for
        // the other ticket.
        Assert.Empty(interacoes);
    }

    /// <summary>
    /// The patient's own IP gives its ticket's notice; with no discharge row and no IP of exactly
    /// the blood-bank hepid, the current IP number is taken as 0.
    /// </summary>
    [Fact]
    public async Task Prescricao_InteracoesImd_IpDoPacienteDaOAvisoDoTicket()
    {
        // Same setup shape as the test above, but here the IP row belongs to the patient.
        NovoPaciente(7712, "F");
        Ini("ASSIST", "IMD_EQUIPE", "EQIMD77");
        Gravar(db =>
        {
            // Setting PacRioId to 7712 links the patient to the IP row inserted below, whose
            // ip_rio_id and ip_pac_reg are both 7712.
            db.Pacs.Single(p => p.PacReg == 7712).PacRioId = 7712;
            db.Apms.Add(new Apm { ApmPac = 7712, ApmHsp = 0, ApmNum = 78, ApmMed = Medico, ApmDthr = DateTime.Today });
            db.Adps.Add(new Adp { AdpTipo = "EQP", AdpCod = "EQ78", AdpNome = "EQUIPE 78", AdpInd = "A" });
            // This paga row names team EQ78 and leaves paga_str_cod out.
            db.Database.ExecuteSql($"INSERT INTO paga (paga_apm, paga_dthr, paga_num, paga_equipe) VALUES (78, {DateTime.Today}, 1, 'EQ78')");
            db.Database.ExecuteSqlRaw("INSERT INTO ip (ip_rio_id, ip_hepid, ip_pac_reg, ip_num, ip_observacao) VALUES (7712, '999299998', 7712, 1, 'TICKET78')");
            db.Database.ExecuteSqlRaw("INSERT INTO optip (optip_ticket, optip_interacao, optip_ticket2) VALUES ('TICKET78', 'DCAVISAR', 'AVISO 78')");
        });

        using var scope = _factory.Services.CreateScope();
        var interacoes = await scope.ServiceProvider.GetRequiredService<IPrescricaoRepository>().BuscarInteracoesImdAsync("DIPI77", 7712, 0);

        // Single asserts one interaction; TextoPrioritario carries the optip_ticket2 text of the
        // patient's own ticket.
        Assert.Equal("AVISO 78", Assert.Single(interacoes).TextoPrioritario);
    }

    /// <summary>A procedure item keeps its code in PscAdp: the APM's items show that code and its catalogue label.</summary>
    [Fact]
    public async Task Prescricao_ItemDeProcedimento_TrazCodigoENomeDoCatalogo()
    {
        NovoPaciente(7707, "F");
        Gravar(db =>
        {
            // The guard keeps a rerun from inserting the same procedure code twice.
            if (!db.Adps.Any(a => a.AdpCod == "CURA77"))
                db.Adps.Add(new Adp { AdpTipo = "P", AdpCod = "CURA77", AdpNome = "CURATIVO 77", AdpRotulo = "CURATIVO SIMPLES 77", AdpStatus = "A" });
        });
        // A procedure item sends its code in pscAdp and no pscCod.
        var apmNum = await GravarReceita(7707, new { pscPac = 7707, pscHsp = 0, pscMed = Medico, pscTip = "P", pscAdp = "CURA77", pscQtd = "1" });

        var resposta = await Cliente().GetAsync($"/Prescricao?apmPacReg=7707&apmHsp=0&apmNum={apmNum}");

        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        var item = Assert.Single(json.RootElement.EnumerateArray());
        // The name returned is the Adp row's AdpRotulo, not its AdpNome "CURATIVO 77".
        Assert.Equal(("CURA77", "CURATIVO SIMPLES 77"), (item.GetProperty("codigo").GetString(), item.GetProperty("nome").GetString()));
    }

    /// <summary>
    /// The save stores the prescriber in ApmMed: the patient's prescriptions show his name and the
    /// prescriber filter keeps only his; the single prescription also shows the date its signed
    /// document (cdg) was registered.
    /// </summary>
    [Fact]
    public async Task Prescricao_RegistrosDoPaciente_TrazemOPrescritorEADataDaAssinatura()
    {
        NovoPaciente(7708, "F");
        var apmNum = await GravarReceita(7708, new { pscPac = 7708, pscHsp = 0, pscMed = Medico, pscTip = "D", pscAdp = "DIETA77", pscQtd = "1" });
        // A fixed time with whole seconds, so the value read back from JSON compares equal.
        var assinada = new DateTime(2026, 4, 1, 10, 30, 0);
        Gravar(db =>
        {
            // A signed-document row with series 77 and number 7708; the APM below points to it by
            // that pair.
            db.Cdgs.Add(new Cdg { CdgSerie = 77, CdgNum = 7708, CdgUsrLogin = "ADMIN", CdgDthrReg = assinada, CdgIndCompact = "N" });
            // Rows loaded here are tracked by the context, so the tuple assignment is saved when
            // Gravar calls SaveChanges.
            var apm = db.Apms.Single(a => a.ApmPac == 7708);
            (apm.ApmCdgSerie, apm.ApmCdgNum) = (77, 7708);
        });

        // Both list requests carry only a prescriber filter: the saving prescriber and one who
        // saved nothing.
        var doMedico = await Cliente().PostAsJsonAsync("/Prescricao/registros-psc-paciente", new { rclPac = 7708, prestador = new[] { new { codigo = Medico } } });
        // The response for the other prescriber must be the empty array text, not a 204 or an
        // error.
        var deOutro = await Cliente().PostAsJsonAsync("/Prescricao/registros-psc-paciente", new { rclPac = 7708, prestador = new[] { new { codigo = PrescritorSemUf } } });
        // apmNum uses the short form, so the JSON property is named after the local variable.
        var detalhe = await Cliente().PostAsJsonAsync("/Prescricao/prescricao-paciente", new { apmNum, apmPac = 7708, apmHsp = 0 });

        using var lista = JsonDocument.Parse(await doMedico.Content.ReadAsStringAsync());
        Assert.Equal("MEDICO RESPONSAVEL", Assert.Single(lista.RootElement.EnumerateArray()).GetProperty("psvNome").GetString());
        Assert.Equal("[]", await deOutro.Content.ReadAsStringAsync());
        using var receita = JsonDocument.Parse(await detalhe.Content.ReadAsStringAsync());
        // Contains allows the detail name to carry more than the bare prescriber name.
        Assert.Contains("MEDICO RESPONSAVEL", receita.RootElement.GetProperty("psvNome").GetString());
        // The signing time comes from the Cdg row linked through ApmCdgSerie and ApmCdgNum.
        Assert.Equal(assinada, receita.RootElement.GetProperty("apmCdgDthr").GetDateTime());
    }

    /// <summary>An outpatient prescription (stay 0, no admission row) is in the patient's history.</summary>
    [Fact]
    public async Task Prescricao_Historico_TrazAReceitaAmbulatorial()
    {
        NovoPaciente(7709, "M");
        Gravar(db =>
        {
            // The rows are written directly, with stay 0 and no admission row, to reach the
            // outpatient branch of the history.
            db.Apms.Add(new Apm { ApmPac = 7709, ApmHsp = 0, ApmNum = 1, ApmMed = Medico, ApmDthr = DateTime.Today.AddHours(8) });
            // PscApm 1 ties the item to APM number 1 written just above.
            db.Pscs.Add(new Psc { PscPac = 7709, PscHsp = 0, PscNum = 1, PscApm = 1, PscTip = "M", PscCod = "DIPI77", PscMed = Medico, PscDhini = DateTime.Today.AddHours(8) });
        });

        var resposta = await Cliente().GetAsync("/Prescricao/historico?pacReg=7709");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        // Contains because the history may list more lines than this one drug.
        Assert.Contains(json.RootElement.EnumerateArray(), l => l.GetProperty("pscCod").GetString() == "DIPI77");
    }

    /// <summary>A new item saved into a signed APM voids its signature, as a changed item does.</summary>
    [Fact]
    public async Task Prescricao_NovoItemEmApmAssinada_InvalidaAAssinatura()
    {
        NovoPaciente(7710, "F");
        // The same item object is sent in both saves, so the second save adds another copy into
        // the existing APM.
        var item = new { pscPac = 7710, pscHsp = 0, pscMed = Medico, pscTip = "D", pscAdp = "DIETA77", pscQtd = "1" };
        var apmNum = await GravarReceita(7710, item);
        Gravar(db =>
        {
            // Marking the APM signed by hand puts it in the state that the next save must clear.
            var apm = db.Apms.Single(a => a.ApmPac == 7710);
            (apm.ApmIndAss, apm.ApmCdgNum) = ("S", 7710);
        });

        // apmNumExistente aims the save at the existing APM, so no aberturaApm is sent.
        var resposta = await Cliente().PostAsJsonAsync("/Prescricao", new { itens = new[] { item }, apmNumExistente = apmNum });

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        var assinatura = Banco(db => db.Apms.AsNoTracking().Single(a => a.ApmPac == 7710));
        // The cast makes the expected tuple (string, int?) so it compares with the entity's
        // nullable signature number.
        Assert.Equal(("N", (int?)null), (assinatura.ApmIndAss, assinatura.ApmCdgNum));
    }

    /// <summary>A save with an edit whose row is gone and a new item opens an APM for the new item.</summary>
    [Fact]
    public async Task Prescricao_EdicaoNaoEncontradaEItemNovo_AbreApmParaOItemNovo()
    {
        NovoPaciente(7731, "F");
        // novo has no pscNum, which marks it new; sumido names item 55, which was never stored, so
        // it is an edit with no row.
        var novo = new { pscPac = 7731, pscHsp = 0, pscMed = Medico, pscTip = "D", pscAdp = "DIETA77", pscQtd = "1" };
        var sumido = new { pscPac = 7731, pscHsp = 0, pscNum = 55, pscAsc = 0, pscMed = Medico, pscTip = "D", pscAdp = "DIETA77", pscQtd = "1" };

        // With no aberturaApm and no apmNumExistente, the save itself must open an APM for the new
        // item.
        var resposta = await Cliente().PostAsJsonAsync("/Prescricao", new { itens = new object[] { sumido, novo } });

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        var apm = Banco(db => db.Apms.AsNoTracking().Single(a => a.ApmPac == 7731));
        // Single on the items shows the missing edit stored nothing, and the one stored item
        // points to the opened APM.
        Assert.Equal(apm.ApmNum, Banco(db => db.Pscs.AsNoTracking().Single(p => p.PscPac == 7731).PscApm));
    }

    /// <summary>An e-prescription whose PDF was not base64 is saved whole when sent again with the same id.</summary>
    [Fact]
    public async Task Prescricao_MevoGravarReceitaAposPdfInvalido_GravaNaNovaTentativa()
    {
        NovoPaciente(7732, "F");
        // A local function builds the same receipt each time, changing only the PDF field.
        object Receita(string pdf) => new
        {
            idPrescricao = 7732, docCertDigital = false, referenciaInterna = "REF-7732", pdfBase64 = pdf, urlModal = "http://127.0.0.1/receita",
            pacReg = 7732, psvCod = Medico, hspNum = 0, tipoDocumento = "RECEITA",
            medicamentos = new[] { new { idPrescricaoMedicamento = 7732, nome = "DIPIRONA", label = "DIPIRONA 500MG", posologia = "1 CP DE 6/6H", quantidade = 10, unidade = "CP" } }
        };

        // The first attempt fails on the PDF decode; the test only needs a non-success status.
        Assert.False((await Cliente().PostAsJsonAsync("/Prescricao/mevo-gravar-receita", Receita("nao e base64"))).IsSuccessStatusCode);
        // Same receipt id 7732 with a valid base64 PDF.
        var gravar = await Cliente().PostAsJsonAsync("/Prescricao/mevo-gravar-receita", Receita(Convert.ToBase64String(Encoding.ASCII.GetBytes("%PDF-1.4 receita"))));

        Assert.Equal(HttpStatusCode.OK, gravar.StatusCode);
        // Single on the APM also shows that the failed attempt left no APM behind.
        Assert.Equal(7732, Banco(db => db.Apms.AsNoTracking().Single(a => a.ApmPac == 7732).ApmCodIntegraNexodata));
        // The stored document row uses the receipt id as its key, 7732.
        Assert.True(Banco(db => db.NexoDocs.AsNoTracking().Any(d => d.NexoDocId == 7732)));
    }

    // ---------- Exam orders ----------

    /// <summary>
    /// The save ends by reading the order's items back through the view VA_ITEM_EXAME (made by the
    /// stand-in database).
    /// </summary>
    [Fact]
    public async Task PedidoExame_GravaPedido_ListaNoHistoricoECancela()
    {
        NovoPaciente(7801, "F");
        // Segundos drops the fraction of a second, so this exact value can later serve as the key
        // for cancelling the order.
        var dthr = Segundos(DateTime.Today.AddDays(1).AddHours(9));

        var gravar = await Cliente().PostAsJsonAsync("/PedidoExame", new
        {
            pexPac = 7801, pexHsp = 0, pexMed = Medico, pexDthr = dthr, pexDthrAgenda = dthr, strCod = SetorAtendimento,
            exss = new[] { new { exsExmCod = 771m, exsQtde = (decimal?)null, exsPedInt = "N" }, new { exsExmCod = 772m, exsQtde = (decimal?)2, exsPedInt = "N" } }
        });

        Assert.Equal(HttpStatusCode.OK, gravar.StatusCode);
        // The answer lists the order's items as read back after the save, one per exam sent.
        using (var json = JsonDocument.Parse(await gravar.Content.ReadAsStringAsync()))
            Assert.Equal(2, json.RootElement.GetProperty("exss").GetArrayLength());
        var itens = Banco(db => db.Exss.AsNoTracking().Where(e => e.ExsPexPac == 7801).OrderBy(e => e.ExsItemId).Select(e => new { e.ExsItemId, e.ExsExmCod, e.ExsQtde }).ToList());
        // Items are numbered 1 and 2 in the order sent, and the missing quantity is stored as 1; a
        // null stored would become 0 through the ?? and fail the check.
        Assert.Equal(new[] { (1, 771m, 1m), (2, 772m, 2m) }, itens.Select(i => (i.ExsItemId, i.ExsExmCod, i.ExsQtde ?? 0)));

        // The history takes a JSON body with the patient register.
        var historico = await Cliente().PostAsJsonAsync("/PedidoExame/registros-pex-paciente", new { rclPac = 7801 });
        Assert.Equal(HttpStatusCode.OK, historico.StatusCode);
        using (var json = JsonDocument.Parse(await historico.Content.ReadAsStringAsync()))
        {
            var pedido = Assert.Single(json.RootElement.EnumerateArray());
            // Item names come from the Exm rows 771 and 772, in item order.
            Assert.Equal(new[] { "HEMOGRAMA 77", "GLICEMIA 77" }, pedido.GetProperty("pexItem").EnumerateArray().Select(i => i.GetProperty("exmNome").GetString()));
            // Both items were sent with exsPedInt "N", and the order comes back flagged
            // temExterno.
            Assert.True(pedido.GetProperty("temExterno").GetBoolean());
        }

        // The cancel finds the order by patient and the exact timestamp used on save.
        var cancelar = await Cliente().PostAsJsonAsync("/PedidoExame/cancelarPedidoExame", new { pexPac = 7801, pexDthr = dthr, pexDelMotivo = "DESISTENCIA" });

        Assert.Equal(HttpStatusCode.OK, cancelar.StatusCode);
        var pex = Banco(db => db.Pexs.AsNoTracking().Single(p => p.PexPac == 7801));
        // The user stored on the cancel is the one Cliente logs in, ADMIN.
        Assert.Equal(("S", "DESISTENCIA", "ADMIN"), (pex.PexDelLogica, pex.PexDelMotivo, pex.PexDelUsrLogin));
        // Cancelling marks every item of the order as deleted as well, not just the header row.
        Assert.All(Banco(db => db.Exss.AsNoTracking().Where(e => e.ExsPexPac == 7801).ToList()), e => Assert.Equal("S", e.ExsDelLogica));
    }

    [Theory]
    [InlineData("GLICEMIA 77", 772)]
    [InlineData("NAO EXISTE 77", 0)]
    public async Task PedidoExame_BuscaExames_FiltraPeloNome(string nome, int esperado)
    {
        // The name filter is sent in the query string, escaped for its space.
        var resposta = await Cliente().GetAsync("/PedidoExame/exames?exmNome=" + Uri.EscapeDataString(nome));

        // A search with no match answers 204 No Content, not an empty array, so the body is not
        // read.
        if (esperado == 0)
        {
            Assert.Equal(HttpStatusCode.NoContent, resposta.StatusCode);
            return;
        }
        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        // Only exam 772 is named GLICEMIA 77, so the result holds exactly that code.
        Assert.Equal(esperado, Assert.Single(json.RootElement.EnumerateArray()).GetProperty("exmCod").GetInt32());
    }

    [Theory]
    [InlineData("retroativo-sem-justificativa", 490, "Data retroativa exige uma justificativa.")]
    [InlineData("cancelar-pedido-inexistente", 491, "O Pedido informado é inválido")]
    public async Task PedidoExame_PedidoInvalido_RespondeOAviso(string caso, int status, string mensagem)
    {
        NovoPaciente(7802, "F");
        // Two days back at 9:00; a past date with no justification trips the retroactive check.
        var ontem = Segundos(DateTime.Today.AddDays(-2).AddHours(9));

        // The retroactive case tries a save; the other case cancels an order that was never saved
        // at that time.
        var resposta = caso == "retroativo-sem-justificativa"
            ? await Cliente().PostAsJsonAsync("/PedidoExame", new { pexPac = 7802, pexMed = Medico, pexDthr = ontem, pexDthrAgenda = ontem, exss = new[] { new { exsExmCod = 771m, exsPedInt = "N" } } })
            : await Cliente().PostAsJsonAsync("/PedidoExame/cancelarPedidoExame", new { pexPac = 7802, pexDthr = ontem, pexDelMotivo = "X" });

        Assert.Equal(status, (int)resposta.StatusCode);
        Assert.StartsWith(mensagem, Aviso(await resposta.Content.ReadAsStringAsync()));
        // Neither refusal may leave an order row for the patient.
        Assert.False(Banco(db => db.Pexs.AsNoTracking().Any(p => p.PexPac == 7802)));
    }

    /// <summary>
    /// The answer of a save lists the order's items by their service's code and name (read through
    /// the view VA_ITEM_EXAME of the stand-in database).
    /// </summary>
    [Fact]
    public async Task PedidoExame_Grava_RespondeOsItensComCodigoENome()
    {
        NovoPaciente(7803, "F");
        var dthr = Segundos(DateTime.Today.AddDays(1).AddHours(10));

        // Exam 773 is tied in Catalogo to the Smk row of type "E" with code "773".
        var resposta = await Cliente().PostAsJsonAsync("/PedidoExame", new { pexPac = 7803, pexMed = Medico, pexDthr = dthr, pexDthrAgenda = dthr, exss = new[] { new { exsExmCod = 773m, exsPedInt = "N" } } });

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        var item = Assert.Single(json.RootElement.GetProperty("exss").EnumerateArray());
        // The code is sent as a decimal and read back as an integer; the name TSH 77 comes from
        // the service row.
        Assert.Equal((773, "TSH 77"), (item.GetProperty("exsExmCod").GetInt32(), item.GetProperty("exmNome").GetString()));
    }

    /// <summary>
    /// An internal exam notifies the collectors and those responsible for the exams of its sector,
    /// leaving out the users of the exam's excluded message groups, collectors too.
    /// </summary>
    [Fact]
    public async Task PedidoExame_AvisoDoExameInterno_DeixaDeForaOsGruposExcluidos()
    {
        NovoPaciente(7809, "F");
        var dthr = Segundos(DateTime.Today.AddDays(1).AddHours(11));
        Gravar(db =>
        {
            // Agreement PAR is set on the patient before the order is saved.
            db.Pacs.Single(p => p.PacReg == 7809).PacCnv = "PAR";
            // ExmMsgGrpDestino holds the group name with its single quotes, as the exclusion reads
            // it.
            db.Exms.Add(new Exm { ExmCod = 779, ExmNome = "HEMOGRAMA 79", ExmOrdem = 9, ExmSmkTipo = "S", ExmSmkCod = "HEMO", ExmMsgGrpDestino = "'GRP79'" });
            // An earlier order nine days back with an item of exam 779 gives the update below a
            // row on which to set the collector and the responsible.
            db.Pexs.Add(new Pex { PexPac = 7809, PexDthr = dthr.AddDays(-9), PexMed = Medico });
            db.Exss.Add(new Exs { ExsPexPac = 7809, ExsPexDthr = dthr.AddDays(-9), ExsExmCod = 779, ExsItemId = 1, ExsQtde = 1 });
        });
        // Raw SQL sets columns the test writes nowhere else: the two users, their usrm rows, and
        // the collector, responsible and sector group on the earlier item.
        Gravar(db => db.Database.ExecuteSqlRaw("""
            INSERT INTO usr (usr_login, usr_cod, usr_grp, usr_nome, usr_senha, usr_status, usr_login_fail_count, usr_ativo_sn, usr_ug)
            VALUES ('COLETA79', 7901, 'ADM', 'COLETOR 79', '-', 'A', 0, 1, 'GRP79'), ('RESP79', 7902, 'ADM', 'RESPONSAVEL 79', '-', 'A', 0, 1, 'GRP80');
            INSERT INTO usrm (usrm_cod, usrm_stat) VALUES (7901, 'A'), (7902, 'A');
            UPDATE exs SET exs_coleta_usrm = 7901, exs_usr_resp = 7902, exs_str_grp = '001' WHERE exs_pex_pac = 7809;
            """));

        // exsPedInt "S" makes the item internal, which is what triggers the notification.
        var resposta = await Cliente().PostAsJsonAsync("/PedidoExame", new
        {
            pexPac = 7809, pexHsp = 0, pexMed = Medico, pexDthr = dthr, pexDthrAgenda = dthr, strCod = Setor,
            exss = new[] { new { exsExmCod = 779m, exsPedInt = "S" } }
        });

        // The body is passed as the assertion message, so a failure shows the API's error.
        Assert.True(resposta.StatusCode == HttpStatusCode.OK, await resposta.Content.ReadAsStringAsync());
        // EndsWith " 79" keeps the check to these two test users; the collector in the excluded
        // group gets no message.
        Assert.Equal(new[] { "RESPONSAVEL 79" }, Banco(db => db.Msg.AsNoTracking().Where(m => m.MsgDestinatario.EndsWith(" 79")).Select(m => m.MsgDestinatario).ToList()));
    }

    /// <summary>Each filter the controller fills narrows the list: date window, prescriber, booking orders.</summary>
    [Theory]
    [InlineData("datainicio=2024-04-01&datafim=2024-04-30", 4)]
    [InlineData("psvCod=77", 4)]
    [InlineData("tipo=PEM", 3)]
    public async Task PedidoExame_Lista_FiltraPorDataPrescritorETipo(string filtro, int mes)
    {
        // The register is fixed across the three theory rows; the guard below inserts its orders
        // only once.
        NovoPaciente(7804, "F");
        Gravar(db =>
        {
            // Three orders a month apart: the first by prescriber 1 flagged PexPedMarc "S", the
            // second by prescriber 77, the third by prescriber 1.
            if (!db.Pexs.Any(p => p.PexPac == 7804))
                db.Pexs.AddRange(
                    new Pex { PexPac = 7804, PexDthr = new DateTime(2024, 3, 7, 9, 0, 0), PexMed = Medico, PexPedMarc = "S" },
                    new Pex { PexPac = 7804, PexDthr = new DateTime(2024, 4, 7, 9, 0, 0), PexMed = PrescritorSemUf, PexPedMarc = "N" },
                    new Pex { PexPac = 7804, PexDthr = new DateTime(2024, 5, 7, 9, 0, 0), PexMed = Medico, PexPedMarc = "N" });
        });

        // Each theory row adds just one filter to the patient register.
        var resposta = await Cliente().GetAsync("/PedidoExame?pacReg=7804&" + filtro);

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        // The expected month picks the order: the date window and prescriber 77 both isolate the
        // middle order, and tipo=PEM isolates the flagged first one.
        Assert.Equal(new DateTime(2024, mes, 7, 9, 0, 0), Assert.Single(json.RootElement.EnumerateArray()).GetProperty("pexDthr").GetDateTime());
    }

    [Fact]
    public async Task PedidoExame_BuscaExamesDaPasta_SoListaOsDaPasta()
    {
        Gravar(db =>
        {
            // Folder 77 lists only exam 772; the guard keeps reruns from adding it again.
            if (!db.FdiExms.Any(f => f.FdiFdlId == 77))
                db.FdiExms.Add(new FdiExm { FdiFdlId = 77, FdiExmCod = 772, FdiPedInterno = "N", FdiTapCod = "TAP77" });
        });

        // With fdlId, the search returns the folder's exams instead of searching by name.
        var resposta = await Cliente().GetAsync("/PedidoExame/exames?fdlId=77");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        // Exams 771 and 773 exist but are not in the folder, so a single 772 shows the folder
        // filter applied.
        Assert.Equal(772, Assert.Single(json.RootElement.EnumerateArray()).GetProperty("exmCod").GetInt32());
    }

    /// <summary>
    /// These queries read tables outside the model (README), so on the stand-in they end at the
    /// database; they must get there, past the all-digit search's parentheses and the record
    /// query's result type.
    /// </summary>
    [Theory]
    [InlineData("/PedidoExame/exames?exmNome=88", "syntax error")]
    [InlineData("/PedidoExame/busca-rcl-vinculado-exs?exsPexPac=7805&exsPexDthr=2024-03-07T09:00:00&exsItemId=1", "SqlQuery")]
    public async Task PedidoExame_BuscaPorCodigoERclVinculado_ChegamAoBanco(string rota, string falha)
    {
        // The status is not checked: these calls may end in a database error.
        var resposta = await Cliente().GetAsync(rota);

        // The test only requires that neither the text "syntax error" nor "SqlQuery" appears in
        // the body.
        Assert.DoesNotContain(falha, await resposta.Content.ReadAsStringAsync());
    }

    /// <summary>
    /// With PEX_GERAOS 'S' the internal items create the order's service order, one line per exam;
    /// the path reads the queue, variant, increment, sample and protocol objects that the stand-in
    /// database makes outside the model.
    /// </summary>
    [Fact]
    public async Task PedidoExame_GeraOs_CriaAOsComUmItemPorExame()
    {
        NovoPaciente(7807, "F");
        // Agreement PAR is set on the patient before the order is saved.
        Gravar(db => db.Pacs.Single(p => p.PacReg == 7807).PacCnv = "PAR");
        var dthr = Segundos(DateTime.Today.AddDays(1).AddHours(10));
        // PEX_GERAOS "S" turns on service-order creation for internal items; the finally block
        // below turns it off again for the rest of the shared database.
        Ini("CONSULT", "PEX_GERAOS", "S");
        try
        {
            var resposta = await Cliente().PostAsJsonAsync("/PedidoExame", new
            {
                pexPac = 7807, pexHsp = 0, pexMed = Medico, pexDthr = dthr, pexDthrAgenda = dthr, strCod = Setor,
                exss = new[] { new { exsExmCod = 771m, exsPedInt = "S", exsObs = "JEJUM" }, new { exsExmCod = 772m, exsPedInt = "S", exsObs = (string)null } }
            });

            Assert.True(resposta.StatusCode == HttpStatusCode.OK, await resposta.Content.ReadAsStringAsync());
            var pex = Banco(db => db.Pexs.AsNoTracking().Single(p => p.PexPac == 7807));
            // The order stores the series and number of the service order it made; its lines, in
            // line order, carry the services of exams 771 (HEMO) and 772 (GLI).
            Assert.Equal(new[] { "HEMO", "GLI" }, Banco(db => db.Smms.AsNoTracking().Where(s => s.SmmOsmSerie == pex.PexOsmSerie && s.SmmOsm == pex.PexOsmNum).OrderBy(s => s.SmmNum).Select(s => s.SmmCod).ToList()));
            // No App row may be made for the patient on this path.
            Assert.False(Banco(db => db.Apps.Any(a => a.AppPacReg == 7807)));
        }
        finally
        {
            // Reset even if an assertion throws, so other tests that save exam orders do not
            // create service orders.
            Ini("CONSULT", "PEX_GERAOS", "N");
        }
    }

    /// <summary>
    /// For an inpatient in TAM treatment each exam's service is looked up for its attendance type;
    /// a service attended as '2' whose code is not a number (TAM77) takes the default and the line
    /// is created.
    /// </summary>
    [Fact]
    public async Task PedidoExame_GeraOsDeInternadoEmTam_AceitaServicoDeCodigoNaoNumerico()
    {
        NovoPaciente(7808, "F");
        Gravar(db =>
        {
            // Agreement PAR is set before the guard, so a rerun still saves it.
            db.Pacs.Single(p => p.PacReg == 7808).PacCnv = "PAR";
            // An existing admission means the catalogue rows below were already added on an
            // earlier run.
            if (db.Hsps.Any(h => h.HspPac == 7808))
                return;
            // SmkIndAtende "2" together with the code TAM77 makes the numeric conversion of the
            // service code fail and fall back to the default.
            db.Smks.Add(new Smk { SmkTipo = "S", SmkCod = "TAM77", SmkNome = "UREIA 77", SmkRot = "UREIA", SmkStr = Setor, SmkIndAtende = "2", SmkIndPendDefault = "N" });
            db.Exms.Add(new Exm { ExmCod = 774, ExmNome = "UREIA 77", ExmOrdem = 4, ExmSmkTipo = "S", ExmSmkCod = "TAM77" });
            // An active admission numbered 1 with HspTratInt "T", in the seeded sector and
            // agreement.
            db.Hsps.Add(new Hsp { HspPac = 7808, HspNum = 1, HspStat = "A", HspTipo = "E", HspTratInt = "T", HspMde = Medico, HspCnv = "PAR", HspStrCod = Setor, HspDthre = DateTime.Today, HspDthreAtual = DateTime.Today, HspMot = "TAM" });
        });
        var dthr = Segundos(DateTime.Today.AddDays(1).AddHours(10));
        Ini("CONSULT", "PEX_GERAOS", "S");
        try
        {
            var resposta = await Cliente().PostAsJsonAsync("/PedidoExame", new
            {
                pexPac = 7808, pexHsp = 1, pexMed = Medico, pexDthr = dthr, pexDthrAgenda = dthr, strCod = Setor,
                exss = new[] { new { exsExmCod = 774m, exsPedInt = "S" } }
            });

            Assert.True(resposta.StatusCode == HttpStatusCode.OK, await resposta.Content.ReadAsStringAsync());
            var pex = Banco(db => db.Pexs.AsNoTracking().Single(p => p.PexPac == 7808));
            // One line with the non-numeric code proves the fallback let the line be made.
            Assert.Equal(new[] { "TAM77" }, Banco(db => db.Smms.AsNoTracking().Where(s => s.SmmOsmSerie == pex.PexOsmSerie && s.SmmOsm == pex.PexOsmNum).Select(s => s.SmmCod).ToList()));
        }
        finally
        {
            Ini("CONSULT", "PEX_GERAOS", "N");
        }
    }

    /// <summary>
    /// An outpatient order without a linked service order executes on the patient's outpatient one,
    /// by the signed-in user's provider.
    /// </summary>
    [Fact]
    public async Task PedidoExame_GeraRclDePedidoAmbulatorial_UsaAOsDoPaciente()
    {
        NovoPaciente(7806, "F");
        var dthr = new DateTime(2024, 3, 7, 9, 0, 0);
        Gravar(db =>
        {
            // Prescriber 1 is linked to user EXEC78, and the user below points back to prescriber
            // 1 through UsrPsv; the provider is found through this link.
            db.Psvs.Single(p => p.PsvCod == Medico).PsvUsr = "EXEC78";
            db.Usrs.Add(new Usr { UsrLogin = "EXEC78", UsrCod = 7806, UsrGrp = "ADM", UsrNome = "EXECUTANTE 78", UsrSenha = "-", UsrNivel = "9", UsrStatus = "A", UsrStrCod = Setor, UsrPsv = Medico, UsrAtivoSn = true });
            // An outpatient order (no stay) with one internal item of exam 771, with no service
            // order linked.
            db.Pexs.Add(new Pex { PexPac = 7806, PexDthr = dthr, PexMed = Medico });
            db.Exss.Add(new Exs { ExsPexPac = 7806, ExsPexDthr = dthr, ExsExmCod = 771, ExsItemId = 1, ExsQtde = 1, ExsPedInt = "S" });
        });
        // A service order with a GLI line opens the patient's outpatient service order that the
        // order must use.
        using var os = JsonDocument.Parse(await (await Cliente().PostAsJsonAsync("/Os", NovaOs(7806, "GLI"))).Content.ReadAsStringAsync());
        var numero = os.RootElement.GetProperty("osmNum").GetInt32();

        // The call runs as EXEC78, so the signed-in user's provider is prescriber 1.
        var executante = _factory.Cliente("EXEC78", Setor);
        executante.DefaultRequestHeaders.Add("setorLogado", Setor);
        // Only item 1 of the order is sent for execution.
        var resposta = await executante.PostAsJsonAsync("/PedidoExame/gera-rcl-pex", new { pexPac = 7806, pexDthr = dthr, exss = new[] { new { exsItemId = 1 } } });

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        // The HEMO line of exam 771 is appended after the GLI line already on the patient's
        // service order.
        Assert.Equal(new[] { "GLI", "HEMO" }, Banco(db => db.Smms.AsNoTracking().Where(s => s.SmmOsm == numero).OrderBy(s => s.SmmNum).Select(s => s.SmmCod).ToList()));
    }

    // ---------- Service orders ----------

    [Fact]
    public async Task Os_GravaOsComItem_AcrescentaItemEBuscaPeloNumero()
    {
        NovoPaciente(7901, "F");

        // NovaOs builds one line with service HEMO in sector 771.
        var gravar = await Cliente().PostAsJsonAsync("/Os", NovaOs(7901, "HEMO"));

        Assert.Equal(HttpStatusCode.OK, gravar.StatusCode);
        using var os = JsonDocument.Parse(await gravar.Content.ReadAsStringAsync());
        var serie = os.RootElement.GetProperty("osmSerie").GetInt32();
        var numero = os.RootElement.GetProperty("osmNum").GetInt32();
        // The series is the current year minus 1900; the test computes it from the clock at
        // assertion time.
        Assert.Equal(DateTime.Now.Year - 1900, serie);
        // smkRot "HEMOGRAMA" is the seeded label of service HEMO.
        Assert.Equal("HEMOGRAMA", Assert.Single(os.RootElement.GetProperty("itens").EnumerateArray()).GetProperty("smkRot").GetString());

        // The new line is added to the order by its series and number, with quantity 2.
        var item = await Cliente().PostAsJsonAsync("/Os/item", Item("GLI", 2, serie, numero));
        Assert.Equal(HttpStatusCode.OK, item.StatusCode);
        // The second line of the order is numbered 2.
        Assert.Equal(2, (await item.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("smmNum").GetInt32());

        // mostrarItens=true makes the search return the lines, which the assertion below reads.
        var busca = await Cliente().GetAsync($"/Os?osmSerie={serie}&osmNum={numero}&mostrarItens=true");

        Assert.Equal(HttpStatusCode.OK, busca.StatusCode);
        using var json = JsonDocument.Parse(await busca.Content.ReadAsStringAsync());
        var achada = Assert.Single(json.RootElement.EnumerateArray());
        Assert.Equal("PACIENTE 7901", achada.GetProperty("nomePaciente").GetString());
        // Lines come back in line order, HEMO then GLI.
        Assert.Equal(new[] { "HEMO", "GLI" }, achada.GetProperty("itens").EnumerateArray().Select(i => i.GetProperty("smmCod").GetString()));
    }

    /// <summary>Each filter alone finds the order; the patient is not required.</summary>
    [Theory]
    [InlineData("pacReg=7902")]
    [InlineData("dataInicio={0:yyyy-MM-dd}&dataFim={0:yyyy-MM-dd}")]
    [InlineData("osmNum={1}")]
    public async Task Os_BuscaPorUmFiltro_AchaAOs(string filtro)
    {
        // Each theory row makes a new order for the patient, so three runs leave three orders; the
        // checks below allow for that.
        NovoPaciente(7902, "F");
        var dthr = new DateTime(2024, 3, 7, 10, 0, 0);
        using var os = JsonDocument.Parse(await (await Cliente().PostAsJsonAsync("/Os", NovaOs(7902, "HEMO", dthr))).Content.ReadAsStringAsync());
        var numero = os.RootElement.GetProperty("osmNum").GetInt32();

        // string.Format fills {0:yyyy-MM-dd} with the order day and {1} with the order number;
        // rows without a placeholder pass through unchanged.
        var resposta = await Cliente().GetAsync("/Os?" + string.Format(filtro, dthr, numero));

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        // Contains rather than Single, since the same filter may match orders from the other
        // theory rows.
        Assert.Contains(numero, json.RootElement.EnumerateArray().Select(o => o.GetProperty("osmNum").GetInt32()));
        // Every order returned must belong to patient 7902.
        Assert.All(json.RootElement.EnumerateArray(), o => Assert.Equal(7902, o.GetProperty("osmPac").GetInt32()));
    }

    [Theory]
    [InlineData("sem-filtro", 490, "Necessário informar algum filtro para a busca.")]
    [InlineData("setor-que-nao-atende", 491, "Este setor não é um setor de atendimento.")]
    [InlineData("item-de-outro-sexo", 490, "Este item é incompatível com o sexo do paciente.")]
    [InlineData("quantidade-zero", 490, "A quantidade do item deve ser diferente de zero.")]
    public async Task Os_PedidoInvalido_RespondeOAviso(string caso, int status, string mensagem)
    {
        NovoPaciente(7903, "F");
        var cliente = Cliente();
        HttpResponseMessage resposta;
        // With no query parameters at all, the search refuses to run.
        if (caso == "sem-filtro")
            resposta = await cliente.GetAsync("/Os");
        else if (caso == "setor-que-nao-atende")
            resposta = await cliente.PostAsJsonAsync("/Os", NovaOs(7903, "HEMO", setor: SetorSemAtendimento));
        else
        {
            // The two remaining cases first create a valid order and then try to add a bad line to
            // it.
            using var os = JsonDocument.Parse(await (await cliente.PostAsJsonAsync("/Os", NovaOs(7903, "HEMO"))).Content.ReadAsStringAsync());
            var serie = os.RootElement.GetProperty("osmSerie").GetInt32();
            var numero = os.RootElement.GetProperty("osmNum").GetInt32();
            // GLI with quantity 0 hits the zero check; PSA77 is a men-only service and the patient
            // is female.
            resposta = await cliente.PostAsJsonAsync("/Os/item", caso == "quantidade-zero" ? Item("GLI", 0, serie, numero) : Item("PSA77", 1, serie, numero));
        }

        Assert.Equal(status, (int)resposta.StatusCode);
        Assert.StartsWith(mensagem, Aviso(await resposta.Content.ReadAsStringAsync()));
    }

    /// <summary>The answer of a save and the search return the observation, request date and legend stored.</summary>
    [Fact]
    public async Task Os_Grava_DevolveObservacaoDataDaSolicitacaoELegenda()
    {
        NovoPaciente(7904, "F");
        // A request time different from the order time, so a mix-up of the two fields would show.
        var solicitacao = new DateTime(2024, 3, 6, 8, 0, 0);

        // The order is posted with its fields written out, giving an observation, a request time
        // and legend LEG77; the line uses series and number 0 as a new line.
        var gravar = await Cliente().PostAsJsonAsync("/Os", new { osmPac = 7904, osmDthr = Segundos(DateTime.Now), osmDtSolic = solicitacao, osmObs = "JEJUM 77", osmLegCod = "LEG77", osmCnv = "PAR", osmStr = SetorAtendimento, osmMreq = Medico, itens = new[] { Item("HEMO", 1, 0, 0) } });

        Assert.Equal(HttpStatusCode.OK, gravar.StatusCode);
        using var os = JsonDocument.Parse(await gravar.Content.ReadAsStringAsync());
        // The search needs only the series and number from the save answer.
        using var busca = JsonDocument.Parse(await Cliente().GetStringAsync($"/Os?osmSerie={os.RootElement.GetProperty("osmSerie").GetInt32()}&osmNum={os.RootElement.GetProperty("osmNum").GetInt32()}"));
        // The same three values are checked on the save answer and on the search result.
        foreach (var achada in new[] { os.RootElement, Assert.Single(busca.RootElement.EnumerateArray()) })
            Assert.Equal(("JEJUM 77", solicitacao, "LEG77"), (achada.GetProperty("osmObs").GetString(), achada.GetProperty("osmDtSolic").GetDateTime(), achada.GetProperty("osmLegCod").GetString()));
    }

    /// <summary>
    /// A sector of type E, I or R takes an order with no stay for a patient whose second agreement
    /// is the order's, without the outpatient check that refuses it otherwise.
    /// </summary>
    [Fact]
    public async Task Os_SetorTipoESemInternacao_GravaParaOSegundoConvenioDoPaciente()
    {
        Gravar(db =>
        {
            // The guard returns when the patient exists, since the sector and patient are made
            // together.
            if (db.Pacs.Any(p => p.PacReg == 7905))
                return;
            // Sector code 773 with StrTipoAtende "E"; the Smk row with code "773" from Catalogo is
            // a separate record.
            db.Strs.Add(new Str { StrCod = "773", StrNome = "TRATAMENTO 77", StrResp = Medico, StrEmpCod = 1, StrCodorg = "773", StrStatus = "A", StrTipoAtende = "E" });
            // The patient has only a second agreement, PAR, which matches the osmCnv that NovaOs
            // sends.
            db.Pacs.Add(new Pac { PacReg = 7905, PacDreg = DateTime.Today, PacNome = "PACIENTE 7905", PacSexo = "F", PacNasc = new DateTime(1990, 5, 10), PacCnv2 = "PAR" });
        });

        // No stay is sent, so the outpatient check is what would refuse it in another kind of
        // sector.
        var gravar = await Cliente().PostAsJsonAsync("/Os", NovaOs(7905, "HEMO", setor: "773"));

        Assert.Equal(HttpStatusCode.OK, gravar.StatusCode);
    }

    // ---------- Budgets ----------

    [Fact]
    public async Task Orcamento_SalvaBuscaECancela()
    {
        NovoPaciente(7951, "F");

        // NovoOrcamento carries two lines, HEMO at 25 and GLI at 15.
        var salvar = await Cliente().PostAsJsonAsync("/Orcamento", NovoOrcamento(7951));

        Assert.Equal(HttpStatusCode.OK, salvar.StatusCode);
        using var salvo = JsonDocument.Parse(await salvar.Content.ReadAsStringAsync());
        var orpNum = salvo.RootElement.GetProperty("orpNum").GetInt32();
        // A new budget is saved with status "A".
        Assert.Equal("A", salvo.RootElement.GetProperty("orpStatus").GetString());
        // Lines are numbered 1 and 2 in the order sent.
        Assert.Equal(new[] { 1, 2 }, salvo.RootElement.GetProperty("dtoIops").EnumerateArray().Select(i => i.GetProperty("iopNum").GetInt32()));

        // buscaResumida=false makes the search return the lines, whose names the assertion reads.
        var busca = await Cliente().GetAsync($"/Orcamento?pacReg=7951&buscaResumida=false");

        Assert.Equal(HttpStatusCode.OK, busca.StatusCode);
        using (var json = JsonDocument.Parse(await busca.Content.ReadAsStringAsync()))
        {
            var orcamento = Assert.Single(json.RootElement.EnumerateArray());
            Assert.Equal(orpNum, orcamento.GetProperty("orpNum").GetInt32());
            // smkNome comes from the seeded services, in line order.
            Assert.Equal(new[] { "HEMOGRAMA", "GLICOSE" }, orcamento.GetProperty("dtoIops").EnumerateArray().Select(i => i.GetProperty("smkNome").GetString()));
        }

        // Lines are named by uniqueId, which takes the same numbers 1 and 2.
        var cancelar = await Cliente().PostAsJsonAsync("/Orcamento/cancelar", new { orpNum, dtoIops = new[] { new { uniqueId = 1 }, new { uniqueId = 2 } } });

        Assert.Equal(HttpStatusCode.OK, cancelar.StatusCode);
        var orp = Banco(db => db.Orps.AsNoTracking().Single(o => o.OrpNum == orpNum));
        // Status "N" marks the budget cancelled, and the login stored is the caller's, ADMIN.
        Assert.Equal(("N", "ADMIN"), (orp.OrpStatus, orp.OrpLoginCanc));
        // Every line of the budget is set to "N" too.
        Assert.All(Banco(db => db.Iops.AsNoTracking().Where(i => i.IopOrpNum == orpNum).ToList()), i => Assert.Equal("N", i.IopStatus));
    }

    /// <summary>Editing with editOpr keeps only the items sent and deletes the others.</summary>
    [Fact]
    public async Task Orcamento_EdicaoComEditOpr_RemoveOsItensQueNaoVieram()
    {
        NovoPaciente(7952, "F");
        using var salvo = JsonDocument.Parse(await (await Cliente().PostAsJsonAsync("/Orcamento", NovoOrcamento(7952))).Content.ReadAsStringAsync());
        var orpNum = salvo.RootElement.GetProperty("orpNum").GetInt32();

        var editar = await Cliente().PostAsJsonAsync("/Orcamento", new { orpNum, orpPacReg = 7952, orpCnvCod = "PAR", editOpr = true, dtoIops = new[] { new { iopNum = 2 } } });

        Assert.Equal(HttpStatusCode.OK, editar.StatusCode);
        Assert.Equal(new[] { "GLI" }, Banco(db => db.Iops.AsNoTracking().Where(i => i.IopOrpNum == orpNum).Select(i => i.IopSmkCod).ToList()));
    }

    [Theory]
    [InlineData(null, 490, "Orçamento aguardando aprovação.")]
    [InlineData("N", 490, "Orçamento não aprovado.")]
    [InlineData("P", 200, "")]
    [InlineData("sem-orcamento", 490, "Plano de trabalho não orçado")]
    public async Task Orcamento_ValidaAprovacao_SegueOStatus(string status, int esperado, string mensagem)
    {
        NovoPaciente(7953, "F");
        using var salvo = JsonDocument.Parse(await (await Cliente().PostAsJsonAsync("/Orcamento", NovoOrcamento(7953))).Content.ReadAsStringAsync());
        var orpNum = salvo.RootElement.GetProperty("orpNum").GetInt32();
        // For "N" and "P" the budget is saved again with that status; without editOpr the HEMO
        // line sent does not delete the other line.
        if (status is "N" or "P")
            await Cliente().PostAsJsonAsync("/Orcamento", new { orpNum, orpPacReg = 7953, orpCnvCod = "PAR", orpStatus = status, dtoIops = new[] { new { iopSmkTipo = "S", iopSmkCod = "HEMO", iopQtde = 1, iopValor = 25 } } });
        // Shifting the number by 1000 makes it point to no saved budget.
        if (status == "sem-orcamento")
            orpNum += 1000;

        var resposta = await Cliente().GetAsync($"/Orcamento/valida-aprovacao-orcamento?orpNum={orpNum}");

        Assert.Equal(esperado, (int)resposta.StatusCode);
        var corpo = await resposta.Content.ReadAsStringAsync();
        // For the 200 row the expected text is empty, and every body starts with "", so only the
        // status is really checked there.
        Assert.StartsWith(mensagem, esperado == 200 ? corpo : Aviso(corpo));
    }

    /// <summary>
    /// An approved budget goes to the SIGOP integration server (stand-in stubs/ServidorIntegracao at the
    /// WEB/PXCON_* settings) with its items, and is marked synchronized only when the server takes it.
    /// </summary>
    [Theory]
    [InlineData("aprovado", "segredo", 200, "S", null)]
    [InlineData("aprovado", "senha-errada", 490, "N", "Erro ao sincronizar com VelvibexConnect. Código: Unauthorized")]
    [InlineData("aguardando", "segredo", 490, null, "Orçamento não aprovado")]
    public async Task Orcamento_SincronizaComOSigop_SoQuandoAprovadoEAceito(string situacao, string senha, int status, string sincronizado, string mensagem)
    {
        // An in-process server that accepts user "smart" with password "segredo" at the given
        // path, on a free port; disposing it stops it at the end of the test.
        using var sigop = new ServidorIntegracao("smart", "segredo", "/api/orcamento", Maquina.PortaLivre());
        // The WEB settings point the API at that server; PXPWD carries the password of the theory
        // row.
        Ini("WEB", "PXCON_URL", sigop.Endereco);
        Ini("WEB", "PXCON_ORP", "/api/orcamento");
        Ini("WEB", "PXUSR", "smart");
        Ini("WEB", "PXPWD", senha);
        NovoPaciente(7954, "F");
        Gravar(db =>
        {
            // A ClsPac row for the patient is added once; the guard keeps reruns from duplicating
            // it.
            if (!db.ClsPacs.Any(c => c.ClsPPacReg == 7954))
                db.ClsPacs.Add(new ClsPac { ClsPPacReg = 7954 });
        });
        using var salvo = JsonDocument.Parse(await (await Cliente().PostAsJsonAsync("/Orcamento", NovoOrcamento(7954))).Content.ReadAsStringAsync());
        var orpNum = salvo.RootElement.GetProperty("orpNum").GetInt32();
        // Approval sends status "P" with only the HEMO line; without editOpr the GLI line stays,
        // which is why the server below receives both lines.
        if (situacao == "aprovado")
            await Cliente().PostAsJsonAsync("/Orcamento", new { orpNum, orpPacReg = 7954, orpCnvCod = "PAR", orpStatus = "P", dtoIops = new[] { new { iopSmkTipo = "S", iopSmkCod = "HEMO", iopQtde = 1, iopValor = 25 } } });

        // The body is the bare budget number as a JSON number.
        var resposta = await Cliente().PostAsJsonAsync("/Orcamento/sincronizar-pixeonconnect", orpNum);

        Assert.Equal(status, (int)resposta.StatusCode);
        // "S" when the server accepted, "N" when it refused, and null when the budget was not
        // approved and no call was made.
        Assert.Equal(sincronizado, Banco(db => db.Orps.AsNoTracking().Single(o => o.OrpNum == orpNum).SincronizadoSigop));
        if (mensagem != null)
        {
            Assert.StartsWith(mensagem, Aviso(await resposta.Content.ReadAsStringAsync()));
            // The server keeps received budgets by number as a string; a refused or skipped budget
            // must not be there.
            Assert.DoesNotContain(orpNum.ToString(), sigop.Orcamentos.Keys);
            return;
        }
        // The budget as the server received it, looked up by its number.
        var recebido = sigop.Orcamentos[orpNum.ToString()];
        // The gross value 40 is HEMO's 25 plus GLI's 15, and the prescriber is sent by code and
        // name.
        Assert.Equal(("1", "MEDICO RESPONSAVEL", 40m), (recebido.GetProperty("prestadorCodigo").GetString(), recebido.GetProperty("prestadorNome").GetString(), recebido.GetProperty("valorBruto").GetDecimal()));
        // The server receives GLI before HEMO.
        Assert.Equal(new[] { "GLI", "HEMO" }, recebido.GetProperty("itens").EnumerateArray().Select(i => i.GetProperty("itemServicoCodigo").GetString()));
    }

    [Fact]
    public async Task Orcamento_SemPaciente_RespondeAviso490()
    {
        // orpPacReg 0 counts as no patient; the save is refused with status 490.
        var resposta = await Cliente().PostAsJsonAsync("/Orcamento", new { orpPacReg = 0, dtoIops = new[] { new { iopSmkTipo = "S", iopSmkCod = "HEMO", iopQtde = 1, iopValor = 25 } } });

        Assert.Equal(490, (int)resposta.StatusCode);
        Assert.StartsWith("Código do paciente não informado.", Aviso(await resposta.Content.ReadAsStringAsync()));
    }

    // ---------- helpers ----------

    private static object NovaOs(int pacReg, string smk, DateTime? dthr = null, string setor = SetorAtendimento) => new
    {
        osmPac = pacReg, osmDthr = dthr ?? Segundos(DateTime.Now), osmDtSolic = dthr ?? Segundos(DateTime.Now), osmCnv = "PAR", osmStr = setor, osmMreq = Medico,
        itens = new[] { Item(smk, 1, 0, 0) }
    };

    /// <summary>An item as the front end sends it: the billing user (smmRep) is the signed-in user.</summary>
    private static object Item(string smk, int quantidade, int serie, int numero) => new
    {
        smmOsmSerie = serie, smmOsm = numero, smmTpcod = "S", smmCod = smk, smmQt = quantidade, smmStr = SetorAtendimento, smmMed = Medico,
        smmSfat = "N", smmIndUrg = "N", smmRep = "ADMIN"
    };

    /// <summary>
    /// Two lines, HEMO at 25 and GLI at 15, so an approved copy of this budget has a gross value of
    /// 40.
    /// </summary>
    private static object NovoOrcamento(int pacReg) => new
    {
        orpPacReg = pacReg, orpDthr = Segundos(DateTime.Now), orpCnvCod = "PAR", orpStrSolic = Setor, orpPsvSolic = Medico,
        dtoIops = new[]
        {
            new { iopSmkTipo = "S", iopSmkCod = "HEMO", iopQtde = 1, iopValor = 25 },
            new { iopSmkTipo = "S", iopSmkCod = "GLI", iopQtde = 1, iopValor = 15 }
        }
    };

    /// <summary>Saves the item as a new APM of the patient (as the front end does) and gives its number.</summary>
    private async Task<short> GravarReceita(int pacReg, object item)
    {
        // The same new-APM opening that the front end sends, with the single item given.
        var resposta = await Cliente().PostAsJsonAsync("/Prescricao", new
        {
            itens = new[] { item },
            aberturaApm = new { psvCodResp = Medico, psvCodAss = Medico, dtApm = DateTime.Today.AddHours(8), area = "M", tipo = "P", dias = 1 }
        });
        // The body is the assertion message, so a failed save shows the API's error.
        Assert.True(resposta.IsSuccessStatusCode, await resposta.Content.ReadAsStringAsync());
        // Single requires the patient to have exactly one APM, so the helper suits patients that
        // have not saved a prescription yet.
        return Banco(db => db.Apms.AsNoTracking().Single(a => a.ApmPac == pacReg).ApmNum);
    }

    /// <summary>
    /// Updates the setting row when its section and key exist and adds it otherwise; the change
    /// lasts in the shared database until set again.
    /// </summary>
    private void Ini(string secao, string chave, string valor) => Gravar(db =>
    {
        var ini = db.Inis.FirstOrDefault(i => i.IniIngCod == secao && i.IniCod == chave);
        if (ini == null)
            db.Inis.Add(new Smart.Domain.Entities.Ini { IniIngCod = secao, IniCod = chave, IniValor = valor });
        else
            ini.IniValor = valor;
    });

    /// <summary>
    /// Keeps the calendar value down to whole seconds; for example 9:00:00.75 becomes 9:00:00. The
    /// result has Kind Unspecified.
    /// </summary>
    private static DateTime Segundos(DateTime data) => new(data.Year, data.Month, data.Day, data.Hour, data.Minute, data.Second);

    /// <summary>
    /// Reads the "aviso" text from an error body; a body that is not JSON or has no such property
    /// throws and fails the test.
    /// </summary>
    private static string Aviso(string corpo)
    {
        using var json = JsonDocument.Parse(corpo);
        return json.RootElement.GetProperty("aviso").GetString();
    }

    /// <summary>
    /// A new client on each call, logged in as ADMIN in the sector 001 and sending the same sector
    /// in the setorLogado header.
    /// </summary>
    private HttpClient Cliente()
    {
        var cliente = _factory.Cliente("ADMIN", Setor);
        cliente.DefaultRequestHeaders.Add("setorLogado", Setor);
        return cliente;
    }

    /// <summary>
    /// Adds the patient only when the register is free, so repeated runs and theory rows reuse it;
    /// the name is "PACIENTE " plus the register.
    /// </summary>
    private void NovoPaciente(int registro, string sexo) => Gravar(db =>
    {
        if (!db.Pacs.Any(p => p.PacReg == registro))
            db.Pacs.Add(new Pac { PacReg = registro, PacDreg = DateTime.Today, PacNome = "PACIENTE " + registro, PacSexo = sexo, PacNasc = new DateTime(1990, 5, 10) });
    });

    /// <summary>
    /// What the jobs read and no job creates: a sector that takes outpatients and one that takes
    /// no attendance, a prescriber without a state, a drug, a diet, two exams on the seeded services,
    /// an exam that is a service of its own and a men-only service.
    /// </summary>
    private void Catalogo() => Gravar(db =>
    {
        // The attendance sector is the marker: once it exists, every row below is assumed present
        // and nothing is added.
        if (db.Strs.Any(s => s.StrCod == SetorAtendimento))
            return;
        db.Strs.Add(new Str { StrCod = SetorAtendimento, StrNome = "AMBULATORIO 77", StrResp = Medico, StrEmpCod = 1, StrCodorg = SetorAtendimento, StrStatus = "A", StrTipoAtende = "A" });
        db.Strs.Add(new Str { StrCod = SetorSemAtendimento, StrNome = "ADMINISTRACAO 77", StrResp = Medico, StrEmpCod = 1, StrCodorg = SetorSemAtendimento, StrStatus = "A", StrTipoAtende = "N" });
        db.Psvs.Add(new Psv { PsvCod = PrescritorSemUf, PsvNome = "PRESCRITOR 77", PsvApel = "PRESCRITOR", PsvTipo = "M" });
        db.Buls.Add(new Bul { BulMed = "DIPI77", BulNome = "DIPIRONA 77", BulStatus = "A" });
        db.Adps.Add(new Adp { AdpTipo = "D", AdpCod = "DIETA77", AdpNome = "DIETA 77 LIVRE", AdpStatus = "A" });
        db.Exms.Add(new Exm { ExmCod = 771, ExmNome = "HEMOGRAMA 77", ExmOrdem = 1, ExmSmkTipo = "S", ExmSmkCod = "HEMO" });
        db.Exms.Add(new Exm { ExmCod = 772, ExmNome = "GLICEMIA 77", ExmOrdem = 2, ExmSmkTipo = "S", ExmSmkCod = "GLI" });
        // Service "773" is of type "E", and exam 773 below points to it, so that exam is a service
        // in its own right.
        db.Smks.Add(new Smk { SmkTipo = "E", SmkCod = "773", SmkNome = "TSH 77", SmkRot = "TSH", SmkStr = Setor, SmkIndPendDefault = "N" });
        db.Exms.Add(new Exm { ExmCod = 773, ExmNome = "TSH 77", ExmOrdem = 3, ExmSmkTipo = "E", ExmSmkCod = "773" });
        // SmkSexo "M" makes PSA77 refused on a female patient's service order.
        db.Smks.Add(new Smk { SmkTipo = "S", SmkCod = "PSA77", SmkNome = "PSA 77", SmkRot = "PSA", SmkStr = Setor, SmkSexo = "M", SmkIndPendDefault = "N" });
    });

    /// <summary>
    /// All edits in the action are saved by one SaveChanges at the end, while raw SQL run inside it
    /// executes at once; the scope and its context are disposed on return.
    /// </summary>
    private void Gravar(Action<SmartDbContext> acao)
    {
        using var scope = _factory.Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<SmartDbContext>();
        acao(db);
        db.SaveChanges();
    }

    /// <summary>
    /// Reads go through the fixture rather than Gravar's scope, so nothing is saved by a query.
    /// </summary>
    private T Banco<T>(Func<SmartDbContext, T> consulta) => _factory.Banco(consulta);
}
