/*
 * Reads exam orders, their exam items and related rows through EF Core: the exam catalog, service
 * orders, admissions, providers, patients, billing items, clinical records and the users who
 * receive automatic messages. Most methods compose a LINQ query on the one SmartDbContext passed
 * to the constructor and run it asynchronously. Three methods run parameterized SQL through
 * Database.SqlQuery or SqlQueryRaw instead. BuscarExamesFiltradoAsync and
 * BuscarExamesMarcacaoAsync both finish in one private helper, which materializes the exams,
 * removes duplicate codes and stamps an agreement code on each DTO. Queries without AsNoTracking
 * return tracked entities, so changes made to them can be saved through the same context.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.PedidoExame;
using Smart.Application.DTO.RCL;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.Mapper.PedidoExame;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories;

public partial class PedidoExameRepository : IPedidoExameRepository
{
    /// <summary>
    /// Every method queries through this context, and the repository never disposes it. An EF Core
    /// context does not allow overlapping operations, so calls on one instance must be awaited one
    /// after another.
    /// </summary>
    private readonly SmartDbContext _context;

    public PedidoExameRepository(SmartDbContext context)
    {
        _context = context;
    }

    /// <summary>
    /// Returns one patient's orders, newest first, each paired with fields of the provider whose
    /// code matches PexMed. Both date bounds compare calendar days only, so they are inclusive. An
    /// order timed late on the dthrFim day is still returned. Passing null for a bound leaves that
    /// side open.
    /// </summary>
    public async Task<List<(Pex Pex, int PsvCod, string? PsvCodCpe, string? PsvTitulacao, string? PsvNome)>>
        BuscarPexsComPsvAsync(int pacReg, DateTime? dthrInicio, DateTime? dthrFim)
    {
        // The patient and provider joins are left joins. An order with no matching provider is
        // still returned, and its provider fields come back null.
        var query =
            from p in _context.Pexs.AsNoTracking()
            join pa in _context.Pacs.AsNoTracking() on p.PexPac equals pa.PacReg into pac
            from pac2 in pac.DefaultIfEmpty()
            join s in _context.Psvs.AsNoTracking() on p.PexMed equals s.PsvCod into psv
            from psv2 in psv.DefaultIfEmpty()
            where p.PexPac == pacReg
                  && (dthrInicio == null || p.PexDthr.Date >= dthrInicio.Value.Date)
                  && (dthrFim == null || p.PexDthr.Date <= dthrFim.Value.Date)
            orderby p.PexDthr descending
            select new
            {
                Pex = p,
                pacNome = pac2.PacNome,
                psvNome = psv2.PsvNome,
                psvCod = (int?)psv2.PsvCod,
                psvCodCpe = psv2.PsvEspCod,
                psvTitulacao = psv2.PsvTrat,
                totalExames = _context.Exss
                    .Count(e => e.ExsPexPac == p.PexPac && e.ExsPexDthr == p.PexDthr),
                primeiroExame =
                    _context.Exss
                        .Where(e => e.ExsPexPac == p.PexPac && e.ExsPexDthr == p.PexDthr)
                        .Join(_context.Exms,
                            e => e.ExsExmCod,
                            em => em.ExmCod,
                            (e, em) => new { e.ExsItemId, em.ExmNome })
                        .OrderBy(e => e.ExsItemId)
                        .Select(e => e.ExmNome)
                        .FirstOrDefault()
            };

        // Filtering, the joins and the descending sort all run in the database as one query.
        var results = await query.ToListAsync();

        // The anonymous projection is reshaped into the named tuple the interface expects.
        return results
            .Select(x => (
                Pex: x.Pex,
                PsvCod: x.psvCod ?? 0,
                PsvCodCpe: x.psvCodCpe,
                PsvTitulacao: x.psvTitulacao,
                PsvNome: x.psvNome
            ))
            .ToList();
    }

    /// <summary>
    /// Builds one page of a patient's order history with one entry per order. page is 1-based: page
    /// 1 with pageSize 20 skips 0 rows and page 3 skips 40. The result also reports the total count
    /// so callers can page through it.
    /// </summary>
    public async Task<DTOHistoricoPedidoExamePaginado> ObterHistoricoPacientePaginadoAsync(int pacReg, int page,
        int pageSize, DateTime? dtIni, DateTime? dtFin)
    {
        // Orders left-join their items on the composite key (patient, order datetime), and items
        // left-join the exam catalog. An order with no items still yields one row, with null exam
        // name and code.
        var qryBase =
            from pex in _context.Pexs
            join exs in _context.Exss
                on new
                {
                    Pac = pex.PexPac,
                    Dthr = pex.PexDthr
                }
                    equals new
                    {
                        Pac = exs.ExsPexPac,
                        Dthr = exs.ExsPexDthr
                    }
                into joinExs
            from j in joinExs.DefaultIfEmpty()
            join exm in _context.Exms on j.ExsExmCod equals exm.ExmCod into joinExm
            from exm in joinExm.DefaultIfEmpty()
            where pex.PexPac == pacReg
            select new
            {
                pex.PexPac,
                pex.PexDthr,
                pex.PexSolic,
                exm.ExmNome,
                exm.ExmCod
            };

        // Aplicar filtros de data
        if (dtIni.HasValue)
            qryBase = qryBase.Where(x => x.PexDthr >= dtIni.Value.Date);

        // The start bound is midnight of dtIni, so orders at any time on the start day qualify.
        // The end bound is strictly before midnight after dtFin, which keeps the whole end day.
        // For example, dtFin at 14:00 still includes an order timed 23:30 that day.
        if (dtFin.HasValue)
            qryBase = qryBase.Where(x => x.PexDthr < dtFin.Value.Date.AddDays(1));

        // Agrupar registros
        var grouped =
            from x in qryBase
            group x by new
            {
                // Each group is one order. The requester is in the key so it can be read from
                // g.Key in the projection.
                x.PexPac,
                x.PexDthr,
                x.PexSolic
            }
            into g
            orderby g.Key.PexDthr descending
            select g;

        // The count runs as its own query over the grouped rows, before paging. It therefore
        // counts orders, not exam rows.
        var totalCount = await grouped.CountAsync();
        // Primeiro_Exame is the alphabetically smallest exam name in the order, not the first item
        // entered. Qtd_Exames counts distinct exam codes, so one exam entered twice counts once.
        var items = await grouped
            .Skip((page - 1) * pageSize)
            .Take(pageSize)
            .Select(g => new DTOHistoricoPedidoExame
            {
                Pac_Cod = g.Key.PexPac,
                Pac_Dthr = g.Key.PexDthr,
                Pac_Usr = g.Key.PexSolic,
                Primeiro_Exame = g.Min(x => x.ExmNome),
                Qtd_Exames = g.Select(x => x.ExmCod).Distinct().Count(),
                Qtd_Resultados = 0,
                Total_Itens = totalCount
            })
            .ToListAsync();

        // totalCount goes into the envelope and is also copied into every item as Total_Itens.
        return new DTOHistoricoPedidoExamePaginado
        {
            Itens = items,
            TotalItens = totalCount,
            Pagina = page,
            TamanhoPagina = pageSize
        };
    }

    /// <summary>
    /// Looks up by the order's key: patient plus the exact order datetime, time part included. The
    /// entity is tracked, so edits to it can be saved through the same context.
    /// </summary>
    public async Task<Pex?> BuscarPexPorChaveAsync(int pexPac, DateTime pexDthr)
    {
        return await _context.Pexs
            .FirstOrDefaultAsync(p => p.PexPac == pexPac && p.PexDthr == pexDthr);
    }

    public async Task<List<Pex>> BuscarPexFiltradoAsync(DTOPedidoExame filtro)
    {
        // Each filter is applied only when its value is present. Empty strings, 0 and
        // DateTime.MinValue are treated as absent.
        var query = _context.Pexs.AsNoTracking().AsQueryable();
        // This check uses != 0 while the PexMed check below uses > 0. A negative patient number
        // therefore still filters, but a negative provider code is ignored.
        if (filtro.PexPac != 0)
        {
            query = query.Where(p => p.PexPac == filtro.PexPac);
        }

        if (filtro.PexDthr != default)
        {
            query = query.Where(p => p.PexDthr == filtro.PexDthr);
        }

        if (!string.IsNullOrEmpty(filtro.PexSolic))
        {
            query = query.Where(p => p.PexSolic == filtro.PexSolic);
        }

        if (!string.IsNullOrEmpty(filtro.PexTpatd))
        {
            query = query.Where(p => p.PexTpatd == filtro.PexTpatd);
        }

        if (filtro.PexMed > 0)
        {
            query = query.Where(p => p.PexMed == filtro.PexMed);
        }

        // These two bounds compare full date and time. An end value at midnight therefore excludes
        // the rest of that day, unlike the day-based bounds in the history methods.
        if (filtro.datainicio > DateTime.MinValue)
        {
            query = query.Where(p => p.PexDthr >= filtro.datainicio);
        }

        if (filtro.datafim > DateTime.MinValue)
        {
            query = query.Where(p => p.PexDthr <= filtro.datafim);
        }

        if (!string.IsNullOrEmpty(filtro.PexPedMarc))
        {
            query = query.Where(p => p.PexPedMarc == filtro.PexPedMarc);
        }

        if (!string.IsNullOrEmpty(filtro.PexPrior))
        {
            query = query.Where(p => p.PexPrior == filtro.PexPrior);
        }

        if (!string.IsNullOrEmpty(filtro.PexLocInternacao))
        {
            query = query.Where(p => p.PexLocInternacao == filtro.PexLocInternacao);
        }

        // This filter is nullable, so any value it holds, 0 included, restricts the results.
        if (filtro.PexSetorSol.HasValue)
        {
            query = query.Where(p => p.PexSetorSol == filtro.PexSetorSol.Value);
        }

        return await query.ToListAsync();
    }

    /// <summary>
    /// Returns every item of one order, tracked, in no particular order.
    /// </summary>
    public async Task<List<Exs>> BuscarExsPorPexAsync(int pexPac, DateTime pexDthr)
    {
        return await _context.Exss
            .Where(x => x.ExsPexPac == pexPac && x.ExsPexDthr == pexDthr)
            .ToListAsync();
    }

    /// <summary>
    /// The cast to int? makes MaxAsync return null for an order with no items instead of throwing.
    /// The method then returns 0.
    /// </summary>
    public async Task<int> BuscarMaxExsItemIdAsync(int pexPac, DateTime pexDthr)
    {
        var maxValue = await _context.Exss
            .Where(x => x.ExsPexPac == pexPac && x.ExsPexDthr == pexDthr)
            .MaxAsync(x => (int?)x.ExsItemId);

        return maxValue ?? 0;
    }

    /// <summary>
    /// Matches by order and exam code only. If the same exam appears in several items, the query
    /// has no ordering, so which row comes back is not specified.
    /// </summary>
    public async Task<Exs?> BuscarExsPorChaveAsync(int pexPac, DateTime pexDthr, decimal exmCod)
    {
        return await _context.Exss
            .FirstOrDefaultAsync(x =>
                x.ExsPexPac == pexPac &&
                x.ExsPexDthr == pexDthr &&
                x.ExsExmCod == exmCod);
    }

    /// <summary>
    /// Adds the item id to the match, so this picks one specific item. The entity is returned
    /// tracked.
    /// </summary>
    public async Task<Exs?> BuscarExsPorItemIdAsync(int pexPac, DateTime pexDthr, decimal exmCod, int itemId)
    {
        return await _context.Exss
            .FirstOrDefaultAsync(x =>
                x.ExsPexPac == pexPac &&
                x.ExsPexDthr == pexDthr &&
                x.ExsExmCod == exmCod &&
                x.ExsItemId == itemId);
    }

    /// <summary>
    /// Returns every untracked item of the order that has this item id, whatever its exam code.
    /// </summary>
    public async Task<List<Exs>> BuscarExsPorPexItemIdAsync(int pexPac, DateTime pexDthr, int itemId)
    {
        return await _context.Exss
            .AsNoTracking()
            .Where(x =>
                x.ExsPexPac == pexPac &&
                x.ExsPexDthr == pexDthr &&
                x.ExsItemId == itemId)
            .ToListAsync();
    }

    /// <summary>
    /// Nome carries the exam name, SmkRot the exam group's name and SmkCod the item status name.
    /// Items whose exam code has no catalog row are dropped by the inner join. A missing group or
    /// status only leaves that field null.
    /// </summary>
    public async Task<List<(Exs Exs, string? Nome, string? SmkRot, string? SmkCod)>> BuscarExsComExmPorPexAsync(
        int pexPac, DateTime pexDthr)
    {
        var query =
            from exs in _context.Exss.AsNoTracking()
            where exs.ExsPexPac == pexPac && exs.ExsPexDthr == pexDthr
            join exm in _context.Exms.AsNoTracking() on exs.ExsExmCod equals exm.ExmCod
            orderby exm.ExmCnvCod
            join grm in _context.Exgrms.AsNoTracking() on exm.ExmCnvCod equals grm.ExgrmCod into grmJoin
            from grm in grmJoin.DefaultIfEmpty()
            join st in _context.Exstts.AsNoTracking() on exs.ExsStt equals st.ExsttCod into sttJoin
            from st in sttJoin.DefaultIfEmpty()
            select new { exs, exmNome = exm.ExmNome, grmExmNome = grm.ExgrmNome, sttExm = st.ExsttNome };

        // Rows are sorted by the exam's group code, and the order of rows within one group code is
        // not specified.
        var results = await query.ToListAsync();

        return results
            .Select(x => (x.exs, x.exmNome, x.grmExmNome, x.sttExm))
            .ToList();
    }

    // EXM
    public async Task<Exm?> BuscarExmPorCodAsync(decimal exmCod)
    {
        return await _context.Exms
            .FirstOrDefaultAsync(x => x.ExmCod == exmCod);
    }

    /// <summary>
    /// Returns true when strSolic equals the sector of the exam, the sector of its grouping, or the
    /// sector of that grouping's group. Missing groupings or groups come from left joins and simply
    /// fail their branch. Null sectors never match because of the non-null checks.
    /// </summary>
    public async Task<bool> VerificarExmStrBloqueiaOsAsync(decimal exmCod, string strSolic)
    {
        return await (
            from exm in _context.Exms
            join ag in _context.Exags on exm.ExmAgrupCod equals ag.ExagCod into agJ
            from ag in agJ.DefaultIfEmpty()
            join gtm in _context.Exgrms on ag.ExagGrupCod equals gtm.ExgrmCod into gtmJ
            from gtm in gtmJ.DefaultIfEmpty()
            where exm.ExmCod == exmCod
                  && (
                      (exm.ExmStr != null && exm.ExmStr == strSolic) ||
                      (ag.ExagStr != null && ag.ExagStr == strSolic) ||
                      (gtm.ExgrmStr != null && gtm.ExgrmStr == strSolic)
                  )
            select exm
        ).AnyAsync();
    }

    /// <summary>
    /// Starts from active exams and adds each filter only when it has a value. Blank or whitespace
    /// strings and codes of 0 or less are ignored.
    /// </summary>
    public async Task<List<DTOExames>> BuscarExamesFiltradoAsync(DTOExames filtro)
    {
        var query = ExamesAtivos();

        if (filtro.ExmCod > 0)
            query = query.Where(e => e.ExmCod == filtro.ExmCod);

        // Contains becomes a substring LIKE in SQL. Whether the match ignores case depends on the
        // database collation.
        if (!string.IsNullOrWhiteSpace(filtro.ExmNome))
            query = query.Where(e => e.ExmNome!.Contains(filtro.ExmNome));

        if (!string.IsNullOrWhiteSpace(filtro.ExmNumAtd))
            query = query.Where(e => e.ExmNumAtd == filtro.ExmNumAtd);

        if (!string.IsNullOrWhiteSpace(filtro.ExmSitEspCond))
            query = query.Where(e => e.ExmSitEspCond == filtro.ExmSitEspCond);

        if (!string.IsNullOrWhiteSpace(filtro.ExmSitEspAmb))
            query = query.Where(e => e.ExmSitEspAmb == filtro.ExmSitEspAmb);

        if (!string.IsNullOrWhiteSpace(filtro.ExmSitEspUti))
            query = query.Where(e => e.ExmSitEspUti == filtro.ExmSitEspUti);

        if (!string.IsNullOrWhiteSpace(filtro.ExmSitEspInt))
            query = query.Where(e => e.ExmSitEspInt == filtro.ExmSitEspInt);

        if (!string.IsNullOrWhiteSpace(filtro.ExmSitEspDoa))
            query = query.Where(e => e.ExmSitEspDoa == filtro.ExmSitEspDoa);

        // The inner join keeps only exams linked to the given form. An exam linked more than once
        // comes back once per link until the helper removes the duplicates.
        if (filtro.FdlId > 0)
            query = query
                .Join(_context.FdiExms, exm => exm.ExmCod, fdiExm => fdiExm.FdiExmCod, (exm, fdiExm) => new { exm, fdiExm })
                .Where(x => x.fdiExm.FdiFdlId == filtro.FdlId)
                .Select(x => x.exm);

        if (!string.IsNullOrWhiteSpace(filtro.ExmTipo))
        {
            // ExmTipo holds several types separated by '|'. For example, "X|Y" keeps exams whose
            // type is exactly X or exactly Y.
            var lista = filtro.ExmTipo.Split('|');
            query = query.Where(e => lista.Contains(e.ExmTipo));
        }

        // When the filter carries no agreement code, "G_REF" is stamped on every result.
        return await ExecutarBuscaPorCodigoAsync(query, filtro.ExmCodConv ?? "G_REF");
    }

    /// <summary>
    /// Searches the exam catalog for one agreement code, agreement table and base. The interpolated
    /// values reach the database as parameters because FormattableString is passed to SqlQuery. The
    /// selected column names must match DTOExames properties for the rows to map.
    /// </summary>
    public async Task<List<DTOExames>> BuscarExamesPorCodigoConvenioAsync(string codConv, string cnvTab,
        string cnvBase)
    {
        FormattableString sql = $"""
                   SELECT exg_nome, exm_cod, exg_cod, exm_item, exm_mdt, exm_nome 
                   ,exm_impr, exm_descr, exm_cvime, exm_cnvcod, exm_setor, exm_set_lib, exm_uni, exm_uni_lib 
                   ,exm_refmin, exm_refmax, exm_prazo, exm_acesso, exm_mat, exm_msg, exm_status, exm_resp 
                   ,exm_sit, exm_uni_dgc, exm_area, exm_str, exm_strc, exm_rot_res, exm_tipo, exm_tabela, exm_frac 
                   ,exm_sex, exm_ord, exm_pad, exm_pad_id, exm_cronologico_rot, exm_cronologico_lab, exm_chave 
                   ,exm_cod_sd3, exm_item_sd3, exm_var_fra, exm_cod_sctm, exm_item_sctm, exm_convenio, exm_pkg 
                   ,exm_norma, exm_metodo, exm_exgl_cod, exm_sigla_conv, exm_cv, exm_tip_atd, exm_num_atd 
                   ,exm_msgrem, exm_critico, exm_gar_fat, exm_app_final, exm_linha_assist, exm_equip, exm_urg 
                   ,exm_printbiox, exm_perf, exm_lote, exm_tempo_coagulacao, exm_tempo_coleta, exm_tempo_total 
                   ,exm_material, exm_ok_obrigatorio, exm_qtd_item, exm_formulario, exm_ajuste 
                   ,exm_envelhecimento, exm_indisponibilidade, exm_horario, exm_toleranciamin, exm_toleranciamax 
                   ,exm_toleranciaidmin, exm_toleranciaidmax, exm_toleranciaum, exm_cota, exm_obrigaedmedico 
                   ,exm_editavel, exm_tipo_agenda, exm_escopo, exm_evento, exm_hora_lib_resultado, exm_prazocv 
                   ,exm_incide_inliner, exm_fuuid, exm_patologia, exm_tipo_contraste, exm_utiliza_pkgx, exm_sitespec 
                   ,exm_consolida, exm_numero_amostra, exm_tipo_resultado, exm_etqobrigmat, exm_cnv_campos_apuracao 
                   ,exm_nrdias_resultado, exm_grupo_bioquimico, exm_sigla_exame 
                   FROM exm
                   LEFT JOIN exgl ON (exgl_base = coalesce(exglbase, {cnvBase}) AND exgl_tab = coalesce(exgltab, {cnvTab}) 
                   AND exgl_itcod = exmglitcod) INNER JOIN exg ON exg_cod = exg_item INNER JOIN exgrm ON exm_cnvcod = exgrm_cod 
                   LEFT JOIN exgrm_conv v ON (v.exgrm_conv_grptab = 'EXGRM' 
                   AND v.exgrm_conv_grpcod = exm.exm_cnvcod) 
                   WHERE (exm_escopo = 'A' OR exm_escopo IS NULL) AND (exm_status = 'A' OR exm_status IS NULL) 
                   AND ((exgtab_nome = {cnvTab} AND exg_base = {cnvBase} AND exgl_cod = {codConv}) OR exgm_cod = {codConv}
                   AND ((exgrm_conv_cod IS NULL AND exgrm_conv_grptab IS NULL) OR v.exgrm_conv_cod = {codConv} 
                   AND v.exgrm_conv_grptab = {cnvTab}) 
                   AND exm_sigla_conv = {codConv}) 
                   ORDER BY exm.exm_codundorig, exm.exm_item
                   """;

        // No deduplication is applied here, unlike the LINQ exam searches.
        return await _context.Database.SqlQuery<DTOExames>(sql).ToListAsync();
    }

    /// <summary>
    /// Active means the scope is "A" or null, the status is "A" or null, and the type is not "INA".
    /// The result stays an IQueryable, so callers can add filters that run in the same SQL.
    /// </summary>
    private IQueryable<Exm> ExamesAtivos()
    {
        return _context.Exms
            .Where(e =>
                (e.ExmEscopo == "A" || e.ExmEscopo == null) &&
                e.ExmTipo != "INA" &&
                (e.ExmStatus == "A" || e.ExmStatus == null));
    }

    /// <summary>
    /// Materializes the query, then groups in memory by ExmCod and keeps the first row of each
    /// code. Groups keep the order in which each code first appears. Each mapped DTO then receives
    /// codConv.
    /// </summary>
    private static async Task<List<DTOExames>> ExecutarBuscaPorCodigoAsync(IQueryable<Exm> query, string codConv)
    {
        var lista = ExmDTOExames.ToDtoList(
            (await query.AsNoTracking().ToListAsync())
            .GroupBy(e => e.ExmCod)
            .Select(g => g.First())
            .ToList());

        foreach (var m in lista)
        {
            m.ExmCodConv = codConv;
        }

        return lista;
    }

    /// <summary>
    /// The join with Exgm returns the exam whose code equals filtro.ExmCod, and only if Exgm has a
    /// matching entry. Extra matches collapse in the helper. The agreement code is passed through
    /// unchanged, with no default substituted.
    /// </summary>
    public async Task<List<DTOExames>> BuscarExamesMarcacaoAsync(DTOExames filtro)
    {
        var query =
            from e in _context.Exms.AsNoTracking()
            join gm in _context.Exgm.AsNoTracking()
                on e.ExmCod equals gm.ExgmCod
            where gm.ExgmCod == filtro.ExmCod
            select e;

        return await ExecutarBuscaPorCodigoAsync(query, filtro.ExmCodConv!);
    }

    /// <summary>
    /// Takes the first item of type 2 that the database returns. The query has no ordering.
    /// </summary>
    public async Task<int?> BuscarExameAvulsoAsync()
    {
        return await _context.Exrs
            .Where(r => r.ExrsItemTip == 2)
            .Select(r => r.ExrsItem)
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// There is no nullable cast here, unlike the item and billing maximum lookups. An empty exam
    /// table therefore makes MaxAsync throw instead of returning 0.
    /// </summary>
    public async Task<decimal> BuscarMaxExmCodAsync()
    {
        return await _context.Exms
            .AsNoTracking()
            .MaxAsync(e => e.ExmCod);
    }

    // Busca de OSM
    public async Task<Osm?> BuscarOsmPorPacHspAsync(int pacReg, short hspNum)
    {
        // A null admission number is treated as 0, so hspNum 0 matches service orders with no
        // admission as well as those with admission 0.
        return await _context.Osms
            .AsNoTracking()
            .Where(x => x.OsmPac == pacReg && (x.OsmHspNum ?? 0) == hspNum)
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// Returned tracked, so edits to the service order can be saved through the same context.
    /// </summary>
    public async Task<Osm?> BuscarOsmPorSerieNumAsync(short osmSerie, int osmNum)
    {
        return await _context.Osms
            .Where(x => x.OsmSerie == osmSerie && x.OsmNum == osmNum)
            .FirstOrDefaultAsync();
    }

    // Busca de HSP
    public async Task<string?> BuscarHspTratIntAsync(int pacReg, short hspNum)
    {
        // Only an admission with status "A" matches. A closed admission gives null, just as a
        // missing one does.
        return await _context.Hsps
            .Where(h => h.HspPac == pacReg && h.HspNum == hspNum && h.HspStat == "A")
            .Select(h => h.HspTratInt)
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// Takes any active admission of the patient. If several are active, which one is returned is
    /// not specified.
    /// </summary>
    public async Task<string?> BuscarHspTratIntAtivaAsync(int pacReg)
    {
        return await _context.Hsps
            .Where(h => h.HspPac == pacReg && h.HspStat == "A")
            .Select(h => h.HspTratInt)
            .FirstOrDefaultAsync();
    }

    // Busca de CFG
    public async Task<string?> BuscarCfgCnvPrtAsync()
    {
        // Reads the value from whichever configuration row the database returns first.
        return await _context.Cfgs
            .Select(c => c.CfgCnvPrt)
            .FirstOrDefaultAsync();
    }

    // Busca de PSV
    public async Task<Psv?> BuscarPsvPorUsrLoginAsync(string usrLogin)
    {
        // Matches the provider whose user login equals usrLogin, and returns it tracked.
        return await _context.Psvs
            .Where(p => p.PsvUsr == usrLogin)
            .FirstOrDefaultAsync();
    }

    public async Task<string?> BuscarPsvNomeAsync(int psvCod)
    {
        return await _context.Psvs
            .AsNoTracking()
            .Where(p => p.PsvCod == psvCod)
            .Select(p => p.PsvNome)
            .FirstOrDefaultAsync();
    }

    public async Task<Psv?> BuscarPsvPorCodAsync(int psvCod)
    {
        return await _context.Psvs
            .AsNoTracking()
            .Where(x => x.PsvCod == psvCod)
            .FirstOrDefaultAsync();
    }

    // Busca de PAC
    public async Task<Pac?> BuscarPacPorRegAsync(int pacReg)
    {
        return await _context.Pacs
            .AsNoTracking()
            .Where(x => x.PacReg == pacReg)
            .FirstOrDefaultAsync();
    }

    // Busca de SMM
    public async Task<int> BuscarMaxSmmNumAsync(short osmSerie, int osmNum)
    {
        // Same pattern as the item maximum: the nullable cast turns a service order with no
        // billing items into 0 instead of an exception.
        var max = await _context.Smms
            .AsNoTracking()
            .Where(x => x.SmmOsmSerie == osmSerie && x.SmmOsm == osmNum)
            .MaxAsync(x => (int?)x.SmmNum);
        return max ?? 0;
    }

    /// <summary>
    /// Selects only billing items of type "S" or "M" whose billing status and execution status are
    /// both "A" or "P". Rows in any other state are left out.
    /// </summary>
    public async Task<List<Smm>> BuscarSmmParaCancelamentoAsync(short osmSerie, int osmNum)
    {
        return await _context.Smms
            .Where(x => x.SmmOsmSerie == osmSerie && x.SmmOsm == osmNum
                                                  && (x.SmmTpcod == "S" || x.SmmTpcod == "M")
                                                  && (x.SmmSfat == "A" || x.SmmSfat == "P")
                                                  && (x.SmmExec == "A" || x.SmmExec == "P"))
            .ToListAsync();
    }

    public async Task<List<Smm>> BuscarSmmPorOsAsync(short osmSerie, int osmNum)
    {
        return await _context.Smms
            .Where(x => x.SmmOsmSerie == osmSerie && x.SmmOsm == osmNum)
            .ToListAsync();
    }

    // Busca de RCL
    public async Task<List<Rcl>> BuscarRclPorOsmAsync(short osmSerie, int osmNum)
    {
        return await _context.Rcls
            .Where(x => x.RclOsmSerie == osmSerie && x.RclOsm == osmNum
                                                  && (x.RclStat == "A" || x.RclStat == "P"))
            .ToListAsync();
    }

    /// <summary>
    /// Fetches the clinical record fields for one item of a service order through parameterized
    /// SQL. The inner join on osm drops orders with no matching service order.
    /// </summary>
    public async Task<DTORegistroClinico> BuscarRclPexAsync(DTOItemExame itemPedido)
    {
        FormattableString sql = $"""
                           SELECT osm_serie,
                           osm_num,
                           pex_inc,
                           pex_pcc,
                           pex_presc,
                           exp_opc,
                           exp_susp,
                           exp_ind,
                           exp_obs,
                           exp_risco,
                           exp_cusum,
                           pex_grp,
                           pex_tip,
                           rcl_exp_est,
                           rcl_idoso,
                           rcl_com,
                           rcl_med,
                           rcl_before,
                           rcl_diag,
                           rcl_after,
                           rcl_after_vtgd,
                           rcl_risco_imin,
                           rcl_risco_imax,
                           rcl_fator_risco,
                           rcl_protocolo,
                           rcl_mot_pend,
                           exp_col_texto,
                           exp_col_origem,
                           exp_col_psv,
                           exp_col_dthr,
                           rcl_msg_lib,
                           exp_col_prev,
                           exp_col_intercorr,
                           exp_col_obs,
                           exp_lib_resultado,
                           exs_id
                           FROM pex 
                           LEFT JOIN pex_rcl ON pex_pac = pex_rcl_pex_pac AND pex_dthr = pex_rcl_pex_dthr 
                           LEFT JOIN rcl ON rcl_osm_serie = exp_osm_serie AND rcl_osm = exp_osm AND rcl_reg = exp_rcl_reg 
                           INNER JOIN osm ON osm_pac = pex_pac AND osm_pac_dthr = pex_rcl_osm_dthr 
                           WHERE exp_osm_serie = {itemPedido.OsmSerie} AND exp_osm = {itemPedido.OsmNum} 
                           AND pex_rcl.exs_id = {itemPedido.Item}
                       """;
        var listResult = await _context.Database.SqlQuery<DTORegistroClinico>(sql).ToListAsync();

        // When no row matches, an empty DTO comes back instead of null. Callers cannot tell a
        // missing record from one with blank fields.
        return listResult.FirstOrDefault() ?? new DTORegistroClinico();
    }

    /// <summary>
    /// Matches the order key plus the item id and returns the link row untracked.
    /// </summary>
    public async Task<PexRcl?> BuscarPexRclAsync(int pexPac, DateTime pexDthr, int itemId)
    {
        return await _context.PexRcls
            .AsNoTracking()
            .Where(x => x.PexRclPexDthr == pexDthr && x.PexRclPexPac == pexPac && x.PexExsItemId == itemId)
            .FirstOrDefaultAsync();
    }

    // Métodos para Mensageria Automática
    public async Task<List<Gih>> BuscarGihParaRemoverAsync(short osmSerie, int osmNum)
    {
        return await _context.Gihs
            .Where(g => g.GihOsmSerie == osmSerie && g.GihOsmNum == osmNum)
            .ToListAsync();
    }

    /// <summary>
    /// Lists the names of active users linked to items of sector group strCod, either as collector
    /// or as responsible. UNION merges the two lists and drops duplicate names. grpDestino
    /// optionally excludes users of the listed groups.
    /// </summary>
    public async Task<List<string>> BuscarUsrsParaMsgAutoAsync(string strCod, string? grpDestino = null)
    {
        // strCod fills placeholder {0}, which both UNION branches reuse.
        var parametros = new List<object> { strCod };

        var sql = """
                   SELECT usr_nome as Nome 
                   FROM pex 
                   INNER JOIN exs ON (pex_pac = exs_pex_pac 
                   AND pex_dthr = exs_pex_dthr)  
                   INNER JOIN usrm ON (exs_coleta_usrm = usrm_cod AND usrm_stat = 'A') 
                   INNER JOIN  str ON (exs_str_grp = str_cod) 
                   INNER JOIN usr ON usrm_cod = usr_cod  
                   WHERE exs_str_grp = {0} 
                   UNION 
                   SELECT usr_nome as Nome 
                   FROM pex 
                   INNER JOIN exs ON (pex_pac = exs_pex_pac 
                   AND pex_dthr = exs_pex_dthr)  
                   INNER JOIN usrm ON (exs_usr_resp = usrm_cod AND usrm_stat = 'A') 
                   INNER JOIN  str ON (exs_str_grp = str_cod) 
                   INNER JOIN usr ON usrm_cod = usr_cod  
                   WHERE exs_str_grp = {0}
                   """;

        if (!string.IsNullOrEmpty(grpDestino))
        {
            // Splits on commas, drops empty entries, trims whitespace and then strips surrounding
            // single quotes. A quoted list and a bare list therefore give the same groups.
            var grupos = grpDestino
                .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(g => g.Trim('\''))
                .ToList();

            if (grupos.Count > 0)
            {
                // Placeholder indexes start at 1 because {0} is already taken by strCod, which
                // both UNION branches reuse. For example, grpDestino "'A', 'B'" becomes the groups
                // A and B, the markers {1} and {2}, and the parameters [strCod, A, B]. The
                // exclusion goes into the WHERE of both branches, collectors and responsibles.
                var marcadores = grupos.Select((_, i) => $"{{{i + 1}}}");
                parametros.AddRange(grupos);
                // Replace changes both occurrences, so the exclusion applies to the collector
                // branch and the responsible branch alike.
                sql = sql.Replace("WHERE exs_str_grp = {0}", $"WHERE exs_str_grp = {{0}} AND usr_ug NOT IN ({string.Join(", ", marcadores)})");
            }
        }

        // SqlQueryRaw turns each {n} marker into a database parameter taken from parametros by
        // position.
        var listResult = await _context.Database.SqlQueryRaw<UsuarioColetaResultado>(sql, parametros.ToArray())
            .ToListAsync();

        // Only the Nome column of each row is returned, in the order the database gives.
        return listResult.Select(m => m.Nome).ToList();
    }

    // Busca de CTF por TIPO e CÓDIGO do SMK
    public async Task<string?> BuscarCtfCodDoSmkAsync(string smkTipo, string smkCod)
    {
        // Looks up the record by type and code together and returns only its CTF code, or null
        // when none matches.
        return await _context.Smks
            .AsNoTracking()
            .Where(s => s.SmkTipo == smkTipo && s.SmkCod == smkCod)
            .Select(s => s.SmkCtf)
            .FirstOrDefaultAsync();
    }
}
