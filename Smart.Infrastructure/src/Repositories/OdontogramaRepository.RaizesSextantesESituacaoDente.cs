/*
 * Read-only queries over one odontogram chart: its tooth roots, its sextants and one tooth's
 * situation with its faces, plus a lookup of a record joined to its Smk row. Each method joins
 * entity sets from the shared _context, filters by the codes passed in and runs the query without
 * change tracking. Rows are mapped into DTOs or a nullable tuple. The methods share only _context
 * and need no call order.
 */
using System.Data;
using System.Data.SqlClient;
using Dapper;
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.Repositories;

public partial class OdontogramaRepository : IOdontogramaRepository
{
    /// <summary>
    /// Inner join of root rows to Dentes on DenteRaizCod = DenteCod, so roots with no matching
    /// tooth are dropped. A null raizSu returns every root of the chart; a value narrows it, e.g.
    /// raizSu 18 keeps only rows whose DenteRaizCod is 18.
    /// </summary>
    public async Task<List<DTOOdontoRaizBusca>> BuscaOdontoRaizAsync(int odontoCod, int? raizSu)
    {
        var query = _context.OdontoRaizs
            .AsNoTracking()
            .Join(_context.Dentes.AsNoTracking(),
                odontoRaiz => odontoRaiz.DenteRaizCod,
                dente => dente.DenteCod,
                (odontoRaiz, dente) => new { odontoRaiz, dente })
            .Where(h => h.odontoRaiz.OdontoCod == odontoCod &&
                        (!raizSu.HasValue || h.dente.DenteCod == raizSu.Value));
    
        // The projection runs in SQL, so only these four columns are read before mapping in
        // memory.
        var dados = await query.Select(h => new
        {
            h.dente.DenteCod,
            h.odontoRaiz.OdontoRaizCod,
            h.odontoRaiz.SituacaoCod,
            h.odontoRaiz.Obs
        }).ToListAsync();
    
        var resultado = new List<DTOOdontoRaizBusca>();
        foreach (var item in dados)
        {
           // DenteRaizCod and DenteCod both take the joined tooth code, which by the join equals
           // the root row's DenteRaizCod.
           var raiz = new DTOOdontoRaizBusca()
            {
                OdontoRaizCod = item.OdontoRaizCod,
                DenteRaizCod = item.DenteCod,
                DenteCod = item.DenteCod,
                SituacaoCod = item.SituacaoCod,
                Obs = item.Obs
            };
    
            resultado.Add(raiz);
        }
    
        return resultado;
    }
    
    /// <summary>
    /// A row matches only on the exact timestamp, patient, code and type, and only when the
    /// record's type also equals the joined Smk type.
    /// </summary>
    public async Task<(Rcl registro, Smk smk)?> FirstOrDefaultUltimoSrlRegistroAsync(DateTime rclDthr, int rclPac, string rclCod, string rclTpcod)
    {
        var registros = _context.Rcls;
        var smks = _context.Smks;
    
        var query = registros
            .Join(smks,
                registro => registro.RclCod,
                smk => smk.SmkCod,
                (registro, smk) => new { registro, smk })
            .Where(h => h.registro.RclDthr == rclDthr &&
                        h.registro.RclPac == rclPac &&
                        h.registro.RclCod == rclCod &&
                        h.registro.RclTpcod == rclTpcod &&
                        h.registro.RclTpcod == h.smk.SmkTipo)
            .Select(h => new { h.registro, h.smk });
    
        var resultado = await query.AsNoTracking().FirstOrDefaultAsync();
        // Yields a null Nullable, not a tuple of nulls, when nothing matched, so callers test
        // HasValue or null.
        return resultado != null ? (resultado.registro, resultado.smk) : null;
    }
    
    /// <summary>
    /// Inner join to DenteSextantes, so a chart sextant with no matching sextant row is left out;
    /// the DTO is built inside the SQL projection.
    /// </summary>
    public async Task<List<DTOOdontoSextante>> BuscaOdontoSextantesAsync(int odontoCod)
    {
        var odontoSextantes = _context.OdontoSextantes;
        var sextantes = _context.DenteSextantes;
    
        var query = odontoSextantes
            .Join(sextantes,
                odontoSextante => odontoSextante.SextanteCod,
                sextante => sextante.DenteSextanteCod,
                (odontoSextante, sextante) => new { odontoSextante, sextante })
            .Where(h => h.odontoSextante.OdontoCod == odontoCod)
            .Select(h => new DTOOdontoSextante
            {
                OdontoSextanteCod = h.odontoSextante.OdontoSextanteCod,
                sextanteCod = h.sextante.DenteSextanteCod,
                sextanteNome = h.sextante.DenteSextanteNome,
                odontoSextanteSituacao = h.odontoSextante.SextanteSituacao
            });
    
        return await query.AsNoTracking().ToListAsync();
    }
    
    public async Task<DTOSituacaoDenteFaces> BuscaSituacaoDenteFacesAsync(int odontogramaCod, int denteCod)
    {
        // The join to Dentes supplies DenteTipo, which the chart's tooth row lacks; the first
        // matching pair is taken.
        var result = await (from t1 in _context.OdontoDentes
                .Where(t => t.DenteCod == denteCod && t.OdontogramaCod == odontogramaCod)
                .AsNoTracking()
                            join t2 in _context.Dentes
                                    .AsNoTracking()
                                on t1.DenteCod equals t2.DenteCod
                            select new
                            {
                                t1,
                                t2
                            }).FirstOrDefaultAsync();

        // A tooth with no row on this chart still yields an object: zero counts, empty Obs, an
        // empty face list and OdontodenteCod 0, so callers need no null check.
        if (result == null)
        {
            return new DTOSituacaoDenteFaces
            {
                OdontodenteCod = 0,
                OdontogramaCod = odontogramaCod,
                DenteCod = denteCod,
                DenteTipo = 0,
                DenteSituacao = 0,
                DenteObs = "",
                DenteTotalCoronLesac = 0,
                DenteTotalFrat = 0,
                DenteTotalCaries = 0,
                DenteTotalDiast = 0,
                DenteTotalFaltTrat = 0,
                DenteTotalAusenc = 0,
                Faces = new List<OdontoDenteFace>()
            };
        }

        // The face rows of this tooth on this chart only.
        var denteFaces = await _context.OdontoDenteFaces
            .Where(df => df.DenteCod == denteCod && df.OdontoCod == odontogramaCod)
    .AsNoTracking()
            .ToListAsync();

        // OdontodenteCod is filled from t1.DenteCod, the tooth code, so with a found row it equals
        // denteCod.
        return new DTOSituacaoDenteFaces
        {
            OdontodenteCod = result.t1.DenteCod,
            OdontogramaCod = odontogramaCod,
            DenteCod = denteCod,
            DenteTipo = result.t2.DenteTipo,
            DenteSituacao = result.t1.SituacaoDenteCod,
            DenteObs = result.t1.Obs,
            DenteTotalCoronLesac = result.t1.DenteTotalCoronLesac,
            DenteTotalFrat = result.t1.DenteTotalFrat,
            DenteTotalCaries = result.t1.DenteTotalCaries,
            DenteTotalDiast = result.t1.DenteTotalDiast,
            DenteTotalFaltTrat = result.t1.DenteTotalFaltTrat,
            DenteTotalAusenc = result.t1.DenteTotalAusenc,
            Faces = denteFaces
        };
    }
}
