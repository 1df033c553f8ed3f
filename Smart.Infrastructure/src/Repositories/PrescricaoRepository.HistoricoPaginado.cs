/*
 * Builds one page of a patient's prescription history by composing an Entity Framework query over
 * the prescription set, filtered by patient, logical-delete flag and an optional date range. Each
 * row is projected into a history DTO whose prescriber name, signer name, signing time and item
 * count come from correlated subqueries, so the database resolves them in the same statement. Rows
 * with no countable items are dropped before both the total count and the page fetch, which keeps
 * the two consistent.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Smart.Application.DTO.Prescricao;
using System.Reflection.PortableExecutable;
using Dapper;
namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class PrescricaoRepository : IPrescricaoRepository
    {

        public async Task<DTOHistoricoPrescricaoPaginado> ListarHistoricoPrescricoesPaginado(int pacReg,
    DateTime? dtIni, DateTime? dtFin, int page, int pageSize)
        {
            // Out-of-range paging inputs are normalised rather than rejected: page -3 becomes 1,
            // pageSize 0 becomes 10 and pageSize 80 is capped at 50.
            page = page <= 0 ? 1 : page;
            pageSize = pageSize <= 0 ? 10 : Math.Min(pageSize, 50);

            // Only prescriptions of the given patient whose logical-delete flag is not "S" enter
            // the history.
            var apms = _context.Apms
                              .Where(apm => apm.ApmPac == pacReg && apm.ApmDelLogica != "S");

            // The start bound is truncated to midnight, so a dtIni carrying any time of day still
            // includes that whole day.
            if (dtIni.HasValue)
                apms = apms.Where(apm => apm.ApmDthr >= dtIni.Value.Date);

            // The end bound is exclusive at the midnight after dtFin's date, so a dtFin carrying a
            // time of day still includes the rest of that day.
            if (dtFin.HasValue)
                apms = apms.Where(apm => apm.ApmDthr < dtFin.Value.Date.AddDays(1));

            // The nested queries stay inside the IQueryable projection, so they run as subqueries
            // of one SQL statement; Prestador and Assinante become null when no matching record
            // exists.
            var query = apms.Select(apm => new DTOHistoricoPrescricao
            {
                ApmNum = apm.ApmNum,
                ApmPac = apm.ApmPac,
                ApmDthr = apm.ApmDthr,
                ApmHsp = apm.ApmHsp,
                ApmTipo = apm.ApmTipo,
                ApmCodIntegraNexodata = apm.ApmCodIntegraNexodata,
                Prestador = _context.Psvs
                                  .Where(psv => psv.PsvCod == apm.ApmMed)
                                  .Select(psv => (psv.PsvTrat + " " + psv.PsvNome).Trim())
                                  .FirstOrDefault(),
                CdgSerie = apm.ApmCdgSerie,
                CdgNum = apm.ApmCdgNum,
                IndAss = apm.ApmIndAss,
                Assinante = _context.Cdgs
                                  .Where(cdg => cdg.CdgSerie == apm.ApmCdgSerie &&
                                               cdg.CdgNum == apm.ApmCdgNum)
                                  .Join(_context.Usrs, cdg => cdg.CdgUsrLogin, usr => usr.UsrLogin,
                                            (cdg, usr) => usr.UsrNome)
                                  .FirstOrDefault(),
                CdgDthr = _context.Cdgs
                                  .Where(cdg => cdg.CdgSerie == apm.ApmCdgSerie &&
                                               cdg.CdgNum == apm.ApmCdgNum)
                                  .Select(cdg => cdg.CdgDthrReg)
                                  .FirstOrDefault(),
                QuantidadeItens = _context.Pscs
                                         .Where(psc => psc.PscApm == apm.ApmNum &&
                                                     psc.PscPac == apm.ApmPac &&
                                                     psc.PscHsp == apm.ApmHsp &&
                                                     psc.PscTip != "I" &&
                                                     (psc.PscStat == "A" ||
                                                      // Itens transcritos só contam em prescrições integradas
                                                      (apm.ApmCodIntegraNexodata != null &&
                                                       psc.PscStat == "T")))
                                         .Count()
            });

            // Filtering on the projected count removes prescriptions whose items are all of type
            // "I" or in statuses that are not counted, and this filter applies to the total as
            // well as to the page.
            query = query.Where(apm => apm.QuantidadeItens > 0);

            // Captura o total ANTES do Skip/Take
            int total = await query.CountAsync();

            // Query de paginação
            var items = await query
                .OrderByDescending(apm => apm.ApmDthr)
                .Skip((page - 1) * pageSize)
                .Take(pageSize)
                .AsNoTracking()
                .ToListAsync();

            // TotalPages rounds up, so 23 rows at pageSize 10 give 3 pages, and zero rows give 0
            // pages.
            return new DTOHistoricoPrescricaoPaginado
            {
                Items = items,
                Total = total, 
                Page = page,
                PageSize = pageSize,
                TotalPages = (int)Math.Ceiling(total / (double)pageSize)
            };
        }

    }
}
