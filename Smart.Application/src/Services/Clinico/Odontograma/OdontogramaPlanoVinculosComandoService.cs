/*
 * Fills in the chart-element codes of a treatment plan DTO by asking the structure service to find
 * or create the odontogram's tooth, root, arch, hemiarch or sextant record, then hands the same
 * DTO back. The repository supplies the odontogram and tooth records, and the unit of work is
 * committed in this method only when a tooth's Ausente flag is cleared.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico.Odontograma;

public sealed class OdontogramaPlanoVinculosComandoService
{
    private readonly IOdontogramaRepository _repository;
    private readonly IUnitOfWork _unitOfWork;
    private readonly OdontogramaEstruturaComandoService _estrutura;

    public OdontogramaPlanoVinculosComandoService(
        IOdontogramaRepository repository,
        IUnitOfWork unitOfWork,
        OdontogramaEstruturaComandoService estrutura)
    {
        _repository = repository;
        _unitOfWork = unitOfWork;
        _estrutura = estrutura;
    }

    /// <summary>
    /// Links the plan item to one chart element, creating it through the structure service when
    /// needed, and returns the same DTO with the resolved code filled in. Only the first matching
    /// branch runs per call; a tooth plan with OdontoRaizCod 0 also gets the tooth's root.
    /// </summary>
    public async Task<DTOOdontoPlano> GravarVinculosAnatomicosAsync(DTOOdontoPlano plano)
    {
        if (plano == null)
            throw new SmartErrorException("Parâmetro plano inválido");

        if (plano.DenteCod > 0)
        {
            // The odontogram is loaded here only to pass its OdontoPac value to the structure
            // service.
            var odonto = await _repository.BuscarOdontoPorCodAsync(plano.OdontoCod);
            OdontoDente? oDent = await _estrutura.GravaDentesOdontogramaAsync(
                odonto.OdontoPac, plano.OdontoCod, plano.DenteCod!.Value);

            if (oDent != null)
            {
                // The DTO takes the tooth code returned by the structure service, and the root
                // lookup below reads it from the DTO.
                plano.DenteCod = oDent.DenteCod;

                // Ausente is a nullable bool, so a null flag counts as present and is left alone;
                // a planned tooth marked absent is switched back to present.
                if (oDent.Ausente == true)
                {
                    // A tracked instance is fetched so the changed flag is written by the update
                    // and commit that follow.
                    var oDentOrig = await _repository.BuscarOdontoDentePorCodComTrackingAsync(
                        oDent.OdontogramaCod, oDent.DenteCod);

                    oDentOrig.Ausente = false;
                    _repository.AtualizarOdontoDente(oDentOrig);
                    await _unitOfWork.CommitAsync();
                }
            }

            // This runs even when no tooth came back, using the incoming DenteCod; e.g. DenteCod 5
            // with OdontoRaizCod 0 asks for the root of tooth 5, while a null OdontoRaizCod skips
            // it.
            if (plano.OdontoRaizCod == 0)
            {
                OdontoRaiz? oRaizDente = await _estrutura.GravaRaizOdontogramaAsync(plano.OdontoCod, plano.DenteCod!.Value);
                if (oRaizDente != null)
                {
                    plano.OdontoRaizCod = oRaizDente.OdontoRaizCod;
                }
            }
        }
        else if (plano.OdontoArcadaCod == 0 && plano.ArcadaCod > 0)
        {
            // Only an OdontoArcadaCod of exactly 0 counts as unset here; null does not, unlike the
            // sextant branch.
            OdontoArcada? oAr = await _estrutura.GravarArcadasOdontogramaAsync(
                plano.OdontoCod, plano.ArcadaCod!.Value);
            if (oAr != null)
            {
                plano.OdontoArcadaCod = oAr.OdontoArcadaCod;
            }
        }
        else if (plano.OdontoHemiarcoCod == 0 && plano.HemiarcoCod > 0)
        {
            OdontoHemiarco? oHem = await _estrutura.GravarHemiarcoOdontogramaAsync(
                plano.OdontoCod, plano.HemiarcoCod!.Value);
            if (oHem != null)
            {
                plano.OdontoHemiarcoCod = oHem.OdontoHemiarcoCod;
            }
        }
        else if ((plano.OdontoSextanteCod == 0 || plano.OdontoSextanteCod == null) && plano.SextanteCod > 0)
        {
            // The hemiarch and arch codes are passed through as they are, and either may be null.
            OdontoSextante? oSext = await _estrutura.GravarSextanteOdontogramaAsync(
                plano.OdontoCod, plano.SextanteCod!.Value, plano.HemiarcoCod, plano.ArcadaCod);
            if (oSext != null)
            {
                plano.OdontoSextanteCod = oSext.OdontoSextanteCod;
            }
        }

        // The incoming instance is returned with its codes updated in place.
        return plano;
    }
}
