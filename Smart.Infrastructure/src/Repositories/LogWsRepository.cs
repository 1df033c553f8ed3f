/*
 * Records one outbound web-service call in three rows. Two NWA rows hold the request body and the
 * response body, and one LWL row points to both and holds the URL, user, table, key and outcome.
 * The NWA rows are committed first, in their own commit. The log row follows in a second commit,
 * so the payloads stay saved even if building or saving the log row fails.
 */
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Smart.Application.ServiceUtil;
using Smart.Application.Constantes;
using Microsoft.Extensions.Logging;
using Smart.Application.DTO.Requisicao;
using Smart.Application.Interfaces;
using Smart.Application.Extensao;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class LogWsRepository : ILogWsRepository
    {
        private readonly ContadorTabela _contadorTabela;
        private readonly FusoHorario _fusoHorario;
        private readonly SmartDbContext _context;
        private readonly IRequestContext _requestContext;
        private readonly IUnitOfWork _unitOfWork;
        public LogWsRepository(IUnitOfWork unitOfWork, SmartDbContext context, ContadorTabela contadorTabela, FusoHorario fusoHorario,
           IRequestContext requestContext)
        {
            _unitOfWork = unitOfWork;
            _context = context;
            _contadorTabela = contadorTabela;
            _fusoHorario = fusoHorario;
            _requestContext = requestContext;
        }

        /// <summary>
        /// The NWA ids come from the "NWA" counter before any save, so the log row can refer to
        /// envio.NwaId and retorno.NwaId directly. The response body is read here, so the response
        /// content must still be readable when this runs.
        /// </summary>
        public async Task LogarRequisicao(DTORequisicao requisicao, HttpResponseMessage response, string titulo, string tabela, string chave)
        {
            try
            {
                Nwa envio = new()
                {
                    NwaId = await _contadorTabela.ObterContador("NWA", 0),
                    NwaDescricao = "SMART - Envio",
                    NwaXml = requisicao.body
                };

                await _context.AddAsync(envio);

                Nwa retorno = new()
                {
                    NwaId = await _contadorTabela.ObterContador("NWA", 0),
                    NwaDescricao = "SMART - Retorno",
                    NwaXml = await response.Content.ReadAsStringAsync()
                };

                await _context.AddAsync(retorno);

                await _unitOfWork.CommitAsync();

                Lwl log = new()
                {
                    LwlId = await _contadorTabela.ObterContador("lwl", 0),
                    LwlDthr = await _fusoHorario.ObterHoraUnidade(),
                    LwlUsrLogin = _requestContext.ClaimSmart.Usuario.ToUpper(),
                    LwlUrl = requisicao.url,      // URL da requisição
                    LwlMethod = titulo,                // Nome ou tipo da integração
                    LwlNwaIdEnvio = envio.NwaId,      // ID do XML de envio
                    LwlNwaIdRetorno = retorno.NwaId, // ID do XML de retorno
                    LwlB2bPadrao = "PXCONNECT",
                    LwlVersao = Informacoes.Sistema + " " + Informacoes.Versao,
                    LwlTabela = tabela,
                    LwlChave = chave
                };

                // Status is "F" with message "FALHA" for any non-success HTTP code. Otherwise it
                // is "S" with message "ODONTOGRAMA".
                if (!response.IsSuccessStatusCode)
                {
                    log.LwlMsg = "FALHA";
                    log.LwlStatus = "F";
                }
                else
                {
                    log.LwlMsg = "ODONTOGRAMA";
                    log.LwlStatus = "S";
                }

                log.LwlNumOrigem = "";
                await _context.AddAsync(log);

                await _unitOfWork.CommitAsync();
            }
            catch (Exception ex)
            {
                // Any failure, including one from either commit, is rethrown as
                // SmartErrorException. The new exception carries only the original message.
                throw new SmartErrorException(ex.Message);
            }
        }

    }
}
