// Stand-in for the database server's schema and data (SQL Server or Oracle, not at hand): makes a
// SQLite database file from SmartDbContext's model, which maps every table, through the SQLITE
// options the programs use, adds objetos.sql beside it (the objects outside the model that the given
// SQL reads) and loads seed.sql: the rows the programs need to start and that no job of theirs
// creates.
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Smart.Infrastructure;
using Smart.Infrastructure.Extensao;
using Smart.Infrastructure.Persistence.Context;
using Smart.Sqlite;

namespace Smart.BancoSqlite;

public static class BancoSqlite
{
    /// <summary>
    /// Makes the database anew in the file and returns the file's full path.
    /// </summary>
    public static string Criar(string arquivo)
    {
        arquivo = Path.GetFullPath(arquivo);
        var conexao = $"Data Source={arquivo}";

        var services = new ServiceCollection();
        services.AddSingleton(new InfoBancoService(conexao, "SQLITE", "", "", arquivo, "N"));
        services.SetarContextoEmDbContextsDomain("SQLITE", conexao);
        using var provider = services.BuildServiceProvider();

        using (var context = provider.GetRequiredService<IDbContextFactory<SmartDbContext>>().CreateDbContext())
        {
            context.Database.EnsureDeleted();
            context.Database.EnsureCreated();
        }

        using var banco = SqliteFuncoes.NovaConexao(conexao);
        banco.Open();
        using var comando = banco.CreateCommand();
        foreach (var script in new[] { "objetos.sql", "seed.sql" })
        {
            comando.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, script));
            comando.ExecuteNonQuery();
        }

        return arquivo;
    }
}
