/*
 * Looks up exams in the Exms catalogue for health-plan screens. Two methods build one EF Core
 * query and add a Where for each filter field that is set. They then map the rows to DTOs in a
 * single round-trip. The outpatient and inpatient methods start from the list of exams priced for
 * the plan. For each item they check its code, require a Rclcons row for the plan and a catalogue
 * row with the wanted scope, then apply the same filters in memory and build the DTO by hand.
 */
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;
using Smart.Application.DTO.PedidoExame;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.PedidoExame;
using Smart.Domain.Entities;
using ConnectionState = System.Data.ConnectionState;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class PedidoExameRepository : IPedidoExameRepository
    {

        /// <summary>
        /// Returns the smallest code among rows with exactly that name whose type is not INA, or
        /// null if no row matches. DefaultIfEmpty adds a single null to an empty sequence, so
        /// MinAsync yields null instead of throwing. With matching codes 7 and 3 the result is 3.
        /// </summary>
        public async Task<int?> GetDefaultLabIdAsync()
        {
            return await _context.Exms
                .AsNoTracking()
                .Where(e => e.ExmNome == "?" && e.ExmTipo != "INA")
                .Select(e => (int?)(int)e.ExmCod)  // Converte explicitamente para nullable int
                .DefaultIfEmpty()
                .MinAsync();
        }

        public async Task<List<DTOExames>> GetExamesPlanoSaudePorFiltro(DTOExames filtro)
        {
            // Rows with a null scope or null status are kept along with the 'A' ones, so unset
            // columns count as matching here.
            var query = _context.Exms
                .Where(e => (e.ExmEscopo == "A" ||
                             e.ExmEscopo == null) &&
                            e.ExmTipo != "INA" &&
                            (e.ExmStatus == "A" ||
                             e.ExmStatus == null));

            // A code of zero or less means no code filter. Each filter below is skipped when its
            // field is empty, so an all-empty filter returns every row of the base query.
            if (filtro.ExmCod > 0)
                query = query.Where(e => e.ExmCod == filtro.ExmCod);

            // This is a case-insensitive substring match on the name or the label, with both sides
            // lower-cased inside the query. For example, "abc" matches "xABCy".
            if (!string.IsNullOrEmpty(filtro.ExmNome))
                query = query.Where(e => e.ExmNome.ToLower().Contains(filtro.ExmNome.ToLower())
                                         || e.ExmRot.ToLower().Contains(filtro.ExmNome.ToLower()));
            if (!string.IsNullOrEmpty(filtro.ExmSmkTipo))
                query = query.Where(e => e.ExmSmkTipo == filtro.ExmSmkTipo);

            if (!string.IsNullOrEmpty(filtro.ExmSmkCod))
                query = query.Where(e => e.ExmSmkCod == filtro.ExmSmkCod);

            // The property pattern is false for null as well as for zero or negative values, so a
            // missing FdlId skips this block.
            if (filtro.FdlId is > 0)
            {
                query = _context.Exms.Join(_context.FdiExms, exm => exm.ExmCod, fdiExm => fdiExm.FdiExmCod,
                        (exm, fdiExm) =>
                            new { exm, fdiExm })
                    .Where(exm => exm.fdiExm.FdiFdlId == filtro.FdlId)
                    .Select(exm => exm.exm);
            }

            // The query runs only here. AsNoTracking means the returned entities are not watched
            // by the context.
            var entities = await query.AsNoTracking().ToListAsync();

            return ExmDTOExames.ToDtoList(entities);
        }

        public async Task<List<DTOExames>> GetExamesPlanoSaudePorFiltroScData(DTOExames filtro)
        {
            // Scope, type and status are compared to Constants values with plain equality, so rows
            // with a null scope or null status are left out, unlike the method above.
            var query = _context.Exms
                .Where(e => e.ExmEscopo == Constants.Protocolo.HealthTipoA &&
                            e.ExmTipo != Constants.Protocolo.ExameTipoINA &&
                            e.ExmStatus == Constants.Protocolo.ExameStatusA);
            if (filtro.ExmCod > 0)
                query = query.Where(e => e.ExmCod == filtro.ExmCod);

            if (!string.IsNullOrEmpty(filtro.ExmNome))
                query = query.Where(e => e.ExmNome.ToLower().Contains(filtro.ExmNome.ToLower())
                                         || e.ExmRot.ToLower().Contains(filtro.ExmNome.ToLower()));
            if (!string.IsNullOrEmpty(filtro.ExmSmkTipo))
                query = query.Where(e => e.ExmSmkTipo == filtro.ExmSmkTipo);

            if (!string.IsNullOrEmpty(filtro.ExmSmkCod))
                query = query.Where(e => e.ExmSmkCod == filtro.ExmSmkCod);

            if (filtro.FdlId is > 0)
            {
                query = _context.Exms.Join(_context.FdiExms, exm => exm.ExmCod, fdiExm => fdiExm.FdiExmCod,
                        (exm, fdiExm) =>
                            new { exm, fdiExm })
                    .Where(exm => exm.fdiExm.FdiFdlId == filtro.FdlId)
                    .Select(exm => exm.exm);
            }

            var entities = await query.AsNoTracking().ToListAsync();
            return ExmDTOExames.ToDtoList(entities);
        }

        public async Task<List<DTOExames>> GetExamesPlanoSaudePorFiltroAmbulatorial(DTOExames filtro, string codConv, string cnvTab, string cnvBase)
        {
            var exames = new List<DTOExames>();
            // The candidate list is loaded once. Each item then costs two more queries, one Any
            // and one FirstOrDefault, so the work grows with the number of priced exams.
            var examesNoLab = await GetExamesByConvenioAmbulatorial(codConv, cnvTab, cnvBase);

            foreach (var exame in examesNoLab)
            {

                // A code of zero or less throws, which ends the whole call instead of skipping
                // that item.
                CheckExameNoLab(exame);

                // Only exams that have a Rclcons row for this plan code go on.
                if (!_context.Rclcons.Any(v => v.RclconCnvCod == codConv && v.RclconExmCod == exame.ExmNoLabCod)) continue;

                var exm = await _context.Exms.FirstOrDefaultAsync(v => v.ExmCod == exame.ExmNoLabCod);

                // A code missing from the catalogue, or one with another scope, is dropped. Past
                // this line exm is non-null, which the filters below rely on.
                if (exm == null || exm.ExmEscopo != Constants.Protocolo.HealthTipoA) continue;

                if (filtro.ExmCod > 0 && exame.ExmNoLabCod != filtro.ExmCod) continue;
                // The name filter matches the catalogue name or the plan's own label,
                // case-insensitive; a null label counts as not matching.
                if (!string.IsNullOrEmpty(filtro.ExmNome) && !exm.ExmNome.ToLower().Contains(filtro.ExmNome.ToLower())
                                                          && !(exame.ExmNoLabRot?.ToLower()
                                                              .Contains(filtro.ExmNome.ToLower()) ?? false)) continue;
                if (!string.IsNullOrEmpty(filtro.ExmSmkTipo) && exm.ExmSmkTipo != filtro.ExmSmkTipo) continue;
                if (!string.IsNullOrEmpty(filtro.ExmSmkCod) && exm.ExmSmkCod != filtro.ExmSmkCod) continue;

                // The plan's label is used as the display name when it is set, and the catalogue
                // name otherwise. ExmRot keeps the label even when it is null or empty.
                exames.Add(new DTOExames
                {
                    ExmCod = exame.ExmNoLabCod,
                    ExmNome = !string.IsNullOrEmpty(exame.ExmNoLabRot) ? exame.ExmNoLabRot : exm.ExmNome,
                    ExmRot = exame.ExmNoLabRot,
                    ExmSmkTipo = exm.ExmSmkTipo,
                    ExmSmkCod = exm.ExmSmkCod
                });
            }

            return exames;
        }

        public async Task<List<DTOExames>> GetExamesPlanoSaudePorFiltroInternacao(DTOExames filtro, string codConv, string cnvTab, string cnvBase)
        {
            var exames = new List<DTOExames>();
            // The steps below match the outpatient method and differ only in the list source,
            // which resolves to the same price lookup.
            var examesNoLab = await GetExamesByConvenioInternacao(codConv, cnvTab, cnvBase);

            foreach (var exame in examesNoLab)
            {

                CheckExameNoLab(exame);
                if (!_context.Rclcons.Any(v => v.RclconCnvCod == codConv && v.RclconExmCod == exame.ExmNoLabCod)) continue;
                var exm = await _context.Exms.FirstOrDefaultAsync(v => v.ExmCod == exame.ExmNoLabCod);
                if (exm == null || exm.ExmEscopo != Constants.Protocolo.HealthTipoA) continue;

                if (filtro.ExmCod > 0 && exame.ExmNoLabCod != filtro.ExmCod) continue;
                if (!string.IsNullOrEmpty(filtro.ExmNome) && !exm.ExmNome.ToLower().Contains(filtro.ExmNome.ToLower())
                                                          && !(exame.ExmNoLabRot?.ToLower()
                                                              .Contains(filtro.ExmNome.ToLower()) ?? false)) continue;
                if (!string.IsNullOrEmpty(filtro.ExmSmkTipo) && exm.ExmSmkTipo != filtro.ExmSmkTipo) continue;
                if (!string.IsNullOrEmpty(filtro.ExmSmkCod) && exm.ExmSmkCod != filtro.ExmSmkCod) continue;

                exames.Add(new DTOExames
                {
                    ExmCod = exame.ExmNoLabCod,
                    ExmNome = !string.IsNullOrEmpty(exame.ExmNoLabRot) ? exame.ExmNoLabRot : exm.ExmNome,
                    ExmRot = exame.ExmNoLabRot,
                    ExmSmkTipo = exm.ExmSmkTipo,
                    ExmSmkCod = exm.ExmSmkCod
                });
            }

            return exames;
        }

        /// <summary>
        /// Exams whose procedure has a price in the plan's own table or in its base table, in code
        /// order, with the exam's own label.
        /// </summary>
        private async Task<List<(decimal ExmNoLabCod, string ExmNoLabRot)>> GetExamesByConvenioAmbulatorial(string codConv, string cnvTab, string cnvBase)
        {
            // Keeps catalogue rows that have at least one Pres row in either table with the same
            // procedure type and code as the exam. Because the correlated Any filters rather than
            // joins, an exam priced in both tables still appears once. Ordering by code before the
            // projection fixes the order of the result.
            var exames = await _context.Exms
                .AsNoTracking()
                .Where(e => _context.Pres.Any(p => (p.PreTabCod == cnvTab || p.PreTabCod == cnvBase)
                                                   && p.PreSmkTipo == e.ExmSmkTipo && p.PreSmkCod == e.ExmSmkCod))
                .OrderBy(e => e.ExmCod)
                .Select(e => new { e.ExmCod, e.ExmRot })
                .ToListAsync();

            // The anonymous rows are turned into named tuples in memory, since that tuple type is
            // what the callers take.
            return exames.Select(e => (e.ExmCod, e.ExmRot)).ToList();
        }

        /// <summary>
        /// The price tables are the same for inpatients, so the list is the outpatient one.
        /// </summary>
        private Task<List<(decimal ExmNoLabCod, string ExmNoLabRot)>> GetExamesByConvenioInternacao(string codConv, string cnvTab, string cnvBase)
            => GetExamesByConvenioAmbulatorial(codConv, cnvTab, cnvBase);

        /// <summary>
        /// An exam of the plan's list without a code can't be matched to the catalogue.
        /// </summary>
        private static void CheckExameNoLab((decimal ExmNoLabCod, string ExmNoLabRot) exame)
        {
            // Codes are decimal, so 0.5 passes while 0 and negatives throw. The label goes into
            // the message to identify the item.
            if (exame.ExmNoLabCod <= 0)
                throw new InvalidOperationException($"Exame '{exame.ExmNoLabRot}' sem código no laboratório.");
        }
    }
}
