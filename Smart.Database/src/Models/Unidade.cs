/*
 * Holds the connection details of one Unidade and turns them into a connection string for SQL
 * Server or Oracle. Its fields come either from a Cax through the constructor or from mapped
 * columns. PwdPlain gives the usable password, MontarConnectionString fills the unmapped
 * ConnectioString, and LimparDadosConexao wipes the connection details again.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;


namespace Smart.Database.Models;

public class Unidade
{
    public Unidade() { }
    public Unidade(Cax cax, string? tipoBanco)
    {
        Servidor = cax.CaxServername;        
        Banco = cax.CaxBdName;  
        Usuario = cax.CaxBdUsr; 
        Pwd = cax.CaxBdPwd;     
        Tipobanco = tipoBanco;
    }

    public int? Clienteid { get; set; }

    public int Id { get; set; }

    public string? Nome { get; set; }

    public string? Pixeonid { get; set; }

    public string? Cnpj { get; set; }

    public string? Servidor { get; set; }

    public string? Banco { get; set; }

    public string? Usuario { get; set; }

    public string? Pwd { get; set; }

    public string? Tipobanco { get; set; }

    public string? Ambiente { get; set; }

    public string? Ativo { get; set; }

    public string? Versaooracle { get; set; }

    public virtual Cliente? Cliente { get; set; }

    public string? PwdPlain
    {
        get
        {
            // Any exception thrown by Decrypt falls back to returning Pwd exactly as stored, and a
            // null Pwd gives null without calling Decrypt.
            try
            {
                if(Pwd != null)
                {
                    return UtilFormatarDados.Decrypt(Pwd);
                }
                return null;
            }
            catch (Exception)
            {
                return Pwd;
            }     
        }
    }

    [NotMapped]
    public string? ConnectioString { get; set; }
    public void MontarConnectionString()
    {
        // Tipobanco is compared case-sensitively. Any value other than these two exact strings
        // leaves ConnectioString as it was, which may be null or an earlier string.
        if (Tipobanco == "SQLSERVER")
        {
            ConnectioString = $"Server={Servidor};Database={Banco};User ID={Usuario};Password={PwdPlain};TrustServerCertificate=True;Application Name=Odontograma";
        }
        if (Tipobanco == "ORACLE")
        {
            ConnectioString = $"Data Source={Servidor};User ID={Usuario};Password={PwdPlain}";
        }

    }

    /// <summary>
    /// This overload takes the server, database, user and password directly from cax, without going
    /// through PwdPlain, and adds no Application Name.
    /// </summary>
    public void MontarConnectionString(CaxMap cax)
    {
        if (Tipobanco == "SQLSERVER")
        {
            ConnectioString = $"Server={cax.cax_servername};Database={cax.cax_bd_name};User ID={cax.cax_bd_usr};Password={cax.cax_bd_pwd};TrustServerCertificate=True;";
        }
        if (Tipobanco == "ORACLE")
        {
            ConnectioString = $"Data Source={cax.cax_servername};User ID={cax.cax_bd_usr};Password={cax.cax_bd_pwd}";
        }

    }

    /// <summary>
    /// Only the connection fields are cleared; Banco, Nome, Cnpj, Id, Clienteid and Ambiente stay
    /// set.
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
