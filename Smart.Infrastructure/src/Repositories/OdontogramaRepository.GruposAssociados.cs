/*
 * Read-only EF Core queries over the shared _context for odontogram data. One returns the absent
 * deciduous-tooth rows of an odontogram. Three return the procedure groups whose status is "S" and
 * that are linked to a given arch, tooth or hemiarch code, projected to DTOs and ordered by
 * description. Every query uses AsNoTracking, so the results are detached from the context.
 */
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using System.Data;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class OdontogramaRepository : IOdontogramaRepository
    {
        public async Task<List<OdontoDente>> ListarOdonDente(int odontoCod)
        {
            // The inner join on DenteCod drops OdontoDente rows that have no matching Dente. The
            // filter keeps rows whose tooth has DenteDeciduo "S" and Ausente true. The joined
            // Dente is then discarded, so only OdontoDente entities are returned, and an empty
            // list comes back when nothing matches.
            return await _context.OdontoDentes.Join(_context.Dentes, odontodente => odontodente.DenteCod, dentes => dentes.DenteCod, (odontodente, dentes) => new { odontodente, dentes })
                .Where(h => h.odontodente.OdontogramaCod == odontoCod && h.dentes.DenteDeciduo == "S" && h.odontodente.Ausente == true).Select(h => h.odontodente).AsNoTracking().ToListAsync();
        }

         public async Task<List<DTOOdontoGrupoProcedimento>> ListarDentalAssociado(int arcadaCod)
        {
            // The join yields one row per matching OgpArcada link and there is no Distinct, so a
            // group linked twice to the same arch code appears twice.
            return await (from ogp in _context.Ogps
                               join ogpArcada in _context.OgpArcada on ogp.OgpId equals ogpArcada.OgpId
                               where ogpArcada.OgpArcadaCod == arcadaCod && ogp.OgpStatus == "S"
                               select new DTOOdontoGrupoProcedimento
                               {
                                   // Only these three columns are projected, so the query reads no
                                   // other Ogp fields.
                                   OgpId = ogp.OgpId,
                                   OgpDescr = ogp.OgpDescr,
                                   OgpStatus = ogp.OgpStatus
                               }).OrderBy(x => x.OgpDescr).AsNoTracking().ToListAsync();
        }

        public async Task<List<DTOOdontoGrupoProcedimento>> ListarDentalAssociadoDente(int denteSu)
        {
            // This follows the arch query's pattern, matching OgpDentes.OgpDenteCod against
            // denteSu.
            return await (from ogp in _context.Ogps
                               join ogpDente in _context.OgpDentes on ogp.OgpId equals ogpDente.OgpId
                               where ogpDente.OgpDenteCod == denteSu && ogp.OgpStatus == "S"
                               select new DTOOdontoGrupoProcedimento
                               {
                                   OgpId = ogp.OgpId,
                                   OgpDescr = ogp.OgpDescr,
                                   OgpStatus = ogp.OgpStatus
                               })
                                .OrderBy(x => x.OgpDescr)
                                .AsNoTracking()
                                .ToListAsync();
        }

        public async Task<List<DTOOdontoGrupoProcedimento>> ListarDentalAssociadoHemiarco(int hemiarcoCod)
        {
            // This follows the same pattern, filtering OgpDenteHemiarcos on OgpHemiarcoCod.
            return await (from ogp in _context.Ogps
                               join ogphemiarco in _context.OgpDenteHemiarcos on ogp.OgpId equals ogphemiarco.OgpId
                               where ogphemiarco.OgpHemiarcoCod == hemiarcoCod && ogp.OgpStatus == "S"
                               select new DTOOdontoGrupoProcedimento
                               {
                                   OgpId = ogp.OgpId,
                                   OgpDescr = ogp.OgpDescr,
                                   OgpStatus = ogp.OgpStatus
                               }).OrderBy(x => x.OgpDescr).AsNoTracking().ToListAsync();
        }

    }
}
