/*
 * Builds a DatabaseSmart whose client connection points at the database described by one row of
 * the cax table. That row is read through the unit's own connection, and its server, database name
 * and credentials are copied into the client connection.
 */
using Dapper;
using Smart.Database.Models;

using System.Data.SqlClient;
namespace Smart.Database;

public class DatabaseCax
{
    public static async Task<DatabaseSmart> CriarCaxAsync(Unidade unidade,int cax_id ) {

         DatabaseSmart database = new DatabaseSmart();

         // The query binds :cax_id with a colon prefix, while the parameter added below has no
         // prefix.
         string query = "select cax_id, cax_dbms, cax_servername, cax_bd_name, cax_bd_usr, cax_bd_pwd, cax_dbparm, cax_emp_cod, cax_titulo, cax_obs" +
                        " from cax where cax_id = :cax_id";

         var parameters = new DynamicParameters();
         parameters.Add("cax_id", cax_id);

          // If no cax row matches the id, caxmap is null and the assignments below throw.
          CaxMap caxmap = DatabaseSmart.QueryDynamic<CaxMap>(unidade.Tipobanco,
                                                                unidade.ConnectioString,
                                                                query, parameters)
                                    .FirstOrDefault();

          database._conexaoClientes.Banco = caxmap.cax_bd_name;
          database._conexaoClientes.Servidor = caxmap.cax_servername;
          database._conexaoClientes.Usuario = caxmap.cax_bd_usr;
          database._conexaoClientes.Pwd = caxmap.cax_bd_pwd;
          database._conexaoClientes.Tipobanco = unidade.Tipobanco;
          database._conexaoClientes.Ambiente = unidade.Ambiente;
          // The fields are set first, and the whole row is passed too, so the connection string is
          // built from both.
          database._conexaoClientes.MontarConnectionString(caxmap);

          return database; 

    }
}
