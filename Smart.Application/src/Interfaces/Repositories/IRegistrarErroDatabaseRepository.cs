/*
 * Stores Err rows synchronously or asynchronously, optionally through a given connection string.
 */
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface IRegistrarErroDatabaseRepository
{
    Task AddAsync(Err err);
    void Add(Err err);
    Task AddErrManual(Err err, string? cs);
    string? GetConnectionString();
}
