/*
 * Read-only, untracked lookups of a patient's record number, either from the patient row (PAC) or
 * from the per-unit record table (NPP). It also reads the sector's record-number sector code from
 * STR.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Infrastructure.Persistence.Context;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class ProntuarioRepository(SmartDbContext context) : IProntuarioRepository
    {

        /// <summary>
        /// Returns null when no patient has that registration number.
        /// </summary>
        public async Task<int?> ObterNumeroProntuarioStrAsync(int? pacReg)
        {
            return await context.Pacs
                .AsNoTracking()
                .Where(p => p.PacReg == pacReg)
                .Select(p => p.PacPront)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Only rows not marked "I" in NppInativo count, and a null flag counts as active. Because
        /// the result is read into an int, no matching row yields 0 rather than null.
        /// </summary>
        public async Task<int?> ObterNumeroProntuarioNppAsync(int? pacReg, string sUnidade)
        {
            int numeroProntuario = await context.Npp
                .AsNoTracking()
                .Where(npp => npp.NppPacReg == pacReg &&
                        npp.NppStrCod == sUnidade &&
                        (npp.NppInativo == null || npp.NppInativo != "I"))
                .Select(npp => npp.NppPront)
                .FirstOrDefaultAsync();

            return numeroProntuario;

        }

        /// <summary>
        /// Returns null when the sector code has no row.
        /// </summary>
        public async Task<string> BuscarStrProntStrCodAsync(string strCod)
        {
            return await context.Strs
                .AsNoTracking()
                .Where(x => x.StrCod == strCod)
                .Select(x => x.StrProntStrCod)
                .FirstOrDefaultAsync();
        }

    }
}
