/*
 * Reads and updates a patient's hospital admission records (Hsps) through a patient database
 * context. Each call creates a fresh context from the injected factory and disposes it in a
 * finally block, so no context is shared between methods. Both read methods join each admission to
 * Psvs on HspMde = PsvCod and flatten the pair into DTOHsp rows with readable status and type
 * labels. SalvarInternacao loads one admission by number and patient, copies the discharge fields
 * from the DTO and saves. When the admission is marked "E" and the ATENDE/TAM_F_FLE setting is
 * "S", it also closes a matching Fles row in a second save.
 */
using System.Runtime.ExceptionServices;
using Microsoft.EntityFrameworkCore;
using Smart.Business.DTO.Internacao;
using Smart.Business.Extensao;
using Smart.Database.Context;
using Smart.Business.UTIL;
using Smart.Database;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Database.Service;
using Microsoft.Extensions.Caching.Memory;
using Smart.Business.Service;

namespace Smart.Business.BLL.Internacao
{
    /// <summary>
    /// Passes every dependency except the patient context factory on to the base BLL. claim, _ini
    /// and Mapper are used below but not declared here, so they come from that base class.
    /// </summary>
    public class BLLInternacao : BLL
    {
        /// <summary>
        /// Holds only the factory; each method creates and owns its own short-lived context from
        /// it.
        /// </summary>
        private readonly IDbContextFactory<SmartDbPacienteContext> _smartDbPacienteContext;
        
        public BLLInternacao(IDbContextFactory<SmartDbPacienteContext> smartDbPacienteContext, RTF rtf, IServiceProvider serviceProvider, DatabaseSmart databaseSmart, SmartDbContextFactory dbFactory, InfoBancoService infoBancoService, IRequestContext iRequestContext, IMemoryCache memoryCache, SmartDbIniContext smartDbIniContext, SmartDbServiceContext smartDbServiceContext, SmartDbAudContext smartDbAudContext) : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {
            _smartDbPacienteContext = smartDbPacienteContext;
        }

        /// <summary>
        /// ativa defaults to true, but an explicit null becomes false through GetValueOrDefault.
        /// That disables the active filter, the same as passing false.
        /// </summary>
        public async Task<List<DTOHsp>> BuscarInternacao(int pacReg, int? hspNum, bool? ativa = true)
        {
            var condAtiva = ativa.GetValueOrDefault();
            var contexto = _smartDbPacienteContext.CreateDbContext();
            try
            {
                // The inner join drops any admission whose HspMde has no matching PsvCod, so such
                // admissions never appear in the result. An hspNum of null or 0 matches every
                // admission of pacReg; for example, hspNum 5 keeps only admission 5.
                var resultado = await contexto.Hsps
                    .Join(contexto.Psvs,
                          hsp => hsp.HspMde,
                          psv => psv.PsvCod,
                          (hsp, psv) => new { hsp, psv })
                    .Where(c => c.hsp.HspPac == pacReg 
                    && (!condAtiva || c.hsp.HspStat == "A")
                    && (c.hsp.HspNum == hspNum || hspNum == null || hspNum == 0))
                    .Select(c => new { c.hsp, c.psv })
                    .AsNoTracking()
                    .ToListAsync();

                var lst = new List<DTOHsp>();
                foreach (var c in resultado)
                {
                    // Status codes other than A, E, X and C, and type codes other than E and U,
                    // get an empty label instead of failing.
                    var x = new DTOHsp
                    {
                        HspPac = c.hsp.HspPac,
                        HspNum = c.hsp.HspNum,
                        HspStat = c.hsp.HspStat,
                        NomeStatus = c.hsp.HspStat == "A" ? "Ativa" : c.hsp.HspStat == "E" ? "Encerrado" : c.hsp.HspStat == "X" ? "Admissão" : c.hsp.HspStat == "C" ? "Cancelado" : "",
                        HspDthre = c.hsp.HspDthre,
                        HspTipo = c.hsp.HspTipo,
                        NomeTipo = c.hsp.HspTipo == "E" ? "Eletivo" : c.hsp.HspTipo == "U" ? "Urgência" : "",
                        HspTratInt = c.hsp.HspTratInt,
                        HspMde = c.hsp.HspMde,
                        PsvNome = c.psv.PsvNome,
                        HspTpa = c.hsp.HspTpa,
                        HspMda = c.hsp.HspMda,
                        HspDthra = c.hsp.HspDthra,
                        HspCondAlta = c.hsp.HspCondAlta,
                        HspEvasaoIndAtend = c.hsp.HspEvasaoIndAtend,
                        HspMotObito = c.hsp.HspMotObito
                    };
                    lst.Add(x);
                }

                return lst;
            }
            finally
            {
                // Runs even when the query throws, so the context created above is always
                // released.
                await contexto.DisposeAsync();
            }
        }

        /// <summary>
        /// Only the discharge-related fields and the status are copied. HspPac and HspNum only
        /// locate the row and are never changed.
        /// </summary>
        public async Task<DTOHsp> SalvarInternacao(DTOHsp internacao)
        {
            var _contexto = _smartDbPacienteContext.CreateDbContext();
            try
            {
                // This query is tracked (there is no AsNoTracking), so the assignments below are
                // picked up by SaveChangesAsync.
                var hsp = await _contexto.Hsps
                        .Where(h => h.HspNum == internacao.HspNum && h.HspPac == internacao.HspPac)
                        .FirstOrDefaultAsync();

                if (hsp == null)
                {
                    throw new SmartWarningException("Internação não encontrada.");
                }

                hsp.HspTpa = internacao.HspTpa;
                if (hsp.HspMda == null) // Se estiver preenchido mantenho (novo) se não preencho com o enviado (ancestral).
                {
                    hsp.HspMda = internacao.HspMda;
                }

                hsp.HspDthra = internacao.HspDthra;
                hsp.HspCondAlta = internacao.HspCondAlta;
                hsp.HspEvasaoIndAtend = internacao.HspEvasaoIndAtend;
                hsp.HspMotObito = internacao.HspMotObito;
                hsp.HspStat = internacao.HspStat;

                // The discharging user is recorded only once. Later saves keep the first user even
                // when another user edits the admission.
                if (string.IsNullOrEmpty(hsp.HspUsrAlta))
                {
                    hsp.HspUsrAlta = claim.Usuario;
                }

                // This first save commits the admission before the queue step. A failure in the
                // queue update therefore leaves the admission changes already stored.
                await _contexto.SaveChangesAsync();

                // The queue step runs only for status "E" and only when the ini lookup for
                // ATENDE/TAM_F_FLE returns "S".
                if (internacao.HspStat == "E" && _ini.GetIni("ATENDE", "TAM_F_FLE", "S") == "S")
                {
                    var dtHoje = DateTime.Today;
                    // The window starts at midnight of the previous day. For example, saving on
                    // the 10th at any hour accepts arrivals from the 9th at 00:00 up to the
                    // discharge time HspDthra.
                    var dtOntem = dtHoje.AddDays(-1);
                    var f = await _contexto.Fles.Where(f => f.FlePacReg == hsp.HspPac &&
                     (f.FleStatus == "A" || f.FleStatus == "E" || f.FleStatus == "P")
                     && f.FleDthrChegada >= dtOntem
                     && f.FleDthrChegada <= hsp.HspDthra).FirstOrDefaultAsync();

                    // Only the first matching row is closed, even if several arrivals fall in the
                    // window; when none match, nothing else is saved.
                    if (f != null)
                    {
                        f.FleStatus = "X";
                        f.FleOrdem = 1;
                        f.FleDthrFinal = hsp.HspDthra;
                        f.FleUsrFinal = claim.Usuario;
                        await _contexto.SaveChangesAsync();
                    }
                }

                // Maps the tracked entity after both saves, so the result carries the stored
                // values, including a kept HspMda and HspUsrAlta.
                var res = Mapper.Map<Hsp, DTOHsp>(hsp);

                return res;
            }
            finally
            {
                if (_contexto != null)
                {
                    await _contexto.DisposeAsync();
                }
            }
        }

        /// <summary>
        /// Returns the admissions of the patient with the same join, only the one numbered hspNum
        /// when it is given (0 or null for all), and the active label here reads "Ativo".
        /// </summary>
        public async Task<List<DTOHsp>> ObterInteracoesPaciente(int pacReg, int? hspNum)
        {

            // Like the methods above, this creates its own context and releases it in the finally
            // block whether or not the query succeeds.
            var contexto = _smartDbPacienteContext.CreateDbContext();
            try
            {
                // Unlike BuscarInternacao, this query has no status filter, so cancelled and
                // closed admissions are included.
                var resultado = await contexto.Hsps.Join(contexto.Psvs,
                                                        hsp => hsp.HspMde,
                                                        psv => psv.PsvCod,
                                                        (hsp, psv) => new { hsp, psv })
                                                    .Where(c => c.hsp.HspPac == pacReg && (c.hsp.HspNum == hspNum || hspNum == null || hspNum == 0))
                                                    .Select(c => new { c.hsp, c.psv })
                                                    .AsNoTracking()
                                                    .ToListAsync();

                var lst = new List<DTOHsp>();
                foreach (var c in resultado)
                {
                    var x = new DTOHsp
                    {
                        HspPac = c.hsp.HspPac,
                        HspNum = c.hsp.HspNum,
                        HspStat = c.hsp.HspStat,
                        NomeStatus = c.hsp.HspStat == "A" ? "Ativo" : c.hsp.HspStat == "E" ? "Encerrado" : c.hsp.HspStat == "X" ? "Admissão" : c.hsp.HspStat == "C" ? "Cancelado" : "",
                        HspDthre = c.hsp.HspDthre,
                        HspTipo = c.hsp.HspTipo,
                        NomeTipo = c.hsp.HspTipo == "E" ? "Eletivo" : c.hsp.HspTipo == "U" ? "Urgência" : "",
                        HspTratInt = c.hsp.HspTratInt,
                        HspMde = c.hsp.HspMde,
                        PsvNome = c.psv.PsvNome,
                        HspTpa = c.hsp.HspTpa,
                        HspMda = c.hsp.HspMda,
                        HspDthra = c.hsp.HspDthra,
                        HspCondAlta = c.hsp.HspCondAlta,
                        HspEvasaoIndAtend = c.hsp.HspEvasaoIndAtend,
                        HspMotObito = c.hsp.HspMotObito
                    };
                    lst.Add(x);
                }

                return lst;
            }
            finally
            {
                await contexto.DisposeAsync();
            }
        }
    }
}
