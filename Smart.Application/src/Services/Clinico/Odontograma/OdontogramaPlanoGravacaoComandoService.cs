/*
 * Saves a dental chart plan. It validates the input fields, runs VerificaIdadeExame for the
 * patient and procedure, and checks the provider. It then records the anatomical links and either
 * inserts a new plan, when PlanoCod is 0, or alters the existing one. A single commit here, placed
 * between the audit calls, persists what that step staged; face synchronization runs afterwards,
 * and the saved plan is read back and returned.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.ServiceUtil;

namespace Smart.Application.Services.Clinico.Odontograma;

public sealed class OdontogramaPlanoGravacaoComandoService
{
    private readonly IOdontogramaRepository _repository;
    private readonly IUnitOfWork _unitOfWork;
    private readonly Auditoria _auditoria;
    private readonly RegistroClinicoService _registroClinicoService;
    private readonly OdontogramaPlanoValidacaoComandoService _validacao;
    private readonly OdontogramaPlanoVinculosComandoService _vinculos;
    private readonly OdontogramaPlanoInclusaoComandoService _inclusao;
    private readonly OdontogramaPlanoAlteracaoComandoService _alteracao;
    private readonly OdontogramaPlanoDenteFaceComandoService _facesPlano;

    public OdontogramaPlanoGravacaoComandoService(
        IOdontogramaRepository repository,
        IUnitOfWork unitOfWork,
        Auditoria auditoria,
        RegistroClinicoService registroClinicoService,
        OdontogramaPlanoValidacaoComandoService validacao,
        OdontogramaPlanoVinculosComandoService vinculos,
        OdontogramaPlanoInclusaoComandoService inclusao,
        OdontogramaPlanoAlteracaoComandoService alteracao,
        OdontogramaPlanoDenteFaceComandoService facesPlano)
    {
        _repository = repository;
        _unitOfWork = unitOfWork;
        _auditoria = auditoria;
        _registroClinicoService = registroClinicoService;
        _validacao = validacao;
        _vinculos = vinculos;
        _inclusao = inclusao;
        _alteracao = alteracao;
        _facesPlano = facesPlano;
    }

    /// <summary>
    /// Returns null when provider validation returns false. Throws SmartWarningException for
    /// invalid input or a non-empty VerificaIdadeExame message, and SmartErrorException when the
    /// plan cannot be read back.
    /// </summary>
    public async Task<DTOOdontoPlano> GravarPlanoAsync(DTOOdontoPlano plano)
    {
        _validacao.ValidarEntradaGravacaoPlano(plano);

        Domain.Entities.Odonto odonto = await _repository.BuscarOdontoPorCodComTrackingAsync(plano.OdontoCod);
        string verificaIdadeExame = await _registroClinicoService.VerificaIdadeExame(
            odonto.OdontoPac,
            plano.SmkCod,
            plano.SmkTipo,
            odonto.OdontoHspNum ?? 0);
        if (!string.IsNullOrEmpty(verificaIdadeExame))
        {
            throw new SmartWarningException(verificaIdadeExame);
        }

        if (!await _validacao.ValidarPrestadorParaPlanoAsync(plano))
        {
            return null;
        }

        // An external procedure gets status E before links and saving, so the stored plan carries
        // that status.
        if (plano.ProcedimentoExterno == true)
        {
            plano.PlanoStatus = "E";
        }

        // The plan returned by the link step replaces the input, so inclusion or alteration works
        // with the values that step wrote.
        plano = await _vinculos.GravarVinculosAnatomicosAsync(plano);

        Domain.Entities.OdontoPlano planoContexto;
        if (plano.PlanoCod == 0)
        {
            planoContexto = await _inclusao.IncluirNovoPlanoAsync(plano, odonto);
        }
        else
        {
            planoContexto = await _alteracao.AlterarPlanoExistenteAsync(plano);
        }

        // IniciaQuery before the commit and RealizaAuditoria after it bracket the commit for
        // auditing.
        await _auditoria.IniciaQuery();
        await _unitOfWork.CommitAsync();
        await _auditoria.RealizaAuditoria();

        // Runs after the commit, against the entity returned by inclusion or alteration.
        await _facesPlano.SincronizarFacesDoPlanoAsync(plano, planoContexto);

        // Reads the plan back by its location keys; the eighth argument is true when
        // OdontoLocalTexto is null or empty.
        List<DTOOdontoPlano> consultaPlano = await _repository.BuscarPlanoAsync(
            planoContexto.OdontoCod,
            planoContexto.PlanoCod,
            planoContexto.DenteCod,
            planoContexto.OdontoRaizCod,
            planoContexto.OdontoArcadaCod,
            planoContexto.OdontoHemiarcoCod,
            planoContexto.OdontoSextanteCod,
            string.IsNullOrEmpty(planoContexto.OdontoLocalTexto),
            planoContexto.ProcedimentoExterno);

        if (consultaPlano == null || consultaPlano.Count == 0)
        {
            throw new SmartErrorException("Plano não encontrado após gravação");
        }

        return consultaPlano[0];
    }
}
