/*
 * Runs read-only access-control lookups for users, functions, groups and their links, each as a
 * separate query on the injected context. Every query uses AsNoTracking, so returned entities are
 * detached, and no method writes or depends on another having run first. Group rows count only
 * while GrpDelLogica is "N".
 */
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class ControleDeAcessoRepository : IControleDeAcessoRepository
    {
        private readonly SmartDbContext _context;

        public ControleDeAcessoRepository(SmartDbContext context)
        {
            _context = context;
        }

        public async Task<Usr?> BuscarUsrPorLoginAsync(string login)
        {
            // Lowering both sides makes the login match ignore case, so "Admin" finds a row stored
            // as "admin". There is no ordering, so when several rows match, the database decides
            // which one comes back. Null means no match.
            return await _context.Usrs.AsNoTracking().Where(u => u.UsrLogin.ToLower() == login.ToLower()).FirstOrDefaultAsync();
        }

        public async Task<Acs?> BuscarAcsPorFncCodAsync(string fncCod)
        {
            // Matches on the function code alone. When several groups have a row for that code, no
            // ordering fixes which one is returned.
            return await _context.Acss.AsNoTracking().Where(a => a.AcsFncCod==fncCod).FirstOrDefaultAsync();
        }

        public async Task<Uaf?> BuscarUafPorFncCodAsync(string fncCod)
        {
            return await _context.Uafs.AsNoTracking().Where(u => u.UafFncCod == fncCod).FirstOrDefaultAsync();
        }

        public async Task<Fnc?> BuscarFncPorCodAsync(string fncCod)
        {
            return await _context.Fncs.AsNoTracking().Where(f => f.FncCod == fncCod).FirstOrDefaultAsync();
        }

        public async Task<Grp?> BuscarGrpPorCodAsync(string grpCod)
        {
            // A group whose GrpDelLogica is anything but "N" is treated as absent and yields null.
            return await _context.Grps.AsNoTracking().Where(g => g.GrpCod == grpCod && g.GrpDelLogica == "N").FirstOrDefaultAsync();
        }

        /// <summary>
        /// Worked case: with acsNivel "3", a valid row with UsgNivel "5" is returned and one with
        /// "2" is skipped. A level text that is not an integer makes Convert.ToInt32 throw
        /// FormatException rather than being skipped.
        /// </summary>
        public async Task<Usg?> BuscarUsgPorLoginEGrpAsync(string login, string grpCod, string acsNivel)
        {
            // Membership counts only when the stored level, read as an integer, is at least the
            // required level and the current local time lies inside the validity window; a null
            // start or end date makes the row fail to match. The level is compared once the rows
            // are read, since not every provider translates Convert.ToInt32 of a column.
            return (await _context.Usgs.AsNoTracking().Where(u => u.UsgUsrLogin == login
                                && u.UsgGrpCod == grpCod
                                && u.UsgNivel != null
                                && DateTime.Now >= u.UsgDtIniVigencia
                                && DateTime.Now <= u.UsgDtFimVigencia).ToListAsync())
                                .FirstOrDefault(u => Convert.ToInt32(u.UsgNivel) >= Convert.ToInt32(acsNivel));

        }

        public async Task<bool> UsuarioPossuiGrupoAdicionalAsync(string login, string grpCod)
        {
            // Reading the clock once and passing it as a parameter makes both window bounds
            // compare against the same instant.
            var agora = DateTime.Now;

            // Unlike the level check above, this only tests existence. Any row for the login and
            // group counts if its group is not logically deleted, and a null start or end date
            // leaves that side open.
            return await _context.Usgs.AsNoTracking()
            .AnyAsync(u => u.UsgUsrLogin == login
                        && u.UsgGrpCod == grpCod
                        && u.UsgGrpCodNavigation.GrpDelLogica == "N"
                        && (u.UsgDtIniVigencia == null || agora >= u.UsgDtIniVigencia)
                        && (u.UsgDtFimVigencia == null || agora <= u.UsgDtFimVigencia));
        }

        public async Task<(string AcsFncCod, string AcsGrpCod, string AcsNivel)?> BuscarAcsPorFncCodEGrpAsync(string fncCod, string grpCod)
        {

            // Projecting to three columns reads only those. The condition through the group
            // navigation drops rows whose group is logically deleted.
            var resultado = await _context.Acss
                .AsNoTracking()
                .Where(acs
                    => acs.AcsFncCod == fncCod
                    && acs.AcsGrpCod == grpCod
                    && acs.AcsGrpCodNavigation.GrpDelLogica == "N")
                .Select(acs => new
                {
                    acs.AcsFncCod,
                    acs.AcsGrpCod,
                    acs.AcsNivel
                })
                .FirstOrDefaultAsync();

            // No row gives a null tuple, so callers can tell a missing access row apart from a row
            // with empty values.
            return resultado == null
                ? null
                : (resultado.AcsFncCod, resultado.AcsGrpCod, resultado.AcsNivel);
        }

        public async Task<List<Uaf>> BuscarUafPorFncCodELoginAsync(string fncCod, string login, string indAcesso)
        {
            // A row matches inside its validity window; a null start or end date leaves that side
            // of the window open.
            return await _context.Uafs
                .AsNoTracking()
                .Where(uaf => uaf.UafFncCod == fncCod
                        && uaf.UafUsrLogin == login
                        && uaf.UafIndAcesso == indAcesso
                        && (uaf.UafDtIniVigencia == null || DateTime.Now >= uaf.UafDtIniVigencia)
                        && (uaf.UafDtFimVigencia == null || DateTime.Now <= uaf.UafDtFimVigencia))
                .ToListAsync();
        }
    }
}
