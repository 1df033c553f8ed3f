/*
 * Manages Cert records loaded together with their parameters, and separately adds, updates or
 * removes single CertCfg parameter rows.
 */
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface ICertRepository
{
	Task<List<Cert>> ListarComParametrosAsync();
	Task<Cert?> ObterComParametrosAsync(int certId);
	/// <summary>
	/// Answers existence by id as a bool.
	/// </summary>
	Task<bool> ExisteAsync(int certId);
	Task AdicionarAsync(Cert cert);
	Task AtualizarAsync(Cert cert);
	Task RemoverAsync(Cert cert);

	Task AdicionarParametroAsync(CertCfg certCfg);
	Task AtualizarParametroAsync(CertCfg certCfg);
	Task RemoverParametroAsync(CertCfg certCfg);
}
