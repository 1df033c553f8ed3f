/*
 * Lists the computers tied to a login and its group codes, checks whether one host belongs to
 * them, and looks up a sector name.
 */
using Smart.Application.DTO.Usuario;

namespace Smart.Application.Interfaces.Repositories;

public interface IComputadorRepository
{
	Task<List<DTOComputadorUsuario>> BuscarComputadoresPorUsuarioAsync(
		string login,
		IReadOnlyCollection<string> grpCods);

	Task<bool> ComputadorDoUsuarioAsync(
		string login,
		IReadOnlyCollection<string> grpCods,
		string hostCod);

	Task<string?> BuscarNomeSetorAsync(string strCod);
}
