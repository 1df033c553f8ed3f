/*
 * Runs write commands on clinical records (RCL): changing the requesting provider, cancelling,
 * creating a record from a service order item, toggling the lock, changing the key, saving a
 * user's report preferences, getting or creating the antecedent record, releasing expired forms,
 * and copying TISS fields from a report into its service order. Recording, web data window and
 * DAAI report calls are forwarded to helper services built in the constructor. Changes go through
 * the repository and are persisted by _unitOfWork.CommitAsync. Many writes are wrapped in
 * _auditoria.IniciaQuery before the change and _auditoria.RealizaAuditoria after it.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.RCL;
using Smart.Application.DTO.RegistroClinico;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.UTIL.Syncfusion;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.DTO.OrdemDeServico;
using Smart.Application.DTO.WebDatawindow;
using Smart.Application.Services.Cadastros;
using Smart.Application.UTIL;
using Smart.Domain.Entities;
using Psv = Smart.Domain.Entities.Psv;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using System.Runtime.CompilerServices;

namespace Smart.Application.Services.Clinico.RegistroClinico
{
    public sealed class RegistroClinicoComandoService
    {
        private readonly IRegistroClinicoRepository _registroClinicoRepository;
        private readonly ControleDeAcessoService _controleDeAcessoService;
        private readonly IUnitOfWork _unitOfWork;
        private readonly IRequestContext _requestContext;
        private readonly FusoHorario _fusoHorario;
        private readonly Auditoria _auditoria;
        private readonly Ini _ini;
        private readonly OrdemServicoService _ordemServicoService;
        private readonly ContadorTabela _contadorTabela;
        /// <summary>
        /// Used only by AtualizarChaveAsync, to read the odontogram plan ids before the key
        /// changes.
        /// </summary>
        private readonly RegistroClinicoConsultaService _consulta;
        /// <summary>
        /// The three helpers below are built by this class in its constructor rather than injected,
        /// so they get the same repository, unit of work and clock instances as this service.
        /// </summary>
        private readonly RegistroClinicoWebDataWindowComandoService _webDw;
        private readonly RegistroClinicoGravacaoComandoService _gravacao;
        private readonly RegistroClinicoLaudoDaaiComandoService _laudoDaai;

        /// <summary>
        /// lgaRepository, ordemServicoRepository and syncFusion are not stored here. They are only
        /// passed on to the helper services.
        /// </summary>
        public RegistroClinicoComandoService(
            IRegistroClinicoRepository registroClinicoRepository,
            ILgaRepository lgaRepository,
            IOrdemServicoRepository ordemServicoRepository,
            ControleDeAcessoService controleDeAcessoService,
            IUnitOfWork unitOfWork,
            IRequestContext requestContext,
            SyncFusion syncFusion,
            FusoHorario fusoHorario,
            Auditoria auditoria,
            Ini ini,
            OrdemServicoService ordemServicoService,
            ContadorTabela contadorTabela,
            RegistroClinicoConsultaService consulta)
        {
            _registroClinicoRepository = registroClinicoRepository;
            _controleDeAcessoService = controleDeAcessoService;
            _unitOfWork = unitOfWork;
            _requestContext = requestContext;
            _fusoHorario = fusoHorario;
            _auditoria = auditoria;
            _ini = ini;
            _ordemServicoService = ordemServicoService;
            _contadorTabela = contadorTabela;
            _consulta = consulta;

            _webDw = new RegistroClinicoWebDataWindowComandoService(registroClinicoRepository, lgaRepository, unitOfWork, fusoHorario);
            _gravacao = new RegistroClinicoGravacaoComandoService(
                registroClinicoRepository,
                ordemServicoRepository,
                unitOfWork,
                requestContext,
                syncFusion,
                fusoHorario,
                auditoria,
                ini,
                ordemServicoService,
                contadorTabela);
            _laudoDaai = new RegistroClinicoLaudoDaaiComandoService(registroClinicoRepository, unitOfWork, auditoria);
        }

        /// <summary>
        /// Loads the record by its four-part key (patient, type, code, date/time) and returns false
        /// when it is missing. Otherwise it sets RclMed to psvCod and commits.
        /// </summary>
        public async Task<bool> AlteraPrestadorSolicitanteAsync(DTORclPkRequest dtoRclPkRequest, int psvCod)
        {
            var rcl = await _registroClinicoRepository.BuscarRclPorChaveAsync(
                dtoRclPkRequest.rclPac,
                dtoRclPkRequest.rclTpCod,
                dtoRclPkRequest.rclCod,
                dtoRclPkRequest.rclDthr);

            if (rcl == null)
            {
                return false;
            }

            rcl.RclMed = psvCod;
            // The audit call opens before the update, and the audit is written after the commit.
            await _auditoria.IniciaQuery();
            await _registroClinicoRepository.AtualizarRclAsync(rcl);
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();

            return true;
        }

        /// <summary>
        /// Cancela registro clínico
        /// FM_PEP076_Funcoes01.pbl
        /// </summary>
        public async Task<DTORclCancelamento> CancelarRegistroClinicoAsync(DTORclCancelamento dtoCancelamento)
        {
            // Only a null or empty reason is rejected here, so a reason made only of spaces passes
            // this check.
            if (string.IsNullOrEmpty(dtoCancelamento.MotivoCancelamento))
                throw new SmartWarningException("490 - Motivo de cancelamento inválido.");

            (Rcl? rcl, Smk? smk) = await _registroClinicoRepository.BuscarRclComSmkAsync(dtoCancelamento);

            if (rcl is null || smk is null)
                throw new SmartWarningException("Registro clínico não encontrado.");

            Hsp? hsp;
            // For a service whose SmkFichaClinica is "Z" (the discharge summary, per the message),
            // cancelling is blocked once the linked hospitalization has status "E". If no
            // hospitalization is found, the cancel goes ahead.
            if (smk.SmkFichaClinica == "Z")
            {
                hsp = await _registroClinicoRepository.BuscarHspPorPacienteAsync(dtoCancelamento.RclPac, rcl.RclHsp);
                if (hsp != null && hsp.HspStat == "E")
                    throw new SmartWarningException("490 - Não é permitido cancelar o Resumo de Alta após o Checkin");
            }

            // The permission needed depends on whether the record is tied to a service order.
            // RclOsm greater than zero needs CN_ELDOS; null or zero needs CN_DELLD.
            if (rcl.RclOsm is not null and > 0)
            {
                if (!await _controleDeAcessoService.BuscaPermissaoAsync(_requestContext.ClaimSmart.Usuario, "CN_ELDOS"))
                    throw new SmartWarningException("490 - Você não possui permissão para cancelar Registros Clínicos com OS (CONS - EXCL REG CLINIC OS)");
            }
            else if (!await _controleDeAcessoService.BuscaPermissaoAsync(_requestContext.ClaimSmart.Usuario, "CN_DELLD"))
                throw new SmartWarningException("490 - Você não possui permissão para cancelar Registros Clínicos (CONS - APAGAR LAUDO)");

            switch (rcl.RclStat)
            {
                case "G" or "H" or "J" or "Q" or "W":
                    throw new SmartWarningException("490 - Cancelamento não disponível para este item.");
                case "I":
                    throw new SmartWarningException("490 - Este documento foi impresso logo não poderá ser cancelado.");
                case "E":
                    throw new SmartWarningException("490 - Este documento não poderá ser cancelado porque já foi entregue ao paciente.");
            }

            var psvUsuario = await _registroClinicoRepository.BuscarPrestadorPorUsuarioAsync(_requestContext.ClaimSmart.Usuario);

            // The user must map to a provider, and that provider's code must equal RclMed. A user
            // with no provider record is refused.
            if (psvUsuario is null || rcl.RclMed != psvUsuario.PsvCod)
                throw new SmartWarningException("490 - Apenas o médico responsável pelo Registro Clínico pode cancelar o documento.");

            // One timestamp is taken and reused for the RCL, SMM and ALD changes, so all three
            // carry the same time.
            DateTime dtAgora = await _fusoHorario.ObterHoraUnidade();
            
            // Atualiza RCL
            rcl.RclStat = "C";
            rcl.RclUsrLogin = _requestContext.ClaimSmart.Usuario;
            rcl.RclDthrAtual = dtAgora;
            rcl.RclDelMotivo = dtoCancelamento.MotivoCancelamento;
            rcl.RclDelDthr = dtAgora;
            rcl.RclDelUsrLogin = _requestContext.ClaimSmart.Usuario;
            // The signature indicator is cleared because the document is no longer active.
            rcl.RclIndAss = null;
            
            await _auditoria.IniciaQuery();
            // This update is not committed here. The single commit at the end saves it together
            // with the SMM and ALD changes.
            await _registroClinicoRepository.AtualizarRclAsync(rcl);
            await _auditoria.RealizaAuditoria();

            // Se tem OS, atualiza SMM
            if (rcl.RclOsm is not null and > 0)
            {
                var smm = await _registroClinicoRepository.BuscarSmmPorRclAsync(rcl);
                // The order item is cancelled only while its billing status is "A" or "P". Any
                // other status leaves the item untouched, and no ALD row is added.
                if (smm is not null && (smm.SmmSfat == "A" || smm.SmmSfat == "P"))
                {
                    // Atualiza SMM
                    smm.SmmExec = "C";
                    smm.SmmSfat = "C";
                    // Value and cost price are zeroed so the cancelled item carries no charge.
                    smm.SmmVlr = 0;
                    smm.SmmMotivoCancela = "Cancelamento de Laudo";
                    smm.SmmRep = _requestContext.ClaimSmart.Usuario;
                    smm.SmmDthrAlter = dtAgora;
                    smm.SmmPrecoCusto = 0;

                    await _auditoria.IniciaQuery();
                    await _registroClinicoRepository.AtualizarSmmAsync(smm);
                    await _auditoria.RealizaAuditoria();

                    // Grava Ald (auditoria de alterações)
                    var ald = new Ald
                    {
                        AldOsmSerie = smm.SmmOsmSerie,
                        AldOsmNum = smm.SmmOsm,
                        AldSmmNum = smm.SmmNum,
                        AldDthr = dtAgora,
                        AldUsrLogin = _requestContext.ClaimSmart.Usuario,
                        AldStat = "C",
                        AldObs = "Cancelamento de Documento"
                    };
                    // The ALD row records the cancelled item by OS series, OS number and item
                    // number, stamped with the same time and user.
                    await _auditoria.IniciaQuery();
                    await _registroClinicoRepository.AdicionarAldAsync(ald);
                    await _auditoria.RealizaAuditoria();
                }
            }

            await _auditoria.IniciaQuery();
            // This one commit saves every change made above.
            await _unitOfWork.CommitAsync();
            await _auditoria.RealizaAuditoria();
            
            // Returns the request DTO as received, with nothing filled in.
            return dtoCancelamento;
        }

        /// <summary>
        /// Grava registro clínico (FM_PEP01_Gravar.fGravar)
        /// </summary>
        public Task<DTORegistroClinico> GravarRegistroClinicoAsync(DTORegistroClinico registroClinico) =>
            _gravacao.GravarRegistroClinicoAsync(registroClinico);

        /// <summary>
        /// Forwarded to the recording helper, which turns the form fields it receives into Rcd
        /// rows.
        /// </summary>
        public List<Rcd> FormatarDadosRecebidos(List<DtoDadosRecebidosFormulario> dados) =>
            _gravacao.FormatarDadosRecebidos(dados);

        /// <summary>
        /// Loads the service order, its patient, the item and the item's service, and throws at the
        /// first one missing. It then creates an RCL with status "A" for the current user's
        /// provider, linked to that order item. If a pexDthr is given, it also adds a PexRcl link
        /// row.
        /// </summary>
        public async Task<Rcl> GerarRegistroClinicoSobreOrdemServicoAsync(DTONovaOs ordemServico, DTONovaSmm itemOrdemServico, int? OrpNum = 0, DateTime? pexDthr = default, int exsItemId = 0, short? pexHsp = 0)
        {
            var osm = await _registroClinicoRepository.BuscarOsmAsync(ordemServico.OsmSerie, ordemServico.OsmNum);

            if (osm is null)
                throw new SmartErrorException("Ocorreu um erro ao buscar a ordem de serviço.");

            // An OsmPac of zero means the order has no patient, so no record can be made.
            if (osm.OsmPac == 0)
                throw new SmartErrorException("Paciente não identificado.[PAC03]");

            var pac = await _registroClinicoRepository.BuscarPacienteAsync(osm.OsmPac);

            if (pac is null)
                throw new SmartErrorException("Ocorreu um erro ao buscar o paciente.");

            var smm = await _registroClinicoRepository.BuscarSmmAsync(osm.OsmSerie, osm.OsmNum, itemOrdemServico.SmmNum);

            if (smm is null)
                throw new SmartErrorException("Ocorreu um erro ao buscar o item da ordem de serviço.");

            var smk = await _registroClinicoRepository.BuscarSmkPorCodigoAsync(smm.SmmCod, smm.SmmTpcod);

            // Only "N" blocks creation. Any other value, including null, goes ahead.
            if (smk.SmkIndGeraLaudo == "N")
                throw new SmartWarningException("Este serviço não está parametrizado para gerar registro clínico");

            // When the user has no current provider, RclMed is set to 0 below.
            var psv = await _registroClinicoRepository.BuscarPrestadorAtualAsync(_requestContext.ClaimSmart.Usuario);

            var NovoRcl = new Rcl
            {
                RclDthr = await _fusoHorario.ObterHoraUnidade(),
                RclTpcod = smk.SmkTipo,
                RclCod = smk.SmkCod,
                RclPac = pac.PacReg,
                RclMed = psv == null ? 0 : psv.PsvCod,
                RclEnviadoCspar = "N",
                RclIndComplexidade = "N",
                RclCcihIndCultura = "N",
                RclOsmSerie = osm.OsmSerie,
                RclOsm = osm.OsmNum,
                RclSmm = smm.SmmNum,
                RclStat = "A",
            };

            // With the default of 0 or a null OrpNum, RclOrpNum is left unset. The same rule holds
            // for pexHsp and RclHsp below.
            if (OrpNum > 0)
                NovoRcl.RclOrpNum = OrpNum;

            if (pexHsp is not null and > 0)
                NovoRcl.RclHsp = pexHsp;


            try
            {
                await _auditoria.IniciaQuery();
                await _registroClinicoRepository.AdicionarRclAsync(NovoRcl);
                // The RCL is committed before the PexRcl row is built. The link row therefore goes
                // in with a second, separate commit.
                await _unitOfWork.CommitAsync();
                await _auditoria.RealizaAuditoria();


                // The link row is only added when pexDthr is given and is not DateTime.MinValue.
                // The parameter's default, default(DateTime?), is null, so leaving it out skips
                // the link.
                if (pexDthr is not null && pexDthr != DateTime.MinValue)
                {
                    // The id comes from the "PXR" counter. The row points back to the new record
                    // through the same patient, code, type and RclDthr.
                    var pexRcl = new PexRcl()
                    {
                        PexRclId = await _contadorTabela.ObterContador("PXR", 0),
                        PexRclPexPac = pac.PacReg,
                        PexRclPexDthr = (DateTime)pexDthr,
                        PexRclRclCod = smk.SmkCod,
                        PexRclRclTpcod = smk.SmkTipo,
                        PexRclRclDthr = NovoRcl.RclDthr,
                        PexExsItemId = exsItemId
                    };

                    await _auditoria.IniciaQuery();
                    await _registroClinicoRepository.AdicionarPexRclAsync(pexRcl);
                    await _unitOfWork.CommitAsync();
                    await _auditoria.RealizaAuditoria();
                }
            }
            catch (DbUpdateConcurrencyException ex)
            {
                // Only concurrency failures are wrapped with this message. Any other exception is
                // passed up as is.
                throw new SmartErrorException($"Ocorreu uma falha ao inserir em RCL.\n" + ex.Message);
            }

            return NovoRcl;
        }

        /// <summary>
        /// Forwarded to the web data window helper.
        /// </summary>
        public Task<List<DTOWebDw>> BuscarWebDataWindowAsync(string smkCod, string smkTipo) =>
            _webDw.BuscarWebDataWindowAsync(smkCod, smkTipo);

        /// <summary>
        /// Forwarded to the DAAI report helper.
        /// </summary>
        public Task<DTORegistroClinico> MontarLaudoDaaiAsync(DTORegistroClinico dtoRcl) => _laudoDaai.MontarLaudoDaaiAsync(dtoRcl);


        /// <summary>
        /// Toggles the lock flag of a report. It reuses the RCL-with-service lookup by filling a
        /// cancellation DTO with the same key, and returns false when either the record or its
        /// service is missing.
        /// </summary>
        public async Task<bool> BloquearDesbloquearLaudoAsync(DTORclPkRequest request)
        {
            (Rcl? rcl, Smk? smk) = await _registroClinicoRepository.BuscarRclComSmkAsync(new DTORclCancelamento
            {
                RclPac = request.rclPac,
                RclCod = request.rclCod,
                RclTpCod = request.rclTpCod,
                RclDthr = request.rclDthr
            });

            if (rcl is null || smk is null)
                return false;


            var psv = await _registroClinicoRepository.BuscarPrestadorPorUsuarioAsync(_requestContext.ClaimSmart.Usuario);


            // Allowed for the provider in RclMed or for the user stored in RclUsrLoginLibAuto.
            // When the user has no provider, psv?.PsvCod is null and only the second condition can
            // pass.
            if (!(rcl.RclMed == psv?.PsvCod) && !(rcl.RclUsrLoginLibAuto == _requestContext.ClaimSmart.Usuario))
                throw new SmartWarningException("Apenas o médico responsável pelo laudo pode bloquear/desbloquear o mesmo.");

            // "S" becomes "N", and any other value, including null, becomes "S".
            rcl.RclBloqueio = rcl.RclBloqueio == "S" ? "N" : "S";

            // This write is committed without the audit calls used by the other writes.
            await _registroClinicoRepository.AtualizarRclAsync(rcl);
            await _unitOfWork.CommitAsync();

            return true;
        }

        /// <summary>
        /// Changes the primary key of a record and returns false on any exception, without passing
        /// the error on.
        /// </summary>
        public async Task<bool> AtualizarChaveAsync(DTORclPkRequest pkRcl, DTORclPkRequest novaPKRcl)
        {
            try
            {
                // Busca IDs dos planos ANTES da atualização na transação
                var idsPlanos = await _consulta.BuscarIdsOdontoPlanoRclPorChaveRclAsync(pkRcl);
                bool houveIdsPlanos = idsPlanos != null && idsPlanos.Any();

                // The repository gets the id list and a flag telling whether it has entries, so it
                // can handle the linked plans in the same transaction.
                await _registroClinicoRepository.AtualizarChaveRclComTransacaoAsync(pkRcl, novaPKRcl, houveIdsPlanos, idsPlanos);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Saves three yes/no report preferences (release, certify, lock) as user INI rows. Each
        /// row that exists is updated and each missing one is inserted, and then one commit saves
        /// them all. Each bool is stored as "S" or "N".
        /// </summary>
        public async Task<bool> SalvarPreferenciasRclUsrAsync(DTOUsrPreferenciasRclSalvar dtoPref)
        {
            var existentes = await _registroClinicoRepository.BuscarPreferenciasRclUsrAsync(dtoPref.UsrLogin);

            var valores = new Dictionary<string, string>
            {
                ["USR_LIBLD"] = dtoPref.LiberarLaudo ? "S" : "N",
                ["USR_CERTLD"] = dtoPref.CertificarLaudo ? "S" : "N",
                ["USR_BLQLD"] = dtoPref.BloquearLaudo ? "S" : "N"
            };

            foreach (var codigo in new[] { "USR_LIBLD", "USR_CERTLD", "USR_BLQLD" })
            {
                // Each code is matched against the rows the user already has.
                var existente = existentes.Find(x => x.IniCod == codigo);
                if (existente != null)
                {
                    existente.IniValor = valores[codigo];
                    await _registroClinicoRepository.AtualizarIniUsrAsync(existente);
                }
                else
                {
                    // New rows belong to the "WEB" program and are marked as not default. Their
                    // description is chosen by the code just below.
                    var novo = new IniUsr
                    {
                        IniIngCod = "WEB",
                        IniUsrLogin = dtoPref.UsrLogin,
                        IniCod = codigo,
                        IniValor = valores[codigo],
                        IniPadrao = "N"
                    };
                    if (codigo == "USR_LIBLD") novo.IniDescr = "PEP Gravar Laudo Liberar";
                    if (codigo == "USR_CERTLD") novo.IniDescr = "PEP Gravar Laudo Certificar";
                    if (codigo == "USR_BLQLD") novo.IniDescr = "PEP Gravar Laudo Bloquear";

                    await _registroClinicoRepository.AdicionarIniUsrAsync(novo);
                }
            }

            await _unitOfWork.CommitAsync();
            return true;
        }


        /// <summary>
        /// Forwarded to the recording helper.
        /// </summary>
        public Task ReplicarRegistroClinicoAsync(DTOReplicarRegistros dto) =>
            _gravacao.ReplicarRegistroClinicoAsync(dto);

        /// <summary>
        /// Obtém atendimento de antecedente já existente ou cria novo
        /// FM_PEP_Principal.fNovoAtendimentoAntecedente
        /// </summary>
        /// <param name="pacReg">Número do registro do paciente</param>
        /// <returns>DTO com dados do atendimento</returns>
        public async Task<DTORegistroClinico> ObterOuCriarAntecedenteAsync(int pacReg)
        {
            // Zero or negative patient numbers are rejected before any lookup.
            if (pacReg <= 0)
                throw new SmartWarningException("Paciente não identificado.");

            // The antecedent service code is resolved in three steps. The CONSULT/SMK_ANTECED INI
            // value is used first, then the code from the repository, and "ANT" if both are empty.
            var smkAnteced = await _ini.GetIni("CONSULT", "SMK_ANTECED", "");
            if (string.IsNullOrEmpty(smkAnteced))
            {
                smkAnteced = await _registroClinicoRepository.BuscarSmkCodigoAntecedenteAsync();
                if (string.IsNullOrEmpty(smkAnteced))
                    smkAnteced = "ANT";
            }

            // A fixed timestamp of 1900-01-01 00:00 is used as part of the key. The key is then
            // the same on each call for a patient and code, so repeat calls find the existing
            // record instead of creating a new one.
            var dtRcl = new DateTime(1900, 1, 1, 0, 0, 0);

            var rclExistente = await _registroClinicoRepository.BuscarRclPorChaveAsync(pacReg, "S", smkAnteced, dtRcl);

            if (rclExistente == null)
            {
                // A new record is only made if the service exists under type "S". Otherwise the
                // user is told which code is missing.
                var smk = await _registroClinicoRepository.BuscarSmkPorCodigoAsync(smkAnteced, "S");
                if (smk == null)
                    throw new SmartWarningException($"Não há serviço cadastrado para Antecedentes na base de dados. Código do serviço: {smkAnteced}");

                var dtAgora = await _fusoHorario.ObterHoraUnidade();
                var usuario = _requestContext.ClaimSmart.Usuario;

                // The record has no provider (RclMed 0) and no copies (RclVias 0). It is stamped
                // with the current user and the unit's current time.
                var novoRcl = new Rcl
                {
                    RclPac = pacReg,
                    RclTpcod = "S",
                    RclCod = smkAnteced,
                    RclDthr = dtRcl,
                    RclMed = 0,
                    RclStat = "A",
                    RclUsrLogin = usuario,
                    RclDthrAtual = dtAgora,
                    RclVias = 0
                };

                await _auditoria.IniciaQuery();
                await _registroClinicoRepository.AdicionarRclAsync(novoRcl);
                await _unitOfWork.CommitAsync();
                await _auditoria.RealizaAuditoria();

                rclExistente = novoRcl;
            }
            else if (rclExistente.RclStat == "C")
            {
                rclExistente.RclStat = "A";
                await _auditoria.IniciaQuery();
                await _registroClinicoRepository.AtualizarRclAsync(rclExistente);
                await _unitOfWork.CommitAsync();
                await _auditoria.RealizaAuditoria();
            }

            // Only the key and the status are returned.
            return new DTORegistroClinico
            {
                RclPac = rclExistente.RclPac,
                RclTpcod = rclExistente.RclTpcod,
                RclCod = rclExistente.RclCod,
                RclDthr = rclExistente.RclDthr,
                RclStat = rclExistente.RclStat,
            };
        }

        /// <summary>
        /// Libera fichas clínicas vencidas
        /// FM_PEP01_Gravar.fLiberaFichasClinicasVencidas
        /// </summary>
        /// <param name="pacReg">ID do paciente</param>
        /// <param name="tipoFicha">Tipo de ficha</param>
        /// <returns>Quantidade de registros atualizados</returns>
        public async Task<int> LiberarFichasVencidasAsync(int pacReg, string tipoFicha)
        {
            var dtAgora = await _fusoHorario.ObterHoraUnidade();
            // Example: at 10:00 on the 5th, the limit is 10:00 on the 4th, and the repository uses
            // it as the cut-off for these forms.
            var dtLimite = dtAgora.AddDays(-1); // Libera fichas com mais de 1 dia

            var count = await _registroClinicoRepository.LiberarFichasVencidasAsync(pacReg, tipoFicha, dtLimite);
            // Commits only when the repository reports at least one row changed.
            if (count > 0)
            {
                await _unitOfWork.CommitAsync();
            }

            return count;
        }

        /// <summary>
        /// Atualiza dados de cabeçalho de atendimento (TISS) com base nos campos do laudo que possuem LINK_TISS.
        /// Encontra a OS do atendimento e atualiza APENAS os campos que vieram preenchidos (ignora ?/#/_).
        /// Se PEP_TISS for diferente de 'S', não faz nada.
        /// </summary>
        /// <param name="campos">Lista de (dscNum, dscIte, valor) dos campos do laudo gravado</param>
        public async Task AtualizarDadosTissAsync(
            int pacReg,
            short? hspNum,
            DateTime? dtRcl,
            List<(int dscNum, int dscIte, string valor)> campos)
        {
            // Verifica INI PEP_TISS = 'S'
            var pepTiss = await _ini.GetIni("CONSULT", "PEP_TISS", "S");
            // When PEP_TISS is unset the default "S" applies, so this step runs unless the setting
            // holds some other value.
            if (pepTiss != "S") return;

            string? cidCod = null;
            int? tempoDoenca = null;
            string? escalaDoenca = null;
            string? tipoDoenca = null;
            // Each of these stays null until a field supplies a valid value. The OS fields are
            // overwritten only for the ones that get set.
            int? tipoAcidente = null;

            foreach (var (dscNum, dscIte, valor) in campos)
            {
                // Empty values and values holding "?", "#" or "_" are treated as unfilled and
                // skipped.
                if (string.IsNullOrEmpty(valor) || valor.Contains("?") || valor.Contains("#") || valor.Contains("_"))
                    continue;

                // One attribute lookup is made per field that was not skipped. Fields with no
                // attribute or no LINK_TISS are ignored.
                var atr = await _registroClinicoRepository.BuscarAtrPorDscNumAsync(dscNum, dscIte);
                if (atr == null || string.IsNullOrEmpty(atr.AtrLinkTiss)) continue;

                // If two fields have the same link, the one later in the list overwrites the
                // earlier one.
                switch (atr.AtrLinkTiss)
                {
                    case "CID":
                        cidCod = valor;
                        break;
                    case "TMP_D":
                        // The disease duration is kept only if the whole value parses as an
                        // integer. For example, "12" gives 12, and "12d" is dropped.
                        if (int.TryParse(valor, out int tmpD)) tempoDoenca = tmpD;
                        break;
                    case "ED":
                        var ed = valor.ToUpper().FirstOrDefault();
                        // Only the first letter counts, after uppercasing, and it must be D, M or
                        // A. For example, "meses" gives "M".
                        if ("DMA".Contains(ed)) escalaDoenca = ed.ToString();
                        break;
                    case "TP_D":
                        var tp = valor.ToUpper().FirstOrDefault();
                        if ("CA".Contains(tp)) tipoDoenca = tp.ToString();
                        break;
                    case "ACD":
                        var acd = valor.FirstOrDefault();
                        // The first character must be 0, 1 or 2, with no uppercasing. For example,
                        // "1 - trabalho" gives 1, and "3" is dropped.
                        if ("012".Contains(acd) && int.TryParse(acd.ToString(), out int acdVal)) tipoAcidente = acdVal;
                        break;
                }
            }

            // Nada foi preenchido — não faz nada
            if (cidCod == null && tempoDoenca == null && escalaDoenca == null && tipoDoenca == null && tipoAcidente == null)
                return;

            // Busca OS do atendimento
            var osm = await _registroClinicoRepository.BuscarOsmParaTissAsync(pacReg, hspNum, dtRcl);
            // The OS is found from the patient, hospitalization and record date, then reloaded by
            // its key so it can be changed. If either lookup returns nothing, the method ends
            // without changes.
            if (osm == null) return;

            var osmEntity = await _registroClinicoRepository.BuscarOsmPorChaveAsync(osm.OsmSerie, osm.OsmNum);
            if (osmEntity == null) return;

            if (cidCod != null) osmEntity.OsmCidCod = cidCod;
            if (escalaDoenca != null) osmEntity.OsmEscalaDoenca = escalaDoenca;
            if (tipoDoenca != null) osmEntity.OsmTipoDoenca = tipoDoenca;
            if (tempoDoenca != null) osmEntity.OsmTempoDoenca = tempoDoenca;
            if (tipoAcidente != null) osmEntity.OsmTipoAcidente = tipoAcidente;

            // Committed without the audit calls.
            await _unitOfWork.CommitAsync();
        }

    }
}
