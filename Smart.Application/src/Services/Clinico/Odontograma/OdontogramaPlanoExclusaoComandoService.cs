/*
 * Deletes a plan entry after checks. A zero code raises a warning, an entry that cannot be found
 * raises an error, and an entry with a status other than "A" that is not external raises a
 * warning. The face rows are removed and committed first. The entry's own removal is then wrapped
 * by the audit start and record calls.
 */
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico.Odontograma;

public sealed class OdontogramaPlanoExclusaoComandoService (
    IOdontogramaRepository repository,
    IUnitOfWork unitOfWork,
    Auditoria auditoria)
{
    private readonly IOdontogramaRepository _repository = repository;
    private readonly IUnitOfWork _unitOfWork = unitOfWork;
    private readonly Auditoria _auditoria = auditoria;

    public async Task<bool> DeletarPlanoAsync(int planoCod)
    {
        if (planoCod == 0)
        {
            throw new SmartWarningException("Informe um plano");
        }

        OdontoPlano? plano = await _repository.BuscarOdontoPlanoPorCodComTrackingAsync(planoCod);

        if (plano is null)
        {
            throw new SmartErrorException("Plano não encontrado");
        }

        // Entries with status "A", or entries marked as external procedures, may be deleted.
        if (plano.PlanoStatus != "A" && plano.ProcedimentoExterno == false)
        {
            throw new SmartWarningException("Plano não pode ser excluído");
        }

        List<OdontoPlanoDenteFace> faces =
            await _repository.BuscarOdontoPlanoDenteFacesPorPlanoAsync(plano.PlanoCod);

        if (faces.Count > 0)
        {
            _repository.RemoverOdontoPlanoDenteFaces(faces);

            await _unitOfWork.CommitAsync();
        }

        // The audit covers only the removal of the plan entry; the face rows were already deleted
        // outside it.
        await _auditoria.IniciaQuery();

        _repository.RemoverOdontoPlano(plano);

        await _unitOfWork.CommitAsync();

        await _auditoria.RealizaAuditoria();

        return true;
    }
}
