/*
 * Runs three separate read-only EF Core queries against the shared _context. Each one filters by
 * the keys passed in and returns a list through ToListAsync. Nothing is written, so the methods
 * can be called in any order.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class PedidoExameRepository : IPedidoExameRepository
    {
        public async Task<List<(short? hsp, string ts, short? serie, int? num)>> GetExsGuidesAsync(int pexPac, System.DateTime pexDthr)
        {
            // Joins Pexs to Exss on the composite key (Pac, Dthr) and keeps only Exss rows with a
            // non-null ExsTapCod. Distinct runs before the tuple projection, so Exss rows that
            // share the same four values collapse into one entry. For example, two Exss rows with
            // the same ExsTapCod under one Pexs yield a single tuple.
            return await _context.Pexs
                .Join(_context.Exss,
                    pex => new { Pac = pex.PexPac, Dthr = pex.PexDthr },
                    exs => new { Pac = exs.ExsPexPac, Dthr = exs.ExsPexDthr },
                    (pex, exs) => new { pex, exs })
                .Where(x => x.exs.ExsPexPac == pexPac && x.exs.ExsPexDthr == pexDthr && x.exs.ExsTapCod != null)
                .Select(x => new
                {
                    x.pex.PexHsp,
                    x.exs.ExsTapCod,
                    x.pex.PexOsmSerie,
                    x.pex.PexOsmNum
                })
                .Distinct()
                .Select(x => ValueTuple.Create(x.PexHsp, x.ExsTapCod, x.PexOsmSerie, x.PexOsmNum))
                .ToListAsync();
        }

        public async Task<List<int>> GetExsSolicitadosAsync(int pexPac, System.DateTime pexDthr, string strSolic)
        {
            // ExmEPsvFila > 0 also rules out null, which lets the projection use !.Value without
            // hitting an empty value. Distinct then returns each value once.
            return await _context.ExmStrs
                .Join(_context.Exss,
                    es => es.ExmEExmCod,
                    exs => exs.ExsExmCod,
                    (es, exs) => new { es, exs })
                .Where(x => x.exs.ExsPexPac == pexPac && x.exs.ExsPexDthr == pexDthr
                    && x.es.ExmEStrSolic == strSolic
                    && x.es.ExmEIndGeraOs == "N"
                    && x.es.ExmEPsvFila > 0)
                .Select(x => x.es.ExmEPsvFila!.Value)
                .Distinct()
                .ToListAsync();
        }

        public async Task<List<Gih>> GetGihsByOsmAsync(short osmSerie, int osmNum)
        {
            // The Gih keys are nullable, so they are coalesced to 0 to match the non-nullable Smm
            // key. The method returns only Gih rows whose joined Smm has SmmSfat "C".
            return await _context.Gihs
                .Join(_context.Smms,
                    gih => new { serie = gih.GihOsmSerie ?? (short)0, num = gih.GihOsmNum ?? 0, smmNum = gih.GihSmmNum ?? 0 },
                    smm => new { serie = smm.SmmOsmSerie, num = smm.SmmOsm, smmNum = smm.SmmNum },
                    (gih, smm) => new { gih, smm })
                .Where(x => x.gih.GihOsmSerie == osmSerie
                    && x.gih.GihOsmNum == osmNum
                    && x.gih.GihSmmNum == x.smm.SmmNum
                    && x.smm.SmmSfat == "C")
                .Select(x => x.gih)
                .ToListAsync();
        }
    }
}
