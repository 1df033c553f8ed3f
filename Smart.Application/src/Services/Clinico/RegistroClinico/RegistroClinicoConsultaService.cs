/*
 * Query side of the clinical-record service. It searches and lists a patient's records, attaching
 * budget and payment status, DAAI flags, attachment counts and routine labels, and drops records
 * the logged-in provider is not enabled for. Most flows run a repository query, then apply filters
 * in memory, then call FiltrarPorHabilitacaoPrestadorAsync, and then enrich each row with further
 * per-row lookups. Other methods build data for a new record by filling an RTF template and
 * converting it for Syncfusion, read history, return stored PDFs as Base64, extract DAAI form
 * values from a JSON report, and check lock and payment rules. All state lives in the injected
 * services; ILaudoService is resolved from _serviceProvider at call time.
 */
using System.Data;
using Microsoft.Extensions.Logging;
using Smart.Application.DTO.RegistroClinico;
using Smart.Application.DTO.RCL;
using Smart.Application.DTO.Impressao;
using Smart.Application.DTO.Cdg;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Extensao;
using Smart.Application.Mapper.RegistroClinico;
using Smart.Domain.Entities;
using Smart.Application.Services.Financeiro;
using Smart.Application.Services.Cadastros;
using Smart.Application.DTO.Descritor;
using Microsoft.Extensions.DependencyInjection;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Application.UTIL;
using Smart.LaudoGen.Contracts;
using Smart.Application.UTIL.Syncfusion;
using Syncfusion.DocIORenderer;
using Syncfusion.Pdf;
using Syncfusion.DocIO.DLS;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.DTO.FilaDeEspera;


namespace Smart.Application.Services.Clinico.RegistroClinico
{
    public sealed partial class RegistroClinicoConsultaService
    {
        
        private readonly IRegistroClinicoRepository _registroClinicoRepository;
        private readonly OrcamentoService _orcamentoService;
        private readonly IRequestContext _requestContext;
        private readonly Ini _ini;
        /// <summary>
        /// Used only to resolve ILaudoService on demand instead of through the constructor.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;
        private readonly IDescritorRepository _descritorRepository;
        private readonly DescritorService _descritorService;
        private readonly ILaudoRtfPlaceholderService _laudoRtf;
        private readonly SyncFusion _syncFusion;
        private readonly FusoHorario _fusoHorario;
        private readonly RegistroClinicoVerificaIdadeExameService _verificaIdadeExame;
        public RegistroClinicoConsultaService(
            IRegistroClinicoRepository registroClinicoRepository,
            OrcamentoService orcamentoService,
            IRequestContext requestContext,
            Ini ini,
            IServiceProvider serviceProvider,
            IDescritorRepository descritorRepository,
            DescritorService descritorService,
            ILaudoRtfPlaceholderService laudoRtf,
            SyncFusion syncFusion,
            FusoHorario fusoHorario,
            RegistroClinicoVerificaIdadeExameService verificaIdadeExame)
        {
            _registroClinicoRepository = registroClinicoRepository;
            _orcamentoService = orcamentoService;
            _requestContext = requestContext;
            _ini = ini;
            _serviceProvider = serviceProvider;
            _descritorRepository = descritorRepository;
            _descritorService = descritorService;
            _laudoRtf = laudoRtf;
            _syncFusion = syncFusion;
            _fusoHorario = fusoHorario;
            _verificaIdadeExame = verificaIdadeExame;
        }

        /// <summary>
        /// Keys are case-sensitive, and a blank or unknown tpRec gives "Outro". For example, ("D",
        /// "") returns "Dieta: Sem descrição", and ("m", "x") returns "Outro: x".
        /// </summary>
        public string MontarDescricaoPsc(string tpRec, string pscTxt)
        {
            var tiposRecursos = new Dictionary<string, string>
            {
                {"M", "Medicamento"},
                {"X", "Medicamento Extra"},
                {"A", "Atividade"},
                {"D", "Dieta"},
                {"P", "Procedimento"}
            };
            string descricaoTipoRecurso = "Outro";
            if (!string.IsNullOrWhiteSpace(tpRec) && tiposRecursos.ContainsKey(tpRec))
            {
                descricaoTipoRecurso = tiposRecursos[tpRec];
            }
            string psc_txt = string.IsNullOrWhiteSpace(pscTxt) ? "Sem descrição" : pscTxt;
            return $"{descricaoTipoRecurso}: {psc_txt}";
        }
        public async Task<List<DTORegistroClinico>> BuscarAsync(DTORegistroClinico registro)
        {
            // The search needs at least one filter: patient, codes, date, or an OSM or SMM number.
            if (
                registro.RclPac == 0 &&
                registro.RclTpcod == null &&
                registro.RclCod == null &&
                registro.RclDthr == DateTime.MinValue &&
                registro.RclOsm == null &&
                registro.RclSmm == null) {
                throw new SmartWarningException("Informe um filtro");
            }
            // Each returned row is enriched in place. The atestado code is read once before the
            // loop, while the RDA, attributes and report handling run one query per row.
            var lista = await _registroClinicoRepository.BuscarRegistrosClinicosAsync(registro);

            var laudoService = _serviceProvider.GetRequiredService<ILaudoService>();
            string? smkAtestado = await ObterSmkAtestadoAsync();

            for (int i = 0; i < lista.Count; i++)
            {
                var item = lista[i];
                item.EhAtestado = EhRegistroAtestado(item.RclCod, smkAtestado);

                item.RdaReportProcessado = await ObterRdaReportProcessadoAsync(item);

                if (!string.IsNullOrEmpty(item.RclCod) && !string.IsNullOrEmpty(item.RclTpcod))
                    item.atrs = await _descritorService.ObterAtributosRclAsync(item.RclCod, item.RclTpcod);

                // TrataLaudoProntuario may return a different instance, so the result is written
                // back at the same index.
                item = await laudoService.TrataLaudoProntuario(item);
                lista[i] = item;
            }
            // The provider filter runs after enrichment, so rows dropped here have still been
            // processed.
            return await FiltrarPorHabilitacaoPrestadorAsync(lista);
        }

        /// <summary>
        /// The list is returned untouched when the user has no provider row or PsvIndViewForaHab is
        /// anything but "N", null included. Otherwise a row is kept if its type or code is empty,
        /// or if the repository confirms the enablement. That is one query per row, and order is
        /// preserved.
        /// </summary>
        private async Task<List<DTORegistroClinico>> FiltrarPorHabilitacaoPrestadorAsync(List<DTORegistroClinico> lista)
        {
            var prestador = await _registroClinicoRepository.BuscarPrestadorPorUsuarioAsync(_requestContext.ClaimSmart.Usuario);
            if (prestador == null)
                return lista;

            if (prestador.PsvIndViewForaHab?.Trim() != "N")
                return lista;

            var resultado = new System.Collections.Generic.List<DTORegistroClinico>(lista.Count);
            foreach (var item in lista)
            {
                bool habilitado =
                    string.IsNullOrEmpty(item.RclTpcod) ||
                    string.IsNullOrEmpty(item.RclCod) ||
                    await _registroClinicoRepository.VerificarHabilitacaoPrestadorAsync(
                        prestador.PsvCod,
                        item.RclTpcod,
                        item.RclCod);

                if (habilitado)
                    resultado.Add(item);
            }
            return resultado;
        }

        private async Task<string?> ObterRdaReportProcessadoAsync(DTORegistroClinico item)
        {
            var rda = await _registroClinicoRepository.BuscarRdaAsync(item);
            // Null when the record has no RDA row.
            return rda?.RdaReportProcessado;
        }

        /// <summary>
        /// "N" turns the atestado marker off; any other configured value is the record code that
        /// marks an atestado.
        /// </summary>
        private async Task<string?> ObterSmkAtestadoAsync()
        {
            string valor = await _ini.GetIni("CONSULT", "SMK_ATEST", "N");
            return valor == "N" ? null : valor;
        }

        /// <summary>
        /// The comparison is trimmed and case-insensitive, so " at1 " matches "AT1"; a blank value
        /// on either side gives false.
        /// </summary>
        private static bool EhRegistroAtestado(string? rclCod, string? smkAtestado)
        {
            return !string.IsNullOrWhiteSpace(smkAtestado)
                && !string.IsNullOrWhiteSpace(rclCod)
                && string.Equals(rclCod.Trim(), smkAtestado.Trim(), StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Same rule as the DTO overload, but the enablement is checked against the joined SmkCod
        /// instead of Rcl.RclCod.
        /// </summary>
        private async Task<List<(Rcl Rcl, string SmkRot, string? SmkLd, string? PsvCarreira, string? PrestadorNome, string? NomeRotinaSmkRot, string? Sigilo, int PrestadorTipoCod, string? PrestadorEspecialidade, string? PrestadorClassificacao, string? SmkCod, string? Menu)>> FiltrarPorHabilitacaoPrestadorAsync(List<(Rcl Rcl, string SmkRot, string? SmkLd, string? PsvCarreira, string? PrestadorNome, string? NomeRotinaSmkRot, string? Sigilo, int PrestadorTipoCod, string? PrestadorEspecialidade, string? PrestadorClassificacao, string? SmkCod, string? Menu)> lista)
        {
            var prestador = await _registroClinicoRepository.BuscarPrestadorPorUsuarioAsync(_requestContext.ClaimSmart.Usuario);
            if (prestador == null)
                return lista;

            if (prestador.PsvIndViewForaHab?.Trim() != "N")
                return lista;

            var resultado = new System.Collections.Generic.List<(Rcl Rcl, string SmkRot, string? SmkLd, string? PsvCarreira, string? PrestadorNome, string? NomeRotinaSmkRot, string? Sigilo, int PrestadorTipoCod, string? PrestadorEspecialidade, string? PrestadorClassificacao, string? SmkCod, string? Menu)>(lista.Count);
            foreach (var item in lista)
            {
                bool habilitado =
                    string.IsNullOrEmpty(item.Rcl.RclTpcod) ||
                    string.IsNullOrEmpty(item.SmkCod) ||
                    await _registroClinicoRepository.VerificarHabilitacaoPrestadorAsync(
                        prestador.PsvCod,
                        item.Rcl.RclTpcod,
                        item.SmkCod);

                if (habilitado)
                    resultado.Add(item);
            }
            return resultado;
        }
        public async Task<List<DTORegistrosPaciente>> ListarRclPacienteAsync(DTORclFiltro dtoRclFiltro)
        {
            var TipoServico = dtoRclFiltro.TipoServico.Select(x => x.Codigo).ToList();
            var TipoPrestador = dtoRclFiltro.Prestador.Select(x => x.Codigo).ToList();
            var TipoClassificacao = dtoRclFiltro.TipoClassificacao.Select(x => x.Codigo).ToList();
            var TipoEspecialidade = dtoRclFiltro.TipoEspecialidade.Select(x => x.Codigo).ToList();
            var TipoServReg = dtoRclFiltro.TipoServReg;
            var resultados = new List<DTORegistrosPaciente>();

            // Selecting "ATD" replaces any requested record code with SMK_ATEST, so the query
            // returns only that record type; "???" is used when the key is missing.
            if (TipoServico.Contains("ATD"))
            {
                dtoRclFiltro.rclCod = await _ini.GetIni("CONSULT", "SMK_ATEST", "???");
            }

            string? smkAtestado = await ObterSmkAtestadoAsync();

            // PASSO 1: Executar a query com JOINs e obter todos os registros de uma vez
            List<(Rcl Rcl, string SmkRot, string? SmkLd, string? PsvCarreira, string? PrestadorNome, string? NomeRotinaSmkRot, string? Sigilo, int PrestadorTipoCod, string? PrestadorEspecialidade, string? PrestadorClassificacao, string? SmkCod, string? Menu)> resultRcl = await _registroClinicoRepository.BuscarRclsComSmkEPsvAsync(
                dtoRclFiltro.rclPac,
                dtoRclFiltro.rclCod,
                dtoRclFiltro.rclDthrInicio,
                dtoRclFiltro.rclDthrFim);

            // PASSO 2: Aplicar filtros em memória (já temos todos os dados do banco)
            if (TipoPrestador.Count > 0)
            {
                // Each filter applies only when its list is non-empty, and the filters combine as
                // AND.
                resultRcl = resultRcl.Where(x => TipoPrestador.Contains(x.PrestadorTipoCod)).ToList();
            }

            if (TipoEspecialidade.Count > 0)
            {
                // Values are trimmed before matching. A null specialty stays null and matches only
                // if the filter list contains null.
                resultRcl = resultRcl.Where(x => TipoEspecialidade.Contains(x.PrestadorEspecialidade?.Trim()!)).ToList();
            }

            if (TipoClassificacao.Count > 0)
            {
                resultRcl = resultRcl.Where(x => TipoClassificacao.Contains(x.PrestadorClassificacao?.Trim()!)).ToList();
            }

            if (TipoServico.Count > 0)
            {
                resultRcl = resultRcl.Where(x => TipoServico.Contains(x.SmkCod?.Trim()!)).ToList();
            }

            // Applied after the in-memory filters, so enablement queries run only for rows that
            // survived them.
            resultRcl = await FiltrarPorHabilitacaoPrestadorAsync(resultRcl);

            // PASSO 3: Buscar SMKs com atributos DAAI em batch (evita N+1)
            var paresTpcodRcl = resultRcl
                .Select(x => (Tipo: x.Rcl.RclTpcod, Cod: x.SmkCod))
                .ToList();

            var smksComDaai = await _registroClinicoRepository.BuscarSmksComAtrDaaiAsync(paresTpcodRcl);

            // PASSO 4: Mapear os resultados para o DTO
            foreach (var item in resultRcl)
            {
                var rclResumo = RclDTORegistrosPaciente.ToDto(item.Rcl, item.Menu);
                rclResumo.RclDthr = rclResumo.RclDthr;
                rclResumo.RclTipo = "RCL";
                rclResumo.SmkLd = item.SmkLd;
                // The key is trimmed and null becomes "", so the DAAI set must hold pairs in that
                // same trimmed form to match.
                rclResumo.TemAtrDaai = smksComDaai.Contains((item.Rcl.RclTpcod?.Trim() ?? "", item.SmkCod?.Trim() ?? ""));
                rclResumo.RclSigiloso = item.Sigilo;
                rclResumo.RclCodIntegraNexodata = item.Rcl.RclCodIntegraNexodata;
                rclResumo.EhAtestado = EhRegistroAtestado(item.Rcl.RclCod, smkAtestado);

                // A null RclOsm fails this test, so only rows with an OS number query the linked
                // budget.
                if (item.Rcl.RclOsm > 0)
                {
                    var orc = await _orcamentoService.ObterOrcamentoVinculadoPexRclAsync(
                        (short)item.Rcl.RclOsmSerie!,
                        item.Rcl.RclOsm!.Value,
                        item.Rcl.RclCod,
                        item.Rcl.RclTpcod
                    );
                    // Budget fields are copied only when a budget is linked (OrpNum > 0). The
                    // payment-status details need an extra lookup and only when a status code is
                    // present.
                    if (orc.OrpNum > 0)
                    {
                        rclResumo.OrpNum = orc.OrpNum;
                        rclResumo.OrpStatus = orc.OrpStatus;
                        rclResumo.SincronizadoSigop = orc.SincronizadoSigop;
                        rclResumo.OrpNumExternoAlfa = orc.OrpNumExternoAlfa;
                        rclResumo.OrpPgtCodStatus = orc.OrpPgtCodStatus;

                        if (rclResumo.OrpPgtCodStatus != null && rclResumo.OrpPgtCodStatus != "")
                        {
                            var statusPgtOrc = await _orcamentoService.StatusPgtoOrcAsync(rclResumo.OrpPgtCodStatus);
                            rclResumo.OrpPgtCodStatusDesc = statusPgtOrc.DscStatusExt;
                            rclResumo.OrpPgtCodStatusExecuta = statusPgtOrc.Executavel;
                            rclResumo.OrpPgtCodStatusCancela = statusPgtOrc.Cancela;
                        }
                    }
                }

                // For "ATD" or a named routine, the label comes from the CAB row with that name
                // and band "D". The joined SmkRot is the fallback when no row is found.
                if (TipoServico.Contains("ATD") || !string.IsNullOrEmpty(item.NomeRotinaSmkRot))
                {
                    var rotSmkRot = await _registroClinicoRepository.BuscarCabPorNomeEBandaAsync(item.NomeRotinaSmkRot, "D");

                    rclResumo.SmkRot = rotSmkRot != null ? rotSmkRot.CabNome : item.SmkRot;
                }
                else
                {
                    rclResumo.SmkRot = item.SmkRot;
                }
                // Null parts concatenate as empty strings, so a missing PsvCarreira leaves a
                // trailing space.
                rclResumo.PsvNome = item.PrestadorNome + " " + item.PsvCarreira;
                rclResumo.PacReg = item.Rcl.RclPac;
                rclResumo.PossuiGrupoAgendamento = await _registroClinicoRepository.VerificarGrupoAgendamentoAsync(item.Rcl.RclOsmSerie, item.Rcl.RclOsm, item.Rcl.RclCod, item.Rcl.RclTpcod);
                rclResumo.RclIndProvisorio = item.Rcl.RclIndProvisorio;
                // These per-row queries run sequentially, so the cost grows with the number of
                // rows listed.
                rclResumo.QtdAnexos = await ContarAnexosAsync(item.Rcl);

                resultados.Add(rclResumo);
            }

            return resultados;
        }

        /// <summary>
        /// Adds the record's own attachments to the OS documents visible to the logged-in user. For
        /// example, 2 attachments plus 3 OS documents gives 5. Without a full OS key, only the
        /// record's attachments count.
        /// </summary>
        private async Task<int> ContarAnexosAsync(Rcl rcl)
        {
            var qtdRcl = await _registroClinicoRepository.ContarAnexosRclAsync(
                rcl.RclPac, rcl.RclTpcod, rcl.RclCod, rcl.RclDthr);

            if (rcl.RclOsmSerie == null || rcl.RclOsm == null)
                return qtdRcl;

            var qtdOs = await _registroClinicoRepository.ContarDocumentosOsAsync(
                rcl.RclOsmSerie.Value, rcl.RclOsm.Value, _requestContext.ClaimSmart.Usuario);

            return qtdRcl + qtdOs;
        }

        /// <summary>
        /// Returns only the latest record per SMK. The service, provider, specialty and
        /// classification filters go to the repository instead of being applied in memory.
        /// </summary>
        public async Task<List<DTORegistrosPaciente>> ListarUltimoRclPacienteAsync(DTORclFiltro dtoRclFiltro)
        {
            var TipoServico = dtoRclFiltro.TipoServico.Select(x => x.Codigo).ToList();
            var TipoPrestador = dtoRclFiltro.Prestador.Select(x => x.Codigo).ToList();
            var TipoClassificacao = dtoRclFiltro.TipoClassificacao.Select(x => x.Codigo).ToList();
            var TipoEspecialidade = dtoRclFiltro.TipoEspecialidade.Select(x => x.Codigo).ToList();

            if (TipoServico.Contains("ATD"))
            {
                // As in the full listing, "ATD" narrows the query to the SMK_ATEST record code.
                dtoRclFiltro.rclCod = await _ini.GetIni("CONSULT", "SMK_ATEST", "???");
            }

            string? smkAtestado = await ObterSmkAtestadoAsync();

            // PASSO 1: Buscar apenas os últimos RCLs de cada SMK do paciente em 1 query
            List<(Rcl Rcl, string SmkRot, string? SmkLd, string? PsvCarreira, string? PrestadorNome, string? NomeRotinaSmkRot, string? Sigilo, int PrestadorTipoCod, string? PrestadorEspecialidade, string? PrestadorClassificacao, string? SmkCod, string? Menu)> ultimosRegistros = await _registroClinicoRepository.BuscarUltimosRclsComSmkEPsvAsync(
                dtoRclFiltro.rclPac,
                dtoRclFiltro.rclCod,
                TipoPrestador,
                TipoEspecialidade,
                TipoClassificacao,
                TipoServico);

            // An empty result skips the DAAI batch query.
            if (ultimosRegistros.Count == 0)
            {
                return new List<DTORegistrosPaciente>();
            }

            var resultados = new List<DTORegistrosPaciente>();

            // PASSO 2: Buscar SMKs com atributos DAAI em batch
            var paresTpcodRcl = ultimosRegistros
                .Select(x => (Tipo: x.Rcl.RclTpcod, Cod: x.SmkCod))
                .ToList();

            var smksComDaai = await _registroClinicoRepository.BuscarSmksComAtrDaaiAsync(paresTpcodRcl);

            // PASSO 3: Mapear os resultados para o DTO
            foreach (var item in ultimosRegistros)
            {
                var rclResumo = RclDTORegistrosPaciente.ToDto(item.Rcl, item.Menu);
                rclResumo.RclTipo = "RCL";
                rclResumo.SmkLd = item.SmkLd;
                rclResumo.TemAtrDaai = smksComDaai.Contains((item.Rcl.RclTpcod?.Trim() ?? "", item.SmkCod?.Trim() ?? ""));
                rclResumo.RclSigiloso = item.Sigilo;
                rclResumo.RclCodIntegraNexodata = item.Rcl.RclCodIntegraNexodata;
                rclResumo.EhAtestado = EhRegistroAtestado(item.Rcl.RclCod, smkAtestado);

                if (item.Rcl.RclOsm > 0)
                {
                    var orc = await _orcamentoService.ObterOrcamentoVinculadoPexRclAsync(
                        (short)item.Rcl.RclOsmSerie!,
                        item.Rcl.RclOsm!.Value,
                        item.Rcl.RclCod,
                        item.Rcl.RclTpcod
                    );
                    if (orc.OrpNum > 0)
                    {
                        rclResumo.OrpNum = orc.OrpNum;
                        rclResumo.OrpStatus = orc.OrpStatus;
                        rclResumo.SincronizadoSigop = orc.SincronizadoSigop;
                        rclResumo.OrpNumExternoAlfa = orc.OrpNumExternoAlfa;
                        rclResumo.OrpPgtCodStatus = orc.OrpPgtCodStatus;

                        if (rclResumo.OrpPgtCodStatus != null && rclResumo.OrpPgtCodStatus != "")
                        {
                            var statusPgtOrc = await _orcamentoService.StatusPgtoOrcAsync(rclResumo.OrpPgtCodStatus);
                            rclResumo.OrpPgtCodStatusDesc = statusPgtOrc.DscStatusExt;
                            rclResumo.OrpPgtCodStatusExecuta = statusPgtOrc.Executavel;
                            rclResumo.OrpPgtCodStatusCancela = statusPgtOrc.Cancela;
                        }
                    }
                }

                if (TipoServico.Contains("ATD") || !string.IsNullOrEmpty(item.NomeRotinaSmkRot))
                {
                    var rotSmkRot = await _registroClinicoRepository.BuscarCabPorNomeEBandaAsync(item.NomeRotinaSmkRot, "D");
                    // Falls back to the joined SmkRot when no CAB row matches.
                    rclResumo.SmkRot = rotSmkRot?.CabNome ?? item.SmkRot;
                }
                else
                {
                    rclResumo.SmkRot = item.SmkRot;
                }

                rclResumo.PsvNome = item.PrestadorNome + " " + item.PsvCarreira;
                rclResumo.PacReg = item.Rcl.RclPac;
                rclResumo.PossuiGrupoAgendamento = await _registroClinicoRepository.VerificarGrupoAgendamentoAsync(item.Rcl.RclOsmSerie, item.Rcl.RclOsm, item.Rcl.RclCod, item.Rcl.RclTpcod);
                rclResumo.RclIndProvisorio = item.Rcl.RclIndProvisorio;
                // Counts record attachments plus the OS documents visible to this user, as in the
                // full listing.
                rclResumo.QtdAnexos = await ContarAnexosAsync(item.Rcl);

                resultados.Add(rclResumo);
            }

            return resultados;
        }
        public async Task<List<DTOTipoServico>> ObterServicoAsync()
        {
            return await _registroClinicoRepository.ObterServicoAsync();
        }

        public async Task<List<DTOTipoClassificacao>> ObterClassificacaoAsync()
        {
            return await _registroClinicoRepository.ObterClassificacaoAsync();
        }

        public List<DTOTipoEspecialidade> ObterEspecialidade()
        {
            return DTOTipoEspecialidade.ObterTodos();
        }

        public async Task<List<DTORegistrosMaisUsados>> BuscarRegistrosMaisUsadosAsync(int? pacReg, int? psvCod)
        {
            return await _registroClinicoRepository.BuscarRegistrosMaisUsadosAsync(pacReg, psvCod);
        }
        public async Task<List<DTORegistrosFavoritos>> BuscarRegistrosFavoritosAsync(int psvCod, string registroTranscricaoAudio = "N")
        {
            // The lookup is keyed by the logged-in user's login.
            return await _registroClinicoRepository.BuscarRegistrosFavoritosAsync(_requestContext.ClaimSmart.Usuario, registroTranscricaoAudio);
        }

        public async Task<List<DTORegistrosNovo>> BuscarRegistrosNovoSmkAsync(int psvCod, string tipoSmk, string smkNome, string registroTranscricaoAudio = "N")
        {
            return await _registroClinicoRepository.BuscarRegistrosNovoSmkAsync(psvCod, tipoSmk, smkNome, registroTranscricaoAudio);
        }

        /// <summary>
        /// Returns true when the record is missing or RclBloqueio is not "S". A locked record is
        /// readable only by its RclMed provider or by the login stored in RclUsrLoginLibAuto. A
        /// user with no user row is refused.
        /// </summary>
        public async Task<bool> ValidarAcessoLaudoBloqueadoAsync(DTORclPkRequest dtoRclPkRequest)
        {
            var rcl = await _registroClinicoRepository.BuscarRclParaValidacaoBloqueioAsync(dtoRclPkRequest);

            if (rcl == null)
                return true;

            if (rcl.RclBloqueio != "S" || string.IsNullOrEmpty(rcl.RclBloqueio))
                return true;

            var usuario = await _registroClinicoRepository.BuscarUsuarioPorLoginAsync(_requestContext.ClaimSmart.Usuario);
            if (usuario == null)
                return false;

            if ((rcl.RclMed == usuario.UsrPsv) || (rcl.RclUsrLoginLibAuto == _requestContext.ClaimSmart.Usuario))
                return true;

            return false;
        }
        public async Task<bool> VerificarHabilitacaoPrestadorAsync(string smkTipo, string smkCod)
        {
            var psv = await _registroClinicoRepository.BuscarPrestadorPorUsuarioAsync(_requestContext.ClaimSmart.Usuario);
            // A user who is not a provider is treated as enabled.
            if (psv == null)
                return true;

            return await _registroClinicoRepository.VerificarHabilitacaoPrestadorAsync(psv.PsvCod, smkTipo, smkCod);
        }
        /// <summary>
        /// Each type maps to two INI keys. An error is raised only when both values are empty, so
        /// one empty code still reaches the repository.
        /// </summary>
        public async Task<List<DTOHistoricoRegistroClinico>> ObterHistoricoAsync(string tipo, int pacReg, DateTime? dataInicio, DateTime? dataFim)
        {
            if (pacReg == 0)
                throw new SmartWarningException("Informe um paciente.");

            if (tipo != "ANAMNESE" && tipo != "HISTORICO_SAUDE")
                throw new SmartWarningException("Tipo de histórico inválido.");

            string rcl_cod = "";
            string tp_cod = "";

            if (tipo == "ANAMNESE")
            {
                rcl_cod = await _ini.GetIni("CONSULT", "CDANAMNESE");
                tp_cod = await _ini.GetIni("CONSULT", "CDANAMNETP");
            }
            else if (tipo == "HISTORICO_SAUDE")
            {
                rcl_cod = await _ini.GetIni("CONSULT", "CDHISTSAUD", "");
                tp_cod = await _ini.GetIni("CONSULT", "CDHISTSATP", "");
            }

            if (rcl_cod == "" && tp_cod == "")
                throw new SmartWarningException("Necessário configurar no INI os formulários padrões de anamnese e historico de atendimento.");

            return await _registroClinicoRepository.ObterHistoricoAsync(tipo, pacReg, dataInicio, dataFim, rcl_cod, tp_cod);
        }

        public async Task<DTOHistoricoRegistroClinicoPaginado> ObterHistoricoPacientePaginadoAsync(
            int pacReg, int page, int pageSize, DateTime? dtIni, DateTime? dtFin)
        {
            if (pacReg == 0)
                throw new SmartWarningException("Informe um paciente.");

            return await _registroClinicoRepository.ObterHistoricoPacientePaginadoAsync(
                pacReg, page, pageSize, dtIni, dtFin);
        }

        /// <summary>
        /// Keys that match no record are skipped, so the result can be shorter than the input;
        /// input order is kept.
        /// </summary>
        public async Task<List<DTORegistroClinico>> ObterLaudoRegistroClinicoAsync(List<DTORegistroClinico> registros)
        {
            var resultados = new List<DTORegistroClinico>();
            var laudoService = _serviceProvider.GetRequiredService<ILaudoService>();

            foreach (var registro in registros)
            {
                var rcl = await _registroClinicoRepository.BuscarRclPorDtoAsync(registro);

                if (rcl != null)
                {
                    var dtoRegistroClinico = RclDTORegistroClinico.ToDto(rcl);
                    var smk = await _descritorRepository.BuscarSmkLdPorCodETipoAsync(rcl.RclCod, rcl.RclTpcod);
                    dtoRegistroClinico.SmkLd = smk;
                    dtoRegistroClinico.atrs = await _descritorService.ObterAtributosRclAsync(rcl.RclCod, rcl.RclTpcod);
                    // The report is processed after SmkLd and attributes are set, so the report
                    // handler can use them.
                    dtoRegistroClinico = await laudoService.TrataLaudoProntuario(dtoRegistroClinico);
                    resultados.Add(dtoRegistroClinico);
                }
            }

            return resultados;
        }

        public async Task<string?> ObterPdfNexodataAsync(DTOImpressao dtoImpressao)
        {
            var rcl = await _registroClinicoRepository.BuscarRclParaNexodataAsync(dtoImpressao);

            if (rcl == null)
                return null;

            // A null id is not caught by this comparison and reaches the lookup as 0 through the
            // ?? operator.
            if (rcl.RclCodIntegraNexodata <= 0)
                return null;

            var nexoDoc = await _registroClinicoRepository.BuscarNexoDocPorIdAsync(rcl.RclCodIntegraNexodata ?? 0);

            if (nexoDoc?.NexoDocPdf != null)
                return Convert.ToBase64String(nexoDoc.NexoDocPdf);

            return null;
        }

        public async Task<DTOCdg> ObterPdfCdgAsync(DTOCdg dtoCdgPk)
        {
            // A non-positive series means no signed document exists. The same warning is raised
            // for a missing CDG or CAX row.
            if (dtoCdgPk.CdgSerie <= 0)
                throw new SmartWarningException("O laudo especificado ainda não foi assinado");

            var cdg = await _registroClinicoRepository.BuscarCdgAsync(dtoCdgPk.CdgSerie, dtoCdgPk.CdgNum);

            if (cdg == null)
                throw new SmartWarningException("O laudo especificado ainda não foi assinado");

            if (cdg.CdgCaxId != null && cdg.CdgCaxId > 0)
            {
                var cax = await _registroClinicoRepository.BuscarCaxPorIdAsync(cdg.CdgCaxId ?? 0);
                if (cax == null)
                    throw new SmartWarningException("O laudo especificado ainda não foi assinado");

                var cdgEmCax = await _registroClinicoRepository.BuscarCdgEmCaxAsync(cax, (short?)dtoCdgPk.CdgSerie, dtoCdgPk.CdgNum);
                return CdgDTOCdg.ToDto(cdgEmCax);
            }

            return CdgDTOCdg.ToDto(cdg);
        }

        public async Task<DTORegistroClinico> ObterDadosParaNovoRegistroAsync(int pacReg, string smkCod, string smkTipo, short? hspNum)
        {
            // Any non-empty message from the age check blocks creation of the record.
            string mensagem = await _verificaIdadeExame.VerificaIdadeExameAsync(pacReg, smkCod, smkTipo, hspNum, "");

            if (!string.IsNullOrEmpty(mensagem))
            {
                throw new SmartWarningException(mensagem);
            }

            var resultado = new DTORegistroClinico();

            var dados = await _registroClinicoRepository.BuscarLdfPorSmkAsync(smkCod);

            var queryQrySmk = await _registroClinicoRepository.BuscarSmkPorCodigoAsync(smkCod, smkTipo);

            if (dados != null)
            {
                // Placeholder passes run in order: patient data, generic data for the user, and
                // DCE blocks only when "DCE-" appears. Unfilled fields are removed only after all
                // passes, and the conversion to Syncfusion's format comes last.
                dados.LdfTxt = await _laudoRtf.CarregaDadosPacienteNoRtf(dados.LdfTxt!, pacReg);
                dados.LdfTxt = await _laudoRtf.CarregaDadosGenericosNoRtf(dados.LdfTxt!, _requestContext.ClaimSmart.Usuario);
                if (dados.LdfTxt?.Contains("DCE-") ?? false)
                {
                    // The DCE pass uses the SMK's own type when found, the unit's current time,
                    // and 0 for a missing hospitalization.
                    dados.LdfTxt = await _laudoRtf.CarregaDceRtf(dados.LdfTxt!, pacReg, queryQrySmk?.SmkTipo ?? smkTipo, smkCod, await _fusoHorario.ObterHoraUnidade(), hspNum ?? 0);
                }
                dados.LdfTxt = _laudoRtf.RemoverCamposNaoPreenchidos(dados.LdfTxt!);
                dados.LdfTxt = _syncFusion.ConverteRtfPbToSyncfusion(dados.LdfTxt);
                resultado.SfdtText = dados.LdfTxt;
            }

            resultado.SmkLd = queryQrySmk?.SmkLd;
            // The record type falls back to the requested smkTipo when no SMK row is found.
            resultado.RclTpcod = queryQrySmk?.SmkTipo ?? smkTipo;
            resultado.RclCod = smkCod;
            resultado.RclPac = pacReg;
            resultado.RclIndSigiloso = queryQrySmk?.SmkIndSigiloso;

            // Attributes are read with the requested smkTipo, not the type resolved from the SMK
            // row.
            resultado.atrs = await _descritorService.ObterAtributosRclAsync(smkCod, smkTipo);

            return resultado;
        }

        public Task<string> GetNewRclLdDiversosAsync(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr)
        {
            return Task.FromResult(string.Empty);
        }

        public async Task<string> GetRclTxtLaudoFormularioAsync(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr)
        {
            return await _registroClinicoRepository.GetRclTxtLaudoFormularioAsync(rclPac, rclTpCod, rclCod, rclDthr);
        }

        /// <summary>
        /// Returns no values when the SMK has no DAAI attributes, when there is no RDA report, or
        /// when form text other than "!" is already saved, so saved content is never overwritten.
        /// Otherwise the JSON report is flattened into path/value points.
        /// </summary>
        public async Task<List<DTOValorDaaiFormulario>> BuscarValoresDaaiFormularioAsync(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr)
        {
            var resultado = new List<DTOValorDaaiFormulario>();

            // Obter atributos DAAI com tipo de atributo via Repository
            var atributos = await _registroClinicoRepository.BuscarAtrDaaiFormularioAsync(rclTpCod, rclCod);
            if (atributos.Count == 0)
                return resultado;

            // Obter resultado JSON do RDA
            var rda = await _registroClinicoRepository.BuscarRdaPorChaveAsync(rclPac, rclTpCod, rclCod, rclDthr);
            if (rda == null || string.IsNullOrWhiteSpace(rda.RdaReport))
                return resultado;

            // Se o texto do formulário já estiver preenchido, preservar o que já foi salvo
            var rclTxtSalvo = await _registroClinicoRepository.GetRclTxtLaudoFormularioAsync(rclPac, rclTpCod, rclCod, rclDthr);
            if (!string.IsNullOrWhiteSpace(rclTxtSalvo) && rclTxtSalvo.Trim() != "!")
                return resultado;

            var pontos = DaaiFormularioHelper.AchatarJson(rda.RdaReport);

            foreach (var atributo in atributos)
            {
                var apiDePara = atributo.dscDes;
                if (string.IsNullOrWhiteSpace(apiDePara))
                    continue;

                // Matching is an ordinal prefix test. With prefix "p.q", points "p.q1" = "x" and
                // "p.q2" = "y" both match and give "x\r\ny". Blank values are dropped, and an
                // attribute with no values adds no entry.
                var valores = pontos
                    .Where(p => p.path.StartsWith(apiDePara, StringComparison.Ordinal))
                    .Select(p => p.valueStr)
                    .Where(v => !string.IsNullOrWhiteSpace(v))
                    .ToList();

                if (valores.Count == 0)
                    continue;

                resultado.Add(new DTOValorDaaiFormulario
                {
                    DscCod = atributo.dscCod,
                    AtrNum = atributo.atrNum,
                    AtrTipo = atributo.atrTipo,
                    Valor = string.Join("\r\n", valores)
                });
            }

            return resultado;
        }
        public async Task<string> GetRclTxtLaudoFormularioUltimoAsync(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr)
        {
            return await _registroClinicoRepository.GetRclTxtLaudoFormularioUltimoAsync(rclPac, rclTpCod, rclCod, rclDthr);
        }
        public async Task<string?> BuscarValorAtributoFiguraAsync(int dscCod, int atrNum, int rclPac, string rclTpCod, string rclCod, DateTime rclDthr)
        {
            return await _registroClinicoRepository.BuscarResultadoAtributoAsync(dscCod, atrNum, rclPac, rclTpCod, rclCod, rclDthr);
        }

        public async Task<bool> VerificaAnexoRclAsync(DTORclPkRequest dtoRcl)
        {
            return await _registroClinicoRepository.VerificaAnexoRclAsync(dtoRcl);
        }

        /// <summary>
        /// Returns false only when the record has an OS, its linked budget has a payment status,
        /// and that status is not executable ("S"). A missing record or budget passes.
        /// </summary>
        public async Task<bool> ValidarPgtoRclAsync(DTORclPkRequest dtoRcl)
        {
            var query = await _registroClinicoRepository.BuscarRclPorChaveAsync(dtoRcl.rclPac, dtoRcl.rclTpCod, dtoRcl.rclCod, dtoRcl.rclDthr);

            if (query == null)
                return true;

            if (query.RclOsm > 0)
            {
                var orc = await _orcamentoService.ObterOrcamentoVinculadoPexRclAsync(
                    (short)query.RclOsmSerie!,
                    query.RclOsm!.Value,
                    query.RclCod,
                    query.RclTpcod
                );
                // A null status or a failed status lookup does not block.
                if (orc.OrpNum > 0 && orc.OrpPgtCodStatus != null)
                {
                    var statusPgtOrc = await _orcamentoService.StatusPgtoOrcAsync(orc.OrpPgtCodStatus);
                    if (statusPgtOrc != null && statusPgtOrc.Executavel != "S")
                        return false;
                }
            }

            return true;
        }

        public async Task<List<OdontoPlanoRclDto>> BuscarIdsOdontoPlanoRclPorChaveRclAsync(DTORclPkRequest pkRcl)
        {
            var lista = await _registroClinicoRepository.BuscarOdontoPlanoRclPorChaveAsync(pkRcl);

            var result = new List<OdontoPlanoRclDto>();
            foreach (var item in lista)
            {
                result.Add(new OdontoPlanoRclDto
                {
                    Id = item.Id,
                    PlanoCod = item.PlanoCod
                });
            }
            return result;
        }
        public async Task<List<DTOFilaDeEsperaGrupo>> BuscarFilaDeEsperaGrupoAsync(DTORegistrosPaciente registroClinico)
        {
            // Any repository failure is rethrown as a SmartWarningException that carries only the
            // original message text.
            try
            {
                return await _registroClinicoRepository.BuscarFilaDeEsperaGrupoAsync(registroClinico);
            }
            catch (Exception ex)
            {

                throw new SmartWarningException("Erro ao buscar fila de espera do grupo: " + ex.Message);
            }
        }
        /// <summary>
        /// Each flag is true only when its preference row exists with value "S"; a missing row
        /// reads as false.
        /// </summary>
        public async Task<DTOUsrPreferenciasRclSalvar> ObterPreferenciasRclUsrAsync(string usrLogin)
        {
            var registros = await _registroClinicoRepository.BuscarPreferenciasRclUsrAsync(usrLogin);
            return new DTOUsrPreferenciasRclSalvar
            {
                UsrLogin = usrLogin,
                LiberarLaudo = registros.Find(x => x.IniCod == "USR_LIBLD")?.IniValor == "S",
                CertificarLaudo = registros.Find(x => x.IniCod == "USR_CERTLD")?.IniValor == "S",
                BloquearLaudo = registros.Find(x => x.IniCod == "USR_BLQLD")?.IniValor == "S"
            };
        }

        public async Task<string> GetNewRclLdDiversos(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr)
        {
            List<DTOAtributosDescritor> ldDiversos = new();

            var queryPisLd = await _registroClinicoRepository.BuscarLdfPorSmkAsync(rclCod);

            if (queryPisLd != null)
            {
                var atributos = Descritor.SplitAtr("03", queryPisLd.LdfTxt!, false);
                var valoresVdf = await GetValoresVdf(rclPac, rclTpCod, rclCod);
            }
            return "";
        }

        /// <summary>
        /// Keeps the patient's VDF attributes whose dsc_cod equals a DicDsc of the SMK. The outer
        /// loop runs over the DIC rows, so results follow DIC order and repeat if codes repeat. The
        /// list is empty when the patient has no VDF row.
        /// </summary>
        private async Task<List<DTOAtributosDescritor>> GetValoresVdf(int rclPac, string rclTpCod, string rclCod)
        {
            List<DTOAtributosDescritor> resultados = new List<DTOAtributosDescritor>();
            var queryVdf = await _registroClinicoRepository.BuscarVdfPorPacienteAsync(rclPac);

            var query_dic = await _registroClinicoRepository.BuscarDicsPorSmkAsync(rclTpCod, rclCod);

            if (queryVdf != null)
            {
                var atributos = Descritor.SplitAtr("03", queryVdf.VdfTxt!, true);
                for (int j = 0; j < query_dic.Count; j++)
                {
                    for (int i = 0; i < atributos.Count; i++)
                    {
                        if (atributos[i].dsc_cod == query_dic[j].DicDsc)
                        {
                            resultados.Add(atributos[i]);
                        }
                    }
                }
            }
            return resultados;
        }

        /// <summary>
        /// Busca o laudo RTF do registro clínico.
        /// </summary>
        public async Task<string> GetRclTxtLaudoFormulario(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr)
        {
            return await _registroClinicoRepository.GetRclTxtLaudoFormularioAsync(rclPac, rclTpCod, rclCod, rclDthr);
        }

        /// <summary>
        /// Busca o laudo RTF do último registro clínico do mesmo grupo de checagem.
        /// </summary>
        public async Task<string> GetRclTxtLaudoFormularioUltimo(int rclPac, string rclTpCod, string rclCod, DateTime rclDthr)
        {
            return await _registroClinicoRepository.GetRclTxtLaudoFormularioUltimoAsync(rclPac, rclTpCod, rclCod, rclDthr);
        }
    }
}
