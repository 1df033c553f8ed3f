/*
 * Checks for an Evt by time and login, and inserts one.
 */
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories
{
    public interface IRegistraEventoRepository
    {
        Task<bool> ExisteEventoAsync(DateTime dataHora, string usuarioLogin);
        Task InserirAsync(Evt evt);
    }
}
