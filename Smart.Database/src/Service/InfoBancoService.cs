/*
 * Keeps one database's connection settings and reads parts of the connection string back on
 * demand. Each getter parses _connectionString afresh, using the SQL Server builder when
 * _tipoBanco is exactly "SQLSERVER" and the Oracle builder otherwise.
 */
using System.Data.SqlClient;
using Microsoft.IdentityModel.Tokens;
using Oracle.ManagedDataAccess.Client;

namespace Smart.Database.Service
{
  public class InfoBancoService
  {
    public InfoBancoService(string connectionString, string tipoBanco, string tipoAmbiente, string versaoOracle, string banco)
    {
      _connectionString = connectionString;
      _tipoBanco = tipoBanco;
      _tipoAmbiente = tipoAmbiente;
      // An empty version string is stored as null.
      _versaoOracle = versaoOracle.IsNullOrEmpty() ? null : versaoOracle;
      _banco = banco;
    }

    public string _connectionString { get; }
    public string _tipoBanco { get; }
    public string _tipoAmbiente { get; }
    public string _versaoOracle { get; }
    public string _banco { get; }

    public string GetDataBaseName()
    {
      // For SQL Server this returns the Initial Catalog. The Oracle builder has no separate
      // database name, so its Data Source is returned, which is the same value GetServidorDataBase
      // gives for Oracle.
      return _tipoBanco == "SQLSERVER" ? new SqlConnectionStringBuilder(_connectionString).InitialCatalog : new OracleConnectionStringBuilder(_connectionString).DataSource;
    }

    public string GetPwdDataBase()
    {
      return _tipoBanco == "SQLSERVER" ? new SqlConnectionStringBuilder(_connectionString).Password : new OracleConnectionStringBuilder(_connectionString).Password;
    }

    public string GetServidorDataBase()
    {
      return _tipoBanco == "SQLSERVER" ? new SqlConnectionStringBuilder(_connectionString).DataSource : new OracleConnectionStringBuilder(_connectionString).DataSource;
    }

    public string GetUsuarioDatabase()
    {
      return _tipoBanco == "SQLSERVER" ? new SqlConnectionStringBuilder(_connectionString).UserID : new OracleConnectionStringBuilder(_connectionString).UserID;
    }
  }
}
