/*
 * Declares two audit steps that take no arguments and each report their outcome as a bool.
 */
namespace Smart.Application.Interfaces.Repositories;


public interface IAuditoriaRepository
{
	Task<bool> IniciaQuery();
	Task<bool> RealizaAuditoria();
}
