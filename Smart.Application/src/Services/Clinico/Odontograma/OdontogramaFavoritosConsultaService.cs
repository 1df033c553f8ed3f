/*
 * Looks up the provider linked to the requesting user and returns that provider's favourite
 * procedures for one region of the dental chart. The region comes from the first filter that
 * applies, checked in the order tooth, arch, hemi-arch, sextant and then the outros flag, so at
 * most one repository query runs and later filters are ignored. With no provider, or no filter
 * that applies, an empty list is returned instead of an error.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;

namespace Smart.Application.Services.Clinico.Odontograma;

public sealed class OdontogramaFavoritosConsultaService
{
    private readonly IOdontogramaRepository _repository;
    private readonly IRequestContext _requestContext;
    private readonly IRegistroClinicoRepository _registroClinicoRepository;

    public OdontogramaFavoritosConsultaService(
        IOdontogramaRepository repository,
        IRequestContext requestContext,
        IRegistroClinicoRepository registroClinicoRepository
    )
    {
        _repository = repository;
        _requestContext = requestContext;
        _registroClinicoRepository = registroClinicoRepository;
    }

    /// <summary>
    /// Busca os procedimentos favoritos do prestador para uma região dentária
    /// </summary>
    public async System.Threading.Tasks.Task<List<DTOOdontoProcedimento>> BuscarProcedimentoFavoritosAsync(
        int grupoId,
        int? denteSu,
        int? arcadaCod,
        int? hemiarcoCod,
        int? sextanteCod,
        bool? outros)
    {
        var prestador = await _registroClinicoRepository.BuscarPrestadorPorUsuarioAsync(_requestContext.ClaimSmart.Usuario);
        if (prestador == null)
            return new List<DTOOdontoProcedimento>();

        // Busca procedimentos favoritos baseado na região dentária
        if (denteSu > 0)
            return await _repository.BuscarProcedimentosFavoritosPorDenteAsync(denteSu.Value, prestador.PsvCod);
        // A null nullable compares false with > 0, so a null or non-positive code falls through to
        // the next region. For example denteSu = null, arcadaCod = 2, sextanteCod = 5 queries the
        // arch with 2 and never reaches the sextant.
        if (arcadaCod > 0)
            return await _repository.BuscarProcedimentosFavoritosPorArcadaAsync(arcadaCod.Value, prestador.PsvCod);
        if (hemiarcoCod > 0)
            return await _repository.BuscarProcedimentosFavoritosPorHemiarcoAsync(hemiarcoCod.Value, prestador.PsvCod);
        if (sextanteCod > 0)
            return await _repository.BuscarProcedimentosFavoritosPorSextanteAsync(sextanteCod.Value, prestador.PsvCod);
        if (outros == true)
            return await _repository.BuscarProcedimentosFavoritosOutrosAsync(prestador.PsvCod);

        return new List<DTOOdontoProcedimento>();
    }
}
