/*
 * Reads scheme groups, the latest requested items with their compositions, an ADP number, and a
 * patient's composition history. It mixes EF Core LINQ, raw SQL through EF Core, and Dapper
 * queries on the context's own connection. All of these go through the shared _context.
 * ParametroOracle picks the parameter class from the active provider, so the raw SQL with :name
 * placeholders runs unchanged on either database. The two list methods run a header query first
 * and then one query per header row to fill each row's child lists.
 */
using Dapper;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;
using Smart.Application.DTO.Prescricao;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories;

public partial class PrescricaoRepository : IPrescricaoRepository
{
    /// <summary>
    /// Returns the IDX rows of type FRM whose IdxDelLogica is not 'S' and that have at least one
    /// ADP of type 'E' with status 'A' or null pointing at them through AdpIdxN1. Results are
    /// ordered by IdxTxt2 and projected into DTOs without change tracking.
    /// </summary>
    public async Task<List<DTOGrupoEsquema>> GetEsquemasAsync()
    {
        // IdxN1 is cast to int and then to int? so that it compares against the nullable AdpIdxN1
        // inside the translated EXISTS subquery.
        return await _context.Idxs
            .Where(i => i.IdxTipo == "FRM" && i.IdxDelLogica != "S" && _context.Adps.Any(a =>
                a.AdpTipo == "E" &&
                a.AdpIdxN1 == (int?)(int)i.IdxN1 &&
                (a.AdpStatus == "A" || a.AdpStatus == null)))
            .OrderBy(i => i.IdxTxt2)
            .Select(i => new DTOGrupoEsquema
            {
                IdxTipo = i.IdxTipo,
                IdxN1 = i.IdxN1,
                IdxN2 = i.IdxN2,
                IdxTxt2 = i.IdxTxt2,
                IdxCod1 = i.IdxCod1,
                IdxCod2 = i.IdxCod2,
                IdxBmp = i.IdxBmp,
                IdxIndPscSeparado = i.IdxIndPscSeparado,
                IdxPscPrtCopias = i.IdxPscPrtCopias,
                IdxDelLogica = i.IdxDelLogica
            })
            .AsNoTracking()
            .ToListAsync();
    }

    public async Task<IEnumerable<Psc>> GetItensSolicitadoAsync(short hspNum, int pacReg)
    {
        // Takes the latest matching PSO row, the one with the highest number. A patient with no PSO
        // row gets an empty list and no further queries run.
        int? solUltAtd = await _context.Psos
            .Where(p => p.PsoHspNum == hspNum && p.PsoPacReg == pacReg)
            .OrderByDescending(p => p.PsoNum)
            .Select(p => (int?)p.PsoNum)
            .FirstOrDefaultAsync();

        if (solUltAtd == null)
            return [];

        // Selects the PSC rows of that PSO number and hospital, with the highest PSC_NUM first;
        // this order is the order the caller receives.
        var sqlInicial = @"SELECT PSC_HSP_NUM, PSC_SOL_NUM, PSC_NUM, PSC_PAC_REG, PSC_PAC_PRONT,
                    PSC_ATD_SEQ, PSC_DT_CPOE, PSC_HR_CPOE,
                    PSC_PED_DT, PSC_PED_HR,
                    PSC_ADP_TIPO, PSC_ADP_COD,
                    PSC_DEL_LOGICA
                FROM PSC_PRESCR_COMPOSICAO
                WHERE PSC_SOL_NUM = :SolUltAtd 
                AND PSC_HSP_NUM = :HspNum
                ORDER BY PSC_NUM DESC";

        // Dapper binds the anonymous object's properties by name, so SolUltAtd and HspNum must
        // match the :SolUltAtd and :HspNum placeholders.
        var itensSplit = await _context.Database
            .GetDbConnection()
            .QueryAsync<Psc>(sqlInicial, new
            {
                SolUltAtd = solUltAtd,
                HspNum = hspNum
            });

        // Keeps only the non-null rows and materialises them into a list, so the loop below can
        // set Composicoes on each one.
        var result = itensSplit
            .Cast<Psc?>()
            .Where(c => c is not null)
            .ToList();

        // Issues one composition query per PSC row, so ten rows cost ten extra round trips.
        foreach (var item in result)
        {
            // Each column is aliased with nameof of the matching Tupla property, so SqlQueryRaw
            // maps PSS_PRD_NUM to Item1, PSS_QUANT to Item2, and so on; renaming a Tupla member
            // changes the alias with it. Because of the left join, a pedido row with no matching
            // view row still returns, with Item3 to Item7 null. The hospital test sits in the join
            // condition, so it limits which view rows match rather than which pedido rows are
            // returned.
            item.Composicoes = await _context.Database.SqlQueryRaw<Tupla<string, decimal, string, string, string, string, string>>(
                $@"
                            Select 
                                PSS_PRD_NUM as ""{nameof(Tupla<string, decimal, string, string, string, string, string>.Item1)}"",
                                PSS_QUANT as ""{nameof(Tupla<string, decimal, string, string, string, string, string>.Item2)}"",
                                PSE_CATEGORIA as ""{nameof(Tupla<string, decimal, string, string, string, string, string>.Item3)}"",
                                PSE_SUBCATEGORIA as ""{nameof(Tupla<string, decimal, string, string, string, string, string>.Item4)}"",
                                PSE_DESCR_PRODUTOS as ""{nameof(Tupla<string, decimal, string, string, string, string, string>.Item5)}"",
                                PSE_CODTIPOCOMPOSICAO as ""{nameof(Tupla<string, decimal, string, string, string, string, string>.Item6)}"",
                                PSE_DESCR_TIPOCOMPOSICAO as ""{nameof(Tupla<string, decimal, string, string, string, string, string>.Item7)}""
                            from PSS_PSC_SOL_PEDIDO pe 
                            left join VW_PSS_PRD vw
                            on pe.PSS_PRD_NUM = vw.PSE_COD_COMPOSICAO
                            and pe.PSS_HSP_NUM = :hspNum
                            where pe.PSS_PSC_NUM = :pscNum
                            and pe.PSS_DEL_LOGICA = 'N'",
                ParametroOracle("hspNum", hspNum),
                ParametroOracle("pscNum", item.PscNum)).ToListAsync();
        }

        // The list holds the same Psc instances as the Dapper result, now with Composicoes filled.
        return result;
    }

    /// <summary>
    /// An Oracle parameter, or SQLite's on the stand-in database; both read the :name placeholders.
    /// </summary>
    private System.Data.Common.DbParameter ParametroOracle(string nome, object? valor) =>
        _context.Database.IsSqlite() ? new SqliteParameter(nome, valor) : new OracleParameter(nome, valor);

    /// <summary>
    /// Returns null without touching the database only when hspNum, adpCod and idxN1 are all null;
    /// dtRet alone does not count. Otherwise FN_SEQ_ADP_HISTORICO is called with type 'E', and any
    /// null argument is sent as DBNull. The date is formatted as day/month/year text and read back
    /// with TO_DATE, so its time of day is dropped.
    /// </summary>
    public async Task<int?> GetAdpNumAsync(short? hspNum, string? adpCod, short? idxN1, DateTime? dtRet)
    {
        if (hspNum == null && adpCod == null && idxN1 == null)
            return null;

        // EF Core maps a scalar SqlQueryRaw result from a column named Value, hence the alias;
        // FirstOrDefaultAsync yields null when the function returns no value.
        return await _context.Database.SqlQueryRaw<int?>(@"                       
            SELECT FN_SEQ_ADP_HISTORICO(
                :cHspNum, 
                :cAdpCod, 
                'E', 
                NULL, 
                TO_DATE(:cDtRet, 'DD/MM/YYYY'),
                NULL,
                :cIdxN1
            ) AS ""Value"" FROM DUAL",
            ParametroOracle("cHspNum", (object?)hspNum ?? DBNull.Value),
            ParametroOracle("cAdpCod", (object?)adpCod ?? DBNull.Value),
            ParametroOracle("cDtRet", (object?)dtRet?.ToString("dd/MM/yyyy") ?? DBNull.Value),
            ParametroOracle("cIdxN1", (object?)idxN1 ?? DBNull.Value))
        .FirstOrDefaultAsync();
    }

    /// <summary>
    /// Builds a history grouped by CPOE number: one header per distinct number, each carrying its
    /// active and cancelled items.
    /// </summary>
    public async Task<List<DTOHistoricoPrescricao>> GetPrescricaoComposicaoHistorico(int pacReg, DateTime? dtIni, DateTime? dtFin)
    {
        // Null bounds fall back on the database side to the last 30 days up to now. A row
        // qualifies when either its CPOE date or its order date lies in the window, and only ADP
        // type 'E' rows count. DISTINCT leaves one header per CPOE number, newest first.
        var sqlCabecalho = @"WITH dt AS
                                (
                                 SELECT nvl(:cDtInicial, sysdate - 30) AS dtInicial,
                                        nvl(:cDtFinal, sysdate) AS dtFinal
                                 FROM DUAL
                                )
                            SELECT DISTINCT PSC.PSC_CPOE_NUM AS PscCpoeNum
                            FROM PSC_PRESCR_COMPOSICAO psc, dt
                            WHERE PSC.PSC_PAC_REG = :cPacReg
                            AND (PSC.PSC_DT_CPOE BETWEEN dt.dtInicial AND dt.dtFinal 
                            OR PSC.PSC_PED_DT BETWEEN dt.dtInicial AND dt.dtFinal)
                            AND PSC.PSC_ADP_TIPO = 'E' 
                            ORDER BY PSC.PSC_CPOE_NUM DESC";

        // The PscCpoeNum alias is what lets Dapper fill DTOHistoricoPrescricao.PscCpoeNum.
        var result = await _context.Database
            .GetDbConnection()
            .QueryAsync<DTOHistoricoPrescricao>(sqlCabecalho, new
            {
                cPacReg = pacReg,
                cDtInicial = dtIni,
                cDtFinal = dtFin
            });

        // Materialised so the loop can assign Itens and ItensCancelados on the same objects that
        // are returned.
        var list = result.ToList();

        // Runs one items query per header, reusing the header's number for both placeholders.
        foreach (var item in list)
        {
            // When the CPOE number is null, rows are matched by their order number instead. The
            // first branch takes the rows with an ADP code and the second those without, so each
            // row appears once. AdpNum is resolved against the day of the CPOE date only.
            var itensSql = @"
            SELECT PSC.PSC_NUM AS PscNum,
                   PSC.PSC_DEL_LOGICA AS PscDelLogica,
                   PSC.PSC_CPOE_NUM AS CpoeNum,
                   PSC.PSC_DIETA_NUM AS DietaNum,
                   psc.PSC_ADP_PRESCR AS AdpPrescr,
                   PSC.PSC_PPR_COMP_NUM AS PPRCompNum,
                   PSC.PSC_ADP_COD AS AdpCod,
                   trunc(PSC.PSC_DT_CPOE) AS ""FunDtCpoe"",
                   PSC.PSC_HR_CPOE AS HrCpoe,
                   PSC.PSC_IDX_NUM AS IdxNum,
                   IDX.IDX_TXT AS IdxTxt,
            
                   /* SRV */
                   SRV.SRV_EQUIPAMENTO AS SrvEquipamento,
                   SRV.SRV_DESCR AS SrvDescr,

                   /* PED/RET */
                   PSC.PSC_PED_DT AS PedDt,
                   PSC.PSC_PED_HR AS PedHr,
            
                   CASE
                       WHEN PSC.PSC_PRD_NUM IS NOT NULL THEN 'C'
                       WHEN PSC.PSC_REF_GRID_NUM IS NOT NULL THEN 'I'
                   END AS TipoComposicao,
            
                   /* ===== BIND: pacReg ===== */
                   FN_SEQ_ADP_HISTORICO(NULL, PSC.PSC_ADP_COD, 'E', NULL, trunc(PSC.PSC_DT_CPOE), PSC.PSC_ORIGEM, PSC.PSC_IDX_NUM) AS AdpNum

            FROM PSC_PRESCR_COMPOSICAO PSC
            JOIN SRV_SERVICO SRV 
              ON PSC.PSC_SRV = SRV.SRV_MNEMONICO
            JOIN IDX_INDICE IDX 
              ON PSC.PSC_IDX_NUM = IDX.IDX_N1
            WHERE ((PSC.PSC_CPOE_NUM = :cCpoeNum) OR (PSC.PSC_CPOE_NUM IS NULL AND PSC.PSC_PED_NUM = :cCpoeNum))
              AND psc.PSC_ADP_TIPO = 'E'
              AND PSC.PSC_ADP_COD IS NOT NULL
            
            UNION ALL
            
            SELECT PSC.PSC_NUM AS PscNum,
                   PSC.PSC_DEL_LOGICA AS PscDelLogica,
                   PSC.PSC_CPOE_NUM AS CpoeNum,
                   PSC.PSC_DIETA_NUM AS DietaNum,
                   psc.PSC_ADP_PRESCR AS AdpPrescr,
                   PSC.PSC_PPR_COMP_NUM AS PPRCompNum,
                   PSC.PSC_ADP_COD AS AdpCod,
                   trunc(PSC.PSC_DT_CPOE) AS ""FunDtCpoe"",
                   PSC.PSC_HR_CPOE AS HrCpoe,
                   PSC.PSC_IDX_NUM AS IdxNum,
                   IDX.IDX_TXT AS IdxTxt,
            
                   /* SRV */
                   SRV.SRV_EQUIPAMENTO AS SrvEquipamento,
                   SRV.SRV_DESCR AS SrvDescr,
            
                   /* PED/RET */
                   PSC.PSC_PED_DT AS PedDt,
                   PSC.PSC_PED_HR AS PedHr,
            
                   CASE
                       WHEN PSC.PSC_PRD_NUM IS NOT NULL THEN 'C'
                       WHEN PSC.PSC_REF_GRID_NUM IS NOT NULL THEN 'I'
                   END AS TipoComposicao,
            
                   /* ===== BIND: pacReg ===== */
                   FN_SEQ_ADP_HISTORICO(NULL, PSC.PSC_ADP_COD, 'E', NULL, trunc(PSC.PSC_DT_CPOE), PSC.PSC_ORIGEM, PSC.PSC_IDX_NUM) AS AdpNum

            FROM PSC_PRESCR_COMPOSICAO PSC
            JOIN SRV_SERVICO SRV 
              ON PSC.PSC_SRV = SRV.SRV_MNEMONICO
            JOIN IDX_INDICE IDX 
              ON PSC.PSC_IDX_NUM = IDX.IDX_N1
            WHERE ((PSC.PSC_CPOE_NUM = :cCpoeNum) OR (PSC.PSC_CPOE_NUM IS NULL AND PSC.PSC_PED_NUM = :cCpoeNum))
              AND PSC.PSC_ADP_TIPO = 'E'
              AND PSC.PSC_ADP_COD IS NULL";

            // Both union branches share the single cCpoeNum binding, and the inner joins to
            // SRV_SERVICO and IDX_INDICE drop any row lacking a service or index match.
            var pscs = await _context.Database.GetDbConnection()
                .QueryAsync<Psc>(itensSql, new
                {
                    cCpoeNum = item.PscCpoeNum
                });

            var pscList = pscs.ToList();

            // Rows whose PscDelLogica is neither 'N' nor 'S', including null, land in neither
            // list.
            item.Itens = pscList.Where(p => p.PscDelLogica == "N").ToList();
            item.ItensCancelados = pscList.Where(p => p.PscDelLogica == "S").ToList();
        }

        return list;
    }
}
