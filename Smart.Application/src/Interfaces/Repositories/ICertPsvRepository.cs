/*
 * Reads a provider's CertPsv links: all of them, the active one, one by provider code plus
 * certificate id, or one by its own id. It also writes them.
 */
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface ICertPsvRepository
{
	Task<List<CertPsv>> ListarPorPsvCodAsync(int psvCod);
	Task<CertPsv?> ObterAtivoPorPsvCodAsync(int psvCod);
	/// <summary>
	/// Returns just the provider name as a string, which may be null.
	/// </summary>
	Task<string?> ObterNomePrestadorAsync(int psvCod);
	Task<CertPsv?> ObterPorPsvCodECertIdAsync(int psvCod, int certId);
	Task<CertPsv?> ObterPorIdAsync(int certPsvId);
	Task AdicionarAsync(CertPsv certPsv);
	Task AtualizarAsync(CertPsv certPsv);
	Task RemoverAsync(CertPsv certPsv);
}
