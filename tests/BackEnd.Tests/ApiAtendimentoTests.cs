/*
 * Drives the program's patient, inpatient-stay, waiting-queue, reception and utility endpoints
 * over HTTP and checks both the JSON answers and the rows the requests leave in the database. Each
 * test first writes the rows it needs through Banco, which opens a fresh DI scope and
 * SmartDbContext for each call, so every write is committed before the request is sent and every
 * later read sees what the program saved. The factory comes from IClassFixture and is shared by
 * all tests of the class, and a Theory runs its body once per data row, so most seeding helpers
 * skip rows that already exist. Requests go through Cliente, which attaches a bearer token for
 * user ADMIN in sector Setor; statuses 490 and 491 are the program's notice answers and are
 * checked together with their message text.
 */
using System.Globalization;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Smart.Token;

namespace BackEnd.Tests;

/// <summary>
/// Smart.Api's patient search, inpatient stays, waiting queue and reception (Paciente, Internacao,
/// FilaDeEspera, Recepcao and Util) through the real program on the SQLite stand-in. Rows a job
/// reads but does not create are added here through the program's own SmartDbContext; registers
/// start at 7000 so they stay apart from the seed.
/// </summary>
[Collection("Programas")]
public class ApiAtendimentoTests : IClassFixture<SmartApiFactory>
{
    /// <summary>
    /// Sector code that goes into the token, the seeded stays and the queue entries; the reception
    /// tests expect it to be the only sector returned.
    /// </summary>
    private const string Setor = "001";
    /// <summary>
    /// Provider code used as the stay's doctor (HspMde) and as the queue provider in the full
    /// attendance flow; the stay test expects this provider's name to be "MEDICO RESPONSAVEL",
    /// which is not written here.
    /// </summary>
    private const int Medico = 1;
    /// <summary>
    /// One instance per test class through IClassFixture; it serves both the HTTP clients and the
    /// DI scopes used for direct database access.
    /// </summary>
    private readonly SmartApiFactory _factory;

    public ApiAtendimentoTests(SmartApiFactory factory)
    {
        _factory = factory;
    }

    // ---------- Patient search and summary ----------

    [Fact]
    public async Task Paciente_BuscaPorNome_RespondeOsPacientesDoFiltroComOResumoClinico()
    {
        // Two patients with different names, so the search has something it must leave out.
        NovoPaciente(7001, "ANA BUSCA NOME", "11111111111");
        NovoPaciente(7002, "BRUNO OUTRO NOME", "22222222222");
        // Weight and height are set so the summary can compute BMI: 70 / (1.75 × 1.75) = 70 /
        // 3.0625 = 22.857…, which the response must carry as 22.86.
        Banco(db =>
        {
            var pac = db.Pacs.Single(p => p.PacReg == 7001);
            (pac.PacPeso, pac.PacAlt) = (70m, 1.75m);
            return db.SaveChanges();
        });

        // The filter is lower case and only part of the stored name, so the search has to match
        // case-insensitively on part of the name.
        var resposta = await Cliente().PostAsJsonAsync("/Paciente", new { pacNome = "ana busca" });

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        var paciente = Assert.Single(json.RootElement.EnumerateArray());
        // "PARTICULAR" is the name of the "PAR" convention that NovoPaciente assigns; it is
        // trimmed because the stored value can carry padding.
        Assert.Equal((7001, "PARTICULAR", 22.86m), (paciente.GetProperty("pacReg").GetInt32(), paciente.GetProperty("pacCnvNome").GetString().Trim(), paciente.GetProperty("pacImc").GetDecimal()));
        // NovoPaciente fixes the birth date in 1980, so any correctly computed age is positive.
        Assert.True(paciente.GetProperty("idade").GetInt32() > 0);
    }

    /// <summary>
    /// The CPF is sent with dots and dash while NovoPaciente stores digits only, so the match holds
    /// only if the program strips the punctuation before comparing.
    /// </summary>
    [Theory]
    [InlineData("{\"pacNumcpf\":\"333.333.333-33\",\"buscaResumida\":true}", 7012)]
    [InlineData("{\"pacReg\":7013,\"buscaResumida\":true}", 7013)]
    public async Task Paciente_BuscaPorCpfOuRegistro_FiltraPeloCampoInformado(string filtro, int esperado)
    {
        NovoPaciente(7012, "CARLA CPF", "33333333333");
        NovoPaciente(7013, "DANIEL REGISTRO", "44444444444");

        var resposta = await Cliente().PostAsync("/Paciente", new StringContent(filtro, System.Text.Encoding.UTF8, "application/json"));

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        // Comparing against the whole array proves that the other seeded patient was filtered out.
        Assert.Equal(new[] { esperado }, json.RootElement.EnumerateArray().Select(p => p.GetProperty("pacReg").GetInt32()));
    }

    /// <summary>
    /// Zero registers and an empty name count as no filter, exactly like an empty body.
    /// </summary>
    [Theory]
    [InlineData("{\"pacReg\":0,\"pacPront\":0,\"pacNome\":\"\",\"buscaResumida\":true}")]
    [InlineData("{}")]
    public async Task Paciente_BuscaSemFiltro_RespondeAviso490(string filtro)
    {
        var resposta = await Cliente().PostAsync("/Paciente", new StringContent(filtro, System.Text.Encoding.UTF8, "application/json"));

        // 490 is not a standard HTTP status; the program uses it for notices whose text is in the
        // body.
        Assert.Equal(490, (int)resposta.StatusCode);
        Assert.Contains("necessário informar algum filtro", await resposta.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Paciente_Busca_ResumoTrazASubstanciaDaAlergia()
    {
        NovoPaciente(7041, "ELISA ALERGICA", null);
        Banco(db =>
        {
            // The App key is fixed, so a second run of the setup on the shared database would
            // conflict; when the row exists, the whole seed is skipped.
            if (db.Apps.Any(a => a.AppId == 7041))
                return 0;
            // Tap type "A" is the allergy kind, Pat holds the substance, and the App row links
            // patient 7041 to both; the summary must show the substance name, not the Tap
            // description "ALERGIA 41".
            db.Taps.Add(new Tap { TapCod = "T41", TapDescr = "ALERGIA 41", TapTipo = "A", TapDelLogica = "N", TapIndDefinitivo = "S", TapAcao = "N", TapUtc = "-03:00", TapIndVerao = "N", TapSexo = "A" });
            db.Pats.Add(new Pat { PatCod = "P41", PatNome = "DIPIRONA 41", PatIndAntib = "N", PatIndDisp = "S" });
            db.Apps.Add(new App { AppId = 7041, AppPacReg = 7041, AppHspNum = 0, AppTipoReg = "TAP", AppTipo = "A", AppTapCod = "T41", AppPatCod = "P41", AppChvInt = 7041, AppChv = "7041", AppInativo = "N", AppRegDthr = DateTime.Today, AppRegUsrLogin = "ADMIN" });
            return db.SaveChanges();
        });

        var resposta = await Cliente().PostAsJsonAsync("/Paciente", new { pacReg = 7041 });

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        Assert.Equal("DIPIRONA 41", Assert.Single(json.RootElement.EnumerateArray()).GetProperty("alergiasAtivasTexto").GetString());
    }

    // Listed with no stay number, a patient-level alert (code 8000, no stay) is of level lv2.
    [Fact]
    public async Task Paciente_AlertasSemInternacao_AlertaDoPacienteEhLv2()
    {
        NovoPaciente(7042, "FABIANA ALERTA", null);
        Banco(db =>
        {
            if (db.Apps.Any(a => a.AppId == 7042))
                return 0;
            db.Taps.Add(new Tap { TapCod = "8000", TapDescr = "ALERTA DO PACIENTE", TapTipo = "A", TapDelLogica = "N", TapIndDefinitivo = "S", TapAcao = "N", TapUtc = "-03:00", TapIndVerao = "N", TapSexo = "A" });
            // AppHspNum is null, so the alert belongs to the patient and not to any stay; its Tap
            // code is 8000.
            db.Apps.Add(new App { AppId = 7042, AppPacReg = 7042, AppHspNum = null, AppTipoReg = "TAP", AppTipo = "A", AppTapCod = "8000", AppChv = "7042", AppInativo = "N", AppRegDthr = DateTime.Today, AppRegUsrLogin = "ADMIN" });
            return db.SaveChanges();
        });

        // The repository is called directly, not through an endpoint; the scope stays open until
        // the test ends, so the context remains valid across the await.
        using var scope = _factory.Services.CreateScope();
        var alertas = await new Smart.Infrastructure.Persistence.Repositories.Clinico.AlertaRepository(scope.ServiceProvider.GetRequiredService<SmartDbContext>())
            .ListarPorPacienteAsync(7042, null, false);

        Assert.Equal("lv2", Assert.Single(alertas).NivelApp);
    }

    // The diagnoses of /Paciente/diagnostico are rows without a table of their own, read through
    // SQL that needs SQL Server's dbo.ObterPaciente; here only the program's model is looked at.
    [Fact]
    public void Paciente_Diagnostico_OModeloTemAsLinhasSemChave()
    {
        // FindEntityType returns null when a type is not in the model, and the assertion below
        // rejects null, so this also proves that both DTOs are mapped.
        var tipos = Banco(db => new[] { typeof(Smart.Application.DTO.Clinico.DTODiagnosticoDetalhe), typeof(Smart.Application.DTO.Clinico.DTODpdDetalhe) }
            .Select(t => db.Model.FindEntityType(t)).ToList());

        // No primary key and no table name mark the types as keyless rows that are filled only by
        // queries.
        Assert.All(tipos, t => Assert.True(t != null && t.FindPrimaryKey() == null && t.GetTableName() == null));
    }

    [Theory]
    [InlineData(7021, true, "RECEPCAO")]
    [InlineData(7022, false, "Setor não encontrado")]
    public async Task Paciente_SetorAtual_RespondeOSetorDaInternacaoOuOAviso(int registro, bool internado, string esperado)
    {
        NovoPaciente(registro, "PACIENTE SETOR " + registro, null);
        // Only the first data row gets a stay, in sector Setor, whose name "RECEPCAO" comes from
        // data not written here; without a stay the notice comes back in the same field with
        // status 200.
        if (internado)
            NovaInternacao(registro, 1, "A");

        var resposta = await Cliente().GetAsync($"/Paciente/setor-atual?registro={registro}");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        Assert.Equal(esperado, json.RootElement.GetProperty("setorAtual").GetString().Trim());
    }

    [Theory]
    [InlineData(7031, true)]
    [InlineData(7032, false)]
    public async Task Paciente_Imagem_RespondeAFotoEmBase64OuNada(int registro, bool comFoto)
    {
        // The bytes only need to survive the round trip; the response must carry exactly their
        // base64 form.
        var foto = new byte[] { 0x89, 0x50, 0x4E, 0x47, 7, 0, 3, 1 };
        NovoPaciente(registro, "PACIENTE FOTO " + registro, null);
        if (comFoto)
            Banco(db =>
            {
                // The register is reused as the image key, and the patient points at it through
                // PacImgCodFoto.
                db.Imgs.Add(new Img { ImgCod = registro, ImgNome = "FOTO", ImgImagem = foto });
                db.Pacs.Single(p => p.PacReg == registro).PacImgCodFoto = registro;
                return db.SaveChanges();
            });

        var resposta = await Cliente().GetAsync($"/Paciente/imagem?registro={registro}");

        // A patient without a photo gets 204 and no body, so there is nothing to parse.
        if (!comFoto)
        {
            Assert.Equal(HttpStatusCode.NoContent, resposta.StatusCode);
            return;
        }
        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        Assert.Equal(Convert.ToBase64String(foto), json.RootElement.GetProperty("imgImagem").GetString());
    }

    // ---------- Inpatient stays ----------

    [Fact]
    public async Task Internacao_Ativa_RespondeSoAsInternacoesAtivasComOMedico()
    {
        NovoPaciente(7101, "ELIANA INTERNADA", null);
        // Two stays for the same patient: number 1 active ("A") and number 2 ended ("E").
        NovaInternacao(7101, 1, "A");
        NovaInternacao(7101, 2, "E");

        var resposta = await Cliente().GetAsync("/Internacao?pacReg=7101");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        // Only the active stay may come back, with its status name and the doctor from HspMde.
        var internacao = Assert.Single(json.RootElement.EnumerateArray());
        Assert.Equal(1, internacao.GetProperty("hspNum").GetInt32());
        Assert.Equal("Ativa", internacao.GetProperty("nomeStatus").GetString());
        Assert.Equal("MEDICO RESPONSAVEL", internacao.GetProperty("psvNome").GetString().Trim());
    }

    /// <summary>
    /// No filter returns both stays, ativo=true only the active one, and hspNum=2 only that stay,
    /// even though it has ended.
    /// </summary>
    [Theory]
    [InlineData("", 2)]
    [InlineData("&ativo=true", 1)]
    [InlineData("&hspNum=2", 1)]
    public async Task Internacao_Buscar_SemAtivoTrazTodasEComNumeroSoAquela(string filtro, int quantidade)
    {
        NovoPaciente(7111, "FABIO BUSCAR", null);
        NovaInternacao(7111, 1, "A");
        NovaInternacao(7111, 2, "E");

        var resposta = await Cliente().GetAsync("/Internacao/buscar?pacReg=7111" + filtro);

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        Assert.Equal(quantidade, json.RootElement.GetArrayLength());
    }

    [Fact]
    public async Task Internacao_Alta_GravaAAltaEEncerraAFilaAbertaDoPaciente()
    {
        NovoPaciente(7121, "GABRIELA ALTA", null);
        NovaInternacao(7121, 1, "A");
        var chegada = DateTime.Today.AddHours(1);
        Banco(db =>
        {
            // An open ("A") queue entry for the same patient, which the discharge is expected to
            // close.
            db.Fles.Add(new Fle { FlePacReg = 7121, FleDthrChegada = chegada, FlePsvCod = Medico, FleStrCod = Setor, FleStatus = "A", FleOrdem = 1, FleUsrLogin = "ADMIN" });
            return db.SaveChanges();
        });
        var alta = DateTime.Today.AddHours(12);

        // Status "E" with discharge type "1" and a discharge time is a discharge; the user
        // recorded comes from the token, not from the body.
        var resposta = await Cliente().PostAsJsonAsync("/Internacao", new { hspPac = 7121, hspNum = 1, hspStat = "E", hspTpa = "1", hspDthra = alta });

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        var hsp = Banco(db => db.Hsps.AsNoTracking().Single(h => h.HspPac == 7121 && h.HspNum == 1));
        // The discharge time is written to HspDthraAtual and the user to HspUsrAlta, trimmed
        // because the column can be padded.
        Assert.Equal(("E", "1", "ADMIN", alta), (hsp.HspStat, hsp.HspTpa, hsp.HspUsrAlta?.Trim(), hsp.HspDthraAtual));
        var fle = Banco(db => db.Fles.AsNoTracking().Single(f => f.FlePacReg == 7121));
        // The patient's queue entry is finished ("X") with its final time equal to the discharge
        // time.
        Assert.Equal(("X", alta), (fle.FleStatus, fle.FleDthrFinal));
    }

    // A save that keeps the stay active is no discharge: the patient's queue entry stays open.
    [Fact]
    public async Task Internacao_SalvaAindaAtiva_NaoEncerraAFila()
    {
        NovoPaciente(7122, "HELENA ATIVA", null);
        NovaInternacao(7122, 1, "A");
        Banco(db =>
        {
            db.Fles.Add(new Fle { FlePacReg = 7122, FleDthrChegada = DateTime.Today.AddHours(1), FlePsvCod = Medico, FleStrCod = Setor, FleStatus = "A", FleOrdem = 1, FleUsrLogin = "ADMIN" });
            return db.SaveChanges();
        });

        // No discharge type is sent, and none is demanded while the status stays "A".
        var resposta = await Cliente().PostAsJsonAsync("/Internacao", new { hspPac = 7122, hspNum = 1, hspStat = "A", hspDthra = DateTime.Today.AddHours(12) });

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        Assert.Equal("A", StatusNaFila(7122));
    }

    /// <summary>
    /// The first row leaves out the discharge type; the second names stay 9, which does not exist
    /// for the patient.
    /// </summary>
    [Theory]
    [InlineData(7131, 1, "E", null, "Informe um tipo de alta.")]
    [InlineData(7131, 9, "E", "1", "Internação não encontrada.")]
    public async Task Internacao_AltaInvalida_RespondeAviso490(int pacReg, int hspNum, string status, string tipoAlta, string aviso)
    {
        NovoPaciente(7131, "HELENA SEM TIPO", null);
        NovaInternacao(7131, 1, "A");

        var resposta = await Cliente().PostAsJsonAsync("/Internacao", new { hspPac = pacReg, hspNum, hspStat = status, hspTpa = tipoAlta, hspDthra = DateTime.Today });

        Assert.Equal(490, (int)resposta.StatusCode);
        Assert.Contains(aviso, await resposta.Content.ReadAsStringAsync());
        // After either notice the stay is still active, so nothing was saved.
        Assert.Equal("A", Banco(db => db.Hsps.AsNoTracking().Single(h => h.HspPac == 7131 && h.HspNum == 1).HspStat));
    }

    [Fact]
    public async Task Internacao_InternacoesDoPaciente_TrazOConvenioEOMotivo()
    {
        NovoPaciente(7141, "IVO CONVENIO", null);
        NovaInternacao(7141, 1, "A");

        var resposta = await Cliente().GetAsync("/Internacao/internacoes-paciente?pacReg=7141");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        var internacao = Assert.Single(json.RootElement.EnumerateArray());
        // The convention name comes from HspCnv "PAR", and the reason is the HspMot text written
        // by NovaInternacao.
        Assert.Equal("PARTICULAR", internacao.GetProperty("cnvNome").GetString().Trim());
        Assert.Equal("MOTIVO 7141", internacao.GetProperty("motivoInternacao").GetString());
    }

    // ---------- Waiting queue and attendance ----------

    [Fact]
    public async Task Fila_AdicionarChamarIniciarEEncerrar_PercorreOAtendimento()
    {
        NovoPaciente(7201, "JOAO FILA", null);
        var cliente = Cliente();
        // The arrival time is taken from the unit clock, so the entry falls inside the day the
        // list covers; HoraDaUnidade drops fractions of a second, so the same value can be sent
        // back later as part of the entry key.
        var chegada = await HoraDaUnidade(cliente);

        // tipoOrdem "F" places the patient at the end of the provider's queue.
        var adicionar = await cliente.PostAsJsonAsync("/FilaDeEspera/adicionar-transferir",
            new { flePacReg = 7201, fleStrCod = Setor, flePsvCod = Medico, fleDthrChegada = chegada, fleStatus = "A", tipoOrdem = "F" });
        Assert.Equal(HttpStatusCode.OK, adicionar.StatusCode);

        var fila = await ListaDaFila(cliente, chegada);
        var linha = Assert.Single(fila.Where(f => f.GetProperty("pacReg").GetInt32() == 7201));
        Assert.Equal(("JOAO FILA", "PARTICULAR"), (linha.GetProperty("pacNome").GetString(), linha.GetProperty("convNome").GetString().Trim()));
        // Added at the end ("F"): one after the highest order of the provider's queue that day, finished entries included.
        var outras = Banco(db => db.Fles.AsNoTracking().Where(f => f.FlePsvCod == Medico && f.FlePacReg != 7201 && f.FleDthrChegada.Date == chegada.Date)
            .Select(f => (decimal?)f.FleOrdem).Max()) ?? 0;
        Assert.Equal(outras + 1, linha.GetProperty("fleOrdem").GetDecimal());

        // Calling writes a message row for the patient; the expected text has two spaces before
        // the name.
        var chamar = await cliente.GetAsync($"/FilaDeEspera/chamar-paciente?pacReg=7201&dthrChegada={Data(chegada)}&setor={Setor}&psvCod={Medico}&local=SALA01");
        Assert.Equal(HttpStatusCode.OK, chamar.StatusCode);
        Assert.Contains("Entrar o paciente  JOAO FILA", Banco(db => db.Mfls.AsNoTracking().Where(m => m.MflPacReg == 7201).Select(m => m.MflTexto).Single()));

        // The same key (arrival, patient, sector, provider) identifies the entry both to start and
        // to finish the attendance.
        var chave = new { fleDthrChegada = chegada, pacReg = 7201, fleStrCod = Setor, psvCod = Medico };
        var iniciar = await cliente.PutAsJsonAsync("/FilaDeEspera/iniciar-atendimento", chave);
        Assert.Equal(HttpStatusCode.OK, iniciar.StatusCode);
        // Starting moves the entry to "E", and finishing it below moves it to "X".
        Assert.Equal("E", StatusNaFila(7201));

        var encerrar = await cliente.PostAsJsonAsync("/FilaDeEspera/encerrar-atendimento", chave);
        Assert.Equal(HttpStatusCode.OK, encerrar.StatusCode);
        Assert.Equal("X", StatusNaFila(7201));
    }

    [Fact]
    public async Task Fila_AdicionarNaFilaVaziaEDuasVezes_PrimeiraOrdemEDepoisAviso490()
    {
        NovoPaciente(7211, "KARLA DUPLICADA", null);
        // A new provider code gives an empty queue, so the first add must get order 1.
        NovoPrestador(7211);
        var cliente = Cliente();
        var chegada = (await HoraDaUnidade(cliente)).AddMinutes(-5);
        var pedido = new { flePacReg = 7211, fleStrCod = Setor, flePsvCod = 7211, fleDthrChegada = chegada, fleStatus = "A", tipoOrdem = "F" };

        Assert.Equal(HttpStatusCode.OK, (await cliente.PostAsJsonAsync("/FilaDeEspera/adicionar-transferir", pedido)).StatusCode);
        var segunda = await cliente.PostAsJsonAsync("/FilaDeEspera/adicionar-transferir", pedido);

        Assert.Equal(490, (int)segunda.StatusCode);
        Assert.Contains("já foi incluído na fila", await segunda.Content.ReadAsStringAsync());
        // Single proves the refused second add created no row, and the order is still 1.
        Assert.Equal(1m, Banco(db => db.Fles.Single(f => f.FlePacReg == 7211).FleOrdem));
    }

    // With TIPO_FILA "TURNO" (set for this client's host only) the queue period is the half of
    // the day that holds the unit's time, so the second patient added at the end follows the first.
    [Fact]
    public async Task Fila_AdicionarComPeriodoPorTurno_SegueAOrdemDoTurnoAtual()
    {
        NovoPaciente(7212, "LUCAS TURNO", null);
        NovoPaciente(7213, "MARIA TURNO", null);
        NovoPrestador(7212);
        Banco(db =>
        {
            // The setting is tied to host "turno.local", so it applies only to requests that send
            // that Host header.
            db.IniHosts.Add(new IniHost { IniHostHost = "turno.local", IniIngCod = "ATENDE", IniCod = "TIPO_FILA", IniValor = "TURNO" });
            return db.SaveChanges();
        });
        var cliente = Cliente();
        // Changing this header only affects this client, because Cliente builds a new client on
        // every call.
        cliente.DefaultRequestHeaders.Host = "turno.local";
        var chegada = await HoraDaUnidade(cliente);

        foreach (var pac in new[] { 7212, 7213 })
            Assert.Equal(HttpStatusCode.OK, (await cliente.PostAsJsonAsync("/FilaDeEspera/adicionar-transferir",
                new { flePacReg = pac, fleStrCod = Setor, flePsvCod = 7212, fleDthrChegada = chegada, fleStatus = "A", tipoOrdem = "F" })).StatusCode);

        // Both patients arrived at the same unit time for a new provider, so the second gets the
        // order right after the first.
        Assert.Equal(new[] { 1m, 2m }, Banco(db => db.Fles.AsNoTracking().Where(f => f.FlePsvCod == 7212).OrderBy(f => f.FlePacReg).Select(f => f.FleOrdem).ToList()));
    }

    // Inserting before 7292, which was itself put before 7293 that arrived earlier: every entry
    // from that position on moves down one, whatever its arrival.
    [Fact]
    public async Task Fila_AdicionarAntesDeUmInserido_DesceTodosOsSeguintes()
    {
        foreach (var pac in new[] { 7291, 7292, 7293, 7294 })
            NovoPaciente(pac, "PACIENTE FILA " + pac, null);
        NovoPrestador(7291);
        var hoje = DateTime.Today;
        Banco(db =>
        {
            // 7293 arrived at minute 2 with order 3 and 7292 at minute 3 with order 2, so order
            // and arrival disagree on purpose.
            foreach (var (pac, minuto, ordem) in new[] { (7291, 1, 1m), (7293, 2, 3m), (7292, 3, 2m) })
                db.Fles.Add(new Fle { FlePacReg = pac, FleDthrChegada = hoje.AddMinutes(minuto), FlePsvCod = 7291, FleStrCod = Setor, FleStatus = "A", FleOrdem = ordem, FleUsrLogin = "ADMIN" });
            return db.SaveChanges();
        });
        var cliente = Cliente();

        // tipoOrdem "A" inserts before the entry given in antesDe, which is named by arrival and
        // order: here 7292's entry (minute 3, order 2).
        var resposta = await cliente.PostAsJsonAsync("/FilaDeEspera/adicionar-transferir", new
        {
            flePacReg = 7294, fleStrCod = Setor, flePsvCod = 7291, fleDthrChegada = await HoraDaUnidade(cliente), fleStatus = "A", tipoOrdem = "A",
            antesDe = new { fleDthrChegada = hoje.AddMinutes(3), fleOrdem = 2m }
        });

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        var ordens = Banco(db => db.Fles.AsNoTracking().Where(f => f.FlePsvCod == 7291).Select(f => new { f.FlePacReg, f.FleOrdem }).ToList());
        // 7294 takes order 2 and both following entries move down one: 7292 to 3 and 7293 to 4,
        // even though 7293 arrived earlier.
        Assert.Equal(new[] { (7291, 1m), (7294, 2m), (7292, 3m), (7293, 4m) }, ordens.Select(f => (f.FlePacReg, f.FleOrdem)).OrderBy(f => f.FleOrdem));
    }

    [Fact]
    public async Task Fila_ChamarComOutroPacienteEmAtendimento_RespondeAviso490()
    {
        NovoPaciente(7231, "MARCOS EM ATENDIMENTO", null);
        NovoPaciente(7232, "NADIA ESPERANDO", null);
        NovoPrestador(7231);
        var cliente = Cliente();
        var agora = await HoraDaUnidade(cliente);
        Banco(db =>
        {
            // The provider already has 7231 in attendance ("E") while 7232 waits ("A").
            db.Fles.Add(new Fle { FlePacReg = 7231, FleDthrChegada = agora.AddMinutes(-20), FlePsvCod = 7231, FleStrCod = Setor, FleStatus = "E", FleOrdem = 1, FleUsrLogin = "ADMIN" });
            db.Fles.Add(new Fle { FlePacReg = 7232, FleDthrChegada = agora.AddMinutes(-10), FlePsvCod = 7231, FleStrCod = Setor, FleStatus = "A", FleOrdem = 2, FleUsrLogin = "ADMIN" });
            return db.SaveChanges();
        });

        var resposta = await cliente.GetAsync($"/FilaDeEspera/chamar-paciente?pacReg=7232&dthrChegada={Data(agora.AddMinutes(-10))}&setor={Setor}&psvCod=7231&local=SALA01");

        Assert.Equal(490, (int)resposta.StatusCode);
        Assert.Contains("encerrar o atendimento do paciente anterior (MARCOS EM ATENDIMENTO)", await resposta.Content.ReadAsStringAsync());
        // The refused call writes no message for the waiting patient.
        Assert.Equal(0, Banco(db => db.Mfls.Count(m => m.MflPacReg == 7232)));
    }

    [Fact]
    public async Task Fila_Editar_GravaOStatusEMarcaOInicioDoAtendimentoSoNaPrimeiraVez()
    {
        NovoPaciente(7251, "OLGA EDITADA", null);
        NovoPrestador(7251);
        var chegada = DateTime.Today.AddHours(3);
        Banco(db =>
        {
            // The entry starts as preferential "S", so the edit has to change that value.
            db.Fles.Add(new Fle { FlePacReg = 7251, FleDthrChegada = chegada, FlePsvCod = 7251, FleStrCod = Setor, FleStatus = "A", FleOrdem = 1, FleUsrLogin = "ADMIN", FlePreferencial = "S" });
            return db.SaveChanges();
        });
        var cliente = Cliente();
        // The edit sends preferential "X", which the first assertion expects to be stored as "N".
        var edicao = new { fleDthrChegada = chegada, pacReg = 7251, fleStrCod = Setor, psvCod = 7251, fleStatus = "E", fleObs = "RETORNO", flePreferencial = "X" };

        Assert.Equal(HttpStatusCode.OK, (await cliente.PostAsJsonAsync("/FilaDeEspera/editar-fila", edicao)).StatusCode);
        var primeira = Banco(db => db.Fles.AsNoTracking().Single(f => f.FlePacReg == 7251));
        // Sending the same edit again must leave the attendance start time from the first edit
        // unchanged.
        Assert.Equal(HttpStatusCode.OK, (await cliente.PostAsJsonAsync("/FilaDeEspera/editar-fila", edicao)).StatusCode);
        var segunda = Banco(db => db.Fles.AsNoTracking().Single(f => f.FlePacReg == 7251));

        Assert.Equal(("E", "RETORNO", "N"), (primeira.FleStatus, primeira.FleObs, primeira.FlePreferencial));
        Assert.NotNull(primeira.FleDthrAtendimento);
        Assert.Equal(primeira.FleDthrAtendimento, segunda.FleDthrAtendimento);
    }

    // The list holds the chosen provider's entries only, finished ones ("X") only when asked for,
    // and only the named patient's when one is named.
    [Theory]
    [InlineData("", new[] { 7281 })]
    [InlineData("&ckPacienteAtendido=true", new[] { 7281, 7282 })]
    [InlineData("&ckPacienteAtendido=true&paciente=encerrada 7282", new[] { 7282 })]
    public async Task Fila_Lista_SoOPrestadorOPacienteEOsAtendidosPedidos(string filtro, int[] esperados)
    {
        // The Theory runs this setup once per data row; when provider 7281 exists, all of it is
        // skipped. NovoPaciente opens its own scope and saves at once, before this context's
        // SaveChanges.
        Banco(db =>
        {
            if (db.Psvs.Any(p => p.PsvCod == 7281))
                return 0;
            db.Psvs.AddRange(new Psv { PsvCod = 7281, PsvNome = "PRESTADOR 7281", PsvApel = "DR 7281", PsvTipo = "M" }, new Psv { PsvCod = 7282, PsvNome = "PRESTADOR 7282", PsvApel = "DR 7282", PsvTipo = "M" });
            // 7281 waits for provider 7281, 7282 is finished for 7281, and 7283 waits for the
            // other provider 7282.
            foreach (var (pacReg, psvCod, status) in new[] { (7281, 7281, "A"), (7282, 7281, "X"), (7283, 7282, "A") })
            {
                NovoPaciente(pacReg, (status == "X" ? "LIVIA ENCERRADA " : "LIVIA FILA ") + pacReg, null);
                db.Fles.Add(new Fle { FlePacReg = pacReg, FleDthrChegada = DateTime.Today.AddHours(4), FlePsvCod = psvCod, FleStrCod = Setor, FleStatus = status, FleOrdem = 1, FleUsrLogin = "ADMIN" });
            }
            return db.SaveChanges();
        });

        // The period runs from midnight to 23:59:59 of today, where every seeded entry falls.
        var resposta = await Cliente().GetAsync($"/FilaDeEspera?psvCod=7281&inicioPeriodo={Data(DateTime.Today)}&fimPeriodo={Data(DateTime.Today.AddDays(1).AddSeconds(-1))}&setor={Setor}{filtro}");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        // The result is sorted before comparing, so the order of the answer does not matter.
        Assert.Equal(esperados, json.RootElement.EnumerateArray().Select(f => f.GetProperty("pacReg").GetInt32()).Order());
    }

    [Fact]
    public async Task Fila_ListarPrestadores_SoOsDeEscopoPublicoQueAtendem()
    {
        Banco(db =>
        {
            // Only 7241 is both type "M" and public scope "P"; 7242 has type "R", and 7243 has no
            // scope.
            db.Psvs.AddRange(
                new Psv { PsvCod = 7241, PsvNome = "PRESTADOR LISTA 7241", PsvApel = "DR A", PsvTipo = "M", PsvFilaEscopo = "P" },
                new Psv { PsvCod = 7242, PsvNome = "PRESTADOR LISTA 7242", PsvApel = "DR B", PsvTipo = "R", PsvFilaEscopo = "P" },
                new Psv { PsvCod = 7243, PsvNome = "PRESTADOR LISTA 7243", PsvApel = "DR C", PsvTipo = "M" });
            return db.SaveChanges();
        });

        var resposta = await Cliente().GetAsync("/FilaDeEspera/listar-psv?busca=PRESTADOR LISTA");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        Assert.Equal(new[] { 7241 }, json.RootElement.EnumerateArray().Select(p => p.GetProperty("psvCod").GetInt32()));
    }

    [Fact]
    public async Task Fila_EncerrarSemPermissao_Responde401EMantemOAtendimento()
    {
        NovoPaciente(7221, "LUCAS SEM PERMISSAO", null);
        NovoPrestador(7221);
        var chegada = DateTime.Today.AddHours(2);
        Banco(db =>
        {
            db.Fles.Add(new Fle { FlePacReg = 7221, FleDthrChegada = chegada, FlePsvCod = 7221, FleStrCod = Setor, FleStatus = "E", FleOrdem = 1, FleUsrLogin = "ADMIN" });
            // The blocked FLE_FIM function is what makes the program refuse to finish the
            // attendance.
            db.Fncs.Add(new Fnc { FncCod = "FLE_FIM", FncDescr = "FINALIZAR ATENDIMENTO", FncBloq = "S" });
            return db.SaveChanges();
        });
        // The function row is removed even if an assertion fails, since it would block finishing
        // attendances in every later test on the shared database.
        try
        {
            // The body carries only arrival and patient; the refusal comes before the entry is
            // touched.
            var resposta = await Cliente().PostAsJsonAsync("/FilaDeEspera/encerrar-atendimento", new { fleDthrChegada = chegada, pacReg = 7221 });

            Assert.Equal(HttpStatusCode.Unauthorized, resposta.StatusCode);
            Assert.Equal("E", StatusNaFila(7221));
        }
        finally
        {
            // ExecuteDelete runs the delete directly in the database, without loading the row.
            Banco(db => db.Fncs.Where(f => f.FncCod == "FLE_FIM").ExecuteDelete());
        }
    }

    // ---------- Reception and unit utilities ----------

    [Theory]
    [InlineData("/Recepcao?busca=recep")]
    [InlineData("/Recepcao/recepcao-usuario?login=ADMIN")]
    public async Task Recepcao_RespondeOSetorDaBuscaEDoUsuario(string rota)
    {
        var resposta = await Cliente().GetAsync(rota);

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        // Both the name search and the user lookup must return sector Setor alone.
        Assert.Equal(new[] { Setor }, json.RootElement.EnumerateArray().Select(s => s.GetProperty("strCod").GetString().Trim()));
    }

    [Fact]
    public async Task Util_Motivos_DeixaDeForaOsApagadosEOsCodigosLongosDoTipoMcm()
    {
        Banco(db =>
        {
            // One row per case: short code, long code of the same type, deleted, and another type.
            db.Mots.AddRange(
                new Mot { MotTipo = "MCM", MotCod = "M1", MotDescr = "CURTO", MotDelLogica = "N" },
                new Mot { MotTipo = "MCM", MotCod = "M1234", MotDescr = "LONGO", MotDelLogica = "N" },
                new Mot { MotTipo = "MCM", MotCod = "M2", MotDescr = "APAGADO", MotDelLogica = "S" },
                new Mot { MotTipo = "OUT", MotCod = "M3", MotDescr = "OUTRO TIPO", MotDelLogica = "N" });
            return db.SaveChanges();
        });

        var resposta = await Cliente().GetAsync("/Util/motivos?motTipo=MCM");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        // Only "CURTO" remains: "M1234" is dropped as a long code, "M2" as deleted, and "M3" for
        // its type.
        Assert.Equal(new[] { "CURTO" }, json.RootElement.EnumerateArray().Select(m => m.GetProperty("motDescr").GetString()));
    }

    [Fact]
    public async Task Util_ConfigImpressao_LeOsParametrosDoIni()
    {
        Banco(db =>
        {
            // Only the internal setting is written here; the external one is expected back as "N".
            db.Inis.Add(new Smart.Domain.Entities.Ini { IniIngCod = "CONSULT", IniCod = "PED_EXAME_IMP_PED_INT", IniValor = "S" });
            return db.SaveChanges();
        });

        var resposta = await Cliente().GetAsync("/Util/config-impressao?usrLogin=ADMIN");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        Assert.Equal(("S", "N"), (json.RootElement.GetProperty("configPedInt").GetString(), json.RootElement.GetProperty("configPedExt").GetString()));
    }

    [Fact]
    public async Task Util_AtualizaConfigImpressao_GravaOQueAConsultaLeDeVolta()
    {
        var cliente = Cliente();

        // The same client writes the four settings and reads them back, all for user ADMIN.
        var gravar = await cliente.PostAsJsonAsync("/Util/atualiza-config-impressao", new { configSeparaIntExt = "S", configPedInt = "S", configPedExt = "N", configSeparaTipo = "S" });
        var resposta = await cliente.GetAsync("/Util/config-impressao?usrLogin=ADMIN");

        Assert.Equal((HttpStatusCode.OK, HttpStatusCode.OK), (gravar.StatusCode, resposta.StatusCode));
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        Assert.Equal(new[] { "S", "S", "N", "S" }, new[] { "configSeparaIntExt", "configPedInt", "configPedExt", "configSeparaTipo" }.Select(c => json.RootElement.GetProperty(c).GetString()));
    }

    // Calling the next patient of a provider with totem prefixes: the preferential entry that
    // arrived first, ahead of an earlier non-preferential one; with no preferential entry nobody
    // is picked (patient 0) and the call answers 491.
    [Theory]
    [InlineData("NSS", 7262)]
    [InlineData("NNN", null)]
    public async Task Fila_ChamarProximoComTotens_ChamaOPreferencialQueChegouPrimeiro(string preferenciais, int? chamado)
    {
        // 7261 for one data row and 7271 for the other, so the two runs use separate providers and
        // separate patients (psvCod, psvCod+1, psvCod+2).
        var psvCod = 7261 + (chamado == null ? 10 : 0);
        NovoPrestador(psvCod);
        var cliente = Cliente();
        var agora = await HoraDaUnidade(cliente);
        Banco(db =>
        {
            // Two totem prefixes for the provider: "N" in position 1 with quantity 2 and "P" in
            // position 2 with quantity 1, both counters starting at 0.
            db.PsvTotems.Add(new PsvTotem { PsvTPsvCod = psvCod, PsvTPrefixo = "N", PsvTOrdem = 1, PsvTQdt = 2, PsvTCnt = 0 });
            db.PsvTotems.Add(new PsvTotem { PsvTPsvCod = psvCod, PsvTPrefixo = "P", PsvTOrdem = 2, PsvTQdt = 1, PsvTCnt = 0 });
            for (var i = 0; i < 3; i++)
            {
                var pacReg = psvCod + i;
                NovoPaciente(pacReg, "PACIENTE TOTEM " + pacReg, null);
                // Arrivals are 30, 20 and 10 minutes before the unit time, with orders 1 to 3;
                // only the middle patient has prefix "P", and preference comes from the matching
                // letter of the data row. With "NSS" the preferential patients are psvCod+1 and
                // psvCod+2, so the expected 7262 is the earlier one, psvCod+1.
                db.Fles.Add(new Fle { FlePacReg = pacReg, FleDthrChegada = agora.AddMinutes(-30 + 10 * i), FlePsvCod = psvCod, FleStrCod = Setor, FleStatus = "A", FleOrdem = i + 1,
                    FleUsrLogin = "ADMIN", FlePreferencial = preferenciais[i].ToString(), FlePsvTPrefixo = i == 1 ? "P" : "N" });
            }
            return db.SaveChanges();
        });

        // pacReg=0 with chamarproximo lets the program pick the patient from the entries that
        // arrived up to one hour before or after the unit time.
        var resposta = await cliente.GetAsync($"/FilaDeEspera/chamar-paciente?pacReg=0&dthrChegada={Data(agora)}&dthrIni={Data(agora.AddHours(-1))}&dthrFim={Data(agora.AddHours(1))}&setor={Setor}&psvCod={psvCod}&local=SALA01&chamarproximo=true");

        // The provider's message rows show which patient, if any, was called.
        var chamados = Banco(db => db.Mfls.AsNoTracking().Where(m => m.MflFlePsvCod == psvCod).Select(m => m.MflPacReg).ToList());
        if (chamado == null)
        {
            Assert.Equal(491, (int)resposta.StatusCode);
            Assert.Contains("Registro na fila de espera não encontrado.", await resposta.Content.ReadAsStringAsync());
            Assert.Empty(chamados);
        }
        else
        {
            Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
            Assert.Equal(new decimal?[] { chamado }, chamados);
        }
    }

    // ---------- helpers ----------

    private async Task<List<JsonElement>> ListaDaFila(HttpClient cliente, DateTime chegada)
    {
        var resposta = await cliente.GetAsync($"/FilaDeEspera?psvCod={Medico}&inicioPeriodo={Data(chegada.Date)}&fimPeriodo={Data(chegada.Date.AddDays(1).AddSeconds(-1))}&setor={Setor}");
        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        return json.RootElement.EnumerateArray().Select(e => e.Clone()).ToList();
    }

    /// <summary>
    /// Returns the unit's current time without fractions of a second (10:15:42.789 becomes
    /// 10:15:42), so the value survives the seconds-only format of Data and still matches the
    /// stored arrival key; the result has Unspecified kind.
    /// </summary>
    private static async Task<DateTime> HoraDaUnidade(HttpClient cliente)
    {
        var hora = JsonSerializer.Deserialize<DateTime>(await cliente.GetStringAsync("/Util/horarioUnidade"));
        return new DateTime(hora.Year, hora.Month, hora.Day, hora.Hour, hora.Minute, hora.Second);
    }

    /// <summary>
    /// Invariant culture keeps the digits and separators fixed whatever the machine's culture, and
    /// escaping turns the colons into %3A for the query string.
    /// </summary>
    private static string Data(DateTime data) => Uri.EscapeDataString(data.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture));

    /// <summary>
    /// Single throws when a patient has no queue entry or more than one, so each patient passed
    /// here must have exactly one.
    /// </summary>
    private string StatusNaFila(int pacReg) => Banco(db => db.Fles.AsNoTracking().Single(f => f.FlePacReg == pacReg).FleStatus);

    /// <summary>
    /// Skips the insert when the register exists, since several tests and Theory runs reach the
    /// same patients; every patient gets sex "F", birth date 1980-05-01 and convention "PAR".
    /// </summary>
    private void NovoPaciente(int registro, string nome, string cpf) => Banco(db =>
    {
        if (db.Pacs.Any(p => p.PacReg == registro))
            return 0;
        db.Pacs.Add(new Pac { PacReg = registro, PacDreg = DateTime.Today, PacNome = nome, PacNumcpf = cpf, PacSexo = "F", PacNasc = new DateTime(1980, 5, 1), PacCnv = "PAR", PacCnvCod = "PAR" });
        return db.SaveChanges();
    });

    /// <summary>
    /// Unlike the other helpers it does not check for an existing row, so each code is passed to it
    /// only once.
    /// </summary>
    private void NovoPrestador(int codigo) => Banco(db =>
    {
        db.Psvs.Add(new Psv { PsvCod = codigo, PsvNome = "PRESTADOR " + codigo, PsvApel = "DR " + codigo, PsvTipo = "M" });
        return db.SaveChanges();
    });

    /// <summary>
    /// A stay already present is left as it is, so a later call with another status does not change
    /// it; the entry date is hspNum days before today, so stay 2 is older than stay 1.
    /// </summary>
    private void NovaInternacao(int pacReg, short hspNum, string status) => Banco(db =>
    {
        if (db.Hsps.Any(h => h.HspPac == pacReg && h.HspNum == hspNum))
            return 0;
        db.Hsps.Add(new Hsp
        {
            HspPac = pacReg, HspNum = hspNum, HspStat = status, HspTipo = "E", HspMde = Medico, HspCnv = "PAR", HspStrCod = Setor,
            HspDthre = DateTime.Today.AddDays(-hspNum), HspDthreAtual = DateTime.Today.AddDays(-hspNum), HspMot = "MOTIVO " + pacReg
        });
        return db.SaveChanges();
    });

    /// <summary>
    /// The token is built from the program's own configuration for user ADMIN in Setor; a new
    /// client per call keeps header changes, such as Host, local to one test.
    /// </summary>
    private HttpClient Cliente()
    {
        var token = TokenSmart.Gerar(_factory.Services.GetRequiredService<IConfiguration>(), BancoDeTeste.Ambiente, "ADMIN", Setor);
        var cliente = _factory.CreateClient();
        cliente.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        return cliente;
    }

    /// <summary>
    /// Each call gets a new scope and context that is disposed on return, so the delegate must
    /// finish its query (Single, ToList, Count) before returning, and nothing tracked carries over
    /// to the next call.
    /// </summary>
    private T Banco<T>(Func<SmartDbContext, T> acao)
    {
        using var scope = _factory.Services.CreateScope();
        return acao(scope.ServiceProvider.GetRequiredService<SmartDbContext>());
    }
}
