using System.Data.Common;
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

namespace BackEnd.Tests;

/// <summary>
/// The database stand-in: the SQLite database made by stubs/BancoSqlite, with the services
/// registered as the programs register them under the database type SQLITE.
/// </summary>
public class BancoSqliteTests : IDisposable
{
    private readonly string _arquivo = Path.Combine(Path.GetTempPath(), $"banco-{Guid.NewGuid():N}.db");

    public void Dispose()
    {
        SqliteConnection.ClearAllPools();
        File.Delete(_arquivo);
    }

    private ServiceProvider Servicos()
    {
        var arquivo = BancoSqlite.Criar(_arquivo);
        var conexao = $"Data Source={arquivo}";

        var services = new ServiceCollection();
        services.AddSingleton(new InfoBancoService(conexao, "SQLITE", "", "", arquivo, "N"));
        services.AddScoped<DatabaseSmart>();
        services.AddScoped<DataBaseFuncaoAcesso>();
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

        Assert.Equal(1, await contador.ObterContador("TST"));
        Assert.Equal(2, await contador.ObterContador("TST"));
        Assert.Equal(1, await contador.ObterContador("TST", 1));
        Assert.Equal(2, context.Cnts.AsNoTracking().Single(c => c.CntTipo == "TST" && c.CntSerie == 0).CntNum);
    }

    [Fact]
    public void DataBaseFuncaoAcesso_LiberaOUsuarioDoGrupoComAcessoERecusaOQueNaoTem()
    {
        using var servicos = Servicos();
        using (var context = servicos.GetRequiredService<IDbContextFactory<SmartDbContext>>().CreateDbContext())
        {
            context.Usrs.Add(new Usr { UsrLogin = "OUTRO", UsrCod = 2, UsrNome = "OUTRO", UsrNivel = "1" });
            context.SaveChanges();
        }
        var acesso = servicos.GetRequiredService<DataBaseFuncaoAcesso>();

        Assert.True(acesso.ValidarFuncaoAcesso("ADMIN", "PEPSMART"));
        Assert.False(acesso.ValidarFuncaoAcesso("OUTRO", "PEPSMART"));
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
                var mapeadas = context.GetService<IDesignTimeModel>().Model.GetEntityTypes()
                    .Where(e => e.GetTableName() != null && ((IConventionEntityType)e).GetTableNameConfigurationSource() == ConfigurationSource.Explicit);
                foreach (var entity in mapeadas)
                {
                    var tabela = StoreObjectIdentifier.Table(entity.GetTableName()!, entity.GetSchema());
                    var colunas = entity.GetProperties().Select(p => p.GetColumnName(tabela)).Where(c => c != null).Select(c => $"\"{c}\"");
                    using DbCommand comando = conexao.CreateCommand();
                    comando.CommandText = $"SELECT {string.Join(", ", colunas)} FROM \"{tabela.Name}\" LIMIT 0";
                    try { comando.ExecuteNonQuery(); }
                    catch (Exception e) { faltas.Add($"{context.GetType().Name} {tabela.Name}: {e.Message}"); }
                }
            }
        }

        Assert.Empty(faltas);
    }
}
