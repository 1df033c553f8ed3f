/*
 * Reads and writes named settings keyed by a section code and a parameter code. A row for the
 * current user takes precedence over the shared row, and a caller-supplied default covers the case
 * where neither exists. The EF-based methods query the IniUsrs and Inis sets through the injected
 * context, matching the login case-insensitively after trimming. The DatabaseSmart overloads
 * instead run one raw SQL query that reads both tables. The login comes from _claimsSmart, which
 * setClaimSmart can replace after construction, so it must hold the intended user before any
 * per-user read or write.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using Dapper;
using Microsoft.EntityFrameworkCore;
using Smart.Business.Extensao;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Models;

namespace Smart.Business.Service;

public class Ini
{
    public ClaimsSmart _claimsSmart;

    private readonly SmartDbIniContext _smartDbIniContext;

    public Ini(SmartDbIniContext smartDbIniContext, ClaimsSmart claim)
    {
        _smartDbIniContext = smartDbIniContext;
        _claimsSmart = claim;
    }

    public void setClaimSmart(ClaimsSmart claimSmart)
    {
        _claimsSmart = claimSmart;
    }

    /// <summary>
    /// Runs two queries in sequence, the user row first and the shared row second. For example, if
    /// user A has a row holding 10 and the shared row holds 5, user A gets 10, while a user without
    /// a row gets 5.
    /// </summary>
    public string GetIni(string iniIngCod, string iniCod, string valorDefault)
    {
        if (_smartDbIniContext == null)
        {
            throw new ArgumentNullException(nameof(_smartDbIniContext));
        }

        if (string.IsNullOrEmpty(iniIngCod))
        {
            throw new SmartWarningException("Sessão não informada.");
        }

        if (string.IsNullOrEmpty(iniCod))
        {
            throw new SmartWarningException("Parametro não informado.");
        }

        // Both sides are trimmed and upper-cased, so " abc " and "ABC" match. With no ordering,
        // FirstOrDefault takes whichever matching row the database returns first.
        var iniUsr = _smartDbIniContext.IniUsrs.Where(i => i.IniIngCod == iniIngCod && i.IniCod == iniCod &&
                                                           i.IniUsrLogin.Trim().ToUpper() == _claimsSmart.Usuario.Trim().ToUpper())
            .FirstOrDefault();

        if (iniUsr != null)
        {
            return iniUsr.IniValor;
        }

        var ini = _smartDbIniContext.Inis
            .Where(i => i.IniIngCod == iniIngCod
                        && i.IniCod == iniCod)
            .FirstOrDefault();

        if (ini != null)
        {
            return ini.IniValor;
        }

        return valorDefault;
    }

    /// <summary>
    /// Uses the same argument checks as GetIni but skips the user table, so the shared value is
    /// returned no matter who is logged in.
    /// </summary>
    public string GetIniPadrao(string iniIngCod, string iniCod, string valorDefault)
    {
        if (_smartDbIniContext == null)
        {
            throw new ArgumentNullException(nameof(_smartDbIniContext));
        }

        if (string.IsNullOrEmpty(iniIngCod))
        {
            throw new SmartWarningException("Sessão não informada.");
        }

        if (string.IsNullOrEmpty(iniCod))
        {
            throw new SmartWarningException("Parametro não informado.");
        }

        var ini = _smartDbIniContext.Inis
            .Where(i => i.IniIngCod == iniIngCod
                        && i.IniCod == iniCod)
            .FirstOrDefault();

        if (ini != null)
        {
            return ini.IniValor;
        }

        return valorDefault;
    }


    /// <summary>
    /// Writes only the per-user row and never touches the shared Inis table. Each call commits at
    /// once with its own SaveChanges.
    /// </summary>
    public void AtualizaIniUsr(string iniIngCod, string iniCod, string iniDescrs, string valor, string valorDefault)
    {
        if (_smartDbIniContext == null)
        {
            throw new ArgumentNullException(nameof(_smartDbIniContext));
        }

        if (string.IsNullOrEmpty(iniIngCod))
        {
            throw new SmartWarningException("Sessão não informada.");
        }

        if (string.IsNullOrEmpty(iniCod))
        {
            throw new SmartWarningException("Parametro não informado.");
        }

        var iniUsr = _smartDbIniContext.IniUsrs.Where(i => i.IniIngCod == iniIngCod && i.IniCod == iniCod &&
                                                           i.IniUsrLogin.Trim().ToUpper() == _claimsSmart.Usuario.Trim().ToUpper())
            .FirstOrDefault();
        if (iniUsr != null)
        {
            iniUsr.IniValor = valor;
            _smartDbIniContext.IniUsrs.Update(iniUsr);
            _smartDbIniContext.SaveChanges();
            return;
        }

        iniUsr = new IniUsr();
        // The login is stored trimmed and upper-cased, the same normalization the readers apply
        // when matching it.
        iniUsr.IniUsrLogin = _claimsSmart.Usuario.Trim().ToUpper();
        iniUsr.IniIngCod = iniIngCod;
        iniUsr.IniCod = iniCod;
        iniUsr.IniDescr = iniDescrs;
        iniUsr.IniValor = valor;
        // The description and default are written only when inserting. Updating an existing row
        // changes its value alone.
        iniUsr.IniPadrao = valorDefault;
        _smartDbIniContext.IniUsrs.Add(iniUsr);
        _smartDbIniContext.SaveChanges();
    }

    public string GetIni(string iniIngCod, string iniCod)
    {
        // Passing an empty default means a missing setting comes back as an empty string.
        return GetIni(iniIngCod, iniCod, "");
    }

    public string GetIni(DatabaseSmart database, string iniIngCod, string iniCod, string valorDefault)
    {
        var value = GetIni(database, iniIngCod, iniCod);
        // The overload below returns "" when nothing is found, so an empty result falls back to
        // valorDefault.
        if (string.IsNullOrEmpty(value))
        {
            return valorDefault;
        }

        return value;
    }

    public string GetIni(DatabaseSmart database, string iniIngCod, string iniCod)
    {
        if (string.IsNullOrEmpty(iniIngCod))
        {
            throw new SmartWarningException("Sessão não informada.");
        }

        if (string.IsNullOrEmpty(iniCod))
        {
            throw new SmartWarningException("Parametro não informado.");
        }

        // UNION ALL fetches user rows and shared rows in one round trip. There is no ORDER BY, so
        // the value used is simply the first row the database returns.
        var query = $"" +
                    $"select ini_valor as IniValor from ini_usr where ini_ing_cod = :iniIngCod and ini_cod = :iniCod and upper(ini_usr_login) = :usr ";
        query += "UNION ALL ";
        query += "select ini_valor as IniValor from ini where ini_ing_cod = :iniIngCod and ini_cod = :iniCod ";
        var dado = new DynamicParameters();
        dado.Add("iniIngCod", iniIngCod);
        dado.Add("iniCod", iniCod);
        // With no claims, an empty string is bound as the user. The login here is upper-cased but
        // not trimmed, unlike in the EF lookups.
        dado.Add("usr", _claimsSmart == null ? "" : _claimsSmart.Usuario.ToUpper()); 
        List<Smart.Database.Models.Ini> listaIni =  database.QueryDynamic<Smart.Database.Models.Ini>(query, dado);
        if (listaIni != null && listaIni.Count>0)
        {
            return listaIni[0].IniValor;
        }
        return "";
    }
}
