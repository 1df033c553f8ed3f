/*
 * Acts as the single entry point for odontogram write operations, forwarding each call unchanged
 * to one of five specialised services. It builds those services itself in the constructor instead
 * of receiving them. All five get the same repository and unit-of-work instances, so their staged
 * changes and commits go through one persistence context. The read service passed in is handed on
 * to the structure, plan and execution services.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.DTO.ServicoMaterialKit;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Services.Atendimento;
using Smart.Application.Services.Cadastros;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Domain.Entities;
using Smart.Util;

namespace Smart.Application.Services.Clinico.Odontograma;

public sealed class OdontogramaComandoService
{
    private readonly OdontogramaCabecalhoComandoService _cabecalho;
    private readonly OdontogramaEstruturaComandoService _estrutura;
    private readonly OdontogramaPlanoComandoService _plano;
    private readonly OdontogramaPlanoExecucaoComandoService _execucao;
    private readonly OdontogramaIntegracaoComandoService _integracao;

    public OdontogramaComandoService(
        IOdontogramaRepository repository,
        IUnitOfWork unitOfWork,
        ContadorTabela contadorTabela,
        Ini ini,
        FusoHorario fusoHorario,
        Auditoria auditoria,
        RegistroClinicoService registroClinicoService,
        IRequestContext requestContext,
        RegrasOdontogramaService regrasOdontogramaService,
        OrdemServicoService ordemServicoService,
        PrestadorServicoService prestadorServicoService,
        PacienteService pacienteService,
        IRegistroClinicoRepository registroClinicoRepository,
        OdontogramaConsultaService consulta)
    {
        // Construction order matters: _estrutura must exist before _plano and _integracao are
        // built, because both receive it. Since the sub-services are created here, each facade
        // instance owns its own set.
        _cabecalho = new OdontogramaCabecalhoComandoService(repository, unitOfWork, contadorTabela, ini, fusoHorario, auditoria);
        _estrutura = new OdontogramaEstruturaComandoService(repository, unitOfWork, contadorTabela, fusoHorario, auditoria, consulta);
        _plano = new OdontogramaPlanoComandoService(repository, unitOfWork, contadorTabela, fusoHorario, auditoria, registroClinicoService, _estrutura, consulta);
        _execucao = new OdontogramaPlanoExecucaoComandoService(
            repository,
            unitOfWork,
            contadorTabela,
            fusoHorario,
            ini,
            regrasOdontogramaService,
            ordemServicoService,
            prestadorServicoService,
            pacienteService,
            registroClinicoService,
            requestContext,
            consulta);
        _integracao = new OdontogramaIntegracaoComandoService(
            repository,
            unitOfWork,
            requestContext,
            registroClinicoRepository,
            _estrutura);
    }

    /// <summary>
    /// Header creation rejects a second active odontogram for the patient. Header update cancels
    /// all plans when the status changes to "C".
    /// </summary>
    public Task<DTOOdontogramaBusca> GravarAsync(DTOOdontogramaGravar odonto)
    {
        return _cabecalho.GravarAsync(odonto);
    }

    public Task<DTOOdontogramaBusca> AtualizarAsync(DTOOdontogramaGravar odonto)
    {
        return _cabecalho.AtualizarAsync(odonto);
    }

    public Task<DTOOdontoDente> GravarInfoDenteAsync(DTOOdontoDente odontoDente)
    {
        return _estrutura.GravarInfoDenteAsync(odontoDente);
    }

    /// <summary>
    /// Plan creation, tooth history and plan deletion all go to the plan service, which itself
    /// works through the structure service built above.
    /// </summary>
    public Task<DTOOdontoPlano> GravarPlanoAsync(DTOOdontoPlano plano)
    {
        return _plano.GravarPlanoAsync(plano);
    }

    public Task<object> GravarHistoricoDentesAsync(int odontogramaCod, List<DTOOdontoDenteBusca> historicos)
    {
        return _plano.GravarHistoricoDentesAsync(odontogramaCod, historicos);
    }

    public Task<bool> DeletarPlanoAsync(int planoCod)
    {
        return _plano.DeletarPlanoAsync(planoCod);
    }

    /// <summary>
    /// Execution goes to the sub-service that is the only one given the rules, service-order,
    /// provider and patient services.
    /// </summary>
    public Task<DTOPlanoExecucao> ExecutarPlanoAsync(DTOOdontoPlano plano)
    {
        return _execucao.ExecutarPlanoAsync(plano);
    }

    /// <summary>
    /// Deciduous/permanent records, favourite procedures and the clinical-record check for plans go
    /// to the integration service. It is the only sub-service built here with the clinical record
    /// repository.
    /// </summary>
    public Task<DTOOdontoDenteDeciduoPermanente> GravarDeciduoPermanenteAsync(DTOOdontoDenteDeciduoPermanente dente)
    {
        return _integracao.GravarDeciduoPermanenteAsync(dente);
    }

    public Task<DTOSmkPsvFav> GravarProcedimentoFavoritosAsync(DTOSmkPsvFav smk)
    {
        return _integracao.GravarProcedimentoFavoritosAsync(smk);
    }

    public Task<bool> VerificaRclOdontoPlanoAsync(int pacReg, string smkCod, string smkTipo, DateTime rclDthr)
    {
        return _integracao.VerificaRclOdontoPlanoAsync(pacReg, smkCod, smkTipo, rclDthr);
    }
}
