/*
 * Answers three yes/no checks used when creating exam orders. Each check is a single EF Core
 * AnyAsync query on the repository's context, so the database only reports whether a matching row
 * exists.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.PedidoExame;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class PedidoExameRepository : IPedidoExameRepository
    {
        /// <summary>
        /// Returns true when the patient already has an active ('A') Apps row for this tap code.
        /// The join to Taps is there only to read the tap's definitive flag.
        /// </summary>
        public async Task<bool> PossuiEncaminhamentoPosteriorAsync(
            int pacReg,
            string tapCod,
            int? hspNum)
        {
            // A row matches when its hospital number equals hspNum, when both are null, or when
            // the tap has TapIndDefinitivo 'S'. In that last case hspNum is ignored.
            return await _context.Apps
                .Join(
                    _context.Taps,
                    app => app.AppTapCod,
                    tap => tap.TapCod,
                    (app, tap) => new { app, tap })
                .Where(x =>
                    x.app.AppPacReg == pacReg &&
                    x.app.AppTapCod == tapCod &&
                    x.app.AppStatus == "A" &&
                    (
                        x.app.AppHspNum == hspNum ||
                        (x.app.AppHspNum == null && hspNum == null) ||
                        x.tap.TapIndDefinitivo == "S"
                    )
                )
                .Select(x => x.app)
                .AnyAsync();
        }

        public async Task<bool> ExisteEncaminhamentoComMalPaciente(decimal exmCod)
        {
            // Returns true if any ExmVars row of the exam has ExmVIndCompl equal to 'S'.
            return await _context.ExmVars.AnyAsync(v =>
                v.ExmVExmCod == exmCod &&
                v.ExmVIndCompl == "S");
        }

        public async Task<bool> ExisteExameSetorSemGeracaoOsAsync(
            decimal exmCod,
            string strSolic)
        {
            // Returns true only when the exam has a row for this exact strSolic whose
            // ExmEIndGeraOs is 'N'. Any other value, or no row at all, gives false.
            return await _context.ExmStrs.AnyAsync(e =>
                e.ExmEExmCod == exmCod &&
                e.ExmEStrSolic == strSolic &&
                e.ExmEIndGeraOs == "N");
        }
    }
}
