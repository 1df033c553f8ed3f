/*
 * Reads a valid PsvToken by psvCod, null when absent, and saves one with creation and expiry
 * times.
 */
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories
{
    public interface IPsvTokenRepository
    {
        Task<PsvToken?> ObterValidoPorPsvCodAsync(int psvCod);
        Task SalvarAsync(int psvTokenId, int psvCod, string token, DateTime dataCriacao, DateTime dataExpiracao);
    }
}
