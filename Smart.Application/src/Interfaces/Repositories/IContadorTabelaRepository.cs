/*
 * Returns an int counter for a type and series, optionally against another connection string,
 * database type and Oracle version.
 */
namespace Smart.Application.Interfaces.Repositories
{
	public interface IContadorTabelaRepository
	{
		Task<int> ObterContadorTabela(string tipo, int serie,
			string? connectionString = null, string? tipoBanco = null, string? versaoOracle = null);
	}
}
