using Dapper;
using Smart.Domain.Entities;
using System.Dynamic;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Oracle.ManagedDataAccess.Client;


namespace Smart.Infrastructure
{
    /// <summary>
    /// Classe responsável por fazer a comunicação direta ao banco de dados usando o ADO.NET
    /// </summary>
    public sealed class DatabaseSmart
    {
        private readonly InfoBancoService _infoBancoService;

        public DatabaseSmart(InfoBancoService infoBancoService)
        {
            _infoBancoService = infoBancoService;
        }

       
        /// <summary>
        /// Executa a Sql informada
        /// </summary>
        /// <param name="sql">Sql que será executado no banco, </param>
        /// <param name="parameters">Parametros que serão enviados ao Sql, podendo ser null</param>
        /// <returns>Retorna um bool, true -> para sucesso</returns>
        public bool ExecDynamic(string sql, object parameters = null)
        {
            try
            {
                // Only on SQL Server are ':' placeholders rewritten to '@'; every colon in the
                // text is replaced, including ones inside string literals.
                if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
                    sql = sql.Replace(":", "@");

                // Dapper opens the closed connection itself and closes it again, so no explicit
                // Open is needed here.
                using (IDbConnection connection = GetConnection())
                {
                    connection.Execute(sql, parameters);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Only the message is kept; the original exception type and stack trace are
                // dropped.
                throw new Exception(ex.Message);
            }
        }

        public List<T> QueryDynamic<T>(string sql, object parameters = null)
        {
            using (IDbConnection connection = GetConnection())
            {
                // The connection is opened here and disposed at the end of the using block.
                connection.Open();

                if (_infoBancoService._tipoBanco.Equals("SQLSERVER"))
                    sql = sql.Replace(":", "@");

                var result = connection.Query<T>(sql, parameters).ToList();

                // Oracle returns column names in upper case, so dynamic rows get lower-case keys
                // to match what SQL Server callers read.
                if (_infoBancoService._tipoBanco.Equals("ORACLE") && result.Count > 0)
                {
                    T items = result.FirstOrDefault();

                    // Only the first row is tested; all rows are assumed to share its shape.
                    if (items is ExpandoObject || items is IDictionary<string, object>)
                    {
                        return result.Select(ConvertKeysToLowercase).ToList();
                    }
                }

                return result;
            }
        }


        /// <summary>
        /// The connection argument is not used; the settings from InfoBancoService decide the
        /// target.
        /// </summary>
        public List<T> QueryDynamic<T>(ConexaoBanco conexaobanco, string sql, object parameters = null)
        {
            return QueryDynamic<T>(sql, parameters);
        }
             


        /// <summary>
        /// Dynamic rows become a new ExpandoObject with lower-case keys; any other T gets a shallow
        /// copy of its read/write properties.
        /// </summary>
        public static T ConvertKeysToLowercase<T>(T item)
        {
            if (item is ExpandoObject || item is IDictionary<string, object>)
            {
                IDictionary<string, object> newExpando = new ExpandoObject();
                foreach (var kvp in (IDictionary<string, object>)item)
                {
                    // Two keys that differ only in case collide here and Add throws.
                    newExpando.Add(kvp.Key.ToLower(), kvp.Value);
                }
                return (T)newExpando;
            }
            else
            {
                // Cria uma nova instância de T
                T newObject = Activator.CreateInstance<T>();

                // Copia as propriedades do objeto original para o novo
                foreach (var property in typeof(T).GetProperties())
                {
                    // Read-only or write-only properties are skipped and keep their default value
                    // in the copy.
                    if (property.CanRead && property.CanWrite)
                    {
                        var value = property.GetValue(item);
                        var newProperty = typeof(T).GetProperty(property.Name);
                        newProperty?.SetValue(newObject, value);
                    }
                }
                return newObject;
            }
        }





        /// <summary>
        /// Returns a new, unopened connection that the caller must dispose; the type must be
        /// exactly "SQLSERVER", "ORACLE" or "SQLITE", case-sensitive.
        /// </summary>
        public IDbConnection GetConnection()
        {
            switch (_infoBancoService._tipoBanco)
            {
                case "SQLSERVER":
                    return new SqlConnection(_infoBancoService._connectionString);
                case "ORACLE":
                    return new OracleConnection(_infoBancoService._connectionString);
                case "SQLITE":
                    return Smart.Sqlite.SqliteFuncoes.NovaConexao(_infoBancoService._connectionString);
                default:
                    throw new ArgumentException("Tipo de banco de dados não suportado");
            }
        }
    }
}
