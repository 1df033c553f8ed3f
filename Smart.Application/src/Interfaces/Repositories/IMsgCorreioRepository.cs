using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;


/**
 * Interface de repositório para operações de banco de dados relacionadas a mensagens de correio/email.
 * 
 * Define contratos para persistência de mensagens de correio.
 * Permite adição de mensagens de forma síncrona e assíncrona.
 */
public interface IMsgCorreioRepository
{
    /// <summary>
    /// Offers both a synchronous and an asynchronous add, so callers inside and outside async flows
    /// can queue a message.
    /// </summary>
    void Add(Msg msg);
    Task AddAsync(Msg msg);
}
