/*
 * Holds one database connection's settings and turns them into a provider connection string. A
 * caller fills the fields, directly or from a Cax through the second constructor, then calls
 * MontarConnectionString, which picks a format by the exact value of Tipobanco and writes
 * ConnectioString. The stored password reaches the string through PwdPlain, which runs Decrypt and
 * falls back to the raw value when decoding fails; LimparDadosConexao wipes the connection fields
 * afterwards.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

#nullable disable
namespace Smart.Domain.Entities;

public class ConexaoBanco
{
    public ConexaoBanco()
    {
    }

    /// <summary>
    /// Copies server, database name, user and stored password from the Cax; ConnectioString stays
    /// unset until MontarConnectionString is called.
    /// </summary>
    public ConexaoBanco(Cax cax, string tipoBanco)
    {
        this.Servidor = cax.CaxServername;
        this.Banco = cax.CaxBdName;
        this.Usuario = cax.CaxBdUsr;
        this.Pwd = cax.CaxBdPwd;
        this.Tipobanco = tipoBanco;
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
    /// Catches every exception from Decrypt, so a value that is not in the encoded format, or fails
    /// to parse, comes back unchanged instead of throwing.
    /// </summary>
    public string PwdPlain
    {
        get
        {
            try
            {
                return this.Pwd != null ? this.Decrypt(this.Pwd) : null;
            }
            catch (Exception)
            {
                // Se não for possível descriptografar, retornar o original
                return this.Pwd;
            }

        }
    }

    /// <summary>
    /// NotMapped keeps this out of the database mapping; it only holds whatever
    /// MontarConnectionString last built.
    /// </summary>
    [NotMapped]
    public string ConnectioString { get; set; }

    /// <summary>
    /// Compares Tipobanco case-sensitively with three exact values; any other value, including null
    /// or "sqlserver", leaves ConnectioString as it was. For Oracle, Servidor becomes the Data
    /// Source and Banco is not used.
    /// </summary>
    public void MontarConnectionString()
    {
        // SQLite's database is a file, named in Banco.
        if (this.Tipobanco == "SQLITE")
        {
            this.ConnectioString = $"Data Source={this.Banco}";
        }


        if (this.Tipobanco == "SQLSERVER")
        {
            this.ConnectioString = $"Server={this.Servidor};Database={this.Banco};User ID={this.Usuario};Password={this.PwdPlain};TrustServerCertificate=True;Application Name=Odontograma";
        }

        if (this.Tipobanco == "ORACLE")
        {
            this.ConnectioString = $"Data Source={this.Servidor};User ID={this.Usuario};Password={this.PwdPlain}";
        }
    }

    /// <summary>
    /// Builds from the CaxMap fields rather than this object's own, passing cax_bd_pwd as is
    /// without PwdPlain and without an Application Name.
    /// </summary>
    public void MontarConnectionString(CaxMap cax)
    {
        if (this.Tipobanco == "SQLITE")
        {
            this.ConnectioString = $"Data Source={cax.cax_bd_name}";
        }


        if (this.Tipobanco == "SQLSERVER")
        {
            this.ConnectioString = $"Server={cax.cax_servername};Database={cax.cax_bd_name};User ID={cax.cax_bd_usr};Password={cax.cax_bd_pwd};TrustServerCertificate=True;";
        }

        if (this.Tipobanco == "ORACLE")
        {
            this.ConnectioString = $"Data Source={cax.cax_servername};User ID={cax.cax_bd_usr};Password={cax.cax_bd_pwd}";
        }
    }

    /// <summary>
    /// Banco, Nome, Id and the other identity fields are kept; because Tipobanco becomes null, a
    /// later MontarConnectionString call builds nothing until it is set again.
    /// </summary>
    public void LimparDadosConexao()
    {
        this.Servidor = null;
        this.Usuario = null;
        this.Pwd = null;
        this.Tipobanco = null;
        this.Versaooracle = null;
        this.ConnectioString = null;
    }

    /// <summary>
    /// Requires non-blank input, a length that is a multiple of 4, and only Base64 characters with
    /// at most two trailing '=' signs; for example "abcd" passes, while "abc" and "ab=c" fail.
    /// </summary>
    public bool IsBase64String(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
            return false;

        if (value.Length % 4 != 0)
            return false;

        return Regex.IsMatch(value, @"^[a-zA-Z0-9\+/]*={0,2}$");
    }

    /// <summary>
    /// Throws on null or empty input and returns input that fails IsBase64String unchanged; errors
    /// after that point propagate to the caller.
    /// </summary>
    public string Decrypt(string encrypted)
    {
        var raw = "|";

        if (string.IsNullOrEmpty(encrypted))
        {
            throw new Exception("O valor a ser descriptografado não pode ser nulo ou vazio.");
        }

        // The separator is the Base64 form of "|", which is "fA==", and it is searched for after
        // the outer Base64 layer has been removed.
        var delimiter = Convert.ToBase64String(Encoding.UTF8.GetBytes(raw));

        if (!IsBase64String(encrypted))
        {
            return encrypted;
        }

        encrypted = Encoding.UTF8.GetString(Convert.FromBase64String(encrypted));

        // Esperado: [timestampinicio, partes..., timestampfim]
        var partes = encrypted.Split(new[] { delimiter }, StringSplitOptions.RemoveEmptyEntries);

        if (partes.Length < 3)
            throw new Exception("Formato inválido[1]!");

        var timestampEncrypted = partes[0];

        // Both outer parts are Base64 of a decimal Unix-seconds number; bad Base64 or a non-number
        // throws FormatException here.
        var timestamp = DateTimeOffset.FromUnixTimeSeconds(long.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(timestampEncrypted)))).UtcDateTime;

        var timestampEnd = partes[partes.Length - 1];

        var timestampEnd2 = DateTimeOffset.FromUnixTimeSeconds(long.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(timestampEnd)))).UtcDateTime;

        // After this check the middle parts are rotated so that the last comes first, for example
        // [A, B, C] becomes C A B, then joined and Base64-decoded as UTF-8 to give the result.
        if (timestamp > timestampEnd2)
            throw new Exception("Formato inválido[4]!");

        // Separa as partes entre os timestamps
        var restante = partes.Skip(1).Take(partes.Length - 2).ToArray();

        // Rotaciona: 1 para trás, o último vira o primeiro
        var rotacionado = restante.Skip(restante.Length - 1).Concat(restante.Take(restante.Length - 1)).ToArray();

        // Junta tudo novamente
        var base64Rotacionado = string.Join("", rotacionado);

        // Converte de volta
        return Encoding.UTF8.GetString(Convert.FromBase64String(base64Rotacionado));
    }

}
