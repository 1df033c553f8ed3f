/*
 * Reads the condition of a tooth on a dental chart, per surface, and fetches the chart-tooth row
 * by its two keys. GetSituacaoDenteFacesAsync first finds the chart-tooth and tooth rows, then
 * loads that tooth's face rows and matches each surface to one of them.
 */
using System.Data.Common;
using Dapper;
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.Repositories;

public partial class OdontogramaRepository : IOdontogramaRepository
{
    /// <summary>
    /// Returns null when the chart has no row for this tooth, even though the return type is not
    /// marked nullable, so callers must check for it.
    /// </summary>
    public async Task<DTOSituacaoDenteFaces> GetSituacaoDenteFacesAsync(int odontogramaCod, int denteCod)
    {
        var dado = await _context.OdontoDentes
                                    .Where(od => od.OdontogramaCod == odontogramaCod)
                                    .Join(_context.Dentes.Where(d => d.DenteCod == denteCod),
                                          od => od.DenteCod,
                                          d => d.DenteCod,
                                          (od, d) => new
                                          {
                                              OdontoDente = od,
                                              Dente = d
                                          })
                                    .AsNoTracking()
                                    .FirstOrDefaultAsync();

        if (dado == null) return null!;

        // The condition rows of this tooth on this chart; each surface's condition is the row whose
        // face is the one the Dente row names for that surface ("" when it has none).
        var faces = await _context.OdontoDenteFaces
                                        .Where(f => f.OdontoCod == dado.OdontoDente.OdontogramaCod
                                                 && f.DenteCod == dado.Dente.DenteCod)
                                        .AsNoTracking()
                                        .ToListAsync();
        // Each surface is matched through the face code stored on the Dente row. For example, if
        // DenteFaceTop is 3 and a face row has FaceCod 3, TOPO gets that row's FaceSituacaoCod.
        return new DTOSituacaoDenteFaces
        {
            LEFTI = RetornarFaceSituacao(dado.Dente.DenteFaceLeft),
            RIGTHI = RetornarFaceSituacao(dado.Dente.DenteFaceRight),
            TOPO = RetornarFaceSituacao(dado.Dente.DenteFaceTop),
            BAIXO = RetornarFaceSituacao(dado.Dente.DenteFaceLow),
            CENTRO = RetornarFaceSituacao(dado.Dente.DenteFaceCenter),
            FUNDO = RetornarFaceSituacao(dado.Dente.DenteFaceFundo)
        };

        // The query has no ordering, so if two rows share a face code, whichever the database
        // returns first wins.
        string RetornarFaceSituacao(int faceCod)
            => faces.FirstOrDefault(f => f.FaceCod == faceCod)?.FaceSituacaoCod ?? "";
    }

    /// <summary>
    /// The join only requires that a matching Dente row exists. With no match, null is returned
    /// despite the non-nullable type.
    /// </summary>
    public async Task<OdontoDente> GetByPkAsync(int odontoCod, int DenteCod)
    {
        return (await (from od in _context.OdontoDentes
                join d in _context.Dentes on od.DenteCod equals d.DenteCod
                where od.OdontogramaCod == odontoCod && d.DenteCod == DenteCod
                select od).FirstOrDefaultAsync())!;
    }
}
