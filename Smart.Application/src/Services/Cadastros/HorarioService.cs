/*
 * Keeps a provider's weekly schedule grid for one class. It reads the grid grouped by weekday,
 * with per-day parameters and convênio codes. It also rewrites changed time ranges, cancels single
 * ranges and manages per-slot restrictions. Changes are never made in place: a changed range is
 * cancelled with user, time and reason, then reinserted under a fresh counter id, and its
 * convênios and active restrictions are attached to the new id. Repository calls run one at a
 * time, and only the public write methods call CommitAsync, once at their end. The
 * _parametrosDiaGravados flag carries state between the items of one InserirAtualizarHorarioAsync
 * call.
 */
using Smart.Application.DTO.Agenda;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Domain.Domains.Generico;
using Smart.Domain.Entities;
using System.Text.Json;

namespace Smart.Application.Services.Cadastros
{
    /// <summary>
    /// Besides the injected collaborators it keeps the _parametrosDiaGravados flag.
    /// InserirAtualizarHorarioAsync resets that flag before its loop, and ProcessarHorarioAsync
    /// reads and sets it.
    /// </summary>
    public sealed class HorarioService
    {
        private readonly IUnitOfWork _unitOfWork;
        private readonly IAgendaRepository _agendaRepository;
        private readonly IRequestContext _requestContext;
        private readonly Ini _ini;
        /// <summary>
        /// Gives ids for new rows: every inserted schedule, convênio, restriction and day-parameter
        /// row takes its id from ObterContador with a per-table code.
        /// </summary>
        private readonly ContadorTabela _contadorTabela;
        /// <summary>
        /// True once the weekday parameter row has been cancelled and reinserted during the current
        /// grid write, so later items of the same request skip that step.
        /// </summary>
        private bool _parametrosDiaGravados;

        public HorarioService(IUnitOfWork unitOfWork, IAgendaRepository agendaRepository, IRequestContext requestContext, Ini ini, ContadorTabela contadorTabela)
        {
            _unitOfWork = unitOfWork;
            _agendaRepository = agendaRepository;
            _requestContext = requestContext;
            _ini = ini;
            _contadorTabela = contadorTabela;
        }

        /// <summary>
        /// Checks the inputs, loads the rows for provider and class, and builds one group per
        /// (provider, class, weekday) key, with its ranges in repository order. The day fields
        /// start at 0, and CarregarConveniosDosHorariosAsync fills them and each range's convênios.
        /// The result has the same shape that InserirAtualizarHorarioAsync receives and compares
        /// against.
        /// </summary>
        public async Task<List<DtoGradeHorarioAgrupado>> BuscarGradeHorarios(int prestador, string classe)
        {
            // A provider code of 0 or a blank class fails before any query runs.
            if (prestador == 0 || string.IsNullOrWhiteSpace(classe))
            {
                throw new SmartWarningException("Prestador ou Classe não informados ou inválidos");
            }

            var result = await _agendaRepository.BuscarGradeHorariosAsync(prestador, classe);

            // Example: rows for weekdays 2, 2 and 4 of one provider and class give two groups, and
            // the first group holds two ranges.
            var gradesAgrupadas = result
                .GroupBy(o => new { o.HorarioPsvCod, o.HorarioCtf, o.HorarioDia })
                .Select(g => new DtoGradeHorarioAgrupado
                {
                    CodigoPrestador = g.Key.HorarioPsvCod,
                    CodigoClasse = g.Key.HorarioCtf,
                    DiaSemana = g.Key.HorarioDia,
                    QuantidadeVagasExtraDia = 0,
                    CodigoParadaObrigatoria = 0,
                    Horarios = g.Select(o => new DtoHorarioItem
                    {
                        IdHorario = o.HorarioId,
                        CodigoLocal = o.HorarioLoc,
                        HoraInicial = o.HorarioHoraInicial,
                        HoraFinal = o.HorarioHoraFinal,
                        IntervaloAtendimento = o.HorarioIntervalo,
                        QuantidadeVagas = o.HorarioQtdVagas,
                        QuantidadeVagasExtra = o.HorarioQtdExtras,
                        DataVigenciaInicial = o.HorarioDthrInicio,
                        DataVigenciaFinal = o.HorarioDthrFinal
                    }).ToList()
                })
                .ToList();

            await CarregarConveniosDosHorariosAsync(gradesAgrupadas);

            return gradesAgrupadas;
        }

        /// <summary>
        /// Saves one weekday of the grid. Order matters: shape checks come first, then entity
        /// lookups, then the current grid is loaded once as the comparison baseline, then each item
        /// is processed. A single commit covers every cancel and insert made by the loop, and any
        /// exception in the loop ends the call before CommitAsync.
        /// </summary>
        public async Task InserirAtualizarHorarioAsync(DtoGradeHorarioAgrupado DtoGradeHorarios)
        {
            // Weekdays are 1-based: Sunday is 1 and Saturday is 7.
            if (DtoGradeHorarios.DiaSemana < 1 || DtoGradeHorarios.DiaSemana > 7)
            { 
                throw new SmartErrorException("O dia da semana deve ser um valor entre 1 (Domingo) e 7 (Sábado).");
            }
            
            if (DtoGradeHorarios.Horarios == null || DtoGradeHorarios.Horarios.Count == 0)
            {
                throw new SmartErrorException("A grade de horários deve conter ao menos um horário para cadastro.");
            }

            // CodigoParadaObrigatoria is accepted only in the range 0 to 3, and is not otherwise
            // interpreted here.
            if (DtoGradeHorarios.CodigoParadaObrigatoria < 0 || DtoGradeHorarios.CodigoParadaObrigatoria > 3)
            {
                throw new SmartErrorException("O código de parada obrigatória deve ser um valor entre 0 e 3.");
            }

            await ValidarEntidadesAsync(DtoGradeHorarios);

            // Busca os Horarios existentes, mais o input para comparar e validar os conflitos
            var listaGradeHorariosExistente = await BuscarGradeHorarios(DtoGradeHorarios.CodigoPrestador, DtoGradeHorarios.CodigoClasse) 
                                                ?? new List<DtoGradeHorarioAgrupado>();

            // Reset on every call so the day parameter row is rewritten at most once in this
            // request, by the first item that turns out to have changed.
            _parametrosDiaGravados = false;

            // Items are processed in request order. Each one is compared with the baseline loaded
            // above, not with rows inserted by earlier items.
            foreach (var item in DtoGradeHorarios.Horarios)
            {
                await ProcessarHorarioAsync(DtoGradeHorarios, item, listaGradeHorariosExistente);
            }

            await _unitOfWork.CommitAsync();
        }

        /// <summary>
        /// Cancels one range by id and commits. An IdHorario of 0 or below does nothing and does
        /// not commit; an id with no active row throws from AtualizarGradeHorarioAsync.
        /// </summary>
        public async Task CancelarGradeHorarioAsync(DtoGradeHorario grade)
        {
            if (grade.IdHorario > 0)
            {
                await AtualizarGradeHorarioAsync(grade);
                await _unitOfWork.CommitAsync();
            }
        }

        /// <summary>
        /// Lists the bookable slots of one range with the restrictions attached to each.
        /// BuscarHorario throws for an unknown id, so the slot arithmetic always works on a loaded
        /// row.
        /// </summary>
        public async Task<List<DtoHorarioRestricao>> BuscarRestricaoHorarioAsync(int idHorario)
        {
            var horario = await BuscarHorario(idHorario);
            var restricoes = await _agendaRepository.BuscarHorarioRestricaoAsync(idHorario);

            var retorno = new List<DtoHorarioRestricao>();

            // gera slots e preenche restrições quando houver
            TimeSpan horaInicial = ParseHorasOuFalhe(horario.HorarioHoraInicial, nameof(horario.HorarioHoraInicial));
            TimeSpan horaFinal = ParseHorasOuFalhe(horario.HorarioHoraFinal, nameof(horario.HorarioHoraFinal));

            // Slots start at HoraInicial and step by HorarioIntervalo minutes, and a slot is
            // listed only if it ends by HoraFinal. Example: 08:00-09:00 with 20 gives 08:00, 08:20
            // and 08:40; with 25 it gives 08:00 and 08:25, because 08:50 would end at 09:15. An
            // interval of 0 fails the slot > Zero test and yields an empty list.
            for (TimeSpan slot = TimeSpan.FromMinutes(horario.HorarioIntervalo); slot > TimeSpan.Zero && horaInicial + slot <= horaFinal; horaInicial = horaInicial.Add(slot))
            {
                retorno.Add(new DtoHorarioRestricao
                {
                    IdHorario = idHorario,
                    HoraSlot = horaInicial.ToString(@"hh\:mm"),
                });
            }

            // Restrictions are matched to slots by exact ordinal text against the hh:mm slot
            // string, so a restriction whose start is not one of the listed slot texts is not
            // returned.
            foreach (var restricao in restricoes)
            {
                foreach (var dto in retorno)
                {
                    if (string.Equals(dto.HoraSlot, restricao.HorarioRestricaoHoraInicial, StringComparison.Ordinal))
                    {
                        // Restricoes stays null for slots with no match and is created on the
                        // first match.
                        dto.Restricoes ??= [];
                        dto.Restricoes.Add(new DtoRestricao
                        {
                            IdRestricao = restricao.HorarioRestricaoId,
                            Origem = restricao.HorarioRestricaoOrigem
                        });
                    }
                }
            }

            return retorno;
        }

        /// <summary>
        /// Applies the full restriction set of one or more ranges. For each IdHorario group it
        /// checks the kept ids, inserts the entries with IdRestricao 0 and cancels active stored
        /// entries that are not listed, then commits once. A null or empty list returns without
        /// touching anything.
        /// </summary>
        public async Task InserirAtualizarHorarioRestricaoAsync(List<DtoHorarioRestricao> dtoListaRestricao)
        {
            if (dtoListaRestricao == null || dtoListaRestricao.Count == 0)
            {
                return;
            }

            // dados do usuário e timestamp
            string? usuario = _requestContext?.ClaimSmart?.Usuario;
            // One timestamp is shared by all inserts and cancellations of this call.
            DateTime agora = DateTime.Now;

            // agrupa restrições por horário
            var restricoesNovas = dtoListaRestricao.GroupBy(x => x.IdHorario).ToList();

            // Groups are handled in order. The stored list is fetched before the inserts, so
            // restrictions inserted in this pass are not seen as removed by the cancel step.
            foreach (var restricao in restricoesNovas)
            {
                int idHorario = restricao.Key;

                // 1ª validação: Buscar o horário
                await BuscarHorario(idHorario);

                // (2 + 3) - 3ª validação: Buscar restrições existentes
                var restricoesExistentes = await BuscarRestricoesExistentesAsync(idHorario);
                // Flattens the group's per-slot restriction lists into one list; slots whose list
                // is null add nothing.
                var restricoesDto = ConverterRestricoesParaLista(restricao);

                // 5ª validação: permitir update apenas para IDs que existirem e estiverem ativos
                VerificarRestricoesPresentes(restricoesDto, restricoesExistentes);

                // inserir as que não são update
                await InserirNovasRestricoesAsync(restricao, restricoesExistentes, usuario, agora);

                // 6º validação: cancelar restrições
                await CancelarRestricoesRemovidasAsync(restricoesDto, restricoesExistentes, usuario, agora);
            }

            await _unitOfWork.CommitAsync();
        }

        /// <summary>
        /// Cancels the active row with grade.IdHorario by stamping user, time and reason and then
        /// updating it; it does not commit. It reloads the provider/class grid and searches it, so
        /// an id that is missing or already cancelled throws.
        /// </summary>
        private async Task AtualizarGradeHorarioAsync(DtoGradeHorario grade)
        {
            if (grade.IdHorario > 0)
            {
                var result = await _agendaRepository.BuscarGradeHorariosAsync(grade.CodigoPrestador, grade.CodigoClasse);
                
                Horario? Horario = result.FirstOrDefault(gh => gh.HorarioId == grade.IdHorario && !gh.HorarioDthrCanc.HasValue)
                                               ?? throw new SmartErrorException("Grade de horário não encontrada para cancelamento.");

                Horario.HorarioUsrLoginCanc = _requestContext.ClaimSmart.Usuario;
                Horario.HorarioDthrCanc = DateTime.Now;
                // Falls back to a fixed reason when the caller gave none.
                Horario.HorarioMotivoCanc = grade.MotivoAlteracao ?? "Cancelamento da grade, motivo não informado.";

                await _agendaRepository.AtualizarHorarioAsync(Horario);
            }
        }
         
        /// <summary>
        /// Checks, in order, that the provider exists, that its type is not "I", that the class
        /// exists and that the provider is enabled for the class. The first failure throws a
        /// warning, and the later lookups do not run.
        /// </summary>
        private async Task ValidarEntidadesAsync(DtoGradeHorarioAgrupado grade)
        {
            var Psv = await _agendaRepository.BuscarPrestadorAsync(grade.CodigoPrestador) 
                        ?? throw new SmartWarningException("Prestador não encontrado.");
            
            if (Psv.PsvTipo == "I")
            {
                throw new SmartWarningException("Prestador encontrado, porém está inativo.");
            }
            
            _ = await _agendaRepository.BuscarClasseAsync(grade.CodigoClasse) 
                    ?? throw new SmartWarningException("Classe (CTF) não encontrada para o código informado.");
            
            _ = await _agendaRepository.BuscarClasseHabilitadaAsync(grade.CodigoPrestador, grade.CodigoClasse) 
                    ?? throw new SmartWarningException("O prestador informado não está habilitado para a classe informada.");
        }

        /// <summary>
        /// Throws when the item's range overlaps another range at the same local in the given list.
        /// A null or empty list, as when the weekday had no stored group, means no check.
        /// </summary>
        private async Task GarantirSemConflitosAsync(DtoHorarioItem grade, List<DtoHorarioItem> listaGradeExistentes)
        {
            if (listaGradeExistentes == null || listaGradeExistentes.Count == 0)
            {
                return;
            }

            var horaInicialGradeAtual = ParseHorasOuFalhe(grade.HoraInicial, nameof(grade.HoraInicial));
            var horaFinalGradeAtual = ParseHorasOuFalhe(grade.HoraFinal, nameof(grade.HoraFinal));

            // Local codes are compared after trimming, ordinally, so "01 " matches "01" but "1"
            // does not.
            var gradesMesmoDia = listaGradeExistentes
                .Where(g => string.Equals(g.CodigoLocal?.Trim(), grade.CodigoLocal?.Trim(), StringComparison.Ordinal))
                .ToList();

            // compara o id da lista com o do DTO
            foreach (var item in gradesMesmoDia.Where(g => g.IdHorario != grade.IdHorario))
            { 
                // Normaliza horários (aqui sim existe parse seguro)
                var horaInicialGradeExistente = ParseHorasOuFalhe(item.HoraInicial, "hora inicial");
                var horaFinalGradeExistente = ParseHorasOuFalhe(item.HoraFinal, "hora final");
                
                // Example: 09:00-11:00 against a stored 08:00-10:00 overlaps and throws, while
                // 10:00-12:00 only touches it and passes.
                if (TemConflitoGradeHorario(
                    horaInicialGradeAtual, horaFinalGradeAtual,
                    horaInicialGradeExistente, horaFinalGradeExistente))
                {
                    throw new SmartErrorException("O horário informado conflita com outro já existente para o mesmo prestador, classe, local e dia da semana.");
                }
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Half-open overlap test: true when each range starts before the other ends, so ranges
        /// that share only an endpoint do not conflict.
        /// </summary>
        private static bool TemConflitoGradeHorario(TimeSpan novoInicio, TimeSpan novoFim, TimeSpan inicioExistente, TimeSpan fimExistente)
        {
            return novoInicio < fimExistente && novoFim > inicioExistente;
        }
        
        /// <summary>
        /// Turns an hour text into a TimeSpan or throws, with the given description in the message.
        /// The input is trimmed and parsed with the invariant culture against hour-minute patterns,
        /// so "8:05" and " 08:05 " both give 08:05. Null, blank or any other shape throws.
        /// </summary>
        private static TimeSpan ParseHorasOuFalhe(string? hora, string descricao)
        {
            if (string.IsNullOrWhiteSpace(hora))
            {
                throw new SmartErrorException($"Hora {descricao} não informada. Ajuste os dados antes de prosseguir.");
            }
                
            if (!TimeSpan.TryParseExact(hora?.Trim(), ["hh\\:mm", "h\\:mm", "HH\\:mm", "H\\:mm"],
                System.Globalization.CultureInfo.InvariantCulture, out TimeSpan result)
                )
            {
                throw new SmartErrorException($"Hora {descricao} fora do padrão. Ajuste os dados antes de prosseguir.");
            }
            
            return result;
        }
        
        /// <summary>
        /// Fills each group's day fields from the parameter row for provider and weekday, using 0
        /// when there is none, and fills each range's convênio data. Queries run one at a time: one
        /// parameter lookup per group and one convênio lookup per range.
        /// </summary>
        private async Task CarregarConveniosDosHorariosAsync(List<DtoGradeHorarioAgrupado> gradesAgrupadas)
        {
            // Caso hajam dados, busca por sequência (foreach).
            foreach (var dtoGrade in gradesAgrupadas)
            {
                var param = await _agendaRepository.BuscarHorarioParametrosAsync(dtoGrade.CodigoPrestador, dtoGrade.DiaSemana);
                // Parameters are looked up by provider and weekday only, not by class.
                dtoGrade.QuantidadeVagasExtraDia = param?.QuantidadeVagasExtras ?? 0;
                dtoGrade.CodigoParadaObrigatoria = param?.CodigoParadaObrigatoria ?? 0;

                // Carrega os convênios de cada horário
                foreach (var horario in dtoGrade.Horarios)
                {
                    var convenios = await _agendaRepository.BuscarHorarioConvenioAsync(horario.IdHorario);
                    
                    if (convenios != null && convenios.Count != 0)
                    {
                        // The application type is read from the first row only. Codes are
                        // deduplicated, so rows A, A, B give the list A, B.
                        horario.TipoAplicacaoConvenio = convenios.First().HorarioConvenioTipoAplicacao;
                        horario.Convenios = convenios.Select(c => c.HorarioConvenioCnv).Distinct().ToList();
                    }
                }
            }

        }

        /// <summary>
        /// Handles one requested range. It normalizes the times and validates the item. Only when
        /// the item differs from the baseline, or the day parameters changed, does it cancel the
        /// old row and its convênios and insert a new row with a new id. It then attaches convênios
        /// and active restrictions to the new row and rewrites the day parameters once per request.
        /// Unchanged items write nothing.
        /// </summary>
        private async Task ProcessarHorarioAsync(DtoGradeHorarioAgrupado dtoGrade, DtoHorarioItem item, List<DtoGradeHorarioAgrupado> listaGradeHorariosExistente)
        {
            // Garante formato hh:mm para todo o sistema.
            item.HoraInicial = ParseHorasOuFalhe(item.HoraInicial, nameof(item.HoraInicial)).ToString(@"hh\:mm");
            // Writing the normalized text back into item lets the JSON comparison below treat
            // "8:00" and "08:00" as equal against a baseline holding "08:00".
            item.HoraFinal = ParseHorasOuFalhe(item.HoraFinal, nameof(item.HoraFinal)).ToString(@"hh\:mm");
            
            // Validation runs on every item, whether it changed or not.
            ValidarGradeHorario(item);

            // Confere se já existe, compara com o objeto original e modifica, apenas se forem diferentes
            var dtoGradeExistente = listaGradeHorariosExistente
                                        .SelectMany(g => g.Horarios)
                                        .FirstOrDefault(h => h.IdHorario == item.IdHorario);

            // Para alterações da quantidade extra e parada obrigatória por dia
            var gradeHorariosDia = listaGradeHorariosExistente
                                        .FirstOrDefault(g => g.DiaSemana == dtoGrade.DiaSemana);

            // The day counts as modified when the baseline has no group for this weekday, or when
            // its parada code or daily extra count differs. When true, every item of the request
            // is rewritten, even those whose own fields are unchanged.
            bool diaModificado = gradeHorariosDia == null || gradeHorariosDia.CodigoParadaObrigatoria != dtoGrade.CodigoParadaObrigatoria || gradeHorariosDia.QuantidadeVagasExtraDia != dtoGrade.QuantidadeVagasExtraDia;

            // Change detection compares the serialized JSON of the baseline item and the request
            // item, covering every property, including the convênio list and its order. A missing
            // baseline serializes as null, so an item with no stored match always counts as
            // changed.
            string objExistenteJson = JsonSerializer.Serialize(dtoGradeExistente);
            string objAlteradoJson = JsonSerializer.Serialize(item);

            if (objExistenteJson != objAlteradoJson || diaModificado)
            {
                // The local is checked only for items that will be written.
                _ = await _agendaRepository.BuscarLocalAsync(item.CodigoLocal) 
                        ?? throw new SmartWarningException("Local não encontrado para o código informado.");

                // Passes the baseline ranges of this weekday; when the weekday has no group the
                // argument is null and the check is skipped.
                await GarantirSemConflitosAsync(item, gradeHorariosDia?.Horarios);

                var grade = new DtoGradeHorario
                {
                    IdHorario = item.IdHorario,
                    CodigoPrestador = dtoGrade.CodigoPrestador,
                    CodigoClasse = dtoGrade.CodigoClasse,
                    CodigoLocal = item.CodigoLocal,
                    DiaSemana = dtoGrade.DiaSemana,
                    HoraInicial = item.HoraInicial,
                    HoraFinal = item.HoraFinal,
                    IntervaloAtendimento = item.IntervaloAtendimento,
                    QuantidadeVagas = item.QuantidadeVagas,
                    QuantidadeVagasExtra = item.QuantidadeVagasExtra,
                    DataVigenciaInicial = item.DataVigenciaInicial,
                    DataVigenciaFinal = item.DataVigenciaFinal,
                    Convenios = item.Convenios,
                    TipoAplicacaoConvenio = item.TipoAplicacaoConvenio,
                    MotivoAlteracao = "Atualização da grade de horário."
                };

                // An item with an id replaces a stored row: that row is cancelled, which throws if
                // it is not active, and all its convênio rows are cancelled before the replacement
                // is inserted.
                if (grade.IdHorario != 0)
                {
                    await CancelarGradeExistenteAsync(grade);
                    await CancelarHorarioConveniosAsync(grade.IdHorario);
                }

                // Only the first changed item cancels the active parameter row for provider and
                // weekday; _parametrosDiaGravados is set after the new row is inserted further
                // down.
                if (!_parametrosDiaGravados)
                {
                    // cancela os parametros existentes
                    var paramExistenteAntigo = await _agendaRepository.BuscarHorarioParametrosAsync(grade.CodigoPrestador, grade.DiaSemana);
                    
                    if (paramExistenteAntigo != null)
                    {
                        paramExistenteAntigo.DataHoraCancelamento = DateTime.Now;
                        paramExistenteAntigo.UsuarioLoginCancelamento = _requestContext.ClaimSmart.Usuario;
                        paramExistenteAntigo.MotivoCancelamento = "Cancelamento por atualização da grade de horário.";
                        await _agendaRepository.AtualizarHorarioParametrosAsync(paramExistenteAntigo);
                    }  
                }
                
                // 1 - Inserir nova grade de horário
                var novaGrade = MapearHorario(grade);

                // The new row always receives a fresh id from the counter, even on update.
                // The active restrictions of the old id are copied onto the new row below.
                novaGrade.HorarioId = await _contadorTabela.ObterContador("GHD", 0);
                
                // Updating grade.IdHorario makes InserirHorarioConveniosAsync attach the convênios
                // to the new row, while item.IdHorario keeps the old id for the restriction copy
                // below.
                grade.IdHorario = novaGrade.HorarioId;

                await _agendaRepository.InserirHorarioAsync(novaGrade);

                // 2 - Inserir convênios da nova grade
                await InserirHorarioConveniosAsync(grade);

                // Only the active restrictions of the old row are copied, each with a new id and
                // the current user and time; this method does not update the old restriction rows
                // themselves.
                if (item.IdHorario != 0)
                {
                    foreach (var restricaoAntiga in (await BuscarRestricoesExistentesAsync(item.IdHorario)).Where(r => !r.HorarioRestricaoDthrCanc.HasValue))
                    {
                        await _agendaRepository.InserirHorarioRestricaoAsync(new HorarioRestricao
                        {
                            HorarioRestricaoHorarioId = novaGrade.HorarioId,
                            HorarioRestricaoId = await _contadorTabela.ObterContador("GHR", 0),
                            HorarioRestricaoHoraInicial = restricaoAntiga.HorarioRestricaoHoraInicial,
                            HorarioRestricaoOrigem = restricaoAntiga.HorarioRestricaoOrigem,
                            HorarioRestricaoDthr = DateTime.Now,
                            HorarioRestricaooUsrLogin = _requestContext.ClaimSmart.Usuario
                        });
                    }
                }

                // Later changed items stop here, after their own row, convênios and restrictions
                // have been written.
                if (_parametrosDiaGravados)
                {
                    return;
                }

                // The weekday parameter row is cancelled and inserted once per request, for the
                // first rewritten item.
                var novoParam = new HorarioParamDia
                {
                    Id = await _contadorTabela.ObterContador("GHP", 0),
                    CodigoPrestador = grade.CodigoPrestador,
                    DiaSemana = grade.DiaSemana,
                    UsuarioLogin = _requestContext.ClaimSmart.Usuario,
                    DataHora = DateTime.Now,
                    QuantidadeVagasExtras = dtoGrade.QuantidadeVagasExtraDia,
                    CodigoParadaObrigatoria = dtoGrade.CodigoParadaObrigatoria
                };   

                // The flag is set only after the insert returns.
                await _agendaRepository.InserirHorarioParametrosAsync(novoParam);
                _parametrosDiaGravados = true;
            }
        }

        /// <summary>
        /// Builds the entity for a new row from the DTO, with HorarioCtfTipo fixed to "S" and the
        /// current user and time as the creation stamp. HorarioId is left for the caller to assign.
        /// </summary>
        private  Horario MapearHorario(DtoGradeHorario grade) => new()
        {
            HorarioPsvCod = grade.CodigoPrestador,
            HorarioCtfTipo = "S",
            HorarioCtf = grade.CodigoClasse,
            HorarioLoc = grade.CodigoLocal,
            HorarioDia = grade.DiaSemana,
            HorarioHoraInicial = grade.HoraInicial,
            HorarioHoraFinal = grade.HoraFinal,
            HorarioIntervalo = grade.IntervaloAtendimento,
            HorarioQtdVagas = grade.QuantidadeVagas,
            HorarioQtdExtras = grade.QuantidadeVagasExtra,
            HorarioDthrInicio = grade.DataVigenciaInicial,
            HorarioDthrFinal = grade.DataVigenciaFinal,
            HorarioUsrLogin = _requestContext.ClaimSmart.Usuario,
            HorarioDthr = DateTime.Now 
        };

        /// <summary>
        /// Cancels the stored row; the fallback reason applies only when the caller left
        /// MotivoAlteracao null.
        /// </summary>
        private async Task CancelarGradeExistenteAsync(DtoGradeHorario grade)
        {
            grade.MotivoAlteracao ??= "Atualização de grade de horário. Motivo: Alteração da grade.";
            
            await AtualizarGradeHorarioAsync(grade);
        }

        /// <summary>
        /// Marks every convênio row returned for the range as cancelled, with one shared user and
        /// timestamp, and updates each one. A null or empty result does nothing.
        /// </summary>
        private async Task CancelarHorarioConveniosAsync(int horarioId)
        {
            string? usuario = _requestContext?.ClaimSmart?.Usuario;
            DateTime agora = DateTime.Now;

            var existentes = await _agendaRepository.BuscarHorarioConvenioAsync(horarioId);
            
            if (existentes == null || existentes.Count == 0)
            {
                return;
            }

            foreach (var convenioDelete in existentes)
            {
                // Marca como cancelado
                convenioDelete.HorarioUsrLoginCanc = usuario;
                convenioDelete.HorarioDthrCanc = agora;
                convenioDelete.HorarioMotivoCanc = "Cancelamento por atualização da grade de horário.";

                await _agendaRepository.AtualizarHorarioConvenioAsync(convenioDelete);
            }
        }

        /// <summary>
        /// Inserts one convênio row per distinct code for grade.IdHorario, which by this point is
        /// the new row's id. All codes are checked before the first insert, so an unknown code
        /// throws before any convênio is inserted for this range.
        /// </summary>
        private async Task InserirHorarioConveniosAsync(DtoGradeHorario grade)
        {
            if (grade.Convenios == null || grade.Convenios.Count == 0)
            {
                return;
            }

            string? usuario = _requestContext?.ClaimSmart?.Usuario;
            DateTime agora = DateTime.Now;

            // Normalizing before the lookups means blank entries never reach them.
            var conveniosPara = NormalizarConvenios(grade.Convenios);

            await ValidarConveniosExistentesAsync(conveniosPara);

            foreach (var codigoConvenio in conveniosPara)
            {
                await _agendaRepository.InserirHorarioConvenioAsync(new HorarioConvenio
                {
                    HorarioConvenioHorarioId = grade.IdHorario,
                    HorarioConvenioId = await _contadorTabela.ObterContador("GHC", 0),
                    HorarioConvenioCnv = codigoConvenio,
                    HorarioConvenioTipoAplicacao = grade.TipoAplicacaoConvenio,
                    HorarioUsrLogin = usuario,
                    HorarioDthr = agora
                });
            }
        }

        /// <summary>
        /// Trims each code, drops blanks and removes duplicates with ordinal, case-sensitive
        /// comparison: [" A", "A", "", "B "] becomes {"A", "B"}, while "a" and "A" stay distinct.
        /// </summary>
        private static HashSet<string> NormalizarConvenios(IEnumerable<string> convenios)
        {
            return convenios.Select(c => c.Trim()).Where(c => !string.IsNullOrWhiteSpace(c)).ToHashSet(StringComparer.Ordinal);
        }

        /// <summary>
        /// Looks up each code in turn and throws a warning naming the first code not found.
        /// </summary>
        private async Task ValidarConveniosExistentesAsync(IEnumerable<string> convenios)
        {
            foreach (var codigo in convenios)
            {
                _ = await _agendaRepository.GetCnv(codigo) ?? throw new SmartWarningException($"Convênio {codigo} não encontrado.");
            }
        }

        /// <summary>
        /// Field rules for one range, checked in order, where the first failure throws: final hour
        /// after initial hour, interval at least 0, vagas at least 1, extra vagas at least 0, final
        /// validity after initial validity, final validity date not before today, and an
        /// application type whenever convênios are given. A final date equal to today passes,
        /// because only the date parts are compared.
        /// </summary>
        private static void ValidarGradeHorario(DtoHorarioItem grade)
        {
            if (ParseHorasOuFalhe(grade.HoraFinal, nameof(grade.HoraFinal)) <= ParseHorasOuFalhe(grade.HoraInicial, nameof(grade.HoraInicial)))
            {
                throw new SmartErrorException("A hora final deve ser maior do que a hora inicial.");
            }

            // An interval of 0 is accepted here. Such a range lists no slots, and it accepts any
            // slot time inside the range for restrictions.
            if (grade.IntervaloAtendimento < 0)
            {
                throw new SmartErrorException("O intervalo de atendimento deve ser maior ou igual à zero.");
            }

            if (grade.QuantidadeVagas <= 0)
            {
                throw new SmartErrorException("A quantidade de vagas deve ser maior do que zero.");
            }

            if (grade.QuantidadeVagasExtra < 0)
            {
                throw new SmartErrorException("A quantidade de vagas extra deve ser maior ou igual à zero.");
            }

            if (grade.DataVigenciaFinal <= grade.DataVigenciaInicial)
            {
                throw new SmartErrorException("A vigência final deve ser maior do que a vigência inicial.");
            }

            if (grade.DataVigenciaFinal.Date < DateTime.Now.Date)
            {
                throw new SmartErrorException("A vigência final informada já está expirada.");
            }

            if (grade.Convenios.Count > 0 && string.IsNullOrWhiteSpace(grade.TipoAplicacaoConvenio))
            {
                throw new SmartErrorException("Tipo de aplicação do convênio deve ser informado quando houver convênios associados à grade.");
            }
        }

        /// <summary>
        /// Rejects ids of 0 or below, then loads the row by id and throws when the repository
        /// returns none. Reads and restriction writes both use these messages.
        /// </summary>
        private async Task<Horario> BuscarHorario(int idHorario)
        {
            if (idHorario <= 0)
            {
                throw new SmartErrorException("Id do horário não informado para inserção de restrição.");
            }

            var horario = await _agendaRepository.BuscarGradeHorarioPorIdAsync(idHorario) 
                            ?? throw new SmartErrorException("Horário ativo não encontrado para inserção de restrição.");
           
            return horario;
        }

        /// <summary>
        /// A null repository result becomes an empty list, so callers can iterate without checks.
        /// Callers filter out cancelled rows themselves by HorarioRestricaoDthrCanc.
        /// </summary>
        private async Task<List<HorarioRestricao>> BuscarRestricoesExistentesAsync(int idHorario)
        {
            return await _agendaRepository.BuscarHorarioRestricaoAsync(idHorario) ?? new List<HorarioRestricao>();
        }

        private static List<DtoRestricao> ConverterRestricoesParaLista(IGrouping<int, DtoHorarioRestricao> grupo)
        {
            return grupo.SelectMany(h => h.Restricoes ?? Enumerable.Empty<DtoRestricao>()).ToList();
        }

        /// <summary>
        /// Every positive IdRestricao in the request must be an active stored restriction of this
        /// range; otherwise the method throws and lists the missing ids sorted. Example: request
        /// ids 9, 4 and 7, with only 7 active, give "4, 9". Ids of 0 or below are not checked.
        /// </summary>
        private static void VerificarRestricoesPresentes(IEnumerable<DtoRestricao> restricoesDto, IEnumerable<HorarioRestricao> existentes)
        {
            if (restricoesDto == null)
            {
                return;
            }

            var idsParaUpdate = restricoesDto.Where(d => d.IdRestricao > 0).Select(d => d.IdRestricao).ToHashSet();
            
            if (idsParaUpdate.Count == 0)
            {
                return;
            }

            var idsExistentes = (existentes ?? Enumerable.Empty<HorarioRestricao>())
                                .Where(e => !e.HorarioRestricaoDthrCanc.HasValue)
                                .Select(e => e.HorarioRestricaoId)
                                .ToHashSet();

            var idsNaoEncontrados = idsParaUpdate.Where(id => !idsExistentes.Contains(id)).OrderBy(id => id).ToList();
            
            if (idsNaoEncontrados.Count > 0)
            {
                var lista = string.Join(", ", idsNaoEncontrados);
                throw new SmartErrorException($"Algumas restrições informadas não foram encontradas no sistema: {lista}. ");
            }
            
        }

        /// <summary>
        /// Inserts the restrictions with IdRestricao 0 for each slot of the group. Every slot with
        /// at least one restriction is validated first, including slots that hold only kept ids. A
        /// new entry throws when its (range, slot, origin) key matches an active stored restriction
        /// or one already inserted in this call.
        /// </summary>
        private async Task InserirNovasRestricoesAsync(
            IGrouping<int, DtoHorarioRestricao> grupo,
            List<HorarioRestricao> existentes,
            string? usuario,
            DateTime agora)
        {
            // Keys of the active stored restrictions, built the same way as the keys of the new
            // entries.
            var ativosPorHorarioHoraOrigem = new HashSet<string>(existentes
                .Where(e => !e.HorarioRestricaoDthrCanc.HasValue)
                .Select(e => KeyOf(e.HorarioRestricaoHorarioId, e.HorarioRestricaoHoraInicial, e.HorarioRestricaoOrigem)));
            
            foreach (var dtoHorario in grupo)
            {
                if (dtoHorario.Restricoes == null || dtoHorario.Restricoes.Count == 0)
                {
                    continue;
                }
                
                await ValidarHoraSlot(dtoHorario.HoraSlot, dtoHorario.IdHorario);

                foreach (var dtoRestricao in dtoHorario.Restricoes)
                {
                    if (dtoRestricao.IdRestricao == 0) // nova restrição
                    {
                        // Example: range 15, slot 08:20 and origin X give the key "15||08:20||X".
                        string key = KeyOf(dtoHorario.IdHorario, dtoHorario.HoraSlot, dtoRestricao.Origem);

                        if (ativosPorHorarioHoraOrigem.Contains(key))
                        {
                            throw new SmartErrorException("Não é permitido inserir restrição duplicada para o mesmo horário, hora do slot e origem.");
                        }
                        
                        // The origin is validated after the duplicate check and before an id is
                        // taken from the counter.
                        TipoSistemas.Validar(dtoRestricao.Origem);

                        var horaRestricao = new HorarioRestricao
                        {
                            HorarioRestricaoHorarioId = dtoHorario.IdHorario,
                            HorarioRestricaoId = await _contadorTabela.ObterContador("GHR", 0),
                            HorarioRestricaoHoraInicial = dtoHorario.HoraSlot,
                            HorarioRestricaoOrigem = dtoRestricao.Origem,
                            HorarioRestricaoDthr = agora,
                            HorarioRestricaooUsrLogin = usuario
                        };

                        await _agendaRepository.InserirHorarioRestricaoAsync(horaRestricao);

                        // Previne duplicações na mesma requisição para a combinação exata
                        ativosPorHorarioHoraOrigem.Add(key);
                    }
                }
            }
        }

        /// <summary>
        /// Checks that a slot text belongs to an active range. The text must parse, the range must
        /// exist and not be cancelled, the slot must fall in [start, end), and its distance from
        /// the start must be a whole multiple of the interval.
        /// </summary>
        private async Task ValidarHoraSlot(string horaSlot, int idHorario)
        {
            if (string.IsNullOrWhiteSpace(horaSlot))
            {
                throw new SmartErrorException("Hora do slot não informada.");
            }

            TimeSpan slot = ParseHorasOuFalhe(horaSlot, "HoraSlot");

            var gradeHorario = await _agendaRepository.BuscarGradeHorarioPorIdAsync(idHorario);
            
            if (gradeHorario == null)
            {
                throw new SmartErrorException("Horário não encontrado.");
            }

            if (gradeHorario.HorarioDthrCanc.HasValue)
            {
                throw new SmartErrorException("O horário informado está cancelado.");
            }

            TimeSpan inicio = ParseHorasOuFalhe(gradeHorario.HorarioHoraInicial, nameof(gradeHorario.HorarioHoraInicial));
            TimeSpan fim = ParseHorasOuFalhe(gradeHorario.HorarioHoraFinal, nameof(gradeHorario.HorarioHoraFinal));

            // 1ª Validação: Garante que o slot pertence estritamente ao dia de trabalho configurado
            if (slot < inicio || slot >= fim)
            {
                // Example: for 08:00-12:00, a 12:00 slot is rejected and 11:59 passes this test.
                throw new SmartErrorException($"O horário {horaSlot} está fora do intervalo permitido ({gradeHorario.HorarioHoraInicial} - {gradeHorario.HorarioHoraFinal}).");
            }
            
            // 2ª Validação de Cruzamento Algorítmico: A diferença (delta) entre o início do expediente e o slot clicado TEM que ser exatamente múltiplo do intervalo configurado.
            if (!SlotCompativelComIntervalo(slot, inicio, gradeHorario.HorarioIntervalo))
            {
                // Example: with start 08:00 and interval 20, 08:40 passes (delta 40) and 08:30
                // fails (30 mod 20 = 10).
                throw new SmartErrorException($"O horário {horaSlot} não respeita o intervalo configurado ({gradeHorario.HorarioIntervalo} minutos).");
            }
        }

        /// <summary>
        /// An interval of 0 or less accepts any slot; otherwise the delta in minutes must divide
        /// evenly by the interval.
        /// </summary>
        private static bool SlotCompativelComIntervalo(TimeSpan slot, TimeSpan inicio, int intervaloMinutos)
        {
            if (intervaloMinutos <= 0)
            {
                return true; 
            }

            var deltaEmMinutos = (slot - inicio).TotalMinutes;

            // Se o resto da divisão for 0, o slot encaixa perfeitamente na grade matemática de atendimentos puros
            return deltaEmMinutos % intervaloMinutos == 0;
        }

        /// <summary>
        /// Builds a composite text key with "||" separators; a null origin gives an empty last
        /// segment.
        /// </summary>
        private static string KeyOf(int horarioId, string horaSlot, object? origem)
        {
            return $"{horarioId}||{horaSlot}||{origem?.ToString() ?? ""}"; 
        }

        /// <summary>
        /// Cancels every active stored restriction of the range whose id is not among the non-zero
        /// ids in the request, using the shared user and time. Example: stored active ids 4, 7 and
        /// 9 with request ids 0 and 7 cancel 4 and 9. A request that carries only new entries
        /// cancels all previously active ones.
        /// </summary>
        private async Task CancelarRestricoesRemovidasAsync(List<DtoRestricao> restricoesDto, List<HorarioRestricao> existentes, string? usuario, DateTime agora)
        {
            //Monta um set com os IdRestricao informados no input e ignora zero (novos).
            var idsMantidos = restricoesDto.Where(d => d.IdRestricao != 0).Select(d => d.IdRestricao).ToHashSet();

            //Seleciona restrições que nao estão nos ids retornados.
            var toCancel = existentes.Where(e => !e.HorarioRestricaoDthrCanc.HasValue && !idsMantidos.Contains(e.HorarioRestricaoId)).ToList();
            
            // Faz o Cancelamento
            foreach (var e in toCancel)
            {
                e.HorarioRestricaoDthrCanc = agora;
                e.HorarioRestricaoUsrLoginCanc = usuario;
                e.HorarioRestricaoMotivoCanc = "Cancelamento da restrição";

                await _agendaRepository.AtualizarHorarioRestricaoAsync(e);
            }
        }

    }
}
