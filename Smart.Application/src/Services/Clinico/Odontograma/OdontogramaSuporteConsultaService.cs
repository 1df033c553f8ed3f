/*
 * Provides read-only lookups for the odontogram screens. One reports a patient's HspNum and
 * active, non-cancelled odontogram code, and the other lists situation records of a given type,
 * mapped to DTOs.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.Odontograma;

namespace Smart.Application.Services.Clinico.Odontograma;

public sealed class OdontogramaSuporteConsultaService
{
    private readonly IOdontogramaRepository _repository;

    public OdontogramaSuporteConsultaService(IOdontogramaRepository repository)
    {
        _repository = repository;
    }

    public async Task<object> BuscarTamAsync(int paciente)
    {
        var hsp = await _repository.BuscarHspAtivoPorPacAsync(paciente);
        var odonto = await _repository.BuscarOdontoAtivoNaoCanceladoPorPacAsync(paciente);

        // Missing records become 0 rather than null; e.g. a patient with no active odontogram gets
        // odonto = 0.
        return new
        {
            paciente,
            hsp = hsp?.HspNum ?? 0,
            odonto = odonto?.OdontoCod ?? 0
        };
    }

    public async Task<List<DTOSituacaoOdontograma>> BuscarSituacaoOdontogramaAsync(string tipo)
    {
        // A null or empty type raises a warning before any query, but whitespace passes through.
        if (string.IsNullOrEmpty(tipo))
            throw new SmartWarningException("Informe um tipo");

        var entities = await _repository.BuscarOdontoSituacoesPorTipoAsync(tipo);
        return OdontoSituacaoDTOSituacaoOdontograma.ToDtoList(entities);
    }
}
