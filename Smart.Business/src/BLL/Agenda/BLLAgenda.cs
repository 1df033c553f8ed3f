/*
 * Records or clears a patient no-show on an appointment and builds a provider's appointment list
 * grouped for display. VerificaFalta and MarcacaoFalta find one appointment row by matching
 * AgmMed, AgmLoc, AgmExt and start time from the DTO. The first reports whether a no-show is
 * already recorded; the second sets or clears it, saves, then notifies BLLVelvibexConnect.
 * BuscarAgendaPrestador loads rows through BuscaAg and passes them to ProcessarListaAgendamentos,
 * which groups them into group and individual slots. Each method opens its own context from the
 * injected factories, so no context is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Smart.Business.DTO.Agenda;
using Smart.Database.Context;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using Smart.Business.BLL;
using Smart.Business.BLL.VelvibexConnect;
using Smart.Business.DTO.Agenda.Opera;
using Smart.Database.Models;
using Smart.Business.Extensao;
using Newtonsoft.Json;
using Microsoft.Extensions.DependencyInjection;
using Smart.Business.DTO.Hosp;
using Smart.Business.DTO.ParametroPrestador;
using Smart.Database.Service;
using Smart.Business.Service;
using Smart.Database;
using Smart.Database.Interface;
using Microsoft.Extensions.Caching.Memory;


namespace Smart.Business.BLL.Agenda
{
    public partial class BLLAgenda : BLL
    {
        /// <summary>
        /// A factory rather than a context, so each call creates its own short-lived context.
        /// </summary>
        private readonly IDbContextFactory<SmartDbAgendaContext> _smartDbAgendaContext;
        private readonly IDbContextFactory<SmartDbRclContext> _smartDbRclContext;

        /// <summary>
        /// Keeps only the agenda and RCL factories; every other dependency goes to the base BLL.
        /// </summary>
        public BLLAgenda(IDbContextFactory<SmartDbAgendaContext> agendaContextFactory, IDbContextFactory<SmartDbServiceContext> dbServiceContext, IDbContextFactory<SmartDbRclContext> rclContextFactory, RTF rtf, IServiceProvider serviceProvider, DatabaseSmart databaseSmart, SmartDbContextFactory dbFactory, InfoBancoService infoBancoService, IRequestContext iRequestContext, IMemoryCache memoryCache, SmartDbIniContext smartDbIniContext, SmartDbServiceContext smartDbServiceContext, SmartDbAudContext smartDbAudContext) : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
        {
            this._smartDbAgendaContext = agendaContextFactory;
            this._smartDbRclContext = rclContextFactory;
        }

     
        /// <summary>
        /// Returns true when a reason code is recorded or the status is "F", so either field alone
        /// counts as a no-show. Throws when no row matches. It contains no await, so it finishes
        /// before the task is returned.
        /// </summary>
        public async Task<Boolean> VerificaFalta(DTOAgendaLista agenda)
        {
            using var contexto = this._smartDbAgendaContext.CreateDbContext();
            // If several rows share these four values, only the first one is checked.
            var AgendaId = contexto.Agms.Where(x => x.AgmMed == agenda.AgmMed && x.AgmLoc == agenda.AgmLoc && x.AgmExt == agenda.AgmExt && x.AgmHini == agenda.DthrIni).FirstOrDefault();
            if (AgendaId == null)
                throw new SmartErrorException("Agendamento não encontrado");

            if (!string.IsNullOrEmpty(AgendaId.AgmConfFMoc) || AgendaId.AgmStat == "F")
                return true;
            else
                return false;
        }
        /// <summary>
        /// With motRemove false it marks the no-show; with true it sets the status back to "A" and
        /// clears the four confirmation fields. It always returns true, and failures come back as
        /// exceptions.
        /// </summary>
        public Boolean MarcacaoFalta(DTOAgendaLista agenda, string motTipo, string motCod, string motObs, bool motRemove)
        {
            var contexto = this._smartDbAgendaContext.CreateDbContext();
            var rclContext = this._smartDbRclContext.CreateDbContext();

            var AgendaId = contexto.Agms.Where(x => x.AgmMed == agenda.AgmMed && x.AgmLoc == agenda.AgmLoc && x.AgmExt == agenda.AgmExt && x.AgmHini == agenda.DthrIni).FirstOrDefault();
            if (AgendaId == null)
                throw new SmartErrorException("Agendamento não encontrado");

            // The future-date check applies only when marking, so a no-show can be removed from a
            // future appointment. For example, with an appointment at 15:00 and a unit time of
            // 14:00, marking throws but removing goes through.
            if (AgendaId.AgmHini > _fusoHorario.ObterHoraUnidade() && !motRemove)
            {
                throw new SmartWarningException("Não é possível informar falta para uma data futura.");
            }

            // Only the calendar date is compared, so a record at any time that day blocks the
            // change. This check also blocks removal.
            DateTime dia = AgendaId.AgmHini.Date;
            // Blocks the change when the patient has a record dated on the appointment's day:
            // status "A" by HspDthre, or status "E" by HspDthra when it has a value.
            var hsp = rclContext.Hsps
                .Where(h => h.HspPac == AgendaId.AgmPac &&
                            ((h.HspStat == "A" && h.HspDthre.Date == dia) ||
                             (h.HspStat == "E" && h.HspDthra.HasValue && h.HspDthra.Value.Date == dia)))
                .FirstOrDefault();

            if (hsp != null)
            {
                throw new SmartWarningException("Não é possível registrar falta para este paciente, pois há um atendimento registrado para o mesmo dia.");
            }



            if (motRemove)
            {
                AgendaId.AgmStat = "A";
                AgendaId.AgmConfFMoc = null;
                AgendaId.AgmConfFObs = null;
                AgendaId.AgmConfFUsr = null;
                AgendaId.AgmConfFDthr = null;
            }
            else
            {
                AgendaId.AgmStat = "F";
                AgendaId.AgmConfFUsr = this.claim.Usuario;
                AgendaId.AgmConfFObs = motObs;
                // Uses the unit's local time, the same clock as the future-date check.
                AgendaId.AgmConfFDthr = this._fusoHorario.ObterHoraUnidade();
                AgendaId.AgmConfFMoc = motCod;
            }

            contexto.Update(AgendaId);


            // The change is saved before the notification, so if EnviaAgendaFalta throws, the
            // database already holds the new status.
            contexto.SaveChanges();
            // Sends "CFA" when removing and "RFA" when marking. It passes the caller's DTO, not
            // the updated entity.
            this._serviceProvider.GetRequiredService<BLLVelvibexConnect>().EnviaAgendaFalta(agenda, motRemove ? "CFA" : "RFA");
            return true;
        }

        /// <summary>
        /// The two patient filters are passed to BuscaAg as they are; grouping happens only
        /// afterwards.
        /// </summary>
        public async Task<List<DTORetornoAgendamentos>> BuscarAgendaPrestador(int psvcod, DateTime dataInicio, DateTime dataFim,string pacientesComparecidos, string pacientesFantantes)
        {
            // Busca a lista de agendamentos com base nos filtros fornecidos
            var listaAg = await BuscaAg(psvcod, dataInicio, dataFim, pacientesComparecidos, pacientesFantantes);

            // Processa a lista para agrupar e formatar os resultados
            List<DTORetornoAgendamentos> ProcessaAg = ProcessarListaAgendamentos(listaAg);

            return await Task.FromResult(ProcessaAg);
        }

        /// <summary>
        /// A row goes into exactly one part, depending on whether AgmDthrGrupo is null, so each row
        /// appears once in the result. Example: two rows with the same AgmDthrGrupo, SmkRot and
        /// AgmMed become one "Grupo" entry holding both.
        /// </summary>
        public List<DTORetornoAgendamentos> ProcessarListaAgendamentos(List<DTOAgendaLista> listaAg)
        {
            // Parte 1: agendamentos de grupo são agrupados pela tupla (AgmDthrGrupo, SmkRot, AgmMed)
            var agendasAg = listaAg
                .Where(x => x.AgmDthrGrupo != null)
                .GroupBy(x => new { x.AgmDthrGrupo, x.SmkRot, x.AgmMed })
                .Select(g =>
                {
                    // The entry is a teleconsultation if any member is. The group name comes from
                    // the first member, and the other members' descriptions are ignored.
                    return new DTORetornoAgendamentos
                    {
                        DthrAgenda = g.Key.AgmDthrGrupo.Value,
                        TipoAgenda = "Grupo",
                        ETeleConsulta = g.Any(a => a.AgmTeleConsulta == "S"), 
                        NomeGrupo = g.Select(x => x.AgdDescrGrupo).FirstOrDefault(), 
                        SmkRot = g.Key.SmkRot,
                        AgmMed = g.Key.AgmMed,
                        agendamentos = g.ToList()
                    };
                })
                .ToList();

            // Parte 2: agendamentos não de grupo (AgmDthrGrupo == null) são agrupados
            var agendasNaoGrupo = listaAg
                .Where(x => x.AgmDthrGrupo == null)
                .GroupBy(x => new { x.DthrIni, x.SmkRot, x.AgmMed })
                .Select(g =>
                {
                    // Rows that share start time, SmkRot and AgmMed become one "Individual" entry
                    // with an empty group name.
                    return new DTORetornoAgendamentos
                    {
                        DthrAgenda = g.Key.DthrIni, // DateTime correspondente ao início
                        TipoAgenda = "Individual",
                        ETeleConsulta = g.Any(a => a.AgmTeleConsulta == "S"), 
                        NomeGrupo = "",
                        SmkRot = g.Key.SmkRot,
                        AgmMed = g.Key.AgmMed,
                        agendamentos = g.ToList()
                    };
                })
                .ToList();

            // Une os resultados das duas partes e ordena pelo DateTime correspondente
            var resultado = agendasAg.Concat(agendasNaoGrupo)
                                    .OrderBy(x => x.DthrAgenda)
                                    .ToList();

            // OrderBy is stable, so at equal DthrAgenda the group entries stay ahead of the
            // individual ones.
            return resultado;
        }

    }
}
