/*
 * Tracks web user sessions in a session table and checks them against a station license limit.
 * RegistrarSessaoAsync creates an active session row tagged with this machine's name and process
 * id. PulsoAsync refreshes that row's heartbeat, and FecharSessaoAsync or KillAsync end it with
 * status E, C or X. KillExpiradasAsync ends sessions whose heartbeat is older than a configured
 * span, and CleanAsync deletes stale web rows before CountAsync counts them.
 * ValidarQuantidadeLicencasAsync chains these: it reads the licensed limit from the configuration
 * row, builds the active count, and compares the two.
 */
using Smart.Application.Constantes;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;
using Smart.Util;
using System.Text;

namespace Smart.Application.Services.Atendimento;

/// <summary>
/// Methods pass the same fixed application code to the repository, so only that application's
/// sessions are found, counted or ended; Environment.MachineName scopes rows to the current server.
/// </summary>
public sealed class GrSesService
{
    private readonly IGrSesRepository _repository;
    private readonly IUnitOfWork _unitOfWork;
    private readonly IRequestContext _requestContext;
    /// <summary>
    /// Supplies each new session id from the "SES" counter in RegistrarSessaoAsync.
    /// </summary>
    private readonly ContadorTabela _contadorTabela;
    /// <summary>
    /// Source of the unit's local time; session timestamps and expiry cut-offs here come from it
    /// rather than from the server clock.
    /// </summary>
    private readonly FusoHorario _fusoHorario;
    private readonly IIni _ini;

    public GrSesService(
        IGrSesRepository repository,
        IUnitOfWork unitOfWork,
        IRequestContext requestContext,
        ContadorTabela contadorTabela,
        FusoHorario fusoHorario,
        IIni ini)
    {
        _repository = repository;
        _unitOfWork = unitOfWork;
        _requestContext = requestContext;
        _contadorTabela = contadorTabela;
        _fusoHorario = fusoHorario;
        _ini = ini;
    }

    /// <summary>
    /// Sets the claims only when none are set yet, so a claim already on the request context is
    /// kept and a later call with different claims has no effect.
    /// </summary>
    public void SetClaimSmart(ClaimsSmart claimSmart)
    {
        if (_requestContext.ClaimSmart == null)
        {
            _requestContext.ClaimSmart = claimSmart;
        }
    }

    /// <summary>
    /// Retorna o SessionId da sessão para o usuario
    /// </summary>
    public async Task<string> GetSessionIdAsync(string login)
    {
        int? gr_ses_id = null;

        var gr_ses_server_name = Environment.MachineName;

        // Chooses one of three lookups. For one specific login, compared ignoring case, an id is
        // returned only when more than two sessions exist on this server: three sessions give an
        // id, two give none. For other logins, LIC_SERVER (default S) picks a per-server lookup or
        // a lookup across all servers.
        if (login.ToUpper() == "ALNORA")
        {
            var quantidade_alnora = await _repository.ContarSessoesAlnoraAsync(gr_ses_server_name, login, "pepsmart");
            if (quantidade_alnora > 2)
            {
                gr_ses_id = await _repository.BuscarSessionIdAlnoraAsync(gr_ses_server_name, login, "pepsmart");
            }
        }
        else if (await _ini.GetIni("WEB", "LIC_SERVER", "S") == "S")
        {
            gr_ses_id = await _repository.BuscarSessionIdPorServidorAsync(gr_ses_server_name, login, "pepsmart");
        }
        else
        {
            gr_ses_id = await _repository.BuscarSessionIdGlobalAsync(login, "pepsmart");
        }
        // A missing session becomes the empty string rather than null, so callers test for empty
        // text.
        return gr_ses_id != null ? gr_ses_id.ToString() : "";
    }

    /// <summary>
    /// Clean sessões do usuario
    /// </summary>
    public async Task<bool> CleanAsync()
    {
        // Runs two passes over the web table: first it removes rows expired relative to the unit's
        // current time, then it removes rows recorded for this same server and current process id.
        try
        {
            var gr_ses_server_name = Environment.MachineName;

            var hora = await _fusoHorario.ObterHoraUnidade();

            var registroEncontrado = await _repository.BuscarGrWebsExpiradosAsync(hora);

            await _repository.RemoverGrWebsAsync(registroEncontrado);

            var w3WpId = GetW3wpId();

            registroEncontrado = await _repository.BuscarGrWebsPorServidorEPidAsync(gr_ses_server_name, w3WpId);

            await _repository.RemoverGrWebsAsync(registroEncontrado);
            return true;
        }
        catch
        {
            // Any exception from either pass is reported as false instead of thrown; CountAsync
            // turns that into -1.
            return false;
        }
    }

    /// <summary>
    /// Retorna a quantidade de sessões do usuario
    /// </summary>
    public async Task<int> CountAsync()
    {
        int nCount = 0;

        // Cleaning runs before counting so removed stale rows are not counted; a failed clean
        // gives -1.
        if (!await CleanAsync())
        {
            nCount = -1;
            return nCount;
        }
        else
        {
            // With SW_LIC set to N, the count is 0, but the clean above has still run.
            if (await _ini.GetIni("SMART", "SW_LIC", "S") == "N")
            {
                nCount = 0;
                return nCount;
            }

            nCount = await _repository.ContarGrWebsAsync();
            return nCount;
        }
    }

    /// <summary>
    /// Retorna a PID
    /// </summary>
    public int GetW3wpId()
    {
        // Returns the current process id, or 0 if reading it throws. The id is stored on new
        // sessions and used by CleanAsync to match this process's rows.
        int processId = 0;
        try
        {
            processId = Environment.ProcessId;
            return processId;
        }
        catch
        {
            return processId;
        }
    }

    /// <summary>
    /// Retorna a quantidade de sessões
    /// </summary>
    /// <returns></returns>
    public async Task<(int, string)> GetNumEstacoesAsync(string erro)
    {
        // The incoming erro is overwritten. The error comes back in the tuple's second item, and
        // every failure returns -1 as the first item.
        erro = string.Empty;
        const int nTam = 16;

        var cfg = await _repository.BuscarCfgPrimeiraAsync();
        var cfg1 = cfg.Cfg1;
        var cfg2 = cfg.Cfg2;
        var cfg3 = cfg.Cfg3;
        var cfgCltCodMw20 = cfg.CfgCltCodMw20;
        var emp = cfg.CfgEmp.Trim();
        var dtBase = cfg.CfgDtBase;
        var c1 = string.Empty;
        var erroTexto = "Execute o DBSync, versão 8.1 ou superior.";
        var s0 = string.Empty;
        var s2 = string.Empty;



        // Cfg1, Cfg2, Cfg3 and the client code must all be present before any derivation starts;
        // each missing value has its own message.
        if (cfg1 == null || cfg2 == null)
        {
            erro = "Licenciamento de estações não definido.";
            return (-1, erro);
        }

        if (cfg3 == null)
        {
            erro = "Licenciamento de estações não definido. (2)";
            return (-1, erro);
        }

        if (cfgCltCodMw20 == null)
        {
            erro = "Código do cliente não definido. Contacte a Velvibex para realizar o cadastramento do código.";
            return (-1, erro);
        }

        // s1 is derived from the client code and Cfg1. Both check values below and the limit
        // itself come from s1.
        var s1 = MD5Crypt.FCripSenha(cfgCltCodMw20.ToString(), cfg1);
        var s3 = string.Empty;
        var c2 = string.Empty;

        const uint INT_VALOR_VERIFICA_SIMPLES = 0x00008003; // Validacao simples da K1 com verificacao de expiracao

        byte[] chaveBytes = System.Text.Encoding.Default.GetBytes(s1);
        // Each Crypto call must return 1 to continue; any other value stops with a numbered
        // message telling which of the three steps failed.
        if (MD5Crypt.Crypto(INT_VALOR_VERIFICA_SIMPLES, nTam, chaveBytes, out s0, out s3) != 1)
        {
            erro = "Erro ao recuperar dados estações[1]";
            return (-1, erro);
        }
        // The second and third results are built from s1, a literal 'A' and the trimmed company
        // field. The third input is trimmed once more before use.
        var aha = $"{s1}A{emp}";
        chaveBytes = Encoding.Default.GetBytes(aha);
        if (MD5Crypt.Crypto(INT_VALOR_VERIFICA_SIMPLES, nTam, chaveBytes, out c1, out s3) != 1)
        {
            erro = "Erro ao recuperar dados estações[2]";
            return (-1, erro);
        }

        chaveBytes = Encoding.Default.GetBytes(aha.Trim());
        if (MD5Crypt.Crypto(INT_VALOR_VERIFICA_SIMPLES, nTam, chaveBytes, out s2, out s3) != 1)
        {
            erro = "Erro ao recuperar dados estações[3]";
            return (-1, erro);
        }

        // Cfg3 is accepted if it equals either of the two results, ignoring case; the message
        // shows the company field.
        if (c1.ToUpper() != cfg3.ToUpper() && s2.ToUpper() != cfg3.ToUpper())
        {
            erro = $"Chave de limite alterada. ({emp}) {erroTexto}";
            return (-1, erro);
        }

        // Cfg2 must equal, ignoring case, the result built from s1 alone.
        if (s0.ToUpper() != cfg2.ToUpper())
        {
            erro = $"Chave de limite alterada.{erroTexto}";
            return (-1, erro);
        }

        // The limit is the number before the first 'A' in s1: for s1 "25A..." the index is 2 and
        // the limit is 25. An 'A' at index 0 leaves no digits, so it takes the same branch as no
        // 'A' at all.
        var i = s1.IndexOf('A');

        if (i > 0)
        {
            cfg1 = s1.Substring(0, i);
            if (int.TryParse(cfg1, out var limite))
            {
                return (limite, string.Empty);
            }
            erro = $"Limite não reconhecido.{erroTexto}";
            return (-1, erro);
        }
        else
        {
            erro = $"Caractere 'A' não encontrado.{erroTexto}";
            return (-1, erro);
        }
    }

    /// <summary>
    /// Retorna a quantidade de sessões ativas
    /// </summary>
    public async Task<(int, string)> GetNumEstacoesAtivasAsync(string erro)
    {
        int retorno;
        erro = string.Empty;

        // Expired sessions are ended first. If that fails, the count becomes 999999999 with an
        // error text, which ValidarQuantidadeLicencasAsync returns to its caller.
        if (!await KillExpiradasAsync())
        {
            retorno = 999999999;
            erro = "Erro ao finalizar as sessoes.";
            return (retorno, erro);
        }
        retorno = await CountAsync();
        // A failed clean returns -1 with an empty error text.
        if (retorno < 0)
        {
            retorno = -1;
            return (retorno, erro);
        }

        var sComputerName = Environment.MachineName;

        var dtHoje = await _fusoHorario.ObterHoraUnidade();
        // Today spans from midnight to 23:59:59 of the unit's date; a unit time of 14:30 gives
        // 00:00:00 through 23:59:59 of that same day.
        dtHoje = new DateTime(dtHoje.Year, dtHoje.Month, dtHoje.Day);
        var dtHojeF = dtHoje.AddDays(1).AddSeconds(-1);

        try
        {
            var countDistinctEqpNome = await _repository.ContarDistinctEqpNomeAsync(sComputerName, "pepsmart");
            var countSessoesAtivas = await _repository.ContarEqpsAtivasAsync(sComputerName, dtHoje, dtHojeF, "pepsmart");

            // The total is the web-table count, plus distinct station names on this machine, plus
            // stations active today. Any repository failure here gives -1 with an empty error
            // text.
            retorno += countDistinctEqpNome + countSessoesAtivas;

        }
        catch (Exception)
        {
            retorno = -1;
        }

        return (retorno, string.Empty);
    }

    /// <summary>
    /// Finaliza sessões inativas 
    /// </summary>
    public async Task<bool> KillExpiradasAsync()
    {
        try
        {
            var sComputerName = Environment.MachineName;
            var versao = Informacoes.Versao;
            var aplCod = "pepsmart";
            var ls_observacao = $"{aplCod} ({versao}) @ {sComputerName}";

            // SES_EXPORT (default N) is handed to the query. SES_EXP is the allowed silence, five
            // minutes by default; if it fails to parse, palerta stays zero and the cut-off is the
            // current time.
            var sRunExp = await _ini.GetIni("SMART", "SES_EXPORT", "N");
            TimeSpan.TryParse(await _ini.GetIni("SMART", "SES_EXP", "00:05:00"), out var palerta);

            var hora = await _fusoHorario.ObterHoraUnidade();
            // The cut-off is hora minus palerta: at 10:00 with the default span it is 09:55.
            var paleta = hora.Add(-palerta);

            var despenteLista = await _repository.BuscarGrSessExpiradasAsync("pepsmart", paleta, sRunExp);


            // Stops at the first session that fails to end and returns false. Sessions ended
            // before it stay ended, because KillAsync commits each one.
            foreach (GrSes despenteItem in despenteLista)
            {
                if (!await KillAsync(despenteItem.GrSesId, ls_observacao))
                {
                    return false;
                }
            }

            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Registra a sessão de entrada do usuario
    /// </summary>
    public async Task<int> RegistrarSessaoAsync(string login, string remoteaddress, string browser)
    {
        var sComputerName = Environment.MachineName;

        // The remote address is cut to 15 characters, so a 20-character address keeps only its
        // first 15.
        var grses = new GrSes
        {
            GrSesRemoteAddr = remoteaddress.Length > 15 ? remoteaddress[..15] : remoteaddress
        };

        // This text is parsed with int.Parse below, so a non-numeric value throws before anything
        // is added.
        var bdpid = await GetSessionBdIdAsync();

        // The station name combines the server name and this id, so server WEB01 with id 42 gives
        // "WEB01 / 42".
        grses.GrSesId = await _contadorTabela.ObterContador("SES", 0);
        grses.GrSesPid = GetW3wpId();
        grses.GrSesServerName = Environment.MachineName;
        grses.GrSesDthrIni = await _fusoHorario.ObterHoraUnidade();
        // The heartbeat starts equal to the start time.
        grses.GrSesDthrPulso = grses.GrSesDthrIni;
        grses.GrSesAplCod = "pepsmart";
        grses.GrSesBrowser = browser;
        grses.GrSesVersao = Informacoes.Versao;
        grses.GrUsrLogin = login;
        grses.GrSesStatus = "A";
        grses.GrSesEqpNome = $"{grses.GrSesServerName} / {grses.GrSesId}";
        grses.GrSesSid = int.Parse(bdpid);

        // The row is committed before its id is returned.
        await _repository.AdicionarGrSesAsync(grses);
        await _unitOfWork.CommitAsync();

        return grses.GrSesId;
    }

    /// <summary>
    /// Atualiza o UTC da sessão
    /// </summary>
    public async Task AtualizarUtcSessaoAsync(int grSesId)
    {
        // Only an active session is updated; an unknown id or a non-active status changes nothing
        // and raises no error. The stored UTC offset is what PulsoAsync later uses for heartbeat
        // times, and the start and heartbeat times are reset together.
        var grses = await _repository.BuscarGrSesPorIdEStatusAsync(grSesId, "A", true);

        if (grses != null)
        {
            grses.GrSesUtc = (int)await _fusoHorario.ObterUtc();
            grses.GrSesDthrIni = await _fusoHorario.ObterHoraUnidade();
            grses.GrSesDthrPulso = grses.GrSesDthrIni;


            await _unitOfWork.CommitAsync();
        }
    }

    /// <summary>
    /// Fecha a sessão
    /// </summary>
    public async Task<(bool success, string message)> FecharSessaoAsync(int sessionid, string msg)
    {

        // The incoming msg is overwritten. A missing or already non-active session still yields
        // (true, "OK").
        msg = string.Empty;

        try
        {
            var grses = await _repository.BuscarGrSesPorIdEStatusAsync(sessionid, "A", true);
            if (grses != null)
            {
                grses.GrSesDthrFim = await _fusoHorario.ObterHoraUnidade();
                // Status E marks a normal close, unlike C and X, which are set by KillAsync.
                grses.GrSesStatus = "E";
                await _unitOfWork.CommitAsync();
            }
            msg = "OK";
            return (true, msg);
        }
        catch (Exception ex)
        {
            msg = ex.Message;
            return (false, msg);
        }
    }

    /// <summary>
    /// Atualiza o Pulso da sessao
    /// </summary>
    public async Task<string> PulsoAsync(int sessionid, string msg)
    {
        msg = string.Empty;

        try
        {
            var grses = await _repository.BuscarGrSesPorIdAsync(sessionid, true);

            if (grses == null)
            {
                return $"Erro: sessão não encontrada. {sessionid}";
            }

            // An empty station name becomes "?" and is saved by whichever commit follows.
            if (string.IsNullOrEmpty(grses.GrSesEqpNome))
            {
                grses.GrSesEqpNome = "?";
            }

            // A session that is no longer active is ended again with killer "myself", which sets
            // status X, and an error text is returned instead of a refreshed heartbeat.
            if (!grses.GrSesStatus.Equals("A"))
            {
                await KillAsync(sessionid, $"myself");
                return $"Erro: sessão encerrada. {sessionid}";
            }

            // The heartbeat time is computed with the session's stored UTC offset. Failures come
            // back as text rather than exceptions.
            grses.GrSesDthrPulso = await _fusoHorario.ObterHoraUnidade(grses.GrSesUtc);
            await _unitOfWork.CommitAsync();
            return "OK";
        }
        catch (Exception ex)
        {
            return $"Erro ao realizar o pulso: {ex.Message}";
        }
    }

    /// <summary>
    /// Finaliza uma sessão por ID
    /// </summary>
    public async Task<bool> KillAsync(int sessionid, string? as_killer)
    {
        try
        {
            var nMinutos = int.Parse(await _ini.GetIni("SMART", "N_MINUTOS", "5"));
            var dtHoje = await _fusoHorario.ObterHoraUnidade();
            var hostName = Environment.MachineName;

            var grses = await _repository.BuscarGrSesPorIdAsync(sessionid, true);

            if (grses == null)
            {
                return false;
            }

            // The kill note and time are recorded only while the session is still active, so the
            // first kill is kept. Status and end time are overwritten on every call.
            if (grses.GrSesStatus.Equals("A"))
            {
                grses.GrSesKillObs = as_killer ?? "";
                grses.GrSesKillDthr = dtHoje;
            }

            // Killer "myself" gives status X; any other value, including null, gives C.
            if (as_killer == "myself")
            {
                grses.GrSesStatus = "X";
            }
            else
            {
                grses.GrSesStatus = "C";
            }

            grses.GrSesDthrFim = dtHoje;

            await _unitOfWork.CommitAsync();

            // After the commit, if no active session remains for this station name and
            // application, that station's application row gets a closed marker with hour and
            // minute, such as "? (Fechou - 14:05)".
            var count = await _repository.ContarGrSessPorEqpNomeECodAsync(grses.GrSesEqpNome, grses.GrSesAplCod, "A");

            if (count == 0)
            {
                var grapl = await _repository.BuscarGrAplPorCodEEqpNomeAsync(grses.GrSesAplCod, grses.GrSesEqpNome, true);
                if (grapl != null)
                {
                    grapl.GrAplUltUsrExec = $"? (Fechou - {dtHoje.ToString("HH:mm")})";
                    await _unitOfWork.CommitAsync();
                }
            }
            return true;
        }
        catch
        {
            // Returns false for an unknown id or any exception. An exception after the first
            // commit leaves the session already ended.
            return false;
        }
    }

    /// <summary>
    /// Returns "OK" or the text to show. Limit errors are checked first, then active-count errors.
    /// When the active count reaches the limit (10 of 10, say), access is refused only if the
    /// repository counts no active session for this machine's name.
    /// </summary>
    public async Task<string> ValidarQuantidadeLicencasAsync()
    {
        try
        {
            var erro = string.Empty;
            var (nLimite, limiteErro) = await GetNumEstacoesAsync(erro);
            erro = limiteErro;
            if (erro.Length > 0)
                return erro;

            var (nAtivas, ativasErro) = await GetNumEstacoesAtivasAsync(erro);
            erro = ativasErro;
            if (erro.Length > 0)
                return erro;

            if (nAtivas >= nLimite)
            {
                var hostName = Environment.MachineName;
                var count = await _repository.ContarGrSessPorEqpNomeEStatusAsync(hostName, "A", null);

                if (count <= 0)
                {
                    var dtHoje = await _fusoHorario.ObterHoraUnidade();
                    return $"O sistema Smart está licenciado para apenas {nLimite} estações ({nAtivas}/{dtHoje.ToString("dd/MM/yyyy")}). Contate a Velvibex para realizar a expansão desse limite.";
                }
            }

            return "OK";
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
    }

    /// <summary>
    /// A positive third item in the repository result leads to the limit message, built from the
    /// first two items, unless the count for this machine, given the session id, is above zero. Any
    /// exception comes back as its message.
    /// </summary>
    public async Task<string> ValidaLicencaUnidadeAsync(string login, int sessionid)
    {
        try
        {
            var resultado = await _repository.BuscarValidaLicencaUnidadeAsync(login, sessionid);

            if (resultado != null && resultado.Value.Item3 > 0)
            {
                var hostName = Environment.MachineName;
                var count = await _repository.ContarGrSessPorEqpNomeEStatusAsync(hostName, "A", sessionid);

                if (count <= 0)
                {
                    var dtHoje = await _fusoHorario.ObterHoraUnidade();
                    return $"Limite de licenças defindo para unidade ({resultado.Value.Item1}) de {resultado.Value.Item2} estações atingido. ({resultado.Value.Item3})).";
                }
            }

            return "OK";
        }
        catch (Exception ex)
        {
            return ex.Message;
        }
    }

    /// <summary>
    /// Returns the database session id as text; RegistrarSessaoAsync parses it into an int.
    /// </summary>
    public async Task<string> GetSessionBdIdAsync() => await _repository.BuscarSessionBdIdAsync();
}
