/*
 * Looks up a Usi by login and adds a Grw entity, with both calls taking a cancellation token.
 */
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface IAuthRepository
{
	Task<Usi?> GetByIdAsync(string login, CancellationToken ct);
	Task AddAsync(Grw entity, CancellationToken ct);
}
