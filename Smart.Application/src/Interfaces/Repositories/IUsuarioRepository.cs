/*
 * Declares user lookups: users and groups matched by filter DTOs, a user by login, and the
 * provider found by user or code.
 */
using Smart.Application.DTO.Usuario;
using Smart.Domain.Entities;

namespace Smart.Application.Interfaces.Repositories;

public interface IUsuarioRepository
{

    Task<List<DTOUsuarioFiltro>> BuscarUsuariosContendoAsync(DTOUsuarioFiltro filtro);
    Task<List<DTOGrp>> BuscarGruposContendoAsync(DTOGrp filtro);
    Task<Psv?> BuscarPrestadorPorUsuarioAsync(DTOUsuarioFiltro filtro);
    Task<Psv?> ObterPrestadorPorCodigoAsync(int psvCod);
    Task<Usr?> ObterUsuario(string usr_login);
}
