/*
 * Supports digital signing: it reads a provider's CPF and records a Cdg with an optional auxiliary
 * Cdg and CAX id. It checks Rcl, Apm and Pex records by their keys, and loads tracked copies of
 * them and of Psv so the Atualizar members can persist the changes.
 */
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface ICertificadoDigitalRepository
{
	Task<string?> BuscarPsvCpfPorCodAsync(int psvCod);
	/// <summary>
	/// cdgAuxiliar and caxId may be null; the stored Cdg comes back as the result.
	/// </summary>
	Task<Cdg> GravarCdgAsync(Cdg cdgPrincipal, Cdg? cdgAuxiliar, int? caxId);
	Task<bool> VerificarCdgPorRclAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr);
	/// <summary>
	/// Unlike the Apm and Pex checks, which return a nullable string, this returns the whole Rcl or
	/// null.
	/// </summary>
	Task<Rcl?> ValidarStatusRclAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr);
	Task<string?> ValidarStatusApmAsync(int apmPac, short apmHsp, short apmNum);
	Task<string?> ValidarStatusPexAsync(int pexPac, DateTime pexDthr);

	// Métodos que retornam entidades rastreadas para atualização (flow Node+Java)
	Task<Psv?> BuscarPsvPorCodAsync(int psvCod);
	Task<Rcl?> BuscarRclPorChaveComTrackingAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr);
	Task<Pex?> BuscarPexPorChaveComTrackingAsync(int pexPac, DateTime pexDthr);
	Task<Apm?> BuscarApmPorChaveComTrackingAsync(int apmPac, short apmHsp, short apmNum);
	Task AtualizarRclAsync(Rcl rcl);
	Task AtualizarPexAsync(Pex pex);
	Task AtualizarApmAsync(Apm apm);

	// Útil para preencher CDG_RESPONSAVEL com dados de hs_dados_empresa
	Task<Cax?> BuscarCaxPorIdAsync(int caxId);
}
