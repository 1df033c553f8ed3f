/*
 * Hands out the next number for a counter type and series by calling the stored procedure
 * sp_ObterProximoContador on the service context's own connection. Every request runs in its own
 * read-committed transaction, which is committed as soon as the scalar is read, so the number
 * stays fixed even if the caller's later work fails. The public entry points all funnel into
 * ObterContadorTabela.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.DependencyInjection;
using Smart.Database.Context;
using System;

namespace Smart.Business.Service
{
    public class ContadorTabela
    {
        protected readonly SmartDbServiceContext _smartDbServiceContext;
        public ContadorTabela(SmartDbServiceContext smartDbServiceContext)
        {
            _smartDbServiceContext = smartDbServiceContext;
        }
        /// <summary>
        /// Passes empty strings for the connection string, database type and Oracle version.
        /// </summary>
        public int ObterContador(string tipoContador, int serie)
        {
            return ObterContadorTabela(tipoContador, serie, "", "", "");
        }
        public int ObterContadorSemUnidade(string tipoContador, int serie, string connectionString, string tipoBanco, string versaoOracle)
        {
            return ObterContadorTabela(tipoContador, serie, connectionString, tipoBanco, versaoOracle);
        }

        /// <summary>
        /// The procedure receives only the type and series. A failure at any step rolls back this
        /// transaction and rethrows the exception.
        /// </summary>
        public int ObterContadorTabela(string tipo, int serie, string connectionString = null, string tipoBanco = null, string versaoOracle = null)
        {
            using (var transaction = _smartDbServiceContext.Database.BeginTransaction(System.Data.IsolationLevel.ReadCommitted))
            {
                try
                {
                    // The connection belongs to the context. A connection that is already open is
                    // reused, and opening it again would throw.
                    var connection = _smartDbServiceContext.Database.GetDbConnection();

                    // Certifique-se de que a conexão esteja aberta
                    if (connection.State != System.Data.ConnectionState.Open)
                    {
                        connection.Open();
                    }

                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = "sp_ObterProximoContador";
                        command.CommandType = System.Data.CommandType.StoredProcedure;
                        // Enlists the command in the transaction begun above; with a pending local
                        // transaction, a provider such as SqlClient rejects commands that lack it.
                        command.Transaction = _smartDbServiceContext.Database.CurrentTransaction.GetDbTransaction();
                        // Adicionar parâmetros necessários
                        var parameter1 = command.CreateParameter();
                        parameter1.ParameterName = "@TipoContador";
                        parameter1.Value = tipo;
                        command.Parameters.Add(parameter1);

                        var parameter2 = command.CreateParameter();
                        parameter2.ParameterName = "@SerieContador";
                        parameter2.Value = serie;
                        command.Parameters.Add(parameter2);

                        // If the procedure returns no row, ExecuteScalar gives null and
                        // Convert.ToInt32 yields 0. A DBNull value throws instead and lands in the
                        // catch.
                        var result = Convert.ToInt32(command.ExecuteScalar());
                        transaction.Commit();
                        return result;
                    }
                }
                catch
                {
                    // Rolls back before rethrowing, so the caller sees the original exception and
                    // no counter change is kept.
                    transaction.Rollback();
                    throw;
                }
            }
        }

        private SmartDbServiceContext GetContext(string connectionString, string tipoBanco, string versaoOracle)
        {
            return UTIL.ServiceProviderLocator.Provider.GetRequiredService<IDbContextFactory<SmartDbServiceContext>>().CreateDbContext();
        }
    }
}
