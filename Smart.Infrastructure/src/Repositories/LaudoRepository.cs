/*
 * Runs read-only lookups for report data against the EF Core context: each method filters one
 * table by key columns and returns either the first matching row (null if none) or every match.
 * All queries except the LDF lookup use AsNoTracking, so their entities are detached from the
 * context. The descriptor query joins two tables and returns ordered pairs.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories;

public class LaudoRepository : ILaudoRepository
{
    private readonly SmartDbContext _context;

    public LaudoRepository(SmartDbContext context)
    {
        _context = context;
    }

    // 🔹 Busca RCL pela chave composta
    public async Task<Rcl> BuscarRclPorChaveAsync(DateTime? rclDthr, int? rclPac, string rclCod, string rclTpcod)
    {
        // With no OrderBy, if several rows share this key, which one is returned is not defined.
        return await _context.Rcls
            .AsNoTracking()
            .Where(r => r.RclDthr == rclDthr
                        && r.RclPac == rclPac
                        && r.RclCod == rclCod
                        && r.RclTpcod == rclTpcod)
            .FirstOrDefaultAsync();
    }

    // 🔹 Busca SMK pelo código + tipo
    public async Task<Smk> BuscarSmkPorChaveAsync(string smkCod, string smkTipo)
    {
        return await _context.Smks
            .AsNoTracking()
            .Where(s => s.SmkCod == smkCod && s.SmkTipo == smkTipo)
            .FirstOrDefaultAsync();
    }

    // 🔹 Busca LDF pelo código da SMK
    public async Task<Ldf> BuscarLdfPorSmkAsync(string smk)
    {
        // Without AsNoTracking this entity stays tracked, so edits to it are written by a later
        // SaveChanges on the same context.
        return await _context.Ldfs
            .Where(l => l.LdfSmk == smk)
            .FirstOrDefaultAsync();
    }

    // 🔹 Busca RCDs vinculados a uma RCL
    public async Task<List<Rcd>> BuscarRcdsPorRclAsync(int? rclPac, DateTime? rclDthr, string rclCod, string rclTpcod)
    {
        // Returns an empty list, not null, when the RCL has no RCDs.
        return await _context.Rcds
            .AsNoTracking()
            .Where(x => x.RcdRclPac == rclPac
                     && x.RcdRclDthr == rclDthr
                     && x.RcdRclCod == rclCod
                     && x.RcdRclTpcod == rclTpcod)
            .ToListAsync();
    }

    // 🔹 Busca ATR pela chave composta (DscCod+AtrNum)
    public async Task<Atr> BuscarAtrPorChaveAsync(int dscCod, short atrNum)
    {
        return await _context.Atrs
            .AsNoTracking()
            .Where(a => a.AtrDsc == dscCod && a.AtrNum == atrNum)
            .FirstOrDefaultAsync();
    }

    // 🔹 Busca descritores e suas descrições a partir do SMK
    public async Task<List<(Dic dic, Dsc dsc)>> BuscarDescritoresPorSmkAsync(string rclCod)
    {
        // An inner join, so a Dic whose DicDsc has no Dsc row is dropped; rows sort by DicN1,
        // DicN2, DicN3, then DicDsc, and the pairs become tuples in memory after the query runs.
        return (await _context.Dics
            .Join(
                _context.Dscs,
                dic => dic.DicDsc,
                dsc => dsc.DscCod,
                (dic, dsc) => new { dic, dsc }
            )
            .Where(x => x.dic.DicTpsmk == "S" && x.dic.DicSmk == rclCod)
            .OrderBy(x => x.dic.DicN1)
            .ThenBy(x => x.dic.DicN2)
            .ThenBy(x => x.dic.DicN3)
            .ThenBy(x => x.dic.DicDsc)
            .AsNoTracking()
            .ToListAsync())
            .Select(x => new System.ValueTuple<Dic, Dsc>(x.dic, x.dsc))
            .ToList();
    }
}
