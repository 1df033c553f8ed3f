/*
 * Answers computer-to-user questions and resolves the sector tied to a host. Computer queries
 * first build a list of group codes: all of the user's groups, or only a requested group the user
 * belongs to. They then pass that list to the computer repository. Sector resolution reads a
 * per-host INI value and then looks up the sector's name, returning null unless both are present.
 */
using Smart.Application.DTO.Auth;
using Smart.Application.DTO.Usuario;
using Smart.Application.Interfaces.Repositories;

namespace Smart.Application.Services.Cadastros;

public sealed class ComputadorService
{
    private readonly IComputadorRepository _computadorRepository;
    private readonly IIniRepository _iniRepository;
    private readonly IGrupoUsuarioRepository _grupoUsuarioRepository;

    public ComputadorService(
        IComputadorRepository computadorRepository,
        IIniRepository iniRepository,
        IGrupoUsuarioRepository grupoUsuarioRepository)
    {
        _computadorRepository = computadorRepository;
        _iniRepository = iniRepository;
        _grupoUsuarioRepository = grupoUsuarioRepository;
    }

    public async Task<List<DTOComputadorUsuario>> BuscarComputadoresPorUsuarioAsync(string login, string? grpCod = null)
    {
        return await _computadorRepository.BuscarComputadoresPorUsuarioAsync(login, await GruposParaConsulta(login, grpCod));
    }

    public async Task<bool> ComputadorDoUsuarioAsync(string login, string hostCod, string? grpCod = null)
    {
        return await _computadorRepository.ComputadorDoUsuarioAsync(login, await GruposParaConsulta(login, grpCod), hostCod);
    }

    /// <summary>
    /// A blank grpCod means every group of the user. A given grpCod is trimmed and kept only if the
    /// user belongs to it; otherwise the list is empty. For example, "  ENF " yields ["ENF"] for a
    /// member and [] for a non-member.
    /// </summary>
    private async Task<List<string>> GruposParaConsulta(string login, string? grpCod)
    {
        if (string.IsNullOrWhiteSpace(grpCod))
        {
            return await GruposDoUsuario(login);
        }

        string grupo = grpCod.Trim();
        return await _grupoUsuarioRepository.UsuarioPertenceAoGrupoAsync(login, grupo) ? [grupo] : [];
    }

    private async Task<List<string>> GruposDoUsuario(string login)
    {
        // A blank login yields an empty group list without querying the repository.
        if (string.IsNullOrWhiteSpace(login))
        {
            return [];
        }

        List<DTOGrupoUsuario> grupos = await _grupoUsuarioRepository.BuscarGruposPorUsuarioAsync(login);
        return [.. grupos.Select(g => g.GrpCod)];
    }

    public Task<DTOSetorSessao?> ResolverSetorDaSessaoAsync(string hostCod)
    {
        return ResolverSetorAsync("SMART", "STR_MAQ", hostCod);
    }

    public Task<DTOSetorSessao?> ResolverRecepcaoDoComputadorAsync(string hostCod)
    {
        return ResolverSetorAsync("ATENDE", "RECEPCAO", hostCod);
    }

    /// <summary>
    /// Returns null when the host has no INI value or when the trimmed code has no sector name. The
    /// trimmed code, not the raw INI value, is both the lookup key and the returned StrCod.
    /// </summary>
    private async Task<DTOSetorSessao?> ResolverSetorAsync(string sessao, string parametro, string hostCod)
    {
        string? strCod = await _iniRepository.GetIniPorHost(sessao, parametro, hostCod);

        if (string.IsNullOrWhiteSpace(strCod))
        {
            return null;
        }

        strCod = strCod.Trim();
        string? strNome = await _computadorRepository.BuscarNomeSetorAsync(strCod);

        if (string.IsNullOrWhiteSpace(strNome))
        {
            return null;
        }

        return new DTOSetorSessao
        {
            StrCod = strCod,
            StrNome = strNome
        };
    }
}
