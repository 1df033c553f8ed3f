/*
 * Loads odontogram restriction data in two ways: EF Core LINQ joins over RtcConjus sets and their
 * RtcConjuSmks rows, and raw SQL run through Dapper on the context's own connection against
 * RESTRICAO_SMK1 and RESTRICAO_SMK2. Each method is independent and only reads. The entity results
 * are untracked, so editing them is not saved unless they are attached again. In the SQL queries a
 * null column, and for some columns a fixed number, acts as a wildcard, so that row matches every
 * plan on that dimension.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Interfaces.Services;
using Smart.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class OdontogramaRestricaoRepository : IOdontogramaRestricaoRepository
    {
        /// <summary>
        /// Runs the same join and filter twice, once returning the child rows and once the parent
        /// sets. Because the parent is selected once per join row, a set with several children
        /// appears several times in rtcMaster. Neither query sets an order.
        /// </summary>
        public async Task<(List<RtcConjuSmk> rtcSmks, List<RtcConju> rtcMaster)> GetRtcDataAsync()
        {
            // Only sets marked active ("S") with a positive RtcConjuLocal are kept.
            var rtcSmks = await (from rtcSmk in _context.RtcConjuSmks
                                 join rtc in _context.RtcConjus
                                     on rtcSmk.RtcConjuId equals rtc.RtcConjuId
                                 where rtc.RtcConjuAtivo == "S" && rtc.RtcConjuLocal > 0
                                 select rtcSmk)
                    .AsNoTracking()
                    .ToListAsync();
            var rtcMaster = await (from rtcSmk in _context.RtcConjuSmks
                                   join rtc in _context.RtcConjus
                                       on rtcSmk.RtcConjuId equals rtc.RtcConjuId
                                   where rtc.RtcConjuAtivo == "S" && rtc.RtcConjuLocal > 0
                                   select rtc)
                    .AsNoTracking()
                    .ToListAsync();
            return (rtcSmks, rtcMaster);
        }
        /// <summary>
        /// Returns the child rows of one set, but only when that set is active and its
        /// RtcConjuDentes is "P". Otherwise the list is empty.
        /// </summary>
        public async Task<List<RtcConjuSmk>> GetRtcDataCrAsync(int rtcConjuId)
        {
            return await (from rtcSmk in _context.RtcConjuSmks
                          join rtc in _context.RtcConjus
                              on rtcSmk.RtcConjuId equals rtc.RtcConjuId
                          where rtc.RtcConjuAtivo == "S" && rtc.RtcConjuDentes == "P" && rtc.RtcConjuId == rtcConjuId
                          select rtcSmk)
                .AsNoTracking()
                .ToListAsync();
        }
        public async Task<List<RestricaoSmk1>> GetRestricaoSmk1(DTOOdontoPlano plano)
        {
            // The connection comes from the EF context, which owns it and disposes it, so it stays
            // reusable afterwards.
            var connection = _context.Database.GetDbConnection();
            // The LEFT JOIN keeps restriction rows that have no concept match, leaving
            // TBL_CONCEITO_ESPECIFICO_ID null in the result. Only rows with tariff type 'C' are
            // read. For example, with Atividade 5, a row whose ID_ATIVIDADE is null, -10 or 5
            // passes that filter.
            var sql = @"SELECT RESTRICAO_SMK1.ID_ATIVIDADE, RESTRICAO_SMK1.ID_ESPECIALIDADE, 
                               RESTRICAO_SMK1.ID_AREA_ATUACAO, RESTRICAO_SMK1.ID_DENTE_FACE, tc.TBL_CONCEITO_ESPECIFICO_ID 
                        FROM RESTRICAO_SMK1
                        LEFT JOIN TBL_CONCEITO_ESPECIFICO AS tc ON tc.ID_TUSS = RESTRICAO_SMK1.ID_PROCEDIMENTO 
                        WHERE (RESTRICAO_SMK1.ID_ATIVIDADE IS NULL OR  RESTRICAO_SMK1.ID_ATIVIDADE = -10 OR RESTRICAO_SMK1.ID_ATIVIDADE = @Atividade) 
                            AND
                            (RESTRICAO_SMK1.ESPECIALIDADE_COD IS NULL OR RESTRICAO_SMK1.ESPECIALIDADE_COD = @EspecialidadeCod) 
                            AND
                            (RESTRICAO_SMK1.AREA_ODONTOLOGICA_COD IS NULL OR RESTRICAO_SMK1.AREA_ODONTOLOGICA_COD = @AreaId)
                            AND RESTRICAO_SMK1.TARIFA_TIPO = 'C'";
            // Dapper binds the anonymous object's properties to the @ names in the SQL by name.
            var param = new
            {
                Atividade = plano.Atividade,
                EspecialidadeCod = plano.EspecialidadeCod,
                AreaId = plano.AreaId,
                Tuss = plano.TUSS
            };
            return (await connection.QueryAsync<RestricaoSmk1>(sql, param)).ToList();
        }
        public async Task<List<RestricaoSmk2>> GetRestricaoSmk2(DTOOdontoPlano plano, int Bloqueio)
        {
            var connection = _context.Database.GetDbConnection();
            // Unlike GetRestricaoSmk1, the INNER JOIN drops rows without a concept match, and 0
            // rather than -10 is the wildcard for the id columns. The tooth face must match
            // exactly or be null. DISTINCT collapses rows duplicated by the join.
            var sql = @"SELECT DISTINCT RESTRICAO_SMK2.ID_ATIVIDADE, RESTRICAO_SMK2.ID_ESPECIALIDADE, 
                    RESTRICAO_SMK2.ID_AREA_ATUACAO, RESTRICAO_SMK2.ID_DENTE_FACE,
                    tc.TBL_CONCEITO_ESPECIFICO_ID, tc.RESTRICAO
                FROM RESTRICAO_SMK2
                INNER JOIN TBL_CONCEITO_ESPECIFICO AS tc ON tc.ID_TUSS = RESTRICAO_SMK2.ID_PROCEDIMENTO
                WHERE 
                    (RESTRICAO_SMK2.ID_ATIVIDADE IS NULL OR RESTRICAO_SMK2.ID_ATIVIDADE = 0 OR RESTRICAO_SMK2.ID_ATIVIDADE = @Atividade)
                    AND (RESTRICAO_SMK2.ID_ESPECIALIDADE IS NULL OR RESTRICAO_SMK2.ID_ESPECIALIDADE = 0 OR RESTRICAO_SMK2.ID_ESPECIALIDADE = @EspecialidadeId)
                    AND (RESTRICAO_SMK2.ID_AREA_ATUACAO IS NULL OR RESTRICAO_SMK2.ID_AREA_ATUACAO = 0 OR RESTRICAO_SMK2.ID_AREA_ATUACAO = @AreaId)
                    AND (RESTRICAO_SMK2.ID_DENTE_FACE IS NULL OR RESTRICAO_SMK2.ID_DENTE_FACE = @DentesFace)
                    AND (RESTRICAO_SMK2.RESTRICAO = @Bloqueio)";
            // Bloqueio is compared directly to the RESTRICAO column, so the caller chooses which
            // restriction value comes back.
            var param = new
            {
                Atividade = plano.Atividade,
                EspecialidadeId = plano.EspecialidadeId,
                AreaId = plano.AreaId,
                DentesFace = plano.DentesFace,
                Bloqueio = Bloqueio
            };
            return (await connection.QueryAsync<RestricaoSmk2>(sql, param)).ToList();
        }
    }
}
