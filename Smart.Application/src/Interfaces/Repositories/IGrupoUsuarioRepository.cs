/*
 * Declares two async reads over group membership for a login: the full list of DTOGrupoUsuario,
 * and a bool test for a single grpCod.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Smart.Application.DTO.Usuario;

namespace Smart.Application.Interfaces.Repositories
{
    public interface IGrupoUsuarioRepository
    {
        Task<List<DTOGrupoUsuario>> BuscarGruposPorUsuarioAsync(string login);
        Task<bool> UsuarioPertenceAoGrupoAsync(string login, string grpCod);
    }
}
