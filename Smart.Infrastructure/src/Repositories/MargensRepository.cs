/*
 * Looks up which print paper (PPL) a report uses from header rows (CAB) in the descriptor
 * database. Each public method creates its own short-lived context from the factory and disposes
 * it on return. BuscarPplIdDoLaudoAsync tries the report's own header first. It then falls back to
 * the headers of the sector that executed the order, and the PapelLaudo helpers choose between
 * bands "C" and "D". BuscarPplAsync then loads the paper row for the id found.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Impressao;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Services.LaudoGen;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class MargensRepository : IMargensRepository
    {
        private readonly IDbContextFactory<SmartDbDescritorContext> _descritorContextFactory;

        public MargensRepository(IDbContextFactory<SmartDbDescritorContext> descritorContextFactory)
        {
            _descritorContextFactory = descritorContextFactory;
        }

        /// <summary>
        /// Returns the first non-null CabPplId for that header type and sector code, or null when
        /// no row has one.
        /// </summary>
        public async Task<int?> BuscarPplIdDoCabAsync(string cabTipo, string cabStrCod)
        {
            using var context = await _descritorContextFactory.CreateDbContextAsync();
            return await context.Cabs
                .Where(c => c.CabTipo == cabTipo && c.CabStrCod == cabStrCod && c.CabPplId != null)
                .Select(c => c.CabPplId)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Returns null when neither the report's own header nor any sector header gives a paper
        /// id.
        /// </summary>
        public async Task<int?> BuscarPplIdDoLaudoAsync(DTOConsultaMargens consulta)
        {
            using var context = await _descritorContextFactory.CreateDbContextAsync();
            int? pplId = null;

            // 1. Papel de impressão amarrado ao cabeçalho do próprio laudo (SMK_CAB_NOME)
            string? smkCabNome = string.IsNullOrWhiteSpace(consulta.RclCod) ? null : await context.Smks.AsNoTracking()
                .Where(s => s.SmkTipo == consulta.RclTpcod && s.SmkCod == consulta.RclCod)
                .Select(s => s.SmkCabNome)
                .FirstOrDefaultAsync();

            if (!string.IsNullOrEmpty(smkCabNome))
            {
                var cabsDoLaudo = await context.Cabs
                    .AsNoTracking()
                    .Where(c => c.CabNome == smkCabNome && c.CabTipo == "LDS")
                    .ToListAsync();

                if (cabsDoLaudo.Count > 0)
                {
                    var cabecalho = cabsDoLaudo.FirstOrDefault(c => c.CabBanda == "C");
                    pplId = PapelLaudo.PplIdDasBandas(cabecalho, cabsDoLaudo.FirstOrDefault(c => c.CabBanda == "D"));
                    // The early return happens only when the C band has text. Otherwise the id
                    // from step 1 is kept, and step 2 replaces it only if sector headers are
                    // found.
                    if (PapelLaudo.CabecalhoTemTexto(cabecalho)) return pplId;
                }
            }

            // 2. Cabeçalho do setor executor do laudo
            var osmAtend = "LDO";
            // The order's service type defaults to "LDO" when there is no order number or no
            // matching order.
            if (consulta.RclOsm.HasValue)
            {
                var osm = await context.Osms
                    .AsNoTracking()
                    .Where(o => o.OsmSerie == consulta.RclOsmSerie && o.OsmNum == consulta.RclOsm)
                    .Select(o => o.OsmAtend)
                    .FirstOrDefaultAsync();
                osmAtend = osm ?? "LDO";
            }

            var setorExec = "999";
            // The executing sector defaults to "999" unless both the order series is positive and
            // the order number is present and matched.
            if (consulta.RclOsmSerie > 0 && consulta.RclOsm.HasValue)
            {
                var smm = await context.Smms
                    .AsNoTracking()
                    .Where(s => s.SmmOsmSerie == consulta.RclOsmSerie && s.SmmOsm == consulta.RclOsm && s.SmmNum == consulta.RclSmm)
                    .Select(s => s.SmmStr)
                    .FirstOrDefaultAsync();
                setorExec = smm ?? "999";
            }

            var tipoCabecalho = PapelLaudo.TipoCabecalhoSetor(consulta.TipoLaudo, osmAtend);
            var cabsDoSetor = await BuscarCabsDoSetorAsync(context, setorExec, tipoCabecalho);

            // Fallback: setor sem cabeçalho do tipo do laudo → cabeçalho do atendimento da OS
            if (cabsDoSetor.Count == 0 && tipoCabecalho != osmAtend)
                cabsDoSetor = await BuscarCabsDoSetorAsync(context, setorExec, osmAtend);

            if (cabsDoSetor.Count > 0)
                pplId = PapelLaudo.PplIdDasBandas(
                    PapelLaudo.BandaDoSetor(cabsDoSetor, "C", setorExec),
                    PapelLaudo.BandaDoSetor(cabsDoSetor, "D", setorExec));

            return pplId;
        }

        /// <summary>
        /// Returns headers for the given sector together with the "999" rows of the same type.
        /// BandaDoSetor then picks between them for each band.
        /// </summary>
        private static Task<List<Cab>> BuscarCabsDoSetorAsync(
            SmartDbDescritorContext context, string setorExec, string cabTipo)
            => context.Cabs
                .AsNoTracking()
                .Where(c => (c.CabStrCod == setorExec || c.CabStrCod == "999") && c.CabTipo == cabTipo)
                .ToListAsync();

        /// <summary>
        /// Returns null when no paper has that id. Rows are read without tracking.
        /// </summary>
        public async Task<Ppl?> BuscarPplAsync(int pplId)
        {
            using var context = await _descritorContextFactory.CreateDbContextAsync();

            return await context.Ppls
                .AsNoTracking()
                .Where(p => p.PplId == pplId)
                .FirstOrDefaultAsync();
        }

    }
}
