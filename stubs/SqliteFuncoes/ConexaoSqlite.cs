// Stand-in for the database server (SQL Server or Oracle): a SQLite connection whose commands have
// their text rewritten, when it is set, from the constructs of those dialects that the given SQL
// uses into their plainest SQLite form (Reescrever). EF's commands and Dapper's alike are made by
// CreateCommand, so both pass through it.
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace Smart.Sqlite;

public class ConexaoSqlite : SqliteConnection
{
    public ConexaoSqlite(string connectionString) : base(connectionString)
    {
    }

    public override SqliteCommand CreateCommand()
        => new ComandoSqlite { Connection = this, CommandTimeout = DefaultTimeout, Transaction = Transaction };

    private static readonly Regex Top = new(@"\bSELECT\s+TOP\s+(\d+)\s+", RegexOptions.IgnoreCase);
    private static readonly Regex FetchFirst = new(@"\bFETCH\s+FIRST\s+(\d+)\s+ROWS\s+ONLY\b", RegexOptions.IgnoreCase);
    private static readonly Regex Rownum = new(@"\s+AND\s+ROWNUM\s*=\s*(\d+)\b", RegexOptions.IgnoreCase);
    private static readonly Regex IsNull = new(@"\bISNULL\s*\(", RegexOptions.IgnoreCase);
    private static readonly Regex Sysdate = new(@"\bSYSDATE\b", RegexOptions.IgnoreCase);
    private static readonly Regex ConvertIntStr = new(@"\bCONVERT\s*\(\s*INT\s*,\s*STR\s*\(([^()]*)\)\s*\)", RegexOptions.IgnoreCase);
    private static readonly Regex CastDate = new(@"\bCAST\s*\(([^()]*?)\s+AS\s+DATE\s*\)", RegexOptions.IgnoreCase);
    private static readonly Regex StuffXmlPath = new(
        @"\bSTUFF\s*\(\s*\(\s*SELECT\s+(DISTINCT\s+)?(.+?)\s+FROM\s+(.+?)\s+FOR\s+XML\s+PATH\s*\(\s*''\s*\)(?:\s*,\s*TYPE\s*\)\s*\.value\s*\(\s*'\.'\s*,\s*'NVARCHAR\(MAX\)'\s*\)|\s*\))\s*,\s*1\s*,\s*(\d+)\s*,\s*''\s*\)",
        RegexOptions.IgnoreCase | RegexOptions.Singleline);
    private static readonly Regex EsquemaSmart = new(@"\bsmart\.(?=\w)");

    /// <summary>
    /// TOP n, FETCH FIRST n ROWS ONLY and "AND ROWNUM = n" become LIMIT n (TOP's at the end of the
    /// statement, ROWNUM's at the end of the condition it closes); ISNULL becomes IFNULL, SYSDATE
    /// GETDATE(), convert(int, str(x)) CAST(x AS INTEGER) and CAST(x AS DATE) date(x);
    /// STUFF((SELECT e FROM ... FOR XML PATH('')), 1, n, '') joins the values of e (its + as ||)
    /// with group_concat and drops the first n characters; the schema smart is the same database
    /// (main).
    /// </summary>
    public static string Reescrever(string sql)
    {
        var top = Top.Match(sql);
        if (top.Success)
            sql = Top.Replace(sql, "SELECT ", 1).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[1].Value;
        sql = FetchFirst.Replace(sql, "LIMIT $1");
        sql = Rownum.Replace(sql, " LIMIT $1");
        sql = IsNull.Replace(sql, "IFNULL(");
        sql = Sysdate.Replace(sql, "GETDATE()");
        sql = ConvertIntStr.Replace(sql, "CAST($1 AS INTEGER)");
        sql = CastDate.Replace(sql, "date($1)");
        sql = StuffXmlPath.Replace(sql, m =>
            $"substr((SELECT group_concat(valor, '') FROM (SELECT {m.Groups[1].Value}{m.Groups[2].Value.Replace("+", "||")} AS valor FROM {m.Groups[3].Value})), {int.Parse(m.Groups[4].Value) + 1})");
        return EsquemaSmart.Replace(sql, "main.");
    }
}

public class ComandoSqlite : SqliteCommand
{
    public override string CommandText
    {
        get => base.CommandText;
        set => base.CommandText = value == null ? null : ConexaoSqlite.Reescrever(value);
    }
}
