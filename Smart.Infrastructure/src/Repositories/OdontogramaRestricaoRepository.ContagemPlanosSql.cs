/*
 * Counts and fetches dental treatment plans tied to one region of the odontogram (arch, hemiarch,
 * sextant, local or tooth). Counts run hand-written SQL through Dapper on the connection of the
 * class's EF Core _context, while the single-plan lookups use LINQ on _context.OdontoPlanos
 * without tracking. The "DoisProcedimentos" counts filter plans by an SMK code on active
 * executions, a PSV mode and a date range widened to whole days. The "Restricao" counts merge
 * plans linked directly and through a relation table, then match the SMK on the execution or on
 * the plan's procedure, with optional inclusive date ranges. The methods share only _context and
 * need no call order.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class OdontogramaRestricaoRepository : IOdontogramaRestricaoRepository
    {
        /// <summary>
        /// Conta os planos de arcada que têm 2 procedimentos dentro do conjunto.
        /// </summary>
        public async Task<int> ContarPlanosArcadaDoisProcedimentosAsync(
            int odontoCod,
            int odontoArcadaCod,
            string rtcConjuSmk,
            int? psvCod,
            bool filtrarPsvDiferente,
            DateTime dataInicio,
            DateTime dataFim,
            bool usarInicioExecucao)
        {
            // plano_base keeps each arch plan once (DISTINCT) when it has at least one execution
            // with SMK_ATIVO = 'S' and SMK_COD equal to the set code, and it must also pass the
            // PSV and date fragments. The two flags only choose fixed SQL text, and every value
            // still travels as a parameter. With psvCod = 5, filtrarPsvDiferente true keeps plans
            // with PSV 7 or NULL and drops PSV 5, while false keeps only PSV 5, because a NULL PSV
            // fails the equality. A null psvCod turns the PSV test off in both modes.
            // usarInicioExecucao picks PLANO_INICIO_EXECUCAO instead of PLANO_EXECUCAO for the
            // half-open window [dataInicio, dataFim).
            var sql = $@"
                WITH plano_base AS (
                    SELECT DISTINCT p.PLANO_COD
                    FROM MOD_ODONTOGRAMA_PLANO p
                    INNER JOIN MOD_ODONTOGRAMA_PLANO_EXECUCAO ex
                            ON ex.CODIGO_PLANO = p.PLANO_COD
                    WHERE p.ODONTO_ARCADA_COD = @odontoArcadaCod
                      AND ex.SMK_COD = @rtcConjuSmk
                      AND ex.SMK_ATIVO = 'S'
                      AND {(filtrarPsvDiferente
                            ? "(@psvCod IS NULL OR p.PSV_COD IS NULL OR p.PSV_COD <> @psvCod)"
                            : "(@psvCod IS NULL OR p.PSV_COD = @psvCod)")}
                      AND {(usarInicioExecucao
                            ? "p.PLANO_INICIO_EXECUCAO >= @dataInicio AND p.PLANO_INICIO_EXECUCAO < @dataFim"
                            : "p.PLANO_EXECUCAO >= @dataInicio AND p.PLANO_EXECUCAO < @dataFim")}
                ),
                plano_com_regra AS (
                    SELECT pb.PLANO_COD
                    FROM plano_base pb
                    INNER JOIN MOD_ODONTOGRAMA_PLANO_EXECUCAO ex
                            ON ex.CODIGO_PLANO = pb.PLANO_COD
                    WHERE ex.SMK_ATIVO = 'S'
                      AND
                      (
                        ex.SMK_COD = @rtcConjuSmk
                        OR
                        EXISTS (
                            SELECT 1
                            FROM MOD_ODONTOGRAMA_PLANO pruc
                            INNER JOIN ODONTO_PROCEDIMENTO proc
                                    ON proc.PSV_COD = pruc.PSV_COD
                            WHERE pruc.PLANO_COD = pb.PLANO_COD
                              AND pruc.ODONTO_ARCADA_COD = @odontoArcadaCod
                              AND proc.SMK_COD = @rtcConjuSmk
                        )
                      )
                )
                SELECT COUNT(1)
                FROM plano_com_regra X
            ";

            // plano_com_regra joins each base plan back to its executions. It emits one row for
            // each active execution that either has the set SMK, or belongs to a plan for which
            // the EXISTS finds a row of that same plan on the arch whose PSV maps to that SMK in
            // ODONTO_PROCEDIMENTO. COUNT(1) counts those rows rather than distinct plans, so a
            // base plan with two active executions carrying the set SMK adds 2. Dates are cut to
            // midnight: a dataInicio at 14:30 becomes 00:00 of that day, and a dataFim at 09:00
            // becomes 00:00 of the next day.
            return await _context.Database.GetDbConnection()
                .ExecuteScalarAsync<int>(sql, new
                {
                    odontoArcadaCod,
                    rtcConjuSmk,
                    psvCod,
                    dataInicio = dataInicio.Date,
                    // Usa o dia seguinte à meia-noite como limite (exclusivo).
                    dataFim = dataFim.Date.AddDays(1)
                });
        }

        /// <summary>
        /// Conta os planos de hemiarcada que têm 2 procedimentos dentro do conjunto.
        /// </summary>
        public async Task<int> ContarPlanosHemiarcoDoisProcedimentosAsync(
            int odontoCod,
            int odontoHemiarcoCod,
            string rtcConjuSmk,
            int? psvCod,
            bool filtrarPsvDiferente,
            DateTime dataInicio,
            DateTime dataFim,
            bool usarInicioExecucao)
        {
            // This is the same two-step query as the arch count, with ODONTO_HEMIARCO_COD as the
            // region column both in plano_base and in the EXISTS of plano_com_regra, so only rows
            // on the requested hemiarch qualify. plano_base already demands an active execution
            // with the set SMK, so every base plan yields at least one row in plano_com_regra. The
            // count is therefore never below the number of distinct base plans. A plan with no
            // active execution carrying the set SMK never enters the base set, whatever its PSV.
            var sql = $@"
                WITH plano_base AS (
                    SELECT DISTINCT p.PLANO_COD
                    FROM MOD_ODONTOGRAMA_PLANO p
                    INNER JOIN MOD_ODONTOGRAMA_PLANO_EXECUCAO ex
                            ON ex.CODIGO_PLANO = p.PLANO_COD
                    WHERE p.ODONTO_HEMIARCO_COD = @odontoHemiarcoCod
                      AND ex.SMK_COD = @rtcConjuSmk
                      AND ex.SMK_ATIVO = 'S'
                      AND {(filtrarPsvDiferente
                            ? "(@psvCod IS NULL OR p.PSV_COD IS NULL OR p.PSV_COD <> @psvCod)"
                            : "(@psvCod IS NULL OR p.PSV_COD = @psvCod)")}
                      AND {(usarInicioExecucao
                            ? "p.PLANO_INICIO_EXECUCAO >= @dataInicio AND p.PLANO_INICIO_EXECUCAO < @dataFim"
                            : "p.PLANO_EXECUCAO >= @dataInicio AND p.PLANO_EXECUCAO < @dataFim")}
                ),
                plano_com_regra AS (
                    SELECT pb.PLANO_COD
                    FROM plano_base pb
                    INNER JOIN MOD_ODONTOGRAMA_PLANO_EXECUCAO ex
                            ON ex.CODIGO_PLANO = pb.PLANO_COD
                    WHERE ex.SMK_ATIVO = 'S'
                      AND
                      (
                        ex.SMK_COD = @rtcConjuSmk
                        OR
                        EXISTS (
                            SELECT 1
                            FROM MOD_ODONTOGRAMA_PLANO pruc
                            INNER JOIN ODONTO_PROCEDIMENTO proc
                                    ON proc.PSV_COD = pruc.PSV_COD
                            WHERE pruc.PLANO_COD = pb.PLANO_COD
                              AND pruc.ODONTO_HEMIARCO_COD = @odontoHemiarcoCod
                              AND proc.SMK_COD = @rtcConjuSmk
                        )
                      )
                )
                SELECT COUNT(1)
                FROM plano_com_regra X
            ";

            // Dapper binds each property of the anonymous object to the @ placeholder of the same
            // name. Renaming only a property or only a placeholder leaves that placeholder without
            // a value. ExecuteScalarAsync<int> reads the first column of the first row. COUNT(1)
            // always returns one row, so a hemiarch with no matching plans gives 0 rather than
            // null. Dates are widened as in the arch count, so equal dataInicio and dataFim still
            // cover that one whole day.
            return await _context.Database.GetDbConnection()
                .ExecuteScalarAsync<int>(sql, new
                {
                    odontoHemiarcoCod,
                    rtcConjuSmk,
                    psvCod,
                    dataInicio = dataInicio.Date,
                    // Usa o dia seguinte à meia-noite como limite (exclusivo).
                    dataFim = dataFim.Date.AddDays(1)
                });
        }
        
        /// <summary>
        /// Conta os planos de sextante que têm 2 procedimentos dentro do conjunto.
        /// </summary>
        public async Task<int> ContarPlanosSextanteDoisProcedimentosAsync(
              int odontoCod,
              int odontoSextanteCod,
              string rtcConjuSmk,
              int? psvCod,
              bool filtrarPsvDiferente,
              DateTime dataInicio,
              DateTime dataFim,
              bool usarInicioExecucao)
        {
            // This is the sextant variant of the same query, with ODONTO_SEXTANTE_COD filtering
            // both plano_base and the EXISTS probe. The EXISTS only looks at rows of the same
            // PLANO_COD on the same sextant, so a procedure link through a PSV on another sextant
            // does not widen the match. When filtrarPsvDiferente is true and psvCod is given, a
            // plan carrying that exact PSV is excluded from the base even if its executions match,
            // so it adds no rows later.
            var sql = $@"
                WITH plano_base AS (
                    SELECT DISTINCT p.PLANO_COD
                    FROM MOD_ODONTOGRAMA_PLANO p
                    INNER JOIN MOD_ODONTOGRAMA_PLANO_EXECUCAO ex
                            ON ex.CODIGO_PLANO = p.PLANO_COD
                    WHERE p.ODONTO_SEXTANTE_COD = @odontoSextanteCod
                      AND ex.SMK_COD = @rtcConjuSmk
                      AND ex.SMK_ATIVO = 'S'
                      AND {(filtrarPsvDiferente
                            ? "(@psvCod IS NULL OR p.PSV_COD IS NULL OR p.PSV_COD <> @psvCod)"
                            : "(@psvCod IS NULL OR p.PSV_COD = @psvCod)")}
                      AND {(usarInicioExecucao
                            ? "p.PLANO_INICIO_EXECUCAO >= @dataInicio AND p.PLANO_INICIO_EXECUCAO < @dataFim"
                            : "p.PLANO_EXECUCAO >= @dataInicio AND p.PLANO_EXECUCAO < @dataFim")}
                ),
                plano_com_regra AS (
                    SELECT pb.PLANO_COD
                    FROM plano_base pb
                    INNER JOIN MOD_ODONTOGRAMA_PLANO_EXECUCAO ex
                            ON ex.CODIGO_PLANO = pb.PLANO_COD
                    WHERE ex.SMK_ATIVO = 'S'
                      AND
                      (
                        ex.SMK_COD = @rtcConjuSmk
                        OR
                        EXISTS (
                            SELECT 1
                            FROM MOD_ODONTOGRAMA_PLANO pruc
                            INNER JOIN ODONTO_PROCEDIMENTO proc
                                    ON proc.PSV_COD = pruc.PSV_COD
                            WHERE pruc.PLANO_COD = pb.PLANO_COD
                              AND pruc.ODONTO_SEXTANTE_COD = @odontoSextanteCod
                              AND proc.SMK_COD = @rtcConjuSmk
                        )
                      )
                )
                SELECT COUNT(1)
                FROM plano_com_regra X
            ";

            // The interpolated string is rebuilt on each call, but only the two flag fragments
            // vary, so at most four distinct SQL texts are produced. Truncating dataFim to
            // midnight and adding one day turns the end date into an exclusive bound. A dataFim at
            // 23:59 and one at 00:00 of the same day both give midnight of the next day, so the
            // result does not depend on the time part of either date.
            return await _context.Database.GetDbConnection()
                .ExecuteScalarAsync<int>(sql, new
                {
                    odontoSextanteCod,
                    rtcConjuSmk,
                    psvCod,
                    dataInicio = dataInicio.Date,
                    // Usa o dia seguinte à meia-noite como limite (exclusivo).
                    dataFim = dataFim.Date.AddDays(1)
                });
        }
        
        /// <summary>
        /// Conta os planos de local que têm 2 procedimentos dentro do conjunto.
        /// </summary>
        public async Task<int> ContarPlanosLocalDoisProcedimentosAsync(
              int odontoCod,
              int? odontoLocalCod,
              string rtcConjuSmk,
              int? psvCod,
              bool filtrarPsvDiferente,
              DateTime dataInicio,
              DateTime dataFim,
              bool usarInicioExecucao)
        {
            // This is the local variant, filtering on ODONTO_LOCAL_COD in plano_base and in the
            // EXISTS probe. Unlike the other three counts in this group, the local code is
            // nullable. A null value reaches SQL as ODONTO_LOCAL_COD = NULL, which is never true
            // under standard SQL null comparison, so no base plan is found and the count is 0.
            var sql = $@"
                WITH plano_base AS (
                    SELECT DISTINCT p.PLANO_COD
                    FROM MOD_ODONTOGRAMA_PLANO p
                    INNER JOIN MOD_ODONTOGRAMA_PLANO_EXECUCAO ex
                            ON ex.CODIGO_PLANO = p.PLANO_COD
                    WHERE p.ODONTO_LOCAL_COD = @odontoLocalCod
                      AND ex.SMK_COD = @rtcConjuSmk
                      AND ex.SMK_ATIVO = 'S'
                      AND {(filtrarPsvDiferente
                            ? "(@psvCod IS NULL OR p.PSV_COD IS NULL OR p.PSV_COD <> @psvCod)"
                            : "(@psvCod IS NULL OR p.PSV_COD = @psvCod)")}
                      AND {(usarInicioExecucao
                            ? "p.PLANO_INICIO_EXECUCAO >= @dataInicio AND p.PLANO_INICIO_EXECUCAO < @dataFim"
                            : "p.PLANO_EXECUCAO >= @dataInicio AND p.PLANO_EXECUCAO < @dataFim")}
                ),
                plano_com_regra AS (
                    SELECT pb.PLANO_COD
                    FROM plano_base pb
                    INNER JOIN MOD_ODONTOGRAMA_PLANO_EXECUCAO ex
                            ON ex.CODIGO_PLANO = pb.PLANO_COD
                    WHERE ex.SMK_ATIVO = 'S'
                      AND
                      (
                        ex.SMK_COD = @rtcConjuSmk
                        OR
                        EXISTS (
                            SELECT 1
                            FROM MOD_ODONTOGRAMA_PLANO pruc
                            INNER JOIN ODONTO_PROCEDIMENTO proc
                                    ON proc.PSV_COD = pruc.PSV_COD
                            WHERE pruc.PLANO_COD = pb.PLANO_COD
                              AND pruc.ODONTO_LOCAL_COD = @odontoLocalCod
                              AND proc.SMK_COD = @rtcConjuSmk
                        )
                      )
                )
                SELECT COUNT(1)
                FROM plano_com_regra X
            ";

            // odontoLocalCod is sent as-is, null included. The dates go through the same whole-day
            // widening: dataInicio keeps only its date part, and dataFim becomes the midnight
            // after its date. The window [dataInicio, dataFim) therefore covers every instant of
            // both end days.
            return await _context.Database.GetDbConnection()
                .ExecuteScalarAsync<int>(sql, new
                {
                    odontoLocalCod,
                    rtcConjuSmk,
                    psvCod,
                    dataInicio = dataInicio.Date,
                    // Usa o dia seguinte à meia-noite como limite (exclusivo).
                    dataFim = dataFim.Date.AddDays(1)
                });
        }
        
        /// <summary>
        /// Returns the first plan on the given tooth whose SmkCod equals smkCod, or null when none
        /// matches. AsNoTracking means _context does not track the returned entity, so changing it
        /// and saving through the same context writes nothing.
        /// </summary>
        public async Task<OdontoPlano?> BuscarPrimeiroPlanoDentePorSmkAsync(
            int odontoDenteCod,
            string smkCod)
        {
            // EF Core translates the lambda into SQL, so both comparisons run in the database.
            // String equality on SmkCod follows the column's collation there, not C# ordinal
            // rules.
            return await _context.OdontoPlanos
                .AsNoTracking()
                .FirstOrDefaultAsync(p =>
                    p.DenteCod == odontoDenteCod &&
                    p.SmkCod == smkCod);
        }
        
        /// <summary>
        /// Counts the distinct plans linked to a tooth that have an execution matching the SMK, PSV
        /// and date filters. A plan can be linked either through ODONTO_DENTE_COD on the plan table
        /// or through MOD_ODONTOGRAMA_RELACAO_PLANO_DENTE. A null psvCod, or a null bound in either
        /// date pair, switches that filter off.
        /// </summary>
        public async Task<int> ContarPlanosDenteRestricaoAsync(
            int odontoCod,
            int odontoDenteCod,
            string smkCod,
            int? psvCod,
            DateTime? dataInicioInicioExecucao,
            DateTime? dataFimInicioExecucao,
            DateTime? dataInicioExecucao,
            DateTime? dataFimExecucao)
        {
            // planos_alvo merges the two sources with UNION, which drops duplicates, so a plan
            // linked both ways is checked once. conjunto then pairs each target plan with every
            // one of its execution rows. conjunto_filtrado keeps a pair when the execution's SMK
            // equals smkCod, or when ODONTO_PROCEDIMENTO maps the plan's PSV to smkCod.
            // plano_final takes DISTINCT PLANO_COD, so a plan with three passing executions still
            // counts 1.
            var sql = @"WITH plano_normal AS (
                        SELECT CODIGO_PLANO
                        FROM MOD_ODONTOGRAMA_PLANO
                        WHERE ODONTO_DENTE_COD = @odontoDenteCod
                    ),
                    plano_rel_dente AS (
                        SELECT DISTINCT CODIGO_PLANO
                        FROM MOD_ODONTOGRAMA_RELACAO_PLANO_DENTE
                        WHERE ODONTO_DENTE_COD = @odontoDenteCod
                    ),
                    planos_alvo AS (
                        SELECT CODIGO_PLANO FROM plano_normal
                        UNION
                        SELECT CODIGO_PLANO FROM plano_rel_dente
                    ),
                    conjunto AS (
                        SELECT
                            p.*,
                            e.SMK_COD AS SMK_COD_EXEC,
                            e.SMK_ATIVO AS SMK_ATIVO_EXEC,
                            e.PLANO_INICIO_EXECUCAO AS PLANO_INICIO_EXECUCAO_GRUPO,
                            e.PLANO_EXECUCAO AS PLANO_EXECUCAO_GRUPO
                        FROM MOD_ODONTOGRAMA_PLANO p
                        INNER JOIN MOD_ODONTOGRAMA_PLANO_EXECUCAO e
                            ON e.CODIGO_PLANO = p.PLANO_COD
                        WHERE p.PLANO_COD IN (SELECT CODIGO_PLANO FROM planos_alvo)
                    ),
                    conjunto_filtrado AS (
                        SELECT *
                        FROM conjunto X
                        WHERE ((X.SMK_COD_EXEC = @smkCod)
                               OR EXISTS (SELECT 1
                                          FROM health.ODONTO_PROCEDIMENTO proc
                                          WHERE proc.PSV_COD = X.PSV_COD
                                            AND proc.SMK_COD = @smkCod))
                          AND (@psvCod IS NULL OR X.PSV_COD <> @psvCod)
                          AND (@dataInicioInicioExecucao IS NULL OR @dataFimInicioExecucao IS NULL OR (X.PLANO_INICIO_EXECUCAO_GRUPO >= @dataInicioInicioExecucao AND X.PLANO_INICIO_EXECUCAO_GRUPO <= @dataFimInicioExecucao))
                          AND (@dataInicioExecucao IS NULL OR @dataFimExecucao IS NULL OR (X.PLANO_EXECUCAO_GRUPO >= @dataInicioExecucao AND X.PLANO_EXECUCAO_GRUPO <= @dataFimExecucao))
                    )
                    ,plano_final AS (
                        SELECT DISTINCT PLANO_COD
                        FROM conjunto_filtrado
                    )
                    SELECT COUNT(1)
                    FROM plano_final X;
                    ";
            
            // Dates are passed unchanged, unlike the DoisProcedimentos counts. Each pair filters
            // only when both bounds are non-null, both ends are inclusive, and the time part
            // counts, so a dataFimExecucao at 00:00 leaves out executions later that same day.
            // With psvCod = 5, executions of a plan with PSV 7 pass, while PSV 5 fails. A NULL PSV
            // also fails, since NULL <> 5 is not true. A null psvCod skips the test entirely.
            return await _context.Database.GetDbConnection()
                .ExecuteScalarAsync<int>(sql, new
                {
                    smkCod,
                    odontoDenteCod,
                    odontoCod,
                    psvCod,
                    dataInicioInicioExecucao,
                    dataFimInicioExecucao,
                    dataInicioExecucao,
                    dataFimExecucao
                });
        }

        /// <summary>
        /// Busca um plano de arcada apenas pelo odontoArcadaCod e smkCod.
        /// </summary>
        public async Task<OdontoPlano?> BuscarPrimeiroPlanoArcadaPorSmkAsync(
            int? odontoArcadaCod,
            string smkCod)
        {
            // EF Core's default null semantics compare a null odontoArcadaCod as C# null, so it
            // matches plans whose arch code is NULL rather than matching nothing. Otherwise it
            // behaves like the tooth lookup: the first match or null, untracked.
            return await _context.OdontoPlanos
                .AsNoTracking()
                .FirstOrDefaultAsync(p =>
                    p.OdontoArcadaCod == odontoArcadaCod &&
                    p.SmkCod == smkCod);
        }

        /// <summary>
        /// Conta planos de arcada considerando o grupo de restrição (Smk + PSV + datas).
        /// </summary>
        public async Task<int> ContarPlanosArcadaRestricaoAsync(
            int odontoCod,
            int? odontoArcadaCod,
            int? arcadaCod,
            string smkCod,
            int? psvCod,
            DateTime? dataInicioInicioExecucao,
            DateTime? dataFimInicioExecucao,
            DateTime? dataInicioExecucao,
            DateTime? dataFimExecucao)
        {
            // This follows the same pipeline as the tooth count, but the two sources use different
            // parameters. plano_normal filters the plan table by odontoArcadaCod, and
            // plano_rel_arcada filters the relation table by arcadaCod. If either code is null,
            // its branch contributes no plans because = NULL is never true, and the UNION holds
            // only the other branch. With both null, the count is 0. The SMK, PSV and date rules
            // in conjunto_filtrado are as in the tooth count.
            var sql = @"WITH plano_normal AS (
                    SELECT CODIGO_PLANO
                    FROM MOD_ODONTOGRAMA_PLANO
                    WHERE ODONTO_ARCADA_COD = @odontoArcadaCod
                ),
                plano_rel_arcada AS (
                    SELECT DISTINCT CODIGO_PLANO
                    FROM MOD_ODONTOGRAMA_RELACAO_PLANO_ARCADA
                    WHERE ODONTO_ARCADA_COD = @arcadaCod
                ),
                planos_alvo AS (
                    SELECT CODIGO_PLANO FROM plano_normal
                    UNION
                    SELECT CODIGO_PLANO FROM plano_rel_arcada
                ),
                conjunto AS (
                    SELECT
                        p.*,
                        e.SMK_COD AS SMK_COD_EXEC,
                        e.SMK_ATIVO AS SMK_ATIVO_EXEC,
                        e.PLANO_INICIO_EXECUCAO AS PLANO_INICIO_EXECUCAO_GRUPO,
                        e.PLANO_EXECUCAO AS PLANO_EXECUCAO_GRUPO
                    FROM MOD_ODONTOGRAMA_PLANO p
                    INNER JOIN MOD_ODONTOGRAMA_PLANO_EXECUCAO e
                        ON e.CODIGO_PLANO = p.PLANO_COD
                    WHERE p.PLANO_COD IN (SELECT CODIGO_PLANO FROM planos_alvo)
                ),
                conjunto_filtrado AS (
                    SELECT *
                    FROM conjunto X
                    WHERE ((X.SMK_COD_EXEC = @smkCod)
                           OR EXISTS (SELECT 1
                                      FROM health.ODONTO_PROCEDIMENTO proc
                                      WHERE proc.PSV_COD = X.PSV_COD
                                        AND proc.SMK_COD = @smkCod))
                      AND (@psvCod IS NULL OR X.PSV_COD <> @psvCod)
                      AND (@dataInicioInicioExecucao IS NULL OR @dataFimInicioExecucao IS NULL OR (X.PLANO_INICIO_EXECUCAO_GRUPO >= @dataInicioInicioExecucao AND X.PLANO_INICIO_EXECUCAO_GRUPO <= @dataFimInicioExecucao))
                      AND (@dataInicioExecucao IS NULL OR @dataFimExecucao IS NULL OR (X.PLANO_EXECUCAO_GRUPO >= @dataInicioExecucao AND X.PLANO_EXECUCAO_GRUPO <= @dataFimExecucao))
                )
                ,plano_final AS (
                    SELECT DISTINCT PLANO_COD
                    FROM conjunto_filtrado
                )
                SELECT COUNT(1)
                FROM plano_final X;
                ";
            // The anonymous object must carry both odontoArcadaCod and arcadaCod, because the SQL
            // names them separately. Passing the same value in both makes the direct and relation
            // branches look up the same arch code. ExecuteScalarAsync<int> returns the single
            // COUNT value, which is 0 when plano_final is empty.
            return await _context.Database.GetDbConnection()
                .ExecuteScalarAsync<int>(sql, new
                {
                    smkCod,
                    odontoArcadaCod,
                    odontoCod,
                    arcadaCod,
                    psvCod,
                    dataInicioInicioExecucao,
                    dataFimInicioExecucao,
                    dataInicioExecucao,
                    dataFimExecucao
                });
        }

        // ===================== HEMIARCO ===================== //
        /// <summary>
        /// Busca um plano de hemiarcada apenas pelo odontoHemiarcoCod e smkCod.
        /// </summary>
        public async Task<OdontoPlano?> BuscarPrimeiroPlanoHemiarcoPorSmkAsync(
            int? odontoHemiarcoCod,
            string smkCod)
        {
            // This is the same lookup as for the arch, keyed on OdontoHemiarcoCod. It checks only
            // the plan's own hemiarch column, not links through
            // MOD_ODONTOGRAMA_RELACAO_PLANO_HEMIARCO. It can therefore return null for a hemiarch
            // where ContarPlanosHemiarcoRestricaoAsync counts plans.
            return await _context.OdontoPlanos
                .AsNoTracking()
                .FirstOrDefaultAsync(p =>
                    p.OdontoHemiarcoCod == odontoHemiarcoCod &&
                    p.SmkCod == smkCod);
        }

        /// <summary>
        /// Conta planos de hemiarcada considerando o grupo de restrição (Smk + PSV + datas).
        /// </summary>
        public async Task<int> ContarPlanosHemiarcoRestricaoAsync(
            int odontoCod,
            int? odontoHemiarcoCod,
            int? hemicarcoCod,
            string smkCod,
            int? psvCod,
            DateTime? dataInicioInicioExecucao,
            DateTime? dataFimInicioExecucao,
            DateTime? dataInicioExecucao,
            DateTime? dataFimExecucao)
        {
            // In this hemiarch pipeline, plano_normal uses @odontoHemiarcoCod on the plan table
            // and plano_rel_hemiarco uses @hemicarcoCod on the relation table. The plans are then
            // merged, paired with executions, filtered and counted once each, as in the tooth
            // count. For example, take a plan linked both directly and through the relation table,
            // with one execution matching smkCod and one not. It appears once in planos_alvo,
            // leaves one row in conjunto_filtrado and adds 1.
            var sql = @"WITH plano_normal AS (
                            SELECT CODIGO_PLANO
                            FROM MOD_ODONTOGRAMA_PLANO
                            WHERE ODONTO_HEMIARCO_COD = @odontoHemiarcoCod
                        ),
                        plano_rel_hemiarco AS (
                            SELECT DISTINCT CODIGO_PLANO
                            FROM MOD_ODONTOGRAMA_RELACAO_PLANO_HEMIARCO
                            WHERE ODONTO_HEMIARCO_COD = @hemicarcoCod
                        ),
                        planos_alvo AS (
                            SELECT CODIGO_PLANO FROM plano_normal
                            UNION
                            SELECT CODIGO_PLANO FROM plano_rel_hemiarco
                        ),
                        conjunto AS (
                            SELECT
                                p.*,
                                e.SMK_COD AS SMK_COD_EXEC,
                                e.SMK_ATIVO AS SMK_ATIVO_EXEC,
                                e.PLANO_INICIO_EXECUCAO AS PLANO_INICIO_EXECUCAO_GRUPO,
                                e.PLANO_EXECUCAO AS PLANO_EXECUCAO_GRUPO
                            FROM MOD_ODONTOGRAMA_PLANO p
                            INNER JOIN MOD_ODONTOGRAMA_PLANO_EXECUCAO e
                                ON e.CODIGO_PLANO = p.PLANO_COD
                            WHERE p.PLANO_COD IN (SELECT CODIGO_PLANO FROM planos_alvo)
                        ),
                        conjunto_filtrado AS (
                            SELECT *
                            FROM conjunto X
                            WHERE ((X.SMK_COD_EXEC = @smkCod)
                                   OR EXISTS (SELECT 1
                                              FROM health.ODONTO_PROCEDIMENTO proc
                                              WHERE proc.PSV_COD = X.PSV_COD
                                                AND proc.SMK_COD = @smkCod))
                              AND (@psvCod IS NULL OR X.PSV_COD <> @psvCod)
                              AND (@dataInicioInicioExecucao IS NULL OR @dataFimInicioExecucao IS NULL OR (X.PLANO_INICIO_EXECUCAO_GRUPO >= @dataInicioInicioExecucao AND X.PLANO_INICIO_EXECUCAO_GRUPO <= @dataFimInicioExecucao))
                              AND (@dataInicioExecucao IS NULL OR @dataFimExecucao IS NULL OR (X.PLANO_EXECUCAO_GRUPO >= @dataInicioExecucao AND X.PLANO_EXECUCAO_GRUPO <= @dataFimExecucao))
                        )
                        ,plano_final AS (
                            SELECT DISTINCT PLANO_COD
                            FROM conjunto_filtrado
                        )
                        SELECT COUNT(1)
                        FROM plano_final X;
                ";

            // hemicarcoCod keeps the same spelling as the @hemicarcoCod placeholder, because
            // Dapper matches them by name. Date bounds are sent unchanged, so a caller wanting a
            // whole end day must pass an end bound at or after that day's last instant.
            return await _context.Database.GetDbConnection()
                .ExecuteScalarAsync<int>(sql, new
                {
                    smkCod,
                    odontoHemiarcoCod,
                    odontoCod,
                    hemicarcoCod,
                    psvCod,
                    dataInicioInicioExecucao,
                    dataFimInicioExecucao,
                    dataInicioExecucao,
                    dataFimExecucao
                });
        }

        // ===================== SEXTANTE ===================== //
        /// <summary>
        /// Busca um plano de sextante apenas pelo odontoSextanteCod e smkCod.
        /// </summary>
        public async Task<OdontoPlano?> BuscarPrimeiroPlanoSextantePorSmkAsync(
            int? odontoSextanteCod,
            string smkCod)
        {
            // This is the same single-plan lookup, keyed on OdontoSextanteCod and SmkCod, and it
            // checks only the plan table's own sextant column. It returns null when the sextant
            // has no plan with that SmkCod, and the result is untracked.
            return await _context.OdontoPlanos
                .AsNoTracking()
                .FirstOrDefaultAsync(p =>
                    p.OdontoSextanteCod == odontoSextanteCod &&
                    p.SmkCod == smkCod);
        }

        /// <summary>
        /// Conta planos de sextante considerando o grupo de restrição (Smk + PSV + datas).
        /// Aceita flags para only INICIO_NOT_NULL / EXECUCAO_NOT_NULL.
        /// </summary>
        public async Task<int> ContarPlanosSextanteRestricaoAsync(
            int odontoCod,
            int? odontoSextanteCod,
            int? sextanteCod,
            string smkCod,
            int? psvCod,
            DateTime? dataInicioInicioExecucao,
            DateTime? dataFimInicioExecucao,
            DateTime? dataInicioExecucao,
            DateTime? dataFimExecucao,
            bool apenasInicioNaoNulo = false,
            bool apenasExecucaoNaoNulo = false)
        {
            // This sextant pipeline adds two tests at the end of conjunto_filtrado. When
            // apenasInicioNaoNulo is true, an execution passes only if its PLANO_INICIO_EXECUCAO
            // is set, even when no start range is given; apenasExecucaoNaoNulo does the same for
            // PLANO_EXECUCAO. For example, with no dates and apenasExecucaoNaoNulo true, a plan
            // whose only matching execution has a NULL PLANO_EXECUCAO adds 0; with the flag false,
            // it adds 1. When a range is given, a NULL date already fails it, so the flag changes
            // nothing for that column.
            var sql = @"WITH plano_normal AS (
                            SELECT CODIGO_PLANO
                            FROM MOD_ODONTOGRAMA_PLANO
                            WHERE ODONTO_SEXTANTE_COD = @odontoSextanteCod
                        ),
                        plano_rel_sextante AS (
                            SELECT DISTINCT CODIGO_PLANO
                            FROM MOD_ODONTOGRAMA_RELACAO_PLANO_SEXTANTE
                            WHERE ODONTO_SEXTANTE_COD = @sextanteCod
                        ),
                        planos_alvo AS (
                            SELECT CODIGO_PLANO FROM plano_normal
                            UNION
                            SELECT CODIGO_PLANO FROM plano_rel_sextante
                        ),
                        conjunto AS (
                            SELECT
                                p.*,
                                e.SMK_COD AS SMK_COD_EXEC,
                                e.SMK_ATIVO AS SMK_ATIVO_EXEC,
                                e.PLANO_INICIO_EXECUCAO AS PLANO_INICIO_EXECUCAO_GRUPO,
                                e.PLANO_EXECUCAO AS PLANO_EXECUCAO_GRUPO
                            FROM MOD_ODONTOGRAMA_PLANO p
                            INNER JOIN MOD_ODONTOGRAMA_PLANO_EXECUCAO e
                                ON e.CODIGO_PLANO = p.PLANO_COD
                            WHERE p.PLANO_COD IN (SELECT CODIGO_PLANO FROM planos_alvo)
                        ),
                        conjunto_filtrado AS (
                            SELECT *
                            FROM conjunto X
                            WHERE ((X.SMK_COD_EXEC = @smkCod)
                                   OR EXISTS (SELECT 1
                                              FROM health.ODONTO_PROCEDIMENTO proc
                                              WHERE proc.PSV_COD = X.PSV_COD
                                                AND proc.SMK_COD = @smkCod))
                              AND (@psvCod IS NULL OR X.PSV_COD <> @psvCod)
                              AND (@dataInicioInicioExecucao IS NULL OR @dataFimInicioExecucao IS NULL OR (X.PLANO_INICIO_EXECUCAO_GRUPO >= @dataInicioInicioExecucao AND X.PLANO_INICIO_EXECUCAO_GRUPO <= @dataFimInicioExecucao))
                              AND (@dataInicioExecucao IS NULL OR @dataFimExecucao IS NULL OR (X.PLANO_EXECUCAO_GRUPO >= @dataInicioExecucao AND X.PLANO_EXECUCAO_GRUPO <= @dataFimExecucao))
                              AND (@apenasInicioNaoNulo = 0 OR X.PLANO_INICIO_EXECUCAO_GRUPO IS NOT NULL)
                              AND (@apenasExecucaoNaoNulo = 0 OR X.PLANO_EXECUCAO_GRUPO IS NOT NULL)
                        )
                        ,plano_final AS (
                            SELECT DISTINCT PLANO_COD
                            FROM conjunto_filtrado
                        )
                        SELECT COUNT(1)
                        FROM plano_final X;
                ";

            // The flags are sent as booleans and compared with 0 in SQL, so false turns the extra
            // tests off. Both default to false, so callers that omit them get the same filtering
            // as the arch and hemiarch counts. sextanteCod feeds the relation branch, and
            // odontoSextanteCod feeds the direct branch.
            return await _context.Database.GetDbConnection()
                .ExecuteScalarAsync<int>(sql, new
                {
                    smkCod,
                    odontoSextanteCod,
                    odontoCod,
                    sextanteCod,
                    psvCod,
                    dataInicioInicioExecucao,
                    dataFimInicioExecucao,
                    dataInicioExecucao,
                    dataFimExecucao,
                    apenasInicioNaoNulo,
                    apenasExecucaoNaoNulo
                });
        }

        // ===================== LOCAL ===================== // 
        /// <summary>
        /// Busca um plano de local apenas pelo odontoLocalCod e smkCod.
        /// </summary>
        public async Task<OdontoPlano?> BuscarPrimeiroPlanoLocalPorSmkAsync(
            int? odontoLocalCod,
            string smkCod)
        {
            // Returns the first untracked plan whose OdontoLocalCod and SmkCod match, or null. A
            // null odontoLocalCod matches plans with no local code under EF Core's default null
            // handling, whereas the local SQL counts treat a null code as matching nothing.
            return await _context.OdontoPlanos
                .AsNoTracking()
                .FirstOrDefaultAsync(p =>
                    p.OdontoLocalCod == odontoLocalCod &&
                    p.SmkCod == smkCod);
        }

        /// <summary>
        /// Conta planos de local considerando o grupo de restrição (Smk + PSV + datas).
        /// Aceita flags para only INICIO_NOT_NULL / EXECUCAO_NOT_NULL.
        /// </summary>
        public async Task<int> ContarPlanosLocalRestricaoAsync(
            int odontoCod,
            int? odontoLocalCod,
            string smkCod,
            int? psvCod,
            DateTime? dataInicioInicioExecucao,
            DateTime? dataFimInicioExecucao,
            DateTime? dataInicioExecucao,
            DateTime? dataFimExecucao,
            bool apenasInicioNaoNulo = false,
            bool apenasExecucaoNaoNulo = false)
        {
            // Like the other restriction counts, this one counts distinct PLANO_COD values.
            // UNION removes only identical rows, so a plan may appear once for each distinct
            // execution row that passes the filters, but it still counts once. For example, a plan
            // with two matching executions that have different dates counts 1. Both branches use the same
            // @odontoLocalCod, one on the plan and one through the local relation table. The PSV,
            // date and not-null flags behave as in the sextant count.
            var sql = @"SELECT COUNT(DISTINCT X.PLANO_COD)
FROM (
    SELECT *
    FROM (
        SELECT 
            p.PLANO_COD,
            p.PSV_COD,
            e.SMK_COD AS SMK_COD_EXEC,
            e.SMK_ATIVO AS SMK_ATIVO_EXEC,
            e.PLANO_INICIO_EXECUCAO AS PLANO_INICIO_EXECUCAO_GRUPO,
            e.PLANO_EXECUCAO AS PLANO_EXECUCAO_GRUPO
        FROM MOD_ODONTOGRAMA_PLANO p
        INNER JOIN MOD_ODONTOGRAMA_PLANO_EXECUCAO e
            ON e.CODIGO_PLANO = p.PLANO_COD
        WHERE p.ODONTO_LOCAL_COD = @odontoLocalCod

        UNION

        SELECT 
            p.PLANO_COD,
            p.PSV_COD,
            e.SMK_COD AS SMK_COD_EXEC,
            e.SMK_ATIVO AS SMK_ATIVO_EXEC,
            e.PLANO_INICIO_EXECUCAO AS PLANO_INICIO_EXECUCAO_GRUPO,
            e.PLANO_EXECUCAO AS PLANO_EXECUCAO_GRUPO
        FROM MOD_ODONTOGRAMA_RELACAO_PLANO_LOCAL rloc
        INNER JOIN MOD_ODONTOGRAMA_PLANO p
            ON p.PLANO_COD = rloc.CODIGO_PLANO
        INNER JOIN MOD_ODONTOGRAMA_PLANO_EXECUCAO e
            ON e.CODIGO_PLANO = p.PLANO_COD
        WHERE rloc.ODONTO_LOCAL_COD = @odontoLocalCod
    ) base
) X
WHERE ((X.SMK_COD_EXEC = @smkCod)
   OR EXISTS (SELECT 1
              FROM health.ODONTO_PROCEDIMENTO proc
              WHERE proc.PSV_COD = X.PSV_COD
                AND proc.SMK_COD = @smkCod))
  AND (@psvCod IS NULL OR X.PSV_COD <> @psvCod)
  AND (@dataInicioInicioExecucao IS NULL OR @dataFimInicioExecucao IS NULL OR (X.PLANO_INICIO_EXECUCAO_GRUPO >= @dataInicioInicioExecucao AND X.PLANO_INICIO_EXECUCAO_GRUPO <= @dataFimInicioExecucao))
  AND (@dataInicioExecucao IS NULL OR @dataFimExecucao IS NULL OR (X.PLANO_EXECUCAO_GRUPO >= @dataInicioExecucao AND X.PLANO_EXECUCAO_GRUPO <= @dataFimExecucao))
  AND (@apenasInicioNaoNulo = 0 OR X.PLANO_INICIO_EXECUCAO_GRUPO IS NOT NULL)
  AND (@apenasExecucaoNaoNulo = 0 OR X.PLANO_EXECUCAO_GRUPO IS NOT NULL)
                        ";

            // The anonymous object has no separate relation code; odontoLocalCod serves both UNION
            // branches. A null odontoLocalCod makes both WHERE tests unknown, so no row reaches
            // the outer filter and the result is 0. The single COUNT(DISTINCT) value comes back
            // through ExecuteScalarAsync<int>.
            return await _context.Database.GetDbConnection()
                .ExecuteScalarAsync<int>(sql, new
                {
                    smkCod,
                    odontoLocalCod,
                    odontoCod,
                    psvCod,
                    dataInicioInicioExecucao,
                    dataFimInicioExecucao,
                    dataInicioExecucao,
                    dataFimExecucao,
                    apenasInicioNaoNulo,
                    apenasExecucaoNaoNulo
                });
        }
    }
}
