/*
 * Hands out the next number of a counter kept per tipo and serie. On SQLite it reads and bumps the
 * cnt table itself through Dapper, on a fresh connection and in its own transaction. On any other
 * provider it calls the stored procedure sp_ObterProximoContador on a new SqlConnection built from
 * the context's connection string and converts the scalar it returns to int. The older variant
 * runs the same procedure on the context's own connection inside an EF transaction at
 * ReadCommitted, committing on success and rolling back before rethrowing on failure.
 */
using Dapper;
using Microsoft.Data.SqlClient;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Smart.Application.Interfaces.Repositories;
using Smart.Infrastructure.Persistence.Context;
using System;
using System.Data;
using System.Data.Common;
using System.Threading.Tasks;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class ContadorTabelaRepository : IContadorTabelaRepository
    {
        private readonly SmartDbContext _context;

        private readonly IUnitOfWork _unitOfWork;

        public ContadorTabelaRepository(
            SmartDbContext context,
            IUnitOfWork unitOfWork)
        {
            _context = context;
            _unitOfWork = unitOfWork;
        }

        public async Task<int> ObterContadorTabelaOld(
            string tipo,
            int serie,
            string? connectionString = null,
            string? tipoBanco = null,
            string? versaoOracle = null)
        {
            // The transaction begun here becomes CurrentTransaction, which is attached to the raw
            // command below so that the procedure runs inside it.
            using var transaction = _context.Database.BeginTransaction(IsolationLevel.ReadCommitted);
            try
            {
                var connection = _context.Database.GetDbConnection();
                // The connection is opened only when it is not already open, so an open connection
                // is reused as it is.
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                }

                using var command = connection.CreateCommand();
                command.CommandText = "sp_ObterProximoContador";
                command.CommandType = CommandType.StoredProcedure;
                command.Transaction = _context.Database.CurrentTransaction!.GetDbTransaction();

                var tipoParam = command.CreateParameter();
                tipoParam.ParameterName = "@TipoContador";
                tipoParam.Value = tipo;
                command.Parameters.Add(tipoParam);

                var serieParam = command.CreateParameter();
                serieParam.ParameterName = "@SerieContador";
                serieParam.Value = serie;
                command.Parameters.Add(serieParam);

                // Convert.ToInt32 turns a null scalar into 0, but it throws on DBNull, and the
                // catch below then rolls back.
                var result = Convert.ToInt32(command.ExecuteScalar());
                transaction.Commit();

                return result;
            }
            catch
            {
                // The rollback happens before the rethrow, so the caller still gets the original
                // exception.
                transaction.Rollback();
                throw;
            }
        }

        public async Task<int> ObterContadorTabela(
            string tipo,
            int serie,
            string? connectionString = null,
            string? tipoBanco = null,
            string? versaoOracle = null)
        {
            // SQLite has no sp_ObterProximoContador: the number is taken from cnt in a transaction of
            // its own, the first request for a tipo/serie pair creating the row with 1.
            if (_context.Database.IsSqlite())
            {
                // This connection is separate from the context's, so the counter commits on its
                // own whatever the context has pending.
                await using var conexao = new SqliteConnection(_context.Database.GetConnectionString());
                await conexao.OpenAsync();
                await using var transacao = conexao.BeginTransaction();

                // ToList lets the count show whether the row exists: zero rows means this is the
                // first request for the pair.
                var contador = (await conexao.QueryAsync<int?>(
                    "SELECT cnt_num FROM cnt WHERE cnt_tipo = @tipo AND cnt_serie = @serie", new { tipo, serie }, transacao)).ToList();

                if (contador.Count == 0)
                {
                    await conexao.ExecuteAsync("INSERT INTO cnt (cnt_tipo, cnt_serie, cnt_num) VALUES (@tipo, @serie, 1)", new { tipo, serie }, transacao);
                    await transacao.CommitAsync();
                    return 1;
                }

                // A stored value of 41 gives 42, which is written back and returned.
                var proximo = contador[0] + 1;
                await conexao.ExecuteAsync("UPDATE cnt SET cnt_num = @proximo WHERE cnt_tipo = @tipo AND cnt_serie = @serie", new { tipo, serie, proximo }, transacao);
                await transacao.CommitAsync();
                return proximo.Value;
            }

            await using var conn = new SqlConnection(_context.Database.GetConnectionString());

            await conn.OpenAsync();

            await using var command = conn.CreateCommand();
            command.CommandText = "sp_ObterProximoContador";
            command.CommandType = CommandType.StoredProcedure;

            command.Parameters.Add(new SqlParameter("@TipoContador", tipo));
            command.Parameters.Add(new SqlParameter("@SerieContador", serie));

            var result = await command.ExecuteScalarAsync();

            // A null result converts to 0.
            return Convert.ToInt32(result);
        }
    }
}
