/*
 * Reads one patient's prescription history from the APM table for an optional date window, joined
 * to the patient record, and shapes each row into the nested history DTO. Both public methods
 * start from the same private base query, so filtering and field mapping are defined once. The
 * full-list method returns every matching row, while the paged method first counts the filtered
 * rows and then fetches one slice. Both order by prescription number, highest first, and neither
 * sets the cancellation fields.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Prescricao;
using Smart.Application.Interfaces.Repositories;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class PrescricaoRepository : IPrescricaoRepository
    {
        /// <summary>
        /// Runs the whole filtered history in one query with no paging. Flat base-query columns are
        /// regrouped into nested patient, attendance-type, prescriber and canceller objects. Rows
        /// come back read-only, ordered by fptCod (the APM number), highest first.
        /// </summary>
        public async Task<List<DTOHistoricoPrescricao>> ObterHistoricoPrescricaoAsync(int pacReg, DateTime? dtIni, DateTime? dtFin)
            => await ObterHistoricoBaseQuery(pacReg, dtIni, dtFin)
                    .Select(p => new DTOHistoricoPrescricao
                    {
                        fptCod = p.fptCod,
                        funPre = p.funPre,
                        atdNum = p.atdNum,
                        pacRegPrescricao = p.pacRegPrescricao,
                        pmepPrescricao = p.pmepPrescricao,
                        pmepData = p.pmepData,
                        sitPrescricao = p.sitPrescricao,
                        sitPrescricaoMotAnulacao = p.sitPrescricaoMotAnulacao,
                        pmepDataFeito = p.pmepDataFeito,
                        paciente = new DTOHistoricoPrescricaoPaciente
                        {
                            pacNom = p.pacNom,
                            pacDatNasc = p.pacDatNasc
                        },
                        tipoAtendimento = new DTOHistoricoPrescricaoTipoAtendimento
                        {
                            tipAtdDes = p.tipAtdDes
                        },
                        funcionarioPrescrito = new DTOHistoricoPrescricaoFuncionario
                        {
                            nomFun = p.nomFun,
                            sigCon = p.sigCon
                        },
                        funcionarioCancelado = new DTOHistoricoPrescricaoFuncionario
                        {
                            nomFun = p.nomFunCanc,
                            sigCon = p.sigConCanc
                        },
                    })
                    .OrderByDescending(p => p.fptCod)
                    .AsNoTracking()
                    .ToListAsync();

        /// <summary>
        /// Page numbers are 1-based. For example, page 3 with pageSize 20 skips 40 rows and returns
        /// rows 41 to 60 of the descending order.
        /// </summary>
        public async Task<DTOHistoricoPrescricaoPaginado> ObterHistoricoPrescricaoPaginadoAsync(int pacReg, DateTime? dtIni, DateTime? dtFin, int page, int pageSize)
        {
            var query = ObterHistoricoBaseQuery(pacReg, dtIni, dtFin);

            // Counts the filtered rows before projection and paging, so TotalCount covers every
            // match and not just the current page. This is a separate database round trip from the
            // page fetch.
            var totalCount = await query.CountAsync();

            // Ordering must come before Skip/Take so each page is a stable slice. ToListAsync
            // starts the query here and the task is awaited below. The count has already finished,
            // so the context runs only one operation at a time.
            var paginatedQuery = query
                                    .Select(p => new DTOHistoricoPrescricao
                                    {
                                        fptCod = p.fptCod,
                                        funPre = p.funPre,
                                        atdNum = p.atdNum,
                                        pacRegPrescricao = p.pacRegPrescricao,
                                        pmepPrescricao = p.pmepPrescricao,
                                        pmepData = p.pmepData,
                                        sitPrescricao = p.sitPrescricao,
                                        sitPrescricaoMotAnulacao = p.sitPrescricaoMotAnulacao,
                                        pmepDataFeito = p.pmepDataFeito,
                                        paciente = new DTOHistoricoPrescricaoPaciente
                                        {
                                            pacNom = p.pacNom,
                                            pacDatNasc = p.pacDatNasc
                                        },
                                        tipoAtendimento = new DTOHistoricoPrescricaoTipoAtendimento
                                        {
                                            tipAtdDes = p.tipAtdDes
                                        },
                                        funcionarioPrescrito = new DTOHistoricoPrescricaoFuncionario
                                        {
                                            nomFun = p.nomFun,
                                            sigCon = p.sigCon
                                        },
                                        funcionarioCancelado = new DTOHistoricoPrescricaoFuncionario
                                        {
                                            nomFun = p.nomFunCanc,
                                            sigCon = p.sigConCanc
                                        },
                                    })
                                    .OrderByDescending(p => p.fptCod)
                                    .Skip((page - 1) * pageSize)
                                    .Take(pageSize)
                                    .AsNoTracking()
                                    .ToListAsync();
            // Page and PageSize are echoed back unchanged, so callers can compute the page count
            // from TotalCount.
            return new DTOHistoricoPrescricaoPaginado
            {
                Results = await paginatedQuery,
                Page = page,
                PageSize = pageSize,
                TotalCount = totalCount
            };
        }

        /// <summary>
        /// The patient's prescriptions (APM) in the period, as in ObterHistoricoPrescricoes: from
        /// the start day and up to the end of the final day, each bound optional. The prescriber
        /// comes from PSV; a prescription has no record of who cancelled it, so those stay empty.
        /// </summary>
        private IQueryable<HistoricoPrescricaoLinha> ObterHistoricoBaseQuery(int pacReg, DateTime? dtIni, DateTime? dtFin)
        {
            // The patient filter comes first, and the optional date filters are chained onto it
            // only when supplied.
            var apms = _context.Apms.Where(apm => apm.ApmPac == pacReg);

            // The lower bound is cut to midnight, so a start value of 14:30 still includes rows
            // from earlier that morning.
            if (dtIni.HasValue)
                apms = apms.Where(apm => apm.ApmDthr >= dtIni.Value.Date);

            // The upper bound is exclusive at the next midnight, so every time on the final day is
            // included whatever time dtFin carries.
            if (dtFin.HasValue)
                apms = apms.Where(apm => apm.ApmDthr < dtFin.Value.Date.AddDays(1));

            // This is an inner join, so an APM row whose patient is missing from Pacs is dropped
            // from the history.
            return from apm in apms
                   join pac in _context.Pacs on apm.ApmPac equals pac.PacReg
                   select new HistoricoPrescricaoLinha
                   {
                       // The numeric prescriber and patient codes are turned into strings for the
                       // DTO. The raw ApmTipo value is used as the attendance-type description.
                       fptCod = apm.ApmNum,
                       funPre = apm.ApmMed.ToString(),
                       atdNum = apm.ApmHsp,
                       pacRegPrescricao = apm.ApmPac.ToString(),
                       pmepPrescricao = apm.ApmObs,
                       pmepData = apm.ApmDthr,
                       sitPrescricao = apm.ApmStatus,
                       pmepDataFeito = apm.ApmDthrDigit,
                       pacNom = pac.PacNome,
                       pacDatNasc = pac.PacNasc,
                       tipAtdDes = apm.ApmTipo,
                       nomFun = _context.Psvs.Where(psv => psv.PsvCod == apm.ApmMed).Select(psv => psv.PsvNome).FirstOrDefault(),
                       sigCon = _context.Psvs.Where(psv => psv.PsvCod == apm.ApmMed).Select(psv => psv.PsvConselho).FirstOrDefault()
                   };
        }
    }
}
