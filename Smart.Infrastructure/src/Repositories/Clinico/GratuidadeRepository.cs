/*
 * Supports free-service checks. It reads the free-allowance row for a service code and type, and
 * counts a patient's non-deleted service records of that code and type within a date window.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Smart.Infrastructure.Persistence.Repositories.Clinico
{
    public class GratuidadeRepository : IGratuidadeRepository
    {
        private readonly SmartDbContext _context;

        public GratuidadeRepository(SmartDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Untracked lookup; returns null when no row matches both code and type.
        /// </summary>
        public async Task<SscSmkFree?> BuscarSmkFreeAsync(string smkCod, string smkTipo)
        {
            return await _context.SscSmkFrees
                .AsNoTracking()
                .Where(x => x.SmkCod == smkCod && x.SmkTipo == smkTipo)
                .FirstOrDefaultAsync();
        }

        public async Task<int> ContarGratuidadeServico(
            string smkCod,
            string smkTipo,
            int pacReg,
            DateTime dtInicio,
            DateTime dtFimConsulta)
        {
            // The upper bound is midnight after dtFimConsulta's date, so records at any time on
            // the end day are counted. dtInicio, by contrast, is compared with its time of day
            // included.
            return await _context.Ssc
                .Where(x => x.PacReg == pacReg
                         && x.SscDtReg >= dtInicio
                         && x.SscDtReg < dtFimConsulta.Date.AddDays(1)
                         && x.SscCod == smkCod
                         && x.SscTipo == smkTipo
                         && x.SscDelLogica == "N")
                .CountAsync();
        }

    }
}
