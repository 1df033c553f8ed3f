/*
 * Reads the groups tied to a login from two sources: the user's own group column and an assignment
 * table whose rows have optional start and end dates. Every query joins to the group table and
 * keeps only groups whose logical-deletion flag equals "N". The list method loads both sources and
 * merges them in memory. The membership check queries them in turn and stops at the first match.
 * Logins are compared in upper case on both sides.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Usuario;
using Smart.Application.Interfaces.Repositories;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories.Cadastros
{
    /// <summary>
    /// Repositório de grupos de usuário
    /// </summary>
    public sealed class GrupoUsuarioRepository : IGrupoUsuarioRepository
    {
        /// <summary>
        /// A user's own group column holding this code is never returned as a group, and the
        /// membership check rejects it before querying.
        /// </summary>
        private const string GrupoNaoEspecificado = "999";
        /// <summary>
        /// A group counts as active only when its logical-deletion flag equals this value.
        /// </summary>
        private const string GrupoAtivo = "N";

        private readonly SmartDbContext _context;

        public GrupoUsuarioRepository(SmartDbContext context)
            => _context = context;

        /// <summary>
        /// Returns one entry per group code. A code found in both sources is marked principal, and
        /// the principal group sorts first, then the rest by description.
        /// </summary>
        public async Task<List<DTOGrupoUsuario>> BuscarGruposPorUsuarioAsync(string login)
        {
            // A null login throws here.
            var loginUpper = login.ToUpper();
            // Uses local time. An assignment is current when now lies between its dates inclusive,
            // and a null date leaves that side open.
            var hoje       = DateTime.Now;

            // Grupos via Usr_Grp (principal)
            var viaUsrGrp = await _context.Usrs
                .AsNoTracking()
                .Join(_context.Grps.AsNoTracking(),
                    usr => usr.UsrGrp,
                    grp => grp.GrpCod,
                    (usr, grp) => new { usr, grp })
                .Where(x =>
                    x.usr.UsrLogin.ToUpper() == loginUpper &&
                    x.usr.UsrGrp != GrupoNaoEspecificado &&
                    x.grp.GrpDelLogica == GrupoAtivo)
                .Select(x => new { x.grp.GrpCod, x.grp.GrpDescr, IndPrincipal = true })
                .ToListAsync();

            // Grupos adicionais via Usuario_Grupo (vigência)
            var viaUsg = await _context.Usgs
                .AsNoTracking()
                .Join(_context.Grps.AsNoTracking(),
                    usg => usg.UsgGrpCod,
                    grp => grp.GrpCod,
                    (usg, grp) => new { usg, grp })
                .Where(x =>
                    x.usg.UsgUsrLogin.ToUpper() == loginUpper &&
                    x.grp.GrpDelLogica == GrupoAtivo &&
                    (x.usg.UsgDtIniVigencia == null || x.usg.UsgDtIniVigencia <= hoje) &&
                    (x.usg.UsgDtFimVigencia == null || x.usg.UsgDtFimVigencia >= hoje))
                .Select(x => new { x.grp.GrpCod, x.grp.GrpDescr, IndPrincipal = false })
                .ToListAsync();

            // Une e deduplica, mantendo IndPrincipal = true quando houver duplicata
            return viaUsrGrp
                .Concat(viaUsg)
                .GroupBy(x => x.GrpCod)
                .Select(g => new DTOGrupoUsuario
                {
                    GrpCod       = g.Key,
                    GrpDescr     = g.First().GrpDescr,
                    IndPrincipal = g.Any(x => x.IndPrincipal)
                })
                .OrderByDescending(g => g.IndPrincipal)
                .ThenBy(g => g.GrpDescr)
                .ToList();
        }

        /// <summary>
        /// Returns false for a null, empty or "999" code without running any query.
        /// </summary>
        public async Task<bool> UsuarioPertenceAoGrupoAsync(string login, string grpCod)
        {
            if (string.IsNullOrEmpty(grpCod) || grpCod == GrupoNaoEspecificado)
                return false;

            var loginUpper = login.ToUpper();
            var hoje       = DateTime.Now;

            var viaUsrGrp = await _context.Usrs
                .AsNoTracking()
                .Join(_context.Grps.AsNoTracking(),
                    usr => usr.UsrGrp,
                    grp => grp.GrpCod,
                    (usr, grp) => new { usr, grp })
                .Where(x =>
                    x.usr.UsrLogin.ToUpper() == loginUpper &&
                    x.usr.UsrGrp == grpCod &&
                    x.grp.GrpDelLogica == GrupoAtivo)
                .AnyAsync();

            // Skips the dated-assignment query when the user's own group already matches.
            if (viaUsrGrp) return true;

            var viaUsg = await _context.Usgs
                .AsNoTracking()
                .Join(_context.Grps.AsNoTracking(),
                    usg => usg.UsgGrpCod,
                    grp => grp.GrpCod,
                    (usg, grp) => new { usg, grp })
                .Where(x =>
                    x.usg.UsgUsrLogin.ToUpper() == loginUpper &&
                    x.usg.UsgGrpCod == grpCod &&
                    x.grp.GrpDelLogica == GrupoAtivo &&
                    (x.usg.UsgDtIniVigencia == null || x.usg.UsgDtIniVigencia <= hoje) &&
                    (x.usg.UsgDtFimVigencia == null || x.usg.UsgDtFimVigencia >= hoje))
                .AnyAsync();

            return viaUsg;
        }
    }
}
