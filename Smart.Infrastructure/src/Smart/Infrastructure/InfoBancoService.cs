/*
 * Holds a database's connection string, type and related settings, and reads the database name,
 * server, user and password back out of the connection string with the builder of the matching
 * provider. Each getter branches on _tipoBanco the same way: SQLITE first, then SQLSERVER, and
 * every other value through the Oracle builder.
 */
using Microsoft.Data.Sqlite;
using Oracle.ManagedDataAccess.Client;
using System.Data.SqlClient;


namespace Smart.Infrastructure
{
    public class InfoBancoService
    {
        public InfoBancoService(string connectionString, string tipoBanco, string tipoAmbiente, string versaoOracle, string banco, string usaGateway)
        {
            _connectionString = connectionString;
            _tipoBanco = tipoBanco;
            _tipoAmbiente = tipoAmbiente;
            // An empty Oracle version is stored as null, so callers need test only for null; the
            // other arguments are kept as given.
            _versaoOracle = string.IsNullOrEmpty(versaoOracle) ? null : versaoOracle;
            _banco = banco;
            _usaGateway = usaGateway;
        }
        public string _connectionString { get; }
        /// <summary>
        /// Compared case-sensitively with ==, so "sqlserver" in lower case takes the Oracle branch
        /// in every getter below.
        /// </summary>
        public string _tipoBanco { get; }
        public string _tipoAmbiente { get; }
        public string _versaoOracle { get; }
        public string _banco { get; }
        public string _usaGateway { get; }


        /// <summary>
        /// Any type other than "SQLSERVER" or "SQLITE" is parsed as an Oracle connection string.
        /// </summary>
        public string GetDataBaseName()
        {
            // SQLite's database is its file.
            if (_tipoBanco == "SQLITE")
                return new SqliteConnectionStringBuilder(_connectionString).DataSource;
            if (_tipoBanco == "SQLSERVER")
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(_connectionString);
                return builder.InitialCatalog;
            }
            else
            {
                // For Oracle the name comes from DataSource, the same key GetServidorDataBase
                // reads, so both methods return the same text.
                OracleConnectionStringBuilder builder = new OracleConnectionStringBuilder(_connectionString);
                return builder.DataSource;
            }
        }

        /// <summary>
        /// Parses the connection string anew on each call, so a string the builder cannot parse
        /// throws here rather than when the service is constructed.
        /// </summary>
        public string GetPwdDataBase()
        {
            if (_tipoBanco == "SQLITE")
                return new SqliteConnectionStringBuilder(_connectionString).Password;
            if (_tipoBanco == "SQLSERVER")
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(_connectionString);
                return builder.Password;
            }
            else
            {
                OracleConnectionStringBuilder builder = new OracleConnectionStringBuilder(_connectionString);
                return builder.Password;
            }
        }

        public string GetServidorDataBase()
        {
            // SQLite has no server, so the file path from DataSource serves as the server value,
            // the same as GetDataBaseName returns.
            if (_tipoBanco == "SQLITE")
                return new SqliteConnectionStringBuilder(_connectionString).DataSource;
            if (_tipoBanco == "SQLSERVER")
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(_connectionString);
                return builder.DataSource;
            }
            else
            {
                OracleConnectionStringBuilder builder = new OracleConnectionStringBuilder(_connectionString);
                return builder.DataSource;
            }
        }

        public string GetUsuarioDatabase()
        {
            // SQLite has no users.
            if (_tipoBanco == "SQLITE")
                return string.Empty;
            if (_tipoBanco == "SQLSERVER")
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(_connectionString);
                return builder.UserID;
            }
            else
            {
                OracleConnectionStringBuilder builder = new OracleConnectionStringBuilder(_connectionString);
                return builder.UserID;
            }
        }
    }
}
