/*
 * Runs one EF Core query that joins Pscs to Buss by drug code and Buss to Pats by ingredient code.
 * It keeps only rows matching the given patient, hsp, APM and prescription type with status "A",
 * and returns them as untracked DTORestricaoPat rows. The SqlParameter list supplies only values;
 * its names and types play no part.
 */
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Prescricao;

namespace Smart.Infrastructure.Persistence.Context
{
    public static class SmartDbContextRestricaoExtensions
    {
        /// <summary>
        /// Active items of the stay's prescription (same APM and type) whose drug holds one of the
        /// active ingredients given as the parameters' values, with that ingredient's action.
        /// </summary>
        public static async Task<List<DTORestricaoPat>> BuscarRestricaoPorPatGenericoAsync(this SmartDbContext context,
            int? pacCod, short hspNum, short? apmNum, string tipoPrescricao, List<SqlParameter> parametros)
        {
            // Each Value is cast to string, so a non-string or DBNull value throws here; an empty
            // list makes Contains match nothing, and the result is empty.
            var pats = parametros.Select(p => (string)p.Value).ToList();

            // A drug that holds two of the listed ingredients yields two rows, one for each
            // matching Pat.
            return await (
                from psc in context.Pscs
                join bus in context.Buss on psc.PscCod equals bus.BusMed
                join pat in context.Pats on bus.BusPat equals pat.PatCod
                where psc.PscPac == pacCod
                   && psc.PscHsp == hspNum
                   && psc.PscApm == apmNum
                   && psc.PscTip == tipoPrescricao
                   && psc.PscStat == "A"
                   && pats.Contains(bus.BusPat)
                select new DTORestricaoPat
                {
                    PatCod = pat.PatCod,
                    PatAcao = pat.PatAcao,
                    PscTip = psc.PscTip,
                    PscNum = psc.PscNum,
                    PscAsc = psc.PscAsc,
                    PscCod = psc.PscCod
                })
                .AsNoTracking()
                .ToListAsync();
        }
    }
}
