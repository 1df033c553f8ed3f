using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories
{
	public interface IDaaiRepository
	{
		/// <summary>
		/// Both configuration reads return null when the table has no row.
		/// </summary>
		Task<DaaiCfg?> BuscarConfiguracaoAsync();
		Task<Cfg?> BuscarCfgAsync();
		Task<List<DaaiPnd>> BuscarPendenciasPorCpfAsync(string cpf);
		Task AdicionarPendenciaAsync(DaaiPnd pendencia);
		Task AtualizarPendenciaAsync(DaaiPnd pendencia);
		/// <summary>
		/// Removes every pending item for the CPF.
		/// </summary>
		Task RemoverPendenciasPorCpfAsync(string cpf);
		/// <summary>
		/// Removes a single pending item, matched by API id and CPF.
		/// </summary>
		Task RemoverPendenciaPorApiIdECpfAsync(long apiId, string cpf);
		/// <summary>
		/// Null when the login has no professional CPF.
		/// </summary>
		Task<string?> BuscarCpfProfissionalAsync(string login);

		/// <summary>
		/// Resolve PSV_SMK via JOIN SMK + SUO + COD + CODFIELDS — usado pelo drawer
		/// do médico e pelos relatórios pra mostrar especialidade do ator principal
		/// de um OSM. Retorna o SMK_ACTORS da SMK que está em PSV_SMK.
		/// </summary>
		Task<string?> BuscarEspecialidadeDaaiAsync(string smkTipo, string smkCod);
	}
}
