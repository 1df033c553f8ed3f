/*
 * Keeps gr_ses rows for "pepsmart" web sessions and checks how many workstations are in use
 * against a licensed limit. A caller registers a session with RegistrarSessao, keeps it alive with
 * Pulso, and ends it with FecharSessao or Kill, while KillExpiradas closes sessions whose last
 * pulse is older than a configured interval. ValidarQuantidadeLicencas joins the checks:
 * GetNumEstacoes derives the limit from the cfg row through MD5Crypt, and GetNumEstacoesAtivas
 * expires stale sessions and then adds up gr_web rows, other active machines and machines with
 * activity today. Each method opens and disposes its own context from the factory, so no tracked
 * entity is carried from one call to the next.
 */
#define _CS

using Dapper;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using Smart.Api.Service;
using Smart.Business.Service;
using Smart.Business.UTIL;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Database.Service;
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Text;
namespace Smart.Business.BLL.GrSess
{
    /// <summary>
    /// Uses members inherited from BLL: _ini for configuration keys, _fusoHorario for the unit's
    /// current time, _contadorTabela for new ids, and _databaseSmart and _infoBancoService for raw
    /// queries.
    /// </summary>
    public class BLLGrSes : BLL
    {

        /// <summary>
        /// Every method creates a short-lived context from this factory inside a using block and
        /// never keeps one between calls.
        /// </summary>
        private readonly IDbContextFactory<SmartDbusuarioContext> _smartDbusuarioContextFactory;

        /// <summary>
        /// Copies the request's claim into this object, and into _rtf and _ini only when they hold
        /// none yet, so a claim already set there is not overwritten.
        /// </summary>
        public BLLGrSes(IDbContextFactory<SmartDbusuarioContext> smartDbusuarioContextFactory, RTF rtf, IServiceProvider serviceProvider, DatabaseSmart databaseSmart, SmartDbContextFactory dbFactory, InfoBancoService infoBancoService, IRequestContext iRequestContext, Microsoft.Extensions.Caching.Memory.IMemoryCache memoryCache, SmartDbIniContext smartDbIniContext, SmartDbServiceContext smartDbServiceContext, SmartDbAudContext smartDbAudContext) : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {
            _smartDbusuarioContextFactory = smartDbusuarioContextFactory;
            // With no request context or no claim, nothing is set here, and SetClaimSmart can fill
            // the claims later.
            if (iRequestContext != null && iRequestContext.ClaimSmart != null)
            {

                claim = iRequestContext.ClaimSmart;
                if (_rtf._claim == null)
                {
                    _rtf.SetClaim(iRequestContext.ClaimSmart);
                }
                if (_ini._claimsSmart == null)
                {
                    _ini.setClaimSmart(iRequestContext.ClaimSmart);
                }
            }
        }

        /// <summary>
        /// Fills only empty claim slots. For _rtf and _ini, a claim whose Ambiente is null also
        /// counts as empty and is replaced.
        /// </summary>
        public void SetClaimSmart(ClaimsSmart claimSmart)
        {
            if (this.claim == null) this.claim = claimSmart;
            if (_rtf._claim == null || (_rtf._claim != null && _rtf._claim.Ambiente == null)) _rtf._claim = claimSmart;
            if (_ini._claimsSmart == null || (_ini._claimsSmart != null && _ini._claimsSmart.Ambiente == null)) _ini._claimsSmart = claimSmart;
        }
        /// <summary>
        /// Verifica se o id da sessão atual se encontra na gr_ses
        /// </summary>
        /// <param name="login"></param>
        /// <returns>O id da sessão</returns>
        public string GetSessionId(string login)
        {
            // Returns the lowest id among the login's active pepsmart sessions as text, or "" when
            // there is none.
            using (var _smartDbContext = _smartDbusuarioContextFactory.CreateDbContext())
            {
                int? menorId;
                string gr_ses_server_name = (Environment.MachineName);
                // For this one login, a value is returned only when more than two active sessions
                // exist on this server. With active ids 10, 12 and 15 it returns "10"; with two
                // sessions it returns "".
                if (login.ToUpper() == "ALNORA")
                {
                    if (_smartDbContext.GrSess.Count(b => b.GrSesServerName == gr_ses_server_name && b.GrUsrLogin == login && b.GrSesAplCod == "pepsmart" && b.GrSesStatus == "A") > 2)
                        menorId = _smartDbContext.GrSess.Where(a => a.GrSesServerName == gr_ses_server_name && a.GrUsrLogin == login && a.GrSesAplCod == "pepsmart" && a.GrSesStatus == "A")
                                .Min(a => a.GrSesId);
                    else
                        menorId = null;
                }
                else
                {
                    // LIC_SERVER defaults to "S", which limits the search to rows from this
                    // machine's name; any other value searches sessions on every server.
                    if (_ini.GetIni("WEB", "LIC_SERVER", "S") == "S")
                    {
                        // The cast to int? makes Min return null on an empty set instead of
                        // throwing, which the null check below turns into "".
                        menorId = _smartDbContext.GrSess
                            .Where(a => a.GrSesServerName == gr_ses_server_name && a.GrUsrLogin == login && a.GrSesAplCod == "pepsmart" && a.GrSesStatus == "A")
                            .Min(a => (int?)a.GrSesId);
                    }
                    else
                    {
                        menorId = _smartDbContext.GrSess
                           .Where(a => a.GrUsrLogin == login && a.GrSesAplCod == "pepsmart" && a.GrSesStatus == "A")
                           .Min(a => (int?)a.GrSesId);
                    }
                }

                if (menorId != null)
                    return menorId.ToString();
                else
                    return "";
            }
        }
        /// <summary>
        /// Remove os registros em gr_web para este servidor com w3wp diferentes do atual
        /// </summary>
        /// <returns></returns>
        public bool Clean()
        {
            // Any exception returns false, and Count then reports -1.
            try
            {
                using (var _smartDbContext = _smartDbusuarioContextFactory.CreateDbContext())
                {
                    string gr_ses_server_name = (Environment.MachineName);
                    // First marks for removal every gr_web row whose last action is earlier than
                    // the unit's current time.
                    DateTime dt = _fusoHorario.ObterHoraUnidade();
                    var grw = _smartDbContext.GrWebs.Where(w => w.GrWebDthrLastAction < dt).ToList();
                    _smartDbContext.GrWebs.RemoveRange(grw);

                    // Next removes this server's rows that carry another process id or none, so
                    // rows left by an earlier host process are dropped.
                    int gr_web_w3wp_pid = GetW3wpId();

                    // Remove os registros em gr_web para este servidor com o w3wp
                    // anterior diferente do atual
                    grw = _smartDbContext.GrWebs
                    .Where(w => w.GrWebServerName.Equals(gr_ses_server_name) && (w.GrWebW3wpPid != gr_web_w3wp_pid || w.GrWebW3wpPid == null)).ToList();
                    _smartDbContext.GrWebs.RemoveRange(grw);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }
        /// <summary>
        /// Retorna a quantidade de registros em gr_web
        /// </summary>
        /// <returns></returns>
        public int Count()
        {
            // Returns -1 when Clean fails, 0 when SW_LIC is "N", and otherwise the number of
            // gr_web rows. GetNumEstacoesAtivas treats a negative result as failure.
            using (var _smartDbContext = _smartDbusuarioContextFactory.CreateDbContext())
            {
                int val = 0;

                if (!Clean())
                {
                    val = -1;
                    return val;
                }

                if (_ini.GetIni("SMART", "SW_LIC", "S") == "N")
                {
                    val = 0;
                }
                else
                {
                    val = _smartDbContext.GrWebs.Count();
                }
                return val;
            }
        }
        /// <summary>
        /// Recupera o ID do processo de Host Web
        /// </summary>
        /// <returns></returns>
        public int GetW3wpId()
        {
            // The id stays 0 if reading the current process throws. RegistrarSessao stores this
            // id, and Clean compares gr_web rows against it.
            int gr_web_w3wp_pid = 0;

            try
            {
                gr_web_w3wp_pid = Process.GetCurrentProcess().Id;
                return gr_web_w3wp_pid;
            }
            catch (Exception)
            {
                return gr_web_w3wp_pid;
            }
        }
        /// <summary>
        /// Recupera o limite de estações licenciadas
        /// </summary>
        /// <param name="erro">Saída de informações de erro</param>
        /// <returns>O limite de estações</returns>
        public int GetNumEstacoes(out string erro)
        {

            using (var _smartDbContext = _smartDbusuarioContextFactory.CreateDbContext())
            {
                // Every failure path sets erro and returns -1. ValidarQuantidadeLicencas tests
                // erro's length, not the number.
                erro = string.Empty;
                Cfg cfg = _smartDbContext.Cfgs.FirstOrDefault();
                string cfg1 = cfg.Cfg1;
                string cfg2 = cfg.Cfg2;
                string cfg3 = cfg.Cfg3;
                decimal? cfgCltCodMw20 = cfg.CfgCltCodMw20;
                string cfgEmp = cfg.CfgEmp.Trim();
                DateTime? cfgDtBase = cfg.CfgDtBase;

                string ret_estacao = string.Empty;
                string ret_limite = string.Empty;
                string ret_chave = string.Empty;
                // Suffix added to the mismatch messages below.
                string err = "Execute o DBSync, versão 8.1 ou superior.";

                // All three cfg keys and the client code must be present before any derivation
                // takes place.
                if (cfg1 == null || cfg2 == null)
                {
                    erro = "Licenciamento de estações não definido.";
                    return -1;
                }
                if (cfg3 == null)
                {
                    erro = "Licenciamento de estações não definido. (2)";
                    return -1;
                }
                if (!cfgCltCodMw20.HasValue)
                {
                    erro = "Código do cliente não definido. Contacte a Velvibex para realizar o cadastramento do código.";
                    return -1;
                }

                int rt = 0;
                // The derived key is both the input to the checksums below and the source of the
                // limit, which is read from the text before its first 'A'.
                string chave = MD5Crypt.FCripSenha(cfgCltCodMw20.ToString(), cfg1);
                string dwType = "";
                uint flags_decript = 32771u;
                byte[] pbyIn = Encoding.Default.GetBytes(chave);
                // ret_limite is the checksum of the key alone, and it must match cfg2 at the check
                // further down.
                rt = MD5Crypt.Crypto(flags_decript, 16, pbyIn, out ret_limite, out dwType);

                if (rt != 1)
                {
                    erro = "Erro ao recuperar dados estações[1]";
                    return -1;
                }

                // ret_estacao and ret_chave are checksums of the key plus "A" plus the trimmed
                // company code, taken untrimmed and trimmed. cfg3 must equal one of them, ignoring
                // case.
                string temp = chave + "A" + cfgEmp;
                pbyIn = Encoding.Default.GetBytes(temp);
                MD5Crypt.Crypto(flags_decript, 16, pbyIn, out ret_estacao, out dwType);

                if (rt != 1)
                {
                    erro = "Erro ao recuperar dados estações[2]";
                    return -1;
                }

                pbyIn = Encoding.Default.GetBytes(temp.Trim());
                rt = MD5Crypt.Crypto(flags_decript, 16, pbyIn, out ret_chave, out dwType);
                if (rt != 1)
                {
                    erro = "Erro ao recuperar dados estações[3]";
                    return -1;
                }

                if (ret_estacao.ToUpper() != cfg3.ToUpper() && ret_chave.ToUpper() != cfg3.ToUpper())
                {
                    erro = "Chave de limite alterada. (" + cfgEmp + ") " + err;
                    return -1;
                }
                if (ret_limite.ToUpper() != cfg2.ToUpper())
                {
                    erro = "Chave de limite alterada." + err;
                    return -1;
                }

                // pos_a must be greater than 0 so at least one character comes before 'A'. A key
                // such as "25A…" gives a limit of 25. A key that starts with 'A' falls to the "not
                // found" message.
                int pos_a = chave.IndexOf('A');
                if (pos_a > 0)
                {
                    cfg1 = chave.Substring(0, pos_a);
                    if (int.TryParse(cfg1, out int limite_estacoes))
                    {
                        return limite_estacoes;
                    }
                    else
                    {
                        erro = "Limite não reconhecido." + err;
                        return -1;
                    }

                }
                else
                {
                    erro = "Caractere 'A' não encontrado." + err;
                    return -1;
                }
            }
        }
        /// <summary>
        /// Verifica se já atingiu o máximo de estações licenciadas
        /// </summary>
        /// <param name="erro">Saída de informações de erro</param>
        /// <returns>A quantidade de licença utilizada</returns>
        public int GetNumEstacoesAtivas(out string erro)
        {
            using (var _smartDbContext = _smartDbusuarioContextFactory.CreateDbContext())
            {
                erro = string.Empty;

                int gr_eqp_cnt = 0;

                // Expired sessions are closed first so they do not count. If that fails, a very
                // large count is returned together with erro.
                if (!KillExpiradas())
                {
                    gr_eqp_cnt = 999999999;
                    erro = "Erro ao finalizar as sessoes.";
                    return gr_eqp_cnt;
                }

                // Starts from the gr_web row count. When Count fails, -1 is returned with erro
                // left empty.
                gr_eqp_cnt = Count();
                if (gr_eqp_cnt < 0)
                {
                    gr_eqp_cnt = -1;
                    return gr_eqp_cnt;
                }
                string computernameAtual = (Environment.MachineName);
                DateTime dtHoje = _fusoHorario.ObterHoraUnidade();
                // Today's window runs from midnight to 23:59:59 in the unit's time.
                dtHoje = new DateTime(dtHoje.Year, dtHoje.Month, dtHoje.Day);
                DateTime dtHojeF = dtHoje.AddDays(1).AddSeconds(-1);
                try
                {
                    //gr_ses
                    var gr_ses_cnt = _smartDbContext.GrSess.Where(s => s.GrSesEqpNome != computernameAtual && s.GrSesStatus == "A" && s.GrSesDthrPulso != null && s.GrUsrLogin != "ALNORA" && s.GrSesAplCod.ToLower() != "pepsmart").Select(s => s.GrSesEqpNome).Distinct().Count();
                    // Counts other machines that logged on today and have a gr_apl run today whose
                    // last user text is not null and lacks "Fechou", the marker Kill writes.
                    // Machines with an active pulsing session are skipped so they are not counted
                    // twice with the previous query.
                    var gr_eqp_ses_cnt = _smartDbContext.GrEqps.Where(eq => eq.GrEqpDtUltLogonSmart >= dtHoje && eq.GrEqpDtUltLogonSmart <= dtHojeF && eq.GrEqpNome != computernameAtual
                                    && _smartDbContext.GrApls.Any(apl => apl.GrAplEqpNome == eq.GrEqpNome && apl.GrAplDtUltExec >= dtHoje && apl.GrAplDtUltExec <= dtHojeF && !EF.Functions.Like(apl.GrAplUltUsrExec, "%Fechou%") && apl.GrAplUltUsrExec != null)
                                    && !_smartDbContext.GrSess.Any(ses => ses.GrSesEqpNome == eq.GrEqpNome && ses.GrSesStatus == "A" && ses.GrSesDthrPulso != null)).Count();
                    // For example, 3 gr_web rows, 2 machines from the first query and 1 from the
                    // second give 6.
                    gr_eqp_cnt += gr_ses_cnt + gr_eqp_ses_cnt;

                }
                catch (Exception)
                {
                    // A query failure returns -1 without setting erro.
                    gr_eqp_cnt = -1;
                }

                return gr_eqp_cnt;
            }
        }
        /// <summary>
        /// Realiza o expurgo de registros da gr_ses
        /// </summary>
        /// <returns></returns>
        public bool KillExpiradas()
        {
            try
            {
                using (var _smartDbContext = _smartDbusuarioContextFactory.CreateDbContext())
                {
                    string computerName = Environment.MachineName.ToString();
                    string versao = Smart.Api.Constante.Informacoes.Versao; ;
                    string gr_ses_killer = "pepsmart";
                    // Text stored as the kill observation of each expired session: application,
                    // version and machine.
                    string killed_by = $"{gr_ses_killer} ({versao}) @ {computerName}";
                    _ini.GetIni("SMART", "SES_EXPORT", "N");
                    // SES_EXP is the allowed pulse age and defaults to five minutes.
                    string ini_ses_export = _ini.GetIni("SMART", "SES_EXP", "00:05:00");
                    TimeSpan ts;

                    // If the value does not parse, ts stays TimeSpan.Zero, so any active pepsmart
                    // session whose pulse is earlier than now expires.
                    var res = TimeSpan.TryParse(ini_ses_export, out ts);
                    //a hora vem da aplicacao
                    DateTime tnow = _fusoHorario.ObterHoraUnidade();
                    DateTime horadeagoraMenosTempo = tnow.Subtract(ts);
                    // Loaded without tracking because Kill reloads and saves each row in its own
                    // context.
                    var listOfMsg = _smartDbContext.GrSess.Where(x => x.GrSesStatus.Equals("A") && x.GrSesDthrPulso < horadeagoraMenosTempo && x.GrSesAplCod.Equals(gr_ses_killer)).AsNoTracking().ToList();

                    foreach (var item in listOfMsg)
                    {
                        // Stops at the first failed kill and returns false. Sessions closed before
                        // it stay closed.
                        if (!Kill(item.GrSesId, killed_by))
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Registra a informação em gr_ses para este login
        /// na sessão atual
        /// </summary>
        /// <param name="login">O login do usuário com as sessões em aberto</param>
        public int RegistrarSessao(string login, string remoteaddress, string browser)
        {
            using (var _smartDbContext = _smartDbusuarioContextFactory.CreateDbContext())
            {
                string gr_ses_server_name = (Environment.MachineName);

                var grses = new GrSes();
                // Keeps at most 15 characters, the length of the longest dotted IPv4 address.
                grses.GrSesRemoteAddr = remoteaddress.Length > 15 ? remoteaddress.Substring(0, 15) : remoteaddress;

                // The database session id is read before the insert. int.Parse below throws if it
                // is not numeric.
                string gr_ses_sid = GetSessionBdId();
                grses.GrSesId = _contadorTabela.ObterContador("SES", 0);

                grses.GrSesPid = GetW3wpId();
                grses.GrSesServerName = Environment.MachineName.ToString();
                grses.GrSesDthrIni = _fusoHorario.ObterHoraUnidade();
                // The pulse starts equal to the start time, so KillExpiradas measures expiry from
                // the moment of registration.
                grses.GrSesDthrPulso = grses.GrSesDthrIni;
                grses.GrSesAplCod = "pepsmart";
                grses.GrSesBrowser = browser;
                grses.GrSesVersao = Smart.Api.Constante.Informacoes.Versao.ToString();
                grses.GrUsrLogin = login;
                grses.GrSesStatus = "A";
                // Combines server and session id so each web session counts as its own equipment,
                // for example "WEB01 / 120".
                grses.GrSesEqpNome = grses.GrSesServerName + " / " + grses.GrSesId;
                grses.GrSesSid = int.Parse(gr_ses_sid);
                _smartDbContext.GrSess.Add(grses);
                _smartDbContext.SaveChanges();
                // The returned id is what callers pass to Pulso, AtualizarUtcSessao, FecharSessao
                // and Kill.
                return grses.GrSesId;
            }
        }
        /// <summary>
        /// Acts only on an active row and does nothing when none matches. It stores the UTC value
        /// and restarts both the start time and the pulse.
        /// </summary>
        public void AtualizarUtcSessao(int grSesId)
        {
            using (var _smartDbContext = _smartDbusuarioContextFactory.CreateDbContext())
            {
                var grses = _smartDbContext.GrSess.Where(x => x.GrSesId == grSesId && x.GrSesStatus.Equals("A")).FirstOrDefault();
                if (grses != null)
                {
                    // Pulso later passes this stored value to ObterHoraUnidade when it stamps the
                    // pulse.
                    grses.GrSesUtc = _fusoHorario.ObterUtc();
                    grses.GrSesDthrIni = _fusoHorario.ObterHoraUnidade();
                    grses.GrSesDthrPulso = grses.GrSesDthrIni;
                    _smartDbContext.SaveChanges();
                }
            }

        }
        /// <summary>
        /// Fecha uma sessão
        /// </summary>
        /// <param name="sessionid">Id da sessão em gr_ses</param>
        /// <param name="msg">Variável de retorno de informações</param>
        /// <returns></returns>
        public bool FecharSessao(int sessionid, out string msg)
        {
            // Returns true with "OK" even when no active row matched. The status "E" with an end
            // time marks a normal close, unlike the "X" and "C" that Kill sets.
            msg = string.Empty;
            try
            {
                using (var _smartDbContext = _smartDbusuarioContextFactory.CreateDbContext())
                {
                    var grses = _smartDbContext.GrSess.Where(x => x.GrSesId == sessionid && x.GrSesStatus.Equals("A")).FirstOrDefault();
                    if (grses != null)
                    {
                        DateTime dt = _fusoHorario.ObterHoraUnidade();
                        grses.GrSesDthrFim = dt;
                        grses.GrSesStatus = "E";
                        _smartDbContext.SaveChanges();
                    }
                    msg = "OK";
                    return true;
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Registra a atividade de um usuário, informando que o mesmo
        /// ainda está ativo no sistema
        /// </summary>
        /// <param name="sessionid">Id da sessão em gr_ses</param>
        /// <param name="msg">Variável de retorno de informações</param>
        /// <returns></returns>
        public void Pulso(int sessionid, out string msg)
        {
            msg = string.Empty;
            try
            {
                using (var _smartDbContext = _smartDbusuarioContextFactory.CreateDbContext())
                {
                    string remoteHost = Environment.MachineName;

                    var grses = _smartDbContext.GrSess.FirstOrDefault(x => x.GrSesId == sessionid);

                    // Fills an empty equipment name with "?" before the row may be saved.
                    if (grses.GrSesEqpNome.IsNullOrEmpty())
                    {
                        grses.GrSesEqpNome = "?";
                    }

                    // A pulse on a session that is no longer active closes it through Kill as
                    // "myself", which sets status "X", and reports the error in msg.
                    if (!grses.GrSesStatus.Equals("A"))
                    {
                        Kill(sessionid, "myself");
                        msg = $"Erro: sessão encerrada. {sessionid}";
                    }
                    else
                    {
                        // The pulse time is computed with the session's stored UTC value, so it
                        // matches the time base of AtualizarUtcSessao.
                        grses.GrSesDthrPulso = _fusoHorario.ObterHoraUnidade(grses?.GrSesUtc);
                        _smartDbContext.SaveChanges();
                        msg = "OK";
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures, including a session id with no row, are reported only through msg,
                // because the method returns nothing.
                msg = "Erro ao realizar o pulso: " + ex.Message;
            }
        }
        /// <summary>
        /// Finaliza uma sessão  
        /// </summary>
        /// <param name="sessionid">Id da sessão em gr_ses</param>
        /// <param name="as_killer">A pessoa que está efetuando o KILL (esse login, myself ou autenticacao)</param>
        /// <returns></returns>
        public bool Kill(int sessionid, string as_killer)
        {
            try
            {
                int db_timeout = (int.Parse(_ini.GetIni("SMART", "N_MINUTOS", "5")));

                using (var _smartDbContext = _smartDbusuarioContextFactory.CreateDbContext())
                {
                    DateTime dtnow = _fusoHorario.ObterHoraUnidade();

                    string remoteHost = Environment.MachineName;
                    var grses = _smartDbContext.GrSess.FirstOrDefault(x => x.GrSesId == sessionid);

                    // The killer and kill time are recorded only while the row is still active, so
                    // killing a session again keeps the first record.
                    if (grses.GrSesStatus.Equals("A"))
                    {
                        grses.GrSesKillObs = (as_killer ?? "");
                        grses.GrSesKillDthr = dtnow;
                    }

                    // "myself" marks a session closed from its own pulse as "X". Every other
                    // killer gives "C". The end time is overwritten in both cases.
                    if (as_killer == "myself")
                        grses.GrSesStatus = "X";
                    else
                        grses.GrSesStatus = "C";

                    grses.GrSesDthrFim = dtnow;

                    // Saving here first lets the count below see the new status.
                    _smartDbContext.SaveChanges();

                    //Registro de logout se a maquina não está mais ativa em gr_apl
                    if (_smartDbContext.GrSess.Count(b => b.GrSesEqpNome == grses.GrSesEqpNome && b.GrSesAplCod == grses.GrSesAplCod && b.GrSesStatus == "A") == 0)
                    {
                        var apl = _smartDbContext.GrApls.FirstOrDefault(x => x.GrAplCod == grses.GrSesAplCod && x.GrAplEqpNome.Equals(grses.GrSesEqpNome));
                        if (apl != null)
                        {
                            apl.GrAplUltUsrExec = "? (Fechou - " + dtnow.ToString("HH:mm") + ")";//horário de fechamento
                            _smartDbContext.SaveChanges();
                        }
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failed read of N_MINUTOS or a missing row, returns
                // false, and KillExpiradas stops there.
                return false;
            }
        }
        /// <summary>
        /// Realiza a verificação do número de estações
        /// </summary>
        /// <returns>string (OK | outro valor)</returns>
        public string ValidarQuantidadeLicencas()
        {
            try
            {
                using (var _smartDbContext = _smartDbusuarioContextFactory.CreateDbContext())
                {
                    string erro = string.Empty;
                    int limite_estacoes = GetNumEstacoes(out erro);
                    // Any message from GetNumEstacoes is returned to the caller in place of "OK".
                    if (erro.Length > 0)
                        return erro;


                    int num_estacoes = GetNumEstacoesAtivas(out erro);
                    if (erro.Length > 0)
                        return erro;

                    // Reaching the limit blocks only a server that has no active session of its
                    // own. With a limit of 5, 5 in use, and an active row for this machine, the
                    // result is still "OK".
                    if (num_estacoes >= limite_estacoes)
                    {
                        //o computador que está chegando sempre que estiver fechando de fato a aplicacao ou seja entreguei o patrol para outro computador que não esta na apl 
                        //deve entrar
                        string sMaquina = (Environment.MachineName);
                        if (_smartDbContext.GrSess.Count(b => b.GrSesEqpNome == sMaquina && b.GrSesStatus == "A") <= 0)
                        {
                            DateTime dt = _fusoHorario.ObterHoraUnidade();
                            // The message shows the limit, the count in use and today's date.
                            return "O sistema Smart está licenciado para apenas " + limite_estacoes + " estações (" + num_estacoes + "/" + dt.ToString("dd/MM/yyyy") + "). Contate a Velvibex para realizar a expansão desse limite.";
                        }
                    }
                    return "OK";
                }
            }
            catch (Exception ex)
            {
                // An unexpected failure returns the exception message, which callers see as "not
                // OK".
                return ex.Message;
            }
        }
        /// <summary>
        /// Retorna o ID da sessão do banco de dados
        /// </summary>
        /// <returns></returns>
        public string GetSessionBdId()
        {
            using var _smartDbContext = _smartDbusuarioContextFactory.CreateDbContext();

            string execQuery = string.Empty;
            var parametros = new DynamicParameters();
            string ret = "";
            // On Oracle, the current session's sid comes from V$SESSION through the audit session
            // id. Any other database type uses @@spid.
            if (_infoBancoService._tipoBanco.Equals("ORACLE"))
            {
                execQuery = "SELECT sid FROM V$SESSION WHERE audsid = SYS_CONTEXT('userenv', 'sessionid')";
                var item = _databaseSmart.QueryDynamic<object>(execQuery, parametros).FirstOrDefault();
                ret = ((dynamic)item).sid.ToString();
            }
            else
            {
                // The query reads from cfg only to produce rows. FirstOrDefault keeps the first
                // one, whose spid is the same on every row.
                execQuery = "SELECT @@spid as spid FROM cfg";
                var item = _databaseSmart.QueryDynamic<object>(execQuery, parametros).FirstOrDefault();
                ret = ((dynamic)item).spid.ToString();
            }
            // Returned as text, and RegistrarSessao parses it into GrSesSid.
            return ret;
        }

    }
}
