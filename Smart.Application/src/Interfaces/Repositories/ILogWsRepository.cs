namespace Smart.Application.Interfaces.Repositories;

using Smart.Application.DTO.Requisicao;
using Smart.Domain.Entities;
using System.Net.Http;
using System.Threading.Tasks;

/**
 * Interface de repositório para operações de logs de webservice.
 * 
 * Define contratos para persistência de logs das requisições de webservice.
 */
public interface ILogWsRepository
{

    /// <summary>
    /// Takes both the request and the HTTP response, so the call can only be logged after a
    /// response exists; title, table and key label the entry.
    /// </summary>
    Task LogarRequisicao(DTORequisicao requisicao, HttpResponseMessage response, string titulo, string tabela, string chave);
}
