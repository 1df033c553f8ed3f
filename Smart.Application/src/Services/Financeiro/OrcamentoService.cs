/*
 * Creates, updates, cancels, lists and validates quotes, held as Orp headers with Iop items,
 * through the quote and odonto repositories. SalvarOrcamentoAsync picks the create or update path
 * from OrpNum. Both paths save the header first and then pass the items to
 * SalvarItemOrcamentoAsync, which either upserts items by position or removes the ones left out.
 * Before changing an entity, the code usually loads it untracked to check that it exists, then
 * loads it again with tracking and edits that copy. Every commit goes through
 * PersistirComAuditoriaAsync. The ini settings PXCONORC and EXEORPSP decide when an approved or
 * synchronised quote may be cancelled, edited or executed.
 */
using Smart.Application.DTO.Orcamento;
using Smart.Application.DTO.Recepcao;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.Orcamento;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Application.Services.Atendimento;
using Smart.Application.Services.Operacional;
using Smart.Application.DTO.VelvibexConnect;
using Smart.Domain.Entities;
using Smart.Util;

namespace Smart.Application.Services.Financeiro
{
    public sealed class OrcamentoService
    {
        private readonly IOrcamentoRepository _orcamentoRepository;
        private readonly IOrcamentoOdontoRepository _orcamentoOdontoRepository;
        private readonly IUnitOfWork _unitOfWork;
        private readonly IRequestContext _requestContext;
        /// <summary>
        /// Supplies new header numbers through ObterContador("ORP", 0) in InicializarOrpAsync.
        /// </summary>
        private readonly ContadorTabela _contadorTabela;
        private readonly FusoHorario _fusoHorario;
        private readonly Auditoria _auditoria;
        /// <summary>
        /// Reads the PXCONORC and EXEORPSP settings, which are compared as strings ("S", or a
        /// payment status code).
        /// </summary>
        private readonly Ini _ini;
        private readonly RecepcaoService _recepcaoService;
        private readonly VelvibexConnectService _velvibexConnectService;

        public OrcamentoService(
            IOrcamentoRepository orcamentoRepository,
            IOrcamentoOdontoRepository orcamentoOdontoRepository,
            IUnitOfWork unitOfWork,
            IRequestContext requestContext,
            ContadorTabela contadorTabela,
            FusoHorario fusoHorario,
            Auditoria auditoria,
            Ini ini,
            RecepcaoService recepcaoService,
            VelvibexConnectService velvibexConnectService)
        {
            _orcamentoRepository = orcamentoRepository;
            _orcamentoOdontoRepository = orcamentoOdontoRepository;
            _unitOfWork = unitOfWork;
            _requestContext = requestContext;
            _contadorTabela = contadorTabela;
            _fusoHorario = fusoHorario;
            _auditoria = auditoria;
            _ini = ini;
            _recepcaoService = recepcaoService;
            _velvibexConnectService = velvibexConnectService;
        }

        /// <summary>
        /// OrpNum decides the path: null or a value of 0 or less (for example 0) creates a new
        /// quote, while a positive value such as 17 updates quote 17.
        /// </summary>
        public async Task<DTOOrcamento> SalvarOrcamentoAsync(DTOOrcamento dtoOrp)
        {
            if (dtoOrp.OrpNum.HasValue && dtoOrp.OrpNum > 0)
            {
                return await AtualizarOrcamentoExistenteAsync(dtoOrp);
            }

            return await CriarNovoOrcamentoAsync(dtoOrp);
        }

        /// <summary>
        /// Throws on a null or empty item list. When editOpr is true, dtoIops is read as the list
        /// of IopNum values to keep and every other stored item is removed. Otherwise each entry is
        /// inserted or updated by its position. encId is passed by both save paths but plays no
        /// part in the item logic below.
        /// </summary>
        public async Task<List<DTOOrcamentoItem>> SalvarItemOrcamentoAsync(List<DTOOrcamentoItem> dtoIops, int orpNum, int? encId, bool? editOpr = false)
        {
            if (dtoIops == null || !dtoIops.Any())
                throw new SmartWarningException("Lista de itens inválida");

            var orp = await _orcamentoRepository.BuscarOrpPorNumAsync(orpNum);
            if (orp == null)
                throw new SmartWarningException("Orçamento não encontrado.");

            if (editOpr == true)
            {
                return await RemoverItensExistentesAsync(orpNum, dtoIops);
            }
            else
            {
                return await AtualizarOuInserirItensAsync(dtoIops, orp);
            }
        }

        /// <summary>
        /// Cancels the header and only the items listed in dtoIops. Items not in the list keep
        /// their current status.
        /// </summary>
        public async Task<DTOOrcamentoCancelar> CancelarOrcamentoAsync(DTOOrcamentoCancelar dtoOrp)
        {
            int orpNumCancelar = dtoOrp.OrpNum;

            if (orpNumCancelar <= 0)
            {
                throw new SmartErrorException("Orçamento não existe.");
            }

            var orp = await _orcamentoRepository.BuscarOrpPorNumAsync(dtoOrp.OrpNum);
            if (orp == null)
            {
                throw new SmartErrorException("Orçamento não encontrado.");
            }

            // Blocks cancellation only when all three conditions hold: the quote is approved (P),
            // PXCONORC is "S" and the quote is flagged as synchronised. With PXCONORC set to
            // anything else, an approved and synchronised quote can still be cancelled.
            var pxConOrc = await _ini.GetIni("WEB", "PXCONORC", "");
            if (orp.OrpStatus == "P" && pxConOrc == "S" && orp.SincronizadoSigop == "S")
            {
                throw new SmartWarningException("490 - O orçamento não pode ser cancelado pois foi aprovado e integrado com o Sigop.");
            }

            if (dtoOrp.dtoIops == null || dtoOrp.dtoIops.Count == 0)
            {
                throw new SmartErrorException("Sem itens no orçamento para serem cancelados.");
            }
            
            // Reloads with tracking so that the status, login and cancel-time changes below are
            // picked up by the commit.
            orp = await _orcamentoRepository.BuscarOrpPorNumTrackingAsync(dtoOrp.OrpNum);
            orp.OrpStatus = "N";
            orp.OrpLoginCanc = _requestContext.ClaimSmart.Usuario;
            orp.OrpCancDt = DateTime.Now;

            for (int item = 0; item < dtoOrp.dtoIops.Count; item++)
            {
                var dtoIop = dtoOrp.dtoIops[item];
                // A null uniqueId is looked up as item 0. An item that is not found is skipped
                // without an error.
                var iopEnt = await _orcamentoRepository.BuscarIopPorNumAsync(orp.OrpNum, dtoIop.uniqueId ?? 0);

                if (iopEnt != null)
                {
                    var iopDesativa = await _orcamentoRepository.BuscarIopPorNumTrackingAsync(orp.OrpNum, dtoIop.uniqueId ?? 0);
                    if (iopDesativa != null)
                    {
                        iopDesativa.IopStatus = "N";
                        _orcamentoRepository.AtualizarIop(iopDesativa);
                    }
                }
            }

            _orcamentoRepository.AtualizarOrp(orp);
            // The header update and every item update go into this single commit.
            await PersistirComAuditoriaAsync();

            return dtoOrp;
        }

        public async Task<List<DTORecepcao>> ListarRecepcaoAtendimentoAsync()
        {
            var strs = await _orcamentoRepository.BuscarStrsAtendimentoAsync();

            return strs.Select(s => new DTORecepcao
            {
                StrCod = s.StrCod,
                StrNome = s.StrNome
            })
            .ToList();
        }

        public async Task<List<DTOOrpCnvResumo>> ListarConvenioAsync()
        {
            // Active convênios are filtered against the unit's local time from FusoHorario, not
            // the server clock.
            var dataHoraAtual = await _fusoHorario.ObterHoraUnidade();
            var cnvs = await _orcamentoRepository.BuscarCnvsAtivosAsync(dataHoraAtual);

            return cnvs.Select(c => new DTOOrpCnvResumo
            {
                CnvCod = c.CnvCod,
                CnvNome = c.CnvNome
            })
            .ToList();
        }

        public async Task<List<DTOOrpPlnResumo>> ListarPlanoAsync()
        {
            var plns = await _orcamentoRepository.BuscarPlnsAsync();

            return plns.Select(p => new DTOOrpPlnResumo
            {
                PlnCod = p.PlnCod,
                PlnCnvCod = p.PlnCnvCod,
                PlnNome = p.PlnNome
            })
            .ToList();
        }

        public async Task<List<DTOOrpLegResumo>> ListarLocalEntregaAsync()
        {
            var legs = await _orcamentoRepository.BuscarLegsAtivosAsync();

            return legs.Select(l => new DTOOrpLegResumo
            {
                LegCod = l.LegCod,
                LegDescr = l.LegDescr
            })
            .ToList();
        }

        public async Task<List<DTOTdc>> ListarTdcAsync(string busca, string? tdcCod = null)
        {
            var tdcs = await _orcamentoRepository.BuscarTdcsAsync(busca, tdcCod);
            return TdcDTOTdc.ToDtoList(tdcs);
        }

        public async Task<List<DTOMotivoDesconto>> ListarMotivoDescontoAsync(string tdcCod)
        {
            var mtvs = await _orcamentoRepository.BuscarTdcMtvsAsync(tdcCod);

            return TdcMtvDTOMotivoDesconto.ToDtoList(mtvs);
        }

        public async Task<List<DTOOrcamentoEmpresaContrato>> ListarEmpresaVinculoContratoAsync(string tipoContrato)
        {
            // The Str used as the filter is resolved from the Setor claim of the current request.
            var str = await _recepcaoService.BuscarUnidadeSetorAsync(_requestContext.ClaimSmart.Setor);
            return await _orcamentoRepository.BuscarEmpresasContratoAsync(str.StrCod, tipoContrato);

        }

        /// <summary>
        /// Runs a separate BuscarAsync for each number, in the given order, and keeps only its
        /// first match. A number with no match leaves result empty, so result[0] throws
        /// ArgumentOutOfRangeException. A repeated number yields a repeated entry. A null or empty
        /// orpNums returns an empty list.
        /// </summary>
        public async Task<List<DTOOrcamento>> BuscaPorOrpNumsAsync(DTOOrcamento orcamento)
        {
            var resultados = new List<DTOOrcamento>();

            if (orcamento.orpNums != null && orcamento.orpNums.Length > 0)
            {
                foreach (var orpNum in orcamento.orpNums)
                {
                    var orpBusca = new DTOOrcamento
                    {
                        OrpNum = orpNum,
                        buscaResumida = orcamento.buscaResumida,
                    };
                    var result = await BuscarAsync(orpBusca);
                    resultados.Add(result[0]);
                }
            }
            return resultados;
        }

        /// <summary>
        /// The repository returns each Orp paired with the requester's name. Items are loaded only
        /// when buscaResumida is exactly false. Each of those loads makes one query per quote, plus
        /// two odonto lookups for each item.
        /// </summary>
        public async Task<List<DTOOrcamento>> BuscarAsync(DTOOrcamento orcamento)
        {
            var orpsComStr = await _orcamentoRepository.BuscarOrpsComStrAsync(orcamento);

            var orcamentos = new List<DTOOrcamento>();
            foreach(var (o, solicNome) in orpsComStr) {
                var orc = OrpDTOOrcamento.ToDto(o);
                orc.OrpStrSolicNome = solicNome;
                orc.OrpDthr = o.OrpDthr;

                if (orcamento.buscaResumida == false)
                {
                    orc.dtoIops = await BuscarItensOrcamentoAsync(o.OrpNum);
                }

                orcamentos.Add(orc);
            }

            return orcamentos;
        }

        public async Task<int?> BuscaDenteFdiAsync(int orpNum, int iopNum)
        {
            return await _orcamentoOdontoRepository.BuscarDenteFdiAsync(orpNum, iopNum);
        }

        public async Task<string?> BuscaLocalAsync(int orpNum, int iopNum)
        {
            return await _orcamentoOdontoRepository.BuscarLocalAsync(orpNum, iopNum);
        }

        /// <summary>
        /// A null dataBase becomes the unit's current date, and this happens before strCod is
        /// checked. The result is dataBase plus NumDiasVal days, for example 10 days later when
        /// NumDiasVal is 10. When the sector has no record, the base date is returned unchanged.
        /// </summary>
        public async Task<DateOnly> ObterDataValidadeOrpAsync(string strCod, DateOnly? dataBase)
        {
            if (dataBase is null)
            {
                var previsaoSaida = await _fusoHorario.ObterHoraUnidade();
                dataBase = DateOnly.FromDateTime(previsaoSaida);
            }

            if (string.IsNullOrEmpty(strCod))
            {
                throw new SmartWarningException("É necessário informar o codigo do setor.");
            }

            var dataVal = await _orcamentoRepository.BuscarStrValAsync(strCod);

            if (dataVal is null)
                return dataBase.Value;

            return dataBase.Value.AddDays(dataVal.NumDiasVal);
        }   

        /// <summary>
        /// Never returns null. When no quote is linked, it returns a new, default Orp, so callers
        /// have to check its fields instead of testing for null.
        /// </summary>
        public async Task<Orp> ObterOrcamentoVinculadoPexRclAsync(int osmSerie, int osmNum, string smkCod, string smkTipo)
        {
            var orp = await _orcamentoRepository.BuscarOrpVinculadoPexAsync(osmSerie, osmNum, smkCod, smkTipo);
            if (orp is not null)
                return orp;

            return new Orp();
        }

        public async Task<StatusPgtOrc?> StatusPgtoOrcAsync(string codStatus)
        {
            return await _orcamentoRepository.BuscarStatusPgtOrcAsync(codStatus);
        }

        /// <summary>
        /// Passes by returning an empty string and rejects by throwing. A quote whose payment
        /// status equals EXEORPSP passes at once. Otherwise status A or N is rejected. Any other
        /// status is checked against the payment rules only when PXCONORC is "S", and passes
        /// unchecked when it is not.
        /// </summary>
        public async Task<string> ValidaAprovacaoOrcamentoAsync(int orpNum)
        {
            var orcamento = await _orcamentoRepository.BuscarOrpPorNumAsync(orpNum);
            if (orcamento is null)
                throw new SmartWarningException("Plano de trabalho não orçado");

            var exeOrpSp = await _ini.GetIni("SMART", "EXEORPSP", "");
            if (orcamento.OrpPgtCodStatus != exeOrpSp)
            {
                if(orcamento.OrpStatus == "A")
                {
                    throw new SmartWarningException("Orçamento aguardando aprovação.");
                }
                else if(orcamento.OrpStatus == "N")
                {
                    throw new SmartWarningException("Orçamento não aprovado.");
                }
                else if(await _ini.GetIni("WEB", "PXCONORC", "") == "S") 
                {
                    if (string.IsNullOrEmpty(orcamento.OrpPgtCodStatus))
                        throw new SmartWarningException("Orçamento aguardando retorno do Sigop.");
                    // The payment status must map to an executable flag of exactly "S". A missing
                    // mapping and any other flag raise different warnings.
                    var statusExe = await _orcamentoRepository.BuscarStatusExecutavelAsync(orcamento.OrpPgtCodStatus);
                    if (statusExe is null)
                        throw new SmartWarningException("Orçamento com status de pagamento desconhecido.");
                    else if(statusExe != "S")
                        throw new SmartWarningException("Registro não pode ser executado devido ao status do pagamento do Orçamento.");
                }
            }
            return string.Empty;
        }

        public async Task<bool> VerificaIsencaoAsync(int orpNum)
        {
            // The untracked load only proves that the quote exists. The exemption check itself
            // uses the quote's OrpTdcMtvCod, which may be null.
            var orcamento = await _orcamentoRepository.BuscarOrpPorNumAsync(orpNum);

            if (orcamento is null)
                throw new SmartErrorException("Orçamento não encontrado");
            else
                return await _orcamentoRepository.VerificaIsencaoAsync(orcamento.OrpTdcMtvCod);
        }

        /// <summary>
        /// Sends the quote to Sigop. An exempt quote (discount reason with exemption) or one whose
        /// items add up to zero is first marked with payment status "999".
        /// </summary>
        public async Task<DTOOrcamentoVelvibexConnect> SincronizarVelvibexConnectAsync(int orpNum)
        {
            // Loads with tracking so that the "999" status set below is saved by the commit.
            var orc = await _orcamentoRepository.BuscarOrpPorNumTrackingAsync(orpNum);

            if (orc is null) throw new SmartErrorException("Orçamento não encontrado");

            decimal valorTotal = await _orcamentoRepository.SomarValorIopsAsync(orpNum);

            // && binds tighter than ||, so this reads as (a discount reason is set and it is
            // exempt) or the total is zero. For example, a quote with no discount reason whose
            // items sum to 0 is still marked "999".
            if (orc.OrpTdcMtvCod is not null && await _orcamentoRepository.VerificaIsencaoAsync(orc.OrpTdcMtvCod) || valorTotal == 0.0M)
            {
                orc.OrpPgtCodStatus = "999";
                // The status is committed before the quote is sent, so the entity passed on
                // already carries "999".
                await PersistirComAuditoriaAsync();
            }

            // The tracked entity is passed on to the injected connect service whether or not it
            // was marked above.
            return await _velvibexConnectService.EnviaOrcamentoSigop(orc);
        }

        /// <summary>
        /// Update path: the untracked load only confirms that the quote exists, and the tracked
        /// reload is the copy that gets edited and committed.
        /// </summary>
        private async Task<DTOOrcamento> AtualizarOrcamentoExistenteAsync(DTOOrcamento dtoOrp)
        {
            // Busca a entidade pelo OrpNum
            var orp = await _orcamentoRepository.BuscarOrpPorNumAsync(dtoOrp.OrpNum!.Value);
            if (orp == null)
                throw new SmartWarningException("Orçamento não encontrado.");

            // Usa BuscarComTracking para atualizar a entidade rastreada
            orp = await _orcamentoRepository.BuscarOrpPorNumTrackingAsync(dtoOrp.OrpNum!.Value);

            // Valida se o orçamento pode ser atualizado
            if (orp.OrpStatus == "P" && orp.SincronizadoSigop == "S")
                throw new SmartWarningException("O orçamento já está aprovado e sincronizado com o SIGOP.");

            // Atualiza campos
            AtualizarCamposOrcamento(orp, dtoOrp);

            _orcamentoRepository.AtualizarOrp(orp);
            await PersistirComAuditoriaAsync();

            // Converte a entidade de volta para DTO
            var orcamento = OrpDTOOrcamento.ToDto(orp);
            // Items are saved after the header commit. dtoOrp.editOpr picks removal mode or upsert
            // mode.
            orcamento.dtoIops = await SalvarItemOrcamentoAsync(dtoOrp.dtoIops, orcamento.OrpNum ?? 0, dtoOrp.encId ?? 0, dtoOrp.editOpr);

            return orcamento;
        }

        /// <summary>
        /// Create path: a patient register of 0 is rejected, and so is a register that does not
        /// resolve to a Pac. The mapped entity is then initialised through either the
        /// encaminhamento branch or the plain branch.
        /// </summary>
        private async Task<DTOOrcamento> CriarNovoOrcamentoAsync(DTOOrcamento dtoOrp)
        {
            // Validação de paciente obrigatório para novos orçamentos
            if (dtoOrp.OrpPacReg == 0)
                throw new SmartWarningException("Código do paciente não informado. Verifique a origem dos dados ou a rotina de chamada.");

            var pac = await _orcamentoRepository.BuscarPacPorRegAsync(dtoOrp.OrpPacReg);
            if (pac == null)
                throw new SmartWarningException("Paciente não encontrado.");

            // Cria o orçamento inicial
            var orp = OrpDTOOrcamento.ToEntity(dtoOrp);
            DTOOrcamento orcamento;

            // Only the branch without an encaminhamento runs the odonto conflict check.
            if (dtoOrp.encId is not null)
            {
                orcamento = await CriarOrcamentoComEncAsync(dtoOrp, pac, orp);
            }
            else
            {
                await ValidarProcedimentosOdontoAsync(dtoOrp);
                orcamento = await CriarOrcamentoSemEncAsync(dtoOrp, pac, orp);
            }

            // Items are saved against whatever quote the branch returned. In the encaminhamento
            // branch this can be an existing, already linked quote rather than a new one.
            orcamento.dtoIops = await SalvarItemOrcamentoAsync(dtoOrp.dtoIops, orcamento.OrpNum ?? 0, dtoOrp.encId ?? 0, dtoOrp.editOpr);
            return orcamento;
        }

        /// <summary>
        /// Creates a quote only when the EncLabExt exists and has no quote linked (null or 0). That
        /// branch commits twice: once to save the header, and once more to write the header's
        /// OrpNum back onto the tracked EncLabExt. An EncLabExt that already has a quote returns
        /// that quote instead. A missing EncLabExt, or a linked number that no longer resolves,
        /// throws.
        /// </summary>
        private async Task<DTOOrcamento> CriarOrcamentoComEncAsync(DTOOrcamento dtoOrp, Pac pac, Orp orp)
        {
            // Caso tenha encaminhamento, busca e valida
            var encLabExt = await _orcamentoRepository.BuscarEncLabExtAsync(dtoOrp.encId!.Value);

            if (encLabExt != null && (encLabExt.EncLabExtOrp == null || encLabExt.EncLabExtOrp == 0))
            {
                await InicializarOrpAsync(orp, dtoOrp, pac);
                _orcamentoRepository.AdicionarOrp(orp);
                await PersistirComAuditoriaAsync();

                // Atualiza encaminhamento com o número do orçamento
                var encLabTracking = await _orcamentoRepository.BuscarEncLabExtTrackingAsync(dtoOrp.encId.Value);
                if (encLabTracking != null)
                {
                    encLabTracking.EncLabExtOrp = orp.OrpNum;
                    _orcamentoRepository.AtualizarEncLabExt(encLabTracking);
                    await PersistirComAuditoriaAsync();
                }

                return OrpDTOOrcamento.ToDto(orp);
            }
            else if (encLabExt?.EncLabExtOrp is int orpNum)
            {
                var orpExistente = await _orcamentoRepository.BuscarOrpPorNumAsync(orpNum);
                if (orpExistente != null)
                    return OrpDTOOrcamento.ToDto(orpExistente);
            }

            throw new SmartWarningException("Encaminhamento não encontrado ou sem orçamento vinculado.");
        }
        private async Task<DTOOrcamento> CriarOrcamentoSemEncAsync(DTOOrcamento dtoOrp, Pac pac, Orp orp)
        {
            // 1. Busca a internação (OSM)
            if (dtoOrp.OrpHsp > 0)
            {
                // When a stay is given, the matching Osm series and number are copied into the
                // DTO, and InicializarOrpAsync then copies them onto the entity. If no Osm
                // matches, the DTO keeps the values it arrived with.
                var osm = await _orcamentoRepository.BuscarOsmPorPacHspAsync(dtoOrp.OrpPacReg, dtoOrp.OrpHsp ?? 0);
                if (osm is not null)
                {
                    dtoOrp.OrpOsmSerie = osm.OsmSerie;
                    dtoOrp.OrpOsmNum = osm.OsmNum;
                }
            }

            // 2. Inicializa e salva o orçamento
            await InicializarOrpAsync(orp, dtoOrp, pac);
            _orcamentoRepository.AdicionarOrp(orp);
            await PersistirComAuditoriaAsync();

            return OrpDTOOrcamento.ToDto(orp);
        }
        
        /// <summary>
        /// Most fields are overwritten as received, nulls included. OrpValDesc changes only when a
        /// value is supplied, and OrpStatus only when a non-empty one is given.
        /// </summary>
        private void AtualizarCamposOrcamento(Orp orp, DTOOrcamento dtoOrp)
        {
            orp.OrpCnvCod = dtoOrp.OrpCnvCod;
            orp.OrpCidCod = dtoOrp.OrpCidCod;
            orp.OrpTdcCod = dtoOrp.OrpTdcCod;
            orp.OrpDthrVal = dtoOrp.OrpDthrVal;
            orp.OrpRespFin = dtoOrp.OrpRespFin;
            orp.OrpPrecoEmp = dtoOrp.OrpPrecoEmp;
            orp.OrpDthrVenc = dtoOrp.OrpDthrVenc;
            orp.OrpFat = dtoOrp.OrpFat;
            orp.OrpObs = dtoOrp.OrpObs; // Permite limpar observação
            orp.OrpDesconto = dtoOrp.OrpDesconto;
            orp.OrpTdcMtvCod = dtoOrp.OrpTdcMtvCod;
            orp.OrpTdcObs = dtoOrp.OrpTdcObs;
            orp.OrpNumOrcPag = dtoOrp.OrpNumOrcPag;
            orp.OrpEmpCodCtr = dtoOrp.OrpEmpCodCtr;

            // Campos com valor padrão - só atualiza se fornecido explicitamente
            if (dtoOrp.OrpValDesc.HasValue)
                orp.OrpValDesc = dtoOrp.OrpValDesc.Value;

            // Status - atualiza se fornecido
            if (!string.IsNullOrEmpty(dtoOrp.OrpStatus))
                orp.OrpStatus = dtoOrp.OrpStatus;
        }

        private async Task InicializarOrpAsync(Orp orp, DTOOrcamento dtoOrp, Pac pac)
        {
            // The counter is requested before the check below, so it is called even when the
            // mapped entity already carries a number.
            var orpNum = await _contadorTabela.ObterContador("ORP", 0);

            if (orp.OrpNum == 0)
            {
                orp.OrpNum = orpNum;
            }
            // All three timestamps come from the DTO's OrpDthr, not from the clock.
            orp.OrpDthrAlter = dtoOrp.OrpDthr;
            orp.OrpDtSolic = dtoOrp.OrpDthr;
            orp.OrpDthrReg = dtoOrp.OrpDthr;
            orp.OrpUsrLoginLanc = _requestContext.ClaimSmart.Usuario;
            orp.OrpUsrLogin = _requestContext.ClaimSmart.Usuario;
            orp.OrpCidCod = dtoOrp.OrpCidCod;
            // New quotes start as A, the status that ValidaAprovacaoOrcamentoAsync reports as
            // awaiting approval.
            orp.OrpStatus = "A";
            orp.OrpTipo = "O";
            orp.OrpOsmSerie = dtoOrp.OrpOsmSerie;
            orp.OrpOsmNum = dtoOrp.OrpOsmNum;
            orp.OrpHsp = dtoOrp.OrpHsp;

            if (pac.PacNasc is not null)
                orp.OrpIdade = Idade.CalcularIdade(pac.PacNasc.Value);

            if (dtoOrp.OrpDthrVal is not null)
            {
                // The validity moves to the last second of its day. For example, a date at 09:30
                // becomes 23:59:59 on that same date.
                orp.OrpDthrVal = dtoOrp.OrpDthrVal.Value.Date.AddHours(23).AddMinutes(59).AddSeconds(59);
            }

            // A non-empty EXEORPSP becomes the initial payment status.
            // ValidaAprovacaoOrcamentoAsync passes that same value at once.
            var exeOrpSp = await _ini.GetIni("SMART", "EXEORPSP", "");
            if (exeOrpSp != "")
            {
                orp.OrpPgtCodStatus = exeOrpSp;
            }

            orp.OrpPacNome = pac.PacNome;
            orp.OrpPacSexo = pac.PacSexo;
            // OrpLegCod is cleared whatever the DTO holds.
            orp.OrpLegCod = null;
        }

        private async Task ValidarProcedimentosOdontoAsync(DTOOrcamento dtoOrp)
        {
            if (dtoOrp.dtoIops == null)
                return;

            // Collects the distinct plan codes from the items. Items without a code are left out,
            // and if no item has one, nothing is checked.
            var odontoPlanoCods = dtoOrp.dtoIops
                .Where(x => x.OdontoPlanoCod != null)
                .Select(x => x.OdontoPlanoCod!.Value)
                .Distinct()
                .ToList();

            if (!odontoPlanoCods.Any())
                return;

            // The repository returns the names of the plans that conflict. If there are any, they
            // are joined with ", " into the warning, which stops the save before any header is
            // written.
            var nomesPlanoConflitantes = await _orcamentoOdontoRepository.BuscarNomesPlanoConflitantesAsync(odontoPlanoCods);

            if (nomesPlanoConflitantes.Any())
            {
                throw new SmartWarningException(
                    "Não é permitido salvar orçamento. Os seguintes procedimentos já estão vinculados a outros orçamentos: " +
                    string.Join(", ", nomesPlanoConflitantes));
            }
        }

        private async Task<List<DTOOrcamentoItem>> BuscarItensOrcamentoAsync(int orpNum)
        {
            var iopsComSmk = await _orcamentoRepository.BuscarIopsComSmkAsync(orpNum);

            var itens = new List<DTOOrcamentoItem>();
            foreach (var (iop, smk) in iopsComSmk)
            {
                var dto = IopDTOOrcamentoItem.ToDto(iop);
                dto.SmkNome = smk.SmkNome;
                dto.SmkRot = smk.SmkRot;

                // Each item costs two extra odonto queries, one for the FDI tooth and one for the
                // location.
                dto.DenteCod = await BuscaDenteFdiAsync(iop.IopOrpNum, iop.IopNum);
                dto.local = await BuscaLocalAsync(iop.IopOrpNum, iop.IopNum);
                itens.Add(dto);
            }

            return itens;
        }

        /// <summary>
        /// Matches items by list position: the entry at index i becomes or updates IopNum i + 1,
        /// searched together with its IopSmkCod. For example, the third entry is looked up as item
        /// 3 with its own SmkCod, and if nothing matches, a new item 3 is created. Only IopValor
        /// changes on an existing item. Every insert and update commits on its own.
        /// </summary>
        private async Task<List<DTOOrcamentoItem>> AtualizarOuInserirItensAsync(List<DTOOrcamentoItem> dtoIops, Orp orp)
        {
            var itens = new List<DTOOrcamentoItem>();

            for (var i = 0; i < dtoIops.Count; i++)
            {
                var dtoIop = dtoIops[i];
                var existente = await _orcamentoRepository.BuscarIopAsync(orp.OrpNum, i + 1, dtoIop.IopSmkCod);

                if (existente is null)
                {
                    var novoIop = CriarIop(dtoIop, orp, i + 1);
                    _orcamentoRepository.AdicionarIop(novoIop);
                    await PersistirComAuditoriaAsync();

                    // A null or non-positive OdontoPlanoCod fails this test, so only positive
                    // codes are linked. The link happens after the item's commit, once its numbers
                    // are set.
                    if (dtoIop.OdontoPlanoCod > 0)
                        await AtualizaOdontoPlanoAsync(dtoIop.OdontoPlanoCod, novoIop);

                    itens.Add(IopDTOOrcamentoItem.ToDto(novoIop));
                }
                else
                {
                    var iopUpd = await _orcamentoRepository.BuscarIopTrackingAsync(orp.OrpNum, i + 1, dtoIop.IopSmkCod);
                    if (iopUpd != null)
                    {
                        iopUpd.IopValor = dtoIop.IopValor;
                        _orcamentoRepository.AtualizarIop(iopUpd);
                        await PersistirComAuditoriaAsync();

                        itens.Add(IopDTOOrcamentoItem.ToDto(iopUpd));
                    }
                }
            }

            return itens;
        }

        /// <summary>
        /// Stored items whose IopNum is missing from dtoIops are removed, after their odonto plan,
        /// if any, is unlinked by setting its OrpNum and IopNum to null. For example, stored items
        /// 1, 2 and 3 with a list holding 1 and 3 remove item 2. The returned list is built from
        /// the stored items that stay, not from the DTO values.
        /// </summary>
        private async Task<List<DTOOrcamentoItem>> RemoverItensExistentesAsync(int orpNum, List<DTOOrcamentoItem> dtoIops)
        {
            var iopsDb = await _orcamentoRepository.BuscarIopsPorOrpAsync(orpNum);

            var idsMantidos = new HashSet<int>(dtoIops.Select(d => d.IopNum));

            var itensQueFicam = new List<DTOOrcamentoItem>();

            foreach (var iop in iopsDb)
            {
                if (!idsMantidos.Contains(iop.IopNum))
                {
                    // Remove plano associado
                    var odontoPlano = await _orcamentoOdontoRepository.BuscarOdontoPlanoAsync(orpNum, iop.IopNum);
                    if (odontoPlano is not null)
                    {
                        var odontExc = await _orcamentoOdontoRepository.BuscarOdontoPlanoPorCodTrackingAsync(odontoPlano.PlanoCod);
                        if (odontExc != null)
                        {
                            odontExc.OrpNum = null;
                            odontExc.IopNum = null;
                            _orcamentoOdontoRepository.AtualizarOdontoPlano(odontExc);
                        }
                    }

                    var entExc = await _orcamentoRepository.BuscarIopPorNumTrackingAsync(orpNum, iop.IopNum);
                    if (entExc is not null)
                        _orcamentoRepository.RemoverIop(entExc);
                }
                else
                {
                    // Item que fica - adiciona ao retorno
                    itensQueFicam.Add(IopDTOOrcamentoItem.ToDto(iop));
                }
            }

            // All unlinks and removals go into this single commit.
            await PersistirComAuditoriaAsync();
            return itensQueFicam;
        }

        /// <summary>
        /// Fills the item from the header (number and OrpDthr timestamps) and from the current
        /// user. numero is the 1-based position given by AtualizarOuInserirItensAsync.
        /// </summary>
        private Iop CriarIop(DTOOrcamentoItem dtoIop, Orp orp, int numero)
        {
            var iop = IopDTOOrcamentoItem.ToEntity(dtoIop);

            iop.IopOrpNum = orp.OrpNum;
            iop.IopNum = numero;
            iop.IopUsrLogin = _requestContext.ClaimSmart.Usuario;
            iop.IopUsrLoginLanc = _requestContext.ClaimSmart.Usuario;
            iop.IopDthrLanc = orp.OrpDthr;
            iop.IopDthrAlter = orp.OrpDthr;
            iop.IopTabCod = null;
            iop.IopNoRecalc = "N";
            iop.IopIndGeradoSmm = "N";
            iop.IopValor = dtoIop.IopValor;

            return iop;
        }

        /// <summary>
        /// Points the tracked odonto plan at the item's quote and item numbers, then commits. A
        /// null code or an unknown plan does nothing.
        /// </summary>
        private async Task AtualizaOdontoPlanoAsync(int? odontoPlanoCod, Iop iop)
        {
            if (!odontoPlanoCod.HasValue)
                return;

            var odontoTracking = await _orcamentoOdontoRepository.BuscarOdontoPlanoPorCodTrackingAsync(odontoPlanoCod.Value);
            if (odontoTracking != null)
            {
                odontoTracking.OrpNum = iop.IopOrpNum;
                odontoTracking.IopNum = iop.IopNum;
                _orcamentoOdontoRepository.AtualizarOdontoPlano(odontoTracking);
                await PersistirComAuditoriaAsync();
            }
        }

        /// <summary>
        /// The audit calls surround the commit: IniciaQuery runs before CommitAsync, and
        /// RealizaAuditoria runs after it.
        /// </summary>
        private async Task PersistirComAuditoriaAsync()
        {
            await _auditoria.IniciaQuery();
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();
        }
    }
}
