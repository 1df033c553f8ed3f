using Smart.Application.DTO.Agenda;
using Smart.Application.DTO.FilaDeEspera;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.DTO.Orcamento;
using Smart.Application.DTO.Paciente;
using Smart.Application.DTO.Requisicao;
using Smart.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Smart.Application.Interfaces.Repositories
{
    /// <summary>
    /// Data access behind the integration: dental plans, quotes, appointment closures and the
    /// lookups used to fill their payloads.
    /// </summary>
    public interface IVelvibexConnectRepository
    {
        ///<summary>
        ///Metodos para Odontologia VelvibexConnet
        ///</summary>
        Task<string> ObterFaceNome(int? faceCod);
        /// <summary>
        /// Builds the location text for a plan.
        /// </summary>
        Task<string> ObterLocalDescricao(OdontoPlano plano);
        /// <summary>
        /// Gross total of the quote with the given number. BuscarValorLiquidoOrcamento returns the
        /// net value.
        /// </summary>
        Task<decimal> BuscarTotalOrcamento(int orpNum);
        Task<decimal> BuscarValorLiquidoOrcamento(int orpNum);
        /// <summary>
        /// Builds the request that sends the dental record for the given entity; the caller sends it.
        /// </summary>
        Task<DTORequisicao> EnviaOdontologiaSigop(Rcl rcl);
        /// <summary>
        /// Returns object, so callers must know the concrete shape.
        /// </summary>
        Task<object> BuscaSituacaoDente(OdontoPlano odontoPlano);
        /// <summary>
        /// Called after a send attempt with its outcome, so the plan's sync state reflects success
        /// or failure.
        /// </summary>
        Task AtualizaPlanoSincronizado(OdontoPlano odontoPlano, bool success);
        /// <summary>
        /// Atualiza o status de sincronização de um orçamento para sinalizar envio ao VelvibexConnect
        /// </summary>
        Task AtualizarOrcamentoSincronizado(object orcamento, bool success);

        ///<summary>
        ///Metodos para Agendamento VelvibexConnet
        ///</summary>
        /// <summary>
        /// Envia dados de encerramento de uma agenda via API externa e atualiza o status da fila no banco.
        /// </summary>
        /// <param name="fila">Objeto DTO contendo os dados da agenda encerrada</param>
        /// <returns>Retorna a resposta da API externa encapsulada em DTORequisicao</returns>
        Task<DTORequisicao> EnviaEncerramentoAgendaAsync(DTOFilaDeEsperaListaFila fila);

        /// <summary>
        /// Obtém o endpoint da API de agendamentos do VelvibexConnect a partir da tabela GpxInt.
        /// </summary>
        Task<string> ObterEndpointAgendamentoAsync();

        /// <summary>
        /// Obtém os dados de um paciente já mapeados para o contrato VelvibexConnect.
        /// </summary>
        Task<DTOPacienteDetalhe> ObterDadosPacienteAgendaAsync(int pacReg);

        /// <summary>
        /// Obtém os dados de um agendamento já mapeados para o contrato VelvibexConnect.
        /// </summary>
        Task<DTOAgendamentoDetalhe> ObterDadosAgendamentoAgendaAsync(
            int agmMed,
            string agmLoc,
            DateTime dthrIni,
            string agmExt);

        /// <summary>
        /// These lookups return names by code. What comes back when a code is unknown depends on
        /// the implementation.
        /// </summary>
        Task<string> ObterCategoriaNomeAsync(int csmkCod);
        Task<string> ObterProjetoNomeAsync(int empCod);
        /// <summary>
        /// Location and user lookups may return null, and callers must handle a missing record.
        /// </summary>
        Task<Loc?> ObterLocalAsync(string locCod);
        Task<string> ObterSetorNomeAsync(string strCod);

        /// <summary>
        /// Looks the user up by login string.
        /// </summary>
        Task<Usr?> ObterUsuarioAsync(string usrLogin);
        /// <summary>
        /// Busca os dados de um orçamento específico pelo número.
        /// </summary>
        Task<Orp?> GetOrp(int orpNum);
        /// <summary>
        /// Busca os itens de um orçamento específico pelo número.
        /// </summary>
        Task<Iop?> GetIops(int orpNum);
        /// <summary>
        /// Busca os detalhes de um paciente específico pelo registro médico.
        /// </summary>
        Task<DTOPacienteDetalhe?> ObterPacienteDetalheAsync(int pacReg);
        /// <summary>
        /// Busca o plano odontológico de um orçamento específico
        /// </summary>
        Task<OdontoPlano?> GetOdontoPlano(int orpNum);

        /// <summary>
        /// Busca os itens odontológicos de um orçamento específico
        /// </summary>
        Task<List<DTOOdontoItem>?> ObterItensOdontoAsync(int orpNum);
        /// <summary>
        /// Busca os detalhes de um orçamento específico pelo número.
        /// </summary>
        Task<DTOOrcamentoDetalhe?> ObterOrcamentoDetalheAsync(int orpNum);
        /// <summary>
        /// Busca os dados de um agendamento específico pelo número e serie (OssmKey)
        /// </summary>
        Task<Agm?> ObterAgmAsync(short? OrpOsmSerie, int? OrpOsmNum);
        /// <summary>
        /// Busca os itens de um orçamento específico pelo número.
        /// </summary>
        Task<List<DTOOrcamentoItemVelvibexConnect>> ObterItensOrcamentoAsync(int orpNum);


    }
}
