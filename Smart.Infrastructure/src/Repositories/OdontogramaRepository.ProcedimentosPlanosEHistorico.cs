/*
 * Reads odontograma data and stages changes to it through the shared _context. It covers procedure
 * catalogs filtered by tooth, arch, hemiarch, sextant or Outros, along with plan, face, tooth,
 * RCL, SMK, SMM, OSM and PSV lookups and a patient's visit history. Read-only searches use
 * AsNoTracking and return DTOs or detached entities. Lookups without AsNoTracking return tracked
 * entities, and the Adicionar, Atualizar and Remover methods stage changes on that same context.
 * None of the methods here saves, so staged changes reach the database only when the caller makes
 * the context save. BuscarHistoricoAtendimentoAsync merges two sources: panoramic odontogramas,
 * counted in one SQL query, and odontogramas reached through unlinked RCL rows, counted in memory.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Constants;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class OdontogramaRepository : IOdontogramaRepository
    {
        /// <summary>
        /// Finds a patient's procedure groups by inner-joining the patient row with PacReg equal to
        /// pacReg to Ogps on PacGrupoProc = OdontoGrupoProcedimentoCod. The list is empty when the
        /// patient is missing, when PacGrupoProc is null, or when the code has no Ogps row. Rows
        /// come ordered by NomeConvenio, then by group description.
        /// </summary>
        public async Task<List<DTOOdontoGrupoProcedimento>> BuscarGruposPorPacRegAsync(int pacReg)
        {
            // Only builds the query, and nothing reaches the database until ToQueryString or
            // ToListAsync below. The projection sits inside the join, so the ordering sorts on DTO
            // properties that EF Core maps back to the Ogps columns.
            var query = _context.Pacs
                .AsNoTracking()
                .Where(paciente => paciente.PacReg == pacReg)
                .Join(
                    _context.Ogps,
                    paciente => paciente.PacGrupoProc,
                    grupo => grupo.OdontoGrupoProcedimentoCod,
                    (paciente, grupo) => new DTOOdontoGrupoProcedimento
                    {
                        OdontoGrupoProcedimentoCod = grupo.OdontoGrupoProcedimentoCod,
                        ConvenioCod = grupo.ConvenioCod,
                        NomeConvenio = grupo.NomeConvenio,
                        OdontoGrupoProcedimentoDescricao = grupo.OdontoGrupoProcedimentoDescricao,
                        OdontoGrupoProcedimentoStatus = grupo.OdontoGrupoProcedimentoStatus,
                        OdontoGrupoProcedimentoDthrLan = grupo.OdontoGrupoProcedimentoDthrLan,
                        OdontoGrupoProcedimentoDthrAlt = grupo.OdontoGrupoProcedimentoDthrAlt,
                        OdontoGrupoProcedimentoOperadorLan = grupo.OdontoGrupoProcedimentoOperadorLan,
                        OdontoGrupoProcedimentoOperadorAlt = grupo.OdontoGrupoProcedimentoOperadorAlt
                    })
                .OrderBy(grupo => grupo.NomeConvenio)
                .ThenBy(grupo => grupo.OdontoGrupoProcedimentoDescricao);

            // Writes the SQL that EF Core generates for this query to standard output; this
            // renders text only and does not execute the query.
            Console.WriteLine(query.ToQueryString());

            // Executes the query once and returns an empty list when no group matches.
            return await query.ToListAsync();
        }

        /// <summary>
        /// Busca procedimentos odontológicos de um dente específico com filtro opcional por grupo/convênio.
        /// </summary>
        /// <param name="denteSu">Código FDI do dente (11-85)</param>
        /// <param name="psvCod">Código do grupo/convênio (opcional)</param>
        public async Task<List<DTOOdontoProcedimento>> BuscarProcedimentosPorDenteAsync(int denteSu, int? psvCod)
        {
            // Query principal - Filtro de Dente
            var query = _context.OdontoProcedimentos
                .AsNoTracking()
                .Where(odontoProcedimento =>
                    (
                        odontoProcedimento.OdontoProcedimentoDenteSu == denteSu ||
                        odontoProcedimento.OdontoProcedimentoDenteSi == denteSu
                    )
                    && odontoProcedimento.OdontoProcedimentoStatus == StatusConstants.ProcedimentoAtivo)
                .Join(
                    _context.OgpSmks,
                    odontoProcedimento => odontoProcedimento.OdontoProcedimentoCod,
                    item => item.OdontoProcedimentoCod,
                    (odontoProcedimento, item) => new { odontoProcedimento, item })
                .Join(
                    _context.Ogps,
                    combo => combo.item.OdontoGrupoProcedimentoCod,
                    grupo => grupo.OdontoGrupoProcedimentoCod,
                    (combo, grupo) => new DTOOdontoProcedimento
                    {
                        // Campos da tabela principal
                        OdontoProcedimentoCod = combo.odontoProcedimento.OdontoProcedimentoCod,
                        OdontoProcedimentoDescricao = combo.odontoProcedimento.OdontoProcedimentoDescricao,
                        OdontoProcedimentoDenteSu = combo.odontoProcedimento.OdontoProcedimentoDenteSu,
                        OdontoProcedimentoDenteSi = combo.odontoProcedimento.OdontoProcedimentoDenteSi,
                        OdontoProcedimentoArcada = combo.odontoProcedimento.OdontoProcedimentoArcada,
                        OdontoProcedimentoHemiarco = combo.odontoProcedimento.OdontoProcedimentoHemiarco,
                        OdontoProcedimentoSextante = combo.odontoProcedimento.OdontoProcedimentoSextante,
                        OdontoProcedimentoOutros = combo.odontoProcedimento.OdontoProcedimentoOutros,
                        OdontoProcedimentoStatus = combo.odontoProcedimento.OdontoProcedimentoStatus,
                        OdontoProcedimentoDthrLan = combo.odontoProcedimento.OdontoProcedimentoDthrLan,
                        OdontoProcedimentoDthrAlt = combo.odontoProcedimento.OdontoProcedimentoDthrAlt,
                        OdontoProcedimentoOperadorLan = combo.odontoProcedimento.OdontoProcedimentoOperadorLan,
                        OdontoProcedimentoOperadorAlt = combo.odontoProcedimento.OdontoProcedimentoOperadorAlt,

                        // Campos da tabela grupo
                        OdontoGrupoProcedimentoDescricao = grupo.OdontoGrupoProcedimentoDescricao,
                        OdontoGrupoProcedimentoStatus = grupo.OdontoGrupoProcedimentoStatus,
                        ConvenioCod = grupo.ConvenioCod,
                        NomeConvenio = grupo.NomeConvenio
                    });

            // Filtro opcional por grupo/convênio
            if (psvCod.HasValue)
            {
                // psvCod is compared with the group's ConvenioCod, not with a group code. The
                // filter is composed onto the projected DTO, so EF Core folds it into the same SQL
                // WHERE as the joins. For example, psvCod = 5 keeps only rows whose Ogps row has
                // ConvenioCod 5, and a null psvCod keeps every group.
                query = query.Where(p => p.ConvenioCod == psvCod);
            }

            // Query completa e execução
            Console.WriteLine("=== Query Completa - BuscarProcedimentosPorDenteAsync ===");
            // Logs only the filter values; unlike BuscarGruposPorPacRegAsync, this method does not
            // write out the SQL.
            Console.WriteLine($"Filtros: denteSu={denteSu}, psvCod={psvCod}");

            // The executed query keeps procedures whose status equals
            // StatusConstants.ProcedimentoAtivo and whose DenteSu or DenteSi equals denteSu, then
            // inner-joins through OgpSmks to Ogps. Each group link yields its own row: a procedure
            // linked to groups 1 and 2 comes back twice, once with each group's convênio, and a
            // procedure with no link is dropped.
            var procedimentos = await query.ToListAsync();

            // Callers receive a list in every case, empty when no procedure matches.
            return procedimentos ?? new List<DTOOdontoProcedimento>();
        }

        /// <summary>
        /// Busca procedimentos odontológicos de uma arcada específica (arco dental superior ou inferior).
        /// </summary>
        /// <param name="arcadaCod">Código da arcada</param>
        /// <param name="psvCod">Código do grupo/convênio (opcional)</param>
        public async Task<List<DTOOdontoProcedimento>> BuscarProcedimentosPorArcadaAsync(int arcadaCod, int? psvCod)
        {

            // Query principal - Filtro de Arcada
            var query = _context.OdontoProcedimentos
                .AsNoTracking()
                .Where(odontoProcedimento =>
                    odontoProcedimento.OdontoProcedimentoArcada == arcadaCod ||
                    odontoProcedimento.OdontoProcedimentoArcada == null)
                .Join(
                    _context.OgpSmks,
                    odontoProcedimento => odontoProcedimento.OdontoProcedimentoCod,
                    item => item.OdontoProcedimentoCod,
                    (odontoProcedimento, item) => new { odontoProcedimento, item })
                .Join(
                    _context.Ogps,
                    combo => combo.item.OdontoGrupoProcedimentoCod,
                    grupo => grupo.OdontoGrupoProcedimentoCod,
                    (combo, grupo) => new DTOOdontoProcedimento
                    {
                        // Campos da tabela principal
                        OdontoProcedimentoCod = combo.odontoProcedimento.OdontoProcedimentoCod,
                        OdontoProcedimentoDescricao = combo.odontoProcedimento.OdontoProcedimentoDescricao,
                        OdontoProcedimentoDenteSu = combo.odontoProcedimento.OdontoProcedimentoDenteSu,
                        OdontoProcedimentoDenteSi = combo.odontoProcedimento.OdontoProcedimentoDenteSi,
                        OdontoProcedimentoArcada = combo.odontoProcedimento.OdontoProcedimentoArcada,
                        OdontoProcedimentoHemiarco = combo.odontoProcedimento.OdontoProcedimentoHemiarco,
                        OdontoProcedimentoSextante = combo.odontoProcedimento.OdontoProcedimentoSextante,
                        OdontoProcedimentoOutros = combo.odontoProcedimento.OdontoProcedimentoOutros,
                        OdontoProcedimentoStatus = combo.odontoProcedimento.OdontoProcedimentoStatus,
                        OdontoProcedimentoDthrLan = combo.odontoProcedimento.OdontoProcedimentoDthrLan,
                        OdontoProcedimentoDthrAlt = combo.odontoProcedimento.OdontoProcedimentoDthrAlt,
                        OdontoProcedimentoOperadorLan = combo.odontoProcedimento.OdontoProcedimentoOperadorLan,
                        OdontoProcedimentoOperadorAlt = combo.odontoProcedimento.OdontoProcedimentoOperadorAlt,

                        // Campos da tabela grupo
                        OdontoGrupoProcedimentoDescricao = grupo.OdontoGrupoProcedimentoDescricao,
                        OdontoGrupoProcedimentoStatus = grupo.OdontoGrupoProcedimentoStatus,
                        ConvenioCod = grupo.ConvenioCod,
                        NomeConvenio = grupo.NomeConvenio
                    });

            // Filtro opcional por grupo/convênio
            if (psvCod.HasValue)
            {
                // Applies the same optional convênio filter as the tooth search, matched against
                // the group's ConvenioCod inside one SQL statement.
                query = query.Where(p => p.ConvenioCod == psvCod);
            }

            // Query completa e execução
            Console.WriteLine("=== Query Completa - BuscarProcedimentosPorArcadaAsync ===");
            // Logs the arch and convênio filter values before the query runs.
            Console.WriteLine($"Filtros: arcadaCod={arcadaCod}, psvCod={psvCod}");

            // Keeps rows whose OdontoProcedimentoArcada equals arcadaCod or is null, so procedures
            // without an arch are offered for every arch. For example, arcadaCod 1 returns arch-1
            // procedures plus all arch-less ones. No status condition applies here, so inactive
            // procedures are included too, and each OgpSmks/Ogps link still produces its own row.
            var procedimentos = await query.ToListAsync();

            // The result is one DTO per procedure and group pair, empty when nothing matches.
            return procedimentos ?? new List<DTOOdontoProcedimento>();
        }

        /// <summary>
        /// Busca procedimentos odontológicos de um hemiarco específico.
        /// </summary>
        /// <param name="hemiarcoCod">Código do hemiarco</param>
        /// <param name="psvCod">Código do grupo/convênio (opcional)</param>
        public async Task<List<DTOOdontoProcedimento>> BuscarProcedimentosPorHemiarcoAsync(int hemiarcoCod, int? psvCod)
        {

            // Query principal - Filtro de Hemiarco
            var query = _context.OdontoProcedimentos
                .AsNoTracking()
                .Where(odontoProcedimento =>
                    odontoProcedimento.OdontoProcedimentoHemiarco == hemiarcoCod ||
                    odontoProcedimento.OdontoProcedimentoHemiarco == null)
                .Join(
                    _context.OgpSmks,
                    odontoProcedimento => odontoProcedimento.OdontoProcedimentoCod,
                    item => item.OdontoProcedimentoCod,
                    (odontoProcedimento, item) => new { odontoProcedimento, item })
                .Join(
                    _context.Ogps,
                    combo => combo.item.OdontoGrupoProcedimentoCod,
                    grupo => grupo.OdontoGrupoProcedimentoCod,
                    (combo, grupo) => new DTOOdontoProcedimento
                    {
                        // Campos da tabela principal
                        OdontoProcedimentoCod = combo.odontoProcedimento.OdontoProcedimentoCod,
                        OdontoProcedimentoDescricao = combo.odontoProcedimento.OdontoProcedimentoDescricao,
                        OdontoProcedimentoDenteSu = combo.odontoProcedimento.OdontoProcedimentoDenteSu,
                        OdontoProcedimentoDenteSi = combo.odontoProcedimento.OdontoProcedimentoDenteSi,
                        OdontoProcedimentoArcada = combo.odontoProcedimento.OdontoProcedimentoArcada,
                        OdontoProcedimentoHemiarco = combo.odontoProcedimento.OdontoProcedimentoHemiarco,
                        OdontoProcedimentoSextante = combo.odontoProcedimento.OdontoProcedimentoSextante,
                        OdontoProcedimentoOutros = combo.odontoProcedimento.OdontoProcedimentoOutros,
                        OdontoProcedimentoStatus = combo.odontoProcedimento.OdontoProcedimentoStatus,
                        OdontoProcedimentoDthrLan = combo.odontoProcedimento.OdontoProcedimentoDthrLan,
                        OdontoProcedimentoDthrAlt = combo.odontoProcedimento.OdontoProcedimentoDthrAlt,
                        OdontoProcedimentoOperadorLan = combo.odontoProcedimento.OdontoProcedimentoOperadorLan,
                        OdontoProcedimentoOperadorAlt = combo.odontoProcedimento.OdontoProcedimentoOperadorAlt,

                        // Campos da tabela grupo
                        OdontoGrupoProcedimentoDescricao = grupo.OdontoGrupoProcedimentoDescricao,
                        OdontoGrupoProcedimentoStatus = grupo.OdontoGrupoProcedimentoStatus,
                        ConvenioCod = grupo.ConvenioCod,
                        NomeConvenio = grupo.NomeConvenio
                    });

            // Filtro opcional por grupo/convênio
            if (psvCod.HasValue)
            {
                // Uses the same convênio filter rule as the other procedure searches, and skips it
                // entirely when psvCod is null.
                query = query.Where(p => p.ConvenioCod == psvCod);
            }

            // Query completa e execução
            Console.WriteLine("=== Query Completa - BuscarProcedimentosPorHemiarcoAsync ===");
            // Logs the hemiarch and convênio filter values.
            Console.WriteLine($"Filtros: hemiarcoCod={hemiarcoCod}, psvCod={psvCod}");

            // Keeps rows whose OdontoProcedimentoHemiarco equals hemiarcoCod or is null. For
            // example, hemiarcoCod 2 returns hemiarch-2 procedures plus every procedure without a
            // hemiarch. As in the arch search, status is not filtered, and the result holds one
            // row per group link.
            var procedimentos = await query.ToListAsync();

            return procedimentos ?? new List<DTOOdontoProcedimento>();
        }

        /// <summary>
        /// Busca procedimentos odontológicos de um sextante específico.
        /// </summary>
        /// <param name="sextanteCod">Código do sextante</param>
        /// <param name="psvCod">Código do grupo/convênio (opcional)</param>
        public async Task<List<DTOOdontoProcedimento>> BuscarProcedimentosPorSextanteAsync(int sextanteCod, int? psvCod)
        {

            // Query principal - Filtro de Sextante
            var query = _context.OdontoProcedimentos
                .AsNoTracking()
                .Where(odontoProcedimento =>
                    odontoProcedimento.OdontoProcedimentoSextante == sextanteCod ||
                    odontoProcedimento.OdontoProcedimentoSextante == null)
                .Join(
                    _context.OgpSmks,
                    odontoProcedimento => odontoProcedimento.OdontoProcedimentoCod,
                    item => item.OdontoProcedimentoCod,
                    (odontoProcedimento, item) => new { odontoProcedimento, item })
                .Join(
                    _context.Ogps,
                    combo => combo.item.OdontoGrupoProcedimentoCod,
                    grupo => grupo.OdontoGrupoProcedimentoCod,
                    (combo, grupo) => new DTOOdontoProcedimento
                    {
                        // Campos da tabela principal
                        OdontoProcedimentoCod = combo.odontoProcedimento.OdontoProcedimentoCod,
                        OdontoProcedimentoDescricao = combo.odontoProcedimento.OdontoProcedimentoDescricao,
                        OdontoProcedimentoDenteSu = combo.odontoProcedimento.OdontoProcedimentoDenteSu,
                        OdontoProcedimentoDenteSi = combo.odontoProcedimento.OdontoProcedimentoDenteSi,
                        OdontoProcedimentoArcada = combo.odontoProcedimento.OdontoProcedimentoArcada,
                        OdontoProcedimentoHemiarco = combo.odontoProcedimento.OdontoProcedimentoHemiarco,
                        OdontoProcedimentoSextante = combo.odontoProcedimento.OdontoProcedimentoSextante,
                        OdontoProcedimentoOutros = combo.odontoProcedimento.OdontoProcedimentoOutros,
                        OdontoProcedimentoStatus = combo.odontoProcedimento.OdontoProcedimentoStatus,
                        OdontoProcedimentoDthrLan = combo.odontoProcedimento.OdontoProcedimentoDthrLan,
                        OdontoProcedimentoDthrAlt = combo.odontoProcedimento.OdontoProcedimentoDthrAlt,
                        OdontoProcedimentoOperadorLan = combo.odontoProcedimento.OdontoProcedimentoOperadorLan,
                        OdontoProcedimentoOperadorAlt = combo.odontoProcedimento.OdontoProcedimentoOperadorAlt,

                        // Campos da tabela grupo
                        OdontoGrupoProcedimentoDescricao = grupo.OdontoGrupoProcedimentoDescricao,
                        OdontoGrupoProcedimentoStatus = grupo.OdontoGrupoProcedimentoStatus,
                        ConvenioCod = grupo.ConvenioCod,
                        NomeConvenio = grupo.NomeConvenio
                    });

            // Filtro opcional por grupo/convênio
            if (psvCod.HasValue)
            {
                // The convênio filter is applied only when psvCod has a value, and it compares
                // with the group's ConvenioCod.
                query = query.Where(p => p.ConvenioCod == psvCod);
            }

            // Query completa e execução
            Console.WriteLine("=== Query Completa - BuscarProcedimentosPorSextanteAsync ===");
            Console.WriteLine($"Filtros: sextanteCod={sextanteCod}, psvCod={psvCod}");

            // Keeps rows whose OdontoProcedimentoSextante equals sextanteCod or is null, so
            // sextant-less procedures appear for every sextant. For example, sextanteCod 3 returns
            // sextant-3 procedures plus those with no sextant. Status is not filtered, and each
            // group link gives its own row.
            var procedimentos = await query.ToListAsync();

            return procedimentos ?? new List<DTOOdontoProcedimento>();
        }

        /// <summary>
        /// Busca procedimentos odontológicos de local específico (Outros).
        /// </summary>
        /// <param name="psvCod">Código do grupo/convênio (opcional)</param>
        public async Task<List<DTOOdontoProcedimento>> BuscarProcedimentosOutrosAsync(int? psvCod)
        {

            // Query principal - Filtro de Outros
            var query = _context.OdontoProcedimentos
                .AsNoTracking()
                .Where(odontoProcedimento =>
                    (odontoProcedimento.OdontoProcedimentoOutros != null &&
                    odontoProcedimento.OdontoProcedimentoOutros != "N")
                    &&
                    (
                        odontoProcedimento.OdontoProcedimentoDenteSu == null ||
                        odontoProcedimento.OdontoProcedimentoDenteSi == null ||
                        odontoProcedimento.OdontoProcedimentoDenteSu == 0 ||
                        odontoProcedimento.OdontoProcedimentoDenteSi == 0 ||
                        odontoProcedimento.OdontoProcedimentoArcada == null ||
                        odontoProcedimento.OdontoProcedimentoArcada == 0 ||
                        odontoProcedimento.OdontoProcedimentoHemiarco == null ||
                        odontoProcedimento.OdontoProcedimentoHemiarco == 0 ||
                        odontoProcedimento.OdontoProcedimentoSextante == null ||
                        odontoProcedimento.OdontoProcedimentoSextante == 0)
                    &&
                    odontoProcedimento.OdontoProcedimentoStatus == StatusConstants.ProcedimentoAtivo
                )
                .Join(
                    _context.OgpSmks,
                    odontoProcedimento => odontoProcedimento.OdontoProcedimentoCod,
                    item => item.OdontoProcedimentoCod,
                    (odontoProcedimento, item) => new { odontoProcedimento, item })
                .Join(
                    _context.Ogps,
                    combo => combo.item.OdontoGrupoProcedimentoCod,
                    grupo => grupo.OdontoGrupoProcedimentoCod,
                    (combo, grupo) => new DTOOdontoProcedimento
                    {
                        // Campos da tabela principal
                        OdontoProcedimentoCod = combo.odontoProcedimento.OdontoProcedimentoCod,
                        OdontoProcedimentoDescricao = combo.odontoProcedimento.OdontoProcedimentoDescricao,
                        OdontoProcedimentoDenteSu = combo.odontoProcedimento.OdontoProcedimentoDenteSu,
                        OdontoProcedimentoDenteSi = combo.odontoProcedimento.OdontoProcedimentoDenteSi,
                        OdontoProcedimentoArcada = combo.odontoProcedimento.OdontoProcedimentoArcada,
                        OdontoProcedimentoHemiarco = combo.odontoProcedimento.OdontoProcedimentoHemiarco,
                        OdontoProcedimentoSextante = combo.odontoProcedimento.OdontoProcedimentoSextante,
                        OdontoProcedimentoOutros = combo.odontoProcedimento.OdontoProcedimentoOutros,
                        OdontoProcedimentoCirurgico = combo.odontoProcedimento.OdontoProcedimentoCirurgico,
                        OdontoProcedimentoExterno = combo.odontoProcedimento.OdontoProcedimentoExterno,
                        OdontoProcedimentoStatus = combo.odontoProcedimento.OdontoProcedimentoStatus,
                        OdontoProcedimentoDthrLan = combo.odontoProcedimento.OdontoProcedimentoDthrLan,
                        OdontoProcedimentoDthrAlt = combo.odontoProcedimento.OdontoProcedimentoDthrAlt,
                        OdontoProcedimentoOperadorLan = combo.odontoProcedimento.OdontoProcedimentoOperadorLan,
                        OdontoProcedimentoOperadorAlt = combo.odontoProcedimento.OdontoProcedimentoOperadorAlt,

                        // Campos da tabela grupo
                        OdontoGrupoProcedimentoDescricao = grupo.OdontoGrupoProcedimentoDescricao,
                        OdontoGrupoProcedimentoStatus = grupo.OdontoGrupoProcedimentoStatus,
                        ConvenioCod = grupo.ConvenioCod,
                        NomeConvenio = grupo.NomeConvenio
                    });

            // Filtro opcional por grupo/convênio
            if (psvCod.HasValue)
            {
                // When psvCod is null, every convênio's rows are kept, so a procedure linked to
                // several groups appears once per link.
                query = query.Where(p => p.ConvenioCod == psvCod);
            }

            // Query completa e execução
            Console.WriteLine("=== Query Completa - BuscarProcedimentosOutrosAsync ===");
            // Only the convênio filter is logged, because this search takes no location argument.
            Console.WriteLine($"Filtros: psvCod={psvCod}");

            // The executed query needs three conditions at once: OdontoProcedimentoOutros is
            // neither null nor "N"; at least one of DenteSu, DenteSi, Arcada, Hemiarco or Sextante
            // is null or 0; and the status equals StatusConstants.ProcedimentoAtivo. For example,
            // Outros "S" with DenteSu 11 and DenteSi 0 qualifies because DenteSi is 0, while
            // Outros "N" never qualifies, whatever the location fields hold.
            var procedimentos = await query.ToListAsync();

            // Only this search also copies OdontoProcedimentoCirurgico and
            // OdontoProcedimentoExterno into the DTOs; the other procedure searches leave those
            // properties at their defaults.
            return procedimentos ?? new List<DTOOdontoProcedimento>();
        }

        /// <summary>
        /// Lists the locals whose OdontoLocalStatus is "S", with no ordering. The filter and the
        /// projection run in SQL, so only the three mapped columns are read.
        /// </summary>
        public async Task<List<DTOOdontoLocal>> BuscarLocalAsync()
        {
            return await _context.OdontoLocals
                .Where(OdontoLocal => OdontoLocal.OdontoLocalStatus == "S")
                .Select(OdontoLocal => new DTOOdontoLocal
                {
                    OdontoLocalId = OdontoLocal.OdontoLocalId,
                    OdontoLocalDescr = OdontoLocal.OdontoLocalDescr,
                    OdontoLocalStatus = OdontoLocal.OdontoLocalStatus
                })
                .AsNoTracking()
                .ToListAsync();
        }

        /// <summary>
        /// Returns the Odonto with that code as a tracked entity, or null. Changes made to it are
        /// written by the context's next SaveChanges.
        /// </summary>
        public async Task<Odonto?> BuscarOdontoPorCodComTrackingAsync(int odontoCod)
        {
            return await _context.Odontos
                .FirstOrDefaultAsync(o => o.OdontoCod == odontoCod);
        }

        /// <summary>
        /// This lookup has no AsNoTracking, so the plan it returns is tracked, just like the one
        /// from BuscarOdontoPlanoPorCodComTrackingAsync.
        /// </summary>
        public async Task<OdontoPlano?> BuscarOdontoPlanoPorCodAsync(int planoCod)
        {
            return await _context.OdontoPlanos
                .FirstOrDefaultAsync(p => p.PlanoCod == planoCod);
        }

        /// <summary>
        /// Only stages the plan as Added. The insert, and any key values generated by the database,
        /// happen when the context saves.
        /// </summary>
        public async Task AdicionarOdontoPlanoAsync(OdontoPlano plano)
        {
            await _context.OdontoPlanos.AddAsync(plano);
        }

        /// <summary>
        /// Marks the plan as Modified. For an entity the context is not yet tracking, EF Core
        /// attaches it and writes all of its properties on the next save, not only the changed
        /// ones.
        /// </summary>
        public void AtualizarOdontoPlano(OdontoPlano plano)
        {
            _context.OdontoPlanos.Update(plano);
        }

        /// <summary>
        /// Loads a plan's tooth-face rows with tracking, matching the OdontoPlano column against
        /// planoCod. The rows can therefore be handed straight to RemoverOdontoPlanoDenteFaces. An
        /// unknown plan yields an empty list.
        /// </summary>
        public async Task<List<OdontoPlanoDenteFace>> BuscarOdontoPlanoDenteFacesPorPlanoAsync(int planoCod)
        {
            return await _context.OdontoPlanoDenteFaces
                .Where(p => p.OdontoPlano == planoCod)
                .ToListAsync();
        }

        /// <summary>
        /// Stages every face in the list for deletion; an empty list stages nothing, and the rows
        /// are deleted only when the context saves.
        /// </summary>
        public void RemoverOdontoPlanoDenteFaces(List<OdontoPlanoDenteFace> faces)
        {
            _context.OdontoPlanoDenteFaces.RemoveRange(faces);
        }

        /// <summary>
        /// Stages one face as Added; nothing is inserted until the context saves.
        /// </summary>
        public async Task AdicionarOdontoPlanoDenteFaceAsync(OdontoPlanoDenteFace face)
        {
            await _context.OdontoPlanoDenteFaces.AddAsync(face);
        }

        /// <summary>
        /// Looks up the tooth by DenteCod and keeps it tracked; returns null when no row has that
        /// code.
        /// </summary>
        public async Task<Dente?> BuscarDentePorFdiComTrackingAsync(int DenteCod)
        {
            return await _context.Dentes
                .FirstOrDefaultAsync(d => d.DenteCod == DenteCod);
        }

        /// <summary>
        /// Returns the first face whose upper-cased FaceNome starts with the trimmed, upper-cased
        /// input, so a prefix is enough. For example, " ab " becomes "AB" and matches a FaceNome of
        /// "Abc". A null, empty or blank input returns null without running a query. When several
        /// names match the prefix, there is no ordering, so the database decides which one comes
        /// back.
        /// </summary>
        public async Task<Face?> BuscarFacePorNomeAsync(string nomeFace)
        {
            if (string.IsNullOrWhiteSpace(nomeFace))
                return null;

            var nomeFaceUpper = nomeFace.Trim().ToUpper();

            // The null check keeps rows without a FaceNome out of the prefix comparison.
            return await _context.Faces
                .AsNoTracking()
                .Where(f => f.FaceNome != null && f.FaceNome.ToUpper().StartsWith(nomeFaceUpper))
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Finds one odontograma's tooth by the pair OdontogramaCod and DenteCod and returns it
        /// tracked; returns null when that tooth has no row.
        /// </summary>
        public async Task<OdontoDente?> BuscarOdontoDentePorCodComTrackingAsync(int odontogramaCod, int denteCod)
        {
            return await _context.OdontoDentes
                .FirstOrDefaultAsync(d => d.OdontogramaCod == odontogramaCod && d.DenteCod == denteCod);
        }

        /// <summary>
        /// Tracked lookup on the three-part key of odontograma, tooth and face codes; returns null
        /// when that face has no record.
        /// </summary>
        public async Task<OdontoDenteFace?> BuscarOdontoDenteFacePorCodAsync(int odontoCod, int denteCod, int faceCod)
        {
            return await _context.OdontoDenteFaces
                .FirstOrDefaultAsync(f => f.OdontoCod == odontoCod && f.DenteCod == denteCod && f.FaceCod == faceCod);
        }

        /// <summary>
        /// Detached lookup of a Psv by PsvCod; returns null when no row matches.
        /// </summary>
        public async Task<Psv?> BuscarPsvPorCodAsync(int psvCod)
        {
            return await _context.Psvs
                .AsNoTracking()
                .FirstOrDefaultAsync(p => p.PsvCod == psvCod);
        }

        /// <summary>
        /// Busca planos do odontograma com resumo completo para visualização.
        /// </summary>
        /// <param name="odontogramaCod">Código do odontograma (OdontoCod)</param>
        /// <param name="planoCod">Código do plano (opcional)</param>
        /// <param name="DenteCod">Código do dente (opcional)</param>
        /// <param name="odontoCod">Código do odontograma (opcional), como odontogramaCod</param>
        /// <param name="odontoRaizCod">Código da raiz (opcional)</param>
        /// <param name="odontoArcadaCod">Código da arcada (opcional)</param>
        /// <param name="odontoHemiarcoCod">Código do hemiarco (opcional)</param>
        /// <param name="odontoSextanteCod">Código do sextante (opcional)</param>
        /// <param name="procedimentoExterno">Filtro para procedimentos externos (opcional)</param>
        public async Task<List<DTOOdontoPlano>> BuscarPlanoResumidoAsync(
            int? odontogramaCod,
            int? planoCod,
            int? DenteCod,
            int? odontoCod,
            int? odontoRaizCod,
            int? odontoArcadaCod,
            int? odontoHemiarcoCod,
            int? odontoSextanteCod,
            bool? outros,
            bool? procedimentoExterno)
        {
            // Starts from all plans ordered by PlanoCod and narrows them with each filter that has
            // a value. Filters combine with AND, and with none given every plan is returned. Both
            // odontogramaCod and odontoCod constrain OdontoCod, so two different values return
            // nothing. In the projection, a null SmkValor becomes 0, and PsvNome, SmkRot and
            // SmkNome are null when no matching PSV or SMK row exists.
            var query = _context.OdontoPlanos
                .AsNoTracking()
                .OrderBy(x => x.PlanoCod)
                .AsQueryable();

            if (odontogramaCod != null)
                query = query.Where(x => x.OdontoCod == odontogramaCod);

            if (planoCod != null)
                query = query.Where(x => x.PlanoCod == planoCod);

            if (DenteCod != null)
                query = query.Where(x => x.DenteCod == DenteCod);

            if (odontoCod != null)
                query = query.Where(x => x.OdontoCod == odontoCod);

            // The raiz, arcada, hemiarco and sextante filters each need an exact match. Once one
            // of them is given, plans with a null value in that column drop out.
            if (odontoRaizCod != null)
                query = query.Where(x => x.OdontoRaizCod == odontoRaizCod);

            if (odontoArcadaCod != null)
                query = query.Where(x => x.OdontoArcadaCod == odontoArcadaCod);

            if (odontoHemiarcoCod != null)
                query = query.Where(x => x.OdontoHemiarcoCod == odontoHemiarcoCod);

            if (odontoSextanteCod != null)
                query = query.Where(x => x.OdontoSextanteCod == odontoSextanteCod);

            // A true or false procedimentoExterno selects one side of the plan's
            // ProcedimentoExterno; null skips this filter.
            if (procedimentoExterno != null)
                query = query.Where(x => x.ProcedimentoExterno == procedimentoExterno);

            // The professional's name and the procedure's short name and name come from PSV and
            // SMK; the clinical-record fields are filled by the caller from the order keys.
            return await query
                .Select(p => new DTOOdontoPlano
                {
                    PlanoCod = p.PlanoCod,
                    PlanoDthr = p.PlanoDthr,
                    PlanoDthrInicioExecucao = p.PlanoDthrInicioExecucao,
                    PlanoDthrExecucao = p.PlanoDthrExecucao,
                    PlanoStatus = p.PlanoStatus,
                    OdontoCod = p.OdontoCod,
                    PsvCod = p.PsvCod,
                    PsvNome = _context.Psvs.Where(s => s.PsvCod == p.PsvCod).Select(s => s.PsvNome).FirstOrDefault(),
                    DenteCod = p.DenteCod,
                    OdontoRaizCod = p.OdontoRaizCod,
                    OdontoArcadaCod = p.OdontoArcadaCod,
                    OdontoHemiarcoCod = p.OdontoHemiarcoCod,
                    OdontoSextanteCod = p.OdontoSextanteCod,
                    OdontoLocalCod = p.OdontoLocalCod,
                    OdontoLocalTexto = p.OdontoLocalTexto,
                    OdontoSetor = p.OdontoSetor,
                    OgpCod = p.OgpCod,
                    SmkTipo = p.SmkTipo,
                    SmkCod = p.SmkCod,
                    SmkValor = p.SmkValor ?? 0,
                    SmkRot = _context.Smks.Where(s => s.SmkTipo == p.SmkTipo && s.SmkCod == p.SmkCod).Select(s => s.SmkRot).FirstOrDefault(),
                    SmkNome = _context.Smks.Where(s => s.SmkTipo == p.SmkTipo && s.SmkCod == p.SmkCod).Select(s => s.SmkNome).FirstOrDefault(),
                    OrpNum = p.OrpNum,
                    IopNum = p.IopNum,
                    OsmSerie = p.OsmSerie,
                    OsmNum = p.OsmNum,
                    SmmNum = p.SmmNum,
                    Observacao = p.Observacao,
                    ProcedimentoExterno = p.ProcedimentoExterno,
                    SincronizadoSigop = p.SincronizadoSigop,
                    StatusPagamento = p.StatusPagamento,
                    SincronizadoOrpPagamento = p.SincronizadoOrpPagamento
                })
                .ToListAsync();
        }

        /// <summary>
        /// Needs all three order keys: if any of them is null, it returns null without querying.
        /// Otherwise it returns the first detached RCL whose RclOsmSerie, RclOsm and RclSmm match,
        /// in no defined order.
        /// </summary>
        public async Task<Rcl?> BuscarRclPorOsmAsync(int? osmSerie, int? osmNum, int? smmNum)
        {
            if (osmSerie == null || osmNum == null || smmNum == null)
                return null;

            return await _context.Rcls
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.RclOsmSerie == osmSerie && x.RclOsm == osmNum && x.RclSmm == smmNum);
        }

        /// <summary>
        /// Compares ogpCod with the OgpId column and returns the Ogp detached, or null.
        /// </summary>
        public async Task<Ogp?> BuscarOgpPorCodAsync(int ogpCod)
        {
            return await _context.Ogps
                .AsNoTracking()
                .FirstOrDefaultAsync(o => o.OgpId == ogpCod);
        }

        /// <summary>
        /// Returns the RCL link rows of one plan, detached; the list is empty when the plan has
        /// none.
        /// </summary>
        public async Task<List<OdontoPlanoRcl>> BuscarOdontoPlanoRclsPorPlanoAsync(int planoCod)
        {
            return await _context.OdontoPlanoRcls
                .AsNoTracking()
                .Where(o => o.PlanoCod == planoCod)
                .ToListAsync();
        }

        /// <summary>
        /// Matches the RCL on patient, type code, code and timestamp. rclDthr must equal the stored
        /// RclDthr exactly, so a time that differs at any stored precision finds nothing.
        /// </summary>
        public async Task<Rcl?> BuscarRclPorChaveAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr)
        {
            return await _context.Rcls
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.RclPac == rclPac && x.RclTpcod == rclTpcod && x.RclCod == rclCod && x.RclDthr == rclDthr);
        }

        /// <summary>
        /// Detached Smk lookup by code and type; returns null when absent.
        /// </summary>
        public async Task<Smk?> BuscarSmkPorCodETipoAsync(string smkCod, string smkTipo)
        {
            return await _context.Smks
                .AsNoTracking()
                .FirstOrDefaultAsync(s => s.SmkCod == smkCod && s.SmkTipo == smkTipo);
        }

        /// <summary>
        /// Inner-joins the RCL to the SMK whose SmkCod and SmkTipo equal its RclCod and RclTpcod.
        /// Both anonymous key objects use the same member names, which the C# join syntax needs for
        /// the two key types to be equal. The method returns null both when the RCL is missing and
        /// when it has no such SMK.
        /// </summary>
        public async Task<(Rcl Rcl, Smk Smk)?> BuscarRclComSmkPorChaveAsync(int rclPac, string rclTpcod, string rclCod, DateTime rclDthr)
        {
            var result = await (from rcl in _context.Rcls
                                join smk in _context.Smks
                                    on new { rcl.RclCod, rcl.RclTpcod } equals new { RclCod = smk.SmkCod, RclTpcod = smk.SmkTipo }
                                where rcl.RclPac == rclPac
                                      && rcl.RclTpcod == rclTpcod
                                      && rcl.RclCod == rclCod
                                      && rcl.RclDthr == rclDthr
                                select new { rcl, smk })
                .AsNoTracking()
                .FirstOrDefaultAsync();

            if (result == null)
                return null;

            // Turns the anonymous pair into the named tuple; both entities in it are detached.
            return (result.rcl, result.smk);
        }

        /// <summary>
        /// Tracked plan lookup by PlanoCod; returns null when absent.
        /// </summary>
        public async Task<OdontoPlano?> BuscarOdontoPlanoPorCodComTrackingAsync(int planoCod)
        {
            return await _context.OdontoPlanos
                .FirstOrDefaultAsync(p => p.PlanoCod == planoCod);
        }

        /// <summary>
        /// Stages the plan for deletion, attaching it first if the context is not tracking it. The
        /// row is removed on the next save.
        /// </summary>
        public void RemoverOdontoPlano(OdontoPlano plano)
        {
            _context.OdontoPlanos.Remove(plano);
        }

        /// <summary>
        /// Returns a detached Hsp of the patient with HspStat "A". With several such rows and no
        /// ordering, the database picks which one comes first.
        /// </summary>
        public async Task<Hsp?> BuscarHspAtivoPorPacAsync(int paciente)
        {
            return await _context.Hsps.AsNoTracking().Where(h => h.HspPac == paciente && h.HspStat == "A").FirstOrDefaultAsync();
        }
        /// <summary>
        /// Skips odontogramas whose OdontoStatus is "C", "D" or "F". There is no ordering, so when
        /// several remain, the database decides which one is returned.
        /// </summary>
        public async Task<Odonto?> BuscarOdontoAtivoNaoCanceladoPorPacAsync(int paciente)
        {
            return await _context.Odontos
                .AsNoTracking()
                .Where(o => o.OdontoPac == paciente && o.OdontoStatus != "C" && o.OdontoStatus != "D" && o.OdontoStatus != "F")
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Busca histórico de atendimentos odontológicos com filtros opcionais de data.
        /// </summary>
        /// <param name="pacReg">Código do paciente</param>
        /// <param name="dataInicio">Data início do filtro (apenas panorâmicas)</param>
        /// <param name="dataFim">Data fim do filtro (apenas panorâmicas)</param>
        public async Task<List<DTOHistoricoOdontograma>> BuscarHistoricoAtendimentoAsync(
            int pacReg,
            DateTime? dataInicio,
            DateTime? dataFim)
        {
            // ====================================================================
            // PARTE 1: Buscar odontogramas panorâmicos (com planos)
            // ====================================================================
            var queryPanoramicos = _context.Odontos
                .AsNoTracking()
                .Where(o => o.OdontoPac == pacReg && o.OdontoPrincipal == "S");

            // Aplicar filtro de data APENAS para panorâmicos
            if (dataInicio.HasValue)
            {
                // Both date bounds are inclusive and compare against OdontoDthrLan including its
                // time part. For example, a dataFim at midnight leaves out odontogramas registered
                // later that same day.
                queryPanoramicos = queryPanoramicos
                    .Where(o => o.OdontoDthrLan >= dataInicio.Value);
            }

            if (dataFim.HasValue)
            {
                queryPanoramicos = queryPanoramicos
                    .Where(o => o.OdontoDthrLan <= dataFim.Value);
            }

            // Each count and the color list run as correlated subqueries inside one database
            // query. TotalRcls and TotalSmks count the RCL of each plan: its code, on the plan's
            // order item, of the odontograma's patient.
            var panoramicos = await queryPanoramicos
                .OrderByDescending(o => o.OdontoDthrLan)
                .Select(o => new DTOHistoricoOdontograma
                {
                    OdontoCod = o.OdontoCod,
                    TipoOdontograma = "PANORAMICO",
                    Paciente = o.OdontoPac,
                    DataHora = o.OdontoDthrLan,
                    Status = o.OdontoStatus,
                    TotalPlanos = _context.OdontoPlanos.Count(p => p.OdontoCod == o.OdontoCod),
                    TotalRcls = (from p in _context.OdontoPlanos
                                 where p.OdontoCod == o.OdontoCod && p.PlanoRclCod != null
                                 join r in _context.Rcls on p.PlanoRclCod equals r.RclCod
                                 where r.RclPac == o.OdontoPac && r.RclOsmSerie == p.OsmSerie && r.RclOsm == p.OsmNum && r.RclSmm == p.SmmNum
                                 select r).Count(),
                    TotalSmks = (from p in _context.OdontoPlanos
                                 where p.OdontoCod == o.OdontoCod && p.PlanoRclCod != null
                                 join r in _context.Rcls on p.PlanoRclCod equals r.RclCod
                                 where r.RclPac == o.OdontoPac && r.RclOsmSerie == p.OsmSerie && r.RclOsm == p.OsmNum && r.RclSmm == p.SmmNum
                                 join s in _context.Smks on new { r.RclCod, r.RclTpcod } equals new { RclCod = s.SmkCod, RclTpcod = s.SmkTipo }
                                 select s).Count(),
                    CoresDentes = _context.OdontoDentes
                        .Where(d => d.OdontogramaCod == o.OdontoCod && d.DenteCorHexa != null && d.DenteCorNome != null)
                        .Select(d => new DTOOdontoDenteCor
                        {
                            DenteCod = d.DenteCod,
                            CorHexa = d.DenteCorHexa,
                            CorNome = d.DenteCorNome
                        })
                        .ToList()
                })
                .ToListAsync();

            // ====================================================================
            // PARTE 2: Buscar RCLs fantasmas e seus odontogramas
            // ====================================================================
            var rclsFantasmas = await _context.Rcls
                .AsNoTracking()
                .Where(r => r.RclPac == pacReg
                         && r.RclTpcod == "OF"
                         && r.RclDestino == "P"
                         && r.RclDthr >= new DateTime(2025, 10, 13))
                .Where(r => !_context.OdontoPlanos.Any(p => p.PlanoRclCod == r.RclCod && p.OsmSerie == r.RclOsmSerie && p.OsmNum == r.RclOsm && p.SmmNum == r.RclSmm))
                .Where(r => !_context.Smks.Any(s => s.SmkCod == r.RclCod && s.SmkTipo == r.RclTpcod
                    && (s.SmkNome.Contains("PROCEDIMENTO EXTERNO")
                        || s.SmkNome.Contains("ENCAMINHAMENTO")
                        || s.SmkNome.Contains("CIRURGIAS")
                        || s.SmkNome.Contains("CIRURGIAS/EXODONTIAS"))))
                .ToListAsync();

            // rclsFantasmas holds the patient's RCLs that have type "OF" and destination "P", fall
            // on or after a fixed cutoff, and are not linked from any OdontoPlano through the same
            // code and order keys. They must also lack a matching SMK whose name contains any of
            // the listed texts, so an RCL with no SMK at all still passes. This map links each
            // RCL's (serie, order, item) key to the odontograma code read from the matching SMM.
            var mapaRclOdontograma = new Dictionary<(short? osmSerie, int? osmNum, int? smmNum), int?>();
            // Awaits one SMM query per distinct key, one after another on the same context. A
            // repeated key reuses the value stored the first time.
            foreach (var rcl in rclsFantasmas)
            {
                var chave = (rcl.RclOsmSerie, rcl.RclOsm, rcl.SmmNum);
                if (!mapaRclOdontograma.ContainsKey(chave))
                {
                    // Takes the SmmCodDoc of the first SMM that matches the RCL's series, order,
                    // type, code and item.
                    var odontoCod = await _context.Smms
                        .AsNoTracking()
                        .Where(s => s.SmmOsmSerie == rcl.RclOsmSerie
                                 && s.SmmOsm == rcl.RclOsm
                                 && s.SmmTpcod == rcl.RclTpcod
                                 && s.SmmCod == rcl.RclCod
                                 && s.SmmNum == rcl.SmmNum)
                        .Select(s => s.SmmCodDoc)
                        .FirstOrDefaultAsync();

                    // SmmCodDoc is text: "1234" becomes 1234, while null, empty or non-numeric
                    // text is stored as null, which keeps that key out of every later count.
                    mapaRclOdontograma[chave] = int.TryParse(odontoCod, out var cod) ? cod : null;
                }
            }

            var historicoRclFantasma = new List<DTOHistoricoOdontograma>();
            if (mapaRclOdontograma.Any())
            {
                // Collects the distinct odontograma codes that parsed; keys mapped to null
                // contribute nothing.
                var odontogramasFantasmas = mapaRclOdontograma
                    .Where(kvp => kvp.Value.HasValue)
                    .Select(kvp => kvp.Value!.Value)
                    .Distinct()
                    .ToList();

                if (odontogramasFantasmas.Any())
                {
                    // Loads the referenced odontogramas detached, keeping only those with
                    // OdontoPrincipal "S". A code whose odontograma lacks that flag, or has no
                    // row, gets no history entry. The list Contains becomes an SQL IN over the
                    // codes.
                    var odontogramasInfo = await _context.Odontos
                        .AsNoTracking()
                        .Where(o => odontogramasFantasmas.Contains(o.OdontoCod))
                        .Where(o => o.OdontoPrincipal == "S")
                        .ToListAsync();

                    // Counts plans per odontograma in one grouped SQL query. An odontograma with
                    // no plans is absent from the dictionary and reads as 0 through
                    // GetValueOrDefault below.
                    var planosPorOdontograma = await _context.OdontoPlanos
                        .AsNoTracking()
                        .Where(p => odontogramasFantasmas.Contains(p.OdontoCod))
                        .GroupBy(p => p.OdontoCod)
                        .Select(g => new { OdontoCod = g.Key, TotalPlanos = g.Count() })
                        .ToDictionaryAsync(x => x.OdontoCod, x => x.TotalPlanos);

                    // Groups the fantasma RCLs in memory by the odontograma their key maps to and
                    // counts them, dropping the group whose key mapped to null. For example, three
                    // RCLs mapping to 7 and one mapping to null give {7: 3}.
                    var rclsPorOdontograma = rclsFantasmas
                        .GroupBy(r => mapaRclOdontograma.GetValueOrDefault((r.RclOsmSerie, r.RclOsm, r.SmmNum)))
                        .Where(g => g.Key.HasValue)
                        .ToDictionary(g => g.Key!.Value, g => g.Count());

                    // Counts, per odontograma, the fantasma RCLs that have any SMK with the same
                    // code and type; each RCL costs one awaited AnyAsync query.
                    var smksPorOdontograma = new Dictionary<int, int>();
                    foreach (var rcl in rclsFantasmas)
                    {
                        var chave = (rcl.RclOsmSerie, rcl.RclOsm, rcl.SmmNum);
                        if (mapaRclOdontograma.TryGetValue(chave, out var odontoCod) && odontoCod.HasValue)
                        {
                            var existe = await _context.Smks
                                .AsNoTracking()
                                .AnyAsync(s => s.SmkCod == rcl.RclCod && s.SmkTipo == rcl.RclTpcod);

                            if (existe)
                            {
                                smksPorOdontograma[odontoCod.Value] =
                                    smksPorOdontograma.GetValueOrDefault(odontoCod.Value, 0) + 1;
                            }
                        }
                    }

                    // Gathers the odontogramas with status "F" where at least one of their
                    // fantasma RCLs has an SMK; only these receive tooth colors.
                    var finalizadosComSmk = new List<int>();
                    foreach (var odontoCod in odontogramasFantasmas.Distinct())
                    {
                        // The status comes from the already loaded odontogramasInfo; a code
                        // filtered out there gives null and is skipped.
                        var status = odontogramasInfo.FirstOrDefault(o => o.OdontoCod == odontoCod)?.OdontoStatus;
                        if (status == "F")
                        {
                            // Runs in memory over rclsFantasmas, but the inner _context.Smks.Any
                            // is a synchronous database query per RCL. Any stops at the first RCL
                            // that has an SMK.
                            var temSmk = rclsFantasmas
                                .Where(r => mapaRclOdontograma.GetValueOrDefault((r.RclOsmSerie, r.RclOsm, r.SmmNum)) == odontoCod)
                                .Any(r => _context.Smks.Any(s => s.SmkCod == r.RclCod && s.SmkTipo == r.RclTpcod));
                            if (temSmk)
                                finalizadosComSmk.Add(odontoCod);
                        }
                    }

                    // Pairs each color with its odontograma code, so colors loaded for several
                    // odontogramas in one query can be split back per odontograma.
                    var coresDentes = new List<(int OdontogramaCod, DTOOdontoDenteCor Cor)>();
                    if (finalizadosComSmk.Any())
                    {
                        // One detached query covers all qualifying odontogramas. Teeth missing
                        // DenteCorHexa or DenteCorNome are left out, the same rule as in the
                        // panoramic part.
                        var tempCores = await _context.OdontoDentes
                            .AsNoTracking()
                            .Where(d => finalizadosComSmk.Contains(d.OdontogramaCod))
                            .Where(d => d.DenteCorHexa != null && d.DenteCorNome != null)
                            .ToListAsync();

                        foreach (var cor in tempCores)
                        {
                            // Copies only the tooth code and the two color fields into the DTO;
                            // the odontograma code travels alongside it in the tuple.
                            coresDentes.Add((cor.OdontogramaCod, new DTOOdontoDenteCor
                            {
                                DenteCod = cor.DenteCod,
                                CorHexa = cor.DenteCorHexa,
                                CorNome = cor.DenteCorNome
                            }));
                        }
                    }

                    // Builds one RCL_FANTASMA entry per loaded odontograma; any count missing from
                    // its dictionary reads as 0.
                    foreach (var odonto in odontogramasInfo)
                    {
                        // Each odontograma keeps only the colors of its own teeth, so one that is
                        // not finalized with an Smk gets none.
                        var coresDoOdontograma = coresDentes.Where(c => c.OdontogramaCod == odonto.OdontoCod).Select(c => c.Cor).ToList();

                        // CoresDentes is null rather than an empty list when there are no colors,
                        // whereas panoramic entries always carry a list, possibly empty.
                        historicoRclFantasma.Add(new DTOHistoricoOdontograma
                        {
                            OdontoCod = odonto.OdontoCod,
                            TipoOdontograma = "RCL_FANTASMA",
                            Paciente = odonto.OdontoPac,
                            DataHora = odonto.OdontoDthrLan,
                            Status = odonto.OdontoStatus,
                            TotalPlanos = planosPorOdontograma.GetValueOrDefault(odonto.OdontoCod, 0),
                            TotalRcls = rclsPorOdontograma.GetValueOrDefault(odonto.OdontoCod, 0),
                            TotalSmks = smksPorOdontograma.GetValueOrDefault(odonto.OdontoCod, 0),
                            CoresDentes = coresDoOdontograma.Any() ? coresDoOdontograma : null
                        });
                    }
                }
            }

            // Merges both parts and sorts by DataHora, newest first. There is no de-duplication,
            // so an odontograma found by both parts appears once as PANORAMICO and once as
            // RCL_FANTASMA. The sort is stable, so equal times keep panoramic entries first.
            return panoramicos.Concat(historicoRclFantasma)
                .OrderByDescending(h => h.DataHora)
                .ToList();
        }

        /// <summary>
        /// Busca situações odontológicas filtradas por tipo.
        /// </summary>
        /// <param name="tipo">Tipo de situação (D=Dente, F=Face, etc.)</param>
        public async Task<List<OdontoSituacao>> BuscarOdontoSituacoesPorTipoAsync(string tipo)
        {
            // Returns detached situations whose SituacaoTipo equals tipo; an unknown tipo gives an
            // empty list.
            return await _context.OdontoSituacaos
                .AsNoTracking()
                .Where(o => o.SituacaoTipo == tipo)
                .ToListAsync();
        }

        /// <summary>
        /// Matches the SMM on series, order, code and type but not on the item number. When an
        /// order holds several SMMs for the same service, the first one comes back in no defined
        /// order.
        /// </summary>
        public async Task<Smm?> BuscarSmmPorChaveAsync(short? osmSerie, int? osmNum, string smkCod, string smkTipo)
        {
            // Ignora SMMs com execução X ou C
            return await _context.Smms
                .AsNoTracking()
                .Where(x => x.SmmOsmSerie == osmSerie && x.SmmOsm == osmNum && x.SmmCod == smkCod && x.SmmTpcod == smkTipo && x.SmmExec != "X" && x.SmmExec != "C")
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Tracked lookup of a plan's RCL link by plan code and the three order keys; returns null
        /// when the plan has no link for those keys.
        /// </summary>
        public async Task<OdontoPlanoRcl?> BuscarOdontoPlanoRclAbertoAsync(int planoCod, short? osmSerie, int? osmNum, int? smmNum)
        {
            return await _context.OdontoPlanoRcls
                .FirstOrDefaultAsync(x => x.PlanoCod == planoCod && x.OsmSerie == osmSerie && x.OsmNum == osmNum && x.SmmNum == smmNum);
        }

        /// <summary>
        /// Stages the link as Added and returns the same instance, so values generated by the
        /// database appear on it once the context saves.
        /// </summary>
        public async Task<OdontoPlanoRcl> AdicionarOdontoPlanoRclAsync(OdontoPlanoRcl rcl)
        {
            await _context.OdontoPlanoRcls.AddAsync(rcl);
            return rcl;
        }

        /// <summary>
        /// Finds a detached OSM of the patient whose OsmHspNum equals hspNum. When several match,
        /// the database decides which comes first.
        /// </summary>
        public async Task<Osm?> BuscarOsmPorPacHspAsync(int pacReg, short? hspNum)
        {
            return await _context.Osms
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.OsmPac == pacReg && x.OsmHspNum == hspNum);
        }

        /// <summary>
        /// Busca plano com tracking para atualização
        /// </summary>
        public async Task<OdontoPlano?> BuscarOdontoPlanoPorCodComTrackingParaAtualizarAsync(int planoCod)
        {
            // Same query as the other tracked plan lookups: the plan with that PlanoCod, tracked,
            // or null.
            return await _context.OdontoPlanos
                .FirstOrDefaultAsync(p => p.PlanoCod == planoCod);
        }

        /// <summary>
        /// Unlike BuscarSmmPorChaveAsync, this lookup keys on the item number and does not exclude
        /// any SmmExec value.
        /// </summary>
        public async Task<Smm?> BuscarSmmPorOsmAsync(short? osmSerie, int? osmNum, int? smmNum)
        {
            return await _context.Smms
                .AsNoTracking()
                .FirstOrDefaultAsync(o => o.SmmOsm == osmNum
                    && o.SmmOsmSerie == osmSerie
                    && o.SmmNum == smmNum);
        }

        /// <summary>
        /// Busca dente do odontograma por odontoCod e denteCod, com suporte a tracking
        /// </summary>
        /// <param name="odontoCod">Código do odontograma</param>
        /// <param name="denteCod">Código do dente (FDI)</param>
        /// <param name="withTracking">Se true, retorna com tracking (para updates)</param>
        /// <returns>OdontoDente ou null</returns>
        public async Task<OdontoDente?> BuscarOdontoDentePorOdontogramaEDenteCodAsync(int odontoCod, int denteCod, bool withTracking = false)
        {
            // Builds the composite-key filter first; tracking is then switched off unless
            // withTracking is true, and false is the default.
            IQueryable<OdontoDente> query = _context.OdontoDentes
                .Where(o => o.OdontogramaCod == odontoCod && o.DenteCod == denteCod);

            if (!withTracking)
            {
                query = query.AsNoTracking();
            }

            // Returns null when the odontograma has no row for that tooth.
            return await query.FirstOrDefaultAsync();
        }

        /// <summary>
        /// Busca dentes decíduos ausentes em um odontograma específico.
        /// </summary>
        /// <param name="odontoCod">Código do odontograma</param>
        /// <returns>Lista de dentes decíduos ausentes</returns>
        public async Task<List<OdontoDente>> BuscarDentesDeciduosAusentesAsync(int odontoCod)
        {
            // Lista de dentes decíduos (superiores e inferiores)
            var dentesDeciduos = new HashSet<int>
            {
                // Superior direito
                51, 52, 53, 54, 55,
                // Superior esquerdo
                61, 62, 63, 64, 65,
                // Inferior esquerdo
                71, 72, 73, 74, 75,
                // Inferior direito
                81, 82, 83, 84, 85
            };

            // The HashSet holds the 20 deciduous FDI codes 51–55, 61–65, 71–75 and 81–85, and EF
            // Core turns Contains into an SQL IN list. The method returns detached teeth of this
            // odontograma that fall in that set and have DenteExt "X", so permanent teeth never
            // appear.
            return await _context.OdontoDentes
                .AsNoTracking()
                .Where(d => d.OdontogramaCod == odontoCod
                         && dentesDeciduos.Contains(d.DenteCod)
                         && d.DenteExt == "X")
                .ToListAsync();
        }
    }
}
