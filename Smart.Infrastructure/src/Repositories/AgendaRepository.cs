/*
 * Reads and stages writes for scheduling data through one EF Core context. The reads cover
 * appointments, schedule grids, providers, patients, locations, holidays and blocks, and most of
 * them are untracked. Single lookups return null when nothing matches. Several queries run raw SQL
 * through SqlQuery, where each interpolated value becomes a SQL parameter rather than spliced
 * text. The insert and update methods only stage changes on the shared context and none calls
 * SaveChanges, so the caller must save on the same context instance for anything to reach the
 * database.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Agenda;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using System.Threading.Tasks;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class AgendaRepository(SmartDbContext context) : IAgendaRepository
    {
        /// <summary>
        /// The single context behind every query and staged change here; its change tracker is the
        /// state that the Add and Update methods rely on until the caller saves.
        /// </summary>
        private readonly SmartDbContext _context = context;

        public async Task<List<DTOAgendaDados>> BuscarDadosAgendamento(int psvcod, DateTime dthrIni, DateTime dthrFim)
        {

            return new List<DTOAgendaDados>()
            {
                new(){
                    DataAgendamento = DateTime.Now.AddDays(1),
                    PrestadorCodigo = 1,
                    ClasseProcedimento = "CONSULTA",
                    Procedimento = "CONSULTA PRIMEIRA VEZ",
                    Local = "OBTATOR",
                    Horario = DateTime.Now.Date.AddHours(10),
                    InformacoesAdicionais = "NÃO JEJUM",
                    Restricoes = "NÃO DIRIGIR",
                    Anesteco = "Não",
                    Localidade = "TEIXEIRA DE FREITAS - BA",
                    AgmPac = 2445,
                    AgmMed = 3,
                    AgmPcm = 1,
                    AgmExt = "CPT",
                    AgmTipoHorario = "N"
                },
                new(){
                    DataAgendamento = DateTime.Now.AddDays(1),
                    PrestadorCodigo = 7,
                    ClasseProcedimento = "MEDICAMENTO",
                    Procedimento = "IMUNOTERAPIA",
                    Local = "OBTATOR",
                    Horario = DateTime.Now.Date.AddHours(10),
                    InformacoesAdicionais = "NÃO JEJUM",
                    Restricoes = "NÃO DIRIGIR",
                    Anesteco = "Sim",
                    Localidade = "TEIXEIRA DE FREITAS - BA",
                    AgmPac = 2445,
                    AgmMed = 3,
                    AgmPcm = 1,
                    AgmExt = "DIL5201",
                    AgmTipoHorario = "N"
                },
                new(){
                    DataAgendamento = DateTime.Now.AddDays(1),
                    PrestadorCodigo = 8,
                    ClasseProcedimento = "PREPARO",
                    Procedimento = "MISTURA DA GEMCITABINA",
                    Local = "OBTATOR",
                    Horario = DateTime.Now.Date.AddHours(10),
                    InformacoesAdicionais = "NÃO JEJUM",
                    Restricoes = "NÃO DIRIGIR",
                    Anesteco = "Não",
                    Localidade = "TEIXEIRA DE FREITAS - BA",
                    AgmPac = 2445,
                    AgmMed = 3,
                    AgmPcm = 1,
                    AgmExt = "CONSPI",
                    AgmTipoHorario = "N"
                },
                new(){
                    DataAgendamento = DateTime.Now.AddDays(1),
                    PrestadorCodigo = 9,
                    ClasseProcedimento = "PREMEDICAÇÃO",
                    Procedimento = "COMPOSIÇÃO: 5ML DE SORO FISIOLÓGICO, 10MG DORONA, 1 AMPOLA DE DEXAMETAS",
                    Local = "OBTATOR",
                    Horario = DateTime.Now.Date.AddHours(10),
                    InformacoesAdicionais = "NÃO JEJUM",
                    Restricoes = "NÃO DIRIGIR",
                    Anesteco = "Não",
                    Localidade = "TEIXEIRA DE FREITAS - BA",
                    AgmPac = 2445,
                    AgmMed = 3,
                    AgmPcm = 1,
                    AgmExt = "CONSPREMEDI",
                    AgmTipoHorario = "N"
                }
            };
        }

        /// <summary>
        /// Matches on exact equality of AgmHini with DthrIni, time of day included, and returns
        /// null when no row matches. The entity comes back untracked, so edits to it are saved only
        /// after passing it to UpdateAgm.
        /// </summary>
        public async Task<Agm> GetAgendamento(int AgmMed, string AgmLoc, string AgmExt, DateTime DthrIni)
        {
            return await _context.Agms.AsNoTracking().Where(x => x.AgmMed == AgmMed && x.AgmLoc == AgmLoc && x.AgmExt == AgmExt && x.AgmHini == DthrIni).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Same filter as GetAgendamento but the result is tracked, so property changes made on it
        /// are written by the caller's next SaveChanges without calling UpdateAgm.
        /// </summary>
        public async Task<Agm> GetAgendamentoComTracking(int AgmMed, string AgmLoc, string AgmExt, DateTime DthrIni)
        {
            return await _context.Agms.Where(x => x.AgmMed == AgmMed && x.AgmLoc == AgmLoc && x.AgmExt == AgmExt && x.AgmHini == DthrIni).FirstOrDefaultAsync();
        }

        public async Task<Hsp> GetTam(int AgmPac, DateTime hoje)
        {
            // Accepts a status "A" row whose HspDthre date equals hoje, or a status "E" row whose
            // HspDthra is set and falls on hoje. Since only the stored side is truncated to its
            // date, a hoje with a nonzero time of day matches nothing.
            return await _context.Hsps.AsNoTracking().Where(h => h.HspPac == AgmPac && ((h.HspStat == "A" && h.HspDthre.Date == hoje) || (h.HspStat == "E" && h.HspDthra.HasValue && h.HspDthra.Value.Date == hoje))).FirstOrDefaultAsync();
        }

        public void UpdateAgm(Agm agm)
        {
            // Marks every property of agm as modified. If the context already tracks a different
            // instance with the same key, for example one loaded by GetAgendamentoComTracking, EF
            // Core throws instead of attaching.
            _context.Update(agm);

        }

        public async Task<List<DTOAgendaLista>> BuscarAgendamentosPrestadorAsync(int psvcod, DateTime dataInicio, DateTime dataFim, string pacientesComparecidos, string pacientesFantantes)
        {
            return [];
        }

        public async Task<List<DTOAgendaLista>> BuscarAgendamentosGrupoPrestadorAsync(int psvcod, DateTime dataInicio, DateTime dataFim, string pacientesComparecidos, string pacientesFantantes)
        {
            return [];
        }

        public async Task<List<Horario>> BuscarAgenda(DtoAgenda dto)
        {
            var inicio = dto.DatInicio;
            var fim = dto.DatFim;

            // Rows with HORARIO_TIPO 'N' are returned whatever the dates. Other rows are returned
            // only when their span strictly encloses the requested one: a grid running from day 1
            // to day 30 qualifies for a request from day 5 to day 6, but not for one from day 1 to
            // day 6. The aliases must line up with how Horario is mapped, and the CASTs drop the
            // time from inicio and final.
            return await _context.Database
       .SqlQuery<Horario>(
           $@"SELECT 
               HORARIO_ID as id, 
               HORARIO_PSV_COD AS prestador, 
               HORARIO_CTF_COD AS classe, 
               HORARIO_CTF_TIPO as tipo, 
               HORARIO_DIA_SEMANA AS dia, 
               HORARIO_TIPO AS tipo_horario, 
               HORARIO_LOC_COD AS local, 
               CAST(HORARIO_INICIO AS DATE) AS inicio, 
               CAST(HORARIO_FINAL AS DATE) AS final, 
               HORARIO_DURACAO AS duracao, 
               HORARIO_TOLERANCIA AS tolerancia 
           FROM HORARIO 
           WHERE HORARIO_DTHR_CANC IS NULL 
             AND (HORARIO_DTHR_CANC >= GETDATE() OR HORARIO_DTHR_CANC IS NULL) 
             AND (( HORARIO_TIPO = 'N' ) OR ( HORARIO_INICIO < {inicio} AND {fim} < HORARIO_FINAL )) 
           ORDER BY HORARIO_CTF_COD ASC"
       )
       .ToListAsync();
        }

        public async Task<List<Gco>> BuscarGlosaConvenio(string convenio, int paciente)
        {
            // Projects into new Gco instances carrying only the eight listed properties; any other
            // property keeps its default value.
            return await _context.Gcos
                .AsNoTracking()
                .Where(gco => gco.GcoCnvCod == convenio && gco.GcoPacReg == paciente)
                .Select(gco => new Gco()
                {
                    GcoCnvCod = gco.GcoCnvCod,
                    GcoCtfCod = gco.GcoCtfCod,
                    GcoCtfTipo = gco.GcoCtfTipo,
                    GcoDthr = gco.GcoDthr,
                    GcoEspCod = gco.GcoEspCod,
                    GcoPacReg = gco.GcoPacReg,
                    GcoPsvCod = gco.GcoPsvCod,
                    GcoStrCod = gco.GcoStrCod
                })
                .ToListAsync();
        }

        public async Task<Pac> BuscarPacienteAsync(int pacReg)
        {
            return await _context.Pacs
               .AsNoTracking()
               .Where(p => p.PacReg == pacReg)
               .FirstOrDefaultAsync();
        }

        public async Task<Psv> BuscarPrestadorAsync(int codigo)
        {
            return await _context.Psvs.AsNoTracking().Where(p => p.PsvCod == codigo).FirstOrDefaultAsync();
        }

        public async Task<HorarioParamDia> BuscarHorarioParametrosAsync(int prestador, int dia)
        {
            // With no ordering, if several rows exist for the same provider and weekday, which one
            // is returned is not defined.
            return await _context.HorarioParamDias
                .AsNoTracking()
                .Where(h => h.CodigoPrestador == prestador && h.DiaSemana == dia)
                .FirstOrDefaultAsync();
        }

        public async Task<List<HorarioConvenio>> BuscarHorarioConvenioAsync(int idHorario)
        {
            // Only rows with no cancellation timestamp are returned.
            return await _context.HorarioConvenios.AsNoTracking().Where(h => h.HorarioConvenioHorarioId == idHorario && h.HorarioDthrCanc == null).ToListAsync();
        }

        public async Task<Hab> BuscarClasseHabilitadaAsync(int codigo, string classe)
        {
            // Filters on type "S", the same literal that BuscarClasseAsync and
            // BuscarGradeHorariosAsync apply to their class and grid types.
            return await _context.Habs.AsNoTracking().Where(p => p.HabMed == codigo && p.HabTpctf == "S" && p.HabCtf == classe).FirstOrDefaultAsync();
        }

        public async Task<Smk> BuscarSmkPorCodETipoAsync(string smkCod, string smkTipo)
        {
            return await _context.Smks
                .AsNoTracking()
                .Where(s => s.SmkCod == smkCod && s.SmkTipo == smkTipo)
                .FirstOrDefaultAsync();
        }

        public async Task<Ctf> BuscarClasseAsync(string ctfCod)
        {
            return await _context.Ctfs
                .AsNoTracking()
                .Where(x => x.CtfCod == ctfCod && x.CtfTipo == "S")
                .FirstOrDefaultAsync();
        }

        public async Task<Loc> BuscarLocalAsync(string locCod)
        {
            return await _context.Locs.AsNoTracking().Where(e => e.LocCod == locCod).FirstOrDefaultAsync();
        }

        public async Task<List<DtoAgendamentoSlot>> BuscarAgendamentosSlots(DateTime inicio, DateTime fim)
        {
            // Returns appointments overlapping the window but not those that only touch its edges.
            // For a 10:00 to 11:00 window, 09:00 to 10:30 matches the end clause and 09:00 to
            // 12:00 matches the enclosing clause. An exact 10:00 to 11:00 also matches the
            // enclosing clause, while 09:00 to 10:00 fails all three clauses. The aliases must
            // match DtoAgendamentoSlot's members.
            return await _context.Database.SqlQuery<DtoAgendamentoSlot>($"SELECT AGM_HINI as DataAgendamento_DataHoraInicio, AGM_HFIN as DataAgendamento_DataHoraFim, AGM_MED as ClasseProcedimento_ClasseProcedimentoCodigo FROM AGM WHERE (AGM_HINI > {inicio} AND AGM_HINI <  {fim}) OR (AGM_HFIN > {inicio} AND AGM_HFIN <  {fim}) OR (AGM_HINI <= {inicio} AND {fim} <= AGM_HFIN) ORDER BY AGM_HINI ASC").ToListAsync();
        }

        public async Task<List<Cal>> BuscarFeriados(DateTime inicio, DateTime fim)
        {
            // Both bounds are inclusive on CalDthr1. If fim is a midnight, holidays stored later
            // on that day fall outside the range.
            return await _context.Cals.AsNoTracking().Where(cal => cal.CalDthr1 >= inicio && cal.CalDthr1 <= fim).ToListAsync();
        }

        public async Task<List<Blq>> BuscarBloqueios(DateTime inicio, DateTime fim)
        {
            // Only blocks whose start lies within the range are returned; a block that began
            // before inicio and runs into it is left out.
            return await _context.Blqs.AsNoTracking()
                .Where(blq => blq.BlqDthrIni >= inicio && blq.BlqDthrIni <= fim)
                .ToListAsync();
        }

        public async Task<Cnv> GetCnv(string pacCnv)
        {
            return await _context.Cnvs.AsNoTracking().Where(c => c.CnvCod == pacCnv).FirstOrDefaultAsync();
        }

        public async Task<List<Esm>> BuscarEspecialidadeMedica(int medico)
        {
            return await _context.Esms.AsNoTracking().Where(esm => esm.EsmMed == medico).ToListAsync();
        }

        public async Task<DtoAgendamentoSlot> BuscarUltimoAgendamentoProcedimento(DtoAgenda dto)
        {
            // Reads the first element of Agendamentos, so an empty or null collection throws
            // before any query runs.
            var codigoProcedimento = dto.Agendamentos[0].CodigoServico;
            var prestador = dto.Prestador;
            var local = dto.Filial;
            var inicio = dto.DatInicio;
            // Includes the current time of day. Because AGM_HINI must exceed both this value and
            // inicio, the later of the two is the effective lower bound.
            var datahojeinicio = DateTime.Now.AddDays(1);

            // All matching rows are loaded and the first is taken in memory. The descending order
            // means this is the appointment that starts latest, or null when none qualifies.
            return (await _context.Database.SqlQuery<DtoAgendamentoSlot>(
                $"SELECT AGM.AGM_HFIN as DataAgendamento_DataHoraFim, AGM.AGM_PSV as DataAgendamento_PrestadorCodigo, PSV_NOME as DataAgendamento_PrestadorNome, LOC_COD as DataAgendamento_Local, LOC_NOME DataAgendamento_NomeLocal FROM AGM INNER JOIN PSV ON AGM.AGM_PSV = PSV.PSV_COD INNER JOIN LOC ON AGM.AGM_LOC = LOC.LOC_COD WHERE AGM_PSV = {prestador} AND AGM_MED = {codigoProcedimento} AND AGM_HINI > {inicio} AND AGM_HINI > {datahojeinicio} ORDER BY AGM_HINI Desc"
                ).ToListAsync()).FirstOrDefault();
        }

        public async Task<List<Horario>> BuscarGradeHorariosAsync(int prestador, string classe)
        {
            // A null cancellation date is coalesced to the current time and so passes. A
            // cancellation dated in the future also passes, while one already in the past excludes
            // the grid.
            return await _context.Horarios.AsNoTracking().Where(horario => horario.HorarioPsvCod == prestador && horario.HorarioCtf == classe && horario.HorarioCtfTipo == "S" && (horario.HorarioDthrCanc ?? DateTime.Now) >= DateTime.Now).ToListAsync();
        }

        public async Task<Horario> BuscarGradeHorarioPorIdAsync(int idHorario)
        {
            // Applies the same cancellation rule as BuscarGradeHorariosAsync; returns null when
            // the id is missing or the grid was cancelled in the past.
            return await _context.Horarios.AsNoTracking().Where(horario => horario.HorarioId == idHorario && (horario.HorarioDthrCanc ?? DateTime.Now) >= DateTime.Now).FirstOrDefaultAsync();
        }

        public async Task InserirHorarioAsync(Horario horario)
        {
            // Only stages the insert; the row is written, and any store-generated key filled in,
            // when the caller saves the context.
            await _context.Horarios.AddAsync(horario);
        }

        public async Task InserirHorarioParametrosAsync(HorarioParamDia parametros)
        {
            await _context.HorarioParamDias.AddAsync(parametros);
        }

        public async Task AtualizarHorarioParametrosAsync(HorarioParamDia parametros)
        {
            // Marks the whole entity as modified for the next save; nothing is written here.
            _context.HorarioParamDias.Update(parametros);
        }

        public async Task AtualizarHorarioAsync(Horario horario)
        {
            // Marks every property as modified, so the next save writes the full row from this
            // instance.
            _context.Horarios.Update(horario);
        }

        public async Task<List<HorarioRestricao>> BuscarHorarioRestricaoAsync(int idHorario)
        {
            // Cancelled restrictions, those with a set HorarioRestricaoDthrCanc, are filtered out.
            return await _context.HorarioRestricoes.AsNoTracking().Where(hr => hr.HorarioRestricaoHorarioId == idHorario && hr.HorarioRestricaoDthrCanc == null).ToListAsync();
        }

        public async Task InserirHorarioRestricaoAsync(HorarioRestricao restricao)
        {
            // Stages the restriction for insertion on the next save of this context.
            await _context.HorarioRestricoes.AddAsync(restricao);
        }

        public async Task AtualizarHorarioRestricaoAsync(HorarioRestricao restricao)
        {
            _context.HorarioRestricoes.Update(restricao);
        }

        public async Task InserirHorarioConvenioAsync(HorarioConvenio horarioConvenio)
        {
            // Stages the insurance link for insertion; nothing is persisted until the caller
            // saves.
            await _context.HorarioConvenios.AddAsync(horarioConvenio);
        }

        public async Task AtualizarHorarioConvenioAsync(HorarioConvenio horarioConvenio)
        {
            // Marks the link as fully modified for the next save.
            _context.HorarioConvenios.Update(horarioConvenio);
        }
    }
}
