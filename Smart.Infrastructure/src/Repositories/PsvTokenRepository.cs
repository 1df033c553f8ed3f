/*
 * Stores and reads provider access tokens in PsvTokens through the shared SmartDbContext.
 * SalvarAsync stages deletion of every existing token for the provider plus the insert of the new
 * one, so a single save replaces them; ObterValidoPorPsvCodAsync reads back the unexpired token
 * with the latest expiry.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories;

public class PsvTokenRepository : IPsvTokenRepository
{
    private readonly SmartDbContext _context;

    public PsvTokenRepository(SmartDbContext context)
    {
        _context = context;
    }

    /// <summary>
    /// Expiry is compared with local time from DateTime.Now, so stored expiry dates must use the
    /// same clock; returns null when every token has expired.
    /// </summary>
    public async Task<PsvToken?> ObterValidoPorPsvCodAsync(int psvCod)
    {
        return await _context.PsvTokens
            .Where(x => x.PsvTokenPsv == psvCod && x.PsvTokenDtExpiracao > DateTime.Now)
            .OrderByDescending(x => x.PsvTokenDtExpiracao)
            .FirstOrDefaultAsync();
    }
    /// <summary>
    /// Nothing is saved here; the deletions and the insert are applied together by the caller's
    /// next save.
    /// </summary>
    public async Task SalvarAsync(int psvTokenId, int psvCod, string token, DateTime dataCriacao, DateTime dataExpiracao)
    {
        var antigos = await _context.PsvTokens
            .Where(x => x.PsvTokenPsv == psvCod)
            .ToListAsync();

        if (antigos.Count > 0)
        {
            _context.PsvTokens.RemoveRange(antigos);
        }

        await _context.PsvTokens.AddAsync(new PsvToken
        {
            PsvTokenId = psvTokenId,
            PsvTokenPsv = psvCod,
            PsvTokenToken = token,
            PsvTokenDtCriacao = dataCriacao,
            PsvTokenDtExpiracao = dataExpiracao
        });
    }
}
