/*
 * Returns the Mmu rows for one psv code by running two separate untracked queries and appending
 * their results, so changes to the returned entities are not tracked by the context.
 */
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Prescricao;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class PrescricaoRepository : IPrescricaoRepository
    {
        public async Task<List<Mmu>> ObterMmusPorPsv(int psvCod)
        {
            // Inner join on MmuCod = BulMed, so an Mmu appears once per matching Bul row with
            // status "I".
            var medicamentosBase = await _context.Mmus
                .Join(_context.Buls,
                    mmu => mmu.MmuCod,
                    bul => bul.BulMed,
                    (mmu, bul) => new { mmu, bul })
                .Where(x => x.mmu.MmuPsvCod == psvCod
                         && x.mmu.MmuTip == "M"
                         && x.bul.BulStatus == "I")
                .Select(x => x.mmu)
                .AsNoTracking()
                .ToListAsync();

            // Both type and code must match an Adp row; MmuTip is not filtered here.
            var soluEParenterais = await _context.Mmus
                .Join(_context.Adps,
                    mmu => new { Tipo = mmu.MmuTip, Cod = mmu.MmuCod },
                    adp => new { Tipo = adp.AdpTipo, Cod = adp.AdpCod },
                    (mmu, adp) => new { mmu, adp })
                .Where(x => x.mmu.MmuPsvCod == psvCod
                         && x.adp.AdpStatus != null
                         && x.adp.AdpStatus != "A")
                .Select(x => x.mmu)
                .AsNoTracking()
                .ToListAsync();

            // Concat keeps base rows first and does not remove duplicates, so one Mmu can appear
            // twice.
            return medicamentosBase.Concat(soluEParenterais).ToList();
        }
    }
}
