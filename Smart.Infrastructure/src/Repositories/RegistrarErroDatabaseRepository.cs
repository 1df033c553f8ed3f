/*
 * Writes error rows (ERR) in one of two ways. Add and AddAsync only track the entity on the shared
 * context, so the caller's commit saves it. AddErrManual inserts at once over a new connection of
 * its own, outside the context and its pending changes. GetConnectionString supplies the context's
 * connection string, which can be passed to AddErrManual.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Microsoft.Data.SqlClient; // Necessário para SqlConnection e SqlCommand
using Microsoft.Data.Sqlite;
using Dapper;
using System.Threading.Tasks;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class RegistrarErroDatabaseRepository(SmartDbContext context) : IRegistrarErroDatabaseRepository
    {
        public void Add(Err err)
        {
            context.Add<Err>(err);
        }

        public async Task AddAsync(Err err)
        {
            await context.AddAsync<Err>(err);
        }
        // Método para adicionar erro diretamente via SQL Server connection string
        public async Task AddErrManual(Err err, string cs)
        {
            // The parameter names here must match the anonymous-object properties in the SQLite
            // branch and the AddWithValue names in the SQL Server branch.
            string sql = @"
                        INSERT INTO ERR
                        (
                            ERR_SEQ,
                            ERR_NUMERO,
                            ERR_MENSAGEM,
                            ERR_DTHR,
                            ERR_APLIC,
                            ERR_USR_SMART,
                            ERR_COMPUTADOR,
                            ERR_VERSAO,
                            ERR_MSG_LONGA
                        )
                        VALUES
                        (
                            @SEQ,
                            @NUMERO,
                            @MENSAGEM,
                            @DTHR,
                            @APLIC,
                            @USR,
                            @COMPUTADOR,
                            @VERSAO,
                            @MSG_LONGA
                        )";

            // SQLite: the same insert on a connection of its own.
            if (context.Database.IsSqlite())
            {
                await using var conexao = new SqliteConnection(cs);
                await conexao.ExecuteAsync(sql, new
                {
                    SEQ = err.ErrSeq, NUMERO = err.ErrNumero, MENSAGEM = err.ErrMensagem, DTHR = err.ErrDthr, APLIC = err.ErrAplic,
                    USR = err.ErrUsrSmart, COMPUTADOR = err.ErrComputador, VERSAO = err.ErrVersao, MSG_LONGA = err.ErrMsgLonga
                });
                return;
            }

            // The connection is opened explicitly and disposed at the end of the method, so the
            // insert is done when the call returns.
            using var conn = new SqlConnection(cs);
            await conn.OpenAsync();

            using var cmd = new SqlCommand(sql, conn);
            // SEQ, NUMERO, DTHR, APLIC, USR and VERSAO are passed as they are. Only the three text
            // fields below are turned into DBNull when null.
            cmd.Parameters.AddWithValue("@SEQ", err.ErrSeq);
            cmd.Parameters.AddWithValue("@NUMERO", err.ErrNumero);
            cmd.Parameters.AddWithValue("@DTHR", err.ErrDthr);
            cmd.Parameters.AddWithValue("@APLIC", err.ErrAplic);
            cmd.Parameters.AddWithValue("@USR", err.ErrUsrSmart);
            cmd.Parameters.AddWithValue("@VERSAO", err.ErrVersao);
            cmd.Parameters.AddWithValue("@MENSAGEM", (object)err.ErrMensagem ?? System.DBNull.Value);
            cmd.Parameters.AddWithValue("@COMPUTADOR", (object)err.ErrComputador ?? System.DBNull.Value);
            cmd.Parameters.AddWithValue("@MSG_LONGA", (object)err.ErrMsgLonga ?? System.DBNull.Value);

            await cmd.ExecuteNonQueryAsync();
        }
        // Método para obter a string de conexão atual do DbContext
        public string GetConnectionString()
        {
            // EF Core preenche esse objeto baseado no appsettings / Startup
            return context.Database.GetConnectionString();
        }
    }

}
