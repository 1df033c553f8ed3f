/*
 * Acts as the entry point for prescription work: the constructor builds one set of helper services
 * that share the repository and configuration, command calls are forwarded to the command helper,
 * and reads are handled here. Search draws on an in-memory list built from two repository queries
 * and stored under a single cache key. When that list has no match, search queries the database
 * directly, and each item is then flagged against the keys returned by the most-used query helper.
 * History reads load each record header, its items, and names looked up by item type, and the
 * single-record path also merges external prescription data into the items. The public fields
 * receitaExterna and codIntegraNexodata are read when GravarReceitaAsync and NovaApmAsync run, so
 * they must be set before those calls.
 */
using Smart.Application.DTO.Prescricao;
using Smart.Application.DTO.RegistroClinico;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Interfaces.Services;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Domain.Entities;

using Microsoft.Extensions.Caching.Memory;

using Smart.Application.Services.Cadastros;
using Smart.Application.Services.Clinico.Prescricao;

namespace Smart.Application.Services.Clinico
{
    public class PrescricaoService
    {
        private readonly IPrescricaoRepository _prescricaoRepository;
        private readonly IRequestContext _requestContext;
        private readonly Ini _ini;
        private readonly FusoHorario _fusoHorario;
        private readonly Auditoria _auditoria;
        private readonly IUnitOfWork _unitOfWork;
        private readonly ControleDeAcessoService _controleDeAcessoService;
        private readonly GratuidadeService _gratuidadeRepository;
        private readonly AlergiaService _alergiaService;
        private readonly IMemoryCache _memoryCache;
        private readonly ISuporteClinicoService _suporteClinico;
        private readonly PrescricaoValidacaoClinicaService _validacaoClinicaService;
        private readonly PrescricaoExpansaoService _expansaoService;
        private readonly PrescricaoResumoService _resumoService;
        private readonly PrescricaoDoseService _doseService;
        private readonly PrescricaoConversorDadoService _conversorDadoService;
        private readonly PrescricaoTextoService _textoService;
        private readonly PrescricaoComandoService _comandoService;
        private readonly PrescricaoMaisUsadosConsultaService _maisUsadosConsultaService;
        private readonly PrescricaoMaisUsadosComandoService _maisUsadosComandoService;

        /// <summary>
        /// These mutable public fields are passed to the command helper on every save or record
        /// creation. A value set by one caller therefore affects every later call made on this
        /// instance.
        /// </summary>
        public bool receitaExterna = false;
        public int codIntegraNexodata = 0;

        /// <summary>
        /// This is one fixed key with no user or request part, so every caller sharing this memory
        /// cache receives the same list.
        /// </summary>
        private const string CACHE_KEY = "busca_rapida_global";

        public PrescricaoService(
            IPrescricaoRepository prescricaoRepository,
            IRequestContext requestContext,
            Ini ini,
            FusoHorario fusoHorario,
            ControleDeAcessoService controleDeAcessoService,
            Auditoria auditoria,
            IUnitOfWork unitOfWork,
            GratuidadeService gratuidadeRepository,
            AlergiaService alergiaService,
            IMemoryCache memoryCache,
            ISuporteClinicoService suporteClinico
        )
        {
            _prescricaoRepository = prescricaoRepository;
            _requestContext = requestContext;
            _ini = ini;
            _fusoHorario = fusoHorario;
            _auditoria = auditoria;
            _unitOfWork = unitOfWork;
            _controleDeAcessoService = controleDeAcessoService;
            _gratuidadeRepository = gratuidadeRepository;
            _alergiaService = alergiaService;
            _memoryCache = memoryCache;
            _suporteClinico = suporteClinico;
            // The construction order matters. Validation, expansion, dose and text helpers must
            // exist before the command helper receives them, the data converter before the text
            // helper, and the query helper before the most-used command helper. Because these
            // helpers are created with new rather than injected, each PrescricaoService instance
            // owns its own set.
            _validacaoClinicaService = new PrescricaoValidacaoClinicaService(_prescricaoRepository, _ini, _suporteClinico);
            _expansaoService = new PrescricaoExpansaoService(_prescricaoRepository, _ini);
            _resumoService = new PrescricaoResumoService();
            _doseService = new PrescricaoDoseService(_prescricaoRepository);
            _conversorDadoService = new PrescricaoConversorDadoService(_prescricaoRepository);
            _textoService = new PrescricaoTextoService(_prescricaoRepository, _ini, _conversorDadoService);
            _comandoService = new PrescricaoComandoService(_prescricaoRepository, _requestContext, _ini, _fusoHorario, _controleDeAcessoService, _auditoria, _unitOfWork, _alergiaService, _validacaoClinicaService, _expansaoService, _doseService, _textoService);
            _maisUsadosConsultaService = new PrescricaoMaisUsadosConsultaService(_prescricaoRepository, _requestContext, _ini, _resumoService);
            _maisUsadosComandoService = new PrescricaoMaisUsadosComandoService(_prescricaoRepository, _unitOfWork, _auditoria, _maisUsadosConsultaService);
        }

        public async Task<List<DTOItemBusca>> ObterCacheAsync()
        {
            // On a hit, the stored list instance itself is returned. Callers that change its items
            // would change what every later caller sees, which is why BuscarAsync maps items
            // before flagging them.
            if (_memoryCache.TryGetValue(CACHE_KEY, out List<DTOItemBusca>? cache))
            {
                return cache!;
            }

            var bul = await _prescricaoRepository.ObterBulAsync();
            var adp = await _prescricaoRepository.ObterAdpAsync();

            // The bul rows come before the adp rows. Unfiltered search and the 50-item cap in
            // BuscarAsync both follow this order.
            var novoCache = bul.Concat(adp).ToList();

            // The entry is evicted after 20 minutes without a read, and in any case 2 hours after
            // it was built. Repository changes therefore appear in search within 2 hours at most.
            _memoryCache.Set(CACHE_KEY, novoCache,
                new MemoryCacheEntryOptions
                {
                    SlidingExpiration = TimeSpan.FromMinutes(20),
                    AbsoluteExpirationRelativeToNow = TimeSpan.FromHours(2)
                });

            return novoCache;
        }

        public async Task<List<DTOItemBusca>> BuscarAsync(string filtro)
        {
            var cache = await ObterCacheAsync();

            // A null or whitespace filter returns the first 50 cached items. Otherwise Nome is
            // matched as a case-insensitive substring. The cap applies before sorting: with 80
            // matches for "dip", the 50 kept are the first ones in cache order, not the first 50
            // alphabetically.
            var resultado = string.IsNullOrWhiteSpace(filtro)
                ? cache.Take(50).ToList()
                : cache
                    .Where(x => x.Nome.Contains(filtro, StringComparison.OrdinalIgnoreCase))
                    .Take(50)
                    .ToList();

            // The direct database search runs only when nothing matched. It also runs when the
            // filter is blank and the cached list is empty, and in that case it receives the blank
            // filter.
            if (!resultado.Any())
            {
                resultado = await _prescricaoRepository.BuscarDiretoBancoAsync(filtro);
            }

            // The keys are fetched once per search and then tested for each item using the key
            // built from TipoItem and Codigo.
            var chavesMaisUsados = await _maisUsadosConsultaService.ObterChavesPropriasAsync();

            // Items pass through the summary helper before MaisUsado is written. If that helper
            // returns new instances, the flags land on the returned objects and not on the cached
            // ones.
            var retorno = resultado
                .Select(_resumoService.ClonarItemBuscaParaExibicao)
                .ToList();

            retorno.ForEach(item =>
            {
                item.MaisUsado = chavesMaisUsados.Contains(PrescricaoMaisUsadosConsultaService.MontarChave(item.TipoItem, item.Codigo));
            });

            // Sorting by Tipo and then Nome happens after truncation, so it orders only the items
            // already kept.
            return retorno
                .OrderBy(x => x.Tipo)
                .ThenBy(x => x.Nome)
                .ToList();
        }

        public async Task<List<DTOItemBusca>> ListarMaisUsadosAsync()
        {
            // The most-used list is resolved against the same cached search list, so it can lag
            // behind the repository by up to the cache lifetime.
            var cache = await ObterCacheAsync();
            return await _maisUsadosConsultaService.ListarAsync(cache);
        }

        public Task MarcarMaisUsadoAsync(DTOMaisUsadoChave chave) => _maisUsadosComandoService.MarcarAsync(chave);
        public Task<bool> DesmarcarMaisUsadoAsync(DTOMaisUsadoChave chave) => _maisUsadosComandoService.DesmarcarAsync(chave);

        public async Task<List<DTOHistoricoPrescricao>?> ListarHistoricoAsync(
            int pacReg,
            DateTime? dtIni = null,
            DateTime? dtFin = null)
        {
            // The repository result, including a null result, is returned unchanged. Both date
            // bounds are optional.
            return await _prescricaoRepository.BuscarHistoricoResumoAsync(pacReg, dtIni, dtFin);
        }

        public async Task<DTOHistoricoPrescricaoPaginado?> ListarHistoricoPaginadoAsync(
            int pacReg,
            int page,
            int pageSize,
            DateTime? dtIni = null,
            DateTime? dtFin = null)
        {
            // Paging arguments are passed straight through, and no checks on page or pageSize are
            // made here.
            return await _prescricaoRepository.BuscarHistoricoResumoPaginadoAsync(pacReg, page, pageSize, dtIni, dtFin);
        }

        public async Task<DTORegistrosPaciente?> BuscaPscByApmAsync(DTOHistoricoPrescricao historico)
        {
            var dadosApm = await _prescricaoRepository.BuscarApmComPsvPorIdAsync(
                historico.ApmNum,
                historico.ApmPac,
                historico.ApmHsp);

            // A missing record header ends the call with null before any item queries run.
            if (dadosApm.Apm == null)
                return null;

            var rclResumo = _resumoService.CriarResumoApmBase(dadosApm.Apm, dadosApm.UsuNom, dadosApm.PsvNom);
            // The signer and signing timestamp are not arguments of CriarResumoApmBase, so they
            // are copied onto the summary separately.
            rclResumo.ApmAssinante = dadosApm.ApmAssinante;
            rclResumo.ApmCdgDthr = dadosApm.ApmCdgDthr;

            List<Psc> resultPsc = await _prescricaoRepository.BuscarPscsPorApmAsync(historico.ApmNum, historico.ApmPac, historico.ApmHsp);

            // Item types M and X get bul names by PscCod, and only type M is checked for Mav
            // codes. Types A, D, P and E get adp names by type and PscAdp pair, and only when
            // PscAdp is non-empty.
            var bulNomes = await _prescricaoRepository.BuscarBulNomesAsync(resultPsc.Where(p => p.PscTip == "M" || p.PscTip == "X").Select(p => p.PscCod));
            var codigosMedicamentosMav = await _prescricaoRepository.BuscarCodigosMedicamentosMavAsync(resultPsc.Where(p => p.PscTip == "M").Select(p => p.PscCod));
            var adpNomes = await _prescricaoRepository.BuscarAdpNomesAsync(resultPsc.Where(p => (p.PscTip == "A" || p.PscTip == "D" || p.PscTip == "P" || p.PscTip == "E") && !string.IsNullOrEmpty(p.PscAdp)).Select(p => (p.PscTip, p.PscAdp!)));

            // This path passes true as the second argument, while ListarPscPacienteAsync passes
            // false for the same helper.
            rclResumo.PscItem = _resumoService.CriarItensResumoPsc(resultPsc, true, bulNomes, adpNomes, codigosMedicamentosMav);

            // ApmCodIntegraNexodata is nullable, so both null and zero skip the external receipt
            // merge.
            if (dadosApm.Apm.ApmCodIntegraNexodata > 0)
            {
                var mevoList = await _prescricaoRepository.BuscarNexoReceitasAsync(dadosApm.Apm.ApmCodIntegraNexodata.Value);
                var iConsultorios = rclResumo.PscItem.Where(psc => psc.PscTip != "I" && psc.PscCodIntegraNexodata > 0).ToList();

                for (int i = 0; i < iConsultorios.Count; i++)
                {
                    var psc = iConsultorios[i];
                    // Every occurrence of "Medicamento:" is removed, case-insensitively, before
                    // trimming. For example, "Medicamento: Dipirona 500mg" becomes "Dipirona
                    // 500mg".
                    var descricaoPsc = psc.PscTxt?.Replace("Medicamento:", "", StringComparison.OrdinalIgnoreCase).Trim();

                    // The first receipt matches if its trimmed label equals the description, or if
                    // the description contains the label; both checks ignore case. A label
                    // "Dipirona" therefore matches "Dipirona 500mg".
                    var nexo = mevoList.FirstOrDefault(mevo =>
                        string.Equals(mevo.NexoReceitaLabel?.Trim(), descricaoPsc, StringComparison.OrdinalIgnoreCase)
                        || (!string.IsNullOrWhiteSpace(mevo.NexoReceitaLabel) && descricaoPsc?.Contains(mevo.NexoReceitaLabel.Trim(), StringComparison.OrdinalIgnoreCase) == true));

                    // When no label matches, the receipt at the same position is used instead. A
                    // receipt already matched by another item can be taken again here.
                    if (nexo == null)
                        nexo = mevoList.ElementAtOrDefault(i);

                    // Items with no match and no receipt at their position keep their existing
                    // posology, quantity and unit values.
                    if (nexo != null)
                    {
                        psc.PscMevoPosologia = nexo.NexoReceitaPosologia;
                        psc.PscMevoQuantidade = nexo.NexoReceitaQuantidade;
                        psc.PscMevoUnidade = nexo.NexoReceitaUnidade;
                    }
                }
            }

            return rclResumo;
        }

        public async Task<List<DTORegistrosPaciente>> ListarPscPacienteAsync(DTORclFiltro dtoRclFiltro)
        {
            var tipoServico = dtoRclFiltro.TipoServico.Select(x => x.Codigo).ToList();
            var tipoPrestador = dtoRclFiltro.Prestador.Select(x => x.Codigo).ToList();
            var tipoClassificacao = dtoRclFiltro.TipoClassificacao.Select(x => x.Codigo).ToList();
            var tipoEspecialidade = dtoRclFiltro.TipoEspecialidade.Select(x => x.Codigo).ToList();
            var tipoServReg = dtoRclFiltro.TipoServReg;

            var resultados = new List<DTORegistrosPaciente>();

            // This overwrites rclCod on the caller's filter object with a configuration value,
            // falling back to "???", whenever the service codes include "ATD".
            if (tipoServico.Contains("ATD"))
            {
                dtoRclFiltro.rclCod = await _ini.GetIni("CONSULT", "SMK_ATEST", "???");
            }

            // Only patient and date range are filtered in the query. Prestador and specialty
            // filters are applied in memory afterwards.
            List<(Apm Apm, string PsvNom, string UsuNom, int PsvTipCod, string PsvEspTrb)> resultApms =
                await _prescricaoRepository.BuscarApmsComPsvAsync(
                    dtoRclFiltro.rclPac,
                    dtoRclFiltro.rclDthrInicio,
                    dtoRclFiltro.rclDthrFim);

            // An empty code list means no filtering on that field, so every record returned by the
            // query passes.
            if (tipoPrestador.Count > 0)
            {
                resultApms = resultApms
                    .Where(x => tipoPrestador.Contains(x.PsvTipCod))
                    .ToList();
            }

            // The specialty value is trimmed before comparison. A record with a null specialty
            // passes only if the list contains null.
            if (tipoEspecialidade.Count > 0)
            {
                resultApms = resultApms
                    .Where(x => tipoEspecialidade.Contains(x.PsvEspTrb?.Trim()))
                    .ToList();
            }

            // Each record costs four sequential repository calls (items, bul names, Mav codes, adp
            // names). For example, 30 records need 120 awaited round trips.
            foreach (var item in resultApms)
            {
                var rclResumo = _resumoService.CriarResumoApmBase(item.Apm, item.UsuNom, item.PsvNom);

                List<Psc> resultPsc = await _prescricaoRepository.BuscarPscsPorApmAsync(item.Apm.ApmNum, item.Apm.ApmPac, item.Apm.ApmHsp);

                var bulNomesList = await _prescricaoRepository.BuscarBulNomesAsync(resultPsc.Where(p => p.PscTip == "M" || p.PscTip == "X").Select(p => p.PscCod));
                var codigosMedicamentosMavList = await _prescricaoRepository.BuscarCodigosMedicamentosMavAsync(resultPsc.Where(p => p.PscTip == "M").Select(p => p.PscCod));
                var adpNomes = await _prescricaoRepository.BuscarAdpNomesAsync(resultPsc.Where(p => (p.PscTip == "A" || p.PscTip == "D" || p.PscTip == "P" || p.PscTip == "E") && !string.IsNullOrEmpty(p.PscAdp)).Select(p => (p.PscTip, p.PscAdp!)));

                // Unlike BuscaPscByApmAsync, this path passes false and does not merge external
                // receipt data.
                rclResumo.PscItem = _resumoService.CriarItensResumoPsc(resultPsc, false, bulNomesList, adpNomes, codigosMedicamentosMavList);

                resultados.Add(rclResumo);
            }

            return resultados;
        }

        public string MontarDescricaoPsc(string? tpRec, string? pscTxt)
        {
            return _resumoService.MontarDescricaoPsc(tpRec, pscTxt);
        }

        public async Task<List<DTOPscResumo>?> BuscarPrescricaoAsync(
            int? apmPac,
            int? apmHsp,
            int? apmNum)
        {
            return await _prescricaoRepository.BuscarPrescricaoAsync(apmPac, apmHsp, apmNum);
        }

        public Task<DTOIniciarApmResponse> VerificarApmAsync(DTOIniciarApmRequest request) => _comandoService.VerificarApmAsync(request);

        /// <summary>
        /// The current values of receitaExterna and codIntegraNexodata are captured when this call
        /// is made.
        /// </summary>
        public Task<bool> GravarReceitaAsync(DTOPscResumo[] itens,
                                             short? apmNumExistente = null,
                                             DTOAberturaApm? aberturaApm = null,
                                             bool ignorarAvisos = false,
                                             DTOPscResumo[]? itensExcluidos = null)
            => _comandoService.GravarReceitaAsync(itens, receitaExterna, codIntegraNexodata, apmNumExistente, aberturaApm, ignorarAvisos, itensExcluidos);

        public Task<bool> ExcluirItemReceitaAsync(DTOPscResumo dtoPscResumo) => _comandoService.ExcluirItemReceitaAsync(dtoPscResumo);

        public Task<short> SuspenderItensAsync(DTOSuspenderPrescricao dto) => _comandoService.SuspenderItensAsync(dto);

        public Task InvalidarAssinaturaAsync(int apmPac, short apmHsp, short apmNum)
            => _comandoService.InvalidarAssinaturaAsync(apmPac, apmHsp, apmNum);

        public Task<bool> ExigeJustificativaSuspensaoAsync() => _comandoService.ExigeJustificativaSuspensaoAsync();

        public Task<DTOConfigItemExtra> ObterConfigItemExtraAsync() => _comandoService.ObterConfigItemExtraAsync();

        /// <summary>
        /// The same public fields are passed here, along with null as the final argument to the
        /// command helper.
        /// </summary>
        public Task<Apm> NovaApmAsync(int pacReg, int hspNum, int psvCod, bool buscaHsp = false) =>
            _comandoService.NovaApmAsync(pacReg, hspNum, psvCod, receitaExterna, codIntegraNexodata, buscaHsp, null);

        public async Task<string> MontarTextoReceitaImpressaoAsync(Psc psc)
        {
            // The text helper receives null as its second argument on this path.
            return await _textoService.MontarTextoReceitaImpressaoAsync(psc, null);
        }

        public async Task<string?> ObterPscTxtMedicamentoAsync(Psc psc, Bul bul)
        {
            return await _textoService.ObterPscTxtMedicamentoAsync(psc, bul);
        }

        public async Task<string> ConverterDadoPrescricaoAsync(string p_pscdado, string p_psctpdado)
        {
            return await _conversorDadoService.ConverterDadoPrescricaoAsync(p_pscdado, p_psctpdado);
        }

        public async Task<List<DTOAdpResumo>> BuscarAdpAsync()
        {
            return await _prescricaoRepository.BuscarAdpListaAsync();
        }

        public async Task<List<DTOGrupoEsquema>> BuscarGruposEsquemaAsync()
        {
            return await _prescricaoRepository.BuscarGruposEsquemaAsync();
        }

        public async Task<List<DTOEsqItemDetalhe>> BuscarEsqItensDetalhadoAsync(string tipo, string codigo)
        {
            return await _prescricaoRepository.BuscarEsqItensDetalhadoAsync(tipo, codigo);
        }

        /// <summary>
        /// This uses the same validation helper instance that the command helper received at
        /// construction.
        /// </summary>
        public Task<List<DTOPendenciaValidacao>> ValidarCandidatosAsync(DTOValidarCandidatosRequest request)
            => _validacaoClinicaService.ColetarPendenciasAsync(request);
    }
}
