using Smart.Application.DTO.Cdg;
using Smart.Application.DTO.FilaDeEspera;
using Smart.Application.DTO.Impressao;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.DTO.OrdemDeServico;
using Smart.Application.DTO.RCL;
using Smart.Application.DTO.RegistroClinico;
using Smart.Application.DTO.ResumoClinico;
using Smart.Application.DTO.WebDatawindow;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Services.Cadastros;
using Smart.Application.Services.Clinico.RegistroClinico;
using Smart.Application.Services.Financeiro;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Application.UTIL;
using Smart.Application.UTIL.Syncfusion;
using Smart.Domain.Entities;
using Smart.LaudoGen.Contracts;
using Smart.Util;

namespace Smart.Application.Services.Clinico;

/// <summary>
/// Facade over the clinical-record helpers: reads go to the query service, writes to the command
/// service, and age checks to a shared age-check helper. It holds no state of its own beyond those
/// three.
/// </summary>
public class RegistroClinicoService
{
    private readonly RegistroClinicoConsultaService _consulta;
    private readonly RegistroClinicoComandoService _comando;
    private readonly RegistroClinicoVerificaIdadeExameService _verificaIdadeExame;

    public RegistroClinicoService(
        IRegistroClinicoRepository registroClinicoRepository,
        ILgaRepository lgaRepository,
        IOrdemServicoRepository ordemServicoRepository,
        ControleDeAcessoService controleDeAcessoService,
        IDescritorRepository descritorRepository,
        LaudoService laudoService,
        DescritorService descritorService,
        OrdemServicoService ordemServicoService,
        OrcamentoService orcamentoService,
        IUnitOfWork unitOfWork,
        IRequestContext requestContext,
        ILaudoRtfPlaceholderService laudoRtf,
        ContadorTabela contadorTabela,
        Tempo tempo,
        Auditoria auditoria,
        Ini ini,
        FusoHorario fusoHorario,
        SyncFusion syncFusion,
        IServiceProvider serviceProvider)
    {
        // Built first because the query service takes it, so both paths share one age-check
        // instance.
        _verificaIdadeExame = new RegistroClinicoVerificaIdadeExameService(registroClinicoRepository);
        // Built before the command service, which receives this query instance. Reordering would
        // hand the command service a null reference.
        _consulta = new RegistroClinicoConsultaService(
            registroClinicoRepository, orcamentoService, requestContext, ini, serviceProvider,
            descritorRepository, descritorService, laudoRtf, syncFusion, fusoHorario, _verificaIdadeExame);
        // Takes the same unit of work, request context and time-zone helper given to the query
        // service, so command and query run against the same request.
        _comando = new RegistroClinicoComandoService(
            registroClinicoRepository, lgaRepository, ordemServicoRepository, controleDeAcessoService,
            unitOfWork, requestContext, syncFusion, fusoHorario, auditoria, ini, ordemServicoService, contadorTabela, _consulta);
    }

    // ══════════════════════════════════════════════════════════
    //  DELEGAÇÕES — Leitura (Consulta)
    // ══════════════════════════════════════════════════════════

    public string MontarDescricaoPsc(string tpRec, string pscTxt)
        => _consulta.MontarDescricaoPsc(tpRec, pscTxt);

    /// <summary>
    /// The DTO acts as the search filter. Which of its fields are used is decided by the query
    /// service.
    /// </summary>
    public Task<List<DTORegistroClinico>> BuscarAsync(DTORegistroClinico registro)
        => _consulta.BuscarAsync(registro);

    /// <summary>
    /// Both listings take the same filter type. This one returns the patient's records, and the
    /// next one is the "latest" variant.
    /// </summary>
    public Task<List<DTORegistrosPaciente>> ListarRclPacienteAsync(DTORclFiltro dtoRclFiltro)
        => _consulta.ListarRclPacienteAsync(dtoRclFiltro);

    public Task<List<DTORegistrosPaciente>> ListarUltimoRclPacienteAsync(DTORclFiltro dtoRclFiltro)
        => _consulta.ListarUltimoRclPacienteAsync(dtoRclFiltro);

    public Task<List<DTOTipoServico>> ObterServicoAsync()
        => _consulta.ObterServicoAsync();

    public Task<List<DTOTipoClassificacao>> ObterClassificacaoAsync()
        => _consulta.ObterClassificacaoAsync();

    public List<DTOTipoEspecialidade> ObterEspecialidade()
        => _consulta.ObterEspecialidade();

    public Task<List<DTORegistrosMaisUsados>> BuscarRegistrosMaisUsadosAsync(int? pacReg, int? psvCod)
        => _consulta.BuscarRegistrosMaisUsadosAsync(pacReg, psvCod);

    public Task<List<DTORegistrosFavoritos>> BuscarRegistrosFavoritosAsync(int psvCod, string registroTranscricaoAudio = "N")
        => _consulta.BuscarRegistrosFavoritosAsync(psvCod, registroTranscricaoAudio);

    public Task<List<DTORegistrosNovo>> BuscarRegistrosNovoSmkAsync(int psvCod, string tipoSmk, string smkNome, string registroTranscricaoAudio = "N")
        => _consulta.BuscarRegistrosNovoSmkAsync(psvCod, tipoSmk, smkNome, registroTranscricaoAudio);

    /// <summary>
    /// Routed to the command service although it sits among the read delegations, because it
    /// changes the requesting provider.
    /// </summary>
    public Task<bool> AlteraPrestadorSolicitanteAsync(DTORclPkRequest dtoRclPkRequest, int psvCod)
        => _comando.AlteraPrestadorSolicitanteAsync(dtoRclPkRequest, psvCod);

    public Task<bool> ValidarAcessoLaudoBloqueadoAsync(DTORclPkRequest dtoRclPkRequest)
        => _consulta.ValidarAcessoLaudoBloqueadoAsync(dtoRclPkRequest);

    public Task<bool> VerificarHabilitacaoPrestadorAsync(string smkTipo, string smkCod)
        => _consulta.VerificarHabilitacaoPrestadorAsync(smkTipo, smkCod);

    /// <summary>
    /// The result may be null, not just empty, so callers must check for null before iterating.
    /// </summary>
    public Task<List<DTOHistoricoRegistroClinico>?> ObterHistoricoAsync(string tipo, int pacReg, DateTime? dataInicio, DateTime? dataFim)
        => _consulta.ObterHistoricoAsync(tipo, pacReg, dataInicio, dataFim);

    /// <summary>
    /// Paging values and date bounds are passed through unchanged. Validating page and pageSize is
    /// left to the query service.
    /// </summary>
    public Task<DTOHistoricoRegistroClinicoPaginado> ObterHistoricoPacientePaginadoAsync(int pacReg, int page, int pageSize, DateTime? dtIni, DateTime? dtFin)
        => _consulta.ObterHistoricoPacientePaginadoAsync(pacReg, page, pageSize, dtIni, dtFin);

    /// <summary>
    /// The returned list may contain null entries, so callers must not assume every input registro
    /// yields a laudo.
    /// </summary>
    public Task<List<DTORegistroClinico?>> ObterLaudoRegistroClinicoAsync(List<DTORegistroClinico> registros)
        => _consulta.ObterLaudoRegistroClinicoAsync(registros);

    public Task<string> ObterPdfNexodataAsync(DTOImpressao dtoImpressao)
        => _consulta.ObterPdfNexodataAsync(dtoImpressao);

    public Task<DTOCdg> ObterPdfCdgAsync(DTOCdg dtoCdgPk)
        => _consulta.ObterPdfCdgAsync(dtoCdgPk);

    /// <summary>
    /// hspNum is nullable, and null is forwarded as is.
    /// </summary>
    public Task<DTORegistroClinico> ObterDadosParaNovoRegistroAsync(int pacReg, string smkCod, string smkTipo, short? hspNum)
        => _consulta.ObterDadosParaNovoRegistroAsync(pacReg, smkCod, smkTipo, hspNum);

    /// <summary>
    /// This and the next two Async methods share the same key: patient, type code, code and
    /// timestamp. The non-Async-named variants further down delegate to distinct query methods with
    /// the same key, except GetNewRclLdDiversos, whose fuller query this one calls too.
    /// </summary>
    public Task<string> GetNewRclLdDiversosAsync(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr)
        => _consulta.GetNewRclLdDiversos(rclPac, rclTpCod, rclCod, rclDthr);

    public Task<string> GetRclTxtLaudoFormularioAsync(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr)
        => _consulta.GetRclTxtLaudoFormularioAsync(rclPac, rclTpCod, rclCod, rclDthr);

    /// <summary>
    /// Retorna os valores DAAI vinculados a um formulário, para reaplicar no documento
    /// ao trocar de versão. Restrito a campos DAAI_CREATE=U/V (editáveis pelo usuário).
    /// </summary>
    public Task<List<DTOValorDaaiFormulario>> BuscarValoresDaaiFormularioAsync(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr)
        => _consulta.BuscarValoresDaaiFormularioAsync(rclPac, rclTpCod, rclCod, rclDthr);


    /// <summary>
    /// Busca texto das observações de um atributo específico (tipo OB/OD/OE) para um formulário gravado.
    /// Usado no JS para preencher o campo RclTxt ao reabrir um laudo já gravado,
    /// preservando as anotações (achados + observações da figura).
    /// </summary>
    public Task<string> BuscarValorAtributoFiguraAsync(int dscCod, int atrNum, int rclPac, string rclTpCod, string rclCod, DateTime rclDthr)
        => _consulta.BuscarValorAtributoFiguraAsync(dscCod, atrNum, rclPac, rclTpCod, rclCod, rclDthr);

    /// <summary>
    /// Same key as GetRclTxtLaudoFormularioAsync, but delegates to the "Ultimo" query method.
    /// </summary>
    public Task<string> GetRclTxtLaudoFormularioUltimoAsync(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr)
        => _consulta.GetRclTxtLaudoFormularioUltimoAsync(rclPac, rclTpCod, rclCod, rclDthr);

    // ══════════════════════════════════════════════════════════
    //  DELEGAÇÕES — Comando
    // ══════════════════════════════════════════════════════════

    public Task<DTORclCancelamento?> CancelarRegistroClinicoAsync(DTORclCancelamento dtoCancelamento)
        => _comando.CancelarRegistroClinicoAsync(dtoCancelamento);

    /// <summary>
    /// May return null; callers must handle a save that yields no record.
    /// </summary>
    public Task<DTORegistroClinico?> GravarRegistroClinicoAsync(DTORegistroClinico registroClinico)
        => _comando.GravarRegistroClinicoAsync(registroClinico);

    /// <summary>
    /// Synchronous transformation of received form data into Rcd rows, with no persistence here.
    /// </summary>
    public List<Rcd> FormatarDadosRecebidos(List<DtoDadosRecebidosFormulario> dados)
        => _comando.FormatarDadosRecebidos(dados);

    /// <summary>
    /// Gera um registro clínico sobre uma ordem de serviço.
    /// </summary>
    public Task<Rcl> GerarRegistroClinicoSobreOrdemServicoAsync(DTONovaOs ordemServico, DTONovaSmm itemOrdemServico,
        int? OrpNum = 0, DateTime? pexDthr = null, int exsItemId = 0, short? pexHsp = 0)
        => _comando.GerarRegistroClinicoSobreOrdemServicoAsync(ordemServico, itemOrdemServico, OrpNum, pexDthr, exsItemId, pexHsp);

    /// <summary>
    /// Buscar no banco a webDataWindow
    /// </summary>
    public Task<List<DTOWebDw>> BuscarWebDataWindowAsync(string smkCod, string smkTipo)
        => _comando.BuscarWebDataWindowAsync(smkCod, smkTipo);

    /// <summary>
    /// Monta o snapshot/JSON de laudo DAAI a partir dos itens de odontograma informados.
    /// </summary>
    public Task<DTORegistroClinico> MontarLaudoDaaiAsync(DTORegistroClinico dtoRcl)
        => _comando.MontarLaudoDaaiAsync(dtoRcl);

    /// <summary>
    /// Verifica se há pelo menos um anexo para o registro clínico informado.
    /// </summary>
    public Task<bool> VerificaAnexoRclAsync(DTORclPkRequest dtoRcl)
        => _consulta.VerificaAnexoRclAsync(dtoRcl);

    /// <summary>
    /// Read-only check, so it goes to the query service even though it concerns payment.
    /// </summary>
    public Task<bool> ValidarPgtoRclAsync(DTORclPkRequest dtoRcl)
        => _consulta.ValidarPgtoRclAsync(dtoRcl);

    /// <summary>
    /// A single call toggles the lock state; the direction is decided by the command service.
    /// </summary>
    public Task<bool> BloquearDesbloquearLaudoAsync(DTORclPkRequest request)
        => _comando.BloquearDesbloquearLaudoAsync(request);

    /// <summary>
    /// Both the current and the new key are required. The command service updates the record from
    /// the first to the second.
    /// </summary>
    public Task<bool> AtualizarChaveAsync(DTORclPkRequest pkRcl, DTORclPkRequest novaPKRcl)
        => _comando.AtualizarChaveAsync(pkRcl, novaPKRcl);

    /// <summary>
    /// Busca IDs de odonto_plano (secundário) e odonto_plano_py por chave RCL.
    /// Usado para sincronizar grids ao replicar/trocar data.
    /// </summary>
    public Task<List<OdontoPlanoRclDto>> BuscarIdsOdontoPlanoRclPorChaveRclAsync(DTORclPkRequest pkRcl)
        => _consulta.BuscarIdsOdontoPlanoRclPorChaveRclAsync(pkRcl);

    /// <summary>
    /// Uses the patient-record DTO, not the filter DTO used by the listing methods.
    /// </summary>
    public Task<List<DTOFilaDeEsperaGrupo>> BuscarFilaDeEsperaGrupoAsync(DTORegistrosPaciente registroClinico)
        => _consulta.BuscarFilaDeEsperaGrupoAsync(registroClinico);

    /// <summary>
    /// Saved through the command service and read back through ObterPreferenciasRclUsrAsync by
    /// login.
    /// </summary>
    public Task<bool> SalvarPreferenciasRclUsrAsync(DTOUsrPreferenciasRclSalvar dtoPref)
        => _comando.SalvarPreferenciasRclUsrAsync(dtoPref);

    public Task<DTOUsrPreferenciasRclSalvar> ObterPreferenciasRclUsrAsync(string usrLogin)
        => _consulta.ObterPreferenciasRclUsrAsync(usrLogin);


    /// <summary>
    /// Default "" is passed through, so the helper receives an empty string rather than null unless
    /// a caller passes null explicitly.
    /// </summary>
    public Task<string?> VerificaIdadeExame(int pacReg, string smkCod, string smkTipo, short? hspNum, string? retornoVerifIdadeExame = "")
        => _verificaIdadeExame.VerificaIdadeExameAsync(pacReg, smkCod, smkTipo, hspNum, retornoVerifIdadeExame);
    /// <summary>
    /// Delegates to the query method GetNewRclLdDiversos, as GetNewRclLdDiversosAsync does.
    /// </summary>
    public Task<string> GetNewRclLdDiversos(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr) => _consulta.GetNewRclLdDiversos(rclPac, rclTpCod, rclCod, rclDthr);
    /// <summary>
    /// Delegates to GetRclTxtLaudoFormulario, separate from the Async-named method above.
    /// </summary>
    public Task<string> GetRclTxtLaudoFormulario(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr) => _consulta.GetRclTxtLaudoFormulario(rclPac, rclTpCod, rclCod, rclDthr);
    /// <summary>
    /// Delegates to GetRclTxtLaudoFormularioUltimo, separate from the Async-named method above.
    /// </summary>
    public Task<string> GetRclTxtLaudoFormularioUltimo(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr)
        => _consulta.GetRclTxtLaudoFormularioUltimo(rclPac, rclTpCod, rclCod, rclDthr);


    /// <summary>
    /// Replica um ou vários registros clínicos para uma nova data, mantendo o mesmo paciente e serviço.
    /// </summary>
    public Task ReplicarRegistroClinicoAsync(DTOReplicarRegistros dto)
        => _comando.ReplicarRegistroClinicoAsync(dto);

    /// <summary>
    /// Obtém o registro clinico de antecedente de um paciente específico
    /// </summary>
    public Task<DTORegistroClinico> ObterOuCriarAntecedenteAsync(int pacReg)
    {
        // The command service is used because the record may be created when missing.
        return _comando.ObterOuCriarAntecedenteAsync(pacReg);
    }

    /// <summary>
    /// Obtém o filtro aplicável a uma ficha clínica (janela configurada no INI).
    /// </summary>
    public Task<DTOFichaClinicaFiltro> ObterFiltroFichaClinicaAsync(int pacReg, short hspNum, string modulo, string tipoFicha)
        => _consulta.ObterFiltroFichaClinicaAsync(pacReg, hspNum, modulo, tipoFicha);

    /// <summary>
    /// Libera fichas vencidas para edição.
    /// </summary>
    public Task<int> LiberarFichasVencidasAsync(int pacReg, string tipoFicha)
        => _comando.LiberarFichasVencidasAsync(pacReg, tipoFicha);

    /// <summary>
    /// Valida se o profissional pode acessar o tipo de ficha de acordo com o TIPOS_PROFIS.
    /// </summary>
    public Task<bool> ValidarAcessoPorTipoProfissionalAsync(int psvCod, string tipoFicha)
        => _consulta.ValidarAcessoPorTipoProfissionalAsync(psvCod, tipoFicha);

    /// <summary>
    /// Busca o laudo mais recente de TCE para o paciente e solicitação, para pré-carregar o modal de TCE.
    /// </summary>
    public Task<string?> BuscarLaudoAnteriorAsync(int pacReg, string smkCod, short hspNum)
        => _consulta.BuscarLaudoAnteriorAsync(pacReg, smkCod, hspNum);

    /// <summary>
    /// Verifica se o HSP_SMK_MC exige Checklist na admissão e nas evoluções diárias.
    /// </summary>
    public Task<(bool obrigatorioAdm, bool obrigatorioEvolucao)> VerificarChecklistObrigatorioAsync(int pacReg, short hspNum, string tipoFicha)
        => _consulta.VerificarChecklistObrigatorioAsync(pacReg, hspNum, tipoFicha);

    // ==================== Atualizar dados TISS após inclusão ====================

    /// <summary>
    /// Atualiza Indicação de Acidente, Internação por Cortesia e/ou Saúde Laborativa na RCL recém-gerada.
    /// </summary>
    public Task AtualizarDadosTissAsync(int pacReg, short? hspNum, DateTime? dtRcl, List<(int Campo, int Op, string Val)> campos)
        => _comando.AtualizarDadosTissAsync(pacReg, hspNum, dtRcl, campos);

    // ==================== Verificar ficha clínica existente ====================

    /// <summary>
    /// Verifica se o paciente possui ficha clínica enfermagem ou médica elaborada pelo profissional.
    /// </summary>
    public Task<DTOFichaClinicaExistente> VerificarFichaExistenteAsync(int pacReg, string tipoFicha, int psvCod)
        => _consulta.VerificarFichaExistenteAsync(pacReg, tipoFicha, psvCod);
}
