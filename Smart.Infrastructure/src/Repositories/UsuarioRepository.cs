/*
 * Reads users, groups and service providers from SmartDbContext without change tracking, starting
 * from a base query and adding a Where clause only for each filter field that is set. The user
 * search maps its rows to DTOs, then looks up each user's provider to fill PsvNome. The group
 * search can be narrowed to the group of the user found by login. The provider lookup reuses the
 * user filters, takes the first match and passes its UsrPsv to ObterPrestadorPorCodigoAsync.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Usuario;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.Usuario;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class UsuarioRepository : IUsuarioRepository
    {
        private readonly SmartDbContext _context;

        public UsuarioRepository(SmartDbContext context)
        {
            _context = context;
        }

        public async Task<List<DTOUsuarioFiltro>> BuscarUsuariosContendoAsync(DTOUsuarioFiltro filtro)
        {
            // The base query drops rows whose UsrCod is null, and each filter added below narrows
            // it further, so all the set fields must match.
            var usuariosQuery = _context.Usrs
                .AsNoTracking()
                .Where(u => u.UsrCod != null);
            // A UsrCod of zero or less counts as unset and adds no filter.
            if (filtro.UsrCod > 0)
            {
                usuariosQuery = usuariosQuery.Where(u => u.UsrCod == filtro.UsrCod);
            }
            if (!string.IsNullOrEmpty(filtro.UsrLogin))
            {
                usuariosQuery = usuariosQuery.Where(u => u.UsrLogin == filtro.UsrLogin);
            }
            if (!string.IsNullOrEmpty(filtro.UsrGrp))
            {
                usuariosQuery = usuariosQuery.Where(u => u.UsrGrp == filtro.UsrGrp);
            }
            if (!string.IsNullOrEmpty(filtro.UsrNome))
            {
                // The name filter is a case-insensitive substring match on either the short or the
                // full name, so "ana" matches "Mariana".
                usuariosQuery = usuariosQuery.Where(u => u.UsrNome.ToLower().Contains(filtro.UsrNome.ToLower())
                                                        || u.UsrNomeCompleto.ToLower().Contains(filtro.UsrNome.ToLower()));
            }
            var usuarios = await usuariosQuery.ToListAsync();
            var listDto = UsrDTOUsuarioFiltro.ToDtoList(usuarios);
            // This runs one extra query for each user that has a UsrPsv, so 50 such users cost 50
            // round trips. When no provider has that code, PsvNome keeps whatever value the mapper
            // gave it.
            foreach (var usuario in listDto)
            {
                if (usuario.UsrPsv != null) //busca por prestador 
                {
                    var psv = await _context.Psvs
                                .AsNoTracking()
                                .FirstOrDefaultAsync(p => p.PsvCod == usuario.UsrPsv);
                    if (psv != null)
                        usuario.PsvNome = psv.PsvNome;
                }
            }
            return listDto;
        }

        public async Task<List<DTOGrp>> BuscarGruposContendoAsync(DTOGrp filtro)
        {
            var gruposQuery = _context.Grps
                .AsNoTracking()
                .Where(g => g.GrpCod != null);
            // The code filter needs an exact match, while the description filter below is a
            // case-insensitive substring match.
            if (!string.IsNullOrEmpty(filtro.GrpCod))
            {
                gruposQuery = gruposQuery.Where(g => g.GrpCod == filtro.GrpCod);
            }
            if (!string.IsNullOrEmpty(filtro.GrpDescr))
            {
                gruposQuery = gruposQuery.Where(g => g.GrpDescr.ToLower().Contains(filtro.GrpDescr.ToLower()));
            }

            // When the login matches no user, no group matches either.
            if (!string.IsNullOrEmpty(filtro.UsrLogin))
            {
                var usuario = await _context.Usrs
                            .AsNoTracking()
                            .FirstOrDefaultAsync(u => u.UsrLogin == filtro.UsrLogin);
                // The null-conditional keeps this line from throwing when no user has the login,
                // and the null it yields is then used as the group filter.
                var usrGrp = usuario?.UsrGrp;
                gruposQuery = gruposQuery.Where(g => g.GrpCod == usrGrp);
            }

            var grupos = await gruposQuery.ToListAsync();

            return GrpDTOGrp.ToDtoList(grupos);
        }

        public async Task<Usr?> ObterUsuario(string usr_login)
        {
            var usuario = await _context.Usrs
             .AsNoTracking()
             .FirstOrDefaultAsync(x => x.UsrLogin.ToUpper() == usr_login.Trim().ToUpper());
            return usuario;
        }

        public async Task<Psv?> BuscarPrestadorPorUsuarioAsync(DTOUsuarioFiltro filtro)
        {
            var usuarioQuery = _context.Usrs
             .AsNoTracking().Where(u => u.UsrCod != null);
            if (filtro.UsrCod > 0)
            {
                usuarioQuery = usuarioQuery.Where(u => u.UsrCod == filtro.UsrCod);
            }
            if (!string.IsNullOrEmpty(filtro.UsrLogin))
            {
                usuarioQuery = usuarioQuery.Where(u => u.UsrLogin == filtro.UsrLogin);
            }
            if (!string.IsNullOrEmpty(filtro.UsrGrp))
            {
                usuarioQuery = usuarioQuery.Where(u => u.UsrGrp == filtro.UsrGrp);
            }
            if (!string.IsNullOrEmpty(filtro.UsrNome))
            {
                usuarioQuery = usuarioQuery.Where(u => u.UsrNome.ToLower().Contains(filtro.UsrNome.ToLower())
                                                      || u.UsrNomeCompleto.ToLower().Contains(filtro.UsrNome.ToLower()));
            }
            // Only the first match is used and the query has no ordering, so when several users
            // match, which one is picked is not fixed.
            var usuario = await usuarioQuery.FirstOrDefaultAsync();
            if (usuario != null)
            {
                var dto = UsrDTOUsuarioFiltro.ToDto(usuario);
                if (dto.UsrPsv != null)
                {
                    // The result is null when the user has no UsrPsv or when no provider has that
                    // code.
                    return await ObterPrestadorPorCodigoAsync(dto.UsrPsv.Value);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null when no provider has the given code.
        /// </summary>
        public async Task<Psv?> ObterPrestadorPorCodigoAsync(int psvCod)
        => await _context.Psvs.AsNoTracking().FirstOrDefaultAsync(p => p.PsvCod == psvCod);
    }
}
