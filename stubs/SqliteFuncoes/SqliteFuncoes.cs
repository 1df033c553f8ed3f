// Stand-in for the database server (SQL Server or Oracle) that the given SQL was written for: adds
// to each SQLite connection, when it opens, what that SQL calls and SQLite lacks (the functions
// NVL, TO_DATE, TO_CHAR, TRUNC, GETDATE, TRANSLATE, git_grupo_estrito, the DUAL table and the
// collation Latin1_General_CI_AS), and rewrites the text of each command into SQLite's dialect
// before it runs (ConexaoSqlite). EF contexts get it as a connection interceptor that hands them a
// ConexaoSqlite in place of the connection they create (so it holds too for Dapper on a context's
// connection); connections made by hand come from NovaConexao.
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Reflection;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;

namespace Smart.Sqlite;

public class SqliteFuncoes : DbConnectionInterceptor
{
    // Dates are written as EF Core's SQLite provider writes DateTime, so they compare with its columns.
    private const string FormatoData = "yyyy-MM-dd HH:mm:ss.FFFFFFF";

    /// <summary>
    /// EF's connection is replaced by a ConexaoSqlite with the same settings, which gets the set-up
    /// that EF's SQLite provider gives the connections it makes (its decimal functions and collation).
    /// </summary>
    public override DbConnection ConnectionCreated(ConnectionCreatedEventData eventData, DbConnection result)
    {
        var conexao = NovaConexao(result.ConnectionString);
        var relacional = eventData.Context!.GetService<IRelationalConnection>();
        relacional.GetType().GetMethod("InitializeDbConnection", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(relacional, new object[] { conexao });
        return conexao;
    }

    /// <summary>
    /// A connection not yet open that gets the functions each time it opens and rewrites its commands.
    /// </summary>
    public static SqliteConnection NovaConexao(string connectionString) => Preparar(new ConexaoSqlite(connectionString));

    private static SqliteConnection Preparar(SqliteConnection conexao)
    {
        conexao.StateChange += (_, e) =>
        {
            if (e.CurrentState == ConnectionState.Open)
                Registrar(conexao);
        };
        return conexao;
    }

    private static void Registrar(SqliteConnection conexao)
    {
        conexao.CreateCollation("Latin1_General_CI_AS", (a, b) => string.Compare(a, b, CultureInfo.InvariantCulture, CompareOptions.IgnoreCase));

        conexao.CreateFunction("NVL", (object valor, object substituto) => valor ?? substituto, isDeterministic: true);
        conexao.CreateFunction("GETDATE", () => DateTime.Now.ToString(FormatoData, CultureInfo.InvariantCulture));
        conexao.CreateFunction("TO_DATE", (string texto, string formato) => texto == null ? null : LerData(texto, formato).ToString(FormatoData, CultureInfo.InvariantCulture), isDeterministic: true);
        conexao.CreateFunction("TO_CHAR", (object valor) => Convert.ToString(valor, CultureInfo.InvariantCulture), isDeterministic: true);
        conexao.CreateFunction("TO_CHAR", (string data, string formato) => data == null ? null : LerData(data, null).ToString(FormatoNet(formato), CultureInfo.InvariantCulture), isDeterministic: true);
        conexao.CreateFunction("TRUNC", (object valor) => valor switch
        {
            null => null,
            long inteiro => (object)inteiro,
            double real => Math.Truncate(real),
            _ => LerData(Convert.ToString(valor, CultureInfo.InvariantCulture), null).Date.ToString(FormatoData, CultureInfo.InvariantCulture)
        }, isDeterministic: true);
        conexao.CreateFunction("TRANSLATE", (string texto, string de, string para) => texto == null ? null : Traduzir(texto, de, para), isDeterministic: true);
        // 'S' when the group is one of the list's items separated by dots ('1.2'), otherwise 'N'.
        conexao.CreateFunction("git_grupo_estrito", (string lista, string grupo) => grupo != null && lista.Split('.').Contains(grupo.Trim()) ? "S" : "N", isDeterministic: true);

        using var comando = conexao.CreateCommand();
        comando.CommandText = "CREATE TEMP VIEW IF NOT EXISTS DUAL AS SELECT 'X' AS DUMMY";
        comando.ExecuteNonQuery();
    }

    /// <summary>
    /// Reads a date in an Oracle format (DD/MM/YYYY HH24:MI:SS...); without a format, as SQLite stores it.
    /// </summary>
    private static DateTime LerData(string texto, string formatoOracle)
    {
        if (formatoOracle != null && DateTime.TryParseExact(texto.Trim(), FormatoNet(formatoOracle), CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out var data))
            return data;
        return DateTime.Parse(texto, CultureInfo.InvariantCulture);
    }

    private static string FormatoNet(string formatoOracle) => formatoOracle.ToUpperInvariant()
        .Replace("YYYY", "yyyy").Replace("YY", "yy").Replace("DD", "dd").Replace("HH24", "HH")
        .Replace("MI", "mm").Replace("SS", "ss").Replace("MON", "MMM");

    /// <summary>
    /// Oracle's TRANSLATE: each character of 'de' becomes the one at the same place in 'para', or is
    /// dropped when 'para' is shorter.
    /// </summary>
    private static string Traduzir(string texto, string de, string para)
    {
        var resultado = new System.Text.StringBuilder(texto.Length);
        foreach (var c in texto)
        {
            int i = de.IndexOf(c);
            if (i < 0) resultado.Append(c);
            else if (i < para.Length) resultado.Append(para[i]);
        }
        return resultado.ToString();
    }
}
