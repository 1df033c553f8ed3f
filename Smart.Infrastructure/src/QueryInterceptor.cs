/*
 * Records the SQL of each command EF Core is about to run, sync or async, as readable text in one
 * static queue shared by every instance and kept to the last five entries. CaptureQuery strips
 * session SET statements, cuts INSERT, UPDATE and DELETE batches at their first SELECT and writes
 * parameter values into the text. GetCapturedQueries and ClearCapturedQueries read and reset the
 * queue, and IdentificarTipoQuery gives a one-letter code for a statement's kind.
 */
using Microsoft.EntityFrameworkCore.Diagnostics;
using System.Collections.Concurrent;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Transactions;



namespace Smart.Infrastructure.Persistence
{
    public class QueryInterceptor : DbCommandInterceptor
    {
       
        private const int MaxQueries = 5;

        /// <summary>
        /// Static, so queries from all contexts and threads land in one FIFO and are read oldest
        /// first.
        /// </summary>
        private static readonly ConcurrentQueue<string> _queries = new ConcurrentQueue<string>();

        private void CaptureQuery(DbCommand command)
        {
           string captureQuery = command.CommandText.Trim();

            // Remove 'SET NOCOUNT ON;' e 'SET IMPLICIT_TRANSACTIONS OFF;' da string
            captureQuery = Regex.Replace(captureQuery, @"SET NOCOUNT ON;\s*", "", RegexOptions.IgnoreCase);
            // These removals run before the StartsWith checks below, because a batch that begins
            // with these SET lines would otherwise not start with INSERT, UPDATE or DELETE.
            captureQuery = Regex.Replace(captureQuery, @"SET IMPLICIT_TRANSACTIONS OFF;\s*", "", RegexOptions.IgnoreCase);

            // Remove tudo após 'SELECT' na cláusula 'INSERT INTO'
            if (captureQuery.StartsWith("INSERT", StringComparison.OrdinalIgnoreCase))
            {
                int selectIndex = captureQuery.IndexOf("SELECT", StringComparison.OrdinalIgnoreCase);
                // A positive index means SELECT was found: "INSERT INTO T (A) VALUES (@p0); SELECT
                // Id FROM T ..." keeps only the trimmed part before SELECT, and text with no
                // SELECT is left whole.
                if (selectIndex > 0)
                {
                    captureQuery = captureQuery.Substring(0, selectIndex).Trim();
                }
            }


            if (captureQuery.StartsWith("DELETE", StringComparison.OrdinalIgnoreCase))
            {
                int selectIndex = captureQuery.IndexOf("SELECT", StringComparison.OrdinalIgnoreCase);
                if (selectIndex > 0)
                {
                    captureQuery = captureQuery.Substring(0, selectIndex).Trim();
                }
            }


            if (captureQuery.StartsWith("UPDATE", StringComparison.OrdinalIgnoreCase))
            {
                int selectIndex = captureQuery.IndexOf("SELECT", StringComparison.OrdinalIgnoreCase);
                if (selectIndex > 0)
                {
                    captureQuery = captureQuery.Substring(0, selectIndex).Trim();
                }
            }


            // Substitui parâmetros por seus valores reais
            foreach (DbParameter parameter in command.Parameters.Cast<DbParameter>().OrderByDescending(p => p.ParameterName.Length))
            {
                // Longest names go first so @p10 is replaced before @p1; in the other order,
                // replacing @p1 would turn @p10 into that value followed by 0. Strings are wrapped
                // in single quotes, null becomes NULL, and anything else uses ToString().
                string value = parameter.Value is string ? $"'{parameter.Value}'" : parameter.Value?.ToString() ?? "NULL";
                captureQuery = captureQuery.Replace(parameter.ParameterName, value);                
            }

            _queries.Enqueue(captureQuery);

            // Drops the oldest entries until no more than MaxQueries remain, so a sixth capture
            // evicts the first.
            while (_queries.Count > MaxQueries)
            {
                _queries.TryDequeue(out _);
            }
        }

        /// <summary>
        /// Capture runs in the Executing hooks, before the command reaches the database, so a
        /// command that then fails is still recorded; the base call lets execution go on.
        /// </summary>
        public override InterceptionResult<int> NonQueryExecuting(
            DbCommand command,
            CommandEventData eventData,
            InterceptionResult<int> result)
        {
            CaptureQuery(command);
            return base.NonQueryExecuting(command, eventData, result);
        }



        public override InterceptionResult<DbDataReader> ReaderExecuting(
            DbCommand command,
            CommandEventData eventData,
            InterceptionResult<DbDataReader> result)
        {
            CaptureQuery(command);
            return base.ReaderExecuting(command, eventData, result);
        }

        public override InterceptionResult<object> ScalarExecuting(
            DbCommand command,
            CommandEventData eventData,
            InterceptionResult<object> result)
        {
            CaptureQuery(command);
            return base.ScalarExecuting(command, eventData, result);
        }

        public override ValueTask<InterceptionResult<int>> NonQueryExecutingAsync(
            DbCommand command,
            CommandEventData eventData,
            InterceptionResult<int> result,
            CancellationToken cancellationToken = default)
        {
            CaptureQuery(command);
            return base.NonQueryExecutingAsync(command, eventData, result, cancellationToken);
        }

        public override ValueTask<InterceptionResult<DbDataReader>> ReaderExecutingAsync(
            DbCommand command,
            CommandEventData eventData,
            InterceptionResult<DbDataReader> result,
            CancellationToken cancellationToken = default)
        {
            CaptureQuery(command);
            return base.ReaderExecutingAsync(command, eventData, result, cancellationToken);
        }

        public override ValueTask<InterceptionResult<object>> ScalarExecutingAsync(
            DbCommand command,
            CommandEventData eventData,
            InterceptionResult<object> result,
            CancellationToken cancellationToken = default)
        {
            CaptureQuery(command);
            return base.ScalarExecutingAsync(command, eventData, result, cancellationToken);
        }


        /// <summary>
        /// Matches by case-insensitive prefix on the text as given, so leading whitespace prevents
        /// a match; null, empty or any other statement gives an empty string.
        /// </summary>
        public static string IdentificarTipoQuery(string query)
        {
            if (!string.IsNullOrEmpty(query))
            {
                if (query.StartsWith("INSERT", StringComparison.OrdinalIgnoreCase))
                    return "I";

                if (query.StartsWith("UPDATE", StringComparison.OrdinalIgnoreCase))
                    return "A";

                if (query.StartsWith("DELETE", StringComparison.OrdinalIgnoreCase))
                    return "D";
            }
            return "";
        }

        public static List<string> GetCapturedQueries()
        {
            // Copies the queue into a new list, so later captures don't change what the caller
            // holds.
            return [.. _queries];
        }

        public static void ClearCapturedQueries()
        {
            while (_queries.TryDequeue(out _)) { }
        }
    }
}
