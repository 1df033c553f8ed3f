/*
 * Tests that drive the clinical record, descriptor formula, tooth and odontogram endpoints over
 * HTTP and then check both the JSON answers and the rows left in the database. The constructor
 * seeds shared reference data; each seeding step returns early once its marker row exists, so the
 * seed is written once per fixture. Most tests then add their own patients by fixed registration
 * numbers through NovoPaciente. The helpers chain together: AbrirOdontograma opens a chart,
 * GravarPlanoEm writes a plan on it, and ExecutarPlano posts the returned plan JSON back to
 * execute it. Business refusals are asserted as status 490 with a warning text, and Banco reads or
 * changes the program's context directly to check side effects or to set states the API does not
 * expose.
 */
using System.Globalization;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Smart.ServidorIntegracao;

namespace BackEnd.Tests;

/// <summary>
/// Smart.Api's clinical records (RegistroClinico, Descritor) and odontogram (Odontograma, Dente)
/// through the real program on the SQLite stand-in. The records and charts are made through the
/// API; what the jobs only read (a dentist with his user and qualification, services, teeth,
/// procedure groups, the report model) is added here through the program's SmartDbContext. Codes
/// start with 5 or 6.
/// </summary>
[Collection("Programas")]
public class ApiClinicoTests : IClassFixture<SmartApiFactory>
{
    /// <summary>
    /// Sector code used in three places: as the signed-in sector of every client from Cliente, as
    /// the sector of the seeded users and services, and as the value of ATENDE/SETOR_SOLIC.
    /// </summary>
    private const string Setor = "001";
    /// <summary>
    /// Login of the seeded dentist user, which PrepararCadastros links to provider PsvDentista.
    /// Records saved through this client carry that provider as rclMed.
    /// </summary>
    private const string Dentista = "CLINICO5";
    /// <summary>
    /// Provider code of the dentist. Tests compare it with the rclMed of saved records and send it
    /// as odontoPsvCod/psvCod when opening charts and writing plans.
    /// </summary>
    private const int PsvDentista = 5001;
    /// <summary>
    /// CPF of the seeded provider. The plan refusal theory gives this same CPF to one patient so
    /// that the patient and the provider are the same person.
    /// </summary>
    private const string CpfDentista = "55500055500";
    private readonly SmartApiFactory _factory;

    /// <summary>
    /// xUnit builds a new instance for every test, so both preparers run before each one. Their
    /// guards keep the shared fixture's database from getting duplicate seed rows.
    /// </summary>
    public ApiClinicoTests(SmartApiFactory factory)
    {
        _factory = factory;
        PrepararCadastros();
        PrepararOdontograma();
    }

    // ---------- Clinical records and reports ----------

    [Fact]
    public async Task RegistroClinico_GravaEBusca_OLaudoSaiDoModeloComOsDadosDoRegistro()
    {
        // NovoPaciente does nothing if registration 5101 already exists, so reruns against the
        // same fixture keep the first name, sex and age.
        NovoPaciente(5101, "JOANA LAUDO", "F", 30);
        var cliente = Cliente(Dentista);

        // LDO5 is seeded with report model "01". Saving it is what produces the report text that
        // the GET below reads back.
        var gravar = await cliente.PostAsJsonAsync("/RegistroClinico/registro-clinico",
            new { rclPac = 5101, rclTpcod = "S", rclCod = "LDO5", rclDthr = "2025-06-02T08:00:00", rclStat = "D" });
        Assert.Equal(HttpStatusCode.OK, gravar.StatusCode);

        // The query uses the full record key (patient, type, code, date-time), and the answer is a
        // JSON array.
        var resposta = await cliente.GetAsync("/RegistroClinico?rclPac=5101&rclTpcod=S&rclCod=LDO5&rclDthr=2025-06-02T08:00:00");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        // Assert.Single also proves that the key matches only the one record saved above.
        var registro = Assert.Single(json.RootElement.EnumerateArray());
        // The body sent no rclMed, so the provider must come from the signed-in user's link to
        // PsvDentista.
        Assert.Equal(PsvDentista, registro.GetProperty("rclMed").GetInt32());
        var laudo = registro.GetProperty("rclLaudoRtf").GetString();
        // The seeded Cab template holds "Exame: @EXAME" and a PACIENTE form field. The assertions
        // check that the service name replaced the placeholder and that the patient's name filled
        // the field.
        Assert.Contains("Exame: LAUDO ODONTO", laudo);
        Assert.Contains("JOANA LAUDO", laudo);
        Assert.DoesNotContain("@EXAME", laudo);
    }

    /// <summary>
    /// Each case builds a body that breaks one rule. Every case expects status 490 and the given
    /// warning fragment in the body.
    /// </summary>
    [Theory]
    [InlineData("paciente-zero", "Paciente não identificado")]
    [InlineData("sexo-do-item", "incompatível com o sexo do paciente")]
    [InlineData("sem-habilitacao", "Você não possui habilitação")]
    [InlineData("data-futura", "não pode ser superior que a atual")]
    public async Task RegistroClinico_Gravar_RecusaComAviso(string caso, string aviso)
    {
        // The patient is male, so FEM5, which is seeded as women-only, trips the sex check in the
        // "sexo-do-item" case.
        NovoPaciente(5111, "PEDRO RECUSA", "M", 40);
        // The anonymous types in all four arms have identical shapes, so the switch expression has
        // one type. The default arm covers "data-futura" and dates the record two days past the
        // current UTC time.
        var corpo = caso switch
        {
            "paciente-zero" => new { rclPac = 0, rclTpcod = "S", rclCod = "EVO5", rclDthr = "2025-06-02T08:00:00" },
            "sexo-do-item" => new { rclPac = 5111, rclTpcod = "S", rclCod = "FEM5", rclDthr = "2025-06-02T08:00:00" },
            "sem-habilitacao" => new { rclPac = 5111, rclTpcod = "S", rclCod = "OUT5", rclDthr = "2025-06-02T08:00:00" },
            _ => new { rclPac = 5111, rclTpcod = "S", rclCod = "EVO5", rclDthr = Data(DateTime.UtcNow.AddDays(2)) }
        };

        // Every case posts as the dentist. The "sem-habilitacao" case therefore fails only because
        // OUT5 belongs to classification X5 while the dentist is qualified for C5.
        var resposta = await Cliente(Dentista).PostAsJsonAsync("/RegistroClinico/registro-clinico", corpo);

        // 490 is the status these endpoints return for a refused request with a readable warning,
        // as the assertions throughout this class show.
        Assert.Equal(490, (int)resposta.StatusCode);
        Assert.Contains(aviso, await resposta.Content.ReadAsStringAsync());
        // All four cases share patient 5111. An empty result here shows that no refused attempt,
        // in this run or an earlier one, left a record.
        Assert.False(Banco(db => db.Rcls.Any(r => r.RclPac == 5111)));
    }

    /// <summary>The antecedents record of a user who is no provider names provider 0 (seeded).</summary>
    [Fact]
    public async Task RegistroClinico_ObterCriarAntecedente_CriaORegistroDoPaciente()
    {
        NovoPaciente(5141, "ANA ANTECEDENTE", "F", 30);
        // ANT is added only when missing. The 0 branch gives the conditional the same int type as
        // SaveChanges, which Banco's Func needs.
        Banco(db => db.Smks.Any(s => s.SmkCod == "ANT") ? 0 : db.Smks.Add(new Smk { SmkTipo = "S", SmkCod = "ANT", SmkNome = "ANTECEDENTES", SmkRot = "ANTECEDENTES", SmkStr = Setor }).Context.SaveChanges());

        // The path segment is the patient registration. The call posts no body.
        var resposta = await Cliente("ADMIN").PostAsync("/RegistroClinico/obter-criar-antecedente/5141", null);

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        // AsNoTracking reads the row as stored. RclMed is expected to be 0 because the caller is
        // ADMIN rather than the dentist.
        Assert.Equal(0, Banco(db => db.Rcls.AsNoTracking().Single(r => r.RclPac == 5141 && r.RclCod == "ANT").RclMed));
    }

    [Fact]
    public async Task RegistroClinico_LaudoBloqueado_SoOMedicoResponsavelBloqueiaEAbre()
    {
        NovoPaciente(5121, "LUCAS BLOQUEIO", "M", 50);
        var medico = Cliente(Dentista);
        var outro = Cliente("ADMIN");
        // One key object is reused for the lock, the refused lock and both access checks, so all
        // of them address the record saved next.
        var chave = new { rclPac = 5121, rclTpCod = "S", rclCod = "EVO5", rclDthr = "2025-06-02T08:00:00" };
        Assert.Equal(HttpStatusCode.OK, (await medico.PostAsJsonAsync("/RegistroClinico/registro-clinico",
            new { rclPac = 5121, rclTpcod = "S", rclCod = "EVO5", rclDthr = "2025-06-02T08:00:00", rclTxt = "Sem queixas" })).StatusCode);

        // ADMIN is refused because the record's doctor is the dentist. This happens before the
        // lock is set, so the refusal depends only on who is responsible.
        var recusa = await outro.PostAsJsonAsync("/RegistroClinico/bloquear-laudo", chave);
        Assert.Equal(490, (int)recusa.StatusCode);
        Assert.Contains("Apenas o médico responsável", await recusa.Content.ReadAsStringAsync());

        // The lock endpoint answers a JSON boolean, and true means the lock was applied.
        Assert.True(await (await medico.PostAsJsonAsync("/RegistroClinico/bloquear-laudo", chave)).Content.ReadFromJsonAsync<bool>());
        // The lock is stored as "S" in RclBloqueio.
        Assert.Equal("S", Banco(db => db.Rcls.AsNoTracking().Single(r => r.RclPac == 5121).RclBloqueio));
        // Once locked, only the responsible doctor gets true for access. The next line shows that
        // ADMIN gets false.
        Assert.True(await (await medico.PostAsJsonAsync("/RegistroClinico/acesso-laudo-bloqueado", chave)).Content.ReadFromJsonAsync<bool>());
        Assert.False(await (await outro.PostAsJsonAsync("/RegistroClinico/acesso-laudo-bloqueado", chave)).Content.ReadFromJsonAsync<bool>());
    }

    /// <summary>Only the responsible doctor cancels a record, and a printed one ("I") is not cancelled.</summary>
    [Theory]
    [InlineData(5131, Dentista, "D", 200, "C")]
    [InlineData(5132, "ADMIN", "D", 490, "D")]
    [InlineData(5133, Dentista, "I", 490, "I")]
    public async Task RegistroClinico_Cancelar_SoOMedicoResponsavelEAntesDeImpresso(int pacReg, string usuario, string status, int esperado, string statusFinal)
    {
        // Each row uses its own patient so that the Single query below finds just that row's
        // record.
        NovoPaciente(pacReg, "CANCELA " + pacReg, "F", 45);
        // The record is saved with the row's status. "D" is a typed record and "I" a printed one,
        // which the cancel rule must refuse.
        Assert.Equal(HttpStatusCode.OK, (await Cliente(Dentista).PostAsJsonAsync("/RegistroClinico/registro-clinico",
            new { rclPac = pacReg, rclTpcod = "S", rclCod = "EVO5", rclDthr = "2025-06-02T08:00:00", rclTxt = "Retorno", rclStat = status })).StatusCode);

        // Traced cases: 5131 is the dentist on a "D" record, giving 200 and status "C". 5132 is
        // ADMIN, giving 490 with status "D" unchanged. 5133 is the dentist on an "I" record,
        // giving 490 with "I" unchanged.
        var resposta = await Cliente(usuario).PostAsJsonAsync("/RegistroClinico/cancelar-registro-clinico",
            new { rclPac = pacReg, rclTpCod = "S", rclCod = "EVO5", rclDthr = "2025-06-02T08:00:00", motivoCancelamento = "Lançado no paciente errado" });

        Assert.Equal(esperado, (int)resposta.StatusCode);
        // The stored status is checked in every case, so a refusal must also leave the row
        // untouched.
        Assert.Equal(statusFinal, Banco(db => db.Rcls.AsNoTracking().Single(r => r.RclPac == pacReg).RclStat));
    }

    /// <summary>
    /// Traced cases: SUBTR with 10 and 4 gives 6. DIV by zero answers 0 instead of failing. A
    /// formula that is not registered also answers 0.
    /// </summary>
    [Theory]
    [InlineData("SUBTR", "args=10&args=4", 6)]
    [InlineData("DIV", "args=1&args=0", 0)]
    [InlineData("NAO_CADASTRADA", "args=1&args=2", 0)]
    public async Task Descritor_Formula_CalculaAFormulaPreCadastrada(string formula, string argumentos, double esperado)
    {
        // Repeating args in the query string binds the arguments as an ordered list.
        var resposta = await Cliente(Dentista).GetAsync($"/Descritor/formula?formula={formula}&{argumentos}");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        Assert.Equal(esperado, await resposta.Content.ReadFromJsonAsync<double>());
    }

    /// <summary>
    /// Replicating a record copies its text onto the target and writes the text's form fields
    /// ("@#12@3&POS": descriptor 12, attribute 3) as the target's own field rows (rcd).
    /// </summary>
    [Fact]
    public async Task RegistroClinico_ReplicarRegistro_GravaOsCamposDoTextoNoDestino()
    {
        // Registration 5141 is shared with the antecedent test. The queries do not collide because
        // that test looks for code ANT and this one looks at field rows at the target time.
        NovoPaciente(5141, "ANA REPLICA", "F", 30);
        var cliente = Cliente(Dentista);
        // The source record's text holds one form field that names descriptor 12, attribute 3 and
        // value POS.
        Assert.Equal(HttpStatusCode.OK, (await cliente.PostAsJsonAsync("/RegistroClinico/registro-clinico",
            new { rclPac = 5141, rclTpcod = "S", rclCod = "EVO5", rclDthr = "2025-06-02T08:00:00", rclTxt = "@#12@3&POS" })).StatusCode);
        // The target record is the same patient, type and code one hour later, saved with no text.
        Assert.Equal(HttpStatusCode.OK, (await cliente.PostAsJsonAsync("/RegistroClinico/registro-clinico",
            new { rclPac = 5141, rclTpcod = "S", rclCod = "EVO5", rclDthr = "2025-06-02T09:00:00" })).StatusCode);

        // The body pairs the source key with a list of targets. Each target names the patient,
        // type, code and date-time of a record that will receive the copy.
        var resposta = await cliente.PostAsJsonAsync("/RegistroClinico/replicar-registro", new
        {
            registroClinico = new { pacReg = 5141, rclTpcod = "S", rclCod = "EVO5", rclDthr = "2025-06-02T08:00:00" },
            registrosReplicar = new[] { new { dataGrupo = "2025-06-02T09:00:00", paciente = 5141, tpCod = "S", cod = "EVO5", data = "2025-06-02T09:00:00" } }
        });

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        // Built without a DateTimeKind so that it compares equal to the stored RcdRclDthr that the
        // target's date string produced.
        var destino = new DateTime(2025, 6, 2, 9, 0, 0);
        // Filtering on the target's time leaves out any field rows of the source record. Exactly
        // one row must exist for the target.
        var campo = Assert.Single(Banco(db => db.Rcds.AsNoTracking().Where(r => r.RcdRclPac == 5141 && r.RcdRclDthr == destino).ToList()));
        // The tuple comparison checks all three parsed parts of the field at once.
        Assert.Equal((12, (short)3, "POS"), (campo.RcdDscCod, campo.RcdAtrNum, campo.RcdValor));
    }

    /// <summary>
    /// NewLdDiversos answers no body; it reads the service's report format (ldf) and the patient's
    /// values, so a format without text stops at the format's reader.
    /// </summary>
    [Fact]
    public async Task RegistroClinico_NewLdDiversos_LeOFormatoDoLaudoDoServico()
    {
        Banco(db =>
        {
            // The format row is added once. Its empty text is what the format reader fails on.
            if (!db.Ldfs.Any(l => l.LdfSmk == "DIV5"))
                db.Ldfs.Add(new Ldf { LdfSmk = "DIV5", LdfTxt = "", LdfTipo = "03" });
            return db.SaveChanges();
        });

        // Patient 5151 is never created by NovoPaciente. The assertions depend only on reading
        // DIV5's format.
        var resposta = await Cliente(Dentista).PostAsJsonAsync("/RegistroClinico/NewLdDiversos",
            new { rclPac = 5151, rclTpCod = "S", rclCod = "DIV5", rclDthr = "2025-06-02T08:00:00" });

        // The test expects 491 rather than the 490 warning status, and the body must name
        // SplitAtr.
        Assert.Equal(491, (int)resposta.StatusCode);
        Assert.Contains("SplitAtr", await resposta.Content.ReadAsStringAsync());
    }

    // ---------- Odontogram and dental plans ----------

    [Fact]
    public async Task Odontograma_AbreOOdontogramaEPlanejaUmProcedimentoNoDente()
    {
        NovoPaciente(6101, "MARIA ODONTO", "F", 35);
        var cliente = Cliente(Dentista);

        // AbrirOdontograma already asserts 200, so a refused opening fails here before any
        // property is read.
        var odonto = await AbrirOdontograma(cliente, 6101);
        Assert.Equal(6101, odonto.GetProperty("odontoPac").GetInt32());
        // A newly opened chart has status "A", and psvNome comes from the seeded provider of
        // PsvDentista.
        Assert.Equal("A", odonto.GetProperty("odontoStatus").GetString());
        Assert.Equal("DENTISTA CLINICO", odonto.GetProperty("psvNome").GetString());
        var odontoCod = odonto.GetProperty("odontoCod").GetInt32();

        // The plan uses the defaults from GravarPlanoEm (REST6 in group 6) placed on tooth 11.
        var plano = await GravarPlano(cliente, odontoCod, 11);
        Assert.Equal("A", plano.GetProperty("planoStatus").GetString());
        // smkRot carries the service label of REST6 that was seeded in PrepararCadastros.
        Assert.Equal("RESTAURACAO", plano.GetProperty("smkRot").GetString());

        // Reading the chart back must show only tooth 11, because it is the only tooth with a plan
        // or situation.
        var resposta = await cliente.GetAsync($"/Odontograma?odontoCod={odontoCod}");
        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        var dente = Assert.Single(json.RootElement.GetProperty("odontoDentes").EnumerateArray());
        Assert.Equal(11, dente.GetProperty("denteCod").GetInt32());
        // The tooth's single procedure is the plan just written, matched by planoCod.
        Assert.Equal(plano.GetProperty("planoCod").GetInt32(),
            Assert.Single(dente.GetProperty("procedimentos").EnumerateArray()).GetProperty("planoCod").GetInt32());
    }

    [Fact]
    public async Task Odontograma_GravarInfoDente_RespondeAsSituacoesGravadasNasFaces()
    {
        NovoPaciente(6105, "TIAGO FACES", "M", 35);
        var cliente = Cliente(Dentista);
        var odontoCod = (await AbrirOdontograma(cliente, 6105)).GetProperty("odontoCod").GetInt32();

        // The endpoint takes an array of tooth rows. This one marks faces L and C of tooth 11 on
        // the open chart.
        var resposta = await cliente.PostAsJsonAsync("/Odontograma/dente", new[]
        {
            new { odontoCod, denteCod = 11, ausente = false, situacaoL = "CA", situacaoC = "RE" }
        });

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        var dente = Assert.Single(json.RootElement.EnumerateArray());
        Assert.Equal("CA", dente.GetProperty("situacaoL").GetString());
        Assert.Equal("RE", dente.GetProperty("situacaoC").GetString());
        // Face R was not sent and comes back as an empty string, not null.
        Assert.Equal("", dente.GetProperty("situacaoR").GetString());
    }

    /// <summary>
    /// Executing a plan opens a service order in the signed-in sector (the seed's reception, which
    /// takes every kind of attendance) with the procedure as its item, and a clinical record on that item, linked to the plan.
    /// </summary>
    [Fact]
    public async Task Odontograma_ExecutarPlano_AbreAOsEORegistroClinicoDoProcedimento()
    {
        NovoPaciente(6161, "HELENA EXECUTA", "F", 35);
        var cliente = Cliente(Dentista);
        // The setorLogado header picks the sector in which the execution opens the service order.
        cliente.DefaultRequestHeaders.Add("setorLogado", Setor);
        var odontoCod = (await AbrirOdontograma(cliente, 6161)).GetProperty("odontoCod").GetInt32();
        var plano = await GravarPlano(cliente, odontoCod, 11);

        // The plan element returned by GravarPlanoEm is posted back as raw text, so every field
        // the API returned goes back unchanged.
        var resposta = await cliente.PostAsync("/Odontograma/executarplano",
            new StringContent(plano.GetRawText(), System.Text.Encoding.UTF8, "application/json"));

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        // The order number is read from the answer and then checked on both the record and the
        // plan.
        var osmNum = json.RootElement.GetProperty("ordemServico").GetProperty("osmNum").GetInt32();
        var registro = json.RootElement.GetProperty("registroClinico");
        Assert.Equal(6161, registro.GetProperty("rclPac").GetInt32());
        // The clinical record is made for the plan's procedure code REST6.
        Assert.Equal("REST6", registro.GetProperty("rclCod").GetString());
        Assert.Equal(osmNum, registro.GetProperty("rclOsm").GetInt32());
        Assert.Equal(osmNum, json.RootElement.GetProperty("odontoPlano").GetProperty("osmNum").GetInt32());
        // A link row between the plan and the patient's record must exist after execution.
        Assert.True(Banco(db => db.OdontoPlanoRcls.Any(l => l.PlanoCod == plano.GetProperty("planoCod").GetInt32() && l.RclPac == 6161)));
    }

    /// <summary>ODONTO/IDADE_DECIDUO (12 by default) is inclusive: a 12-year-old gets the deciduous chart.</summary>
    [Theory]
    [InlineData(6111, 12, true)]
    [InlineData(6112, 13, false)]
    public async Task Odontograma_Abrir_DenticaoDeciduaAteAIdadeDoIni(int pacReg, int idade, bool deciduo)
    {
        // NovoPaciente sets the birth date to today minus idade years minus 10 days. With idade 12
        // the patient has just turned 12, which tests the inclusive limit, and 13 is one year past
        // it.
        NovoPaciente(pacReg, "CRIANCA " + idade, "M", idade);

        var odonto = await AbrirOdontograma(Cliente(Dentista), pacReg);

        // Age 12 expects the deciduous chart and age 13 the permanent one.
        Assert.Equal(deciduo, odonto.GetProperty("deciduo").GetBoolean());
    }

    /// <summary>The procedures offered for a tooth, narrowed by the agreement (convênio) of their group when one is given.</summary>
    [Theory]
    [InlineData("", new[] { 601 })]
    [InlineData("&psvCod=7", new[] { 601 })]
    [InlineData("&psvCod=8", new int[0])]
    public async Task Odontograma_ProcedimentosDoDente_FiltraPeloConvenioDoGrupo(string filtro, int[] esperados)
    {
        // Group 6 is seeded with ConvenioCod 7, and procedure 601 is seeded for tooth 11. The
        // psvCod parameter is what these cases use to pass the agreement code.
        var resposta = await Cliente(Dentista).GetAsync("/Odontograma/procedimentos?grupoId=6&denteCod=11" + filtro);

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        // The int array is compared with the projected sequence element by element and in order.
        // With filter psvCod=8 the list must be empty.
        Assert.Equal(esperados, json.RootElement.EnumerateArray().Select(p => p.GetProperty("odontoProcedimentoCod").GetInt32()));
    }

    [Fact]
    public async Task Odontograma_SegundoOdontogramaAtivoDoPaciente_RespondeAviso()
    {
        NovoPaciente(6121, "RAFAEL DUPLO", "M", 40);
        var cliente = Cliente(Dentista);
        // The first chart is opened through the helper, which asserts success. Only the second
        // opening should be refused.
        await AbrirOdontograma(cliente, 6121);

        var resposta = await cliente.PostAsJsonAsync("/Odontograma", new { odontoPsvCod = PsvDentista, odontoStatus = "A", odontoPac = 6121 });

        Assert.Equal(490, (int)resposta.StatusCode);
        Assert.Contains("Já existe um registro de odontograma", await resposta.Content.ReadAsStringAsync());
    }

    [Theory]
    [InlineData(6131, "sem-grupo", "Informe um Grupo de procedimento")]
    [InlineData(6132, "prestador-inexistente", "Prestador de serviço não encontrado")]
    [InlineData(6133, "paciente-e-o-prestador", "mesmo cadastro do prestador de serviço")]
    public async Task Odontograma_GravarPlano_RecusaComAviso(int pacReg, string caso, string aviso)
    {
        // Only the "paciente-e-o-prestador" case gives the patient the provider's CPF. The other
        // cases leave the CPF null.
        NovoPaciente(pacReg, "PLANO RECUSADO " + pacReg, "M", 40, caso == "paciente-e-o-prestador" ? CpfDentista : null);
        var cliente = Cliente(Dentista);
        var odontoCod = (await AbrirOdontograma(cliente, pacReg)).GetProperty("odontoCod").GetInt32();

        var resposta = await cliente.PostAsJsonAsync("/Odontograma/plano", new[]
        {
            new
            {
                // planoCod 0 makes this a new plan. Provider 5999 is never seeded, and group 0
                // stands for no group, which gives the three refusals.
                planoCod = 0, planoDthr = "2025-06-02T09:00:00", planoStatus = "A", odontoCod,
                psvCod = caso == "prestador-inexistente" ? 5999 : PsvDentista,
                denteCod = 11, ogpCod = caso == "sem-grupo" ? 0 : 6, smkTipo = "S", smkCod = "REST6"
            }
        });

        Assert.Equal(490, (int)resposta.StatusCode);
        Assert.Contains(aviso, await resposta.Content.ReadAsStringAsync());
        // The chart must have no plans, so a refused save writes nothing.
        Assert.False(Banco(db => db.OdontoPlanos.Any(p => p.OdontoCod == odontoCod)));
    }

    /// <summary>Only an open plan ("A") may be deleted; an executed one ("E") stays.</summary>
    [Theory]
    [InlineData(6141, "A", 200)]
    [InlineData(6142, "E", 490)]
    public async Task Odontograma_DeletarPlano_SoOPlanoEmAberto(int pacReg, string status, int esperado)
    {
        NovoPaciente(pacReg, "PLANO DELETAR " + pacReg, "F", 40);
        var cliente = Cliente(Dentista);
        var odontoCod = (await AbrirOdontograma(cliente, pacReg)).GetProperty("odontoCod").GetInt32();
        // The plan is first written as open through the API. Only afterwards is its status forced
        // to the row's value.
        var planoCod = (await GravarPlano(cliente, odontoCod, 11)).GetProperty("planoCod").GetInt32();
        // ExecuteUpdate writes straight to the database without going through change tracking, so
        // the status is stored before the delete call.
        Banco(db => db.OdontoPlanos.Where(p => p.PlanoCod == planoCod).ExecuteUpdate(s => s.SetProperty(p => p.PlanoStatus, status)));

        // The body is the bare plan number serialized as JSON.
        var resposta = await cliente.PostAsJsonAsync("/Odontograma/plano/deletar", planoCod);

        Assert.Equal(esperado, (int)resposta.StatusCode);
        // The plan must be gone after 200 and still present after 490.
        Assert.Equal(esperado != 200, Banco(db => db.OdontoPlanos.Any(p => p.PlanoCod == planoCod)));
    }

    [Fact]
    public async Task Odontograma_Cancelar_CancelaOsPlanosDeTratamento()
    {
        NovoPaciente(6151, "BEATRIZ CANCELA", "F", 40);
        var cliente = Cliente(Dentista);
        var odontoCod = (await AbrirOdontograma(cliente, 6151)).GetProperty("odontoCod").GetInt32();
        await GravarPlano(cliente, odontoCod, 11);

        // Updating the chart to status "C" is what cancels it. Cancelling must carry over to its
        // plans.
        var resposta = await cliente.PutAsJsonAsync("/Odontograma", new { odontoCod, odontoPac = 6151, odontoPsvCod = PsvDentista, odontoStatus = "C" });

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        // The chart has one plan, so the expected list holds one "C".
        Assert.Equal(new[] { "C" }, Banco(db => db.OdontoPlanos.Where(p => p.OdontoCod == odontoCod).Select(p => p.PlanoStatus).ToList()));
    }

    /// <summary>The odontogram asks for the access function PEPSMART, which group ADM holds and group RECEP6 does not.</summary>
    [Fact]
    public async Task Odontograma_UsuarioSemAFuncaoPepSmart_Responde401()
    {
        // RECEP6 belongs to a group seeded without the PEPSMART function, so the call fails
        // authorization and not a business rule.
        var resposta = await Cliente("RECEP6").GetAsync("/Odontograma/dentes-padrao");

        Assert.Equal(HttpStatusCode.Unauthorized, resposta.StatusCode);
        // The 401 body names the missing function.
        Assert.Contains("Função: PEPSMART", await resposta.Content.ReadAsStringAsync());
    }

    [Theory]
    [InlineData(true, 51)]
    [InlineData(false, 11)]
    public async Task Dente_ListaDente_TrazADenticaoPedida(bool deciduo, int dente)
    {
        // Only teeth 11 (permanent) and 51 (deciduous) are seeded, so each value of deciduo yields
        // exactly one code.
        var resposta = await Cliente(Dentista).GetAsync($"/Dente/listadente?deciduo={deciduo}");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        Assert.Equal(new[] { dente }, json.RootElement.EnumerateArray().Select(d => d.GetProperty("denteCod").GetInt32()));
    }

    [Fact]
    public async Task Dente_FacesSemDente_RespondeAviso()
    {
        // Tooth code 0 is treated as no tooth and refused with 490.
        var resposta = await Cliente(Dentista).GetAsync("/Dente/faces?denteCod=0");

        Assert.Equal(490, (int)resposta.StatusCode);
        Assert.Contains("Dente não informado.", await resposta.Content.ReadAsStringAsync());
    }

    /// <summary>
    /// The side panels list the groups of the chart's plans: the tooth panel those planned on teeth,
    /// the arch panel those planned on an arch. The tooth panel also runs the STUFF … FOR XML PATH SQL
    /// of OdontogramaRepository.BuscarProcedimentosQuadroLateralAsync on the stand-in.
    /// </summary>
    [Theory]
    [InlineData(6171, "quadrolateraldente")]
    [InlineData(6172, "quadrolateralarcada")]
    public async Task Odontograma_QuadroLateral_ListaOGrupoDoPlano(int pacReg, string painel)
    {
        NovoPaciente(pacReg, "PAINEL " + pacReg, "F", 35);
        var cliente = Cliente(Dentista);
        var odontoCod = (await AbrirOdontograma(cliente, pacReg)).GetProperty("odontoCod").GetInt32();
        // The tooth panel gets a plan on tooth 11. The arch panel gets a plan on arch 1 with
        // odontoArcadaCod 0 and no tooth.
        if (painel == "quadrolateraldente")
            await GravarPlano(cliente, odontoCod, 11);
        else
            await GravarPlanoEm(cliente, odontoCod, ("arcadaCod", 1), ("odontoArcadaCod", 0));

        var resposta = await cliente.GetAsync($"/Odontograma/{painel}?odontoCod={odontoCod}");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        // One group is listed in total, the RESTAURACAO group of the single plan.
        Assert.Equal(1, json.RootElement.GetProperty("total").GetInt32());
        // Items from all sections are flattened, and the one with groups is picked. Single fails
        // if more than one item carries groups.
        var item = json.RootElement.GetProperty("data").EnumerateArray().SelectMany(s => s.GetProperty("itens").EnumerateArray())
            .Single(i => i.GetProperty("pexGrupos").GetArrayLength() > 0);
        Assert.Equal("RESTAURACAO", Assert.Single(item.GetProperty("pexGrupos").EnumerateArray()).GetProperty("ogpNome").GetString());
        // The plan is still open, so its procedure reports status "A".
        Assert.Equal("A", Assert.Single(item.GetProperty("pexProcedimentos").EnumerateArray()).GetProperty("statusProcedimento").GetString());
    }

    /// <summary>
    /// The tooth filter answers the tooth itself, permanent or deciduous, and a plan with a face marks
    /// that face ("C" while the plan is open) from the first plan on the tooth.
    /// </summary>
    [Theory]
    [InlineData(6173, 35, 11)]
    [InlineData(6174, 8, 51)]
    public async Task Odontograma_PlanoComFace_MarcaAFaceDoDente(int pacReg, int idade, int dente)
    {
        // Age 35 with tooth 11 tests a permanent tooth. Age 8 with tooth 51 tests a deciduous one.
        NovoPaciente(pacReg, "FACE " + pacReg, "M", idade);
        var cliente = Cliente(Dentista);
        var odontoCod = (await AbrirOdontograma(cliente, pacReg)).GetProperty("odontoCod").GetInt32();
        // The seed gives face 1 ("FACE 1") as the left face of both teeth, and the response is
        // expected to report it in the mesio columns.
        await GravarPlanoEm(cliente, odontoCod, ("denteCod", dente), ("facesProcedimento", "FACE 1"));

        // Both chart and tooth are filtered, so the answer is a single row for the requested
        // tooth.
        var resposta = await cliente.GetAsync($"/Odontograma/dente?odontoCod={odontoCod}&denteCod={dente}");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        var linha = Assert.Single(json.RootElement.EnumerateArray());
        Assert.Equal(dente, linha.GetProperty("denteCod").GetInt32());
        // "C" is the face situation that an open plan produces.
        Assert.Equal(("FACE 1", "C"), (linha.GetProperty("mesioName").GetString(), linha.GetProperty("mesioSituacaoCod").GetString()));
    }

    /// <summary>
    /// Each of the six sextants lists the signs in its range (the four signs here sit at positions
    /// 1–4), and a sextant planned on by its half-arch and arch is listed with its chart row.
    /// </summary>
    [Fact]
    public async Task Odontograma_Sextantes_ListaOsSeisComOPlanejado()
    {
        NovoPaciente(6175, "SEXTANTE", "F", 35);
        var cliente = Cliente(Dentista);
        var odontoCod = (await AbrirOdontograma(cliente, 6175)).GetProperty("odontoCod").GetInt32();
        // The plan is placed on sextant 1, with half-arch 2 and arch 1 sent alongside.
        var plano = await GravarPlanoEm(cliente, odontoCod, ("sextanteCod", 1), ("hemiarcoCod", 2), ("arcadaCod", 1));

        var resposta = await cliente.GetAsync($"/Odontograma/sextante?odontoCod={odontoCod}");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        var linhas = json.RootElement.EnumerateArray().ToList();
        // Ten rows are expected, written as the sum of the rows per sextant.
        Assert.Equal(1 + 3 + 1 + 1 + 3 + 1, linhas.Count);
        // The planned row is found by the odontoSextanteCod that the saved plan returned. Single
        // fails if that code appears on more than one row.
        var planejado = Assert.Single(linhas, l => l.GetProperty("odontoSextanteCod").GetInt32() == plano.GetProperty("odontoSextanteCod").GetInt32());
        Assert.Equal((1, 2, "A"), (planejado.GetProperty("arcadaCod").GetInt32(), planejado.GetProperty("hemiarcoCod").GetInt32(),
            planejado.GetProperty("odontoSextanteSituacao").GetString()));
    }

    /// <summary>Executing the same plan again reuses its open clinical record on the same order item.</summary>
    [Fact]
    public async Task Odontograma_ExecutarPlanoDuasVezes_ReusaORegistroClinico()
    {
        NovoPaciente(6176, "CARLOS REEXECUTA", "M", 35);
        var cliente = Cliente(Dentista);
        // The header is needed for both executions, since each one resolves the order's sector
        // from it.
        cliente.DefaultRequestHeaders.Add("setorLogado", Setor);
        var odontoCod = (await AbrirOdontograma(cliente, 6176)).GetProperty("odontoCod").GetInt32();
        // The whole first answer is kept so that its odontoPlano can be posted again.
        var primeira = await ExecutarPlano(cliente, await GravarPlano(cliente, odontoCod, 11));

        // The plan sent the second time is the one returned by the first execution, so it already
        // carries the order number.
        var segunda = await ExecutarPlano(cliente, primeira.GetProperty("odontoPlano"));

        // Equal record times show that the second execution answered with the same record rather
        // than a new one.
        Assert.Equal(primeira.GetProperty("registroClinico").GetProperty("rclDthr").GetString(),
            segunda.GetProperty("registroClinico").GetProperty("rclDthr").GetString());
        // One record and one link for the patient prove that nothing was duplicated.
        Assert.Equal((1, 1), Banco(db => (db.Rcls.Count(r => r.RclPac == 6176), db.OdontoPlanoRcls.Count(l => l.RclPac == 6176))));
    }

    /// <summary>
    /// A blocking joint rule ("S") on the tooth lets its listed procedures share the day: FAV6,
    /// listed with REST6, executed today (the seed's sector is UTC-3) does not stop REST6.
    /// </summary>
    [Fact]
    public async Task Odontograma_ExecutarPlano_RestricaoConjuntaBloqueiaSoOQueNaoEstaNaLista()
    {
        // The client and its header are set up before the patient exists, because nothing in this
        // test uses the patient before the chart is opened.
        var cliente = Cliente(Dentista);
        cliente.DefaultRequestHeaders.Add("setorLogado", Setor);
        NovoPaciente(6181, "LUCIA CONJUNTA", "F", 35);
        var odontoCod = (await AbrirOdontograma(cliente, 6181)).GetProperty("odontoCod").GetInt32();
        var plano = await GravarPlano(cliente, odontoCod, 11);
        // The second plan puts FAV6 on the same tooth by overriding smkCod in GravarPlanoEm's
        // defaults.
        var feito = (await GravarPlanoEm(cliente, odontoCod, ("denteCod", 11), ("smkCod", "FAV6"))).GetProperty("planoCod").GetInt32();
        Banco(db =>
        {
            // Rule 6181 is active and blocking ("S") for professional type "D".
            db.RtcConjus.Add(new RtcConju { RtcConjuId = 6181, RtcConjuProfissional = "D", RtcConjuBloq = "S", RtcConjuAtivo = "S" });
            // Both procedures are listed under the rule and tied to the chart tooth returned with
            // the REST6 plan.
            foreach (var (id, smk) in new[] { (6181, "REST6"), (6182, "FAV6") })
                db.RtcConjuSmks.Add(new RtcConjuSmk { RtcConjuSmkId = id, RtcConjuId = 6181, RtcConjuSmk1 = smk, OdontoDente = plano.GetProperty("odontoDenteCod").GetInt32(), ConjuAtivo = "S" });
            // FAV6 is marked as executed on today's date at UTC-3, which is the sector's clock.
            // ExecuteUpdate runs at once, and SaveChanges then stores the rule rows added above.
            db.OdontoPlanos.Where(p => p.PlanoCod == feito).ExecuteUpdate(s => s.SetProperty(p => p.PlanoDthrExecucao, DateTime.UtcNow.AddHours(-3).Date));
            return db.SaveChanges();
        });

        // ExecutarPlano asserts 200 itself, so a blocked execution fails the test here.
        await ExecutarPlano(cliente, plano);
    }

    [Fact]
    public async Task Odontograma_Favoritos_ListaOProcedimentoGravadoParaODente()
    {
        var cliente = Cliente(Dentista);
        // Saving FAV6 as a favorite for the dentist must succeed before it can be listed.
        Assert.Equal(HttpStatusCode.OK, (await cliente.PostAsJsonAsync("/Odontograma/favoritos", new { smkCod = "FAV6", smkTipo = "S" })).StatusCode);

        // FAV6 is seeded with DenteSu 11, so it is listed for tooth 11 in group 6.
        var resposta = await cliente.GetAsync("/Odontograma/favoritos?grupoId=6&denteCod=11");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        Assert.Equal(new[] { "FAV6" }, json.RootElement.EnumerateArray().Select(p => p.GetProperty("smkCod").GetString()));
    }

    /// <summary>The attendance history brings each chart's plans (the chart is marked principal here: the API does not mark it).</summary>
    [Fact]
    public async Task Odontograma_HistoricoDeAtendimento_TrazOsPlanosDoOdontograma()
    {
        NovoPaciente(6177, "ANA HISTORICO", "F", 35);
        var cliente = Cliente(Dentista);
        var odontoCod = (await AbrirOdontograma(cliente, 6177)).GetProperty("odontoCod").GetInt32();
        var planoCod = (await GravarPlano(cliente, odontoCod, 11)).GetProperty("planoCod").GetInt32();
        // The chart is marked principal straight in the database before the history is read.
        Banco(db => db.Odontos.Where(o => o.OdontoCod == odontoCod).ExecuteUpdate(s => s.SetProperty(o => o.OdontoPrincipal, "S")));

        var resposta = await cliente.GetAsync("/Odontograma/historico?pacReg=6177");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        var historico = Assert.Single(json.RootElement.EnumerateArray());
        // The history has a single entry, and its only plan is the one written above.
        Assert.Equal(planoCod, Assert.Single(historico.GetProperty("planos").EnumerateArray()).GetProperty("planoCod").GetInt32());
    }

    /// <summary>
    /// A chart's plan counts the clinical record of its own order item, not the others with the
    /// same code (another order of the patient, another patient). The rows are made here: no job
    /// writes plano_rcl_cod.
    /// </summary>
    [Fact]
    public async Task Odontograma_HistoricoDeAtendimento_ContaSoORegistroDoItemDoPlano()
    {
        // Foreign key checks are turned off so that rows can point at orders and items that do not
        // exist. Patient 6191 gets chart 61911 with an executed REST6 plan on order 61911, item 1.
        // REST6 records are added on that item, on order 61912 of the same patient, and for
        // patient 6192.
        Banco(db => db.Database.ExecuteSqlRaw("""
            PRAGMA foreign_keys = OFF;
            INSERT INTO odonto (odonto_cod, odonto_dthr, odonto_psv_cod, odonto_status, odonto_pac, odonto_principal, odonto_dthr_lan)
            VALUES (61911, '2025-06-01 09:00:00', 5001, 'A', 6191, 'S', '2025-06-01 09:00:00');
            INSERT INTO odonto_plano (plano_cod, plano_dthr, plano_status, odonto_cod, psv_cod, ogp_cod, smk_tipo, smk_cod, plano_rcl_cod, osm_serie, osm_num, smm_num)
            VALUES (61911, '2025-06-01 09:00:00', 'E', 61911, 5001, 6, 'S', 'REST6', 'REST6', 6, 61911, 1);
            INSERT INTO rcl (rcl_pac, rcl_tpcod, rcl_cod, rcl_dthr, rcl_osm_serie, rcl_osm, rcl_smm, rcl_med, rcl_cad, rcl_cli, rcl_sals, rcl_mst, rcl_exm_cod)
            VALUES (6191, 'S', 'REST6', '2025-06-01 10:00:00', 6, 61911, 1, 5001, 0, 0, 0, 0, 0), (6191, 'S', 'REST6', '2025-06-02 10:00:00', 6, 61912, 1, 5001, 0, 0, 0, 0, 0),
                   (6192, 'S', 'REST6', '2025-06-01 10:00:00', 6, 61913, 1, 5001, 0, 0, 0, 0, 0);
            """));

        var resposta = await Cliente(Dentista).GetAsync("/Odontograma/historico?pacReg=6191");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        var historico = Assert.Single(json.RootElement.EnumerateArray());
        // Only the record on the plan's own order item counts, giving one record and one service.
        Assert.Equal((1, 1), (historico.GetProperty("totalRcls").GetInt32(), historico.GetProperty("totalSmks").GetInt32()));
    }

    /// <summary>
    /// A record with no plan of its own stays an RCL-based entry when another patient's plan, on
    /// another order, carries the same code.
    /// </summary>
    [Fact]
    public async Task Odontograma_HistoricoDeAtendimento_RegistroSemPlanoNaoSomePeloCodigoDeOutroPaciente()
    {
        // Patient 6193's principal chart 61931 has no plan. Patient 6194's chart 61941 has an
        // executed OF7 plan on order 61941. Patient 6193 has one OF7 record on order 61931, item
        // 1, with a matching smm row whose smm_cod_doc holds 61931 as text.
        Banco(db => db.Database.ExecuteSqlRaw("""
            PRAGMA foreign_keys = OFF;
            INSERT INTO odonto (odonto_cod, odonto_dthr, odonto_psv_cod, odonto_status, odonto_pac, odonto_principal, odonto_dthr_lan)
            VALUES (61931, '2025-10-20 09:00:00', 5001, 'A', 6193, 'S', '2025-10-20 09:00:00'), (61941, '2025-10-20 09:00:00', 5001, 'A', 6194, 'N', '2025-10-20 09:00:00');
            INSERT INTO odonto_plano (plano_cod, plano_dthr, plano_status, odonto_cod, psv_cod, ogp_cod, smk_tipo, smk_cod, plano_rcl_cod, osm_serie, osm_num, smm_num)
            VALUES (61941, '2025-10-20 09:00:00', 'E', 61941, 5001, 6, 'OF', 'OF7', 'OF7', 6, 61941, 1);
            INSERT INTO rcl (rcl_pac, rcl_tpcod, rcl_cod, rcl_dthr, rcl_osm_serie, rcl_osm, rcl_smm, smm_num, rcl_med, rcl_cad, rcl_cli, rcl_sals, rcl_mst, rcl_exm_cod, rcl_destino)
            VALUES (6193, 'OF', 'OF7', '2025-10-20 10:00:00', 6, 61931, 1, 1, 5001, 0, 0, 0, 0, 0, 'P');
            INSERT INTO smm (smm_osm_serie, smm_osm, smm_num, smm_tpcod, smm_cod, smm_qt, smm_med, smm_vlch, smm_vlr, smm_cod_doc)
            VALUES (6, 61931, 1, 'OF', 'OF7', 1, 5001, 0, 0, '61931');
            """));

        var resposta = await Cliente(Dentista).GetAsync("/Odontograma/historico?pacReg=6193");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        // The record must still appear as an RCL_FANTASMA entry counting one record, even though
        // another patient's plan shares its code.
        Assert.Contains(json.RootElement.EnumerateArray(), h => h.GetProperty("tipoOdontograma").GetString() == "RCL_FANTASMA" && h.GetProperty("totalRcls").GetInt32() == 1);
    }

    /// <summary>
    /// An RCL-based entry shows the tooth colors of its own chart: the patient's open chart gets
    /// none of the finalized one's, though both have tooth 11.
    /// </summary>
    [Fact]
    public async Task Odontograma_HistoricoDeAtendimento_CoresSoDoProprioOdontograma()
    {
        // Patient 6190 has finalized chart 61901, whose tooth 11 has a color, and open chart
        // 61902, whose tooth 11 has no color. Each chart has one OF6 record on the order with the
        // chart's number, and an smm row whose smm_cod_doc holds that chart code as text.
        Banco(db => db.Database.ExecuteSqlRaw("""
            PRAGMA foreign_keys = OFF;
            INSERT INTO odonto (odonto_cod, odonto_dthr, odonto_psv_cod, odonto_status, odonto_pac, odonto_principal, odonto_dthr_lan)
            VALUES (61901, '2025-10-20 09:00:00', 5001, 'F', 6190, 'S', '2025-10-20 09:00:00'), (61902, '2025-10-21 09:00:00', 5001, 'A', 6190, 'S', '2025-10-21 09:00:00');
            INSERT INTO odonto_dente (odontograma_cod, dente_cod, dthr_reg, dente_cor_hexa, dente_cor_nome)
            VALUES (61901, 11, '2025-10-20 09:00:00', '#FF0000', 'VERMELHO'), (61902, 11, '2025-10-21 09:00:00', NULL, NULL);
            INSERT INTO rcl (rcl_pac, rcl_tpcod, rcl_cod, rcl_dthr, rcl_osm_serie, rcl_osm, rcl_smm, smm_num, rcl_med, rcl_cad, rcl_cli, rcl_sals, rcl_mst, rcl_exm_cod, rcl_destino)
            VALUES (6190, 'OF', 'OF6', '2025-10-20 10:00:00', 6, 61901, 1, 1, 5001, 0, 0, 0, 0, 0, 'P'), (6190, 'OF', 'OF6', '2025-10-21 10:00:00', 6, 61902, 1, 1, 5001, 0, 0, 0, 0, 0, 'P');
            INSERT INTO smm (smm_osm_serie, smm_osm, smm_num, smm_tpcod, smm_cod, smm_qt, smm_med, smm_vlch, smm_vlr, smm_cod_doc)
            VALUES (6, 61901, 1, 'OF', 'OF6', 1, 5001, 0, 0, '61901'), (6, 61902, 1, 'OF', 'OF6', 1, 5001, 0, 0, '61902');
            INSERT INTO smk (smk_tipo, smk_cod, smk_nome, smk_sus_valor_sanest, smk_exs_cod, smk_osm_hsp) VALUES ('OF', 'OF6', 'ODONTO FINALIZADO', 0, '', 0);
            """));

        var resposta = await Cliente(Dentista).GetAsync("/Odontograma/historico?pacReg=6190");

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        using var json = JsonDocument.Parse(await resposta.Content.ReadAsStringAsync());
        // RCL_FANTASMA entries are keyed by chart code. ToDictionary would throw if a chart
        // appeared twice.
        var cores = json.RootElement.EnumerateArray().Where(h => h.GetProperty("tipoOdontograma").GetString() == "RCL_FANTASMA")
            .ToDictionary(h => h.GetProperty("odontoCod").GetInt32(), h => h.GetProperty("coresDentes").ValueKind);
        // The finalized chart lists its colors as an array. The open chart's coresDentes is null,
        // so it did not take the other chart's color for tooth 11.
        Assert.Equal((JsonValueKind.Array, JsonValueKind.Null), (cores[61901], cores[61902]));
    }

    /// <summary>
    /// An executed plan's record goes to the SIGOP integration server (stand-in stubs/ServidorIntegracao);
    /// a record without a signed document is sent with its own date as the document's.
    /// </summary>
    [Fact]
    public async Task Odontograma_SincronizarSigop_RegistroSemDocumentoAssinadoVaiComADataDoRegistro()
    {
        // The integration server listens on a free local port for the given path and credentials.
        // The using disposes it when the test ends.
        using var sigop = new ServidorIntegracao("smart", "segredo", "/api/orcamento", Maquina.PortaLivre());
        Banco(db =>
        {
            // These WEB settings turn the integration on and point it at the local server's
            // address and credentials.
            foreach (var (cod, valor) in new[] { ("PXCODONTO", "S"), ("PXCON_URL", sigop.Endereco), ("PXUSR", "smart"), ("PXPWD", "segredo") })
                db.Inis.Add(new Ini { IniIngCod = "WEB", IniCod = cod, IniValor = valor });
            return db.SaveChanges();
        });
        NovoPaciente(6178, "PAULO SINCRONIZA", "M", 35);
        var cliente = Cliente(Dentista);
        cliente.DefaultRequestHeaders.Add("setorLogado", Setor);
        var odontoCod = (await AbrirOdontograma(cliente, 6178)).GetProperty("odontoCod").GetInt32();
        // The plan is written and executed in one expression. Only its clinical record is kept,
        // because that is what gets synced.
        var registro = (await ExecutarPlano(cliente, await GravarPlano(cliente, odontoCod, 11))).GetProperty("registroClinico");
        var rclDthr = registro.GetProperty("rclDthr").GetDateTime();

        // The record's type is taken from the execution's answer, so the key matches the stored
        // record exactly.
        var resposta = await cliente.PostAsJsonAsync("/Odontograma/sincronizar-sigop",
            new { rclPac = 6178, rclTpCod = registro.GetProperty("rclTpcod").GetString(), rclCod = "REST6", rclDthr });

        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        // The server keeps received payloads keyed by chart code. The first treatment is the one
        // for this record.
        var tratamento = sigop.Tratamentos[odontoCod].GetProperty("tratamento")[0];
        // The document date must equal the record time, formatted with milliseconds and invariant
        // culture.
        Assert.Equal(rclDthr.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture), tratamento.GetProperty("documentoData").GetString());
    }

    // ---------- helpers ----------

    private static async Task<JsonElement> AbrirOdontograma(HttpClient cliente, int pacReg)
    {
        // The chart is opened for PsvDentista with status "A". Any other status code fails the
        // calling test here.
        var resposta = await cliente.PostAsJsonAsync("/Odontograma", new { odontoPsvCod = PsvDentista, odontoStatus = "A", odontoPac = pacReg });
        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        // Clone detaches the element from the parsed document, so callers can read it after this
        // method returns.
        return JsonDocument.Parse(await resposta.Content.ReadAsStringAsync()).RootElement.Clone();
    }

    /// <summary>
    /// Shortcut for a REST6 plan on a single tooth.
    /// </summary>
    private static Task<JsonElement> GravarPlano(HttpClient cliente, int odontoCod, int denteCod) =>
        GravarPlanoEm(cliente, odontoCod, ("denteCod", denteCod));

    /// <summary>A plan of the procedure REST6 on the location given by the fields (tooth, arch, sextant...).</summary>
    private static async Task<JsonElement> GravarPlanoEm(HttpClient cliente, int odontoCod, params (string campo, object valor)[] local)
    {
        // Default plan: a new open plan (planoCod 0) of REST6 in group 6 for the dentist. The
        // location fields are added next.
        var plano = new Dictionary<string, object>
        {
            ["planoCod"] = 0, ["planoDthr"] = "2025-06-02T09:00:00", ["planoStatus"] = "A", ["odontoCod"] = odontoCod,
            ["psvCod"] = PsvDentista, ["ogpCod"] = 6, ["smkTipo"] = "S", ["smkCod"] = "REST6"
        };
        // Each given pair adds a field or replaces a default. For example, ("smkCod", "FAV6")
        // swaps the procedure while the other defaults stay.
        foreach (var (campo, valor) in local)
            plano[campo] = valor;
        // The endpoint takes and returns an array. Only the first returned plan is handed back,
        // since exactly one is sent.
        var resposta = await cliente.PostAsJsonAsync("/Odontograma/plano", new[] { plano });
        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        return JsonDocument.Parse(await resposta.Content.ReadAsStringAsync()).RootElement[0].Clone();
    }

    private static async Task<JsonElement> ExecutarPlano(HttpClient cliente, JsonElement plano)
    {
        // The element is posted as raw JSON, so it goes back exactly as the API produced it.
        var resposta = await cliente.PostAsync("/Odontograma/executarplano",
            new StringContent(plano.GetRawText(), System.Text.Encoding.UTF8, "application/json"));
        Assert.Equal(HttpStatusCode.OK, resposta.StatusCode);
        return JsonDocument.Parse(await resposta.Content.ReadAsStringAsync()).RootElement.Clone();
    }

    /// <summary>
    /// Formats a date as a local ISO date-time with seconds and no offset, the same shape as the
    /// literal dates posted elsewhere.
    /// </summary>
    private static string Data(DateTime data) => data.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

    /// <summary>
    /// Creates the patient only when the registration is free. A second call with the same number
    /// keeps the first call's name, sex, age and CPF.
    /// </summary>
    private void NovoPaciente(int registro, string nome, string sexo, int idade, string cpf = null) => Banco(db =>
    {
        if (!db.Pacs.Any(p => p.PacReg == registro))
        {
            db.Pacs.Add(new Pac
            {
                PacReg = registro, PacNome = nome, PacSexo = sexo, PacNumcpf = cpf, PacCnv = "PAR", PacDreg = DateTime.Today,
                PacNasc = DateTime.Today.AddYears(-idade).AddDays(-10), PacProntStatus = "A", PacUsrLoginCad = "ADMIN"
            });
            db.SaveChanges();
        }
        // Returns 0 only because Banco needs a value.
        return 0;
    });

    /// <summary>
    /// The dentist (a provider with his own user, qualified for classification C5), the services
    /// he records (EVO5 free text, LDO5 with the simple report model "01", FEM5 for women only,
    /// OUT5 of another classification, REST6 the dental procedure), the report model, the sector
    /// asked for a record with no stay (ATENDE/SETOR_SOLIC), two teeth and a procedure group.
    /// </summary>
    private void PrepararCadastros() => Banco(db =>
    {
        // The dentist's login marks the seed as done. Returning here skips everything below,
        // including the raw SQL insert.
        if (db.Usrs.Any(u => u.UsrLogin == Dentista))
            return 0;

        // Provider type "D". Its CPF is the one that the plan refusal test gives to a patient.
        db.Psvs.Add(new Psv { PsvCod = PsvDentista, PsvNome = "DENTISTA CLINICO", PsvApel = "DENTISTA", PsvTipo = "D", PsvCrm = 5001, PsvUf = "SP", PsvCpf = CpfDentista });
        db.Usrs.Add(new Usr
        {
            UsrLogin = Dentista, UsrCod = 5001, UsrGrp = "ADM", UsrNome = "DENTISTA CLINICO", UsrSenha = "-", UsrNivel = "9",
            UsrStatus = "A", UsrStrCod = Setor, UsrPsv = PsvDentista, UsrAtivoSn = true
        });
        // This qualification covers classification C5 for type "S". OUT5, seeded with X5,
        // therefore falls outside it.
        db.Habs.Add(new Hab { HabMed = PsvDentista, HabTpctf = "S", HabCtf = "C5" });
        // RECEP6 is a group without the PEPSMART function. The user below belongs to it and is the
        // one refused with 401.
        db.Grps.Add(new Grp { GrpCod = "RECEP6", GrpDescr = "RECEPCAO", GrpDelLogica = "N" });
        db.Usrs.Add(new Usr
        {
            UsrLogin = "RECEP6", UsrCod = 6001, UsrGrp = "RECEP6", UsrNome = "RECEPCIONISTA", UsrSenha = "-", UsrNivel = "9",
            UsrStatus = "A", UsrStrCod = Setor, UsrAtivoSn = true
        });
        // One row per service: code, name (also used as its label), classification, report model
        // and the sex it is limited to.
        foreach (var (cod, nome, ctf, ld, sexo) in new (string, string, string, string, string)[]
        {
            ("EVO5", "EVOLUCAO", "C5", null, null), ("LDO5", "LAUDO ODONTO", "C5", "01", null), ("FEM5", "CONSULTA GINECOLOGICA", "C5", null, "F"),
            ("OUT5", "OUTRA CLASSIFICACAO", "X5", null, null), ("REST6", "RESTAURACAO", "C5", null, null)
        })
            db.Smks.Add(new Smk { SmkTipo = "S", SmkCod = cod, SmkNome = nome, SmkRot = nome, SmkStr = Setor, SmkCtf = ctf, SmkLd = ld, SmkSexo = sexo, SmkIndPendDefault = "N" });
        // Report template whose RTF has an @EXAME placeholder and a PACIENTE form field. These are
        // the two parts the report test expects to see filled.
        db.Cabs.Add(new Cab
        {
            CabTipo = "LAB", CabStrCod = "999", CabNome = "LAUDO CLINICO", CabBanda = "D", CabDthrUltAlter = DateTime.Now,
            CabTexto = @"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\pard\f0\fs22 Exame: @EXAME\par " +
                       @"Paciente: {\field{\*\fldinst{ FORMTEXT}{\formfield{\fftype0\fftypetxt0{\ffname PACIENTE}}}}{\fldrslt{\f0\fs22 PACIENTE}}}\par}"
        });
        // The sector asked for when a record has no stay.
        db.Inis.Add(new Ini { IniIngCod = "ATENDE", IniCod = "SETOR_SOLIC", IniDescr = "Setor solicitante", IniValor = Setor });

        // Faces 1 to 6 are assigned below to the left, right, top, low, center and back faces of
        // both teeth.
        for (var face = 1; face <= 6; face++)
            db.Faces.Add(new Face { FaceCod = face, FaceNome = "FACE " + face });
        db.DenteGrupos.Add(new DenteGrupo { DenteGrupoCod = 1, DenteGrupoNome = "INCISIVOS" });
        db.DenteSextantes.Add(new DenteSextante { DenteSextanteCod = 1, DenteSextanteNome = "SEXTANTE 1" });
        // Tooth 11 is permanent ("N") and 51 is deciduous ("S"). Both are in half-arch 1, arch 1,
        // group 1 and sextant 1.
        foreach (var (cod, nome, deciduo) in new[] { (11, "INCISIVO CENTRAL SUPERIOR DIREITO", "N"), (51, "INCISIVO CENTRAL DECIDUO", "S") })
            db.Dentes.Add(new Dente
            {
                DenteCod = cod, DenteNome = nome, DenteDeciduo = deciduo, DenteHemiarco = 1, DenteArcada = 1, DenteGrupoCod = 1, DenteSextanteCod = 1,
                DenteFaceLeft = 1, DenteFaceRight = 2, DenteFaceTop = 3, DenteFaceLow = 4, DenteFaceCenter = 5, DenteFaceFundo = 6
            });
        // Group 6 is tied to agreement 7, which the procedure filter test matches with psvCod=7.
        db.Ogps.Add(new Ogp { OgpId = 6, OgpDescr = "RESTAURACAO", OgpStatus = "A", OdontoGrupoProcedimentoCod = "G6", ConvenioCod = 7 });
        // Links REST6 to group 6 as procedure 601.
        db.OgpSmks.Add(new OgpSmk { OgpId = 6, OgpSmkTipo = "S", OgpSmkCod = "REST6", OgpSmkStatus = "S", OdontoProcedimentoCod = 601, OdontoGrupoProcedimentoCod = "G6" });
        // ExecuteSql takes an interpolated string and sends the interpolated values as parameters.
        // The row is not added through the context, and it ties procedure 601 to tooth 11.
        db.Database.ExecuteSql($"INSERT INTO odonto_procedimento (odonto_procedimento_cod, odonto_procedimento_descricao, odonto_procedimento_dente_su, odonto_procedimento_status) VALUES ({601}, {"RESTAURACAO EM RESINA"}, {11}, {"A"})");
        // Saves everything added to the context above in one SaveChanges call.
        return db.SaveChanges();
    });

    /// <summary>
    /// What the chart's arches, half-arches and sextants read: the two arches and four signs (positions
    /// 1–4, no tooth type, as the arches); a procedure listed for tooth 11 (FAV6); the
    /// classification C5 that the SIGOP sync sends.
    /// </summary>
    private void PrepararOdontograma() => Banco(db =>
    {
        // Any arch row marks this seed as done.
        if (db.DenteArcada.Any())
            return 0;

        db.DenteArcada.AddRange(new DenteArcada { ArcadaCod = 1, ArcadaNome = "SUPERIOR" }, new DenteArcada { ArcadaCod = 2, ArcadaNome = "INFERIOR" });
        // Signs are inserted at positions 1 to 4 with raw parameterized SQL, outside the context.
        for (var posicao = 1; posicao <= 4; posicao++)
            db.Database.ExecuteSql($"INSERT INTO tabela_sinal (posicao, nome_tapinha) VALUES ({posicao}, {"SINAL " + posicao})");
        // FAV6 has DenteSu 11, which is why it is offered as a favorite for tooth 11.
        db.Smks.Add(new Smk { SmkTipo = "S", SmkCod = "FAV6", SmkNome = "SELANTE", SmkRot = "SELANTE", SmkStr = Setor, SmkCtf = "C5", DenteSu = 11, SmkIndPendDefault = "N" });
        db.Ctfs.Add(new Ctf { CtfTipo = "S", CtfCod = "C5", CtfNome = "ODONTOLOGIA" });
        return db.SaveChanges();
    });

    /// <summary>
    /// Every client signs in to the same sector, and tests that need the sector header add it
    /// themselves.
    /// </summary>
    private HttpClient Cliente(string usuario) => _factory.Cliente(usuario, Setor);

    /// <summary>
    /// Runs a query or change against the program's SmartDbContext through the factory and returns
    /// its result.
    /// </summary>
    private T Banco<T>(Func<SmartDbContext, T> consulta) => _factory.Banco(consulta);
}
