/*
 * Reads Apm rows through the shared _context with EF Core. Both queries inner-join Apms to Psvs on
 * ApmMed = PsvCod, so an Apm without a matching Psv is never returned. The first method loads one
 * Apm by number, patient and hospital, together with the Psv name and title. It then uses
 * subqueries on Cdgs, matched by series and number, to add the signer's user name and the
 * registration time. The second method lists a patient's Apm rows in one hospital, filtered by
 * ApmIP and intervention type.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Smart.Application.Interfaces.Repositories;
using Microsoft.Extensions.Caching.Memory;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class PrescricaoRepository : IPrescricaoRepository
    {
        public async Task<(Apm apm, string? nomePsv, string? trat, string? assinante, DateTime? dtHrCdg)> GetByApmNumAndApmPacAndApmHspAsync(short? apmNum, int? apmPac,  short? apmHsp)
        {
            // A null apmHsp becomes 0, so it matches rows whose ApmHsp is 0.
            var hsp = apmHsp.GetValueOrDefault();

            // Assinante and CdgDthr are separate subqueries with no ordering, so if several Cdgs
            // share a series and number, which one supplies each value is not fixed. Assinante is
            // also null when no Usr login matches.
            var result = await _context.Apms
                .Join(_context.Psvs,
                    apm => apm.ApmMed,
                    psv => psv.PsvCod,
                    (apm, psv) => new { apm, psv })
                .Where(r => r.apm.ApmNum == apmNum
                         && r.apm.ApmPac == apmPac
                         && r.apm.ApmHsp == hsp)
                .Select(r => new
                {
                    Apm = r.apm,
                    PsvNome = r.psv.PsvNome,
                    PsvTrat = r.psv.PsvTrat,
                    Assinante = _context.Cdgs
                    .Where(cdg => cdg.CdgSerie == (int?)r.apm.ApmCdgSerie
                            && cdg.CdgNum == (int?)r.apm.ApmCdgNum)
                    .Join(_context.Usrs,
                         cdg => cdg.CdgUsrLogin,
                         usr => usr.UsrLogin,
                        (cdg, usr) => usr.UsrNome)
                    .FirstOrDefault(),
                    CdgDthr = _context.Cdgs
                    .Where(cdg => cdg.CdgSerie == (int?)r.apm.ApmCdgSerie
                                && cdg.CdgNum == (int?)r.apm.ApmCdgNum)
                    .Select(cdg => cdg.CdgDthrReg)
                    .FirstOrDefault()
                })
                .AsNoTracking()
    .FirstOrDefaultAsync();

            // When no row matches, every element of the tuple is null, so callers must check apm
            // before using it.
            if (result == null)
                return (null, null, null, null,null);

            return (result.Apm, result.PsvNome, result.PsvTrat, result.Assinante, result.CdgDthr);
        }

        /// <summary>
        /// Unlike the first method, this query has no AsNoTracking, so the returned entities are
        /// tracked by the context. The Psv join only filters rows, since no Psv column is selected.
        /// </summary>
        public async Task<List<Apm>> GetRxApmByPacRegEHspNumAsync(int pacReg, int hspNum) 
        {
            return await _context.Apms
                .Join(_context.Psvs,
                      apm => apm.ApmMed,
                      psv => psv.PsvCod,
                      (apm, psv) => new { apm, psv })
                .Where(r => r.apm.ApmPac == pacReg 
                            && r.apm.ApmHsp == hspNum
                            && r.apm.ApmIP != null
                            && (r.apm.ApmTipoIntervencao == "10" || r.apm.ApmTipoIntervencao == "60" || r.apm.ApmTipoIntervencao == "50"))
                .Select(r => r.apm)
                .ToListAsync();
        }
    }
}
