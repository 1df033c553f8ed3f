/*
 * Stores a log entry for a web-service call through ILogWsRepository, passing along the request,
 * the HTTP response and the given title, table and key.
 */
using Smart.Application.DTO.Requisicao;
using Smart.Application.Extensao;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;
using System.Net.Http;


namespace Smart.Application.Services.Operacional
{
    public sealed class LogWsService
    {
        private readonly ILogWsRepository _repository;
        public LogWsService(ILogWsRepository repository)
        {
            _repository = repository;
        }

        public async Task LogarRequisicaoAsync(DTORequisicao requisicao, HttpResponseMessage response, string titulo, string tabela, string chave)
        {

            try
            {
                await _repository.LogarRequisicao(requisicao, response, titulo, tabela, chave);
            }
            catch (Exception ex)
            {
                // Any repository failure is rethrown as a SmartErrorException carrying only the
                // original message, not the inner exception.
                throw new SmartErrorException(ex.Message);
            }
        }
    }
}
