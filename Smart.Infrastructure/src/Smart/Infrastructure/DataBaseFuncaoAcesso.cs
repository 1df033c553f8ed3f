/*
 * Decides whether a user login may use a function code by working through the access tables with
 * Dapper, stopping at the first rule that settles the answer. The public overloads feed one
 * private routine. A hard-coded function code is let through before any database work. The user
 * row supplies the group and level, and a session group can replace that group. After that come
 * checks for unrestricted or blocked functions, a group membership that is within its validity
 * dates, the user's level against the level the function requires, and finally per-user allow or
 * deny exceptions in uaf.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Microsoft.Extensions.DependencyInjection;

namespace Smart.Infrastructure
{



    /// <summary>
    /// Instances hold no per-call state, so the same object can serve many checks, and each check
    /// opens its own DI scope.
    /// </summary>
    public class DataBaseFuncaoAcesso
    {
        /// <summary>
        /// Used to create a fresh scope per validation so each check resolves its own
        /// DatabaseSmart.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;
        private readonly InfoBancoService _infoBancoService;

        // Construtor com IServiceProvider para acessar o DatabaseSmart
        public DataBaseFuncaoAcesso(IServiceProvider serviceProvider, InfoBancoService infoBancoService)
        {
            _serviceProvider = serviceProvider;
            _infoBancoService = infoBancoService;
        }


        //* FUNÇÃO DE CONFERÊNCIA */
        public bool ValidarFuncaoAcesso(string usr_login, string fnc_cod)
        {
            // Without a session group, the group always comes from the usr row.
            return ValidarFuncaoAcessoInterno(usr_login, fnc_cod, null);
        }

        public bool ValidarFuncaoAcesso(string usr_login, string grpCodSessao, string fnc_cod)
        {
            // A non-empty grpCodSessao replaces the group read from usr, but only for the
            // group-level check further down.
            return ValidarFuncaoAcessoInterno(usr_login, fnc_cod, grpCodSessao);
        }

        /// <summary>
        /// Returns true or false, or throws if the login has no usr row or if any query or
        /// conversion fails.
        /// </summary>
        private bool ValidarFuncaoAcessoInterno(string usr_login, string fnc_cod, string grpCodSessao)
        {
            try
            {
                // Matches only by function code (case-insensitive), so no database is touched and
                // even an unknown login passes for that code.
                if (IsAcessoImediato(usr_login, fnc_cod))
                {
                    return true;
                }

                bool bRetorno = false;
                int nAccess = 0;
                var dtAgora = DateTime.Now;
                DateTime dtAux = DateTime.MinValue;
                var rNivelUsuario = string.Empty;
                var rNivelAcesso = string.Empty;
                var szGrpCod = string.Empty;
                var rBloqFnc = string.Empty;
                var szUafUsrLogin = string.Empty;
                var szUsrGrp = string.Empty;


                // The Dapper parameter names match the :names in the SQL without the colon, so
                // each key added below must keep that spelling.
                string commandText = "SELECT usr_login, usr_grp, usr_nivel FROM usr WHERE (usr_login = :p_usrlogin)";

                var parameters = new DynamicParameters();
                parameters.Add("p_usrlogin", usr_login);


                // Disposing the scope at the end of the method releases the resolved
                // DatabaseSmart, so the connection object never outlives one check.
                using var scope = _serviceProvider.CreateScope();

                DatabaseSmart _conexao = scope.ServiceProvider.GetRequiredService<DatabaseSmart>();

                List<dynamic> resultado1 = _conexao.QueryDynamic<dynamic>(commandText, parameters);

                // If the login matches more than one row, the loop keeps the group and level of
                // the last one.
                if (resultado1.Count > 0)
                {
                    foreach (dynamic rUsuario in resultado1)
                    {
                        szUsrGrp = rUsuario.usr_grp;
                        rNivelUsuario = rUsuario.usr_nivel;

                    }
                }
                else

                {
                    // Raised inside the try, so the caller receives it as the plain Exception
                    // rethrown by the catch block, with the same message.
                    throw new Exception("Usuário não localizado.");
                }


                if (!string.IsNullOrEmpty(grpCodSessao))
                {
                    szUsrGrp = grpCodSessao;
                }

                // Only the row count matters here. The group and level read in the loop are
                // overwritten by the later acs query before they are used.
                commandText = "SELECT acs_grp_cod, acs_nivel FROM acs WHERE (acs_fnc_cod = :p_fnccod)";

                parameters = new DynamicParameters();
                parameters.Add("p_fnccod", fnc_cod);

                List<dynamic> resultado2 = _conexao.QueryDynamic<dynamic>(commandText, parameters);

                // A function with acs rows goes on to the group checks. Without acs rows, uaf is
                // checked next to see whether any user-specific rule exists.
                nAccess = resultado2.Count;
                if (nAccess > 0)
                {
                    foreach (dynamic rAcesso in resultado2)
                    {
                        szGrpCod = rAcesso.acs_grp_cod;
                        rNivelAcesso = rAcesso.acs_nivel;
                    }
                }

                if (nAccess == 0)
                {
                    //Procura permissão para o Usuario
                    commandText = "SELECT uaf_usr_login FROM uaf WHERE (uaf_fnc_cod = :p_fnccod)";

                    parameters = new DynamicParameters();
                    parameters.Add("p_fnccod", fnc_cod);

                    List<dynamic> resultado3 = _conexao.QueryDynamic<dynamic>(commandText, parameters);

                    nAccess = resultado3.Count;
                    if (nAccess > 0)
                    {
                        foreach (dynamic rAcesso in resultado3)
                        {
                            szUafUsrLogin = rAcesso.uaf_usr_login;
                        }

                    }
                }

                // With no acs and no uaf rows, the function has no access rules, and only the fnc
                // block flag decides the result.
                if (nAccess == 0)
                {
                    // Procura Fnc para verificar status do bloqueio
                    commandText = "SELECT fnc_bloq FROM fnc WHERE (fnc_cod = :p_fnccod)";

                    parameters = new DynamicParameters();
                    parameters.Add("p_fnccod", fnc_cod);

                    List<dynamic> resultado3 = _conexao.QueryDynamic<dynamic>(commandText, parameters);
                    nAccess = resultado3.Count;
                    if (nAccess > 0)
                    {
                        foreach (dynamic rAcesso in resultado3)
                        {
                            rBloqFnc = rAcesso.fnc_bloq;
                        }

                        // Only the exact, case-sensitive "S" blocks. Any other value, including an
                        // empty string, allows access.
                        if (rBloqFnc.Equals("S"))
                        {
                            bRetorno = false;
                        }
                        else
                        {
                            bRetorno = true;
                        }
                    }

                    else
                    {
                        // A function code missing from fnc is treated as unrestricted and returns
                        // true.
                        bRetorno = true;      // Função não resrtita;
                    }
                    return bRetorno;
                }


                // max(1) without GROUP BY always yields one row, holding 1 if some membership
                // matches and NULL otherwise. For that reason the row count alone cannot grant
                // access.
                commandText = "SELECT max(1) nAccess " +
                                                                 "FROM usg, acs, grp " +
                                                                 "WHERE usg_usr_login = :p_usrlogin AND " +
                                                                    "acs_fnc_cod = :p_fnccod  AND " +
                                                                    "usg_grp_cod = acs_grp_cod AND " +
                                                                    " usg_nivel >= acs_nivel AND " +
                                                                    " acs_grp_cod = grp_cod AND " +
                                                                    " grp_del_logica = 'N' AND " +
                                                                    " (:dtAgora >= usg_dt_ini_vigencia AND :dtAgora <= usg_dt_fim_vigencia)";


                parameters = new DynamicParameters();
                parameters.Add("p_fnccod", fnc_cod);
                parameters.Add("p_usrlogin", usr_login);
                // The same local time is used for every validity comparison in this call, so all
                // checks see one consistent instant.
                parameters.Add("dtAgora", dtAgora);

                List<dynamic> resultado4 = _conexao.QueryDynamic<dynamic>(commandText, parameters);

                nAccess = resultado4.Count;
                if (nAccess > 0)
                {
                    foreach (dynamic rAcesso in resultado4)
                    {
                        // A NULL from max becomes 0, so only a real membership match returns true
                        // here.
                        int nValorAcesso = rAcesso.nAccess ?? 0;
                        if (nValorAcesso == 1)
                        {
                            bRetorno = true;
                            return bRetorno;
                        }
                    }
                }




                // Falls back to the single group from usr, or from the session, and ignores usg
                // membership dates. It finds the level the function requires for that group.
                commandText = "SELECT acs_fnc_cod, acs_grp_cod, acs_nivel FROM acs, grp " +
                               "WHERE ( acs_fnc_cod = :p_fnccod ) AND " +
                                   "( acs_grp_cod = :usrgrp ) AND " +
                                   "( acs_grp_cod = grp_cod ) AND " +
                                   "( grp_del_logica = 'N' )";


                parameters = new DynamicParameters();
                parameters.Add("p_fnccod", fnc_cod);
                // If several acs rows match, the last row's level is the one compared.
                parameters.Add("usrgrp", szUsrGrp);

                List<dynamic> resultado5 = _conexao.QueryDynamic<dynamic>(commandText, parameters);

                nAccess = resultado5.Count;

                if (nAccess > 0)
                {
                    foreach (dynamic rAcesso in resultado5)
                    {
                        szGrpCod = rAcesso.acs_grp_cod;
                        rNivelAcesso = rAcesso.acs_nivel;
                    }
                }

                // If no non-deleted acs row exists for this group, the only way in is an allow
                // exception in uaf.
                if ((nAccess > 0))
                {
                    // Both levels are parsed as integers, and null counts as 0. For example, user
                    // "3" against required "5" gives 3 >= 5, which is false, so the
                    // allow-exception branch runs. Non-numeric text throws a FormatException,
                    // which is rethrown by the catch block.
                    if ((rNivelUsuario != null ? int.Parse(rNivelUsuario) : 0) >= (rNivelAcesso != null ? int.Parse(rNivelAcesso) : 0))        // Verifica o nivel de acesso
                    {

                        // A user whose level is high enough can still be denied by a uaf row with
                        // uaf_ind_acesso 'N'. A null start or end date leaves that side of the
                        // validity window open.
                        commandText = "SELECT uaf_usr_login " +
                                          "FROM uaf " +
                                         " WHERE (uaf_fnc_cod = :p_fnccod) AND " +
                                         " (uaf_usr_login = :p_usrlogin) AND " +
                                         " (uaf_ind_acesso = 'N') AND " +
                                         " (uaf_dt_ini_vigencia is null OR :dtAgora >= uaf_dt_ini_vigencia) AND (uaf_dt_fim_vigencia is null OR :dtAgora <= uaf_dt_fim_vigencia)";

                        parameters = new DynamicParameters();
                        parameters.Add("p_fnccod", fnc_cod);
                        parameters.Add("p_usrlogin", usr_login);
                        parameters.Add("dtAgora", dtAgora);

                        List<dynamic> resultado6 = _conexao.QueryDynamic<dynamic>(commandText, parameters);

                        nAccess = resultado6.Count;
                        // Any matching deny row within its validity window refuses access.
                        if (nAccess > 0)
                        {
                            dynamic registro = resultado6.FirstOrDefault();
                            usr_login = registro.uaf_usr_login;
                            bRetorno = false;
                        }
                        else
                        {
                            bRetorno = true;
                        }
                    }



                    else   // Verifica se existe acesso excessão;
                    {
                        // A user whose level is too low is let in only by an allow row with
                        // uaf_ind_acesso 'S' whose validity window covers now.
                        commandText = "SELECT uaf_usr_login " +
                                          "FROM uaf " +
                                         " WHERE (uaf_fnc_cod = :p_fnccod) AND " +
                                         " (uaf_usr_login = :p_usrlogin) AND " +
                                         " (uaf_ind_acesso = 'S') AND " +
                                         " (uaf_dt_ini_vigencia is null OR :dtAgora >= uaf_dt_ini_vigencia) AND (uaf_dt_fim_vigencia is null OR :dtAgora <= uaf_dt_fim_vigencia)";


                        parameters = new DynamicParameters();
                        parameters.Add("p_fnccod", fnc_cod);
                        parameters.Add("p_usrlogin", usr_login);
                        parameters.Add("dtAgora", dtAgora);

                        List<dynamic> resultado7 = _conexao.QueryDynamic<dynamic>(commandText, parameters);

                        nAccess = resultado7.Count;
                        if (nAccess > 0)
                        {
                            dynamic registro = resultado7.FirstOrDefault();
                            usr_login = registro.uaf_usr_login;

                            bRetorno = true;
                        }
                        else
                        {
                            bRetorno = false;
                        }
                    }
                }
                else			// Se o protocolo de acesso for maior que o disponibilizado pesquisa se existe excessão para o usuario
                {
                    // Same allow-exception query as the low-level branch, used here when the
                    // user's group has no usable acs row for the function.
                    commandText = "SELECT uaf_usr_login " +
                                            "FROM uaf " +
                                    " WHERE (uaf_fnc_cod = :p_fnccod) AND " +
                                    " (uaf_usr_login = :p_usrlogin) AND " +
                                    " (uaf_ind_acesso = 'S') AND " +
                                    " (uaf_dt_ini_vigencia is null OR :dtAgora >= uaf_dt_ini_vigencia) AND (uaf_dt_fim_vigencia is null OR :dtAgora <= uaf_dt_fim_vigencia)";

                    parameters = new DynamicParameters();
                    parameters.Add("p_fnccod", fnc_cod);
                    parameters.Add("p_usrlogin", usr_login);
                    parameters.Add("dtAgora", dtAgora);

                    List<dynamic> resultado8 = _conexao.QueryDynamic<dynamic>(commandText, parameters);

                    nAccess = resultado8.Count;
                    if (nAccess > 0)
                    {

                        dynamic registro = resultado8.FirstOrDefault();
                        usr_login = registro.uaf_usr_login;

                        bRetorno = true;
                    }
                    else
                    {
                        bRetorno = false;
                    }
                }

                // Reached only through the acs-based group and level rules. The earlier shortcuts
                // have already returned.
                return bRetorno;
            }
            catch (Exception e)
            {
                // Only the message is kept, so callers always receive a base Exception without the
                // original type or stack trace.
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Static and independent of the database, so it can be called without an instance. The
        /// login argument is not consulted. A null fncCod throws a NullReferenceException.
        /// </summary>
        public static bool IsAcessoImediato(string login, string fncCod)
        {
            return fncCod.Equals("CPG_AUT", StringComparison.OrdinalIgnoreCase);
        }

    }
}
