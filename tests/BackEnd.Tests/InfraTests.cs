/*
 * Runs repository methods of the infrastructure layer against a SQLite database file that
 * BancoInfra creates once for the whole test class, filled with rows that each test inserts.
 * BancoInfra registers the application's context factories and InfoBancoService, and each test
 * opens its own short-lived context from them. Gravar writes the rows through one context, and the
 * test then queries through a new one, so the results come from the database and not from tracked
 * entities. All cases of the class share the one database, so each test picks its own patient
 * numbers, codes and keys, and rows seeded for a Theory are inserted only when a marker row is
 * absent.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Oracle.EntityFrameworkCore.Infrastructure;
using Oracle.EntityFrameworkCore.Infrastructure.Internal;
using Smart.Application;
using Smart.Application.Extensao;
using Smart.Application.ServiceUtil;
using Smart.BancoSqlite;
using Smart.Domain.Entities;
using Smart.Infrastructure;
using Smart.Infrastructure.Extensao;
using Smart.Infrastructure.Persistence.Context;
using Smart.Infrastructure.Persistence.Repositories;
using Smart.Infrastructure.Persistence.Repositories.LabApoio;
using Smart.Infrastructure.Persistence.Uow;
using System.Text.Json;

namespace BackEnd.Tests;

/// <summary>One SQLite stand-in database for the repository tests; each test uses its own patient and codes.</summary>
public sealed class BancoInfra : IDisposable
{
    /// <summary>
    /// The GUID makes the file name unique per fixture instance, so separate runs never open the
    /// same database; Dispose deletes this path.
    /// </summary>
    private readonly string _arquivo = Path.Combine(Path.GetTempPath(), $"infra-{Guid.NewGuid():N}.db");
    public ServiceProvider Servicos { get; }

    public BancoInfra()
    {
        // The connection string is built from the path that BancoSqlite.Criar returns, not from
        // _arquivo directly.
        var arquivo = BancoSqlite.Criar(_arquivo);
        var conexao = $"Data Source={arquivo}";
        var services = new ServiceCollection();
        // Registered as a singleton so the repositories built in the tests resolve the same
        // database description that the contexts were configured with.
        services.AddSingleton(new InfoBancoService(conexao, "SQLITE", "", "", arquivo, "N"));
        // Registers the context factories for the same provider and connection; the tests resolve
        // the factories of SmartDbContext, SmartDbConvenioContext and SmartDbOsContext from here.
        services.SetarContextoEmDbContextsDomain("SQLITE", conexao);
        Servicos = services.BuildServiceProvider();
    }

    /// <summary>
    /// Every call returns a new context that the caller must dispose; nothing tracked by one test's
    /// writes is visible to its reads.
    /// </summary>
    public SmartDbContext Contexto() => Servicos.GetRequiredService<IDbContextFactory<SmartDbContext>>().CreateDbContext();

    public void Dispose()
    {
        // The provider is disposed first, then the SQLite pools are cleared; a pooled connection
        // keeps the file open, and File.Delete could then fail.
        Servicos.Dispose();
        SqliteConnection.ClearAllPools();
        File.Delete(_arquivo);
    }
}

/// <summary>
/// Rules of Smart.Infrastructure's repositories that the clinical-record, price and lab-partner jobs rest on, run
/// on the SQLite stand-in with rows made in each test.
/// </summary>
public class InfraTests : IClassFixture<BancoInfra>
{
    private readonly BancoInfra _banco;

    /// <summary>
    /// xUnit injects the single fixture instance that every test of this class shares.
    /// </summary>
    public InfraTests(BancoInfra banco) => _banco = banco;

    /// <summary>
    /// The counter repository and its unit of work wrap the same context, so anything the record
    /// repository reads or writes stays in one session.
    /// </summary>
    private RegistroClinicoRepository RegistroClinico(SmartDbContext context)
        => new(context, _banco.Servicos.GetRequiredService<InfoBancoService>(), new ContadorTabelaRepository(context, new UnitOfWork(context)));

    /// <summary>Adds the rows; a patient, service or provider already there (shared by the cases of a Theory) is kept.</summary>
    private void Gravar(params object[] linhas)
    {
        // This context is saved and disposed before the test opens its own.
        using var context = _banco.Contexto();
        foreach (var linha in linhas)
        {
            // The key is taken from the EF model, so every row passed in must be a mapped entity
            // type with a primary key.
            var chave = context.Model.FindEntityType(linha.GetType())!.FindPrimaryKey()!;
            // Values are read in key-property order, which is the order context.Find expects.
            var valores = chave.Properties.Select(p => p.PropertyInfo!.GetValue(linha)).ToArray();
            // Only Pac, Smk and Psv rows are checked for existence; every other row is always
            // added, so those rows need keys that no other case of the same Theory repeats.
            if (linha is not (Pac or Smk or Psv) || context.Find(linha.GetType(), valores) == null)
                context.Add(linha);
        }
        // One SaveChanges call writes all the rows together.
        context.SaveChanges();
    }

    private static Pac Paciente(int pac) => new() { PacReg = pac, PacNome = "PACIENTE " + pac, PacSexo = "M" };

    /// <summary>
    /// The type code is always "S" and the doctor defaults to 1, so tests that care about the
    /// doctor pass med explicitly.
    /// </summary>
    private static Rcl Registro(int pac, string cod, DateTime dthr, string stat, string txt = null, int med = 1)
        => new() { RclPac = pac, RclTpcod = "S", RclCod = cod, RclDthr = dthr, RclStat = stat, RclTxt = txt, RclMed = med };

    /// <summary>
    /// The ld defaults to "03"; MaisUsados passes "01" to create a service whose records must be
    /// left out of the result.
    /// </summary>
    private static Smk Servico(string cod, string ld = "03", string ficha = null)
        => new() { SmkTipo = "S", SmkCod = cod, SmkNome = "SERVICO " + cod, SmkRot = cod, SmkLd = ld, SmkFichaClinica = ficha };

    // ---- RegistroClinicoRepository ----

    [Fact]
    public async Task TiposAtributos_ChaveadosPorDescritorEAtributo()
    {
        Gravar(new Atr { AtrDsc = 96001, AtrNum = 1, AtrTipo = "N" },
               new Atr { AtrDsc = 96001, AtrNum = 2, AtrTipo = "V" },
               new Atr { AtrDsc = 96002, AtrNum = 1, AtrTipo = "T" });
        using var context = _banco.Contexto();

        // Descriptor 96001 is passed twice; the result still has one entry per (descriptor,
        // attribute) pair, which is three in all.
        var tipos = await RegistroClinico(context).BuscarTiposAtributosAsync(new[] { 96001, 96002, 96001 });

        Assert.Equal(3, tipos.Count);
        Assert.Equal("N", tipos[(96001, 1)]);
        Assert.Equal("V", tipos[(96001, 2)]);
        Assert.Equal("T", tipos[(96002, 1)]);
    }

    /// <summary>The newer record of the form wins unless its status is C, R, N or P.</summary>
    [Theory]
    [InlineData(96101, "C", "antigo")]
    [InlineData(96102, "R", "antigo")]
    [InlineData(96103, "N", "antigo")]
    [InlineData(96104, "P", "antigo")]
    [InlineData(96105, "L", "novo")]
    public async Task TextoDoUltimoFormulario_PulaOsStatusCRNP(int pac, string statusNovo, string esperado)
    {
        // Every timestamp is an offset from this one; the call below asks for the form as of the
        // newer record's time.
        var antigo = new DateTime(2024, 3, 1, 9, 0, 0);
        // The IT02 record is newer than both IT01 records, but it belongs to another form and must
        // never be chosen for IT01.
        Gravar(Paciente(pac), Servico("IT01"), Servico("IT02"),
               Registro(pac, "IT01", antigo, "L", "antigo"),
               Registro(pac, "IT01", antigo.AddDays(5), statusNovo, "novo"),
               Registro(pac, "IT02", antigo.AddDays(9), "L", "outro formulario"));
        using var context = _banco.Contexto();

        Assert.Equal(esperado, await RegistroClinico(context).GetRclTxtLaudoFormularioUltimoAsync(pac, "S", "IT01", antigo.AddDays(5)));
    }

    /// <summary>Without a valid record the text of the record at the given date comes back; with no date, "".</summary>
    [Theory]
    [InlineData(false, "so cancelado")]
    [InlineData(true, "")]
    public async Task TextoDoUltimoFormulario_SemValidoUsaADataDadaOuVazio(bool semData, string esperado)
    {
        // Each case uses its own patient, so the two cases' records never meet in the shared
        // database.
        var pac = semData ? 96111 : 96112;
        var dthr = new DateTime(2024, 3, 2, 10, 0, 0);
        Gravar(Paciente(pac), Servico("IT01"), Registro(pac, "IT01", dthr, "C", "so cancelado"));
        using var context = _banco.Contexto();

        // DateTime.MinValue is passed as "no date"; the only record is canceled, so with a date
        // its text comes back and without one the result is "".
        var texto = await RegistroClinico(context).GetRclTxtLaudoFormularioUltimoAsync(pac, "S", "IT01", semData ? DateTime.MinValue : dthr);

        Assert.Equal(esperado, texto);
    }

    [Fact]
    public async Task MaisUsados_DezMaisFrequentesSemCanceladosAbertosNemOutrosTiposDeLaudo()
    {
        // The test expects the ten most frequent services in descending order of use.
        const int pac = 96201;
        var linhas = new List<object> { Paciente(pac) };
        var dthr = new DateTime(2024, 4, 1, 8, 0, 0);
        // MU01 is used once, MU11 eleven times: the ten most used are MU11 down to MU02.
        for (var i = 1; i <= 11; i++)
        {
            // For each i the service MUi gets i records; the minutes i*100+n keep every timestamp
            // distinct.
            var cod = $"MU{i:00}";
            linhas.Add(Servico(cod));
            for (var n = 0; n < i; n++)
                linhas.Add(Registro(pac, cod, dthr.AddMinutes(i * 100 + n), "L"));
        }
        linhas.Add(Servico("MU20"));
        linhas.Add(Servico("MU21", ld: "01"));
        // MU20 gets twenty records that are all canceled (C) or open (A), and MU21 gets twenty of
        // the other report type "01"; both outnumber MU11 and still must not appear.
        for (var n = 0; n < 20; n++)
        {
            linhas.Add(Registro(pac, "MU20", dthr.AddDays(10).AddMinutes(n), n % 2 == 0 ? "C" : "A"));
            linhas.Add(Registro(pac, "MU21", dthr.AddDays(20).AddMinutes(n), "L"));
        }
        Gravar(linhas.ToArray());
        using var context = _banco.Contexto();

        var maisUsados = await RegistroClinico(context).BuscarRegistrosMaisUsadosAsync(pac, null);

        // Range(2, 10) yields 2 through 11; reversed, it gives MU11 down to MU02, and MU01 is the
        // one that falls off with its single use.
        Assert.Equal(Enumerable.Range(2, 10).Reverse().Select(i => $"MU{i:00}"), maisUsados.Select(m => m.SmkCod));
    }

    /// <summary>
    /// Ranges: sex "A" or the patient's, the smallest age limit (years*365 + days) that reaches the
    /// patient's age, then the smallest weight limit that reaches the weight.
    /// </summary>
    [Theory]
    [InlineData("M", 8, 10.0, 1.0)]   // the boys' range up to 10 years
    [InlineData("F", 8, 10.0, 3.0)]   // the girls' range ends at 5 years: the all-sexes one up to 50
    [InlineData("M", 30, 10.0, 3.0)]  // beyond 10 years: up to 50, weight up to 20
    [InlineData("M", 30, 35.0, 5.0)]  // heavier: the weight limit 999 row
    [InlineData("F", 70, 35.0, null)] // no row reaches 70 years
    public async Task FaixaDeReferencia_SexoIdadeEPeso(string sexo, int idade, double peso, double? minimo)
    {
        using var context = _banco.Contexto();
        // The five reference rows are seeded only once, for all cases of the Theory.
        if (!context.Refs.Any(r => r.RefDsc == 96301))
        {
            // Traced for F, 8 years, 10 kg: the F row only reaches 5 years, and of the all-sexes
            // rows up to 50 years the weight limit 20 reaches 10 kg, so the minimum is 3. The
            // method-2 row reaches 99 years but the query asks for method 1, so at 70 years
            // nothing matches.
            context.AddRange(new Ref { RefDsc = 96301, RefAtr = 1, RefMetCod = 1, RefSexo = "M", RefId = 10, RefIdDias = 0, RefPeso = 999, RefMin = 1, RefMax = 2 },
               new Ref { RefDsc = 96301, RefAtr = 1, RefMetCod = 1, RefSexo = "F", RefId = 5, RefIdDias = 0, RefPeso = 999, RefMin = 7, RefMax = 8 },
               new Ref { RefDsc = 96301, RefAtr = 1, RefMetCod = 1, RefSexo = "A", RefId = 50, RefIdDias = 0, RefPeso = 20, RefMin = 3, RefMax = 4 },
               new Ref { RefDsc = 96301, RefAtr = 1, RefMetCod = 1, RefSexo = "A", RefId = 50, RefIdDias = 0, RefPeso = 999, RefMin = 5, RefMax = 6 },
               new Ref { RefDsc = 96301, RefAtr = 1, RefMetCod = 2, RefSexo = "A", RefId = 99, RefIdDias = 0, RefPeso = 999, RefMin = 9, RefMax = 9 });
            context.SaveChanges();
        }

        // The arguments are the descriptor, the attribute, the method code, then sex, age in years
        // and weight.
        var (min, max) = await RegistroClinico(context).BuscarRefParaConclusaoAsync(96301, 1, 1, sexo, idade, peso);

        Assert.Equal(minimo, min);
        // Each row's maximum is its minimum plus one; with no row both are null, and null + 1
        // stays null.
        Assert.Equal(minimo + 1, max);
    }

    [Fact]
    public async Task UltimosRegistros_SoOMaisRecenteDeCadaServico()
    {
        const int pac = 96401;
        var dthr = new DateTime(2024, 5, 1, 8, 0, 0);
        // Patient 96402 has the latest UL01 record, and it must not reach patient 96401's result.
        Gravar(Paciente(pac), Paciente(96402), new Psv { PsvCod = 96401, PsvNome = "MEDICO", PsvTrat = "Dr." },
               Servico("UL01"), Servico("UL02"),
               Registro(pac, "UL01", dthr, "L", med: 96401),
               Registro(pac, "UL01", dthr.AddDays(2), "L", med: 96401),
               Registro(pac, "UL02", dthr.AddDays(1), "L", med: 96401),
               Registro(96402, "UL01", dthr.AddDays(3), "L", med: 96401));
        using var context = _banco.Contexto();

        // Only the patient filter is given; every other filter is null.
        var linhas = await RegistroClinico(context).BuscarUltimosRclsComSmkEPsvAsync(pac, null, null, null, null, null);

        // Of the two UL01 records only the newest stays; the rows are expected in the order UL01,
        // UL02.
        Assert.Equal(new[] { ("UL01", dthr.AddDays(2)), ("UL02", dthr.AddDays(1)) },
                     linhas.Select(l => (l.Rcl.RclCod, l.Rcl.RclDthr)));
        // The provider name is expected to be the treatment field "Dr.", not PsvNome.
        Assert.Equal("Dr.", linhas[0].PrestadorNome);
    }

    /// <summary>
    /// The agreement and service-order sessions read a record's image and its box with the IMG_RCL
    /// and CAX mapping that the main session uses.
    /// </summary>
    [Theory]
    [InlineData("Convenio", 96411)]
    [InlineData("Os", 96412)]
    public async Task ImagemDoRegistro_LidaPelasSessoesDeConvenioEOs(string sessao, int pac)
    {
        var dthr = new DateTime(2024, 5, 3, 9, 0, 0);
        // The box id equals the patient number, so each case links its image to its own box
        // through ImgRclCaxId.
        Gravar(Paciente(pac), Servico("IM01"), Registro(pac, "IM01", dthr, "L"),
               new Cax { CaxId = pac, CaxTitulo = "CAIXA " + pac, CaxServername = "SERVIDOR" },
               new ImgRcl { ImgRclInd = pac, ImgRclRclPac = pac, ImgRclRclTpcod = "S", ImgRclRclCod = "IM01", ImgRclRclDthr = dthr,
                            ImgRclDthrReg = dthr, ImgRclObs1 = "", ImgRclImg = new byte[] { 1, 2, 3 }, ImgRclLoginUsrReg = "ADMIN",
                            ImgRclImpressao = "S", ImgRclCaxId = pac });
        using DbContext context = sessao == "Convenio"
            ? _banco.Servicos.GetRequiredService<IDbContextFactory<SmartDbConvenioContext>>().CreateDbContext()
            : _banco.Servicos.GetRequiredService<IDbContextFactory<SmartDbOsContext>>().CreateDbContext();

        // The projection walks the ImgRclCax navigation, so this query only works if the other
        // session maps the image and the box the same way.
        var imagem = await context.Set<ImgRcl>().Where(i => i.ImgRclRclPac == pac)
                                  .Select(i => new { i.ImgRclImg, i.ImgRclCax!.CaxTitulo }).SingleAsync();

        Assert.Equal(new byte[] { 1, 2, 3 }, imagem.ImgRclImg);
        Assert.Equal("CAIXA " + pac, imagem.CaxTitulo);
    }

    [Fact]
    public async Task LiberarFichasVencidas_SoAsAbertasDoTipoAntesDoLimite()
    {
        const int pac = 96501;
        var limite = new DateTime(2024, 6, 10, 12, 0, 0);
        // Relative to the limit: FV01 of type PA has open records 30 h and 2 h before it, one open
        // record 1 h after it and a closed one (F) 40 h before it; FV02 is of type OU; patient
        // 96502 has a record of its own.
        Gravar(Paciente(pac), Paciente(96502), Servico("FV01", ficha: "PA"), Servico("FV02", ficha: "OU"),
               Registro(pac, "FV01", limite.AddHours(-30), "A"),
               Registro(pac, "FV01", limite.AddHours(-2), "A"),
               Registro(pac, "FV01", limite.AddHours(1), "A"),
               Registro(pac, "FV01", limite.AddHours(-40), "F"),
               Registro(pac, "FV02", limite.AddHours(-30), "A"),
               Registro(96502, "FV01", limite.AddHours(-30), "A"));
        using (var context = _banco.Contexto())
        {
            // Exactly the two open PA records before the limit are expected to be released; the
            // test saves the context after the call.
            Assert.Equal(2, await RegistroClinico(context).LiberarFichasVencidasAsync(pac, "PA", limite));
            context.SaveChanges();
        }

        using var leitura = _banco.Contexto();
        // The statuses are read through a new untracked context, so they come from the database.
        var status = leitura.Rcls.AsNoTracking().Where(r => r.RclPac == pac || r.RclPac == 96502)
            .OrderBy(r => r.RclPac).ThenBy(r => r.RclCod).ThenBy(r => r.RclDthr).Select(r => r.RclStat).ToList();
        // Sorted by patient, code and time: the F record stays, the two released ones are L, and
        // the later FV01 record, the FV02 record and the other patient's record stay A.
        Assert.Equal(new[] { "F", "L", "L", "A", "A", "A" }, status);
    }

    // ---- LabApoioRepository ----

    /// <summary>The agreement's table first (its material table for type "M"), then the base table.</summary>
    [Theory]
    [InlineData("S", "PR10", "TSRV")]
    [InlineData("S", "PR11", "TBAS")]
    [InlineData("M", "PR12", "TMAT")]
    [InlineData("S", "PR13", null)]
    public async Task PrecoDoCalculo_TabelaDoConvenioDepoisABase(string tipo, string cod, string tabela)
    {
        using var context = _banco.Contexto();
        // The price rows are seeded once; PR10 in the base table serves as the marker.
        if (!context.Pres.Any(p => p.PreTabCod == "TBAS" && p.PreSmkCod == "PR10"))
        {
            // PR12 of type M is in the service, material and base tables; the expected winner is
            // TMAT, so for materials the service table is skipped. PR13 is in no table, so the
            // result is null.
            context.AddRange(new Pre { PreTabCod = "TSRV", PreSmkTipo = "S", PreSmkCod = "PR10" },
                             new Pre { PreTabCod = "TBAS", PreSmkTipo = "S", PreSmkCod = "PR10" },
                             new Pre { PreTabCod = "TBAS", PreSmkTipo = "S", PreSmkCod = "PR11" },
                             new Pre { PreTabCod = "TSRV", PreSmkTipo = "M", PreSmkCod = "PR12" },
                             new Pre { PreTabCod = "TMAT", PreSmkTipo = "M", PreSmkCod = "PR12" },
                             new Pre { PreTabCod = "TBAS", PreSmkTipo = "M", PreSmkCod = "PR12" });
            context.SaveChanges();
        }

        // The arguments are the item type, the code, then the agreement's service table, its
        // material table and the base table.
        var preco = await new LabApoioRepository(context, null).BuscarPrecoCalculoAsync(tipo, cod, "TSRV", "TMAT", "TBAS");

        Assert.Equal(tabela, preco?.PreTabCod);
    }

    /// <summary>The rate of the day, start and end inclusive whatever the hour; the latest start wins.</summary>
    [Theory]
    [InlineData("2024-01-01 00:00", 5.0)]
    [InlineData("2024-01-10 23:30", 5.0)]
    [InlineData("2024-01-06 12:00", 7.0)]
    [InlineData("2024-01-11 00:10", 6.0)]
    [InlineData("2024-01-21 08:00", null)]
    public async Task Cotacao_JanelaDeDatasInclusiva(string data, double? valor)
    {
        using var context = _banco.Contexto();
        if (!context.Cots.Any(c => c.CotCnvCod == "C96"))
        {
            // Two windows overlap, and the later-starting one carries 7; a time inside both is
            // expected to get 7. A time late on a window's last day still matches it, and a time
            // past every window gives null.
            foreach (var (ini, fim, v) in new[] { ("2024-01-01", "2024-01-10", 5m), ("2024-01-05", "2024-01-08", 7m), ("2024-01-11", "2024-01-20", 6m) })
            {
                var (dtIni, dtFim) = (DateTime.Parse(ini), DateTime.Parse(fim));
                // ExecuteSqlAsync turns the interpolated values into parameters, so the dates and
                // the decimal are sent as typed values, not as text.
                await context.Database.ExecuteSqlAsync($"INSERT INTO cot (cot_umo_sigla, cot_cnv_cod, cot_dt_inic, cot_dt_final, cot_valor) VALUES ('USD', 'C96', {dtIni}, {dtFim}, {v})");
            }
        }

        var cotacao = await new LabApoioRepository(context, null).BuscarCotacaoAsync("USD", "C96", DateTime.Parse(data));

        // The double from InlineData is converted to decimal so it can be compared with the
        // repository's result.
        Assert.Equal(valor.HasValue ? (decimal)valor.Value : null, cotacao);
    }

    /// <summary>
    /// Most specific first: the doctor's, then the service's, then the class's, a sector's before
    /// the one of every sector; a restriction of another requesting sector is left out unless the
    /// sector is "%".
    /// </summary>
    [Theory]
    [InlineData(777, "S1", new[] { 96603, 96602, 96601 })]
    [InlineData(5, "S1", new[] { 96602, 96601 })]
    [InlineData(5, "%", new[] { 96602, 96604, 96601 })]
    public async Task RestricoesDoConvenio_MaisEspecificaPrimeiro(long psv, string setor, int[] esperadas)
    {
        using var context = _banco.Contexto();
        if (!context.Res.Any(r => r.ResCnvCod == "C96"))
        {
            // Each restriction covers ages 0–999 and only varies in service, doctor and requesting
            // sector; a null field or zero doctor leaves that criterion open.
            Res Restricao(int seq, int psvCod, string smk, string str)
                => new() { ResSeq = seq, ResCnvCod = "C96", ResCtfTipo = "S", ResCtfCod = "LAB", ResSmkCod = smk, ResPsvCod = psvCod,
                           ResStrSolic = str, ResIdMin = 0, ResIdMax = 999, ResAtend = "%", ResCobre = "S", ResCobreBloq = "N" };
            // 96605 is for service RS02, which no query asks for, so it never appears.
            context.AddRange(Restricao(96601, 0, null, null), Restricao(96602, 0, "RS01", null),
                             Restricao(96603, 777, null, null), Restricao(96604, 0, null, "S2"),
                             Restricao(96605, 0, "RS02", null));
            context.SaveChanges();
        }

        // The query is for service RS01 with doctor psv, class LAB, requesting sector setor and
        // age 30.
        var restricoes = await new LabApoioRepository(context, null).BuscarRestricoesConvenioAsync(
            "C96", "S", "RS01", "", psv, "LAB", setor, 30, null, "A", new DateTime(2024, 7, 1));

        // Traced for doctor 5 and sector S1: no doctor row matches and 96604 is for sector S2, so
        // only the service row then the general row remain.
        Assert.Equal(esperadas.Select(e => (long?)e), restricoes.Select(r => r.ResSeq));
    }

    /// <summary>A document matches only with the sex, the birth day and the name (trimmed, any case), each when given.</summary>
    [Theory]
    [InlineData("CPF", "M", "1980-05-10", " joao da silva ", true)]
    [InlineData("RG", "", null, "", true)]
    [InlineData("NIT", "M", "1980-05-10", "JOAO DA SILVA", true)]
    [InlineData("CPF", "F", "1980-05-10", "JOAO DA SILVA", false)]
    [InlineData("RG", "M", "1980-05-11", "JOAO DA SILVA", false)]
    [InlineData("NIT", "M", "1980-05-10", "JOAO", false)]
    public async Task PacientePorDocumento_ConfereSexoNascimentoENome(string documento, string sexo, string nascimento, string nome, bool acha)
    {
        using var context = _banco.Contexto();
        // The patient is seeded once, with a birth time of 14:00; the cases pass the date alone
        // and still match, so only the day is compared.
        if (!context.Pacs.Any(p => p.PacReg == 96701))
        {
            // The name is stored in upper case; the first case's name, lower case and padded with
            // spaces, must still match.
            context.Pacs.Add(new Pac { PacReg = 96701, PacNome = "JOAO DA SILVA", PacSexo = "M", PacNasc = new DateTime(1980, 5, 10, 14, 0, 0),
                                       PacNumcpf = "96701000100", PacNumrg = "RG96701", PacNit = "NIT96701" });
            context.SaveChanges();
        }
        var repositorio = new LabApoioRepository(context, null);
        // A null birth date and the empty sex and name of the RG case give no filter, and that
        // case finds the patient by document alone.
        DateTime? nasc = nascimento == null ? null : DateTime.Parse(nascimento);

        var paciente = documento switch
        {
            "CPF" => await repositorio.BuscarPorCpf("96701000100", sexo, nasc, nome),
            "RG" => await repositorio.BuscarPorRg("RG96701", sexo, nasc, nome),
            _ => await repositorio.BuscarPorNit("NIT96701", sexo, nasc, nome)
        };

        Assert.Equal(acha ? 96701 : null, paciente?.PacReg);
    }

    // ---- EmpRepository ----

    /// <summary>
    /// A company's contract in force counts for the unit, for the requesting sector, or for every
    /// unit when its sector is "999"; another sector's or an expired contract does not.
    /// </summary>
    [Theory]
    [InlineData(96901, "001", true)]
    [InlineData(96902, "002", true)]
    [InlineData(96903, "999", true)]
    [InlineData(96904, "S9", false)]
    [InlineData(96905, "999", false)]
    public async Task ContratoVigente_DaUnidadeDoSetorOuDeTodas999(int emp, string setorContrato, bool acha)
    {
        var agora = new DateTime(2024, 8, 15, 10, 0, 0);
        // Only company 96905 gets a contract that ended the day before, so its "999" sector does
        // not help.
        var fim = emp == 96905 ? agora.AddDays(-1) : agora.AddYears(1);
        // Each case has its own company, so the contract rows that Gravar always adds never share
        // a key.
        Gravar(new CtrSs { CtrSEmpCod = emp, CtrSTipoCtr = "T", CtrSDtVigIni = agora.AddYears(-1), CtrSDtVigFim = fim },
               new CtrSsStr { CtrSsEmpCod = emp, CtrSsStrCod = setorContrato });
        using var context = _banco.Contexto();

        // "001" is the unit and "002" the requesting sector; a contract sector "S9" matches
        // neither.
        var contrato = await new EmpRepository(context, null, null).BuscarContratoVigenteAsync(emp, "001", "002", agora);

        Assert.Equal(acha, contrato.HasValue);
    }

    // ---- OrdemServicoRepository ----

    /// <summary>Newest first, a page at a time; the end date counts to the end of its day.</summary>
    [Fact]
    public async Task HistoricoDeOs_PaginaEDataFinalAteOFimDoDia()
    {
        const int pac = 96801;
        // All orders share series 96, and their result date equals their own date.
        Osm Ordem(int num, DateTime dthr) => new() { OsmSerie = 96, OsmNum = num, OsmPac = pac, OsmDthr = dthr, OsmStr = "001", OsmMreq = 1, OsmDtResult = dthr };
        Gravar(Paciente(pac),
               Ordem(96801, new DateTime(2024, 5, 8, 10, 0, 0)),
               Ordem(96802, new DateTime(2024, 5, 10, 15, 0, 0)),
               Ordem(96803, new DateTime(2024, 5, 10, 23, 59, 30)),
               Ordem(96804, new DateTime(2024, 5, 11, 0, 0, 0)),
               Ordem(96805, new DateTime(2024, 5, 7, 23, 0, 0)));
        using var context = _banco.Contexto();
        var repositorio = new OrdemServicoRepository(context);
        // The start has a time of 09:00, and the end is midnight of its day: 96805 on the day
        // before the start is left out, 96803 at 23:59:30 on the end day is kept, and 96804 at
        // midnight of the next day is left out.
        var (ini, fim) = (new DateTime(2024, 5, 8, 9, 0, 0), new DateTime(2024, 5, 10));

        // With three matches and pages of two, page one holds the two newest and page two the
        // oldest, so TotalPages is 2.
        var pagina1 = await repositorio.ObterHistoricoPacientePaginadoAsync(pac, 1, 2, ini, fim);
        var pagina2 = await repositorio.ObterHistoricoPacientePaginadoAsync(pac, 2, 2, ini, fim);

        Assert.Equal((3, 2), (pagina1.Total, pagina1.TotalPages));
        Assert.Equal(new[] { 96803, 96802 }, pagina1.Items.Select(i => i.OsmNum));
        Assert.Equal(new[] { 96801 }, pagina2.Items.Select(i => i.OsmNum));
    }

    // ---- VelvibexConnectRepository ----

    /// <summary>The repository, with the WEB/PXCON_* settings of the integration server and sector 001's time zone.</summary>
    private async Task<VelvibexConnectRepository> VelvibexConnect(SmartDbContext context)
    {
        // Each setting is added only when it is missing, so repeated calls across tests do not
        // duplicate rows.
        foreach (var (cod, valor) in new[] { ("PXCON_URL", "http://127.0.0.1:5091"), ("PXUSR", "smart"), ("PXPWD", "segredo") })
            if (!context.Inis.Any(i => i.IniIngCod == "WEB" && i.IniCod == cod))
                context.Inis.Add(new Smart.Domain.Entities.Ini { IniIngCod = "WEB", IniCod = cod, IniValor = valor });
        context.SaveChanges();
        var requisicao = new RequestContext();
        var uow = new UnitOfWork(context);
        // The time-zone service reads through a context from the factory, not through the test's
        // context.
        var fuso = new FusoHorario(new MemoryCache(new MemoryCacheOptions()), new FusoHorarioRepository(_banco.Servicos.GetRequiredService<IDbContextFactory<SmartDbContext>>(), uow));
        // The time zone of sector 001 is loaded before the repository is built and used.
        await fuso.SetUtc("001");
        // The Ini service, the Ini repository and the repository itself share one RequestContext
        // and one unit of work over the test's context.
        return new(context, uow, new Smart.Application.ServiceUtil.Ini(uow, new IniRepository(context, uow, requisicao), requisicao), requisicao,
                   _banco.Servicos.GetRequiredService<InfoBancoService>(), fuso, null);
    }

    /// <summary>Closing an appointment sends its service (class CL, not the service's own code) and the service's category; an exemption category sets exclusao.</summary>
    [Theory]
    [InlineData(96901, "ORTODONTIA", false)]
    [InlineData(96902, "ISENÇÃO EXPRESSA DE PAGAMENTO", true)]
    [InlineData(96903, "ISENÇÃO ESPECIAL COM VALIDADE", true)]
    public async Task EncerramentoDaAgenda_ServicoDeOutraClasseComSuaCategoria(int pac, string categoria, bool exclusao)
    {
        // Each case gets its own codes and a start shifted by pac - 96900 days, so the
        // appointments of the three cases never coincide.
        var (cod, inicio) = ("V" + pac, new DateTime(2024, 6, 3, 10, 0, 0).AddDays(pac - 96900));
        var servico = Servico(cod);
        (servico.SmkCtf, servico.SmkCsmkCod) = ("CL" + pac, pac);
        // The same code serves as agreement, plan, unit, unit service code, appointment and user
        // login, so the call can resolve all of them from AgenReg and UsrLogin.
        Gravar(Paciente(pac), new ClsPac { ClsPPacReg = pac }, new Cnv { CnvCod = cod, CnvNome = "CONVENIO " + pac }, new Pln { PlnCnvCod = cod, PlnCod = cod, PlanoNome = "PLANO" },
               new Gcc { GccCod = cod, GccDescr = "UNIDADE", GCpCnv = cod, GCpSmkCodigoOdo = cod, GccAgeHml = "N" }, servico,
               new Ctf { CtfTipo = "S", CtfCod = "CL" + pac, CtfNome = "CLASSE" }, new Csmk { CsmkCod = pac, CsmkDesc = categoria },
               new Fle { FleCod = pac, FleNome = "FALE", FleDthrChegada = inicio, FlePsvCod = 1, FleStrCod = "001", FlePacReg = pac, FleUsrLogin = "ADMIN", FleLocCod = "SALA01" },
               new Agm { AgmMed = 1, AgmLoc = "SALA01", AgmHini = inicio, AgmExt = "N", AgmPac = pac, AgmReg = cod, Agm_cod = cod, AgmCrtId = cod, PlanoCod = cod,
                         AgmCenagPacFle = pac, AgmPacReg = pac, AgmDthrIni = inicio, AgmDthrFim = inicio.AddHours(1) },
               new Usr { UsrLogin = cod, UsrCod = (short)(pac - 96800), UsrNome = "USUARIO " + pac, UsrReg = cod, UsrAtivoSn = true });
        using var context = _banco.Contexto();

        // The returned request is built but not sent, and the test reads its JSON body.
        var requisicao = await (await VelvibexConnect(context)).EnviaEncerramentoAgendaAsync(new() { AgenReg = cod, AgenValCod = 1, AgenQtdeExecutada = 1, AgenLoc = "SALA01",
            UsrLogin = cod, AgenDthrIni = inicio, AgenPac = pac, AgenDtipo = inicio });

        // JsonDocument holds pooled buffers, hence the using.
        using var json = JsonDocument.Parse(requisicao.body);
        var item = json.RootElement.GetProperty("guia").GetProperty("itens")[0];
        // The first item of the guide is expected to carry the case's code as servicoCodigo and
        // the category text of the service.
        Assert.Equal((cod, categoria), (item.GetProperty("servicoCodigo").GetString(), item.GetProperty("nomeCategoria").GetString()));
        // Only the two exemption categories are expected to set exclusao.
        Assert.Equal(exclusao, json.RootElement.GetProperty("convenio").GetProperty("exclusao").GetBoolean());
    }

    /// <summary>A record of a service order that no plan-link row ties to a plan is refused with the warning.</summary>
    [Fact]
    public async Task EnvioOdontologia_RegistroSemVinculoComPlano_Aviso()
    {
        // Nothing is written for this record, so no plan-link row can exist for its order
        // 96/96911.
        var rcl = Registro(96911, "IT01", new DateTime(2024, 6, 1, 9, 0, 0), "L");
        (rcl.RclOsmSerie, rcl.RclOsm) = (96, 96911);
        using var context = _banco.Contexto();

        // The failure is expected as a SmartWarningException, not as another exception type.
        var erro = await Assert.ThrowsAsync<SmartWarningException>(async () => await (await VelvibexConnect(context)).EnviaOdontologiaSigop(rcl));

        Assert.Equal("O Registro clínico informado não possui vinculo com nenhum plano de tratamento.", erro.Message);
    }

    /// <summary>A record with no document yet is sent with its own text, as the service and the older layer do.</summary>
    [Fact]
    public async Task EnvioOdontologia_RegistroSemDocumento_MandaOTextoDoRegistro()
    {
        const int pac = 96921;
        var (dthr, servico) = (new DateTime(2024, 6, 1, 9, 0, 0), Servico("IT21"));
        servico.SmkCtf = "CL21";
        // The chain order 96/pac, then plan pac on that order, then the plan-link row for the same
        // patient, service and time ties the record to a plan.
        Gravar(Paciente(pac), servico, new Ctf { CtfTipo = "S", CtfCod = "CL21", CtfNome = "CLASSE" }, new Ogp { OgpId = pac },
               new Osm { OsmSerie = 96, OsmNum = pac, OsmPac = pac, OsmDthr = dthr, OsmStr = "001", OsmMreq = 1, OsmDtResult = dthr },
               new Odonto { OdontoCod = pac, OdontoDthr = dthr, OdontoPsvCod = 1, OdontoPac = pac, OdontoStatus = "A" },
               new OdontoPlano { PlanoCod = pac, PlanoDthr = dthr, PlanoDthrExecucao = dthr, OdontoCod = pac, PsvCod = 1, OgpCod = pac, SmkTipo = "S", SmkCod = "IT21", OsmSerie = 96, OsmNum = pac },
               new OdontoPlanoRcl { Id = pac, PlanoCod = pac, RclPac = pac, RclTpcod = "S", RclCod = "IT21", RclDthr = dthr });
        // The record itself is never written; it goes to the method in memory with its text.
        var rcl = Registro(pac, "IT21", dthr, "L", "texto livre");
        (rcl.RclOsmSerie, rcl.RclOsm) = (96, pac);
        using var context = _banco.Contexto();

        var requisicao = await (await VelvibexConnect(context)).EnviaOdontologiaSigop(rcl);

        using var json = JsonDocument.Parse(requisicao.body);
        var tratamento = json.RootElement.GetProperty("tratamento")[0];
        // With no document the base64 field is "", and the record's text is the first result
        // value.
        Assert.Equal(("", "texto livre"), (tratamento.GetProperty("base64").GetString(), tratamento.GetProperty("resultado")[0].GetProperty("valor").GetString()));
    }

    // ---- SmartDbCaxContext ----

    /// <summary>A unit on Oracle is queried at the compatibility level its Versaooracle names, as the request-based contexts are.</summary>
    [Fact]
    public void ContextoCax_OracleNaVersaoDaUnidade()
    {
        // The context is built from a ConexaoBanco without a factory; Versaooracle holds the name
        // of an OracleSQLCompatibility member.
        using var context = new SmartDbCaxContext(new ConexaoBanco { Tipobanco = "ORACLE", Servidor = "oracle19", Usuario = "smart", Versaooracle = "DatabaseVersion19" });

        // The extension is read from the configured options; no query is run and no connection is
        // opened.
        var oracle = context.GetService<IDbContextOptions>().FindExtension<OracleOptionsExtension>();

        Assert.Equal(OracleSQLCompatibility.DatabaseVersion19, oracle!.OracleSQLCompatibility);
    }
}
