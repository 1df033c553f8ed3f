/*
 * Manages a patient waiting queue per sector and provider: adding entries at a chosen position,
 * calling a patient (which posts a message record), editing, starting and closing attendances.
 * Reads and writes go through IFilaEsperaRepository. Entities it loads are changed in place and
 * saved by IUnitOfWork.CommitAsync; on the add, call and edit paths, Auditoria.IniciaQuery runs
 * before the commit and RealizaAuditoria after it. EncerrarPacienteAsync, EncerrarTAM and
 * RealizarValidacoesDeChamadaAsync never commit, so their changes are saved only by their caller's
 * commit. Much of the behaviour is switched by Ini settings read on each call, and
 * DefinirPeriodoFila gives the time window that scopes order, password and count lookups.
 */
using Smart.Application.DTO.Paciente;
using Smart.Domain.Entities;
using Smart.Application.DTO.FilaDeEspera;
using Smart.Application.Mapper.FilaEspera;
using Smart.Application.Services.Cadastros;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Application.Extensao;
using Smart.Application.Mapper;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain;
using Smart.Application.Interfaces;
using Smart.Util;

namespace Smart.Application.Services.Atendimento;

public sealed class FilaEsperaService
{
    private readonly IFilaEsperaRepository _filaEsperaRepository;
    private readonly IRequestContext _requestContext;
    private readonly ControleDeAcessoService _controleDeAcessoService;
    private readonly FusoHorario _fusoHorario;
    /// <summary>
    /// Reads settings by section, key and optional default; the string it returns is compared
    /// against "S" or "N" to turn behaviours on or off.
    /// </summary>
    private readonly Ini _ini;
    private readonly Auditoria _auditoria;
    private readonly IUnitOfWork _unitOfWork;
    private readonly AcessoPrestadorService _acessoPrestadorService;

    public FilaEsperaService(
        IFilaEsperaRepository filaEsperaRepository,
        IRequestContext requestContext,
        ControleDeAcessoService controleDeAcessoService,
        FusoHorario fusoHorario,
        Ini ini,
        Auditoria auditoria,
        IUnitOfWork unitOfWork,
        AcessoPrestadorService acessoPrestadorService)
    {
        _filaEsperaRepository = filaEsperaRepository;
        _requestContext = requestContext;
        _controleDeAcessoService = controleDeAcessoService;
        _fusoHorario = fusoHorario;
        _ini = ini;
        _auditoria = auditoria;
        _unitOfWork = unitOfWork;
        _acessoPrestadorService = acessoPrestadorService;
    }

    /// <summary>
    /// Inserts a new entry and fixes its order inside the sector's current period. It rejects a
    /// duplicate for the same patient, provider and arrival time. It does not call Auditoria before
    /// either of its validation throws, but any failure still reaches the RollBack below.
    /// </summary>
    public async Task AdicionarTransferirPacienteFilaAsync(DTOFilaDeEspera fila)
    {
        try
        {
            var filaExistente = await _filaEsperaRepository.GetFleExistente(fila.FlePacReg, fila.FlePsvCod, fila.FleDthrChegada);

            if (filaExistente != null)
            {
                throw new SmartWarningException("Este paciente já foi incluído na fila desse médico.");
            }

            var dtAgora = await _fusoHorario.ObterHoraUnidade();
            var (inicio, fim) = await DefinirPeriodoFila(fila.FleStrCod);

            // The password (FleBip) must be unique in the period only for a non-transfer, when
            // TOT_ST_DEF is not "S" and a password was given; transfers and empty passwords skip
            // the check.
            if ((!fila.transferir && await _ini.GetIni("WEB", "TOT_ST_DEF", "N") != "S") && !string.IsNullOrEmpty(fila.FleBip))
            {
                var senhaExsiste = await _filaEsperaRepository.GetFleSenhaExistente(fila.FleStrCod, inicio, fim, fila.FleBip);

                if (senhaExsiste)
                {
                    throw new SmartWarningException("Já existe um paciente com essa senha.");
                }
            }

            // Position mode "A" needs the entry to insert before; any non-"F" mode reads antesDe
            // below.
            if (fila.tipoOrdem == "A" && fila.antesDe == null)
            {
                throw new SmartWarningException("Você precisa selecionar a posição na qual o paciente será incluso na fila.");
            }

            if (fila.tipoOrdem == "F")
            {
                // Appends at the end: a current maximum of 5 gives order 6, and an empty period
                // (null maximum) gives 0 + 1 = 1.
                fila.NovaOrdem = (await _filaEsperaRepository.GetFleMaxFleOrdem(fila.FlePsvCod, inicio, fim) ?? 0) + 1;
            }
            else
            {
                // Takes the target entry's order and pushes the entries the repository returns for
                // that position down by one. Inserting before order 3 gives the new entry 3, and a
                // returned entry that had 3 becomes 4.
                fila.NovaOrdem = fila.antesDe!.FleOrdem;

                var listFila = await _filaEsperaRepository.GetListFleOrdenar(fila.FleStrCod, fila.FlePsvCod, inicio, fim, fila.NovaOrdem);

                foreach (var fileOrdenar in listFila)
                {
                    // No explicit update call is made; these shifted orders are persisted only
                    // through the commit below.
                    fileOrdenar.FleOrdem++;
                }
            }

            fila.FleOrdem = fila.NovaOrdem;
            fila.FleUsrLogin = _requestContext.ClaimSmart.Usuario;
            // Registration time comes from the unit's clock, not the server's, matching the other
            // timestamps written here.
            fila.FleDthrReg = dtAgora;

            // Null or empty preference is stored as "N".
            if (string.IsNullOrEmpty(fila.FlePreferencial))
            {
                fila.FlePreferencial = "N";
            }

            var entityFila = FleDTOFilaDeEspera.ToEntity(fila);

            await _filaEsperaRepository.AddFleAsync(entityFila);

            // Audit capture starts before the commit and is completed after it, so these three
            // calls must keep this order.
            await _auditoria.IniciaQuery();

            await _unitOfWork.CommitAsync();

            await _auditoria.RealizaAuditoria();
        }
        catch
        {
            // Discards pending changes, including any shifted orders, and rethrows the original
            // exception unchanged.
            _unitOfWork.RollBack();
            throw;
        }
    }

    /// <summary>
    /// Returns the sector's current queue window (start, end); the overload below passes explicit
    /// bounds to the repository.
    /// </summary>
    public async Task<(DateTime DthrIni, DateTime DthrFim)> DefinirPeriodoFila(string strCod)
    {
        return await _filaEsperaRepository.DefinirPeriodoFila(strCod);
    }

    public async Task<(DateTime DthrIni, DateTime DthrFim)> DefinirPeriodoFila(string strCod, DateTime dthrIni, DateTime dthrFim)
    {
        return await _filaEsperaRepository.DefinirPeriodoFila(strCod, dthrIni, dthrFim);
    }

    public async Task<List<DTOFilaDeEsperaListaFila>> BuscaFilaAsync(DTOFilaDeEsperaFiltroFila filtro)
    {
        return await _filaEsperaRepository.BuscaFilaAsync(filtro);
    }

    public async Task<List<DTOFilaDeEsperaListaPsv>> BuscaListaPsvAsync(string busca)
    {
        return await _filaEsperaRepository.BuscaListaPsvAsync(busca);
    }

    /// <summary>
    /// Builds the location list for a sector and merges in the configured origin location. The
    /// repository result is copied, with null treated as an empty list. The configured location is
    /// flagged LocParametro and either replaces the entry whose code matches ignoring trailing
    /// spaces ("L1  " matches "L1") or is appended.
    /// </summary>
    public async Task<List<DTOLocalFilaDeEspera>> BuscaLocalFilaAsync(string setorCod)
    {
        var locais = new List<DTOLocalFilaDeEspera>(await _filaEsperaRepository.BuscaLocalFilaAsync(setorCod) ?? new List<DTOLocalFilaDeEspera>());
        var localParametro = await ObterLocalParametroAsync();

        if (localParametro is null)
        {
            return locais;
        }

        localParametro.LocParametro = true;

        var index = locais.FindIndex(l => l.LocCod?.TrimEnd() == localParametro.LocCod.TrimEnd());

        if (index >= 0)
        {
            locais[index] = localParametro;
        }
        else
        {
            locais.Add(localParametro);
        }

        return locais;
    }

    /// <summary>
    /// Yields a location only when FILA_LOC_ORIGEM holds one code: a blank value or a
    /// comma-separated list such as "A,B" returns null, so no location is merged.
    /// </summary>
    private async Task<DTOLocalFilaDeEspera?> ObterLocalParametroAsync()
    {
        var locOrigemChamada = (await _ini.GetIni("ATENDE", "FILA_LOC_ORIGEM", ""))?.Trim();

        if (string.IsNullOrEmpty(locOrigemChamada) || locOrigemChamada.Contains(','))
        {
            return null;
        }

        return await _filaEsperaRepository.ObterLocalAtivoAsync(locOrigemChamada);
    }

    /// <summary>
    /// Calls a patient by writing a message record for the reception user who registered the entry.
    /// When chamarproximo is true, the given patient and arrival are replaced by the next one. The
    /// entry must exist and pass RealizarValidacoesDeChamadaAsync before anything is written. An
    /// empty string is returned on success.
    /// </summary>
    public async Task<string> ChamarPacienteAsync(
        int pacReg,
        DateTime dthrChegada,
        DateTime dthrIni,
        DateTime dthrFim,
        string setor,
        int psvCod,
        string local,
        bool? chamarproximo,
        DateTime? dthrGrupo,
        string nomeGrupo,
        string? strDestino = null)
    {
        try
        {
            if (chamarproximo == true)
            {
                // With entries counted in the period, the next patient comes from the
                // preferential/prefix lookup; otherwise ObterProximoAsync picks the one after the
                // current patient and arrival.
                if (await _filaEsperaRepository.ObterQuantidadeFila(psvCod, dthrIni, dthrFim) > 0)
                {
                    var resultado = await ObterProximoPorPrefixoAsync(setor, psvCod, dthrIni, dthrFim);

                    pacReg = resultado.pacReg;
                    dthrChegada = resultado.dthrChegada ?? dthrChegada; //Caso venha null usa o valor de DTHR_CHEGADA anterior
                }
                else
                {
                    (pacReg, dthrChegada) = await ObterProximoAsync(setor, psvCod, dthrIni, dthrFim, dthrChegada, pacReg);
                }
            }

            var fila = await _filaEsperaRepository.ObterFila(dthrChegada, pacReg, setor, psvCod)
                ?? throw new SmartErrorException("Registro na fila de espera não encontrado.");

            var pac = await _filaEsperaRepository.ObterPaciente(pacReg);
            var psv = await _filaEsperaRepository.ObterPrestador(psvCod);

            // Validation can close the provider's previous attendance; that change is saved by the
            // same commit as the message below.
            await RealizarValidacoesDeChamadaAsync(fila, pac, psv.PsvCod, dthrIni, dthrFim);

            var dtAgora = await _fusoHorario.ObterHoraUnidade();

            // With FLE_A_PS_R set to "S", the entry records the provider linked to the calling
            // user, when that user has one.
            if (await _ini.GetIni("CONSULT", "FLE_A_PS_R", "") == "S")
            {
                var usuario = await _filaEsperaRepository.ObterUsuarioResponsavel(_requestContext.ClaimSmart.Usuario);

                if (usuario is not null)
                {
                    fila.FlePsvResp = usuario.UsrPsv;
                }
            }

            // A single call names the patient; a group call (dthrGrupo set) uses the group name,
            // or an empty string when it is null.
            var nome = !dthrGrupo.HasValue ? $" {pac.PacNome}"
                : (nomeGrupo ?? "");

            var texto = $"Entrar o paciente {nome} para o Dr(a). {psv.PsvApel}";

            // Envia uma mensagem informando que deve entrar o paciente
            var mfl = new Mfl
            {
                MflDthr = dtAgora,
                MflUsrRemetente = _requestContext.ClaimSmart.Usuario,
                MflDestino = "R",
                MflStrDestino = string.IsNullOrWhiteSpace(strDestino) ? setor : strDestino,
                MflUsrDestino = fila.FleUsrLogin,
                MflStatus = "A",
                MflIndUrg = "N",
                MflTexto = texto,
                MflPacReg = pac.PacReg,
                MflFleDthrCheg = dthrChegada,
                MflFleStrCod = setor,
                MflLocOrigemChamada = local,
                MflFlePsvCod = psvCod
            };

            // The message is only added here; it is stored by the commit below together with any
            // change made to the entry.
            await _filaEsperaRepository.AddMflAsync(mfl);

            await _auditoria.IniciaQuery();

            await _unitOfWork.CommitAsync();

            await _auditoria.RealizaAuditoria();

            return "";
        }
        catch (SmartWarningException)
        {
            // Warnings and every other exception are handled alike: roll back, then rethrow.
            _unitOfWork.RollBack();
            throw;
        }
        catch
        {
            _unitOfWork.RollBack();
            throw;
        }
    }

    /// <summary>
    /// Updates preference, status and notes on the entry found by arrival, patient, sector and
    /// provider. Preference becomes "S" only for exactly "S"; null or anything else becomes "N".
    /// </summary>
    public async Task<DTOFilaDeEsperaListaFila> EditarFilaAsync(DTOFilaDeEsperaListaFila fila)
    {
        try
        {
            var filaExistente = await _filaEsperaRepository.ObterFilaExistente(fila.FleDthrChegada, fila.PacReg, fila.FleStrCod, fila.PsvCod)
                       ?? throw new SmartWarningException("O registo na fila de espera não foi encontrado para ser editado.");

            filaExistente.FlePreferencial = fila.FlePreferencial == "S" ? "S" : "N";
            filaExistente.FleStatus = fila.FleStatus;
            filaExistente.FleObs = fila.FleObs;

            var dtAgora = await _fusoHorario.ObterHoraUnidade();

            if (fila.FleStatus == "E")
            {
                // Status "E" records the attendance start only if none is set, so saving "E" again
                // keeps the first start time.
                filaExistente.FleDthrAtendimento ??= dtAgora;
            }

            if (fila.FleStatus == "X")
            {
                // Status "X" runs the full closing flow (final time and user, scheduling close,
                // optional message) on the same tracked entity before the commit.
                await EncerrarPacienteAsync(filaExistente);
            }

            if (await _ini.GetIni("WEB", "HERDA_OBS", "N") == "S")
            {
                // When HERDA_OBS is "S", the notes just assigned are normalized before saving.
                filaExistente.FleObs = Texto.NormalizeString(filaExistente.FleObs);
            }

            await _auditoria.IniciaQuery();

            await _unitOfWork.CommitAsync();

            await _auditoria.RealizaAuditoria();

            return FleDTOFilaDeEsperaListaFila.ToDto(filaExistente);
        }
        catch
        {
            _unitOfWork.RollBack();
            throw;
        }
    }

    /// <summary>
    /// Busca o atendimento ativo (status Iniciado) de um paciente para o prestador autenticado.
    /// </summary>
    public async Task<DTOFilaDeEsperaListaFila?> ObterAtendimentoAtivoAsync(int pacReg)
    {
        // Returns null when the authenticated context has no provider code, without querying the
        // queue.
        var contexto = await _acessoPrestadorService.ObterContextoAsync();

        if (contexto.PsvCod is null)
        {
            return null;
        }

        var fila = await _filaEsperaRepository.ObterFilaAtivaPacientePsv(pacReg, contexto.PsvCod.Value);

        return fila is null ? null : FleDTOFilaDeEsperaListaFila.ToDto(fila);
    }

    /// <summary>
    /// Checks the FLE_FIM permission before any lookup; without it, nothing is read or changed.
    /// </summary>
    public async Task<bool> EncerrarAtendimentoAsync(DTOFilaDeEsperaListaFila fila)
    {
        //Verifica se tem permissao para finalizar atendimento
        if (!await _controleDeAcessoService.BuscaPermissaoAsync(_requestContext.ClaimSmart.Usuario, "FLE_FIM"))
        {
            throw new SmartUnauthorizedException("Usuário sem permissão para finalizar atendimento.");
        }

        await EncerrarAtendimentoFleAsync(fila);
        return true;
    }

    /// <summary>
    /// Finds the entry by arrival time and patient only, closes it and commits. This path has no
    /// audit calls and no rollback, and it returns true or throws.
    /// </summary>
    public async Task<bool> EncerrarAtendimentoFleAsync(DTOFilaDeEsperaListaFila fila)
    {
        var fleEncontrada = await _filaEsperaRepository.ObterFilaExistenteDtChegPac(fila.FleDthrChegada, fila.PacReg);

        if (fleEncontrada is null)
        {
            throw new SmartWarningException("Atendimento na fila não encontrado para ser encerrado.");
        }

        await EncerrarPacienteAsync(fleEncontrada);

        await _unitOfWork.CommitAsync();

        return true;
    }

    /// <summary>
    /// Marks the entry closed ("X") with the unit's time and the current user, and may close the
    /// linked scheduling and add a message. It does not commit, so callers must.
    /// </summary>
    public async Task EncerrarPacienteAsync(Fle filaParaEncerrar)
    {
        var pac = await _filaEsperaRepository.ObterPaciente(filaParaEncerrar.FlePacReg);
        var psv = await _filaEsperaRepository.ObterPrestador(filaParaEncerrar.FlePsvCod);

        var dtAgora = await _fusoHorario.ObterHoraUnidade();

        filaParaEncerrar.FleStatus = "X";
        filaParaEncerrar.FleDthrFinal = dtAgora;
        filaParaEncerrar.FleUsrFinal = _requestContext.ClaimSmart.Usuario;

        // FL_ENC_TAM defaults to "N", so the scheduling close runs unless the setting is
        // explicitly "S".
        if (await _ini.GetIni("ATENDE", "FL_ENC_TAM", "N") != "S")
        {
            await EncerrarTAM(filaParaEncerrar);
        }

        var filaMsg = await _ini.GetIni("ATENDE", "FILA_MSG_ENTRE_REC");
        // A message is added only when FL_FIM_MSG is "S" and either a custom text is set or the
        // closer differs from the user who registered the entry. For example, a user closing their
        // own entry with no custom text gets no message. The custom text, when present, replaces
        // the default one.
        if (await _ini.GetIni("ATENDE", "FL_FIM_MSG") == "S") 
        {
            if (!string.IsNullOrEmpty(filaMsg) || filaParaEncerrar.FleUsrLogin != _requestContext.ClaimSmart.Usuario)
            {       
                var msg = $"Encerrado o atendimento de {pac.PacNome} realizado por Dr(a). {psv.PsvNome}.";

                var mfl = new Mfl
                {
                    MflDthr = dtAgora,
                    MflUsrRemetente = _requestContext.ClaimSmart.Usuario,
                    MflDestino = "R",
                    MflStrDestino = filaParaEncerrar.FleStrCod,
                    MflUsrDestino = filaParaEncerrar.FleUsrLogin,
                    MflStatus = "A",
                    MflIndUrg = "N",
                    MflTexto = String.IsNullOrEmpty(filaMsg) ? msg : filaMsg,
                    MflPacReg = filaParaEncerrar.FlePacReg,
                    MflFleDthrCheg = filaParaEncerrar.FleDthrChegada,
                    MflFleStrCod = filaParaEncerrar.FleStrCod,
                    MflFlePsvCod = psv.PsvCod
                };

                await _filaEsperaRepository.AddMflAsync(mfl);
            }
        }
    }

    /// <summary>
    /// Marks the patient's scheduling as "E", looked up by scheduling id and then by arrival time.
    /// If its service order points to a hospitalization with HspTratInt "T", that record is
    /// discharged with status "E", the unit's time and the current user. Changes are left for the
    /// caller's commit.
    /// </summary>
    public async Task EncerrarTAM(Fle fle)
    {
        var agm = await _filaEsperaRepository.GetAgm(fle.FlePacReg, fle.FleAgmId);
        if (agm == null)
        {
            // Busca pela data de chegada
            agm = await _filaEsperaRepository.GetAgm(fle.FlePacReg, fle.FleDthrChegada);
        }

        if (agm != null)
        {
            agm.AgmStat = "E";

            // Null series or number are passed as 0 to the lookup.
            var ordServ = await _filaEsperaRepository.GetOsm(agm.AgmOsmSerie ?? 0, agm.AgmOsmNum ?? 0);

            if (ordServ != null)
            {
                //Verifica se a ordem de serviço é uma internação 
                var interna = await _filaEsperaRepository.GetHsp(ordServ.OsmHspNum ?? 0, fle.FlePacReg);
 
                if (interna != null)
                {
                    if (interna.HspTratInt == "T")
                    {
                        var dtAgora = await _fusoHorario.ObterHoraUnidade();
                        interna.HspStat = "E";
                        interna.HspDthra = dtAgora;
                        interna.HspUsrAlta = _requestContext.ClaimSmart.Usuario;
                        interna.HspDthraAtual = dtAgora;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Validates the entry like a call, marks it "E" with the unit's time and commits without audit
    /// or rollback. It then returns the refreshed queue list (as object) for that provider and
    /// sector at the entry's arrival instant.
    /// </summary>
    public async Task<object> IniciarAtendimento(DTOFilaDeEsperaListaFila _fila)
    {
        var (inicio, fim) = await DefinirPeriodoFila(_fila.FleStrCod);

        var registroFila = await _filaEsperaRepository.GetFlePacPsv(_fila.FleDthrChegada, _fila.PacReg, _fila.FleStrCod, _fila.PsvCod) ??
            throw new SmartErrorException("Registro na fila de espera não encontrado.");

        await RealizarValidacoesDeChamadaAsync(registroFila.fila, registroFila.pac, registroFila.psv.PsvCod, inicio, fim);

        registroFila.fila.FleStatus = "E";
        registroFila.fila.FleDthrAtendimento = await _fusoHorario.ObterHoraUnidade();

        await _unitOfWork.CommitAsync();

        return await BuscaFilaAsync(new DTOFilaDeEsperaFiltroFila
        {
            psvCod = [ registroFila.fila.FlePsvCod ],
            setorCod = registroFila.fila.FleStrCod,
            inicioPeriodo = registroFila.fila.FleDthrChegada,
            fimPeriodo = registroFila.fila.FleDthrChegada
        });
    }

    /// <summary>
    /// Runs before a call or an attendance start. It throws when the entry's queue data can't be
    /// re-read, when the patient is busy in another queue, or when the provider's previous
    /// attendance is still open. Depending on settings, it can instead close that previous
    /// attendance in place.
    /// </summary>
    public async Task RealizarValidacoesDeChamadaAsync(Fle fila, Pac pac, int psvCod, DateTime dthrIni, DateTime dthrFim)
    {
        // Consulta de novo a fila para verificar se o paciente foi chamado em outro lugar
        var resultadoBusca = await BuscaFilaAsync(new DTOFilaDeEsperaFiltroFila
        {
            psvCod = [ fila.FlePsvCod ],
            setorCod = fila.FleStrCod,
            inicioPeriodo = fila.FleDthrChegada,
            fimPeriodo = fila.FleDthrChegada,
            // A finished entry may be called again.
            ckPacientesAtendidos = true
        });

        if (resultadoBusca == null || resultadoBusca.Count == 0)
        {
            throw new SmartErrorException("Não foi possível obter os dados da fila para validação.");
        }       

        // Entries already "E" or "P" skip the busy check, as does any FLE_MULT value other than
        // "N". The message names the other queue by its queue name, or by its short name when the
        // queue name is empty.
        if (fila.FleStatus != "E"
            && fila.FleStatus != "P" // Paciente em espera para consultar grupo
            && await _ini.GetIni("WEB", "FLE_MULT", "N") == "N")
        {
            //Verificar se tem algum paciente chamado/em atendimento com nome da fila preenchido
            var psvNomeFila = await _filaEsperaRepository.GetPsvFilaNome(pac.PacReg, fila.FleDthrChegada);

            if (psvNomeFila is not null)
            {
                var nomePsv = string.IsNullOrEmpty(psvNomeFila.PsvFilaNome)
                    ? psvNomeFila.PsvApel
                    : psvNomeFila.PsvFilaNome;
                throw new SmartWarningException($"O paciente {pac.PacNome} já está ocupado na fila de {nomePsv}.");
            }
        }

        // Validação de atendimentos múltiplos para profissionais com o mesmo psvCod
        if (await _ini.GetIni("ATENDE", "FLE_ATMULT", "N") == "N"
            && resultadoBusca[0].DthrGrupo == null) // Não é um paciente de grupo
        {
            var (inicio, fim) = await DefinirPeriodoFila(fila.FleStrCod);
            var atendimentoAnterior = await _filaEsperaRepository.GetFleAnterior(fila.FleStrCod, psvCod, inicio, fim);

            if (atendimentoAnterior is not null)
            {
                // Auto-closing takes priority. Otherwise FILA_ESPERA_OBRIG_ENCERRAR defaults to
                // "S" and blocks the call; with both set off, the call proceeds with the previous
                // attendance still open.
                if (await _ini.GetIni("ATENDE", "FILA_ENCERRAR_PAC_ANTERIOR", "N") == "S")
                {
                    await EncerrarPacienteAsync(atendimentoAnterior);
                }
                else if (await _ini.GetIni("ATENDE", "FILA_ESPERA_OBRIG_ENCERRAR", "S") == "S")
                {
                    var pacAnterior = await _filaEsperaRepository.ObterPaciente(atendimentoAnterior.FlePacReg);
                    throw new SmartWarningException("Para chamar outro paciente é necessário encerrar o atendimento do paciente anterior (" + pacAnterior?.PacNome + ").");
                }
            }
        }
    }

    public async Task<(int PacReg, DateTime FleDthrChegada)> ObterProximoAsync(string strCod, int psvCod, DateTime dthrIni, DateTime dthrFim, DateTime dthrChegadaAtual, int pacRegAtual)
    {
        return await _filaEsperaRepository.ObterProximoAsync(strCod, psvCod, dthrIni, dthrFim, dthrChegadaAtual, pacRegAtual);
    }

    public async Task<ResultadoFila> ObterProximoPorPrefixoAsync(string strCod, int psvCod, DateTime dthrIni, DateTime dthrFim)
    {
        // The first preferential entry of the sector; else of the sector cut at '='; else patient
        // 0 with no arrival, so the caller keeps its own.
        var FleNra = await _filaEsperaRepository.ObterProximoPreferencialAsync(strCod, psvCod, dthrIni, dthrFim);
        if (FleNra != null)
        {
            return FleNra;
        }

        // Cuts the sector code at the first '=': "A=1" becomes "A". A code with no '=' or one
        // starting with '=' is kept whole, so the second lookup repeats the first.
        int posIgual = strCod.IndexOf('=');
        if (posIgual <= 0)
            posIgual = strCod.Length;
        strCod = strCod[..posIgual];

        return await _filaEsperaRepository.ObterProximoPreferencialAsync(strCod, psvCod, dthrIni, dthrFim)
            ?? new ResultadoFila { pacReg = 0, dthrChegada = default };
    }

    /// <summary>
    /// Passes straight to the repository's prefix lookup for the provider and period.
    /// </summary>
    public async Task<ResultadoPrefixo> ObterProximoPrefixoAsync( int psvCod, DateTime dthrIni, DateTime dthrFim)
    {
        return await _filaEsperaRepository.ObterProximoPrefixoAsync(psvCod, dthrIni, dthrFim);
    }
}
