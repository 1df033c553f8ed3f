/*
 * Reads and writes configuration values keyed by section and parameter code. A value set for the
 * logged-in user in ini_usr wins over the general value in ini, and the supplied default is used
 * when neither exists. The EF-based methods need SetUnidade earlier in the same flow for the unit
 * and the login. The DatabaseSmart overloads take their connection from the argument and query
 * through raw SQL.
 */
using System.Threading;
using Dapper;
using Smart.Business.Extensao;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Models;

namespace Smart.Business.UTIL;

public static class Ini
{
    private static readonly AsyncLocal<Unidade?> _unidadeAtual = new();
    private static readonly AsyncLocal<ClaimsSmart?> _claimsSmartAtual = new();
    private static Unidade? _unidade { get => _unidadeAtual.Value; set => _unidadeAtual.Value = value; }
    private static ClaimsSmart? _claimsSmart { get => _claimsSmartAtual.Value; set => _claimsSmartAtual.Value = value; }

    public static void SetUnidade(Unidade unidade, ClaimsSmart claim)
    {
        _unidade = unidade;
        _claimsSmart = claim;
    }


    public static string GetIni(string iniIngCod, string iniCod, string valorDefault)
    {
        var context = new SmartDbIniContext(_unidade);
        if (context == null)
            throw new ArgumentNullException(nameof(context));

        // Empty section or parameter codes raise a warning before any query runs.
        if (string.IsNullOrEmpty(iniIngCod))
            throw new SmartWarningException("Sessão não informada.");
        if (string.IsNullOrEmpty(iniCod))
            throw new SmartWarningException("Parametro não informado.");

        // Logins are compared trimmed and upper-cased on both sides, so a stored USER1 matches a
        // claim of " user1 ". A matching user row is returned even when its value is empty.
        var iniUsr = context.IniUsrs.Where(i => i.IniIngCod == iniIngCod 
                                            && i.IniCod == iniCod 
                                            && i.IniUsrLogin.Trim().ToUpper() == _claimsSmart.Usuario.Trim().ToUpper()).FirstOrDefault();
        if (iniUsr != null)
            return iniUsr.IniValor;

        var ini = context.Inis.Where(i => i.IniIngCod == iniIngCod && i.IniCod == iniCod).FirstOrDefault();
        if (ini != null)
            return ini.IniValor;

    return valorDefault;
    }

    /// <summary>
    /// Runs the same checks as GetIni but skips user overrides, so only the ini table or the
    /// default is consulted.
    /// </summary>
    public static string GetIniPadrao(string iniIngCod, string iniCod, string valorDefault)
    {
        var context = new SmartDbIniContext(_unidade);
        if (context == null)
            throw new ArgumentNullException(nameof(context));

        if (string.IsNullOrEmpty(iniIngCod))
            throw new SmartWarningException("Sessão não informada.");
        if (string.IsNullOrEmpty(iniCod))
            throw new SmartWarningException("Parametro não informado.");

        var ini = context.Inis.Where(i => i.IniIngCod == iniIngCod && i.IniCod == iniCod).FirstOrDefault();
        if (ini != null)
            return ini.IniValor;

        return valorDefault;
    }

    /// <summary>
    /// Upserts only the user's own row, and the general ini row is never changed. iniDescrs and
    /// valorDefault are written only when the row is created.
    /// </summary>
    public static void AtualizaIniUsr(string iniIngCod, string iniCod, string iniDescrs, string valor, string valorDefault)
    {
        var context = new SmartDbIniContext(_unidade);
        if (context == null)
            throw new ArgumentNullException(nameof(context));

        if (string.IsNullOrEmpty(iniIngCod))
            throw new SmartWarningException("Sessão não informada.");
        if (string.IsNullOrEmpty(iniCod))
            throw new SmartWarningException("Parametro não informado.");

        var iniUsr = context.IniUsrs.Where(i => i.IniIngCod == iniIngCod
                                            && i.IniCod == iniCod
                                            && i.IniUsrLogin.Trim().ToUpper() == _claimsSmart.Usuario.Trim().ToUpper()).FirstOrDefault();
        if (iniUsr != null)
        {
            iniUsr.IniValor = valor;
            context.IniUsrs.Update(iniUsr);
            context.SaveChanges();
        }
        else
        {
            var newIni = new IniUsr();
            // The login is stored trimmed and upper-cased so that the comparisons in GetIni and
            // above find it.
            newIni.IniUsrLogin = _claimsSmart.Usuario.Trim().ToUpper();
            newIni.IniIngCod = iniIngCod;
            newIni.IniCod = iniCod;
            newIni.IniDescr = iniDescrs;
            newIni.IniValor = valor;
            newIni.IniPadrao = valorDefault;

            context.IniUsrs.Add(newIni);
            context.SaveChanges();
        }
    }
    
    public static string GetIni(string iniIngCod, string iniCod)
    {
        return GetIni(iniIngCod, iniCod, "");
    }

    /// <summary>
    /// The inner overload returns "" and never null when nothing is found, so an empty result
    /// falls back to valorDefault.
    /// </summary>
    public static string GetIni(DatabaseSmart database, string iniIngCod, string iniCod, string valorDefault)
    {
        string retorno = GetIni(database, iniIngCod, iniCod);
        if (string.IsNullOrEmpty(retorno))
            return valorDefault;

        return retorno;
    }

    public static string GetIni(DatabaseSmart database, string iniIngCod, string iniCod)
    {
        if (string.IsNullOrEmpty(iniIngCod))
            throw new SmartWarningException("Sessão não informada.");
        if (string.IsNullOrEmpty(iniCod))
            throw new SmartWarningException("Parametro não informado.");

        // The UNION ALL returns user rows and general rows together, and the method takes the
        // first row returned. The user login is bound upper-cased but not trimmed, and it is
        // compared against upper(ini_usr_login).
        string getIni = "select ini_valor as IniValor from ini_usr where ini_ing_cod = :iniIngCod and ini_cod = :iniCod and upper(ini_usr_login) = :usr ";
        getIni += "UNION ALL ";
        getIni += "select ini_valor as IniValor from ini where ini_ing_cod = :iniIngCod and ini_cod = :iniCod ";

        var par = new DynamicParameters();
        par.Add("iniIngCod", iniIngCod);
        par.Add("iniCod", iniCod);
        // Without claims in this flow, the user parameter is bound to an empty string rather than
        // failing.
        par.Add("usr", (_claimsSmart == null ? "" : _claimsSmart.Usuario.ToUpper()));

        List<Smart.Database.Models.Ini> ret = DatabaseSmart.QueryDynamic<Smart.Database.Models.Ini>(database._conexaoClientes.Tipobanco, database._conexaoClientes.ConnectioString, getIni, par);

        if (ret != null && ret.Count > 0)
        {
            return ret[0].IniValor;
        }

        // Null or empty results give an empty string, never null.
        return "";
    }

}
