/*
 * Searches Cid entries by code, name and a free term with an optional type, lists a provider's
 * favourites and resolves a name from a code.
 */
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface ICidRepository
{
	Task<List<Cid>> BuscarCidsComFiltrosAsync(string cidCod, string cidNome, string busca, string? cidTip = null);
	Task<List<Cid>> BuscarCidsFavoritosPorPsvCodAsync(int psvCod);
	Task<string> GetCidNome(string pdg);
}
