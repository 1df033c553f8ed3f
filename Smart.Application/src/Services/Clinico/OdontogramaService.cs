/*
 * Builds three collaborators from one set of injected dependencies and routes each public method
 * to exactly one of them. Lookups go to the query service, writes and plan execution go to the
 * command service, and Sigop plan synchronization and plan verification go to the sync service.
 * The query instance is shared: the command service is given the same object that answers the
 * direct queries. Each method returns the collaborator's task without awaiting it, so results and
 * faults reach the caller from that task as they are.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.DTO.RegistroClinico;
using Smart.Application.DTO.ServicoMaterialKit;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Services.Atendimento;
using Smart.Application.Services.Cadastros;
using Smart.Application.Services.Clinico.Odontograma;
using Smart.Application.ServiceUtil;

namespace Smart.Application.Services.Clinico
{
    /// <summary>
    /// Facade over the query, command and Sigop sync services; it holds no state of its own and
    /// forwards every call unchanged.
    /// </summary>
    public sealed class OdontogramaService
    {
        /// <summary>
        /// Created first in the constructor and then handed to the command service, so both this
        /// facade and the command side hold a reference to this same instance.
        /// </summary>
        private readonly OdontogramaConsultaService _consulta;
        private readonly OdontogramaComandoService _comando;
        /// <summary>
        /// Only this collaborator receives the budget repository and VelvibexConnectService, so the
        /// two sync methods are the only routes here that reach them.
        /// </summary>
        private readonly OdontogramaSincronizacaoService _sincronizacao;

        /// <summary>
        /// Each dependency is split among the three collaborators. The registro clinico repository
        /// goes to all three, and unitOfWork, Ini and FusoHorario go to both the command and the
        /// sync services.
        /// </summary>
        public OdontogramaService(
            IOdontogramaRepository repository,
            IUnitOfWork unitOfWork,
            ContadorTabela contadorTabela,
            Ini ini,
            FusoHorario fusoHorario,
            Auditoria auditoria,
            RegistroClinicoService registroClinicoService,
            IRequestContext requestContext,
            RegrasOdontogramaService regrasOdontogramaService,
            OrdemServicoService ordemServicoService,
            PrestadorServicoService prestadorServicoService,
            PacienteService pacienteService,
            Smart.Application.Interfaces.Repositories.IRegistroClinicoRepository registroClinicoRepository,
            IOrcamentoRepository orcamentoRepository,
            Smart.Application.Services.Operacional.VelvibexConnectService velvibexConnectService)
        {
            // Must stay ahead of the next line, which passes _consulta into the command service;
            // swapping the two would hand that constructor null.
            _consulta = new OdontogramaConsultaService(repository, requestContext, registroClinicoRepository);
            _comando = new OdontogramaComandoService(repository, unitOfWork, contadorTabela, ini, fusoHorario, auditoria, registroClinicoService, requestContext, regrasOdontogramaService, ordemServicoService, prestadorServicoService, pacienteService, registroClinicoRepository, _consulta);
            // Receives the same unitOfWork reference as the command service, so writes from both
            // sides go through one IUnitOfWork instance.
            _sincronizacao = new OdontogramaSincronizacaoService(registroClinicoRepository, orcamentoRepository, velvibexConnectService, unitOfWork, ini, fusoHorario);
        }
        public Task<DTOOdontogramaBusca> BuscarAsync(int odontoCod)
            => _consulta.BuscarAsync(odontoCod);

        public Task<DTOOdontogramaBusca> BuscarCabecalhoOdontogramaAsync(int odontoCod)
            => _consulta.BuscarCabecalhoOdontogramaAsync(odontoCod);

        /// <summary>
        /// When deciduo is omitted it defaults to false, but a caller can still pass null
        /// explicitly, which is forwarded unchanged to the query service.
        /// </summary>
        public Task<DTOQuadroLateralOdontograma> BuscarDadosQuadroLateralAsync(int odontoCod, string tipoConsulta, bool? deciduo = false)
            => _consulta.BuscarDadosQuadroLateralAsync(odontoCod, tipoConsulta, deciduo);

        public Task<List<DTOOdontoDenteBusca>> BuscarDentesAsync(int odontoCod, int? denteSu)
            => _consulta.BuscarDentesAsync(odontoCod, denteSu);

        public Task<List<DTOOdontoRaizBusca>> BuscarRaizesAsync(int odontoCod, int? raizSu)
            => _consulta.BuscarRaizesAsync(odontoCod, raizSu);

        public Task<List<DTOOdontoArcada>> BuscarArcadasAsync(int odontoCod)
            => _consulta.BuscarArcadasAsync(odontoCod);

        public Task<List<DTOOdontoHemiarco>> BuscarHemiarcosAsync(int odontoCod)
            => _consulta.BuscarHemiarcosAsync(odontoCod);

        public Task<List<DTOOdontoSextante>> BuscarSextantesAsync(int odontoCod)
            => _consulta.BuscarSextantesAsync(odontoCod);

        public Task<List<DTOOdontoDenteBusca>> BuscarDentesPadraoAsync()
            => _consulta.BuscarDentesPadraoAsync();

        /// <summary>
        /// Create and update both take a DTOOdontogramaGravar and return a DTOOdontogramaBusca, the
        /// same type BuscarAsync yields, so callers can use the result the same way.
        /// </summary>
        public Task<DTOOdontogramaBusca> GravarAsync(DTOOdontogramaGravar odonto)
            => _comando.GravarAsync(odonto);

        public Task<DTOOdontogramaBusca> AtualizarAsync(DTOOdontogramaGravar odonto)
            => _comando.AtualizarAsync(odonto);

        public Task<DTOOdontoDente> GravarInfoDenteAsync(DTOOdontoDente odontoDente)
            => _comando.GravarInfoDenteAsync(odontoDente);

        public Task<List<DTOOdontoGrupoProcedimento>> BuscarGrupoProdimentosAsync(int? denteSu, int? arcadaCod, int? hemiarcoCod, int? sextanteCod, bool? outros, int? pacReg)
            => _consulta.BuscarGrupoProdimentosAsync(denteSu, arcadaCod, hemiarcoCod, sextanteCod, outros, pacReg);

        public Task<List<DTOOdontoProcedimento>> BuscarProcedimentoAsync(int grupoId, int? denteSu, int? arcadaCod, int? hemiarcoCod, int? sextanteCod, bool? outros, int? psvCod)
            => _consulta.BuscarProcedimentoAsync(grupoId, denteSu, arcadaCod, hemiarcoCod, sextanteCod, outros, psvCod);

        public Task<List<DTOOdontoLocal>> BuscarLocalAsync()
            => _consulta.BuscarLocalAsync();

        public Task<DTOOdontoPlano> GravarPlanoAsync(DTOOdontoPlano plano)
            => _comando.GravarPlanoAsync(plano);

        public Task<object> BuscarHistoricoDentesAsync(int odontoCod)
            => _consulta.BuscarHistoricoDentesAsync(odontoCod);

        public Task<object> GravarHistoricoDentesAsync(int odontogramaCod, List<DTOOdontoDenteBusca> historicos)
            => _comando.GravarHistoricoDentesAsync(odontogramaCod, historicos);

        public Task<List<int>> BuscarDentesPermanentesAsync(int odontocod)
            => _consulta.BuscarDentesPermanentesAsync(odontocod);

        /// <summary>
        /// Differs from BuscarPlanoAsync only by the extra odontoCod filter, which sits in fourth
        /// position. Keep the argument order in step with the query service's signature when
        /// editing either one.
        /// </summary>
        public Task<List<DTOOdontoPlano>> BuscarPlanoResumidoAsync(int? odontogramaCod, int? planoCod, int? odontoDenteCod, int? odontoCod, int? odontoRaizCod, int? odontoArcadaCod, int? odontoHemiarcoCod, int? odontoSextanteCod, bool? outros, bool? procedimentoExterno)
            => _consulta.BuscarPlanoResumidoAsync(odontogramaCod, planoCod, odontoDenteCod, odontoCod, odontoRaizCod, odontoArcadaCod, odontoHemiarcoCod, odontoSextanteCod, outros, procedimentoExterno);

        public Task<List<DTOOdontoPlano>> BuscarPlanoAsync(int? odontogramaCod, int? planoCod, int? odontoDenteCod, int? odontoRaizCod, int? odontoArcadaCod, int? odontoHemiarcoCod, int? odontoSextanteCod, bool? outros, bool? procedimentoExterno)
            => _consulta.BuscarPlanoAsync(odontogramaCod, planoCod, odontoDenteCod, odontoRaizCod, odontoArcadaCod, odontoHemiarcoCod, odontoSextanteCod, outros, procedimentoExterno);

        public Task<bool> DeletarPlanoAsync(int planoCod)
            => _comando.DeletarPlanoAsync(planoCod);

        public Task<object> BuscarTamAsync(int paciente)
            => _consulta.BuscarTamAsync(paciente);

        public Task<List<DTOHistoricoOdontograma>> BuscarHistoricoAtendimentoAsync(int pacReg, System.DateTime? dataInicio, System.DateTime? dataFim)
            => _consulta.BuscarHistoricoAtendimentoAsync(pacReg, dataInicio, dataFim);

        public Task<List<DTOSituacaoOdontograma>> BuscarSituacaoOdontogramaAsync(string tipo)
            => _consulta.BuscarSituacaoOdontogramaAsync(tipo);

        /// <summary>
        /// Plan execution goes to the command service and yields a DTOPlanoExecucao rather than the
        /// plan DTO that was passed in.
        /// </summary>
        public Task<DTOPlanoExecucao> ExecutarPlanoAsync(DTOOdontoPlano plano)
            => _comando.ExecutarPlanoAsync(plano);

        public Task<DTOOdontoDenteDeciduoPermanente> GravarDeciduoPermanenteAsync(DTOOdontoDenteDeciduoPermanente dente)
            => _comando.GravarDeciduoPermanenteAsync(dente);

        public Task<List<DTOOdontoProcedimento>> BuscarProcedimentoFavoritosAsync(int grupoId, int? denteSu, int? arcadaCod, int? hemiarcoCod, int? sextanteCod, bool? outros)
            => _consulta.BuscarProcedimentoFavoritosAsync(grupoId, denteSu, arcadaCod, hemiarcoCod, sextanteCod, outros);

        public Task<DTOSmkPsvFav> GravarProcedimentoFavoritosAsync(DTOSmkPsvFav smk)
            => _comando.GravarProcedimentoFavoritosAsync(smk);

        /// <summary>
        /// Though its name reads as a check, this call is routed to the command service rather than
        /// the query service. It forwards the patient, smkCod, smkTipo and rclDthr as given.
        /// </summary>
        public Task<bool> VerificaRclOdontoPlanoAsync(int pacReg, string smkCod, string smkTipo, System.DateTime rclDthr)
            => _comando.VerificaRclOdontoPlanoAsync(pacReg, smkCod, smkTipo, rclDthr);

        /// <summary>
        /// Takes and returns a DTORclPkRequest, and runs in the sync service with the Ini and
        /// FusoHorario instances passed to it in the constructor.
        /// </summary>
        public Task<DTORclPkRequest> SincronizarPlanoSigopAsync(DTORclPkRequest rclPlano)
            => _sincronizacao.SincronizarPlanoSigopAsync(rclPlano);

        /// <summary>
        /// Takes an array, unlike the List parameters used elsewhere, and is handled by the sync
        /// service rather than the query service.
        /// </summary>
        public Task<bool> VerificaPlanosAsync(DTOOdontoPlano[] planos)
            => _sincronizacao.VerificaPlanosAsync(planos);
    }
}
