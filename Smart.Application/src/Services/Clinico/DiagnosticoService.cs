/*
 * Serves the diagnosis area of a patient chart: it builds the list of chart pages and reads and
 * writes patient notes, applied vaccines, Glasgow records, problem/diagnosis rows and their linked
 * Dpd entries. Each write method loads or builds an entity, changes it, and then persists it with
 * a single _unitOfWork.CommitAsync call. Most deletions set a logical-delete flag to "S" instead
 * of removing the row. Unit-local time and the UTC value come from FusoHorario, the acting user
 * from the request claims, and switches from Ini. GravarProblemaDiagnosticoAsync finishes by
 * rendering the patient's active diagnoses as text through MontarTextoDiagnosticos.
 */
using Smart.Application.DTO.Diagnostico;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Services.Cadastros;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Smart.Application.Services.Clinico;

/// <summary>
/// Application service for patient diagnosis data that coordinates the repository, the unit of
/// work, auditing, access control and event logging.
/// </summary>
public sealed class DiagnosticoService
    {
        private readonly IDiagnosticoRepository _diagnosticoRepository;
        private readonly IUnitOfWork _unitOfWork;
        private readonly IRequestContext _requestContext;
        private readonly ContadorTabela _contadorTabela;
        private readonly FusoHorario _fusoHorario;
        private readonly Auditoria _auditoria;
        private readonly ControleDeAcessoService _controleDeAcessoService;
        private readonly TabelaDePrecoService _tabelaDePrecoService;
        private readonly Ini _ini;
        private readonly RegistraEventoService _registraEventoService;

        public DiagnosticoService(IDiagnosticoRepository diagnosticoRepository, IUnitOfWork unitOfWork, IRequestContext requestContext, ContadorTabela contadorTabela, FusoHorario fusoHorario, Auditoria auditoria, ControleDeAcessoService controleDeAcessoService, TabelaDePrecoService tabelaDePrecoService, Ini ini, RegistraEventoService registraEventoService)
        {
            _diagnosticoRepository = diagnosticoRepository;
            _unitOfWork = unitOfWork;
            _requestContext = requestContext;
            _contadorTabela = contadorTabela;
            _fusoHorario = fusoHorario;
            _auditoria = auditoria;
            _controleDeAcessoService = controleDeAcessoService;
            _tabelaDePrecoService = tabelaDePrecoService;
            _ini = ini;
            _registraEventoService = registraEventoService;
        }

        /// <summary>
        /// Builds the ordered page list for the patient chart. The nine fixed pages always take
        /// Order 1 to 9, questionnaire pages follow in the order the repository returns them, and
        /// the vaccine-schedule page comes last when one exists. For example, with two
        /// questionnaires they get 10 and 11, and "pg_vacinas" gets 12.
        /// </summary>
        public async Task<IReadOnlyList<DTOPaginas>> ObterPaginasPacienteAsync()
        {
            var pages = new List<DTOPaginas>();

            // A single counter is shared by all three groups, so Order values stay consecutive
            // with no gaps whatever the group sizes are.
            int order = 1;

            // ------------------------
            // PÁGINAS FIXAS (SEMPRE ANTES)
            // ------------------------
            pages.Add(new DTOPaginas
            {
                Key = "pg_med",
                Title = "Médico",
                Type = "FIXED",
                Order = order++
            });

            pages.Add(new DTOPaginas
            {
                Key = "pg_alertas",
                Title = "Alertas",
                Type = "FIXED",
                Order = order++
            });

            pages.Add(new DTOPaginas
            {
                Key = "pg_gcs",
                Title = "GCS",
                Type = "FIXED",
                Order = order++
            });

            pages.Add(new DTOPaginas
            {
                Key = "pg_vacina",
                Title = "Vacina",
                Type = "FIXED",
                Order = order++
            });

            pages.Add(new DTOPaginas
            {
                Key = "pg_enf",
                Title = "Enferm.",
                Type = "FIXED",
                Order = order++
            });

            pages.Add(new DTOPaginas
            {
                Key = "pg_plano",
                Title = "Plano Terap.",
                Type = "FIXED",
                Order = order++
            });

            pages.Add(new DTOPaginas
            {
                Key = "pg_notas",
                Title = "Notas",
                Type = "FIXED",
                Order = order++
            });

            pages.Add(new DTOPaginas
            {
                Key = "pg_lbt",
                Title = "Lembr.",
                Type = "FIXED",
                Order = order++
            });

            pages.Add(new DTOPaginas
            {
                Key = "pg_curva",
                Title = "Curva de Crescimento",
                Type = "FIXED",
                Order = order++
            });

            // ------------------------
            // QUESTIONÁRIOS
            // ------------------------
            var questionarios = await _diagnosticoRepository.BuscarQuestionariosAsync();

            // Each questionnaire key embeds its code, for example "qst_7" with RefId 7, so keys
            // stay distinct as long as the codes are distinct.
            foreach (var q in questionarios)
            {
                pages.Add(new DTOPaginas
                {
                    Key = $"qst_{q.QstCod}",
                    Title = q.QstTitulo,
                    Type = "QUESTIONARIO",
                    RefId = q.QstCod,
                    Order = order++
                });
            }

            // ------------------------
            // VACINA CONDICIONAL
            // ------------------------
            if (await _diagnosticoRepository.ExisteEsquemaVacinalAsync())
            {
                // The key "pg_vacinas" is separate from the fixed "pg_vacina" page, so both can
                // appear in the same list.
                pages.Add(new DTOPaginas
                {
                    Key = "pg_vacinas",
                    Title = "Vacinas",
                    Type = "VACINA",
                    Order = order++
                });
            }

            return pages;
        }

        /// <summary>
        /// Rejects zero or negative registration numbers before querying the notes.
        /// </summary>
        public async Task<IReadOnlyList<DTOPacienteNota>> ObterNotasPacienteAsync(int pacReg)
        {
            if (pacReg <= 0) {
                throw new SmartErrorException("Paciente inválido.");
            }
            return await _diagnosticoRepository.BuscarNotasPacienteAsync(pacReg);
        }

        /// <summary>
        /// Saves a new note for the patient, stamped with the current user, the unit-local time,
        /// the UTC value and the chart version in effect at this moment, and then logs an event
        /// when the SBIS switch is on.
        /// </summary>
        public async Task GravarNotaPacienteAsync(DTOPacienteNota dto)
        {
            // The version lookup uses this server UTC instant, while the stored timestamp uses the
            // unit's local time from FusoHorario.
            var agora = DateTime.UtcNow;
            var utc = await _fusoHorario.ObterUtc();
            var agoraLocal = await _fusoHorario.ObterHoraUnidade();

            // pega versão do prontuário exatamente naquele instante
            var versao = await _diagnosticoRepository.ObterVersaoPorDataAsync(dto.PacNotPacReg, agora);

            var nota = new PacNot
            {
                PacNotPacreg = dto.PacNotPacReg,
                PacNotUsrLogin = _requestContext.ClaimSmart.Usuario,
                PacNotTexto = dto.PacNotTexto,
                PacNotStatus = dto.PacNotStatus,
                PacNotDthr = agoraLocal,
                PacNotPacVersao = versao,
                PacNotUtc = utc.ToString()
            };

            // The insert and the commit sit between IniciaQuery and RealizaAuditoria, so any new
            // write in this step should stay inside that bracket.
            await _auditoria.IniciaQuery();
            await _diagnosticoRepository.AdicionarNotaAsync(nota);
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();

            // The event log is written only when the SMART/SBIS setting equals "S". The default
            // "N" applies when the setting is absent.
            var use_sbis = await _ini.GetIni("SMART", "SBIS", "N");

            if (use_sbis == "S")
            {
                string evento_descr;

                // Status "A" reads as a new note and "R" as resolved. Every other status,
                // including null, falls into the inactive wording.
                switch (dto.PacNotStatus)
                {
                    case "A":
                        evento_descr = "Dados de Diagnóstico - Nova nota do paciente (" + dto.PacNotPacReg + ") criada";
                        break;
                    case "R":
                        evento_descr = "Dados de Diagnóstico - Nota do paciente (" + dto.PacNotPacReg + "): Resolvido";
                        break;
                    default:
                        evento_descr = "Dados de Diagnóstico - Nota do paciente (" + dto.PacNotPacReg + "): Inativo";
                        break;
                }
                                
                // Logs the event against the current user and passes the patient registration both
                // as text and as a number.
                await _registraEventoService.RegistraEventoAsync("Prontuario do Paciente", evento_descr, _requestContext.ClaimSmart.Usuario, "Aviso", dto.PacNotPacReg.ToString(), dto.PacNotPacReg);

            }

        }

        public async Task<List<DTOLembrete>> BuscarLembretesPacienteAsync(int pacReg)
        {           
            return await _diagnosticoRepository.BuscarPorPacienteAsync(pacReg);
        }

        public async Task<List<DTOVacinaPaciente>> BuscarEsquemaVacinalAsync(int pacReg)
        {
            return await _diagnosticoRepository.BuscarVacinasPacienteAsync(pacReg);
        }

        /// <summary>
        /// Records a vaccine dose after checking that the patient exists and that the application
        /// date falls between the birth date and today, both ends included. It returns the new
        /// record's id.
        /// </summary>
        public async Task<int> IncluirVacinaAplicadaAsync(DTOIncluirVacinaAplicada dto)
        {
            var dtNascimento = await _diagnosticoRepository.ObterDataNascimentoPacienteAsync(dto.PacReg);

            if (!dtNascimento.HasValue) {
                throw new SmartErrorException("Paciente não encontrado.");
            }

            // Only dates are compared, so a dose applied on the birth day or earlier today passes,
            // and a dose dated tomorrow fails.
            var nascimento = dtNascimento.Value.Date;
            var aplicacao = dto.DataAplicacao.Date;
            var hoje = DateTime.Now.Date;

            if (aplicacao < nascimento) {
                throw new SmartErrorException(
                    $"Data de aplicação inválida.\n" +
                    $"Nascimento: {nascimento:dd/MM/yyyy}\n" +
                    $"Aplicação: {aplicacao:dd/MM/yyyy}");
            }

            if (aplicacao > hoje) {
                throw new SmartErrorException(
                    $"Data de aplicação inválida.\n" +
                    $"Aplicação: {aplicacao:dd/MM/yyyy}\n" +
                    $"Hoje: {hoje:dd/MM/yyyy}");
            }

            // The full DataAplicacao, time included, is stored even though validation used only
            // its date part. The registration time uses server local time.
            var entity = new VcnAplic
            {
                VcnADthrAplic = dto.DataAplicacao,
                VcnALote = dto.Lote,
                VcnAVcnVId = dto.VcnVId,
                VcnAVcnDId = dto.VcnDId,
                VcnAObs = dto.Observacao,
                VcnAUsrLoginReg = _requestContext.ClaimSmart.Usuario,
                VcnADthrReg = DateTime.Now,
                VcnADelLogica = "N",
                VcnAPacReg = dto.PacReg,
                VcnASituacaoVac = dto.SituacaoVacina
            };

            await _diagnosticoRepository.AdicionarAsync(entity);
            await _unitOfWork.CommitAsync();

            // The id is read after the commit, so it is whatever value the commit leaves on the
            // entity.
            return entity.VcnAId;
        }

        /// <summary>
        /// Soft-deletes an applied vaccine by setting its flag to "S" on the loaded entity and
        /// committing, with no separate repository update call. A record that is already deleted is
        /// flagged again, and the method still returns true.
        /// </summary>
        public async Task<bool> ExcluirVacinaAsync(int id)
        {
            var vac = await _diagnosticoRepository.ObterPorIdAsync(id);

            if (vac == null)
                throw new SmartErrorException("Registro não encontrado.");

            vac.VcnADelLogica = "S";

            await _unitOfWork.CommitAsync();

            return true;
        }

        public async Task<DTOProblemaDiagnostico?> ObterProblemaDiagnosticoAsync(int pacReg, int pdgNum)
        {
            return await _diagnosticoRepository.ObterProblemaDiagnosticoAsync(pacReg, pdgNum);
        }

        /// <summary>
        /// Rejects zero or negative registration numbers, as the other patient lookups do.
        /// </summary>
        public async Task<IEnumerable<DTOProblemaDiagnostico>> ListarProblemaDiagnosticoAsync(int pacReg)
        {
            if (pacReg <= 0) {
                throw new SmartErrorException("Paciente inválido.");
            }
            return await _diagnosticoRepository.ListarProblemaDiagnosticoAsync(pacReg);
        }

        /// <summary>
        /// Validates only the patient. Paging values, the date range and the five status filters go
        /// to the repository unchanged.
        /// </summary>
        public async Task<DTOProblemaDiagnosticoPaginado> ListarHistoricoPaginadoAsync(
        int pacReg,
        int page,
        int pageSize,
        DateTime? dtIni,
        DateTime? dtFin,
        bool incluirAtivos,
        bool incluirResolvidos,
        bool incluirAfastados,
        bool incluirMonitoramento,
        bool incluirExcluidos)
        {
            if (pacReg <= 0) {
                throw new SmartErrorException("Paciente inválido.");
            }

            return await _diagnosticoRepository.ListarHistoricoPaginadoAsync(
                pacReg,
                page,
                pageSize,
                dtIni,
                dtFin,
                incluirAtivos,
                incluirResolvidos,
                incluirAfastados,
                incluirMonitoramento,
                incluirExcluidos);
        }

        /// <summary>
        /// Edits the descriptive fields of an existing, non-deleted problem row and stamps the
        /// current user and the unit-local time as the last change.
        /// </summary>
        public async Task AtualizarProblemaDiagnosticoAsync(DTOProblemaDiagnostico dto)
        {
            var agora = DateTime.UtcNow;
            var agoraLocal = await _fusoHorario.ObterHoraUnidade();
            var entidade = await _diagnosticoRepository
                .ObterPdgPorNumeroAsync(dto.PdgPac, dto.PdgNum);

            if (entidade == null)
                throw new SmartErrorException("Registro não encontrado.");

            if (entidade.PdgDelLogica == "S")
                throw new SmartErrorException("Item já excluído.");

            // The diagnosis date is checked against server UTC now, so it may be null but must not
            // be later than that moment.
            if (dto.PdgDthrDiag.HasValue && dto.PdgDthrDiag.Value > agora) {
                throw new SmartErrorException("Data do diagnóstico não pode ser futura.");
            }

            // A null indication falls back to "A", the same default used when a new problem is
            // created.
            entidade.PdgIndicacao = dto.PdgIndicacao ?? "A";
            entidade.PdgObs = dto.PdgObs;
            entidade.PdgTipoDoenca = dto.PdgTipoDoenca;
            entidade.PdgDthrIni = dto.PdgDthrIni;
            entidade.PdgDthrDiag = dto.PdgDthrDiag;
            entidade.PdgDescr = dto.PdgDescr;
            entidade.PdgUsrLoginAlter = _requestContext.ClaimSmart.Usuario;
            entidade.PdgDthrAlter = agoraLocal;

            await _unitOfWork.CommitAsync();
        }

        /// <summary>
        /// Marks an existing, non-deleted problem as principal. The repository receives the
        /// patient, the stay number and the problem number before this row gets PdgPrincipal "S"
        /// and priority 0.
        /// </summary>
        public async Task DefinirComoPrincipalAsync(int pac, int pdgNum, short hspNum)
        {
            var entidade = await _diagnosticoRepository
                .ObterPdgPorNumeroAsync(pac, pdgNum);

            if (entidade == null)
                throw new SmartErrorException("Registro não encontrado.");

            if (entidade.PdgDelLogica == "S")
                throw new SmartErrorException("Item já excluído.");

            await _diagnosticoRepository
                .AtualizarPrincipalAsync(pac, hspNum, pdgNum);

            entidade.PdgPrincipal = "S";
            entidade.PdgPri = 0;

            // The repository call and the field changes on the loaded entity are committed
            // together here.
            await _unitOfWork.CommitAsync();
        }

        /// <summary>
        /// Inserts a problem row using only the key, type, CID and status from the DTO, with the
        /// insert and commit between the two audit calls.
        /// </summary>
        public async Task IncluirProblemaDiagnosticoAsync(DTOProblemaDiagnostico dto)
        {
            var entidade = new Pdg
            {
                PdgPac = dto.PdgPac,
                PdgNum = dto.PdgNum,
                PdgHsp = dto.PdgHsp,
                PdgTip = dto.PdgTip,
                PdgCid = dto.PdgCid,
                PdgStat = dto.PdgStat
            };
            await _auditoria.IniciaQuery();
            await _diagnosticoRepository.AdicionarProblemaAsync(entidade);
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();
        }

        /// <summary>
        /// Creates a new active diagnosis and returns the patient's active diagnoses formatted as
        /// text. It fails when the DTO is already flagged deleted, when the repository reports an
        /// omission restriction for the CID, or when the diagnosis date lies in the future.
        /// </summary>
        public async Task<string> GravarProblemaDiagnosticoAsync(DTOProblemaDiagnostico dto)
        {
            var agora = DateTime.UtcNow;

            if (dto.PdgDelLogica == "S")
                throw new SmartErrorException("Item já excluído.");

            if (await _diagnosticoRepository.ValidarOmissaoCidAsync(dto.PdgCid, dto.PdgPac)) {
                throw new SmartErrorException("CID " + dto.PdgCid + " possui restrição de omissão.");
            }

            if (dto.PdgDthrDiag.HasValue && dto.PdgDthrDiag.Value > agora) {
                throw new SmartErrorException("Data do diagnóstico não pode ser futura.");
            }

            var versao = await _diagnosticoRepository
                .ObterPacVersaoPorDataAsync(dto.PdgPac, agora);

            var utc = await _fusoHorario.ObterUtc();

            var agoraLocal = await _fusoHorario.ObterHoraUnidade();

            // The new number is the patient's current highest number plus one, for example 5
            // becomes 6. It is computed here and does not come from the DTO.
            var maxNum = await _diagnosticoRepository.BuscarPdgMaxNumAsync(dto.PdgPac);

            var novoNum = maxNum + 1;

            // A requested priority of 0 means principal. Any other value is stored as priority 2
            // with PdgPrincipal "N", so priorities 1 and 3 to 5 are never created here.
            bool ePrincipal = dto.PdgPri == 0;

            var entidade = new Pdg
            {
                PdgPac = dto.PdgPac,
                PdgNum = novoNum,
                PdgHsp = dto.PdgHsp,
                PdgCid = dto.PdgCid,
                PdgTip = dto.PdgTip,
                PdgStat = "A",
                PdgIndicacao = dto.PdgIndicacao ?? "A",
                PdgDescr = dto.PdgDescr,
                PdgObs = dto.PdgObs,
                PdgTipoDoenca = dto.PdgTipoDoenca,
                PdgPri = ePrincipal ? (short)0 : (short)2,
                PdgPrincipal = ePrincipal ? "S" : "N",
                PdgDthrIni = dto.PdgDthrIni,
                PdgDthrDiag = dto.PdgDthrDiag,
                PdgPacVersao = versao,
                PdgUtc = utc.ToString(),
                PdgMedIni = dto.PdgMedIni > 0
                    ? dto.PdgMedIni
                    : (int?)null,
                PdgPsvCodAssistente = dto.PdgMedIni > 0
                    ? dto.PdgMedIni
                    : (int?)null,
                PdgUsrLoginReg = _requestContext.ClaimSmart.Usuario,
                PdgDthrReg = agoraLocal,
                PdgUsrLoginAlter = _requestContext.ClaimSmart.Usuario,
                PdgDthrAlter = agoraLocal,
                PdgIndVerao = "N",
                PdgDelLogica = "N",
                PdgIndFat = "N",
            };

            await _diagnosticoRepository.AdicionarProblemaAsync(entidade);

            if (ePrincipal)
            {
                // This runs only for a principal diagnosis and after the new row is added, so the
                // repository sees the new number within the same unit of work.
                await _diagnosticoRepository
                    .AtualizarPrincipalAsync(dto.PdgPac, dto.PdgHsp, novoNum);
            }

            await _unitOfWork.CommitAsync();

            // The active list is read after the commit, so it includes the row just saved.
            var lista = await _diagnosticoRepository
                .BuscarDiagnosticosAtivosAsync(dto.PdgPac, dto.PdgHsp);

            return MontarTextoDiagnosticos(lista);
        }

        /// <summary>
        /// Records a Glasgow assessment only when every component is within its scale: eye 1–4,
        /// verbal 1–5 and motor 1–6. Any value outside these limits stops the save before anything
        /// is written.
        /// </summary>
        public async Task<bool> IncluirAsync(DTOGlasgow dto)
        {
            if (dto.IhGcsOcular < 1 || dto.IhGcsOcular > 4) {
                throw new SmartErrorException("Resposta ocular inválida.");
            }

            if (dto.IhGcsVerbal < 1 || dto.IhGcsVerbal > 5) {
                throw new SmartErrorException("Resposta verbal inválida.");
            }

            if (dto.IhGcsMotora < 1 || dto.IhGcsMotora > 6) {
                throw new SmartErrorException("Resposta motora inválida.");
            }

            var registro = new IhGcs
            {
                IhGcsPacReg = dto.IhGcsPacReg,
                IhGcsHspNum = dto.IhGcsHspNum,
                IhGcsOcular = dto.IhGcsOcular,
                IhGcsVerbal = dto.IhGcsVerbal,
                IhGcsMotora = dto.IhGcsMotora,
                IhGcsObs = dto.IhGcsObs,
                IhGcsDthrReg = DateTime.UtcNow,
                IhGcsUsrLoginReg = _requestContext.ClaimSmart.Usuario,
                IhGcsDelLogica = "N"
            };

            await _diagnosticoRepository.AdicionarIhGcsAsync(registro);
            await _unitOfWork.CommitAsync();

            return true;
        }

        /// <summary>
        /// Soft-deletes the Glasgow record that the repository finds for the patient and stay. A
        /// missing record or one already flagged is rejected with an error.
        /// </summary>
        public async Task<bool> ExcluirLogicoAsync(int pac, short hsp)
        {
            var registro = await _diagnosticoRepository.ObterIhGcsAsync(pac, hsp);

            if (registro == null)
                throw new SmartErrorException("Registro não encontrado.");

            if (registro.IhGcsDelLogica == "S")
                throw new SmartErrorException("Registro já excluído.");

            registro.IhGcsDelLogica = "S";

            await _unitOfWork.CommitAsync();

            return true;
        }

        /// <summary>
        /// Soft-deletes a problem row with a justification and reports failures as warnings rather
        /// than errors.
        /// </summary>
        public async Task<bool> ExcluirProblemaDiagnosticoAsync(int pac, int numero, string justificativa)
        {
            var entidade = await _diagnosticoRepository
                .ObterPdgPorNumeroAsync(pac, numero);

            if (entidade == null)
                throw new SmartWarningException("Registro não encontrado.");

            if (entidade.PdgDelLogica == "S")
                throw new SmartWarningException("Item já excluído.");

            var tranusuario = _requestContext.ClaimSmart.Usuario;
            // Only the user who registered the row may delete it, with both logins compared after
            // trimming, so "USR1 " matches "USR1". The check applies only when the stored login is
            // not blank and CONSULT/PDG_CK_USR is "S", which is the default. That setting is read
            // only when the logins differ.
            if (!string.IsNullOrWhiteSpace(entidade.PdgUsrLoginReg) &&
               entidade.PdgUsrLoginReg.Trim() != tranusuario.Trim() && (await _ini.GetIni("CONSULT", "PDG_CK_USR", "S") == "S"))
            {
                throw new SmartWarningException("Apenas o responsável pelo registro do diagnóstico tem permissão para excluí-lo!");
            }

            // Besides the flag, the row records who deleted it, why and when in unit-local time,
            // and its status becomes "N".
            entidade.PdgDelLogica = "S";
            entidade.PdgDelUsrLogin = tranusuario;
            entidade.PdgDelMotivo = justificativa;
            entidade.PdgDelDthr = await _fusoHorario.ObterHoraUnidade();
            entidade.PdgStat = "N";

            await _unitOfWork.CommitAsync();

            return true;
        }

        /// <summary>
        /// Adds a Dpd entry linked to a patient problem. It opens with server local time and no
        /// end, which is the open state that ExcluirDpdAsync looks for.
        /// </summary>
        public async Task IncluirDpdAsync(DTODpd dto)
        {
            var dpd = new Dpd
            {
                DpdPacReg = dto.DpdPacReg,
                DpdPdgNum = dto.DpdPdgNum,
                DpdNum = dto.DpdNum,
                DpdTipo = dto.DpdTip,
                DpdCidTip = dto.DpdCidTip,
                DpdCidCod = dto.DpdCidCod,
                DpdDescr = dto.DpdDescr,
                DpdDthrIni = DateTime.Now,
                DpdDthrFim = null
            };

            await _diagnosticoRepository.AddDpdAsync(dpd);
            await _unitOfWork.CommitAsync();
        }

        /// <summary>
        /// Closes a Dpd entry instead of deleting it. The checks run in this order: the PDG_PT_E
        /// permission, then that the entry exists, then that it is not already closed.
        /// </summary>
        public async Task ExcluirDpdAsync(DTODpd dto)
        {
            var canDelete = await _controleDeAcessoService.BuscaPermissaoAsync(_requestContext.ClaimSmart.Usuario, "PDG_PT_E");
            if (!canDelete) {
                throw new SmartWarningException("Usuário não possui permissão para excluir.");
            }

            var dpd = await _diagnosticoRepository.GetByIdDpdAsync(dto.DpdPacReg, dto.DpdPdgNum, dto.DpdNum);
            if (dpd == null) {
                throw new SmartWarningException("Registro não encontrado.");
            }

            if (dpd.DpdDthrFim != null) {
                throw new SmartWarningException("Registro já encerrado.");
            }

            // encerra a duração
            dpd.DpdDthrFim = DateTime.Now;            
            await _unitOfWork.CommitAsync();
        }

        public async Task<List<DTOProblemaEnfermagem>> BuscarProblemaEnfermagemAsync(int pacReg, int hspNum)
        {
            return await _diagnosticoRepository.BuscarProblemaEnfermagemAsync(pacReg, hspNum);
        }

        public async Task<IEnumerable<DTOCidDpg>> ListarCidsDropdownAsync()
        {
            return await _diagnosticoRepository.ListarCidsDropdownAsync();
        }

        /// <summary>
        /// Formats the active diagnoses as a header with the count, a blank line, and one line per
        /// diagnosis. An empty or null list returns an empty string.
        /// </summary>
        private string MontarTextoDiagnosticos(IEnumerable<DTOProblemaDiagnostico> lista)
        {
            if (lista == null || !lista.Any())
                return string.Empty;

            var sb = new StringBuilder();
            // The sequence is enumerated more than once here: by Any, by Count and by the loop.
            int total = lista.Count();

            sb.AppendLine($"Diagnósticos ({total}) ...");
            sb.AppendLine();

            foreach (var item in lista)
            {
                // Maps priority codes 0 to 5 to labels. Any other code gives an empty label, which
                // leaves "()" in the line.
                string prioridadeTexto = item.PdgPri switch
                {
                    0 => "Principal",
                    1 => "Alta",
                    2 => "Média",
                    3 => "Baixa",
                    4 => "Monitoramento",
                    5 => "Secundária",
                    _ => ""
                };

                string descricao;

                // The description is chosen in order: free text first, then the CID name alone for
                // type "S", otherwise the code plus the name. For example, PdgCid "J45" and
                // CidNome "Asma" with priority 1 give "J45 (Alta) J45 Asma...".
                if (!string.IsNullOrWhiteSpace(item.PdgDescr))
                    descricao = item.PdgDescr;
                else if (item.PdgTip == "S")
                    descricao = item.CidNome ?? "?";
                else
                    descricao = (item.PdgCid + " " + item.CidNome).Trim();

                if (string.IsNullOrWhiteSpace(descricao))
                    descricao = "?";

                // Each description is cut to 100 characters before the line is built, so one long
                // entry cannot crowd out the others.
                if (descricao.Length > 100)
                    descricao = descricao.Substring(0, 100);

                sb.AppendLine($"{item.PdgCid} ({prioridadeTexto}) {descricao}...");
            }

            var final = sb.ToString();

            // The whole text is cut to 2000 characters, which can end it partway through a line.
            if (final.Length > 2000)
                final = final.Substring(0, 2000);

            return final;
        }

    }
