using System.Data.Common;
using Dapper;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.Extensions.DependencyInjection;
using Smart.Application.ServiceUtil;
using Smart.BancoSqlite;
using Smart.Domain.Entities;
using Smart.Infrastructure;
using Smart.Infrastructure.Extensao;
using Smart.Infrastructure.Persistence.Context;
using Smart.Infrastructure.Persistence.Repositories;
using Smart.Infrastructure.Persistence.Uow;
using Smart.Sqlite;

namespace BackEnd.Tests;

/// <summary>
/// The database stand-in: the SQLite database made by stubs/BancoSqlite, with the services
/// registered as the programs register them under the database type SQLITE.
/// </summary>
public class BancoSqliteTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own database file.
    /// </summary>
    private readonly string _arquivo = Path.Combine(Path.GetTempPath(), $"banco-{Guid.NewGuid():N}.db");

    public void Dispose()
    {
        // Pooled connections keep the file open, and deleting an open database file can fail, so
        // the pools are cleared first.
        SqliteConnection.ClearAllPools();
        File.Delete(_arquivo);
    }

    private ServiceProvider Servicos()
    {
        var arquivo = BancoSqlite.Criar(_arquivo);
        // The connection string is built from the path Criar returns, not from _arquivo.
        var conexao = $"Data Source={arquivo}";

        var services = new ServiceCollection();
        services.AddSingleton(new InfoBancoService(conexao, "SQLITE", "", "", arquivo, "N"));
        services.AddScoped<DatabaseSmart>();
        services.AddScoped<DataBaseFuncaoAcesso>();
        // This registers the IDbContextFactory of each context that the tests resolve below, as
        // the programs do for SQLITE.
        services.SetarContextoEmDbContextsDomain("SQLITE", conexao);
        return services.BuildServiceProvider();
    }

    [Fact]
    public async Task ContadorTabela_DaNumerosSeguidosDaTabelaCnt()
    {
        using var servicos = Servicos();
        using var context = servicos.GetRequiredService<IDbContextFactory<SmartDbContext>>().CreateDbContext();
        var unitOfWork = new UnitOfWork(context);
        var contador = new ContadorTabela(new ContadorTabelaRepository(context, unitOfWork), unitOfWork);

        // Series 0 is the default. The second call must continue the same count, while series 1
        // keeps its own count and starts again at 1.
        Assert.Equal(1, await contador.ObterContador("TST"));
        Assert.Equal(2, await contador.ObterContador("TST"));
        Assert.Equal(1, await contador.ObterContador("TST", 1));
        // AsNoTracking reads the row from the database, so CntNum is the last number handed out
        // for series 0, not a tracked value.
        Assert.Equal(2, context.Cnts.AsNoTracking().Single(c => c.CntTipo == "TST" && c.CntSerie == 0).CntNum);
    }

    [Fact]
    public void DataBaseFuncaoAcesso_LiberaOUsuarioDoGrupoComAcessoERecusaOQueNaoTem()
    {
        using var servicos = Servicos();
        using (var context = servicos.GetRequiredService<IDbContextFactory<SmartDbContext>>().CreateDbContext())
        {
            // OUTRO is added with no group, while ADMIN is not added here, so ADMIN's access comes
            // from the seeded database.
            context.Usrs.Add(new Usr { UsrLogin = "OUTRO", UsrCod = 2, UsrNome = "OUTRO", UsrNivel = "1" });
            context.SaveChanges();
        }
        var acesso = servicos.GetRequiredService<DataBaseFuncaoAcesso>();

        Assert.True(acesso.ValidarFuncaoAcesso("ADMIN", "PEPSMART"));
        Assert.False(acesso.ValidarFuncaoAcesso("OUTRO", "PEPSMART"));
    }

    /// <summary>
    /// TOP n (MontaLaudoGenHelper BuscarReferencia), FETCH FIRST n ROWS ONLY and ROWNUM = n
    /// (PedidoExameRepository.ConsultasAuxiliares.cs) run as LIMIT n, in Dapper's commands on a context's connection.
    /// </summary>
    [Fact]
    public void Reescrita_TopFetchFirstERownum_LimitamAsLinhas()
    {
        using var servicos = Servicos();
        using var context = servicos.GetRequiredService<IDbContextFactory<SmartDbContext>>().CreateDbContext();
        var conexao = context.Database.GetDbConnection();

        // The seed's services are GLI and HEMO.
        Assert.Equal("GLI", conexao.QuerySingle<string>("SELECT TOP 1 smk_cod FROM smk ORDER BY smk_cod"));
        Assert.Equal("GLI", conexao.QuerySingle<string>("SELECT smk_cod FROM smk ORDER BY smk_cod FETCH FIRST 1 ROWS ONLY"));
        // A count of 1 means the rewritten ROWNUM = 1 cut the subquery to a single row.
        Assert.Equal(1, conexao.QuerySingle<int>("SELECT COUNT(*) FROM smk WHERE smk_cod IN (SELECT smk_cod FROM smk WHERE smk_tipo = 'S' AND ROWNUM = 1)"));
    }

    /// <summary>
    /// ISNULL, SYSDATE, convert(int, str(x)) and CAST(x AS DATE), in EF's commands.
    /// </summary>
    [Fact]
    public void Reescrita_IsNullSysdateConvertECastDate_DaoOsValoresDoDialeto()
    {
        using var servicos = Servicos();
        using var context = servicos.GetRequiredService<IDbContextFactory<SmartDbContext>>().CreateDbContext();

        // SqlQueryRaw maps columns to Funcoes by name, so each alias must match a property.
        var linha = context.Database.SqlQueryRaw<Funcoes>(
            "SELECT ISNULL(NULL, 'X') AS Texto, convert(int, str(12)) AS Numero, CAST('2025-06-02 09:30:00' AS DATE) AS Dia, TRUNC(SYSDATE) AS Hoje").Single();

        Assert.Equal(("X", 12, new DateTime(2025, 6, 2), DateTime.Today), (linha.Texto, linha.Numero, linha.Dia, linha.Hoje));
    }

    /// <summary>
    /// Row shape for the raw query above; its property names are the column aliases.
    /// </summary>
    public class Funcoes
    {
        public string Texto { get; set; }
        public int Numero { get; set; }
        public DateTime Dia { get; set; }
        public DateTime Hoje { get; set; }
    }

    /// <summary>
    /// STUFF((SELECT ', ' + x ... FOR XML PATH('')), 1, 2, '') joins the lower-arch teeth of the
    /// procedure (OdontogramaRepository.cs BuscarProcedimentosQuadroLateralAsync, on a connection
    /// of DatabaseSmart).
    /// </summary>
    [Fact]
    public async Task Reescrita_StuffForXmlPath_JuntaOsDentesDoMesmoProcedimento()
    {
        using var servicos = Servicos();
        using (var banco = SqliteFuncoes.NovaConexao(servicos.GetRequiredService<InfoBancoService>()._connectionString))
            banco.Execute("""
                PRAGMA foreign_keys = OFF;
                INSERT INTO dente (dente_cod, dente_nome, dente_hemiarco, dente_arcada, dente_grupo_cod, dente_sextante_cod, dente_face_left, dente_face_right, dente_face_top, dente_face_low, dente_face_center, dente_face_fundo)
                VALUES (11, '11', 1, 1, 1, 1, 1, 2, 3, 4, 5, 6), (31, '31', 3, 2, 1, 1, 1, 2, 3, 4, 5, 6), (32, '32', 3, 2, 1, 1, 1, 2, 3, 4, 5, 6);
                INSERT INTO odonto_dente (odontograma_cod, dente_cod, dthr_reg) VALUES (1, 11, '2025-06-02 09:00:00'), (1, 31, '2025-06-02 09:00:00'), (1, 32, '2025-06-02 09:00:00');
                INSERT INTO ogp (ogp_id, ogp_descr) VALUES (6, 'RESTAURACAO');
                INSERT INTO odonto_plano (plano_cod, plano_dthr, odonto_cod, psv_cod, ogp_cod, smk_tipo, smk_cod, dente_cod, plano_status)
                VALUES (1, '2025-06-02 09:00:00', 1, 1, 6, 'S', 'HEMO', 11, 'A'), (2, '2025-06-02 09:00:00', 1, 1, 6, 'S', 'HEMO', 31, 'A'), (3, '2025-06-02 09:00:00', 1, 1, 6, 'S', 'HEMO', 32, 'A');
                """);
        using var context = servicos.GetRequiredService<IDbContextFactory<SmartDbContext>>().CreateDbContext();

        var itens = await new OdontogramaRepository(context, servicos.GetRequiredService<DatabaseSmart>()).BuscarProcedimentosQuadroLateralAsync(1, 6, 1, true);

        // All three teeth of the one procedure must come back as a single item. STUFF(..., 1, 2,
        // '') removes the leading ", " before "Dente " is prefixed.
        Assert.Equal("Dente 11, 31, 32", Assert.Single(itens).NomeDente);
    }

    /// <summary>
    /// The schema smart (PrescricaoRepository.ValidacoesEGravacao.cs) is the same database.
    /// </summary>
    [Fact]
    public async Task Reescrita_EsquemaSmart_LeAsTabelasDoMesmoBanco()
    {
        using var servicos = Servicos();
        using var context = servicos.GetRequiredService<IDbContextFactory<SmartDbContext>>().CreateDbContext();
        // The row is inserted without a schema. The repository's query on smart.apat must
        // therefore find it in this same database.
        context.Database.ExecuteSqlRaw("INSERT INTO apat (pat_cod, pat_des, pat_alerta) VALUES ('DIPIRONA', 'DIPIRONA SODICA', 'ALERGIA')");

        var restricao = Assert.Single(await new PrescricaoRepository(context).ObterRestricoesPorPatAsync(new List<string> { "DIPIRONA" }));

        Assert.Equal(("DIPIRONA", "DIPIRONA SODICA", "ALERGIA"), (restricao.Medicamento, restricao.PrincipioAtivo, restricao.Alerta));
    }

    /// <summary>
    /// The database is made from SmartDbContext alone: every other context must find there each
    /// table it maps (ToTable) with each of its columns. SmartDbCaxContext is built from a
    /// ConexaoBanco, not registered; SmartDbCertificadoDigitalContext, which nothing uses, is left
    /// out because its model does not build on any provider (Agd's navigations to Psv are not
    /// configured there).
    /// </summary>
    [Fact]
    public void CadaContexto_AbreEConsultaAsTabelasDoSeuModelo()
    {
        using var servicos = Servicos();
        var info = servicos.GetRequiredService<InfoBancoService>();
        // Every DbContext in SmartDbContext's namespace is found by reflection and built through
        // its registered factory, so a new context is checked without editing this test.
        var contextos = typeof(SmartDbContext).Assembly.GetTypes()
            .Where(t => t.IsSubclassOf(typeof(DbContext)) && t.Namespace == typeof(SmartDbContext).Namespace
                        && t != typeof(SmartDbCaxContext) && t != typeof(SmartDbCertificadoDigitalContext))
            .Select(t => (DbContext)typeof(IDbContextFactory<>).MakeGenericType(t).GetMethod("CreateDbContext")!
                .Invoke(servicos.GetRequiredService(typeof(IDbContextFactory<>).MakeGenericType(t)), null)!)
            .Append(new SmartDbCaxContext(new ConexaoBanco { Tipobanco = "SQLITE", Banco = info._banco }))
            .ToList();

        var faltas = new List<string>();
        foreach (var context in contextos)
        {
            using (context)
            {
                var conexao = context.Database.GetDbConnection();
                conexao.Open();
                // Only the design-time model keeps configuration sources. Entities whose table
                // name comes by convention rather than ToTable are skipped.
                var mapeadas = context.GetService<IDesignTimeModel>().Model.GetEntityTypes()
                    .Where(e => e.GetTableName() != null && ((IConventionEntityType)e).GetTableNameConfigurationSource() == ConfigurationSource.Explicit);
                foreach (var entity in mapeadas)
                {
                    // Column names can differ per table, so they are read for this table and
                    // schema.
                    var tabela = StoreObjectIdentifier.Table(entity.GetTableName()!, entity.GetSchema());
                    var colunas = entity.GetProperties().Select(p => p.GetColumnName(tabela)).Where(c => c != null).Select(c => $"\"{c}\"");
                    using DbCommand comando = conexao.CreateCommand();
                    // LIMIT 0 returns no rows, but SQLite still prepares the statement. It
                    // therefore fails on any missing table or column; the names are quoted so they
                    // pass as written.
                    comando.CommandText = $"SELECT {string.Join(", ", colunas)} FROM \"{tabela.Name}\" LIMIT 0";
                    // Failures are collected, not thrown, so one run lists every missing table and
                    // column of every context.
                    try { comando.ExecuteNonQuery(); }
                    catch (Exception e) { faltas.Add($"{context.GetType().Name} {tabela.Name}: {e.Message}"); }
                }
            }
        }

        Assert.Empty(faltas);
    }
}
