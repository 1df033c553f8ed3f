/*
 * Reads Bul entries by filter, by medication code or as diluents, plus the active Bmo, Bun, Bus
 * and Bvi lists.
 */
using Smart.Application.DTO.Bulario;
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface IBularioRepository
{
    Task<List<Bul>> BuscarBulsComFiltroAsync(string filtro);
	Task<List<Bul>> BuscarBulsDiluentesAsync();
	Task<List<Bmo>> BuscarBmosAtivosAsync();
	Task<List<Bun>> BuscarBunsAtivosAsync();
	Task<List<Bus>> BuscarBussAtivosAsync();
	Task<List<Bvi>> BuscarBvisAtivosAsync();
	/// <summary>
	/// The result is nullable, so a code with no Bul can yield null.
	/// </summary>
	Task<Bul?> BuscarBulPorMedAsync(string bulMed);
}
