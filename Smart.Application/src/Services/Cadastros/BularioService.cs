/*
 * Gives read-only access to drug-label data. Each list method runs one repository query and turns
 * every returned entity into its summary DTO through the matching mapper, keeping the repository's
 * order. The single-item lookup returns the full Bul entity rather than a DTO. The service keeps
 * no state beyond the injected repository.
 */
using Smart.Application.DTO.Bulario;
using Smart.Application.DTO.Cdg;
using Smart.Application.DTO.Usuario;
using Smart.Application.Extensao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.Bulario;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Cadastros;

public sealed class BularioService
{
    private readonly IBularioRepository _repository;

    public BularioService(IBularioRepository repository)
    {
        _repository = repository;
    }

    /// <summary>
    /// The filter is passed to the repository unchanged, and the repository decides how it matches.
    /// The result is always a new list, so an empty query gives an empty list rather than null.
    /// </summary>
    public async Task<List<DTOBulResumo>> obterListaBulario(string filtro)
    {
        var entidades = await _repository.BuscarBulsComFiltroAsync(filtro);
        var lista = new List<DTOBulResumo>();

        foreach (var entidade in entidades)
        {
            var dto = BulDTODBulResumo.ToDto(entidade);
            lista.Add(dto);
        }

        return lista;
    }

    /// <summary>
    /// Uses the same summary mapper as obterListaBulario but takes no filter and calls the
    /// repository's diluent query instead.
    /// </summary>
    public async Task<List<DTOBulResumo>> obterListaBularioDiluente()
    {
        var entidades = await _repository.BuscarBulsDiluentesAsync();
        var lista = new List<DTOBulResumo>();
        foreach (var entidade in entidades)
        {
            var dto = BulDTODBulResumo.ToDto(entidade);
            lista.Add(dto);
        }
        return lista;
    }

    /// <summary>
    /// This method and the three after it differ only in the repository query they call, each one
    /// of the repository's "Ativos" queries, and in the mapper that builds their own summary DTO.
    /// </summary>
    public async Task<List<DTOBmoResumo>> obterListaBmo()
    {
        var entidades = await _repository.BuscarBmosAtivosAsync();
        var lista = new List<DTOBmoResumo>();
        foreach (var entidade in entidades)
        {
            var dto = BmoDTODBmoResumo.ToDto(entidade);
            lista.Add(dto);
        }
        return lista;
    }

    public async Task<List<DTOBunResumo>> obterListaBun()
    {
        var entidades = await _repository.BuscarBunsAtivosAsync();
        var lista = new List<DTOBunResumo>();
        foreach (var entidade in entidades)
        {
            var dto = BunDTODBunResumo.ToDto(entidade);
            lista.Add(dto);
        }
        return lista;
    }

    public async Task<List<DTOBusResumo>> obterListaBularioUso()
    {
        var entidades = await _repository.BuscarBussAtivosAsync();
        var lista = new List<DTOBusResumo>();
        foreach (var entidade in entidades)
        {
            var dto = BusDTODBusResumo.ToDto(entidade);
            lista.Add(dto);
        }
        return lista;
    }

    public async Task<List<DTOBviResumo>> obterListaBvi()
    {
        var entidades = await _repository.BuscarBvisAtivosAsync();
        var lista = new List<DTOBviResumo>();
        foreach (var entidade in entidades)
        {
            var dto = BviDTODBviResumo.ToDto(entidade);
            lista.Add(dto);
        }
        return lista;
    }

    /// <summary>
    /// Only a null or empty code is rejected, so a code made only of spaces still reaches the
    /// repository. The entity is returned exactly as the repository gives it, with no mapping.
    /// </summary>
    public async Task<Bul> obterBularioCompleto(string bulMed)
    {
        if (string.IsNullOrEmpty(bulMed))
            throw new SmartWarningException(@"É necessário informar o código do medicamento.");

        return await _repository.BuscarBulPorMedAsync(bulMed);
    }
}
