/*
 * Reads dental treatment-plan rows and the lookup tables around them (teeth, faces, roots, arches,
 * hemiarches, sextants, free locations) through one shared EF Core context. Most reads use
 * AsNoTracking, so the entities they return are detached. BuscarOdontoPlanoPorCodTrackingAsync and
 * AtualizarOdontoPlano are the tracked path for changing a plan. BuscarLocalAsync composes the
 * name lookups below it into one location label. Nothing here calls SaveChanges, so writes persist
 * only when the caller saves the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class OrcamentoOdontoRepository : IOrcamentoOdontoRepository
    {
        /// <summary>
        /// Every method queries through this one context, so it holds both the queries and any
        /// tracked plan marked for update.
        /// </summary>
        private readonly SmartDbContext _context;

        public OrcamentoOdontoRepository(SmartDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Runs one query per code, in input order. A code adds a name only when its plan row has
        /// an OrpNum and the joined SMK has the plan's own SmkTipo. Codes with no match or an empty
        /// name add nothing, duplicate codes add the name again, and an empty list gives an empty
        /// result.
        /// </summary>
        public async Task<List<string>> BuscarNomesPlanoConflitantesAsync(List<int> codigosPlano)
        {
            var resultado = new List<string>();
            foreach (var codigo in codigosPlano)
            {
                // Busca o nome do SMK que realmente conflita (mesmo tipo que o plano)
                var nome = await _context.OdontoPlanos.AsNoTracking()
                    .Join(_context.Smks.AsNoTracking(),
                        plano => plano.SmkCod,
                        smk => smk.SmkCod,
                        (plano, smk) => new { plano, smk })
                    .Where(x => x.plano.PlanoCod == codigo && x.plano.OrpNum != null && x.smk.SmkTipo == x.plano.SmkTipo)
                    .Select(x => x.smk.SmkNome)
                    .FirstOrDefaultAsync();

                if (!string.IsNullOrEmpty(nome))
                    resultado.Add(nome);
            }
            return resultado;
        }

        /// <summary>
        /// Finds a plan by the OrpNum and IopNum pair and returns the first match, or null.
        /// </summary>
        public async Task<OdontoPlano?> BuscarOdontoPlanoAsync(int orpNum, int iopNum)
        {
            return await _context.OdontoPlanos.AsNoTracking()
                .FirstOrDefaultAsync(p => p.OrpNum == orpNum && p.IopNum == iopNum);
        }

        /// <summary>
        /// The plan comes back detached, so edits to it are not tracked; use the tracking variant
        /// when the plan will be changed.
        /// </summary>
        public async Task<OdontoPlano?> BuscarOdontoPlanoPorCodAsync(int planoCod)
        {
            return await _context.OdontoPlanos.AsNoTracking()
                .FirstOrDefaultAsync(o => o.PlanoCod == planoCod);
        }

        /// <summary>
        /// Returns a tracked entity, so its changes are saved with the context without calling
        /// AtualizarOdontoPlano.
        /// </summary>
        public async Task<OdontoPlano?> BuscarOdontoPlanoPorCodTrackingAsync(int planoCod)
        {
            return await _context.OdontoPlanos.FirstOrDefaultAsync(o => o.PlanoCod == planoCod);
        }

        /// <summary>
        /// Finds the tooth code for the plan, checked against the plan's odontogram.
        /// </summary>
        public async Task<int?> BuscarDenteFdiAsync(int orpNum, int iopNum)
        {
            var plano = await _context.OdontoPlanos.AsNoTracking()
                .FirstOrDefaultAsync(x => x.OrpNum == orpNum && x.IopNum == iopNum);

            // The lifted comparison is false for a missing plan or a null DenteCod, so those cases
            // fall through to return null without a second query.
            if (plano?.DenteCod > 0)
            {
                // The join returns the code only if the tooth is recorded in the odontogram given
                // by the plan's OdontoCod.
                return await _context.OdontoDentes.AsNoTracking()
                    .Join(
                        _context.Dentes.AsNoTracking(),
                        odontoDente => odontoDente.DenteCod,
                        dente => dente.DenteCod,
                        (odontoDente, dente) => new { odontoDente, dente })
                    .Where(x => x.odontoDente.DenteCod == plano.DenteCod
                                && x.odontoDente.OdontogramaCod == plano.OdontoCod)
                    .Select(x => x.dente.DenteCod)
                    .FirstOrDefaultAsync();
            }

            return null;
        }

        /// <summary>
        /// Builds a location label from the plan's location references. Faces are set first, then
        /// root, arcada, hemiarco, sextant and local description are checked in that order. Each
        /// one that resolves replaces the label, so the last one wins. Returns null when no plan
        /// matches.
        /// </summary>
        public async Task<string> BuscarLocalAsync(int orpNum, int iopNum)
        {
            var odontoPlano = await _context.OdontoPlanos.AsNoTracking()
                .FirstOrDefaultAsync(x => x.OrpNum == orpNum && x.IopNum == iopNum);

            if (odontoPlano == null)
                return null;

            string local = null;

            // Verificar Faces
            if (odontoPlano.DenteCod > 0)
            {
                // Faces are read only for plans tied to a tooth, and only the first face row for
                // the plan is used.
                var face = await _context.OdontoPlanoDenteFaces.AsNoTracking()
                    .FirstOrDefaultAsync(f => f.OdontoPlano == odontoPlano.PlanoCod);

                if (face != null)
                {
                    // The separator is skipped while local is still null. With left and top set,
                    // local becomes "L" and then "L, T", where L and T are the texts
                    // FComum.Seleciona returns, and the final label is "Face(s) L, T".
                    if (face.FaceLeft == true) local += (local == null ? "" : ", ") + FComum.Seleciona("DenteFaceLeft");
                    if (face.FaceRight == true) local += (local == null ? "" : ", ") + FComum.Seleciona("DenteFaceRight");
                    if (face.FaceTop == true) local += (local == null ? "" : ", ") + FComum.Seleciona("DenteFaceTop");
                    if (face.FaceLow == true) local += (local == null ? "" : ", ") + FComum.Seleciona("DenteFaceLow");
                    if (face.FaceCenter == true) local += (local == null ? "" : ", ") + FComum.Seleciona("DenteFaceCenter");
                    if (face.FaceFundo == true) local += (local == null ? "" : ", ") + FComum.Seleciona("DenteFaceFundo");

                    // Each face flag is appended to local, separated by commas, in the order
                    // left, right, top, low, center, fundo.
                    if (!string.IsNullOrEmpty(local))
                        local = "Face(s) " + local;
                }
            }

            // Verificar Raiz
            if (odontoPlano.OdontoRaizCod > 0)
            {
                // Same lookup as BuscarRaizAsync. It gives the tooth code linked to the root.
                var raiz = await _context.OdontoRaizs.AsNoTracking()
                    .Join(
                        _context.Dentes.AsNoTracking(),
                        r => r.DenteRaizCod,
                        d => d.DenteCod,
                        (r, d) => new { r, d })
                    .Where(x => x.r.OdontoRaizCod == odontoPlano.OdontoRaizCod)
                    .Select(x => x.d.DenteCod)
                    .FirstOrDefaultAsync();

                // A root with no matching tooth yields the default value, which fails this check
                // and keeps the earlier label. A root found on tooth 11 replaces any face text
                // with "Raiz 11".
                if (raiz > 0)
                    local = "Raiz " + raiz.ToString();
            }

            // Verificar Arcada
            if (odontoPlano.OdontoArcadaCod > 0)
            {
                // Value is safe here because the > 0 test above is false for null.
                string arcada = await BuscarArcadaNomeAsync(odontoPlano.OdontoArcadaCod.Value);
                if (!string.IsNullOrEmpty(arcada))
                    local = "Arcada " + arcada;
            }

            // Verificar Hemiarco
            if (odontoPlano.OdontoHemiarcoCod > 0)
            {
                string hemi = await BuscarHemiarcoNomeAsync(odontoPlano.OdontoHemiarcoCod.Value);
                if (!string.IsNullOrEmpty(hemi))
                    local = "Hemiarco " + hemi;
            }

            // Verificar Sextante
            if (odontoPlano.OdontoSextanteCod > 0)
            {
                string sext = await BuscarSextanteNomeAsync(odontoPlano.OdontoSextanteCod.Value);
                if (!string.IsNullOrEmpty(sext))
                    local = "Sextante " + sext;
            }

            // Verificar Local (FKOdontoLocal)
            if (odontoPlano.OdontoLocalCod > 0)
            {
                string localDescr = await BuscarLocalDescrAsync(odontoPlano.OdontoLocalCod.Value);
                if (!string.IsNullOrEmpty(localDescr))
                    local = localDescr;
            }

            // The free text is added after whichever label won. If no label was found, null
            // concatenates as empty, so the result is the text with a leading space.
            if (!string.IsNullOrEmpty(odontoPlano.OdontoLocalTexto))
                local += " " + odontoPlano.OdontoLocalTexto;

            return local;
        }

        /// <summary>
        /// Returns only the first face row for the plan.
        /// </summary>
        public async Task<OdontoPlanoDenteFace?> BuscarFacesAsync(int planoCod)
        {
            return await _context.OdontoPlanoDenteFaces.AsNoTracking()
                .FirstOrDefaultAsync(f => f.OdontoPlano == planoCod);
        }

        /// <summary>
        /// Maps a root code to its tooth code by joining DenteRaizCod to the tooth table.
        /// </summary>
        public async Task<int?> BuscarRaizAsync(int odontoRaizCod)
        {
            return await _context.OdontoRaizs.AsNoTracking()
                .Join(
                    _context.Dentes.AsNoTracking(),
                    r => r.DenteRaizCod,
                    d => d.DenteCod,
                    (r, d) => new { r, d })
                .Where(x => x.r.OdontoRaizCod == odontoRaizCod)
                .Select(x => x.d.DenteCod)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Joins the plan arch row to the arch table on ArcadaCod to get the arch name.
        /// </summary>
        public async Task<string?> BuscarArcadaNomeAsync(int odontoArcadaCod)
        {
            return await _context.OdontoArcadas.AsNoTracking()
                .Join(
                    _context.DenteArcada.AsNoTracking(),
                    odontoArcada => odontoArcada.ArcadaCod,
                    arcada => arcada.ArcadaCod,
                    (odontoArcada, arcada) => new { odontoArcada, arcada })
                .Where(x => x.odontoArcada.OdontoArcadaCod == odontoArcadaCod)
                .Select(x => x.arcada.ArcadaNome)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Gives the hemiarch name the same way, matching on HemiarcoCod.
        /// </summary>
        public async Task<string> BuscarHemiarcoNomeAsync(int odontoHemiarcoCod)
        {
            return await _context.OdontoHemiarcos.AsNoTracking()
                .Join(
                    _context.DenteHemiarcos.AsNoTracking(),
                    odontoHemiarco => odontoHemiarco.HemiarcoCod,
                    hemiarco => hemiarco.HemiarcoCod,
                    (odontoHemiarco, hemiarco) => new { odontoHemiarco, hemiarco })
                .Where(x => x.odontoHemiarco.OdontoHemiarcoCod == odontoHemiarcoCod)
                .Select(x => x.hemiarco.HemiarcoNome)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// The join key differs between the two tables: SextanteCod on the plan row is matched to
        /// DenteSextanteCod on the sextant table.
        /// </summary>
        public async Task<string?> BuscarSextanteNomeAsync(int odontoSextanteCod)
        {
            return await _context.OdontoSextantes.AsNoTracking()
                .Join(
                    _context.DenteSextantes.AsNoTracking(),
                    odontoSextante => odontoSextante.SextanteCod,
                    sextante => sextante.DenteSextanteCod,
                    (odontoSextante, sextante) => new { odontoSextante, sextante })
                .Where(x => x.odontoSextante.OdontoSextanteCod == odontoSextanteCod)
                .Select(x => x.sextante.DenteSextanteNome)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Reads the description straight from OdontoLocals, with no join, keyed by OdontoLocalId.
        /// </summary>
        public async Task<string> BuscarLocalDescrAsync(int odontoLocalCod)
        {
            return await _context.OdontoLocals.AsNoTracking()
                .Where(x => x.OdontoLocalId == odontoLocalCod)
                .Select(x => x.OdontoLocalDescr)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Update marks the whole entity as modified. Nothing is written until the context saves
        /// changes.
        /// </summary>
        public void AtualizarOdontoPlano(OdontoPlano plano)
        {
            _context.OdontoPlanos.Update(plano);
        }
    }
}
