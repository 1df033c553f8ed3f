/*
 * Reads odontogram data without change tracking: the arch list of one odontogram, and one
 * odontogram with its PSV name as a search DTO. Both methods filter by odontogram code after an
 * inner join, so rows with no match on the other side are dropped.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.Odontograma;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.Repositories;

public partial class OdontogramaRepository : IOdontogramaRepository
{
    public async Task<List<DTOOdontoArcada>> ObterListaArcadasAsync(int odontoCod)
    {
        // The inner join on ArcadaCod leaves out any arch link with no DenteArcada row, and an
        // odontogram with no arches gives an empty list rather than null.
        return await _context.OdontoArcadas.Join(
                _context.DenteArcada,
                odontoArcada => odontoArcada.ArcadaCod,
                arcada => arcada.ArcadaCod,
                (odontoArcada, arcada) => new
                {
                    odontoArcada,
                    arcada
                }).Where(h => h.odontoArcada.OdontoCod == odontoCod)
            .Select(h => new DTOOdontoArcada
            {
                OdontoArcadaCod = h.odontoArcada.OdontoArcadaCod,
                arcadaCod = h.arcada.ArcadaCod,
                arcadaNome = h.arcada.ArcadaNome,
                odontoArcadaSituacao = h.odontoArcada.ArcadaSituacao
            })
            .AsNoTracking()
            .ToListAsync();
    }


    public async Task<DTOOdontogramaBusca> ObterOdontogramaBuscaAsync(int odontoCod)
    {
        // An odontogram whose OdontoPsvCod has no matching PSV row also comes back null here, so
        // it raises the same warning.
        var obj = await _context.Odontos.Join(
            _context.Psvs,
            odonto => odonto.OdontoPsvCod,
            psv => psv.PsvCod,
            (odonto, psv) => new
            {
                odonto,
                psv
            }).Where(h => h.odonto.OdontoCod == odontoCod)
        .Select(h => new
        {
            psv = h.psv,
            odonto = h.odonto
        })
        .AsNoTracking()
        .FirstOrDefaultAsync();

        if (obj == null)
            throw new SmartWarningException("Registro não encontrado");

        var dto = OdontoDTOOdontogramaBusca.ToDto(obj.odonto);
        // The mapper receives only the odontogram entity, so the PSV name is copied onto the DTO
        // afterwards.
        dto.PsvNome = obj.psv.PsvNome;

        return dto;
    }
}
