/*
 * Holds three chart operations for the current request: switching a tooth position between its
 * deciduous and permanent tooth, toggling a procedure in the requesting provider's favourites, and
 * checking whether a plan link exists for a clinical record time. The switch makes sure both tooth
 * rows exist in the chart, creating missing ones through the structure service. It then marks the
 * active tooth present with no situation and the other absent, commits, and finally refreshes the
 * chart's Deciduo flag. The favourites toggle removes an existing entry or adds a new one,
 * committing either way.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.DTO.ServicoMaterialKit;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.Smk;

namespace Smart.Application.Services.Clinico.Odontograma;

public sealed class OdontogramaIntegracaoComandoService
{
    private readonly IOdontogramaRepository _repository;
    private readonly IUnitOfWork _unitOfWork;
    private readonly IRequestContext _requestContext;
    private readonly IRegistroClinicoRepository _registroClinicoRepository;
    private readonly OdontogramaEstruturaComandoService _estrutura;

    public OdontogramaIntegracaoComandoService(
        IOdontogramaRepository repository,
        IUnitOfWork unitOfWork,
        IRequestContext requestContext,
        IRegistroClinicoRepository registroClinicoRepository,
        OdontogramaEstruturaComandoService estrutura
    )
    {
        _repository = repository;
        _unitOfWork = unitOfWork;
        _requestContext = requestContext;
        _registroClinicoRepository = registroClinicoRepository;
        _estrutura = estrutura;
    }

    public async Task<DTOOdontoDenteDeciduoPermanente> GravarDeciduoPermanenteAsync(DTOOdontoDenteDeciduoPermanente dente)
    {
        var odontograma = await _repository.BuscarOdontoPorCodComTrackingAsync(dente.odontoCod);
        if (odontograma == null)
            throw new SmartWarningException("Odontograma não encontrado");

        var odontoDentePermanente = await _repository.BuscarOdontoDentePorOdontogramaEDenteCodAsync(odontograma.OdontoCod, dente.dentePermanenteCod, true);

        var odontoDenteDeciduo = await _repository.BuscarOdontoDentePorOdontogramaEDenteCodAsync(odontograma.OdontoCod, dente.denteDeciduoCod, true);

        // A missing row is created through GravaDentesOdontogramaAsync for the chart's patient and
        // chart, using the DenteCod of the tooth found by BuscarDentePorFdiAsync. It is then read
        // again with tracking so that the edits below are saved by the commit.
        if (odontoDentePermanente == null)
        {
            var permanente = await _repository.BuscarDentePorFdiAsync(dente.dentePermanenteCod);
            if (permanente == null)
                throw new SmartErrorException("Dente permanente não encontrado");

            await _estrutura.GravaDentesOdontogramaAsync(odontograma.OdontoPac, odontograma.OdontoCod, permanente.DenteCod);
            odontoDentePermanente = await _repository.BuscarOdontoDentePorCodComTrackingAsync(odontograma.OdontoCod, dente.dentePermanenteCod);
        }

        if (odontoDenteDeciduo == null)
        {
            var deciduo = await _repository.BuscarDentePorFdiAsync(dente.denteDeciduoCod);
            if (deciduo == null)
                throw new SmartErrorException("Dente decíduo não encontrado");

            await _estrutura.GravaDentesOdontogramaAsync(odontograma.OdontoPac, odontograma.OdontoCod, deciduo.DenteCod);
            odontoDenteDeciduo = await _repository.BuscarOdontoDentePorCodComTrackingAsync(odontograma.OdontoCod, dente.denteDeciduoCod);
        }

        if (dente.permanenteAtivo)
        {
            odontoDentePermanente!.Ausente = false;
            odontoDentePermanente.SituacaoDenteCod = null;

            if (odontoDenteDeciduo != null)
            {
                odontoDenteDeciduo.Ausente = true;
            }
        }

        if (dente.deciduoAtivo)
        {
            if (odontoDenteDeciduo != null)
            {
                odontoDenteDeciduo.Ausente = false;
                odontoDenteDeciduo.SituacaoDenteCod = null;
            }
            odontoDentePermanente!.Ausente = true;
        }

        _repository.AtualizarOdontoDente(odontoDentePermanente!);

        if (odontoDenteDeciduo != null)
        {
            _repository.AtualizarOdontoDente(odontoDenteDeciduo);
        }

        await _unitOfWork.CommitAsync();

        odontoDentePermanente = await _repository.BuscarOdontoDentePorCodComTrackingAsync(odontograma.OdontoCod, dente.dentePermanenteCod);

        // After the first commit the permanent row is read again. If permanenteAtivo is set and
        // the row is not both present and without a situation, for example because deciduoAtivo
        // was also true and marked it absent, the row is reset and committed a second time, so
        // with both flags true both teeth end present.
        if (dente.permanenteAtivo && (odontoDentePermanente.Ausente != false || odontoDentePermanente.SituacaoDenteCod != null))
        {
            odontoDentePermanente.Ausente = false;
            odontoDentePermanente.SituacaoDenteCod = null;
            _repository.AtualizarOdontoDente(odontoDentePermanente);
            await _unitOfWork.CommitAsync();
        }

        // Atualiza campo deciduo do odontograma
        var dentesDeciduosAusentes = await _repository.BuscarDentesDeciduosAusentesAsync(odontograma.OdontoCod);
        // The chart's Deciduo flag is cleared only when BuscarDentesDeciduosAusentesAsync returns
        // no rows; otherwise it is left as it was and is never set to true here.
        if (dentesDeciduosAusentes.Count == 0)
        {
            odontograma.Deciduo = false;
            await _unitOfWork.CommitAsync();
        }

        return dente;
    }

    public async Task<DTOSmkPsvFav?> GravarProcedimentoFavoritosAsync(DTOSmkPsvFav smk)
    {
        var prestador = await _registroClinicoRepository.BuscarPrestadorPorUsuarioAsync(_requestContext.ClaimSmart.Usuario);
        if (prestador == null)
            throw new SmartErrorException("Prestador não encontrado");

        var favExistente = await _repository.BuscarSmkPsvFavComTrackingAsync(prestador.PsvCod, smk.SmkCod, smk.SmkTipo);

        // Toggle: an existing favourite with the same provider, SmkCod and SmkTipo is removed and
        // null is returned, so calling twice with the same input restores the original state.
        if (favExistente != null)
        {
            await _repository.RemoverSmkPsvFavAsync(favExistente);
            await _unitOfWork.CommitAsync();
            return null;
        }

        var fav = new Domain.Entities.SmkPsvFav
        {
            PsvCod = prestador.PsvCod,
            SmkCod = smk.SmkCod,
            SmkTipo = smk.SmkTipo,
            SmkPosicao = 0 // 0 = Somente Item da Lista, the position the favourites lookups read
        };

        await _repository.AdicionarSmkPsvFavAsync(fav);
        await _unitOfWork.CommitAsync();

        return SmkPsvFavDTOSmkPsvFav.ToDto(fav);
    }

    /// <summary>
    /// Returns true when the repository finds a plan link for the patient, SmkTipo, SmkCod and
    /// rclDthr; nothing is written.
    /// </summary>
    public async Task<bool> VerificaRclOdontoPlanoAsync(int pacReg, string smkCod, string smkTipo, DateTime rclDthr)
    {
        var planoSub = await _repository.BuscarOdontoPlanoRclPorRclAsync(pacReg, smkTipo, smkCod, rclDthr);
        return planoSub != null;
    }
}
