/*
 * Writes one audit row for the most recent SQL statement that QueryInterceptor captured.
 * IniciaQuery clears the captured list, and RealizaAuditoria later reads that list, so callers run
 * the two around the database work they want audited. RealizaAuditoria takes the next "AUD" number
 * for the current year series from ContadorTabela and stamps the time through FusoHorario. It then
 * stores the raw SQL together with a readable summary from FormatarQuery in the audit context. The
 * summary is built with regular expressions for INSERT, UPDATE and DELETE, and any other statement
 * gives an empty summary.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Smart.Api.Constante;
using Smart.Business.Extensao;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Text;
using System.Text.RegularExpressions;

namespace Smart.Business.Service
{
    public class Auditoria
    {
        /// <summary>
        /// Supplies the login stored in AudUsrLogin; RealizaAuditoria reads Usuario from it without
        /// a null check, so it must be assigned before an audit is written.
        /// </summary>
        public ClaimsSmart _claimsSmart;
        private FusoHorario _fusoHorario;
        /// <summary>
        /// Shares the service context passed to the constructor; each counter request opens and
        /// commits its own transaction on that context.
        /// </summary>
        protected ContadorTabela _contadorTabela;
        private readonly IMemoryCache _memoryCache;
        private readonly SmartDbServiceContext _smartDbServiceContext;
        private readonly SmartDbAudContext _smartDbAudContext;
        public Auditoria(SmartDbAudContext smartDbAudContext, SmartDbServiceContext smartDbServiceContext, IMemoryCache memoryCache)
        {
            _smartDbAudContext = smartDbAudContext;
            _smartDbServiceContext = smartDbServiceContext;
            _memoryCache = memoryCache;
            _contadorTabela = new ContadorTabela(_smartDbServiceContext);
            _fusoHorario = new FusoHorario(_smartDbServiceContext, _memoryCache);
        }
        /// <summary>
        /// Empties the interceptor's captured list so the next RealizaAuditoria sees only
        /// statements run after this call; always returns true.
        /// </summary>
        public bool IniciaQuery()
        {
            QueryInterceptor.ClearCapturedQueries();
            return true;
        }
        /// <summary>
        /// With nothing captured, no row is written and true is still returned. Otherwise only the
        /// last captured statement is audited, and any earlier ones in the same window are ignored.
        /// </summary>
        public bool RealizaAuditoria()
        {
            List<string> capturedQueries = QueryInterceptor.GetCapturedQueries();
            if (capturedQueries.Count > 0)
            {
                string ultimaQuery = capturedQueries.LastOrDefault();
                string tipoQuery = QueryInterceptor.IdentificarTipoQuery(ultimaQuery);
                // A new FusoHorario is built here and SetUtc is never run on it, so
                // ObterHoraUnidade applies its default offset of -3 hours to the current UTC time.
                _fusoHorario = new FusoHorario(_smartDbServiceContext, _memoryCache);
                // The series is the year minus 1900, so 2025 gives 125; it keys the counter and is
                // stored as AudSerie.
                var serie = DateTime.Today.Year - 1900;
                // The number is drawn and committed in its own transaction before the audit row is
                // saved, so it stays consumed even if SaveChanges below fails.
                var audContador = _contadorTabela.ObterContador("AUD", serie);
                var query = FormatarQuery(ultimaQuery);
                var aud = new Smart.Database.Models.Aud()
                {
                    AudSerie = serie,
                    AudNum = audContador,
                    AudPadNum = 999,
                    AudUsrLogin = _claimsSmart.Usuario,
                    AudDthr = _fusoHorario.ObterHoraUnidade(),
                    AudTipo = tipoQuery,
                    AudSqlsyntax = ultimaQuery,
                    AudDados = query,
                    AudModulo = "PEPSMART",
                    AudVersao = Informacoes.Versao,
                    AudMaquina = System.Environment.MachineName,
                    AudUserSo = System.Environment.UserName,
                };
                _smartDbAudContext.Auds.Add(aud);
                // Only the audit context is saved here; changes pending on the service context are
                // left untouched.
                _smartDbAudContext.SaveChanges();
            }

            return true;
        }

        /// <summary>
        /// Null input gives an empty string. Surrounding whitespace is trimmed before the
        /// case-insensitive keyword test, so "  update T set a = 1 where id = 2" is sent to
        /// FormatarUpdate, while a SELECT returns "".
        /// </summary>
        public string FormatarQuery(string sql)
        {
            if (sql is not null)
            {
                sql = sql.Trim();

                if (sql.StartsWith("INSERT", StringComparison.OrdinalIgnoreCase))
                    return FormatarInsert(sql);
                else if (sql.StartsWith("UPDATE", StringComparison.OrdinalIgnoreCase))
                    return FormatarUpdate(sql);
                else if (sql.StartsWith("DELETE", StringComparison.OrdinalIgnoreCase))
                    return FormatarDelete(sql);
            }
            return "";
        }

        /// <summary>
        /// The pattern takes the table name with optional brackets, a parenthesised column list and
        /// a parenthesised value list. Columns and values are split on commas and paired by
        /// position.
        /// </summary>
        private string FormatarInsert(string sql)
        {
            // 🔹 Regex mais robusto para capturar nome da tabela e seus valores
            Regex regex = new Regex(@"INSERT INTO\s+\[?(\w+)\]?\s*\(([^)]+)\)\s*VALUES\s*\(([^)]+)\)", RegexOptions.IgnoreCase);
            Match match = regex.Match(sql);

            // A statement that does not match yields fixed error text instead of an exception, and
            // that text is what ends up in AudDados.
            if (!match.Success)
                return "Erro ao processar INSERT.";

            string tabela = match.Groups[1].Value; 
            // Strips spaces and square brackets from both ends of each column name, so " [Nome]"
            // becomes "Nome".
            List<string> colunas = match.Groups[2].Value.Split(',').Select(c => c.Trim(' ', '[', ']')).ToList(); // Remove espaços e colchetes
            // Single quotes are trimmed after spaces, so " 'Ana'" becomes "Ana", and '' becomes
            // empty and is later shown as NULL.
            List<string> valores = match.Groups[3].Value.Split(',').Select(v => v.Trim().Trim('\'')).ToList(); // Remove espaços e aspas

            StringBuilder resultado = new StringBuilder();
            resultado.AppendLine($"📌 Inclusão na tabela: {tabela}");

            for (int i = 0; i < colunas.Count; i++)
            {
                // Columns without a matching value are dropped and surplus values are ignored. For
                // example, "INSERT INTO [Pac] ([Nome],[Id]) VALUES ('Ana', 5)" gives the lines
                // "Nome = Ana" and "Id = 5".
                if (i < valores.Count)
                    resultado.AppendLine($"{colunas[i]} = {FormatarValor(valores[i])}");
            }

            return resultado.ToString();
        }

        /// <summary>
        /// The lazy SET group stops at the first WHERE, and an UPDATE without WHERE does not match
        /// at all. For example, "UPDATE T SET a = 1, b = 2 WHERE id = 3" gives the lines "a = 1",
        /// "b = 2" and "Condição: id = 3".
        /// </summary>
        private string FormatarUpdate(string sql)
        {
            // 🔹 Captura o nome da tabela e as SETs corretamente
            Regex regex = new Regex(@"UPDATE\s+\[?(\w+)\]?\s*SET\s*(.+?)\s*WHERE\s*(.+)", RegexOptions.IgnoreCase);
            Match match = regex.Match(sql);

            if (!match.Success)
                return "Erro ao processar UPDATE.";

            string tabela = match.Groups[1].Value;
            string atribuicoes = match.Groups[2].Value;
            string condicao = match.Groups[3].Value;

            StringBuilder resultado = new StringBuilder();
            resultado.AppendLine($"📌 Atualização na tabela: {tabela}");

            // Each comma-separated assignment is written on its own trimmed line exactly as it
            // appears in the SQL.
            foreach (string atributo in atribuicoes.Split(','))
            {
                resultado.AppendLine(atributo.Trim());
            }

            resultado.AppendLine($"📍 Condição: {condicao}");

            return resultado.ToString();
        }

        /// <summary>
        /// Only "DELETE FROM" followed by a WHERE clause matches; the condition is everything after
        /// WHERE, kept as written.
        /// </summary>
        private string FormatarDelete(string sql)
        {
            // 🔹 Regex mais robusto para capturar nome da tabela no DELETE
            Regex regex = new Regex(@"DELETE FROM\s+\[?(\w+)\]?\s*WHERE\s*(.+)", RegexOptions.IgnoreCase);
            Match match = regex.Match(sql);

            if (!match.Success)
                return "Erro ao processar DELETE.";

            string tabela = match.Groups[1].Value;
            string condicao = match.Groups[2].Value;

            StringBuilder resultado = new StringBuilder();
            resultado.AppendLine($"📌 Remoção na tabela: {tabela}");
            resultado.AppendLine($"📍 Condição: {condicao}");

            return resultado.ToString();
        }

        /// <summary>
        /// Blank or whitespace-only values become the text NULL, and any other value is returned
        /// unchanged.
        /// </summary>
        private string FormatarValor(string valor)
        {
            return string.IsNullOrWhiteSpace(valor) ? "NULL" : valor;
        }
    }
}
