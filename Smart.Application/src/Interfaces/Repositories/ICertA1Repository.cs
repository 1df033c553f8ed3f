/*
 * Loads the CertA1 for a provider code, possibly null, and adds, updates or removes it.
 */
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface ICertA1Repository
{
	Task<CertA1?> ObterPorPsvCodAsync(int psvCod);
	Task AdicionarAsync(CertA1 certA1);
	Task AtualizarAsync(CertA1 certA1);
	Task RemoverAsync(CertA1 certA1);
}
