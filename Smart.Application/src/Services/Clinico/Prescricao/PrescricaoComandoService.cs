/*
 * Handles the writing of prescriptions. It checks whether an APM can be reused or opened, inserts
 * and edits Psc items, suspends items through a mirror record, and deletes items along with any
 * APM they leave empty. GravarReceitaAsync is the main path: it resolves or creates the APM, runs
 * permission, duplicity and allergy checks per item, and then routes each item to
 * AtualizarPscAsync or InserirPscAsync. Those two methods fill in text, dose calculation and
 * clinical validation through the injected helper services. Per-item warnings are gathered and
 * rethrown as one, and APMs whose items changed have their signature cleared. Commits go through
 * PersistirComAuditoriaAsync, and behaviour flags are read from INI keys in the CONSULT and ASSIST
 * sections.
 */
using Smart.Application.DTO.Cids;
using Smart.Application.DTO.Paciente;
using Smart.Application.DTO.Prescricao;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.Prescricao;
using Smart.Application.Services.Cadastros;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;
using Microsoft.EntityFrameworkCore;

namespace Smart.Application.Services.Clinico.Prescricao;

/// <summary>
/// Operações de escrita / gravação de prescrição.
/// </summary>
public sealed class PrescricaoComandoService
{
    /// <summary>
    /// INI section holding most consultation flags read here, including APM window, diagnosis
    /// check, suspension and extra-item settings.
    /// </summary>
    private const string SecaoConsult = "CONSULT";
    /// <summary>
    /// INI section holding deadline, ordering, material-edit and duplicate-principle flags, and the
    /// fallback for the extra-item justification key.
    /// </summary>
    private const string SecaoAssist = "ASSIST";
    /// <summary>
    /// Key read under CONSULT for whether type "X" items may be entered manually; an unset key
    /// counts as allowed ("S").
    /// </summary>
    private const string IniPermiteItemExtra = "PSC_LANC_X";
    /// <summary>
    /// Read first under CONSULT and then, if unset, under ASSIST; see
    /// ExigeJustificativaLancamentoExtraAsync.
    /// </summary>
    private const string IniJustificativaExtra = "PSC_J_EXT";
    /// <summary>
    /// Key read under CONSULT for whether posology is required on extra items; an unset key counts
    /// as not required ("N").
    /// </summary>
    private const string IniPosologiaObrigatoriaExtra = "PSC_X_OBR";
    /// <summary>
    /// Default passed for the CONSULT read of IniJustificativaExtra, so getting "?" back means the
    /// key was not configured there and the ASSIST value applies.
    /// </summary>
    private const string ValorNaoConfigurado = "?";
    private readonly IPrescricaoRepository _prescricaoRepository;
    private readonly IRequestContext _requestContext;
    private readonly IIni _ini;
    private readonly FusoHorario _fusoHorario;
    private readonly Auditoria _auditoria;
    private readonly IUnitOfWork _unitOfWork;
    private readonly ControleDeAcessoService _controleDeAcessoService;
    private readonly AlergiaService _alergiaService;
    private readonly PrescricaoValidacaoClinicaService _validacaoClinicaService;
    private readonly PrescricaoExpansaoService _expansaoService;
    private readonly PrescricaoDoseService _doseService;
    private readonly PrescricaoTextoService _textoService;
    /// <summary>
    /// Null until ExigeJustificativaLancamentoExtraAsync first runs; it then holds the answer for
    /// the rest of this instance's life, and later INI changes are not seen.
    /// </summary>
    private bool? _exigeJustificativaLancamentoExtra;

    public PrescricaoComandoService(
        IPrescricaoRepository prescricaoRepository,
        IRequestContext requestContext,
        IIni ini,
        FusoHorario fusoHorario,
        ControleDeAcessoService controleDeAcessoService,
        Auditoria auditoria,
        IUnitOfWork unitOfWork,
        AlergiaService alergiaService,
        PrescricaoValidacaoClinicaService validacaoClinicaService,
        PrescricaoExpansaoService expansaoService,
        PrescricaoDoseService doseService,
        PrescricaoTextoService textoService)
    {
        _prescricaoRepository = prescricaoRepository;
        _requestContext = requestContext;
        _ini = ini;
        _fusoHorario = fusoHorario;
        _controleDeAcessoService = controleDeAcessoService;
        _auditoria = auditoria;
        _unitOfWork = unitOfWork;
        _alergiaService = alergiaService;
        _validacaoClinicaService = validacaoClinicaService;
        _expansaoService = expansaoService;
        _doseService = doseService;
        _textoService = textoService;
    }

    /// <summary>
    /// Read-only check run before prescribing. It enforces the NOVA_PSC permission and the optional
    /// diagnosis requirement, then reports either the open APMs the caller may continue or that a
    /// new one is needed, together with the form defaults. It creates nothing.
    /// </summary>
    public async Task<DTOIniciarApmResponse> VerificarApmAsync(DTOIniciarApmRequest request)
    {
        // Validacao: valida se usuario tem permissao cadastrada
        if (!await _controleDeAcessoService.BuscaPermissaoAsync(_requestContext.ClaimSmart.Usuario, "NOVA_PSC"))
        {
            throw new SmartWarningException("Acesso negado. Permissão 'NOVA_PSC' necessária para prescrever.");
        }

        // Only when CONSULT/PSC_CK_PDG is "S" is a recorded diagnosis for this patient and HSP
        // required.
        if (await _ini.GetIni(SecaoConsult, "PSC_CK_PDG", "N") == "S" && !await _prescricaoRepository.PacientePossuiDiagnosticoAsync(request.PacReg, request.HspNum))
        {
            throw new SmartWarningException("Paciente sem diagnóstico definido.");
        }

        // An explicit "S" or "N" in JANELA_APM wins. Any other value, including the empty default,
        // falls back to PSC_EXIBIR_JANELA_APM, where anything but "N" shows the form.
        var exibirFormulario = await _ini.GetIni(SecaoConsult, "JANELA_APM", "") switch
        {
            "S" => true,
            "N" => false,
            _ => await _ini.GetIni(SecaoConsult, "PSC_EXIBIR_JANELA_APM", "S") != "N"
        };

        // int.Parse throws on a non-numeric INI value. A result of zero or less becomes a
        // PrazoDefault of 1 below, but the raw value is kept here for the PR_FUTURA default.
        var prazoDefault = int.Parse(await _ini.GetIni(SecaoAssist, "PR_SEMANAL", "0"));
        var tipoDefault = await _ini.GetIni(SecaoConsult, "APM_TIPO_DEFAULT", "P");

        var dadosDefault = new DTODadosDefaultApm
        {
            MedicoRespDefault = request.PsvCod,
            TipoDefault = tipoDefault,
            PrazoDefault = prazoDefault > 0 ? prazoDefault : 1
        };

        var testarMed = await _ini.GetIni(SecaoConsult, "PR_EXC_PSV", "S");
        // The PR_FUTURA default is the raw PR_SEMANAL string, so with PR_SEMANAL "0" and no
        // PR_FUTURA the window is 0 days and dtLimite is today.
        var prazoFuturo = int.Parse(await _ini.GetIni(SecaoAssist, "PR_FUTURA", prazoDefault.ToString()));
        var dtAtual = await _fusoHorario.ObterHoraUnidade();
        var dtLimite = dtAtual.AddDays(-prazoFuturo);
        var apms = await _prescricaoRepository.BuscarApmsAbertasAsync(request.PacReg, request.HspNum);
        // An APM is kept if it was never updated, was updated on or after the limit date, or has
        // ApmMedAss 0. Example: today is the 10th and prazoFuturo is 3, so the limit is the 7th,
        // and an APM last updated on the 6th with assistant 25 is dropped. Unless PR_EXC_PSV is
        // "N", the APM must also belong to the requesting professional or have no assistant.
        var apmsValidas = apms
            .Where(a =>
                (a.ApmDthrAtual == null || a.ApmDthrAtual.Value.Date >= dtLimite.Date || a.ApmMedAss == 0)
                && (testarMed == "N" || a.ApmMedAss == request.PsvCod || a.ApmMedAss == 0 || a.ApmMedAss == null))
            .ToList();

        if (apmsValidas.Count > 0)
        {
            var apmsExistentes = new List<DTOApmExistente>();
            foreach (var apm in apmsValidas)
            {
                // Names are fetched one APM at a time; the assistant name stays null when
                // ApmMedAss is null or not positive.
                var medNome = await _prescricaoRepository.BuscarNomePsvAsync(apm.ApmMed);
                var medAssNome = apm.ApmMedAss is > 0
                    ? await _prescricaoRepository.BuscarNomePsvAsync(apm.ApmMedAss.Value)
                    : null;

                apmsExistentes.Add(new DTOApmExistente
                {
                    ApmNum = apm.ApmNum,
                    Dthr = apm.ApmDthr,
                    MedNome = medNome,
                    MedAssNome = medAssNome,
                    Tipo = apm.ApmTipo,
                });
            }

            return new DTOIniciarApmResponse
            {
                Situacao = SituacaoIniciarApm.ExisteEmAberto,
                ExibirFormularioAbertura = exibirFormulario,
                ApmsExistentes = apmsExistentes,
                DadosDefault = dadosDefault
            };
        }

        return new DTOIniciarApmResponse
        {
            Situacao = SituacaoIniciarApm.Nova,
            ExibirFormularioAbertura = exibirFormulario,
            DadosDefault = dadosDefault
        };
    }

    /// <summary>
    /// Saves a batch of prescription items. PscNum &gt; 0 means an existing item to edit; otherwise
    /// the item is inserted with a freshly numbered PscNum. Items listed in itensExcluidos are
    /// deleted afterwards. It returns true on success, and every rejection surfaces as an
    /// exception.
    /// </summary>
    public async Task<bool> GravarReceitaAsync(
        DTOPscResumo[] itens,
        bool receitaExterna,
        int codIntegraNexodata,
        short? apmNumExistente = null,
        DTOAberturaApm? aberturaApm = null,
        bool ignorarAvisos = false,
        DTOPscResumo[]? itensExcluidos = null)
    {
        itensExcluidos ??= [];
        // Both lists empty is an error; an empty itens with exclusions only becomes a pure delete
        // below.
        if (itens.Length == 0 && itensExcluidos.Length == 0)
            throw new SmartErrorException("Objeto de receita sem itens.");

        if (itens.Length == 0)
        {
            await ExcluirItensComApmVaziaAsync(itensExcluidos);
            return true;
        }

        // Outside the external-recipe path, new items (PscNum 0) carrying a positive external
        // integration code are refused. Edited items are not covered by this check.
        if (!receitaExterna && itens.Any(x => x.PscNum == 0 && (x.PscCodIntegraNexodata ?? 0) > 0))
            throw new SmartWarningException("Não é permitido criar itens vinculados a uma receita externa Mevo por esta rota.");

        // Set auxiliar para invalidar assinaturas dos principes de medicamentos prescritos
        var apmsAfetadas = new HashSet<(int PscPac, short PscHsp, short PscApm)>();
        short apmHsp = 0;
        var dtAgora = await _fusoHorario.ObterHoraUnidade();
        // True when at least one item already has a PscNum, meaning the batch contains edits.
        var itensNovos = itens.Any(x => x.PscNum > 0);
        Apm? apmAmostra = null;
        // With a positive apmNumExistente, the APM is looked up by the first edited item's patient
        // and HSP, or the first item's if none is edited; it may be missing only when the batch
        // has edits. Without one, a batch of only new items gets a fresh APM here, and
        // NovaApmAsync commits it immediately.
        if (apmNumExistente != null && apmNumExistente > 0)
        {
            var itemRef = itens.FirstOrDefault(x => x.PscNum > 0) ?? itens[0];
            apmAmostra = await _prescricaoRepository.BuscarApmPorChaveAsync(itemRef.PscPac, itemRef.PscHsp, apmNumExistente);
            if (apmAmostra == null && !itensNovos)
                throw new SmartWarningException($"APM {apmNumExistente} não encontrada para continuar a prescrição.");
        }
        else if (!itensNovos)
            apmAmostra = await NovaApmAsync(itens[0].PscPac, itens[0].PscHsp, aberturaApm?.PsvCodResp ?? itens[0].PscMed!.Value, receitaExterna, codIntegraNexodata, false, aberturaApm);

        // Starts from the patient's highest PscNum and is bumped before each insert.
        // InserirPscAsync returns the last number it used, so items created by expansion move the
        // counter further.
        var pscNum = await _prescricaoRepository.BuscarPscMaxNumAsync(itens[0].PscPac);
        var bulCache = new Dictionary<string, Bul>();
        var testeDuploPrincipioAtivo = await _ini.GetIni(SecaoAssist, "T_DUP_PSC", "N") == "S";
        // Built only when T_DUP_PSC is "S". It is preloaded with the active-principle codes of
        // every distinct trimmed medication code in the batch, so
        // ValidarDuplicidadePrescricaoAsync avoids one query per item.
        Dictionary<string, List<string>>? cachePatPorMedicamento = testeDuploPrincipioAtivo ? new Dictionary<string, List<string>>(StringComparer.Ordinal) : null;
        if (cachePatPorMedicamento != null)
        {
            var codMeds = itens
                .Where(i => i.PscTip == "M" && !string.IsNullOrWhiteSpace(i.PscCod))
                .Select(i => i.PscCod!.Trim())
                .Distinct(StringComparer.Ordinal)
                .ToList();
            if (codMeds.Count > 0)
            {
                foreach (var kv in await _prescricaoRepository.ObterPatCodPorMedicamentosAsync(codMeds))
                    cachePatPorMedicamento[kv.Key] = kv.Value;
            }
        }
        var avisos = new List<string>();

        foreach (var itemDto in itens)
        {
            // The helper has an empty body, so no checks run here.
            ValidarItem(itemDto);

            var psc = PscDTOPscResumo.ToEntity(itemDto)
                ?? throw new Exception("Erro ao salvar prescrição.");

            // apmHsp and apmNum are reset for each item; only the edit branch below assigns them.
            apmHsp = 0;
            short? apmNum = 0;
            // Regular recipes run permission, duplicate and allergy checks before anything else.
            // External recipes skip them but refuse edits to integrated items or "I" items.
            if (!receitaExterna)
                await ValidacoesBase(psc, cachePatPorMedicamento, testeDuploPrincipioAtivo);
            else if (psc.PscNum > 0 && (psc.PscCodIntegraNexodata.GetValueOrDefault() > 0 || psc.PscTip == "I"))
                throw new SmartWarningException("Receitas externas Mevo não podem ser editadas.");
            if (psc.PscNum > 0)
            {
                try
                {
                    // Returns null when the stored item no longer exists, in which case nothing is
                    // recorded for this item.
                    var atualizado = await AtualizarPscAsync(psc, bulCache, receitaExterna, ignorarAvisos);
                    if (atualizado != null)
                    {
                        apmHsp = atualizado.PscHsp;
                        apmNum = atualizado.PscApm;
                        if (atualizado.PscApm is > 0)
                            apmsAfetadas.Add((atualizado.PscPac, atualizado.PscHsp, atualizado.PscApm.Value));
                    }
                }
                catch (SmartWarningException ex)
                {
                    // The warning is kept and the loop continues, so the user sees every rejected
                    // item at once.
                    avisos.Add(ex.Message);
                }
            }
            else
            {
                // Each new item takes the next number; for example, a max of 40 gives 41 to the
                // first new item.
                pscNum++;
                // With edits but no APM given, a new item that names no APM of its own gets one here.
                if (apmAmostra == null && !(psc.PscApm > 0))
                    apmAmostra = await NovaApmAsync(psc.PscPac, psc.PscHsp, aberturaApm?.PsvCodResp ?? itemDto.PscMed!.Value, receitaExterna, codIntegraNexodata, false, aberturaApm);
                // In this branch apmHsp and apmNum still hold the 0 set at the top of the
                // iteration, so InserirPscAsync takes HSP and number from apmAmostra, or keeps the
                // item's own APM when apmAmostra is null.
                var ctx = new ContextoInsercaoPsc(
                    Apm: apmAmostra!,
                    ApmHsp: apmHsp,
                    ApmNum: apmNum,
                    DtAgora: dtAgora,
                    BulCache: bulCache,
                    ReceitaExterna: receitaExterna,
                    TxtReceitaExterna: itemDto.PscTxtReceitaExterna,
                    EsqItensPersonalizados: itemDto.EsqItensPersonalizados,
                    IgnorarAvisos: ignorarAvisos);

                try
                {
                    pscNum = await InserirPscAsync(psc, ctx, pscNum, receitaExterna);
                    if (psc.PscApm is > 0)
                        apmsAfetadas.Add((psc.PscPac, psc.PscHsp, psc.PscApm.Value));
                }
                catch (SmartWarningException ex)
                {
                    avisos.Add(ex.Message);
                }
            }
        }

        // All collected warnings are thrown as one message separated by blank lines, before
        // signatures are cleared and before the final commit below.
        if (avisos.Count > 0)
            throw new SmartWarningException(string.Join("\n\n", avisos));

        // Each APM that had an item inserted or edited loses its signature if it was signed;
        // changes are only tracked until the next commit.
        foreach (var (pac, hsp, apm) in apmsAfetadas)
            await InvalidarAssinaturaSeNecessarioAsync(pac, hsp, apm);
      
        // The exclusion routine commits on its own, which also saves the pending edits, inserts
        // and signature changes, so the final commit below is not needed on this path.
        if (itensExcluidos.Length > 0)
        {
            await ExcluirItensComApmVaziaAsync(itensExcluidos);
            return true;
        }

        await PersistirComAuditoriaAsync();
        return true;

    }

    /// <summary>
    /// Exclui definitivamente um conjunto de itens de receita (inclusive aninhados)
    /// e a APM vinculada quando ela ficar vazia. Operação administrativa usada na finalização
    /// para descartar apenas os itens que ficaram pendentes no frontend.
    /// </summary>
    private async Task ExcluirItensComApmVaziaAsync(DTOPscResumo[] itensExcluidos)
    {
        // The APM number is nullable here because it comes straight from the stored item's PscApm.
        var apmsAfetadas = new HashSet<(int PscPac, short PscHsp, short? PscApm)>();

        // Items without a positive PscNum were never saved, so they are skipped; a saved key that
        // cannot be found aborts with an error.
        foreach (var itemDto in itensExcluidos.Where(x => x.PscNum > 0))
        {
            var pscEdit = await _prescricaoRepository.BuscarPscPorChaveAsync(itemDto.PscPac, itemDto.PscHsp, itemDto.PscNum, itemDto.PscAsc);
            if (pscEdit == null)
                throw new SmartErrorException("Prescrição não encontrada!");

            _prescricaoRepository.RemoverPsc(pscEdit);
            apmsAfetadas.Add((pscEdit.PscPac, pscEdit.PscHsp, pscEdit.PscApm));
        }

        // Removals are committed first; only then is each affected APM checked for remaining
        // items.
        await PersistirComAuditoriaAsync();

        bool removeuApm = false;
        foreach (var (pac, hsp, apmNum) in apmsAfetadas)
        {
            // Any remaining item keeps the APM; an APM that is already gone is skipped silently.
            var pscRestante = await _prescricaoRepository.BuscarPscPorApmAsync(pac, hsp, apmNum);
            if (pscRestante != null)
                continue;

            var apmEdit = await _prescricaoRepository.BuscarApmPorChaveAsync(pac, hsp, apmNum);
            if (apmEdit == null)
                continue;

            _prescricaoRepository.RemoverApm(apmEdit);
            removeuApm = true;
        }

        // A second commit happens only if at least one APM was removed.
        if (removeuApm)
            await PersistirComAuditoriaAsync();
    }

    /// <summary>
    /// Suspends the selected items. Each original is marked "T" and linked to a new mirror record
    /// with PscStat "S". Affected APMs lose their signature, everything is committed once, and the
    /// requesting dto.ApmNum is returned unchanged.
    /// </summary>
    public async Task<short> SuspenderItensAsync(DTOSuspenderPrescricao dto)
    {
        if (!dto.Itens.Any())
            throw new SmartWarningException("Selecione ao menos um item para suspender.");

        // A justification is required only when CONSULT/PSC_S_JUST is "S"; whitespace-only text
        // counts as missing.
        if (await ExigeJustificativaSuspensaoAsync() && string.IsNullOrWhiteSpace(dto.Justificativa))
            throw new SmartWarningException("Justificativa obrigatória para suspensão (parâmetro CONSULT/PSC_S_JUST).");

        var dtAgora = await _fusoHorario.ObterHoraUnidade();
        var usrLogin = _requestContext.ClaimSmart.Usuario;
        // New mirror numbers continue from the patient's current maximum across the whole loop.
        var maxPscNum = await _prescricaoRepository.BuscarPscMaxNumAsync(dto.PacReg);
        var apmsAfetadas = new HashSet<short>();

        foreach (var chave in dto.Itens)
        {
            var psc = await _prescricaoRepository.BuscarPscPorChaveAsync(dto.PacReg, dto.HspNum, chave.PscNum, chave.PscAsc);
            // Keys that no longer match a stored item are skipped without error.
            if (psc == null)
                continue;

            // An external-recipe header aborts the whole call, including items already processed
            // in this loop, because nothing is committed yet.
            if (psc.PscTip == "I")
                throw new SmartWarningException("Não é permitido suspender o cabeçalho de uma receita externa Mevo.");

            // Already suspended items are skipped: either the mirror itself ("S"), or an original
            // ("T") that already has a suspension time.
            if (psc.PscStat == "S" || (psc.PscStat == "T" && psc.PscDhSuspenso != null))
                continue;

            psc.PscStat = "T";
            // The original's PscDhat is set 60 seconds before the mirror's, which gets dtAgora.
            psc.PscDhat = dtAgora.AddSeconds(-60);
            psc.PscMed2 = dto.PsvCod;
            psc.PscApm2 = chave.PscApm;
            psc.PscDhSuspenso = dtAgora;
            psc.PscUsrSuspensao = usrLogin;
            if (!string.IsNullOrEmpty(dto.Justificativa))
                psc.PscJustifSuspensao = dto.Justificativa;
            // Original and mirror point at each other. For example, with a max of 40 the original
            // gets PscNumManut 41, the mirror is numbered 41, and the mirror's PscNumManut is the
            // original's PscNum.
            psc.PscNumManut = (short)++maxPscNum;
            if (psc.PscApm is > 0)
                apmsAfetadas.Add(psc.PscApm.Value);

            var pscSuspensao = CriarPscSuspenso(psc, dto.ApmNum, (short)maxPscNum, dtAgora, dto.PsvCod, dto.Justificativa);
            pscSuspensao.PscNumManut = psc.PscNum;
            _prescricaoRepository.AdicionarPsc(pscSuspensao);
        }

        // Only APMs of suspended originals are cleared, and the patient and HSP come from the dto.
        foreach (var apmNum in apmsAfetadas)
        {
            await InvalidarAssinaturaSeNecessarioAsync(dto.PacReg, dto.HspNum, apmNum);
        }

        await PersistirComAuditoriaAsync();
        return dto.ApmNum;
    }

    /// <summary>
    /// True only when CONSULT/PSC_S_JUST is exactly "S"; unset means "N".
    /// </summary>
    public async Task<bool> ExigeJustificativaSuspensaoAsync()
        => await _ini.GetIni(SecaoConsult, "PSC_S_JUST", "N") == "S";

    /// <summary>
    /// Retorna a configuração de lançamento de itens extras (tipo "X"): se o lançamento manual é permitido,
    /// se exige justificativa e se a posologia é obrigatória.
    /// </summary>
    public async Task<DTOConfigItemExtra> ObterConfigItemExtraAsync()
    {
        // Manual entry and required posology are read from CONSULT on every call, while the
        // justification flag is cached on this instance.
        return new DTOConfigItemExtra
        {
            PermiteLancamentoManual = await _ini.GetIni(SecaoConsult, IniPermiteItemExtra, "S") == "S",
            ExigeJustificativaLancamento = await ExigeJustificativaLancamentoExtraAsync(),
            ExigePosologia = await _ini.GetIni(SecaoConsult, IniPosologiaObrigatoriaExtra, "N") == "S"
        };
    }

    private async Task<bool> ExigeJustificativaLancamentoExtraAsync()
    {
        // The cached value, once set, is returned without reading the INI again.
        if (_exigeJustificativaLancamentoExtra.HasValue)
            return _exigeJustificativaLancamentoExtra.Value;

        var iniConsult = await _ini.GetIni(SecaoConsult, IniJustificativaExtra, ValorNaoConfigurado);
        bool exigeJustificativa;
        // A CONSULT value that is blank or "?" means not configured there. For example, if CONSULT
        // is unset and ASSIST holds "S", the result is true; both values are trimmed before
        // comparing with "S".
        if (!string.IsNullOrWhiteSpace(iniConsult) && iniConsult != ValorNaoConfigurado)
        {
            exigeJustificativa = iniConsult.Trim() == "S";
        }
        else
        {
            var iniAssist = await _ini.GetIni(SecaoAssist, IniJustificativaExtra, "N");
            exigeJustificativa = iniAssist.Trim() == "S";
        }

        _exigeJustificativaLancamentoExtra = exigeJustificativa;
        return exigeJustificativa;
    }

    /// <summary>
    /// Monta o registro espelho gravado ao suspender um item: mesmo paciente/atendimento, novo número,
    /// PscStat="S" e o texto/horário/justificativa da suspensão.
    /// </summary>
    private static Psc CriarPscSuspenso(Psc original, short apmNum, short novoNum, DateTime dtAgora, int psvCod,
        string? justificativa = null)
    {
        // The text falls back from PscTxt to PscDescr to PscCod. For example, an item with only
        // PscCod "ABC" gets "SUSPENSO: ABC" as both full and short text.
        var textoSuspenso = "SUSPENSO: " + (original.PscTxt ?? original.PscDescr ?? original.PscCod ?? "");
        // The mirror is filed under the suspending APM (apmNum), not the original's, and has no
        // PscApm2. A positive psvCod replaces both prescriber fields, otherwise the original
        // prescriber is kept. A non-blank justification replaces PscObs.
        return new Psc
        {
            PscPac = original.PscPac,
            PscHsp = original.PscHsp,
            PscNum = novoNum,
            PscAsc = original.PscAsc,
            PscApm = apmNum,
            PscDhini = original.PscDhini,
            PscMed = psvCod > 0 ? psvCod : original.PscMed,
            PscDhat = dtAgora,
            PscMed2 = psvCod > 0 ? psvCod : original.PscMed,
            PscTip = original.PscTip,
            PscDose = original.PscDose,
            PscUso = original.PscUso,
            PscVia = original.PscVia,
            PscModo = original.PscModo,
            PscStat = "S",
            PscCod = original.PscCod,
            PscQtd = original.PscQtd,
            PscAdp = original.PscAdp,
            PscApm2 = null,
            PscUnid = original.PscUnid,
            PscOrdem = original.PscOrdem,
            PscDescr = original.PscDescr,
            PscUnidqt = original.PscUnidqt,
            PscDhini0 = original.PscDhini0,
            PscTxt = textoSuspenso,
            PscTxtResumido = textoSuspenso,
            PscDhSuspenso = dtAgora,
            PscNumPai = original.PscNumPai,
            PscObs = !string.IsNullOrWhiteSpace(justificativa) ? $"Justificativa: {justificativa}" : original.PscObs,
            PscCalendario = original.PscCalendario,
            PscBulDiluente = original.PscBulDiluente,
            PscDiluenteQt = original.PscDiluenteQt,
            PscDiluenteUnid = original.PscDiluenteUnid,
            PscQCidTipSistema = original.PscQCidTipSistema,
            PscQCidCodSistema = original.PscQCidCodSistema,
            PscQCiclos = original.PscQCiclos,
            PscQDuracao = original.PscQDuracao,
            PscQIntervalo = original.PscQIntervalo,
            PscDoseCalc = original.PscDoseCalc,
            PscQCiclo = original.PscQCiclo,
            PscQCnvCod = original.PscQCnvCod,
            PscJustifLanc = original.PscJustifLanc,
            PscResCreat = original.PscResCreat,
            PscQDia = original.PscQDia,
            PscQCidCod = original.PscQCidCod,
            PscQCidTip = original.PscQCidTip,
            PscQEcog = original.PscQEcog,
            PscQEstadio = original.PscQEstadio,
            PscQIndEstadioProv = original.PscQIndEstadioProv,
            PscQPsvAssist = original.PscQPsvAssist,
            PscQQmodCod = original.PscQQmodCod,
            PscQScoId = original.PscQScoId,
            PscSupCorp = original.PscSupCorp,
            PscDurTrat = original.PscDurTrat,
            PscIndUsoCont = original.PscIndUsoCont,
            PscPrazoUso = original.PscPrazoUso,
            PscCodIntegraNexodata = original.PscCodIntegraNexodata
        };
    }

    /// <summary>
    /// Exclui definitivamente um item de receita (e a APM vinculada se ficar vazia).
    /// Operação administrativa, usada ao desistir de uma prescrição ainda não gravada no banco.
    /// </summary>
    public async Task<bool> ExcluirItemReceitaAsync(DTOPscResumo dtoPscResumo)
    {
        // An unknown key is an error rather than a skip, unlike in SuspenderItensAsync.
        var pscEdit = await _prescricaoRepository.BuscarPscPorChaveAsync(dtoPscResumo.PscPac, dtoPscResumo.PscHsp, dtoPscResumo.PscNum, dtoPscResumo.PscAsc);
        if (pscEdit == null)
            throw new SmartErrorException("Prescrição não encontrada!");

        _prescricaoRepository.RemoverPsc(pscEdit);
        // The removal is committed before the remaining-item check on the same APM.
        await PersistirComAuditoriaAsync();

        var pscRestante = await _prescricaoRepository.BuscarPscPorApmAsync(dtoPscResumo.PscPac, dtoPscResumo.PscHsp, pscEdit.PscApm);
        if (pscRestante == null)
        {
            var apmEdit = await _prescricaoRepository.BuscarApmPorChaveAsync(dtoPscResumo.PscPac, dtoPscResumo.PscHsp, pscEdit.PscApm);
            // This error is raised after the item removal has already been committed.
            if (apmEdit == null)
                throw new SmartErrorException("APM não encontrada!");

            _prescricaoRepository.RemoverApm(apmEdit);
            await PersistirComAuditoriaAsync();
        }

        return true;
    }

    /// <summary>
    /// Creates and immediately commits a new APM numbered one above the current maximum for the
    /// patient and HSP. Values from aberturaApm take precedence over the plain arguments.
    /// </summary>
    public async Task<Domain.Entities.Apm> NovaApmAsync(
        int pacReg,
        int hspNum,
        int psvCod,
        bool receitaExterna,
        int codIntegraNexodata,
        bool buscaHsp = false,
        DTOAberturaApm? aberturaApm = null)
    {
        // With buscaHsp set and hspNum 0, the highest active HSP number is used; if the patient
        // has none, hspNum stays 0.
        if (hspNum == 0 && buscaHsp)
        {
            var hosps = await _prescricaoRepository.BuscarHspAtivoAsync(pacReg);
            if (hosps.Count > 0)
                hspNum = hosps.Max(x => x.HspNum);
        }

        // For example, a current maximum of 7 gives the new APM number 8, cast to short.
        var apmNum = await _prescricaoRepository.BuscarApmMaxNumAsync(pacReg, hspNum);
        apmNum++;

        var dtAgora = await _fusoHorario.ObterHoraUnidade();
        // The responsible professional is PsvCodResp or psvCod. The assistant is PsvCodAss when
        // positive, otherwise psvCod. Days are kept only when positive, and the type falls back to
        // APM_TIPO_DEFAULT, or "P" if unset.
        var apm = new Apm
        {
            ApmNum = (short)apmNum,
            ApmPac = pacReg,
            ApmHsp = (short)hspNum,
            ApmDthr = aberturaApm?.DtApm ?? dtAgora,
            ApmMed = aberturaApm?.PsvCodResp ?? psvCod,
            ApmMedAss = aberturaApm?.PsvCodAss > 0 ? aberturaApm.PsvCodAss : psvCod,
            ApmArea = aberturaApm?.Area ?? "M",
            ApmQtDias = aberturaApm?.Dias > 0 ? aberturaApm.Dias : 0,
            ApmTipo = aberturaApm?.Tipo ?? await _ini.GetIni(SecaoConsult, "APM_TIPO_DEFAULT", "P"),
            ApmDthrAtual = dtAgora,
            ApmObs = aberturaApm?.Obs,
            ApmUtcIso = DateTime.UtcNow.ToString(),
            ApmDthrRegIndVerao = "N",
            ApmIndVeraoDigit = "N"
        };

        // External recipes store the integration code and always get type "A", overriding any type
        // chosen above.
        if (receitaExterna)
        {
            apm.ApmCodIntegraNexodata = codIntegraNexodata;
            apm.ApmTipo = "A";
        }

        await _prescricaoRepository.AdicionarApmAsync(apm);
        // This commit also saves any other change already tracked by the unit of work at this
        // point.
        await PersistirComAuditoriaAsync();
        return apm;
    }

    /// <summary>
    /// Public wrapper that clears the signature and commits at once.
    /// </summary>
    public async Task InvalidarAssinaturaAsync(int apmPac, short apmHsp, short apmNum)
    {
        await InvalidarAssinaturaSeNecessarioAsync(apmPac, apmHsp, apmNum);
        await PersistirComAuditoriaAsync();
    }

    /// <summary>
    /// Changes only the tracked entity and never commits; callers must persist. A missing APM is
    /// ignored.
    /// </summary>
    private async Task InvalidarAssinaturaSeNecessarioAsync(int apmPac, short apmHsp, short apmNum)
    {
        var apm = await _prescricaoRepository.BuscarApmPorChaveAsync(apmPac, apmHsp, apmNum);
        if (apm == null)
            return;

        // Treated as unsigned when the flag is anything other than "S" and both signature code
        // fields are null or 0; such APMs are left untouched.
        var apmJaInvalidada = apm.ApmIndAss != "S"
            && (!apm.ApmCdgSerie.HasValue || apm.ApmCdgSerie.Value == 0)
            && (!apm.ApmCdgNum.HasValue || apm.ApmCdgNum.Value == 0);
        if (apmJaInvalidada)
            return;

        apm.ApmIndAss = "N";
        apm.ApmCdgSerie = null;
        apm.ApmCdgNum = null;
    }

    /// <summary>
    /// The audit is started before the commit and recorded after it. A truncation failure becomes a
    /// user warning and skips the audit recording; other failures propagate unchanged.
    /// </summary>
    private async Task PersistirComAuditoriaAsync()
    {
        await _auditoria.IniciaQuery();
        try
        {
            await _unitOfWork.CommitAsync();
        }
        catch (DbUpdateException ex) when (EhErroTruncamento(ex))
        {
            throw new SmartWarningException("Um dos campos informados excede o tamanho permitido. Revise os dados e tente novamente.");
        }
        await _auditoria.RealizaAuditoria();
    }

    private static bool EhErroTruncamento(Exception ex)
    {
        // Walks the whole inner-exception chain, because the database message is usually wrapped.
        // It matches either the English or the Portuguese form of the truncation message, ignoring
        // case.
        for (Exception? atual = ex; atual != null; atual = atual.InnerException)
        {
            if (atual.Message.Contains("String or binary", StringComparison.OrdinalIgnoreCase)
                || atual.Message.Contains("Cadeia de caracteres ou dados bin", StringComparison.OrdinalIgnoreCase))
                return true;
        }
        return false;
    }

    private void ValidarItem(DTOPscResumo item)
    {
    }

    /// <summary>
    /// Runs in this order: permission, duplicate active principle or medication, then drug allergy.
    /// The first failure stops the rest.
    /// </summary>
    private async Task ValidacoesBase(Psc psc, Dictionary<string, List<string>>? cachePatPorMedicamento, bool testeDuploPrincipioAtivo)
    {
        await ValidarPermissaoPrescricaoAsync(psc.PscTip, psc.PscCod, psc.PscMed);
        await ValidarDuplicidadePrescricaoAsync(psc, cachePatPorMedicamento, testeDuploPrincipioAtivo);
        await ValidarAlergiaMedicamentosaAsync(psc);
    }

    /// <summary>
    /// Atualiza os campos editáveis de um item de prescrição existente.
    /// </summary>
    private async Task<Psc?> AtualizarPscAsync(Psc psc, Dictionary<string, Bul> cache, bool receitaExterna = false, bool ignorarAvisos = false)
    {
        // A missing item returns null, and the caller then records neither HSP nor APM for it.
        var pscEdit = await _prescricaoRepository.BuscarPscPorChaveAsync(psc.PscPac, psc.PscHsp, psc.PscNum, psc.PscAsc);
        if (pscEdit == null)
            return null;

        if (!receitaExterna)
        {
            // With APM_SMA_ED "N", any material request on the item's APM blocks the edit.
            // Otherwise only materials served under the item's own PscSmaSerie and PscSmaNum block
            // it.
            if (await _ini.GetIni(SecaoAssist, "APM_SMA_ED", "S") == "N")
            {
                if (await _prescricaoRepository.ExisteMaterialAtendidoAsync(psc.PscHsp, psc.PscApm))
                {
                    throw new SmartWarningException($"Essa prescrição já possui uma solicitação de materiais vinculada a ela, logo sua edição não será possível. ({psc.PscApm})");
                }
            }
            else
            {
                await ValidarMaterialAtendidoAsync(pscEdit.PscSmaSerie, pscEdit.PscSmaNum);
            }

            Bul? bul = null;

            // For medications, a blank quantity or unit is filled from the cached Bul before the
            // text is built, so the text reflects those values.
            if (psc.PscTip == "M")
            {
                bul = await ObterBulAsync(psc.PscCod, cache);

                if (string.IsNullOrEmpty(psc.PscQtd))
                    psc.PscQtd = bul.BulQt;

                if (string.IsNullOrEmpty(psc.PscUnidqt))
                    psc.PscUnidqt = bul.BulApr;
            }

            // The text is built from the incoming values, not the stored ones. General
            // restrictions always run, while the other clinical checks are skipped when
            // ignorarAvisos is set.
            var pscTxt = await ObterPscTxtMedicamentoAsync(psc, bul);
            await _validacaoClinicaService.ValidarRestricoesGeraisDaReceitaAsync(psc);
            if (!ignorarAvisos)
            {
                await _validacaoClinicaService.ValidarAlergiasPacienteAsync(psc.PscPac, psc);
                await _validacaoClinicaService.ValidarDuplicidadeLancamentoAsync(psc.PscPac, psc.PscHsp, psc.PscApm, psc);
                await _validacaoClinicaService.ValidarLimitesDvdAsync(psc.PscPac, psc);
                await _validacaoClinicaService.ValidarRestricaoPatSbisAsync(psc.PscPac, psc);
                await _validacaoClinicaService.ValidarInteracaoMedicamentosaAsync(psc.PscPac, psc);
            }
            // A blank generated text is stored as null in both the full and the short field.
            pscEdit.PscTxt = string.IsNullOrWhiteSpace(pscTxt) ? null : pscTxt;
            pscEdit.PscTxtResumido = string.IsNullOrWhiteSpace(pscTxt) ? null : pscTxt;
        }

        // Mantém campos administrativos e de vínculo da prescrição original, atualizando apenas dados clínicos.
        pscEdit.PscCod = psc.PscCod;
        pscEdit.PscDose = psc.PscDose;
        // Optional text fields are copied with whitespace-only values turned into null; numeric
        // and date fields are copied as they are.
        pscEdit.PscAdp = string.IsNullOrWhiteSpace(psc.PscAdp) ? null : psc.PscAdp;
        pscEdit.PscUnid = string.IsNullOrWhiteSpace(psc.PscUnid) ? null : psc.PscUnid;
        pscEdit.PscVia = string.IsNullOrWhiteSpace(psc.PscVia) ? null : psc.PscVia;
        pscEdit.PscUso = string.IsNullOrWhiteSpace(psc.PscUso) ? null : psc.PscUso;
        pscEdit.PscModo = string.IsNullOrWhiteSpace(psc.PscModo) ? null : psc.PscModo;
        pscEdit.PscObs = string.IsNullOrWhiteSpace(psc.PscObs) ? null : psc.PscObs;
        pscEdit.PscDescr = string.IsNullOrWhiteSpace(psc.PscDescr) ? null : psc.PscDescr;
        pscEdit.PscQtd = string.IsNullOrWhiteSpace(psc.PscQtd) ? null : psc.PscQtd;
        pscEdit.PscUnidqt = string.IsNullOrWhiteSpace(psc.PscUnidqt) ? null : psc.PscUnidqt;
        pscEdit.PscCalendario = string.IsNullOrWhiteSpace(psc.PscCalendario) ? null : psc.PscCalendario;
        pscEdit.PscBulDiluente = string.IsNullOrWhiteSpace(psc.PscBulDiluente) ? null : psc.PscBulDiluente;
        pscEdit.PscDiluenteQt = psc.PscDiluenteQt;
        pscEdit.PscDiluenteUnid = string.IsNullOrWhiteSpace(psc.PscDiluenteUnid) ? null : psc.PscDiluenteUnid;
        pscEdit.PscQCiclos = psc.PscQCiclos;
        pscEdit.PscQDuracao = psc.PscQDuracao;
        pscEdit.PscQIntervalo = psc.PscQIntervalo;
        pscEdit.PscQCiclo = psc.PscQCiclo;
        pscEdit.PscQCnvCod = string.IsNullOrWhiteSpace(psc.PscQCnvCod) ? null : psc.PscQCnvCod;
        pscEdit.PscQPsvAssist = psc.PscQPsvAssist;
        pscEdit.PscQCidTip = string.IsNullOrWhiteSpace(psc.PscQCidTip) ? null : psc.PscQCidTip;
        pscEdit.PscQCidCod = string.IsNullOrWhiteSpace(psc.PscQCidCod) ? null : psc.PscQCidCod;
        pscEdit.PscQScoId = psc.PscQScoId;
        pscEdit.PscQEstadio = string.IsNullOrWhiteSpace(psc.PscQEstadio) ? null : psc.PscQEstadio;
        pscEdit.PscQIndEstadioProv = string.IsNullOrWhiteSpace(psc.PscQIndEstadioProv) ? null : psc.PscQIndEstadioProv;
        pscEdit.PscQEcog = string.IsNullOrWhiteSpace(psc.PscQEcog) ? null : psc.PscQEcog;
        pscEdit.PscQQmodCod = string.IsNullOrWhiteSpace(psc.PscQQmodCod) ? null : psc.PscQQmodCod;
        pscEdit.PscDhSuspenso = psc.PscDhSuspenso;
        pscEdit.PscResCreat = psc.PscResCreat;
        pscEdit.PscSupCorp = psc.PscSupCorp;
        pscEdit.PscDurTrat = psc.PscDurTrat;
        pscEdit.PscIndUsoCont = string.IsNullOrWhiteSpace(psc.PscIndUsoCont) ? null : psc.PscIndUsoCont;
        pscEdit.PscPrazoUso = string.IsNullOrWhiteSpace(psc.PscPrazoUso) ? null : psc.PscPrazoUso;
        pscEdit.PscDataInicioDd = psc.PscDataInicioDd;
        pscEdit.PscDataInicioMm = psc.PscDataInicioMm;
        pscEdit.PscDataInicioYyyy = psc.PscDataInicioYyyy;
        pscEdit.PscFormaFarmaceutica = string.IsNullOrWhiteSpace(psc.PscFormaFarmaceutica) ? null : psc.PscFormaFarmaceutica;
        // The application schedule is overwritten only when a non-blank value is sent, so an empty
        // value keeps the stored one.
        if (!string.IsNullOrWhiteSpace(psc.PscHorAplic))
            pscEdit.PscHorAplic = psc.PscHorAplic;

        // Dose calculation and diagnosis restrictions are recomputed on the merged stored entity;
        // external recipes skip both.
        if (!receitaExterna)
        {
            await AplicarCalculoDoseAsync(pscEdit);
            await ValidarRestricoesPrescricaoAsync(pscEdit);
        }

        // The change is only tracked here; the commit happens later in GravarReceitaAsync.
        _prescricaoRepository.AtualizarPsc(pscEdit);
        return pscEdit;
    }

    /// <summary>
    /// Insere um novo item de prescrição (PscNum == 0 ou PscNum &lt; 0).
    /// Faz todas as validações, trata expansão de esquema de quimioterapia e lote de procedimento.
    /// Retorna o PscNum atualizado (o último gerado).
    /// </summary>
    private async Task<int> InserirPscAsync(Psc psc, ContextoInsercaoPsc ctx, int pscNum, bool receitaExterna = false)
    {
        // External recipes take their text as given: a fixed label for "I" headers, otherwise the
        // caller's text, which may be null. Regular items get generated text instead.
        if (ctx.ReceitaExterna)
        {
            if (psc.PscTip == "I")
            {
                psc.PscTxt = "RECEITA EXTERNA MEVO";
                psc.PscTxtResumido = "RECEITA EXTERNA MEVO";
            }
            else
            {
                psc.PscTxt = ctx.TxtReceitaExterna;
                psc.PscTxtResumido = ctx.TxtReceitaExterna;
            }
        }
        else
        {
            // Medications need their Bul to fill a blank quantity or unit before the text is
            // generated; other types pass a null Bul.
            var bul = null as Bul;

            if (psc.PscTip == "M")
            {
                bul = await ObterBulAsync(psc.PscCod, ctx.BulCache);

                if (string.IsNullOrEmpty(psc.PscQtd))
                    psc.PscQtd = bul.BulQt;

                if (string.IsNullOrEmpty(psc.PscUnidqt))
                    psc.PscUnidqt = bul.BulApr;
            }

            var pscTxt = await ObterPscTxtMedicamentoAsync(psc, bul);
            psc.PscTxt = pscTxt;
            psc.PscTxtResumido = pscTxt;
        }

        // A positive ctx.ApmNum wins; otherwise ctx.Apm supplies HSP and number. If neither
        // applies, the item keeps whatever HSP and APM it arrived with.
        if (ctx.ApmNum is > 0)
        {
            psc.PscHsp = ctx.ApmHsp;
            psc.PscApm = ctx.ApmNum;
        }
        else if (ctx.Apm != null)
        {
            psc.PscHsp = ctx.Apm.ApmHsp;
            psc.PscApm = ctx.Apm.ApmNum;
        }

        // An unset start time, meaning MinValue or earlier, defaults to now; the update time is
        // always now.
        if (!(psc.PscDhini > DateTime.MinValue))
            psc.PscDhini = ctx.DtAgora;
        psc.PscDhat = ctx.DtAgora;
        // The counter from GravarReceitaAsync becomes the item number; values above short.MaxValue
        // would wrap.
        psc.PscNum = (short)pscNum;

        // A blank status defaults to "A".
        if (string.IsNullOrEmpty(psc.PscStat))
            psc.PscStat = "A";

        if (!receitaExterna)
        {
            // Validation order matters: retroactive start and extra-item justification, item
            // active in the registry, general restrictions, diagnosis restrictions, APM scope if
            // an APM is known, and start-schedule calculation. Only then come the warning-level
            // checks that ignorarAvisos skips.
            await ValidarRegrasInsercao(psc, ctx.DtAgora);
            await _validacaoClinicaService.ValidarItemAtivoNoCadastroAsync(psc);
            await _validacaoClinicaService.ValidarRestricoesGeraisDaReceitaAsync(psc);
            await ValidarRestricoesPrescricaoAsync(psc);
            if (ctx.Apm != null)
                await _validacaoClinicaService.TratarValidarEscopoApmAsync(ctx.Apm, psc);
            await _validacaoClinicaService.TratarCalculoHorarioInicialAsync(psc, ctx.DtAgora);
            if (!ctx.IgnorarAvisos)
            {
                await _validacaoClinicaService.ValidarAlergiasPacienteAsync(psc.PscPac, psc);
                await _validacaoClinicaService.ValidarDuplicidadeLancamentoAsync(psc.PscPac, psc.PscHsp, psc.PscApm, psc);
                await _validacaoClinicaService.ValidarLimitesDvdAsync(psc.PscPac, psc);
                await _validacaoClinicaService.ValidarRestricaoPatSbisAsync(psc.PscPac, psc);
                await _validacaoClinicaService.ValidarInteracaoMedicamentosaAsync(psc.PscPac, psc);
            }
        }

        // With the default PSC_ORDEM "ADPM", which has no "E", items of type "E" get order 0;
        // adding "E" to the key keeps the incoming order.
        if (psc.PscTip == "E" && !(await _ini.GetIni(SecaoAssist, "PSC_ORDEM", "ADPM")).Contains("E"))
        {
            psc.PscOrdem = 0;
        }

        // The dose is calculated after the item is added, on the same tracked instance, so the
        // calculated values are saved with it.
        _prescricaoRepository.AdicionarPsc(psc);
        await AplicarCalculoDoseAsync(psc);
        await _validacaoClinicaService.RegistrarProcedimentoCcihAsync(psc, _requestContext.ClaimSmart.Usuario);

        (pscNum, var itensExpandidos) = await _expansaoService.TratarEsquemasQuimioterapiasAsync(
            psc,
            ctx.DtAgora,
            pscNum,
            ObterPscTxtMedicamentoAsync,
            ObterPscTxtMedicamentoExpandidoAsync,
            ctx.EsqItensPersonalizados);

        // Varre cada item expandido contra as regras de validação clínica antes de liberar a receita.
        // Pula quando IgnorarAvisos=true ou quando nada foi expandido.
        if (!ctx.IgnorarAvisos && itensExpandidos.Count > 0)
        {
            // Every check runs for every expanded item, and each warning is collected separately,
            // so one combined message lists all problems.
            var avisosExpandidos = new List<string>();
            foreach (var item in itensExpandidos)
            {
                try { await _validacaoClinicaService.ValidarAlergiasPacienteAsync(item.PscPac, item); } catch (SmartWarningException ex) { avisosExpandidos.Add(ex.Message); }
                try { await _validacaoClinicaService.ValidarDuplicidadeLancamentoAsync(item.PscPac, item.PscHsp, item.PscApm, item); } catch (SmartWarningException ex) { avisosExpandidos.Add(ex.Message); }
                try { await _validacaoClinicaService.ValidarLimitesDvdAsync(item.PscPac, item); } catch (SmartWarningException ex) { avisosExpandidos.Add(ex.Message); }
                try { await _validacaoClinicaService.ValidarRestricaoPatSbisAsync(item.PscPac, item); } catch (SmartWarningException ex) { avisosExpandidos.Add(ex.Message); }
                try { await _validacaoClinicaService.ValidarInteracaoMedicamentosaAsync(item.PscPac, item); } catch (SmartWarningException ex) { avisosExpandidos.Add(ex.Message); }
            }
            if (avisosExpandidos.Count > 0)
                throw new SmartWarningException(string.Join("\n\n", avisosExpandidos));
        }

        // Procedure medication lists may create further items and advance the counter again; the
        // last number used is returned to the caller.
        pscNum = await _expansaoService.TratarListaMedicacoesProcedimentoAsync(psc, ctx.DtAgora, pscNum, ObterPscTxtMedicamentoAsync);
        await _expansaoService.RegistrarApcSapFarmaciaAsync(psc);

        return pscNum;
    }

    /// <summary>
    /// Per-insert data. Apm may be null despite its type, because GravarReceitaAsync passes
    /// apmAmostra with the null-forgiving operator.
    /// </summary>
    private sealed record ContextoInsercaoPsc(
        Apm Apm,
        short ApmHsp,
        short? ApmNum,
        DateTime DtAgora,
        Dictionary<string, Bul> BulCache,
        bool ReceitaExterna,
        string? TxtReceitaExterna = null,
        List<DTOEsqItemPersonalizado>? EsqItensPersonalizados = null,
        bool IgnorarAvisos = false);

    /// <summary>
    /// Passed as delegates to the expansion service, so expanded items get their text the same way
    /// as direct ones.
    /// </summary>
    private Task<string?> ObterPscTxtMedicamentoAsync(Psc psc, Bul? bul) => _textoService.ObterPscTxtMedicamentoAsync(psc, bul);

    private Task<string?> ObterPscTxtMedicamentoExpandidoAsync(Psc psc, Bul? bul) => _textoService.MontarTextoMedicamentoExpandidoEsquemaAsync(psc, bul);

    /// <summary>
    /// Busca o BUL de um medicamento com cache por código, evitando múltiplas consultas
    /// no mesmo batch quando vários itens referenciam o mesmo medicamento.
    /// </summary>
    private async Task<Bul> ObterBulAsync(string? cod, Dictionary<string, Bul> cache)
    {
        // A blank code is an error because only medications reach this point and all of them need
        // a Bul.
        if (string.IsNullOrEmpty(cod))
            throw new SmartErrorException("Código do medicamento não informado.");

        // The cache is keyed by the exact code as given, without trimming, and is shared across
        // the whole batch.
        if (!cache.TryGetValue(cod, out var bul))
        {
            bul = await _prescricaoRepository.BuscarBulPorMedAsync(cod);
            cache[cod] = bul;
        }

        return bul;
    }

    private async Task ValidarRegrasInsercao(Psc psc, DateTime dtAgora)
    {
        // Retroactive means before midnight today. For example, if it is now the 10th at 14:00, a
        // start on the 10th at 08:00 passes, while a start on the 9th at 23:00 needs a
        // justification.
        if (psc.PscDhini < dtAgora.Date && string.IsNullOrWhiteSpace(psc.PscJustifRetroativa))
            throw new SmartWarningException("Data de início retroativa exige uma justificativa.");

        // Only "X" items without a justification trigger the configuration lookup.
        if (psc.PscTip == "X" && string.IsNullOrWhiteSpace(psc.PscJustifLanc)
            && await ExigeJustificativaLancamentoExtraAsync())
            throw new SmartWarningException("Medicação Extra exige uma justificativa de lançamento.");
    }

    private async Task ValidarPermissaoPrescricaoAsync(string? tipoPrescricao, string? codigoItem, int psvCod)
    {
        var psvTipo = await _prescricaoRepository.ObterTipoProfissionalAsync(psvCod);

        // For types A, D, P, E and H, the registry entry may restrict which professional types can
        // prescribe. For example, with AdpPsvTipoHab "MD" and psvTipo "E", the check uses string
        // containment and blocks the prescription.
        if (new[] { "A", "D", "P", "E", "H" }.Contains(tipoPrescricao))
        {
            var adp = await _prescricaoRepository.ObterAdpAsync(tipoPrescricao, codigoItem);
            if (adp != null && !string.IsNullOrWhiteSpace(adp.AdpPsvTipoHab) && !adp.AdpPsvTipoHab!.Contains(psvTipo))
                throw new SmartWarningException($"Acesso negado. Permissão apenas para prescrição '{adp.AdpNome}'.");
        }

        // Professional types M, D, S, E and N always pass this second check.
        switch (psvTipo)
        {
            case "M":
            case "D":
            case "S":
            case "E":
            case "N":
                return;
            default:
                // Any other type is allowed only when FARMP is "S", the type is "U" and the user
                // holds the CN_FARMP permission.
                if (await _ini.GetIni(SecaoConsult, "FARMP", "N") == "S")
                {
                    var permissao = await _controleDeAcessoService.BuscaPermissaoAsync(_requestContext.ClaimSmart.Usuario, "CN_FARMP");

                    if (psvTipo != "U" || !permissao)
                        throw new SmartWarningException("Acesso negado.");
                }
                else
                {
                    throw new SmartWarningException("Acesso negado.");
                }

                break;
        }
    }

    /// <summary>
    /// Only medications with a code are checked. Their active principles are matched against the
    /// patient's allergies, and any match blocks with the names listed.
    /// </summary>
    private async Task ValidarAlergiaMedicamentosaAsync(Psc psc)
    {
        if (psc.PscTip != "M" || string.IsNullOrWhiteSpace(psc.PscCod))
            return;

        var patCods = await _prescricaoRepository.ObterPatCodPorMedicamentoAsync(psc.PscCod);

        if (patCods == null || patCods.Count == 0)
            return;

        var bloqueios = await _alergiaService.VerificarAlergiaMedicamentosaAsync(psc.PscPac, patCods);

        if (bloqueios.Count > 0)
        {
            var nomesAlergicos = string.Join(", ", bloqueios);
            throw new SmartWarningException($"Paciente possui alergia ao(s) princípio(s) ativo(s): {nomesAlergicos}. Prescrição bloqueada por segurança.");
        }
    }

    /// <summary>
    /// Worked example: 70 kg and 170 cm give 70 × 170 / 3600 ≈ 3.306, whose square root is about
    /// 1.818 m².
    /// </summary>
    private static decimal CalcularSuperficieCorporal(decimal peso, decimal altura)
    {
        return (decimal)Math.Sqrt((double)(peso * altura / 3600));
    }

    /// <summary>
    /// Only medications with dose and code, a unit whose BunCalc is set, and a known patient are
    /// calculated. In every other case the call returns without changing anything.
    /// </summary>
    private async Task AplicarCalculoDoseAsync(Psc psc)
    {
        if (psc.PscTip != "M" || string.IsNullOrWhiteSpace(psc.PscDose) || string.IsNullOrWhiteSpace(psc.PscCod))
            return;

        var bun = await _prescricaoRepository.BuscarBunPorCodAsync(psc.PscUnid);
        if (bun == null || string.IsNullOrWhiteSpace(bun.BunCalc))
            return;

        var paciente = await _prescricaoRepository.ObterPacienteAsync(psc.PscPac);
        if (paciente == null)
            return;

        var dose = psc.PscDose!;
        var unid = bun.BunCalc!;
        // Missing weight, height or renal value become 0, and a missing birth date becomes
        // MinValue, so CalcularDose receives defined values.
        var peso = paciente.PacPeso ?? 0m;
        var altura = paciente.PacAlt ?? 0m;
        var rbp = psc.PscResCreat ?? 0m;
        var dtNasc = paciente.PacNasc ?? DateTime.MinValue;
        var sexo = paciente.PacSexo ?? "";

        var aucMetodo = await _ini.GetIni(SecaoConsult, "AUC_METODO", "Cockcroft-Gault");

        // The calculation method comes from AUC_METODO and defaults to "Cockcroft-Gault".
        var doseCalc = PrescricaoCalculos.CalcularDose(dose, unid, peso, altura, rbp, 0m, dtNasc, sexo, aucMetodo);

        // The "SUPCORP?" and "PESO?" markers block saving only when PSC_S_CALC is "N". Otherwise
        // they are stored as the calculated dose.
        if (await _ini.GetIni(SecaoConsult, "PSC_S_CALC", "S") == "N")
        {
            if (doseCalc == "SUPCORP?" || doseCalc == "PESO?")
            {
                var msg = doseCalc == "PESO?" ? "o peso" : "peso e altura";
                throw new SmartWarningException($"Necessário cadastrar {msg} do paciente para calcular a dose.");
            }
        }

        psc.PscDoseCalc = doseCalc;

        // Body surface is stored only for per-m² units, and only when both weight and height are
        // recorded.
        if (bun.BunCalc == "M2" && paciente.PacPeso != null && paciente.PacAlt != null)
            psc.PscSupCorp = CalcularSuperficieCorporal(paciente.PacPeso.Value, paciente.PacAlt.Value);
    }

    /// <summary>
    /// The same repository check used on APMs in AtualizarPscAsync, here applied to the material
    /// series and number stored on the item.
    /// </summary>
    private async Task ValidarMaterialAtendidoAsync(int? apmHsp, int? apmNum)
    {
        if (await _prescricaoRepository.ExisteMaterialAtendidoAsync(apmHsp, apmNum))
            throw new SmartWarningException("Essa prescrição já possui materiais atendidos e não pode ser alterada.");
    }

    /// <summary>
    /// Applies to medications only. Restrictions tied to the drug's active principles are joined
    /// with the patient's active diagnoses on both CidCod and CidTip.
    /// </summary>
    private async Task ValidarRestricoesPrescricaoAsync(Psc prescricao)
    {
        if (prescricao.PscTip != "M")
            return;

        var patCods = await _prescricaoRepository.ObterPatCodPorMedicamentoAsync(prescricao.PscCod);
        if (!patCods.Any())
            return;

        var restricoes = await _prescricaoRepository.ObterRestricoesPorPatAsync(patCods);
        if (!restricoes.Any())
            return;

        var cids = await _prescricaoRepository.ObterDiagnosticosAtivosAsync(prescricao.PscPac);
        if (!cids.Any())
            return;

        var conflitos = restricoes
            .Join(cids, r => new { r.CidCod, r.CidTip }, d => new { d.CidCod, d.CidTip }, (r, d) => r)
            .ToList();

        foreach (var r in conflitos)
        {
            var msg = $"Paciente com diagnóstico {r.CidCod} - {r.CidNome} " +
                      $"com alerta em uso do princípio ativo {r.PatNome}.";

            // The first conflict with BLQ, NOT, or JUS without a justification throws and ends the
            // loop; conflicts with other actions are ignored.
            switch (r.PatCidAcao)
            {
                case "BLQ":
                    throw new SmartWarningException($"{msg} Não será possível continuar.");
                case "NOT":
                    throw new SmartWarningException(msg);
                case "JUS" when string.IsNullOrWhiteSpace(prescricao.PscJustifLanc):
                    throw new SmartWarningException($"{msg} Favor preencher justificativa.");
            }
        }
    }

    /// <summary>
    /// Applies only to new medications and only when T_DUP_PSC is enabled.
    /// </summary>
    private async Task ValidarDuplicidadePrescricaoAsync(Psc prescricao, Dictionary<string, List<string>>? cachePatPorMedicamento, bool testeDuploPrincipioAtivo)
    {
        if (prescricao.PscTip != "M")
            return;

        if (prescricao.PscNum > 0)
            return;

        if (!testeDuploPrincipioAtivo)
            return;

        var codMed = prescricao.PscCod?.Trim();
        List<string> pats;
        // The cache is keyed by the trimmed code, and misses are stored back, so repeated codes
        // later in the batch hit it.
        if (!string.IsNullOrEmpty(codMed) && cachePatPorMedicamento != null && cachePatPorMedicamento.TryGetValue(codMed, out var cachedPats))
            pats = cachedPats;
        else
        {
            pats = await _prescricaoRepository.ObterPatCodPorMedicamentoAsync(prescricao.PscCod);
            if (cachePatPorMedicamento != null && !string.IsNullOrEmpty(codMed))
                cachePatPorMedicamento[codMed] = pats;
        }

        if (pats.Any())
        {
            var restricoes = await _prescricaoRepository.BuscarDuplicidadePrincipioAtivoAsync(
                prescricao.PscPac,
                prescricao.PscHsp,
                prescricao.PscApm,
                prescricao.PscTip,
                pats);

            if (restricoes.Any())
            {
                // The most severe action is taken, ordered B, then J, then everything else; ties
                // keep their original order. For example, actions ["A","J"] give "J", which passes
                // when a justification exists, and "A" is never examined.
                switch (restricoes.Select(x => x.PatAcao).OrderBy(x => x == "B" ? 0 : x == "J" ? 1 : 2).First())
                {
                    case "B":
                        throw new SmartWarningException("Paciente já possui medicamento com mesmo princípio ativo.");
                    case "J" when string.IsNullOrWhiteSpace(prescricao.PscJustifLanc):
                        throw new SmartWarningException("Medicamento duplicado. Justificativa obrigatória.");
                    case "A":
                        throw new SmartWarningException("Paciente já possui medicamento com mesmo princípio ativo.");
                }
            }
        }

        // With no active principles known, duplicity falls back to the same medication code in the
        // patient, HSP and APM.
        if (!pats.Any())
        {
            var duplicado = await _prescricaoRepository.ExisteDuplicidadeMedicamentoAsync(
                prescricao.PscPac,
                prescricao.PscHsp,
                prescricao.PscApm,
                prescricao.PscCod);

            if (duplicado)
                throw new SmartWarningException("Medicamento já prescrito para este atendimento.");
        }
    }
}
