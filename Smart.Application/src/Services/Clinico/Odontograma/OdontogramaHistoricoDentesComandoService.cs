/*
 * Copies a list of tooth states, such as those returned by the history lookup, into a given chart.
 * It writes one OdontoDente row per item, stamped with the unit's current time, plus one face row
 * for each face situation that is not empty. Face codes come from the tooth's own face columns,
 * looked up by tooth code, and a face row is added only when none exists yet for the same chart,
 * tooth and face. The additions are saved by one commit at the end, and the input list is returned
 * as it came in.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico.Odontograma;

public sealed class OdontogramaHistoricoDentesComandoService
{
    private readonly IOdontogramaRepository _repository;
    private readonly IUnitOfWork _unitOfWork;
    private readonly FusoHorario _fusoHorario;

    public OdontogramaHistoricoDentesComandoService(IOdontogramaRepository repository, IUnitOfWork unitOfWork, FusoHorario fusoHorario)
    {
        _repository = repository;
        _unitOfWork = unitOfWork;
        _fusoHorario = fusoHorario;
    }

    public async Task<object> GravarHistoricoDentesAsync(int odontogramaCod, List<DTOOdontoDenteBusca> historicos)
    {

        // Read once before the loop, so every tooth row written in this call carries the same
        // timestamp.
        var agora = await _fusoHorario.ObterHoraUnidade();

        foreach (var item in historicos)
        {
            // Grava OdontoDente
            var dente = new OdontoDente
            {
                OdontogramaCod = odontogramaCod,
                DenteCod = item.DenteCod,
                SituacaoDenteCod = item.OdontoDenteSituacaoDenteCod,
                DthrReg = agora,
                Ausente = item.Ausente
            };
            // The tooth row is added even when all six faces are empty; the check below skips only
            // the face rows.
            await _repository.AdicionarOdontoDenteAsync(dente);

            // Grava faces
            var facesSituacoes = new[]
            {
                (situacao: item.situacaoL, getCod: (Func<Dente, int?>)(d => d.DenteFaceLeft)),
                (situacao: item.situacaoR, getCod: d => d.DenteFaceRight),
                (situacao: item.situacaoT, getCod: d => d.DenteFaceTop),
                (situacao: item.situacaoB, getCod: d => d.DenteFaceLow),
                (situacao: item.situacaoC, getCod: d => d.DenteFaceCenter),
                (situacao: item.situacaoF, getCod: d => d.DenteFaceFundo)
            };

            if (facesSituacoes.All(f => string.IsNullOrEmpty(f.situacao)))
                continue;

            var denteInfo = await _repository.BuscarDentePorFdiAsync(item.DenteCod);
            if (denteInfo == null)
                continue;

            foreach (var (situacao, getCod) in facesSituacoes)
            {
                if (string.IsNullOrEmpty(situacao))
                    continue;

                var faceCod = getCod(denteInfo);
                if (!faceCod.HasValue)
                    continue;

                var face = new OdontoDenteFace
                {
                    OdontoCod = odontogramaCod,
                    DenteCod = item.DenteCod,
                    FaceCod = faceCod.Value,
                    FaceSituacaoCod = situacao
                };

                var existente = await _repository.BuscarOdontoDenteFaceAsync(face.OdontoCod, face.DenteCod, face.FaceCod);

                // An existing face keeps its stored situation, and the incoming situation for that
                // face is dropped instead of overwriting it.
                if (existente is null)
                    await _repository.AdicionarOdontoDenteFaceAsync(face);
            }
        }

        await _unitOfWork.CommitAsync();

        return historicos;
    }
}
