/*
 * Lists the CertParm rows for a pair of provider code and certificate id, and adds, updates or
 * removes single rows.
 */
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface ICertParmRepository
{
	Task<List<CertParm>> ListarPorPsvECertAsync(int psvCod, int certId);
	Task AdicionarAsync(CertParm certParm);
	Task AtualizarAsync(CertParm certParm);
	Task RemoverAsync(CertParm certParm);
}
