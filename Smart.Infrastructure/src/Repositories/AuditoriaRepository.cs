/*
 * Turns the last SQL statement captured by QueryInterceptor into an AUD audit row with a readable
 * summary of what changed. The interceptor's capture list is static state shared with this class.
 * IniciaQuery empties it before the audited work, and RealizaAuditoria reads it afterwards, so the
 * two must be called in that order around the writes. FormatarQuery picks an INSERT, UPDATE or
 * DELETE formatter by the statement's first word. Each formatter pulls the table, columns, values
 * or condition out with a regex and writes one line per item.
 */
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using System.Linq;
using System.Threading.Tasks;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using System.Data;
using Smart.Application.ServiceUtil;
using Smart.Application.Interfaces;
using Smart.Application.Constantes;
using Microsoft.Data.SqlClient;
using System.Net.Sockets;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class AuditoriaRepository : IAuditoriaRepository
    {
        private readonly FusoHorario _fusoHorario;
        private readonly ContadorTabela _contadorTabela;
        private readonly IRequestContext _requestContext;
        private readonly SmartDbContext _context;
        private readonly IUnitOfWork _unitOfWork;

        public AuditoriaRepository(SmartDbContext context, IUnitOfWork unitOfWork, FusoHorario fusoHorario, ContadorTabela contadorTabela,
            IRequestContext requestContext)
        {
            _context = context;
            _unitOfWork = unitOfWork;
            _fusoHorario = fusoHorario;
            _contadorTabela = contadorTabela;
            _requestContext = requestContext;

        }
        /// <summary>
        /// Only clears the shared capture list and always returns true. A query captured before
        /// this call could otherwise become the "last" query audited later.
        /// </summary>
        public async Task<bool> IniciaQuery()
        {
            QueryInterceptor.ClearCapturedQueries();
            return true;
        }
        /// <summary>
        /// When nothing was captured, no row is written and the method still returns true. When
        /// several statements were captured, only the last one is audited.
        /// </summary>
        public async Task<bool> RealizaAuditoria()
        {
            var capturedQueries = QueryInterceptor.GetCapturedQueries();

            if (capturedQueries.Count > 0)
            {
                // The statement's type comes from the interceptor, while the readable summary
                // comes from FormatarQuery below. A statement that is not INSERT, UPDATE or DELETE
                // is still stored, with an empty AudDados.
                string ultimaQuery = capturedQueries.LastOrDefault(); // Obtém apenas a última query registrada
                string tipo = QueryInterceptor.IdentificarTipoQuery(ultimaQuery);

                // Obtém o próximo número da AUD diretamente do banco
                var nAudNum = DateTime.Today.Year - 1900;
                // The series is the current year minus 1900, so a year 2000 or later gives a value
                // of 100 or more. The sequence number is drawn from the "AUD" counter for that
                // series.
                int numeroSequencial = await _contadorTabela.ObterContador("AUD", nAudNum);

                string resultado = FormatarQuery(ultimaQuery); // susbtituição dos valores da tabela

                // AudSqlsyntax keeps the raw statement and AudDados keeps its formatted summary.
                // The user comes from the request claims, while machine and OS user come from the
                // process running the server.
                Aud aud = new()
                {
                    AudSerie = nAudNum,
                    AudNum = numeroSequencial,
                    AudPadNum = 999,
                    AudUsrLogin = _requestContext.ClaimSmart.Usuario,
                    AudDthr = await _fusoHorario.ObterHoraUnidade(),
                    AudTipo = tipo,
                    AudSqlsyntax = ultimaQuery,
                    AudDados = resultado,
                    AudModulo = Informacoes.Modulo,
                    AudVersao = Informacoes.Versao,
                    AudMaquina = Environment.MachineName.ToString(),
                    AudUserSo = Environment.UserName
                };

                await _context.Auds.AddAsync(aud);
                // The row is added and committed here, so each call that finds a query writes and
                // saves one audit row at once.
                await _unitOfWork.CommitAsync();
            }
            return true;
        }



        /// <summary>
        /// Leading and trailing whitespace is trimmed and the keyword is matched without regard to
        /// case. Null input and any other kind of statement return an empty string.
        /// </summary>
        public string FormatarQuery(string sql)
        {
            if (sql != null)
            {
                sql = sql.Trim(); // Remove espaços extras antes de processar

                if (sql.StartsWith("INSERT", StringComparison.OrdinalIgnoreCase))
                {
                    return FormatarInsert(sql);
                }
                else if (sql.StartsWith("UPDATE", StringComparison.OrdinalIgnoreCase))
                {
                    return FormatarUpdate(sql);
                }
                else if (sql.StartsWith("DELETE", StringComparison.OrdinalIgnoreCase))
                {
                    return FormatarDelete(sql);
                }
            }
            return "";
        }

        /// <summary>
        /// Formata queries de INSERT para uma descrição amigável.
        /// </summary>
        private string FormatarInsert(string sql)
        {
            // Group 1 is the table name with optional brackets, group 2 the column list and group
            // 3 the VALUES list. A statement that does not fit this shape returns an error text
            // instead of throwing.
            var regexTabela = new Regex(@"INSERT INTO\s+\[?(\w+)\]?\s*\(([^)]+)\)\s*VALUES\s*\(([^)]+)\)", RegexOptions.IgnoreCase);
            var matchTabela = regexTabela.Match(sql);

            if (!matchTabela.Success)
                return "Erro ao processar INSERT.";

            // Captura os valores extraídos da query
            string tabela = matchTabela.Groups[1].Value;
            // Columns lose spaces and brackets, and values lose spaces and single quotes. For
            // example, "([A], [B]) VALUES ('x', 5)" gives columns A, B and values x, 5.
            List<string> colunas = matchTabela.Groups[2].Value.Split(',').Select(c => c.Trim(' ', '[', ']')).ToList(); // Captura as colunas e remove espaços extras
            List<string> valores = matchTabela.Groups[3].Value.Split(',').Select(v => v.Trim().Trim('\'')).ToList(); // Captura os valores e remove aspas extras

            // Monta os dados da auditoria no formato esperado
            StringBuilder resultado = new();

            resultado.AppendLine($"📌 Inclusão na tabela: {tabela}");
            // Columns and values are paired by position. A column with no value at its index is
            // skipped, and extra values are ignored.
            for (int i = 0; i < colunas.Count; i++)
            {
                if (i < valores.Count)
                {
                    resultado.AppendLine($"{colunas[i]} = {FormatarValor(valores[i])}");
                }
            }


            return resultado.ToString();
        }

        /// <summary>
        /// Formata queries de UPDATE para uma descrição amigável.
        /// </summary>
        private string FormatarUpdate(string sql)
        {
            // The SET group is lazy, so it stops at the first WHERE and everything after it is the
            // condition. A statement without WHERE fails to match and returns the error text.
            var regexTabela = new Regex(@"UPDATE\s+\[?(\w+)\]?\s*SET\s*(.+?)\s*WHERE\s*(.+)", RegexOptions.IgnoreCase);
            var matchTabela = regexTabela.Match(sql);

            if (!matchTabela.Success)
                return "Erro ao processar UPDATE.";

            string tabela = matchTabela.Groups[1].Value;
            string valores = matchTabela.Groups[2].Value;
            string condicao = matchTabela.Groups[3].Value;

            StringBuilder resultado = new();
            resultado.AppendLine($"📌 Atualização na tabela: {tabela}");

            // Each comma-separated assignment, such as "COL = @p0", is written on its own line as
            // it appears in the statement.
            foreach (var item in valores.Split(','))
            {
                resultado.AppendLine(item.Trim());
            }

            resultado.AppendLine($"📍 Condição: {condicao}");

            return resultado.ToString();
        }

        /// <summary>
        /// Formata queries de DELETE para uma descrição amigável.
        /// </summary>
        private string FormatarDelete(string sql)
        {
            // DELETE is only recognised with a WHERE clause. A statement without one returns the
            // error text.
            var regexTabela = new Regex(@"DELETE FROM\s+\[?(\w+)\]?\s*WHERE\s*(.+)", RegexOptions.IgnoreCase);
            var matchTabela = regexTabela.Match(sql);

            if (!matchTabela.Success)
                return "Erro ao processar DELETE.";

            string tabela = matchTabela.Groups[1].Value;
            string condicao = matchTabela.Groups[2].Value;

            StringBuilder resultado = new();
            resultado.AppendLine($"📌 Remoção na tabela: {tabela}");
            resultado.AppendLine($"📍 Condição: {condicao}");

            return resultado.ToString();
        }

        /// <summary>
        /// Empty or whitespace values print as NULL. An inserted '' becomes empty once its quotes
        /// are trimmed, so it shows as NULL.
        /// </summary>
        private string FormatarValor(string valor)
        {
            return !string.IsNullOrWhiteSpace(valor) ? valor : "NULL";
        }


    }
}
