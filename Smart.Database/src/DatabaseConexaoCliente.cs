/*
 * Handles connection records for client units. It inserts a unit row into a SQLite database, and
 * it runs typed queries against the connections database. That database's connection string and
 * type come from machine environment variables, which are decrypted, or else from
 * appsettings.json.
 */
using Microsoft.Data.Sqlite;
using Dapper;
using Smart.Database.Models;
using Microsoft.Extensions.Configuration;


namespace Smart.Database;
public class DatabaseConexaoCliente
{
 

    /// <summary>
    /// Opens the SQLite database named by the unit's own connection string and inserts the unit
    /// with ativo set to 'A'. It returns true on success, and any failure is rethrown as a plain
    /// Exception that keeps only the message.
    /// </summary>
    public async Task<Boolean> InserirDadosCliente(Unidade conexao_cliente)
        {
            try
            {
                using var connection = new SqliteConnection(conexao_cliente.ConnectioString);
                connection.Open();
                var command = connection.CreateCommand();
                 command.CommandText = "INSERT INTO unidade (clienteid, nome, pixeonid, cnpj, servidor, banco, usuario, pwd, tipobanco, ambiente, ativo) " +
                                      " VALUES ($clienteid, $nome, $pixeonid, $cnpj, $servidor, $banco, $usuario, $pwd, $tipobanco, $ambiente, 'A')";
                 command.Parameters.AddWithValue("clienteid", conexao_cliente.Clienteid);
                 command.Parameters.AddWithValue("$nome", conexao_cliente.Nome);
                 command.Parameters.AddWithValue("$pixeonid", conexao_cliente.Pixeonid);
                 command.Parameters.AddWithValue("$cnpj", conexao_cliente.Cnpj);
                 command.Parameters.AddWithValue("$servidor", conexao_cliente.Servidor);
                 command.Parameters.AddWithValue("$banco", conexao_cliente.Banco);
                 command.Parameters.AddWithValue("$usuario", conexao_cliente.Usuario);
                 command.Parameters.AddWithValue("$pwd", conexao_cliente.Pwd);
                 command.Parameters.AddWithValue("$tipobanco", conexao_cliente.Tipobanco);
                 command.Parameters.AddWithValue("$ambiente", conexao_cliente.Ambiente);
                command.ExecuteNonQuery();
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
            return true;
        }


        /// <summary>
        /// Sends the query and parametros to DatabaseSmart.QueryDynamic. The database type is taken
        /// from index 1 of the list built below, and the connection string from index 0.
        /// </summary>
        public List<T> ConsultarDadosConexaoCliente<T>(string query, object parametros)
        {
        
          try {
            System.GC.Collect();
            
            List<string> conn = this.ObterConnectionStringBancoConexoes();

            return DatabaseSmart.QueryDynamic<T>(conn[1],conn[0],query,parametros);
          }catch(Exception) {
            throw;
          }
         
        }


        /// <summary>
        /// Returns exactly two strings in a fixed order, the connection string first and the
        /// database type second, so callers can index them by position.
        /// </summary>
        private List<string> ObterConnectionStringBancoConexoes()
        {

            // appsettings.json in the current working directory is required. It is loaded even
            // when both environment variables are set, so a missing file throws.
            var builder = new ConfigurationBuilder()
                .SetBasePath(Directory.GetCurrentDirectory())
                .AddJsonFile("appsettings.json",optional: false, reloadOnChange: false);

            IConfiguration configuration = builder.Build();  

            string connectioString = "";
            string tipobanco = ""; 

            // Only the machine-level variable is read. When it is unset or empty, the connection
            // string comes from the configuration key instead.
            string strConnConfig = Environment.GetEnvironmentVariable("SMART_CONEXAO", EnvironmentVariableTarget.Machine);

            if (string.IsNullOrEmpty(strConnConfig))
            {
                connectioString = configuration["ConnectionStrings:SmartConexoesConnection"];
            }
            else
            {
                connectioString = UtilFormatarDados.Decrypt(strConnConfig);
            }


            // Follows the same rule as above: an encrypted machine variable wins over
            // ConnectionStrings:TipoBanco.
            string strTipobanco = Environment.GetEnvironmentVariable("SMART_TIPOBANCO", EnvironmentVariableTarget.Machine);

            if(string.IsNullOrEmpty(strTipobanco)){

                tipobanco = configuration["ConnectionStrings:TipoBanco"];

            } else {

                tipobanco = UtilFormatarDados.Decrypt(strTipobanco);
            }

            return new List<string>
            {
                connectioString,
                tipobanco
            };

        }


    
}
