using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface ICustomizacaoRepository
{
	/// <summary>
	/// Active sectors matching str.
	/// </summary>
	Task<List<Str>> BuscarStrsAtivosAsync(string str);
	Task<Lcs?> BuscarLcsPorStrEAtivoAsync(string str);
	/// <summary>
	/// The sector's row whether active or not, materialised as a list before picking the item.
	/// </summary>
	Task<Lcs?> BuscarLcsPorStrEAtivoComToListAsync(string str);
	/// <summary>
	/// Tracked, for use with AtualizarLcsAsync.
	/// </summary>
	Task<Lcs?> BuscarLcsPorStrEAtivoComTrackingAsync(string str);
	Task AdicionarLcsAsync(Lcs lcs);
	Task AtualizarLcsAsync(Lcs lcs);
}
