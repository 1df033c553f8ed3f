/*
 * Inserts a new dental chart plan. When the plan names a tooth, the structure service makes sure
 * the tooth is recorded in the chart, and a tooth recorded as absent is flagged present and
 * committed at once. The plan then gets a new code from the ODP counter and is added to the
 * repository without a commit, leaving the commit to the caller.
 */
using System.Threading.Tasks;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Mapper.Odontograma;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico.Odontograma;

public sealed class OdontogramaPlanoInclusaoComandoService
{
    private readonly IOdontogramaRepository _repository;
    private readonly IUnitOfWork _unitOfWork;
    private readonly ContadorTabela _contadorTabela;
    private readonly OdontogramaEstruturaComandoService _estrutura;

    public OdontogramaPlanoInclusaoComandoService(
        IOdontogramaRepository repository,
        IUnitOfWork unitOfWork,
        ContadorTabela contadorTabela,
        OdontogramaEstruturaComandoService estrutura)
    {
        _repository = repository;
        _unitOfWork = unitOfWork;
        _contadorTabela = contadorTabela;
        _estrutura = estrutura;
    }

    /// <summary>
    /// Returns the added entity. The plan's DenteCod and PlanoCod are overwritten along the way.
    /// </summary>
    public async Task<OdontoPlano> IncluirNovoPlanoAsync(DTOOdontoPlano plano, Odonto odonto)
    {
        // A null or zero DenteCod skips tooth handling, since null > 0 is false.
        if (plano.DenteCod > 0)
        {
            OdontoDente entidade = await _estrutura.GravaDentesOdontogramaAsync(
                odonto.OdontoPac,
                plano.OdontoCod,
                plano.DenteCod.Value);

            if (entidade != null)
            {
                plano.DenteCod = entidade.DenteCod;
                // An absent tooth is read again with tracking, set to Ausente false, and committed
                // on its own, separately from the plan insert.
                if (entidade.Ausente == true)
                {
                    OdontoDente denteAtivo = await _repository.BuscarOdontoDentePorCodComTrackingAsync(entidade.OdontogramaCod, entidade.DenteCod);
                    denteAtivo.Ausente = false;
                    _repository.AtualizarOdontoDente(denteAtivo);
                    await _unitOfWork.CommitAsync();
                }
            }
        }

        // The new plan code is assigned before mapping, so the entity is created with it.
        plano.PlanoCod = await _contadorTabela.ObterContador("ODP");

        OdontoPlano planoContexto = OdontoPlanoDTOOdontoPlano.ToEntity(plano);
        await _repository.AdicionarOdontoPlanoAsync(planoContexto);

        return planoContexto;
    }
}
