/*
 * Decides whether a login may use a function code by reading user, group, access and override
 * tables, with a fresh context for each check. The list overload, the single-code overload and the
 * async wrapper each take the login from claim.Usuario when it is empty, then call BuscaPermissao.
 * That method tries these steps in order: a hard-coded open code, the user lookup, an
 * open-by-default path for codes with no rules, group membership within a validity window, and
 * finally the user's own group level combined with per-user allow or deny rows.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.IdentityModel.Tokens;
using Smart.Business.DTO.ControleDeAcesso;
using Smart.Business.Service;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Database.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smart.Business.BLL.ControleDeAcesso
{
    public class BLLControleDeAcesso : BLL
    {
        /// <summary>
        /// This is a factory rather than a context, so each BuscaPermissao call creates and
        /// disposes its own context in a using block.
        /// </summary>
        private readonly IDbContextFactory<SmartDbControleAcessoContext> _smartDbControleAcessoContext;

        public BLLControleDeAcesso(
             IDbContextFactory<SmartDbControleAcessoContext> controleAcessoContextFactory,
             RTF rtf,
             IServiceProvider serviceProvider,
             DatabaseSmart databaseSmart,
             SmartDbContextFactory dbFactory,
             InfoBancoService infoBancoService,
             IRequestContext iRequestContext,
             IMemoryCache memoryCache,
             SmartDbIniContext smartDbIniContext,
             SmartDbServiceContext smartDbServiceContext,
             SmartDbAudContext smartDbAudContext) : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {
            _smartDbControleAcessoContext = controleAcessoContextFactory;
        }

        /// <summary>
        /// Sets autorizado on each passed item in place and returns the same list. An empty filter
        /// comes back empty without touching the database.
        /// </summary>
        public List<DTOControleDeAcesso> BuscarPermissao(string login, List<DTOControleDeAcesso> filtro)
        {
            if (login.IsNullOrEmpty())
            {
                login = claim.Usuario;
            }

            foreach (var item in filtro)
            {
                item.autorizado = BuscaPermissao(login, item.FncCod);
            }
            return filtro;
        }

        /// <summary>
        /// Wraps a single check in a new DTO that carries the code and the result.
        /// </summary>
        public DTOControleDeAcesso BuscarPermissao(string login, string fncCod)
        {
            if (login.IsNullOrEmpty())
            {
                login = claim.Usuario;
            }

            return new DTOControleDeAcesso
            {
                FncCod = fncCod,
                autorizado = BuscaPermissao(login, fncCod)
            };
        }

        /// <summary>
        /// Nothing is awaited, so the check runs on the calling thread and the returned task is
        /// already complete.
        /// </summary>
        public async Task<bool> BuscaPermissaoAsync(string login, string fncCod)
        {
            if (login.IsNullOrEmpty())
            {
                login = claim.Usuario;
            }

            return BuscaPermissao(login, fncCod);
        }

        public bool BuscaPermissao(string login, string fncCod)
        {
            if (login.IsNullOrEmpty())
            {
                login = claim.Usuario;
            }

            // A code matched here returns true before the user is looked up, so even an unknown
            // login passes.
            if (IsAcessoImediato(login, fncCod))
            {
                return true;
            }

            using (SmartDbControleAcessoContext _smartDbControleAcessoContext = this._smartDbControleAcessoContext.CreateDbContext())
            {
                // The login match ignores case. A missing user is denied everything past the
                // immediate-access check.
                Usr? usuario = _smartDbControleAcessoContext.Usrs
               .Where(u => u.UsrLogin.ToLower() == login.ToLower())
               .FirstOrDefault();

                if (usuario == null)
                {
                    return false;
                }

                // Takes the first access rule for the code from any group. It is used only by the
                // group-membership step below.
                Acs? acesso = _smartDbControleAcessoContext.Acs
                                    .Where(a => a.AcsFncCod == fncCod).FirstOrDefault();

                Uaf? uaf = null;
                if (acesso == null)
                {
                    // Runs only when no access rule exists. It matches override rows for the code
                    // from any user, only to tell whether the code is governed at all.
                    uaf = _smartDbControleAcessoContext.Uafs
                 .Where(u => u.UafFncCod == fncCod).FirstOrDefault();
                }

                // With neither access rules nor overrides, the code is open unless its function
                // row is blocked with "S". A code with no function row is allowed as well.
                if (acesso == null && uaf == null)
                {
                    Fnc? func = _smartDbControleAcessoContext.Fncs
                      .Where(f => f.FncCod == fncCod)
                      .FirstOrDefault();

                    if (func != null && func.FncBloq == "S")
                    {
                        return false;
                    }
                    return true;
                }

                if (acesso != null)
                {
                    // The group counts only while its logical-delete flag is "N".
                    bool IsGrpAtivo = _smartDbControleAcessoContext.Grps
                                                .Where(g => g.GrpCod == acesso.AcsGrpCod && g.GrpDelLogica == "N")
                                                .FirstOrDefault() != null;
                    if (IsGrpAtivo)
                    {
                        // Membership grants access when the user's level in that group is at least
                        // the rule's level and now falls between the start and end dates. Falling
                        // through here does not deny access, because the primary-group check still
                        // runs.
                        if (_smartDbControleAcessoContext.Usgs
                            .Where(u => u.UsgUsrLogin == login &&
                                      u.UsgGrpCod == acesso.AcsGrpCod &&
                                      Convert.ToInt32(u.UsgNivel) >= Convert.ToInt32(acesso.AcsNivel)
                                      && DateTime.Now >= u.UsgDtIniVigencia && DateTime.Now <= u.UsgDtFimVigencia)
                                .FirstOrDefault() != null)
                        {
                            return true;
                        }

                    }
                }

                // Looks for an access rule for the code tied to the user's primary group UsrGrp,
                // again only for groups that are not logically deleted.
                var usuarioPermissoes = _smartDbControleAcessoContext.Acs
                                    .Where(acs => acs.AcsFncCod == fncCod && acs.AcsGrpCod == usuario.UsrGrp
                                    && acs.AcsGrpCodNavigation.GrpDelLogica == "N")
                                    .Select(acs => new
                                    {
                                        acs.AcsFncCod,
                                        acs.AcsGrpCod,
                                        acs.AcsNivel
                                    })
                                    .FirstOrDefault();

                if (usuarioPermissoes != null)
                {
                    // Levels are stored as text and parsed as integers, so a non-numeric value
                    // throws FormatException. For example, UsrNivel "5" against AcsNivel "3" takes
                    // the allow-unless-denied branch, while "2" against "3" needs an explicit
                    // grant.
                    if (int.Parse(usuario.UsrNivel) >= int.Parse(usuarioPermissoes.AcsNivel))
                    {
                        // Any "N" override that is current, or that lacks either date, revokes the
                        // access the level would give.
                        List<Uaf> uafSingle = _smartDbControleAcessoContext.Uafs
                       .Where(uaf => uaf.UafFncCod == fncCod && uaf.UafUsrLogin == login
                       && uaf.UafIndAcesso == "N"
                       && ((DateTime.Now >= uaf.UafDtIniVigencia && DateTime.Now <= uaf.UafDtFimVigencia) ||
                       (uaf.UafDtIniVigencia == null || uaf.UafDtFimVigencia == null)))
                       .AsNoTracking()
                       .ToList();

                        if (uafSingle.Count > 0)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // Below the required level, only an "S" override that is current or
                        // undated lets the user in.
                        List<Uaf> uafSingle = _smartDbControleAcessoContext.Uafs
                      .Where(uaf => uaf.UafFncCod == fncCod && uaf.UafUsrLogin == login
                      && uaf.UafIndAcesso == "S"
                      && ((DateTime.Now >= uaf.UafDtIniVigencia && DateTime.Now <= uaf.UafDtFimVigencia) ||
                      (uaf.UafDtIniVigencia == null || uaf.UafDtFimVigencia == null)))
                      .AsNoTracking()
                      .ToList();

                        if (uafSingle.Count == 0)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    // With no rule for the user's group, access rests solely on an "S" override
                    // that is current or missing a date.
                    List<Uaf> uafSingle = _smartDbControleAcessoContext.Uafs
                        .Where(uaf => uaf.UafFncCod == fncCod && uaf.UafUsrLogin == login
                        && uaf.UafIndAcesso == "S"
                        && ((DateTime.Now >= uaf.UafDtIniVigencia && DateTime.Now <= uaf.UafDtFimVigencia) ||
                        (uaf.UafDtIniVigencia == null || uaf.UafDtFimVigencia == null)))
                        .AsNoTracking()
                        .ToList();

                    if (uafSingle.Count == 0)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// Depends only on the function code, compared ignoring case, so "cpg_aut" also matches.
        /// </summary>
        private bool IsAcessoImediato(string login, string fncCod)
        {
            return fncCod.Equals("CPG_AUT", StringComparison.OrdinalIgnoreCase);
        }
    }
}
