using Smart.Application.DTO.Agenda;
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories
{
    public interface IAgendaRepository
    {
        /// <summary>
        /// The period is given as two DateTimes; whether the bounds are inclusive is decided by the
        /// implementation.
        /// </summary>
        Task<List<DTOAgendaDados>> BuscarDadosAgendamento(int psvcod, DateTime dthrIni, DateTime dthrFim);

        Task<Agm> GetAgendamento(int AgmMed, string AgmLoc, string AgmExt, DateTime DthrIni);
        /// <summary>
        /// Takes the same four-part key as GetAgendamento: provider, location, AgmExt and start
        /// time.
        /// </summary>
        Task<Agm> GetAgendamentoComTracking(int AgmMed, string AgmLoc, string AgmExt, DateTime DthrIni);
        /// <summary>
        /// The caller supplies today's date instead of the repository reading the clock.
        /// </summary>
        Task<Hsp> GetTam(int AgmPac, DateTime hoje);
        void UpdateAgm(Agm agm);

        // Buscar agendamentos por período e prestador
        Task<List<DTOAgendaLista>> BuscarAgendamentosPrestadorAsync(int psvcod, DateTime dataInicio, DateTime dataFim, string pacientesComparecidos, string pacientesFantantes);

        // Buscar agendamentos agrupados por grupo e prestador
        Task<List<DTOAgendaLista>> BuscarAgendamentosGrupoPrestadorAsync(int psvcod, DateTime dataInicio, DateTime dataFim, string pacientesComparecidos, string pacientesFantantes);

        /// <summary>
        /// Busca todos os agendamentos (WA-slots) em um intervalo de tempo.
        /// </summary>
        Task<List<DtoAgendamentoSlot>> BuscarAgendamentosSlots(DateTime start, DateTime end);

        /// <summary>
        /// Busca a agenda de horários de um médico em um determinado período com base no dia da semana.
        /// </summary>
        Task<List<Horario>> BuscarAgenda(DtoAgenda dto);

        Task<List<Cal>> BuscarFeriados(DateTime inicio, DateTime fim);
        Task<List<Blq>> BuscarBloqueios(DateTime inicio, DateTime fim);
        Task<Smk> BuscarSmkPorCodETipoAsync(string smkCod, string smkTipo);
        Task<Ctf> BuscarClasseAsync(string ctfCod);
        Task<Loc> BuscarLocalAsync(string locCod);
        Task<Pac> BuscarPacienteAsync(int pacReg);
        Task<Cnv> GetCnv(string pacCnv);

        /// <summary>
        /// Busca glosas com convênio ordenado por prioridade.
        /// </summary>
        Task<List<Gco>> BuscarGlosaConvenio(string convenio, int paciente);

        /// <summary>
        /// Busca a data/hora do último agendamento para o procedimento especificado dentro do período determinado.
        /// </summary>
        Task<DtoAgendamentoSlot> BuscarUltimoAgendamentoProcedimento(DtoAgenda dto);
        Task<List<Esm>> BuscarEspecialidadeMedica(int medico);
        Task<List<Horario>> BuscarGradeHorariosAsync(int prestador, string classe);
        /// <summary>
        /// Insert and update are separate calls, so the caller must know whether the row already
        /// exists.
        /// </summary>
        Task InserirHorarioAsync(Horario horario);
        Task AtualizarHorarioAsync(Horario horario);
        Task<Psv> BuscarPrestadorAsync(int codigo);
        Task<Hab> BuscarClasseHabilitadaAsync(int codigo, string classe);
        Task<List<HorarioRestricao>> BuscarHorarioRestricaoAsync(int idHorario);
        Task<Horario> BuscarGradeHorarioPorIdAsync(int idHorario);
        Task InserirHorarioRestricaoAsync(HorarioRestricao restricao);
        Task AtualizarHorarioRestricaoAsync(HorarioRestricao restricao);
        /// <summary>
        /// dia is an int here but a short in DtoGradeHorario.DiaSemana, so cast when passing it on.
        /// </summary>
        Task<HorarioParamDia> BuscarHorarioParametrosAsync(int prestador, int dia);
        /// <summary>
        /// Plans and restrictions are loaded per IdHorario, so a schedule row must exist before
        /// they can be attached.
        /// </summary>
        Task<List<HorarioConvenio>> BuscarHorarioConvenioAsync(int idHorario);
        Task InserirHorarioConvenioAsync(HorarioConvenio horarioConvenio);
        Task AtualizarHorarioConvenioAsync(HorarioConvenio horarioConvenio);
        Task InserirHorarioParametrosAsync(HorarioParamDia parametros);
        Task AtualizarHorarioParametrosAsync(HorarioParamDia parametros);

    }
}
