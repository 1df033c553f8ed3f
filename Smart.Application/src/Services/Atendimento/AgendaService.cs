/*
 * Reads a provider's appointments for a time window and turns them into list items, each with an
 * elapsed time measured against the unit's clock. It checks and toggles an appointment's absence
 * mark, and buckets a provider's appointments into group and individual slots. The current time
 * always comes from FusoHorario.ObterHoraUnidade, so comparisons use the unit's time rather than
 * the server's. Only MarcacaoFalta persists anything: it changes a tracked entity, calls UpdateAgm
 * and then IUnitOfWork.CommitAsync. The two static helpers decide whether the group timestamp or
 * the start time stands for an appointment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Smart.Application.DTO.Agenda;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;
using Smart.Util;

namespace Smart.Application.Services.Atendimento
{
    public sealed class AgendaService
    {
        private readonly IUnitOfWork _unitOfWork;
        private readonly IAgendaRepository _agendaRepository;
        private readonly FusoHorario _fusoHorario;
        private readonly Tempo _tempo;
        private readonly IRequestContext _requestContext;

        public AgendaService(IUnitOfWork unitOfWork, IAgendaRepository agendaRepository, FusoHorario fusoHorario, Tempo tempo, IRequestContext requestContext)
        {
            _unitOfWork = unitOfWork;
            _agendaRepository = agendaRepository;
            _fusoHorario = fusoHorario;
            _tempo = tempo;
            _requestContext = requestContext;
        }

        /// <summary>
        /// Returns the group timestamp only when it exists, is not at midnight and the patient
        /// number is above zero; otherwise returns the start time. Example: a group at 14:30 with
        /// patient 0 yields the start time, and a group at 00:00 yields the start time whatever the
        /// patient.
        /// </summary>
        private static DateTime ObterDthrInicioListagem(DateTime agmHini, DateTime? agmDthrGrupo, int agmPac)
        {
            if (agmDthrGrupo.HasValue && agmPac > 0 && agmDthrGrupo.Value.TimeOfDay != TimeSpan.Zero)
            {
                return agmDthrGrupo.Value;
            }

            return agmHini;
        }

        /// <summary>
        /// Makes the same choice as ObterDthrInicioListagem but without the patient check, so a
        /// group timestamp at midnight counts as absent and the start time is used.
        /// </summary>
        private static DateTime ObterDthrReferenciaAgendamento(DateTime agmHini, DateTime? agmDthrGrupo)
        {
            if (agmDthrGrupo.HasValue && agmDthrGrupo.Value.TimeOfDay != TimeSpan.Zero)
            {
                return agmDthrGrupo.Value;
            }

            return agmHini;
        }

        /// <summary>
        /// Builds one list item per repository row, in repository order; a null result is treated
        /// as empty, so the caller gets an empty list instead of an exception.
        /// </summary>
        public async Task<List<DTOAgendaLista>> BuscarAgenda(int psvcod, DateTime dthrIni, DateTime dthrFim)
        {           
           var listAgenda = new List<DTOAgendaLista>();

            var resultado = await _agendaRepository.BuscarDadosAgendamento(psvcod, dthrIni, dthrFim);

            var query = (resultado ?? new List<DTOAgendaDados>()).AsQueryable();

            // Read once before the loop so every item's elapsed time is measured against the same
            // instant.
            var agora = await _fusoHorario.ObterHoraUnidade();

            foreach (var item in query)
            {
                // DthrIni may hold the group timestamp, while tempo is still measured from
                // AgmHini; AgmFalta is "S" whenever an absence reason code is present, regardless
                // of AgmStat.
                var agenda = new DTOAgendaLista
                {
                    DthrIni = ObterDthrInicioListagem(item.AgmHini, item.AgmDthrGrupo, item.AgmPac),
                    SmkRot = item.SmkRot,
                    PacReg = item.AgmPac,
                    PacNome = item.PacNome,
                    PacNomeSocial = item.PacNomeSocial,
                    CnvNome = item.CnvNome,
                    PacPront = item.PacPront,
                    AgmAtend = item.AgmAtend,
                    AgmStrCod = item.AgmStrCod,
                    StrNome = item.StrNome,
                    AgmObs = item.AgmObs,
                    AgmConfirmMoc = item.AgmConfFMoc,
                    tempo = _tempo.CalculateTimeDifference(item.AgmHini, agora),
                    AgmMed = item.AgmMed,
                    AgmLoc = item.AgmLoc,
                    AgmExt = item.AgmExt,
                    AgmHini = item.AgmHini,
                    AgmFalta = item.AgmConfFMoc != null ? "S" : "N",
                };
                listAgenda.Add(agenda);
            }

            return listAgenda;
        }


        /// <summary>
        /// Looks up the appointment by professional, location, extension and the list item's
        /// DthrIni, and throws SmartErrorException if none matches. Either a non-empty reason code
        /// or status "F" is enough to count as absent.
        /// </summary>
        public async Task<bool> VerificaFalta(DTOAgendaLista agenda)
        {
            Agm? agendamento = await _agendaRepository.GetAgendamento(agenda.AgmMed, agenda.AgmLoc, agenda.AgmExt, agenda.DthrIni);

            if (agendamento == null)
            {
                throw new SmartErrorException("Agendamento não encontrado");
            }

            return !string.IsNullOrEmpty(agendamento.AgmConfFMoc) || agendamento.AgmStat == "F";
        }

        /// <summary>
        /// Checks run in order (lookup, future date, attendance on the same day) and the entity is
        /// changed only after all pass, so a rejected request leaves the appointment untouched.
        /// </summary>
        public async Task<bool> MarcacaoFalta(DTOAgendaLista agenda, string motTipo, string motCod, string motObs, bool motRemove)
        {
            var agm = await _agendaRepository.GetAgendamentoComTracking(agenda.AgmMed, agenda.AgmLoc, agenda.AgmExt, agenda.DthrIni);

            if (agm == null)
                throw new SmartErrorException("Agendamento não encontrado");

            var agoraUnidade = await _fusoHorario.ObterHoraUnidade();

            // The future check applies only when marking, so clearing a future appointment is
            // allowed. Example: reference time 15:00, unit time 14:00 and motRemove false raises
            // the warning.
            if (ObterDthrReferenciaAgendamento(agm.AgmHini, agm.AgmDthrGrupo) > agoraUnidade && !motRemove)
            {
                throw new SmartWarningException("Não é possível informar falta para uma data futura.");
            }

            //Consultar Tam do paciente para verificar se já existe um atendimento registrado para o mesmo paciente e data
            //Se existir, não é possível informar falta
            var tam = await _agendaRepository.GetTam(agm.AgmPac, agm.AgmHini.Date);
            // Any attendance record for the patient on the appointment's date blocks both marking
            // and clearing. The check uses the appointment's date, not today.
            if (tam != null)
            {
                throw new SmartWarningException("Não é possível registrar falta para este paciente, pois há um atendimento registrado para o mesmo dia.");
            }

            if (motRemove)
            {
                // Clearing sets status "A" and nulls all four absence confirmation fields, so
                // VerificaFalta then reports false.
                agm.AgmStat = "A";
                agm.AgmConfFMoc = null;
                agm.AgmConfFObs = null;
                agm.AgmConfFUsr = null;
                agm.AgmConfFDthr = null;
            }
            else
            {
                agm.AgmStat = "F";
                // The user comes from the request's claims, and the timestamp is the same unit
                // time used for the future check.
                agm.AgmConfFUsr = _requestContext.ClaimSmart.Usuario;
                agm.AgmConfFObs = motObs;
                agm.AgmConfFDthr = agoraUnidade;
                agm.AgmConfFMoc = motCod;
            }

            // Success always returns true; every failure path surfaces as an exception, never as
            // false.
            _agendaRepository.UpdateAgm(agm);
            await _unitOfWork.CommitAsync();
            return true;
        }

        /// <summary>
        /// Groups slots by group timestamp, route and professional when a group timestamp exists,
        /// otherwise by start time, route and professional. Example: two patients sharing a group
        /// timestamp, SmkRot and AgmMed form one "Grupo" entry holding both; with different AgmMed
        /// they form two entries. The final sort is stable, so at equal times group entries stay
        /// ahead of individual ones.
        /// </summary>
        public async Task<List<DTORetornoAgendamentos>> BuscarAgendaPrestador(
    int psvcod,
    DateTime dataInicio,
    DateTime dataFim,
    string pacientesComparecidos,
    string pacientesFantantes
)
        {

            var agora = await _fusoHorario.ObterHoraUnidade();

            // 1) Buscar agendamentos SEM grupo
            var querySemGrupo = await _agendaRepository
                .BuscarAgendamentosPrestadorAsync(psvcod, dataInicio, dataFim, pacientesComparecidos, pacientesFantantes);

            foreach (var f in querySemGrupo)
            {
                // Elapsed time here is measured from DthrIni, whereas BuscarAgenda measures from
                // AgmHini.
                f.tempo = _tempo.CalculateTimeDifference(f.DthrIni, agora);
            }

            // 2) Buscar agendamentos COM grupo
            var queryComGrupo = await _agendaRepository.BuscarAgendamentosGrupoPrestadorAsync(psvcod, dataInicio, dataFim, pacientesComparecidos, pacientesFantantes);

            foreach (var f in queryComGrupo)
            {
                f.tempo = _tempo.CalculateTimeDifference(f.DthrIni, agora);
            }

            // 3) Juntar todos
            var allAgendamentos = new List<DTOAgendaLista>();
            // Results are later split by whether AgmDthrGrupo has a value, not by which query
            // returned them. ETeleConsulta is true if any member is "S", and NomeGrupo takes the
            // first member's description, which may be null.
            allAgendamentos.AddRange(querySemGrupo);
            allAgendamentos.AddRange(queryComGrupo);

            // 4) Agrupar por GRUPO
            var agendamentosGrupo = allAgendamentos
                .Where(x => x.AgmDthrGrupo.HasValue)
                .GroupBy(x => new { x.AgmDthrGrupo, x.SmkRot, x.AgmMed }) // Agrupar também por especialista
                .Select(g => new DTORetornoAgendamentos
                {
                    DthrAgenda = g.Key.AgmDthrGrupo.Value,
                    TipoAgenda = "Grupo",
                    ETeleConsulta = g.Any(a => a.AgmTeleConsulta == "S"),
                    NomeGrupo = g.Select(x => x.AgdDescrGrupo).FirstOrDefault(),
                    SmkRot = g.Key.SmkRot,
                    AgmMed = g.Key.AgmMed,
                    agendamentos = g.ToList()
                })
                .ToList();

            // 5) Agrupar individuais
            var agendamentosIndividuais = allAgendamentos
                .Where(x => !x.AgmDthrGrupo.HasValue)
                .GroupBy(x => new { x.DthrIni, x.SmkRot, x.AgmMed }) // Agrupar também por especialista
                .Select(g => new DTORetornoAgendamentos
                {
                    DthrAgenda = g.Key.DthrIni,
                    TipoAgenda = "Individual",
                    ETeleConsulta = g.Any(a => a.AgmTeleConsulta == "S"),
                    NomeGrupo = "", // Indivíduo não tem nome de grupo
                    SmkRot = g.Key.SmkRot,
                    AgmMed = g.Key.AgmMed,
                    agendamentos = g.ToList()
                })
                .ToList();



            // 6) Concatenar e retornar
            var resultadoFinal = agendamentosGrupo
                .Concat(agendamentosIndividuais)
                .OrderBy(x => x.DthrAgenda)
                .ToList();

            return resultadoFinal;
        }
    }
}
