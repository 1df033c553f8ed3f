using Smart.Application.DTO.Usuario;
using Smart.Application.Interfaces.Repositories;

namespace Smart.Application.Services.Cadastros;

/// <summary>
/// Thin pass-through over the group repository; no validation of login or group code here.
/// </summary>
public sealed class GrupoUsuarioService
{
    private readonly IGrupoUsuarioRepository _grupoUsuarioRepository;

    public GrupoUsuarioService(IGrupoUsuarioRepository grupoUsuarioRepository)
    {
        _grupoUsuarioRepository = grupoUsuarioRepository;
    }

    /// <summary>
    /// Busca todos os grupos vinculados a um usuário.
    /// </summary>
    public Task<List<DTOGrupoUsuario>> BuscarGruposPorUsuarioAsync(string login)
    {
        return _grupoUsuarioRepository.BuscarGruposPorUsuarioAsync(login);
    }

    /// <summary>
    /// Verifica se um usuário pertence a um grupo específico.
    /// </summary>
    public Task<bool> UsuarioPertenceAoGrupoAsync(string login, string grpCod)
    {
        // Result depends entirely on repository matching of login and group code.
        return _grupoUsuarioRepository.UsuarioPertenceAoGrupoAsync(login, grpCod);
    }
}
