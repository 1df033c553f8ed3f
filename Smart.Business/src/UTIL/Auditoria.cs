/*
 * Turns the last SQL statement captured by QueryInterceptor into a row of the audit table.
 * IniciaQuery empties the capture before a unit of work, and RealizaAuditoria reads it afterwards,
 * so both must bracket the same work in the same flow. The unit and claims come from per-flow
 * AsyncLocal slots filled by SetUnidade. The audit number comes from ContadorTabela and the
 * timestamp from FusoHorario, which keep their own state and must be set up as well. FormatarQuery
 * turns INSERT, UPDATE and DELETE text into a readable summary that is stored beside the raw SQL.
 */
using System.Text.RegularExpressions;
using System.Text;
using System.Threading;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Models;


namespace Smart.Business.UTIL;

/// <summary>
/// Static audit helper: it holds one unit and one set of claims per asynchronous flow, so the last
/// SetUnidade call in that flow decides which database and user its later audits use.
/// </summary>
public static class Auditoria
{
    /// <summary>
    /// AsyncLocal keeps each value per asynchronous flow: a value set in one request's call chain
    /// reaches the awaits started from it, but other concurrent requests never see it.
    /// </summary>
    private static readonly AsyncLocal<Unidade?> _unidade = new AsyncLocal<Unidade?>();
    private static readonly AsyncLocal<ClaimsSmart?> _claimsSmart = new AsyncLocal<ClaimsSmart?>();

    public static void SetUnidade(Unidade unidade, ClaimsSmart claim)
    {
        _unidade.Value = unidade;
        _claimsSmart.Value = claim;
    }

    public static bool IniciaQuery()
    {
        QueryInterceptor.ClearCapturedQueries();
        return true;
    }

    /// <summary>
    /// Only the last captured statement is audited, and earlier ones since IniciaQuery are ignored.
    /// With nothing captured no row is written, and the method returns true in both cases.
    /// SetUnidade must have run in this flow, because the claims are dereferenced for the login.
    /// </summary>
    public static bool RealizaAuditoria()
    {
        var query = QueryInterceptor.GetCapturedQueries();

        if (query.Count > 0)
        {
            string sql = query.LastOrDefault(); // query completa gerada pelo EF
            string tipoQuery = QueryInterceptor.IdentificarTipoQuery(sql);
            var contexto = new SmartDbAudContext(_unidade.Value);

            // The series is the current year minus 1900, and the counter is kept per type and
            // series, so AUD numbers start again at 1 the first time a new year's series is used.
            int serie = DateTime.Today.Year - 1900;
            int numero;

            numero = ContadorTabela.ObterContador("AUD", serie);

            var queryFormatada = FormatarQuery(sql);

            var aud = new Aud
            {
                AudSerie = serie,
                AudNum = numero,
                AudPadNum = 999,
                AudUsrLogin = _claimsSmart.Value.Usuario,
                AudDthr = FusoHorario.ObterHoraUnidade(),
                AudTipo = tipoQuery,
                AudSqlsyntax = sql,
                AudDados = queryFormatada,
                AudModulo = "PEPSMART",
                AudVersao = Smart.Api.Constante.Informacoes.Versao,
                AudMaquina = Environment.MachineName,
                AudUserSo = Environment.UserName
            };

            contexto.Auds.Add(aud);
            contexto.SaveChanges();
        }

        return true;
    }

    /// <summary>
    /// Trims the text and then picks a formatter by the leading keyword, ignoring case. Null, or
    /// any other statement such as a SELECT, gives an empty string.
    /// </summary>
    public static string FormatarQuery(string sql)
    {
        if (sql != null)
        {
            sql = sql.Trim();

            if (sql.StartsWith("INSERT", StringComparison.OrdinalIgnoreCase))
                return FormatarInsert(sql);

            if (sql.StartsWith("UPDATE", StringComparison.OrdinalIgnoreCase))
                return FormatarUpdate(sql);

            if (sql.StartsWith("DELETE", StringComparison.OrdinalIgnoreCase))
                return FormatarDelete(sql);
        }


        return "";
    }

    private static string FormatarInsert(string sql)
    {
        var insertPattern = new Regex(@"INSERT INTO\s+\[?(\w+)\]?\s*\(([^)]+)\)\s*VALUES\s*\(([^)]+)\)", RegexOptions.IgnoreCase);
        var match = insertPattern.Match(sql);

        if (!match.Success)
            return "Erro ao processar INSERT.";

        var table = match.Groups[1].Value;
        // Columns lose spaces and brackets, and values lose outer whitespace and then single
        // quotes. The two lists are paired by position: columns [a], [b] with VALUES ('A', '')
        // print a = A and b = NULL. Columns past the last value are left out.
        var columns = match.Groups[2].Value.Split(',').Select(c => c.Trim(' ', '[', ']')).ToList();
        var values = match.Groups[3].Value.Split(',').Select(v => v.Trim().Trim('\'')).ToList();

        StringBuilder formattedInsert = new StringBuilder();
        formattedInsert.AppendLine($"📌 Inclusão na tabela: {table}");

        for (int i = 0; i < columns.Count; i++)
        {
            if (i < values.Count)
            {
                string coluna = columns[i];
                string valor = FormatarValor(values[i]);

                formattedInsert.AppendLine($"{coluna} = {valor}");
            }
        }

        return formattedInsert.ToString();
    }

    private static string FormatarUpdate(string sql)
    {
        // The lazy SET group stops at the first WHERE, and the rest becomes the condition. A
        // statement without WHERE fails the match and yields the error text.
        var updatePattern = new Regex(@"UPDATE\s+\[?(\w+)\]?\s*SET\s*(.+?)\s*WHERE\s*(.+)", RegexOptions.IgnoreCase);
        var match = updatePattern.Match(sql);

        if (!match.Success)
            return "Erro ao processar UPDATE.";

        var table = match.Groups[1].Value;
        var setClause = match.Groups[2].Value;
        var whereClause = match.Groups[3].Value;

        StringBuilder formattedUpdate = new StringBuilder();
        formattedUpdate.AppendLine($"📌 Atualização na tabela: {table}");

        foreach (var line in setClause.Split(','))
        {
            formattedUpdate.AppendLine(line.Trim());
        }

        formattedUpdate.AppendLine($"📍 Condição: {whereClause}");

        return formattedUpdate.ToString();
    }

    private static string FormatarDelete(string sql)
    {
        var deletePattern = new Regex(@"DELETE FROM\s+\[?(\w+)\]?\s*WHERE\s*(.+)", RegexOptions.IgnoreCase);
        var match = deletePattern.Match(sql);

        if (!match.Success)
            return "Erro ao processar DELETE.";

        var table = match.Groups[1].Value;
        var whereClause = match.Groups[2].Value;

        StringBuilder formattedDelete = new StringBuilder();
        formattedDelete.AppendLine($"📌 Remoção na tabela: {table}");
        formattedDelete.AppendLine($"📍 Condição: {whereClause}");

        return formattedDelete.ToString();
    }

    private static string FormatarValor(string valor)
    {
        return string.IsNullOrWhiteSpace(valor) ? "NULL" : valor;
    }

}
