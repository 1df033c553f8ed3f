/*
 * Holds a client's database connection record and builds a provider-specific connection string
 * from it. PwdPlain passes Pwd through UtilFormatarDados.Decrypt, and the parameterless
 * MontarConnectionString uses it; the CaxMap overload copies its fields in directly.
 * LimparDadosConexao drops the connection fields afterwards.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Smart.Database.Models
{
  public class ConexaoBanco
  {
    public ConexaoBanco()
    {
    }

    /// <summary>
    /// Copies the server, database, user and stored password from the Cax; every other field keeps
    /// its default.
    /// </summary>
    public ConexaoBanco(Cax cax, string tipoBanco)
    {
      Servidor = cax.CaxServername;
      Banco = cax.CaxBdName;
      Usuario = cax.CaxBdUsr;
      Pwd = cax.CaxBdPwd;
      Tipobanco = tipoBanco;
    }

    public int? Clienteid { get; set; }

    public int Id { get; set; }

    public string Nome { get; set; }

    public string Pixeonid { get; set; }

    public string Cnpj { get; set; }

    public string Servidor { get; set; }

    public string Banco { get; set; }

    public string Usuario { get; set; }

    public string Pwd { get; set; }
    public string Tipobanco { get; set; }

    public string Ambiente { get; set; }

    public string Ativo { get; set; }

    public string Versaooracle { get; set; }

    public virtual Cliente Cliente { get; set; }

    /// <summary>
    /// A null Pwd gives null. If decryption throws, the stored Pwd is returned unchanged.
    /// </summary>
    public string PwdPlain
    {
      get
      {
        try
        {
          if (Pwd != null)
          {
            return UtilFormatarDados.Decrypt(Pwd);
          }
          return null;
        }
        catch (Exception _)
        {
          return Pwd;
        }
      }
    }

    /// <summary>
    /// NotMapped, so EF never reads or writes it; it stays null until a MontarConnectionString
    /// overload runs.
    /// </summary>
    [NotMapped]
    public string? ConnectioString { get; set; }

    /// <summary>
    /// Tipobanco is compared exactly against "SQLSERVER" and "ORACLE", so "sqlserver" or null
    /// leaves ConnectioString as it was.
    /// </summary>
    public void MontarConnectionString()
    {
      if (Tipobanco == "SQLSERVER")
        ConnectioString = $"Server={Servidor};Database={Banco};User ID={Usuario};Password={PwdPlain};TrustServerCertificate=True;Application Name=Odontograma";
      if (Tipobanco == "ORACLE")
        ConnectioString = $"Data Source={Servidor};User ID={Usuario};Password={PwdPlain}";
    }

    public void MontarConnectionString(CaxMap cax)
    {
      if (Tipobanco == "SQLSERVER")
        ConnectioString = $"Server={cax.cax_servername};Database={cax.cax_bd_name};User ID={cax.cax_bd_usr};Password={cax.cax_bd_pwd};TrustServerCertificate=True;";
      if (Tipobanco == "ORACLE")
        ConnectioString = $"Data Source={cax.cax_servername};User ID={cax.cax_bd_usr};Password={cax.cax_bd_pwd}";
    }

    /// <summary>
    /// Nulls only the server, credentials, type, Oracle version and connection string; Id, Nome,
    /// Banco and the rest keep their values.
    /// </summary>
    public void LimparDadosConexao()
    {
      Servidor = null;
      Usuario = null;
      Pwd = null;
      Tipobanco = null;
      Versaooracle = null;
      ConnectioString = null;
    }
  }
}
