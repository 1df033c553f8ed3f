/*
 * Runs a waiting queue kept in Fle rows, where each row is keyed by arrival time and patient
 * register and grouped by Psv code and sector. Most public methods open their own short-lived
 * context from a factory. The private helpers receive the caller's context, so what they change is
 * written by the caller's SaveChangesAsync. Queue windows come from the ATENDE/TIPO_FILA setting.
 * A call runs the checks, moves the row from "A" to "E", then asks ObterProximoAsync for the next
 * row using counters stored on the Psv row. Closing moves a row to "X" through
 * EncerrarPacienteAsync and may queue an Mfl message.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Smart.Business.BLL.ControleDeAcesso;
using Smart.Business.BLL.Digitacao;
using Smart.Business.BLL.VelvibexConnect;
using Smart.Business.DTO.FilaDeEspera;
using Smart.Business.Extensao;
using Smart.Business.Service;
using Smart.Business.UTIL;
using Smart.Database;
using Smart.Database.Context;
using Smart.Database.Interface;
using Smart.Database.Models;
using Smart.Database.Service;

namespace Smart.Business.BLL.FilaDeEspera;

public partial class BLLFilaDeEspera
    : BLL
{
    /// <summary>
    /// Factory for the queue database; each method disposes the context it creates, so no tracked
    /// entity outlives a call.
    /// </summary>
    private readonly IDbContextFactory<SmartDbFilaDeEsperaContext> _smartDbFilaDeEsperaContext;
    /// <summary>
    /// Second factory, used only by BuscaFilaAsync to look up Evoes and Edos observations for each
    /// listed row.
    /// </summary>
    private readonly IDbContextFactory<SmartDbRclContext> _smartDbRclContext;

    /// <summary>
    /// Shared services go to the base BLL; _ini, _fusoHorario, claim, _memoryCache,
    /// _serviceProvider and _auditoria used below come from there.
    /// </summary>
    public BLLFilaDeEspera(IDbContextFactory<SmartDbRclContext> SmartDbRclContext, IDbContextFactory<SmartDbFilaDeEsperaContext> filaDeEsperaContextFactory, RTF rtf, IServiceProvider serviceProvider, DatabaseSmart databaseSmart, SmartDbContextFactory dbFactory, InfoBancoService infoBancoService, IRequestContext iRequestContext, Microsoft.Extensions.Caching.Memory.IMemoryCache memoryCache, SmartDbIniContext smartDbIniContext, SmartDbServiceContext smartDbServiceContext, SmartDbAudContext smartDbAudContext) : base(smartDbAudContext, smartDbServiceContext, smartDbIniContext, infoBancoService, databaseSmart, serviceProvider, dbFactory, rtf, iRequestContext, memoryCache)
    {
        _smartDbFilaDeEsperaContext = filaDeEsperaContextFactory;
        _smartDbRclContext = SmartDbRclContext;
    }

    /// <summary>
    /// Lists the configured sector's Psv rows that have at least one "A" Fle row in the current
    /// window, with preferential and normal counts per Psv; busca equal to "%" means no text
    /// filter.
    /// </summary>
    public async Task<List<DTOFilaDeEsperaListaPsv>> BuscaListaPsvAsync(string busca)
    {
        using var _smartDbContext = _smartDbFilaDeEsperaContext.CreateDbContext();
        // TIPO_FILA accepts a number followed by S (seconds either side of now), a number followed
        // by H (hours either side), "TURNO" (half day), or anything else, including the default
        // "DIA", for the whole current day.
        string dia = _ini.GetIni("ATENDE", "TIPO_FILA", "DIA");
        DateTime dthrIni = _fusoHorario.ObterHoraUnidade();
        DateTime dthrFim = dthrIni;
        bool somentepsvativa = _ini.GetIni("ATENDE", "FL_GER_PSV_ATIVA", "N") == "S";
        if (dia.EndsWith('S'))
        {
            // dia[..^1] drops the unit letter, e.g. "30S" gives 30 and a window of now minus 30 s
            // to now plus 30 s; a prefix that is not an integer makes int.Parse throw
            // FormatException.
            int s = int.Parse(dia[..^1]);
            dthrIni = _fusoHorario.ObterHoraUnidade().AddSeconds(s * -1);
            dthrFim = _fusoHorario.ObterHoraUnidade().AddSeconds(s);
        }
        else if (dia.EndsWith('H'))
        {
            // Example: "2H" at 10:00 gives 08:00 to 12:00 on the unit clock.
            int h = int.Parse(dia[..^1]);
            dthrIni = _fusoHorario.ObterHoraUnidade().AddHours(h * -1);
            dthrFim = _fusoHorario.ObterHoraUnidade().AddHours(h);
        }
        else if (dia == "TURNO")
        {
            // Before noon the window is 00:00:00–11:59:59 of today; from 12:00 on it is
            // 12:00:00–23:59:59, e.g. 14:30 falls in the afternoon half.
            if (_fusoHorario.ObterHoraUnidade().TimeOfDay.TotalSeconds < TimeSpan.Parse("12:00:00").TotalSeconds)
            {
                dthrIni = _fusoHorario.ObterHoraUnidade().Date.Date.Add(TimeSpan.Parse("00:00:00"));
                dthrFim = _fusoHorario.ObterHoraUnidade().Date.Add(TimeSpan.Parse("11:59:59"));
            }
            else
            {
                dthrIni = _fusoHorario.ObterHoraUnidade().Date.Date.Add(TimeSpan.Parse("12:00:00"));
                dthrFim = dthrIni.Date.Add(TimeSpan.Parse("23:59:59"));
            }
        }
        else
        {
            // Whole-day fallback: 00:00:00 to 23:59:59 of the current date, so a row arriving in
            // the last second before midnight is still inside.
            dthrIni = _fusoHorario.ObterHoraUnidade().Date;
            dthrFim = dthrIni.Add(TimeSpan.Parse("23:59:59"));
        }
        // Psv rows are picked by PsvEmell matching this setting, which defaults to "I".
        string setorFluxo = _ini.GetIni("ATENDE", "FLUXO_SERVICO_244012725", "I");
        // The Any clause becomes an EXISTS subquery, so a Psv with no "A" row in the window is
        // left out, not returned with zero counts.
        var q = _smartDbContext.Psvs.AsNoTracking()
            .Where(p => p.PsvEmell == setorFluxo && p.PsvCadRefenc == "N" && p.PsvPrescMed == "S"
                && _smartDbContext.Fles.Any(f => f.FleStatus == "A" && f.FlePsvCod == p.PsvCod && f.FleDthrChegada >= dthrIni && f.FleDthrChegada <= dthrFim));

        // With FL_GER_PSV_ATIVA set to "S", only Psv codes whose PsvAtivas period started on the
        // same calendar day as dthrFim, at or before it, and has no end or ends at or after it,
        // are kept.
        if (somentepsvativa)
        {
            // ToList runs this query now, synchronously; the code list is then sent back to the
            // database as an IN list by the Contains below.
            var psvAtiva = (from psvativa in _smartDbContext.PsvAtivas
                            where psvativa.PaDthrIni <= dthrFim
                                && psvativa.PaDthrIni.Date == dthrFim.Date
                                && (psvativa.PaDthrFim == null || psvativa.PaDthrFim >= dthrFim)
                            select psvativa.PaPsvCod).ToList();

            q = q.Where(p => psvAtiva.Contains(p.PsvCod));
        }

        // Counts come from a correlated subquery per Psv; GroupBy on a constant puts all joined
        // rows in one group so the four counts come out together. The inner join to Pacs drops Fle
        // rows with no matching Pac, and the zero fallback covers a Psv left with no joined row.
        // Prioritario counts every preferential row, so PrioritarioFem plus PrioritarioMasc is
        // lower when PacSexo holds another value.
        var query = q.Select(p => new
        {
            p.PsvCod,
            p.PsvNome,
            p.PsvCor,
            Status = _smartDbContext.Fles
                .Where(f => f.FlePsvCod == p.PsvCod && f.FleStatus == "A" && f.FleDthrChegada >= dthrIni && f.FleDthrChegada <= dthrFim)
                .Join(
                    _smartDbContext.Pacs,
                    f => f.FlePacReg,
                    pc => pc.PacReg,
                    (f, pc) => new { f.FlePreferencial, pc.PacSexo }
                )
                .GroupBy(_ => 1) // Agrupamento para agregar os contadores
                .Select(g => new
                {
                    Prioritario = g.Count(x => x.FlePreferencial == "S"),
                    PrioritarioFem = g.Count(x => x.FlePreferencial == "S" && x.PacSexo == "F"),
                    PrioritarioMasc = g.Count(x => x.FlePreferencial == "S" && x.PacSexo == "M"),
                    Normal = g.Count(x => x.FlePreferencial != "S")
                }).FirstOrDefault() ?? new
                {
                    Prioritario = 0,
                    PrioritarioFem = 0,
                    PrioritarioMasc = 0,
                    Normal = 0
                }
        });

        // Any other text becomes a contains-pattern, e.g. "cli" becomes "%CLI%"; the Psv name is
        // compared as stored, so case matching follows the database collation.
        if (busca != "%")
        {
            busca = "%" + busca.ToUpper() + "%";
            // The code is matched as text, so "%12%" also hits codes 112 and 120.
            query = query.Where(p => EF.Functions.Like(p.PsvCod.ToString(), busca) || EF.Functions.Like(p.PsvNome, busca));
        }

        // Sorted by Psv code; the label is built as "code - name".
        return await query
            .OrderBy(x => x.PsvCod)
            .Select(p => new DTOFilaDeEsperaListaPsv(p.PsvCod, p.PsvCod + " - " + p.PsvNome, p.PsvCor, p.Status.Prioritario, p.Status.PrioritarioFem, p.Status.PrioritarioMasc, p.Status.Normal))
            .ToListAsync();
    }

    /// <summary>
    /// Lists queue rows of one sector and one Psv within the filter window, with the serving user's
    /// name and the Psv color, then adds patient data and, when configured, a medical observation.
    /// </summary>
    public async Task<List<DTOFilaDeEsperaListaFila>> BuscaFilaAsync(DTOFilaDeEsperaFiltroFila filtro)
    {
        using var _smartDbContext = _smartDbFilaDeEsperaContext.CreateDbContext();
        using var _smartDbRcl = _smartDbRclContext.CreateDbContext();
        // When FL_GER_PSV_ATIVA is "S" and the sector has no active Psv for the filter's end day,
        // an empty list is returned before the queue is queried; the codes found are used only for
        // this count.
        if (_ini.GetIni("ATENDE", "FL_GER_PSV_ATIVA", "N") == "S")
        {
            var psvativa = await (from psvAtiva in _smartDbContext.PsvAtivas
                                  join psv in _smartDbContext.Psvs on psvAtiva.PaPsvCod equals psv.PsvCod
                                  where psv.PsvEmell == filtro.CodSetor && psv.PsvCadRefenc == "N" && psv.PsvPrescMed == "S"
                                    && psvAtiva.PaDthrIni <= filtro.FilaFim
                                    && psvAtiva.PaDthrIni.Date == filtro.FilaFim.Date
                                    && (psvAtiva.PaDthrFim == null || psvAtiva.PaDthrFim >= filtro.FilaFim)
                                  select psvAtiva.PaPsvCod).ToListAsync();
            if (psvativa.Count == 0)
            {
                return [];
            }
        }
        // FleTam is filled only when closed rows are requested and EXIBE_TAM is "S" or
        // TEMPO_ATEND_MEDIO is set: start minus arrival, e.g. arrived 08:00 and started 08:25
        // gives 00:25:00, zero when not started, null when the flag is off.
        var tam = (_ini.GetIni("ATENDE", "EXIBE_TAM", "") == "S" || _ini.GetIni("ATENDE", "TEMPO_ATEND_MEDIO", "") != "") && filtro.Encerrados;
        // The user and Psv joins are left joins, so a row with no matching user or Psv is still
        // listed with null names and color.
        var query = from fla in _smartDbContext.Fles
                    join atendendo in _smartDbContext.Users on fla.FleUsrLogin equals atendendo.UsrLogin into atendandoGroup
                    from atendendo in atendandoGroup.DefaultIfEmpty()
                    join psv in _smartDbContext.Psvs on fla.FlePsvCod equals psv.PsvCod into psvGroup
                    from psv in psvGroup.DefaultIfEmpty()
                    where fla.FleStrCod == filtro.FleStrCod && fla.FlePsvCod == filtro.FlePsvCod && fla.FleDthrChegada >= filtro.FilaInicio && fla.FleDthrChegada <= filtro.FilaFim
                    select new DTOFilaDeEsperaListaFila()
                    {
                        // Null start and end users become empty strings; EdsObservacaoMedica
                        // starts null and is only filled later when SOLICITA_EXA_SOLU is "S".
                        EspLogicos = fla.FleEsptLog,
                        PsvCor = psv.PsvCor,
                        AtendendoNome = atendendo.UsrNome,
                        FileDthrAtendimento = fla.FleDthrAtendimento,
                        FleDthrChegada = fla.FleDthrChegada,
                        FleDthrFinal = fla.FleDthrFinal,
                        FleDthrInicio = fla.FleDthrInicio,
                        FleLoc = fla.FleLoc,
                        FleLocInd = fla.FleLocInd,
                        FleObs = fla.FleObs,
                        FlePacReg = fla.FlePacReg,
                        FlePreferencial = fla.FlePreferencial,
                        FlePsvCod = fla.FlePsvCod,
                        PsvNome = psv.PsvNome,
                        FleStatus = fla.FleStatus,
                        FleStrCod = fla.FleStrCod,
                        FleUsrLogin = fla.FleUsrLogin,
                        FleUsrFinal = fla.FleUsrFinal == null ? "" : fla.FleUsrFinal,
                        FleUsrInicio = fla.FleUsrInicio == null ? "" : fla.FleUsrInicio,
                        FleTam = tam ? fla.FleDthrInicio.HasValue ? fla.FleDthrInicio.Value - fla.FleDthrChegada : new TimeSpan(0) : null,
                        EdsObservacaoMedica = null
                    };

        // Open statuses "A" and "E" are always included; "X" is added only when closed rows are
        // asked for.
        if (filtro.Encerrados)
        {
            query = query.Where(f => f.FleStatus == "A" || f.FleStatus == "E" || f.FleStatus == "X");
        }
        else
        {
            query = query.Where(f => f.FleStatus == "A" || f.FleStatus == "E");
        }

        // "P" keeps preferential rows; "F" or "M" inner-joins Pacs on sex and, when TipoFila is
        // not empty, also on FlePreferencial; any other value adds no filter.
        if (filtro.GrupoPrioridade == "P")
        {
            query = query.Where(f => f.FlePreferencial == "S");
        }
        if (filtro.GrupoPrioridade == "F" || filtro.GrupoPrioridade == "M")
        {
            query = from fila in query
                    join pac in _smartDbContext.Pacs
                    on fila.FlePacReg equals pac.PacReg
                    where pac.PacSexo == (filtro.GrupoPrioridade == "F" ? "F" : "M") && (filtro.TipoFila == "" || fila.FlePreferencial == filtro.TipoFila)
                    select fila;
        }

        // From here on the rows are in memory; the steps below run per row or on the list.
        var quuery = await query.ToListAsync();

        // One query per listed row: an Evoe whose end time equals the row's arrival time, for the
        // same patient, with EdsDocExt "01"; no match leaves the field null.
        if (_ini.GetIni("ATENDE", "SOLICITA_EXA_SOLU", "N") == "S")
        {
            foreach (var f in quuery)
            {
                f.EdsObservacaoMedica = await (from evoe in _smartDbRcl.Evoes
                                               join eds in _smartDbRcl.Edos on evoe.EvoeEdsCod equals eds.EdsCod
                                               where evoe.EvoeDthrFim == f.FleDthrChegada && evoe.EvoePacReg == f.FlePacReg && eds.EdsDocExt == "01"
                                               select evoe.EvoeObsObs).FirstOrDefaultAsync();
            }
        }

        // Patient rows for all listed registers are loaded in one query and handed to the patient
        // lookup below.
        var pacRegList = quuery.Select(x => x.FlePacReg).ToList();
        var patList = await _smartDbContext.Pacs.AsNoTracking().Where(p => pacRegList.Contains(p.PacReg)).ToListAsync();

        // Sort options: "PRIORIDADEHORA" and the default put "S" before "N" (descending text),
        // then earliest arrival; "LOCALHORA" sorts by location, "CONVENIOHORA" by Psv code;
        // "AND_REALIZADOHORA" puts non-preferential first (false sorts before true), then rows not
        // yet attended, then arrival.
        var ordenacao = _ini.GetIni("ATENDE", "CRIT_ORD_FILA_SETOR");
        quuery = ordenacao switch
        {
            "PRIORIDADEHORA" => [.. quuery.OrderByDescending(p => p.FlePreferencial).ThenBy(p => p.FleDthrChegada)],
            _ => ordenacao switch
            {
                "LOCALHORA" => quuery.OrderBy(p => p.FleLoc).ThenBy(p => p.FleDthrChegada).ToList(),
                "CONVENIOHORA" => quuery.OrderBy(p => p.FlePsvCod).ThenBy(p => p.FleDthrChegada).ToList(),
                "AND_REALIZADOHORA" => quuery.OrderBy(p => (p.FlePreferencial == "S")).ThenBy(p => p.FileDthrAtendimento != null).ThenBy(p => p.FleDthrChegada).ToList(),
                _ => quuery.OrderByDescending(p => p.FlePreferencial).ThenBy(p => p.FleDthrChegada).ToList(),
            },
        };
        // Each iteration runs the lookup over the whole register list and then takes from Retorno
        // the entry whose PacCod equals the row's register; a row without a match gets null
        // DadosPaciente.
        BLLBuscaPaciente bLLBuscaPaciente = _serviceProvider.GetRequiredService<BLLBuscaPaciente>();
        foreach (var q in quuery)
        {
            await bLLBuscaPaciente.BuscaPacienteAvancadoAsync(pacRegList ?? null, patList, null);
            q.DadosPaciente = bLLBuscaPaciente.Retorno.FirstOrDefault(p => p.PacCod == q.FlePacReg);
        }
        // With SOLICITA_EXA_SOLU on, rows that got no observation are dropped from the result.
        if (_ini.GetIni("ATENDE", "SOLICITA_EXA_SOLU", "N") == "S")
            return [.. quuery.Where(p => p.EdsObservacaoMedica != null && _ini.GetIni("ATENDE", "SOLICITA_EXA_SOLU", "N") == "S")];
        else
            return [.. quuery];
    }

    /// <summary>
    /// Chooses between keeping the current row and jumping to the oldest preferential row, using
    /// counters on the tracked Psv row: PsvContNorm against the PsvQtNorm quota and PsvContPrio
    /// against PsvQtPrio. Its SaveChangesAsync runs on the caller's context, so changes the caller
    /// left pending there are written too. Example with quotas 3 and 1: counters 2/0 on a normal
    /// row become 3/0; the next call picks a preferential row, reaching 3/1, and both reset to 0.
    /// </summary>
    private async Task<(int pacReg, DateTime dthrChegada)> ObterProximoAsync(SmartDbFilaDeEsperaContext context, string strCod, int psvCod, DateTime dthrIni, DateTime dthrFim, DateTime dthrChegadaAtual, int pacRegAtual)
    {
        int pacReg = pacRegAtual;
        DateTime dthrChegada = dthrChegadaAtual;
        // An unknown Psv code returns the inputs unchanged, without saving.
        Psv? psv = await context.Psvs.FirstOrDefaultAsync(p => p.PsvCod == psvCod);
        if (psv == null)
        {
            return (pacReg, dthrChegada);
        }
        // Counts preferential "A" rows of this Psv arriving after the current row, across all
        // sectors and with no window limit.
        int n = await context.Fles.CountAsync(f => (f.FleStatus == "A") && (f.FlePreferencial == "S") && (f.FlePsvCod == psvCod) && (f.FleDthrChegada > dthrChegada));
        // No normal quota in use (null or 0 counter) or no later preferential row: both counters
        // reset and the current key comes back.
        if (psv.PsvContNorm == null || psv.PsvContNorm == 0 || n == 0)
        {
            psv.PsvContNorm = 0;
            psv.PsvContPrio = 0;
            await context.SaveChangesAsync();
            return (pacReg, dthrChegada);
        }

        // The current row is found by all four key parts; when it is preferential and the
        // preferential quota is already met, the cycle restarts.
        Fle? fleAtual = await context.Fles.FirstOrDefaultAsync(f => f.FleDthrChegada == dthrChegada && f.FlePsvCod == psvCod && f.FleStrCod == strCod && f.FlePacReg == pacReg);
        if (fleAtual != null && fleAtual.FlePreferencial == "S")
        {
            if (psv.PsvQtPrio == psv.PsvContPrio)
            {
                psv.PsvContNorm = 0;
                psv.PsvContPrio = 0;
                await context.SaveChangesAsync();
                return (pacReg, dthrChegada);
            }
        }

        // Normal quota reached and the preferential quota unset, zero or not yet used up: the next
        // call goes to the oldest preferential row in the window for this sector.
        if (psv.PsvQtNorm == psv.PsvContNorm && ((psv.PsvQtPrio == null) || (psv.PsvQtPrio == 0) || (psv.PsvQtPrio > psv.PsvContPrio)))
        {
            // MinAsync over a nullable projection returns null instead of throwing when no row
            // matches; then the counters still change but the key stays the current one.
            DateTime? minChegada = await context.Fles
                .Where(f => f.FlePreferencial == "S" && f.FleStatus == "A" && f.FlePsvCod == psvCod && f.FleStrCod == strCod && f.FleDthrChegada >= dthrIni && f.FleDthrChegada <= dthrFim)
                .MinAsync(f => (DateTime?)f.FleDthrChegada);

            // A null preferential quota is stored as 0 instead of being counted against.
            if (psv.PsvQtPrio == null)
            {
                psv.PsvQtPrio = 0;
            }
            else
            {
                psv.PsvContPrio ??= 0;
                psv.PsvContPrio++;
            }
            if (minChegada.HasValue)
            {
                // The row with the earliest arrival is read back to return its register and
                // arrival time.
                var fPrio = await context.Fles.FirstOrDefaultAsync(f => f.FlePreferencial == "S" && f.FlePsvCod == psvCod && f.FleStrCod == strCod && f.FleDthrChegada == minChegada.Value);
                if (fPrio != null)
                {
                    pacReg = fPrio.FlePacReg;
                    dthrChegada = fPrio.FleDthrChegada;
                }
            }
        }
        else
        {
            // Normal path: a counter that had reached the quota starts over, e.g. 3 of 3 becomes 0
            // then 1, and the preferential counter is cleared.
            if ((psv.PsvContNorm == null) || (psv.PsvContNorm == psv.PsvQtNorm))
            {
                psv.PsvContNorm = 0;
            }
            psv.PsvContNorm = (psv.PsvContNorm ?? 0) + 1;
            psv.PsvContPrio = 0;
        }
        // When both counters equal their quotas the cycle is complete and both go back to 0 before
        // saving.
        if ((psv.PsvContNorm == psv.PsvQtNorm) && (psv.PsvQtPrio == psv.PsvContPrio))
        {
            psv.PsvContNorm = 0;
            psv.PsvContPrio = 0;
        }
        await context.SaveChangesAsync();
        return (pacReg, dthrChegada);
    }


    /// <summary>
    /// Returns the oldest preferential "A" row of the Psv in the window, tried in order: any
    /// sector, then the sector read from FL_CHM_PRF; pacReg 0 with a default date means none was
    /// found.
    /// </summary>
    public async Task<ResultadoPrefixo> ObterProximoPrefixoAsync(int psvCod, DateTime dthrIni, DateTime dthrFim)
    {
        using var _smartDbContext = _smartDbFilaDeEsperaContext.CreateDbContext();
        var FleNra = await _smartDbContext.Fles.Where(f => f.FlePreferencial == "S" && f.FleStatus == "A" && f.FlePsvCod == psvCod && f.FleDthrChegada >= dthrIni && f.FleDthrChegada <= dthrFim)
            .OrderBy(f => f.FleDthrChegada)            // <- critério de desempate
            .Select(f => new { f.FlePacReg, f.FleDthrChegada })
            .FirstOrDefaultAsync();
        if (FleNra != null)
        {
            return new ResultadoPrefixo
            {
                pacReg = FleNra.FlePacReg,
                dthrChegada = FleNra.FleDthrChegada
            };
        }
        // The sector is the text before the first '=', e.g. "12=ABC" gives "12"; with no '=' or a
        // leading '=' the whole value is kept, so "=ABC" stays "=ABC".
        string strCod = _ini.GetIni("ATENDE", "FL_CHM_PRF", "0");
        int posIgual = strCod.IndexOf('=');
        if (posIgual <= 0)
            posIgual = strCod.Length;
        strCod = strCod[..posIgual];
        var semPrioridadeValida = await _smartDbContext.Fles.Where(f => f.FlePreferencial == "S" && f.FleStatus == "A" && f.FlePsvCod == psvCod && f.FleStrCod == strCod && f.FleDthrChegada >= dthrIni && f.FleDthrChegada <= dthrFim)
            .OrderBy(f => f.FleDthrChegada)            // <- critério de desempate
            .Select(f => new { f.FlePacReg, f.FleDthrChegada })
            .FirstOrDefaultAsync()
            ;
        if (semPrioridadeValida != null)
        {
            return new ResultadoPrefixo
            {
                pacReg = semPrioridadeValida.FlePacReg,
                dthrChegada = semPrioridadeValida.FleDthrChegada
            };
        }

        var fCont = await _smartDbContext.Fles.Where(f =>
            (f.FleStatus == "A") &&
            (f.FlePreferencial == "S") &&
            (f.FlePsvCod == psvCod) &&
            (f.FleStrCod == strCod) &&
            (f.FleDthrChegada >= dthrIni) &&
            (f.FleDthrChegada <= dthrFim))
        .OrderBy(f => f.FleDthrChegada)            // <- critério de desempate
        .Select(f => new { f.FlePacReg, f.FleDthrChegada })
        .FirstOrDefaultAsync()
        ;
        if (fCont != null)
        {
            return new ResultadoPrefixo
            {
                pacReg = fCont.FlePacReg,
                dthrChegada = fCont.FleDthrChegada
            };
        }

        // Nothing found: callers see pacReg 0 and DateTime's default value.
        return new ResultadoPrefixo
        {
            pacReg = 0,
            dthrChegada = default
        };
    }

    /// <summary>
    /// Marks a tracked row closed and may queue a message, but never saves; EditarFilaAsync and
    /// EncerrarAtendimentoAsync save and commit afterwards. Pac and Psv are read without tracking
    /// only to build the text.
    /// </summary>
    private async Task EncerrarPacienteAsync(SmartDbFilaDeEsperaContext context, Fle filaParaEncerrar)
    {
        Pac? pac = await context.Pacs.AsNoTracking().FirstOrDefaultAsync(p => p.PacReg == filaParaEncerrar.FlePacReg);
        Psv? psv = await context.Psvs.AsNoTracking().FirstOrDefaultAsync(p => p.PsvCod == filaParaEncerrar.FlePsvCod);

        DateTime dtAgora = _fusoHorario.ObterHoraUnidade();
        filaParaEncerrar.FleStatus = "X";
        filaParaEncerrar.FleDthrFinal = dtAgora;
        filaParaEncerrar.FleUsrFinal = claim.Usuario;

        // EncerrarTAM gets the same context and the row already set to "X" with its end time and
        // user.
        await EncerrarTAM(context, filaParaEncerrar);

        string mensagemEntreRecepFilaEspera = _ini.GetIni("ATENDE", "FILA_MSG_ENTRE_REC");
        // A message is queued only when FL_FIM_MSG is "S" and either FILA_MSG_ENTRE_REC is set or
        // the closing user is not the row's FleUsrLogin; the configured text wins over the built
        // one. Both the Pac and the Psv row must exist here, as the ! operators do not guard
        // against null.
        if (_ini.GetIni("ATENDE", "FL_FIM_MSG") == "S")
        {
            if (!string.IsNullOrEmpty(mensagemEntreRecepFilaEspera) || filaParaEncerrar.FleUsrLogin != claim.Usuario)
            {
                string mensagem = $"Encerrado o atendimento de {pac!.PacNome} realizado por Dr(a). {psv!.PsvNome}.";
                Mfl newMensagem = new()
                {
                    MflDthr = dtAgora,
                    MflUsrRemetente = claim.Usuario,
                    MflDestino = "R",
                    MflStrDestino = filaParaEncerrar.FleStrCod,
                    MflUsrDestino = filaParaEncerrar.FleUsrLogin,
                    MflStatus = "A",
                    MflIndUrg = "N",
                    MflTexto = string.IsNullOrEmpty(mensagemEntreRecepFilaEspera) ? mensagem : mensagemEntreRecepFilaEspera,
                    MflPacReg = filaParaEncerrar.FlePacReg,
                    MflFleDthrCheg = filaParaEncerrar.FleDthrChegada,
                    MflFleStrCod = filaParaEncerrar.FleStrCod,
                    MflFlePsvCod = psv.PsvCod
                };
                // AddAsync only tracks the Mfl row; it is inserted by the caller's
                // SaveChangesAsync, inside the caller's transaction.
                await context.AddAsync(newMensagem);
            }
        }
    }

    /// <summary>
    /// Same order of lookups as ObterProximoPrefixoAsync, but the sector comes from the caller; the
    /// first lookup uses strCod exactly as passed, before any '=' part is cut off.
    /// </summary>
    public async Task<ResultadoFila> ObterProximoPorPrefixoAsync(string strCod, int psvCod, DateTime dthrIni, DateTime dthrFim)
    {
        using var _smartDbContext = _smartDbFilaDeEsperaContext.CreateDbContext();
        var FleNra = await _smartDbContext.Fles.Where(f => f.FlePreferencial == "S" && f.FleStatus == "A" && f.FlePsvCod == psvCod && f.FleStrCod == strCod && f.FleDthrChegada >= dthrIni && f.FleDthrChegada <= dthrFim)
            .OrderBy(f => f.FleDthrChegada)            // <- critério de desempate
            .Select(f => new { f.FlePacReg, f.FleDthrChegada })
            .FirstOrDefaultAsync()
            ;
        if (FleNra != null)
        {
            return new ResultadoFila
            {
                pacReg = FleNra.FlePacReg,
                dthrChegada = FleNra.FleDthrChegada
            };
        }
        // Same trimming rule: "5=X" becomes "5", while a value with no '=' or starting with '=' is
        // kept whole.
        int posIgual = strCod.IndexOf('=');
        if (posIgual <= 0)
            posIgual = strCod.Length;
        strCod = strCod[..posIgual];
        var semPrioridadeValida = await _smartDbContext.Fles.Where(f => f.FlePreferencial == "S" && f.FleStatus == "A" && f.FlePsvCod == psvCod && f.FleStrCod == strCod && f.FleDthrChegada >= dthrIni && f.FleDthrChegada <= dthrFim)
            .OrderBy(f => f.FleDthrChegada)            // <- critério de desempate
            .Select(f => new { f.FlePacReg, f.FleDthrChegada })
            .FirstOrDefaultAsync()
            ;
        if (semPrioridadeValida != null)
        {
            return new ResultadoFila
            {
                pacReg = semPrioridadeValida.FlePacReg,
                dthrChegada = semPrioridadeValida.FleDthrChegada
            };
        }

        var fCont = await _smartDbContext.Fles.Where(f =>
        (f.FleStatus == "A") &&
        (f.FlePreferencial == "S") &&
        (f.FlePsvCod == psvCod) &&
        (f.FleStrCod == strCod) &&
        (f.FleDthrChegada >= dthrIni) &&
        (f.FleDthrChegada <= dthrFim))
.OrderBy(f => f.FleDthrChegada)            // <- critério de desempate
.Select(f => new { f.FlePacReg, f.FleDthrChegada }).FirstOrDefaultAsync()
            ;
        if (fCont != null)
        {
            return new ResultadoFila
            {
                pacReg = fCont.FlePacReg,
                dthrChegada = fCont.FleDthrChegada
            };
        }

        return new ResultadoFila
        {
            pacReg = 0,
            dthrChegada = default
        };
    }

    /// <summary>
    /// Calls a queue row: checks it, gives it a label number, moves it to "E", then finds the next
    /// row, may call it too, queues a preparation message, saves and prints the label. The checks
    /// run in this order: row exists, RealizarValidacoesDeChamadaAsync, user not already serving
    /// another row, status "A", user authorized. The result is the waiting time, label and patient
    /// name passed through Tools.AnonimizarNome.
    /// </summary>
    public async Task<string> ChamarPacienteAsync(int pacReg, DateTime dthrChegada, DateTime dthrIni, DateTime dthrFim, string setor, int psvCod, string local, bool? chamarproximo, DateTime? dthrGrupo, string nomeGrupo)
    {
        using var context = _smartDbFilaDeEsperaContext.CreateDbContext();
        // The row is matched on arrival time and register only, not on sector or Psv.
        Fle? fila = await context.Fles.FirstOrDefaultAsync(f => f.FleDthrChegada == dthrChegada && f.FlePacReg == pacReg);
        Pac? pac = await context.Pacs.AsNoTracking().FirstOrDefaultAsync(p => p.PacReg == pacReg);

        DTOPacienteFilaAtendeImprimirEtiqueta? dtoImprimir = null;

        if (fila == null)
        {
            // A missing row yields an empty string; the nested call made with pacReg 0 and a
            // default arrival also ends here unless such a row exists.
            return "";
        }
        await RealizarValidacoesDeChamadaAsync(context, fila, pac!, psvCod, dthrIni, dthrFim);

        // Authorized means the current user is the row's FleUsrLogin or FleUsrInicio; the refusal
        // message names the FleUsrLogin user.
        var authorizacao = claim.Usuario == fila!.FleUsrLogin || claim.Usuario == fila.FleUsrInicio;

        // A user may hold only one "E" row; the row being called is excluded by its arrival time.
        if (context.Fles.Any(f => f.FleStatus == "E" && f.FleUsrLogin == claim.Usuario && f.FleDthrChegada != dthrChegada))
        {
            throw new SmartWarningException("Usuário já está atendendo um paciente, finalize-o para chamar outro.");
        }

        if (fila!.FleStatus != "A")
        {
            throw new SmartWarningException("Atendimento indisponível.");
        }

        if (!authorizacao)
        {
            throw new SmartWarningException("Usuário sem autorização! Atendimento foi iniciado por " + context.Users.AsNoTracking().FirstOrDefault(r => r.UsrLogin == fila.FleUsrLogin)?.UsrNome);
        }

        // When the row has no label and FL_EXB_ETIQ is "S", the number is read first and the
        // counter is then raised with a direct UPDATE, so the value read is the one used; an empty
        // or "NaN" value is rejected only after the increment has already run.
        if ((fila.FleEtiqueta == 0 || fila.FleEtiqueta == null) && _ini.GetIni("ATENDE", "FL_EXB_ETIQ") == "S")
        {
            string? proxNum = context.Controles.FirstOrDefault(c => c.CtrlNome == "FLE")?.CtrlNproxNumero;

            // ExecuteSql runs at once on the database, outside SaveChangesAsync and the tracked
            // row.
            context.Database.ExecuteSql($"UPDATE Atdfle.dbo.CONTROLE SET CTRL_NPROX_NUMERO = CTRL_NPROX_NUMERO+1 Where CTRL_NOME = 'FLE'");

            if (proxNum == null || proxNum == "" || proxNum == "NaN" || string.IsNullOrEmpty(proxNum))
            {
                throw new SmartWarningException("O campo CTRL_NPROX_NUMERO está vazio ou inválido");
            }

            fila.FleEtiqueta = int.Parse(proxNum);
        }

        // This step runs through the patient-entry service on a separate context, before the row
        // is moved to "E".
        await AdicionarTransferirPacienteFilaAsync(new DTOFilaDeEspera
        {
            FlePacReg = fila.FlePacReg,
            FleDthrChegada = fila.FleDthrChegada
        });

        // The label data is captured now but printed only after the saves below, or in the no-next
        // branch.
        dtoImprimir = new DTOPacienteFilaAtendeImprimirEtiqueta(Convert.ToInt32(fila.FleEtiqueta), setor, local, nomeGrupo);

        // FleUsrInicio keeps the first user who called the row, and FleUsrLogin is set to it;
        // these changes are written by the next SaveChangesAsync on this context.
        DateTime dtAgora = _fusoHorario.ObterHoraUnidade();
        fila.FleDthrInicio = dtAgora;
        fila.FleStatus = "E";
        fila.FleUsrInicio ??= claim.Usuario;
        fila.FleUsrLogin = fila.FleUsrInicio;

        // 1. Identificar a lista de ativos no período atual
        var psvAtivaLista = await context.PsvAtivas.Where(psvativa =>
            psvativa.PaDthrIni <= dthrFim &&
            psvativa.PaDthrIni.Date == dthrFim.Date &&
            (psvativa.PaDthrFim == null || psvativa.PaDthrFim >= dthrFim)
        ).Select(psv => psv.PaPsvCod).Distinct().ToListAsync();

        // When active Psv codes exist and no "A" row of this Psv arrived after dthrIni (strict) up
        // to dthrFim, the search moves to another active code.
        if (psvAtivaLista.Any())
        {
            // 2. Verificar se ainda existem fichas válidas nos critérios deste fluxo
            var verificarFilaRestanteNoFluxo = context.Fles.AsNoTracking().Where(f =>
                f.FleStatus == "A" &&
                f.FleDthrChegada > dthrIni &&
                f.FleDthrChegada <= dthrFim &&
                f.FlePsvCod == psvCod
            ).AnyAsync();

            // 3. Somente se esvaziar todas as filas (Status != A) que ocorrer o "corte" para outro serviço
            if (!await verificarFilaRestanteNoFluxo)
            {
                // Random order via Guid.NewGuid picks one of the other active codes;
                // FirstOrDefault(-1) yields -1 when the list holds no other code.
                psvCod = psvAtivaLista
                    .Where(psv => psv != psvCod)
                    .OrderBy(x => Guid.NewGuid())
                    .FirstOrDefault(-1);
            }
        }

        (pacReg, dthrChegada) = await ObterProximoAsync(context, fila.FleStrCod, psvCod, dthrIni, dthrFim, fila.FleDthrChegada, pacReg);

        // With register 0 the method calls itself with pacReg 0 and a default arrival, prints the
        // current label when printing is enabled, and returns that nested result.
        if (pacReg == 0)
        {
            string proximo = await ChamarPacienteAsync(0, default, dthrIni, dthrFim, setor, psvCod, local, chamarproximo, dthrGrupo, nomeGrupo);
            var impetq = _ini.GetIni("ATENDE", "FL_IMP_ETIQ", "");
            if (_ini.GetIni("ATENDE", "FL_EXB_ETIQ") == "S" && (impetq == "" || impetq == "F" || impetq == "A"))
            {
                try
                {
                    ImpressaoEtiquetaFilaDeEspera(dtoImprimir);
                }
                catch (Exception e)
                {
                    throw new SmartWarningException(e.Message);
                }
            }
            return proximo;
        }

        // With chamarproximo true and a later next arrival, that row is called as well; passing
        // false stops the chain at one extra call.
        if (chamarproximo.HasValue && chamarproximo.Value == true && Tools.FromToDateGreaterThan(dthrChegada, fila.FleDthrChegada))
        {
            await ChamarPacienteAsync(pacReg, dthrChegada, dthrIni, dthrFim, setor, psvCod, local, false, dthrGrupo, nomeGrupo);
        }

        // The next row is matched by arrival time alone and is tracked, so the message below
        // refers to it; when it is missing, "" is returned without the final save.
        Fle? proxima = await context.Fles.FirstOrDefaultAsync(f => f.FleDthrChegada == dthrChegada);

        if (proxima == null)
        {
            return "";
        }

        // FILA_MSG_PREP, when set, goes as an urgent ("S") message to the next row's sector and
        // user.
        string mensagempreparo = _ini.GetIni("ATENDE", "FILA_MSG_PREP");

        if (!string.IsNullOrEmpty(mensagempreparo))
        {
            Mfl newMensagem = new()
            {
                MflDthr = _fusoHorario.ObterHoraUnidade(),
                MflUsrRemetente = claim.Usuario,
                MflDestino = "R",
                MflStrDestino = proxima.FleStrCod,
                MflUsrDestino = proxima.FleUsrLogin,
                MflStatus = "A",
                MflIndUrg = "S",
                MflTexto = mensagempreparo,
                MflPacReg = proxima.FlePacReg,
                MflFleDthrCheg = proxima.FleDthrChegada,
                MflFleStrCod = proxima.FleStrCod,
                MflFlePsvCod = proxima.FlePsvCod
            };
            await context.AddAsync(newMensagem);
        }

        // Writes the message and any tracked change not yet saved by ObterProximoAsync.
        await context.SaveChangesAsync();

        // Printing runs for FL_IMP_ETIQ empty, "F" or "A"; a print failure becomes a
        // SmartWarningException after the queue changes were already saved, so they stay.
        var impetqn = _ini.GetIni("ATENDE", "FL_IMP_ETIQ", "");
        if (_ini.GetIni("ATENDE", "FL_EXB_ETIQ") == "S" && (impetqn == "" || impetqn == "F" || impetqn == "A"))
        {
            try
            {
                ImpressaoEtiquetaFilaDeEspera(dtoImprimir);
            }
            catch (Exception e)
            {
                throw new SmartWarningException(e.Message);
            }
        }
        // The elapsed TimeSpan is written in its default text form, e.g. 00:12:30, followed by the
        // label and the patient name.
        return Tools.AnonimizarNome(_fusoHorario.ObterHoraUnidade() - fila.FleDthrChegada + " " + fila.FleEtiqueta + " " + pac.PacNome);
    }

    /// <summary>
    /// Writes the current queue window into the ref arguments using the TIPO_FILA rules of
    /// BuscaListaPsvAsync, but reads the unit clock once so both ends use the same instant; strCod
    /// does not affect the result.
    /// </summary>
    internal void DefinirPeriodoFila(string strCod, ref DateTime dthrIni, ref DateTime dthrFim)
    {
        using var _smartDbContext = _smartDbFilaDeEsperaContext.CreateDbContext();
        string dia = _ini.GetIni("ATENDE", "TIPO_FILA", "DIA");
        DateTime dtAgora = _fusoHorario.ObterHoraUnidade();

        // "10S" at 09:00:00 gives 08:59:50 to 09:00:10.
        if (dia.EndsWith('S'))
        {
            int s = int.Parse(dia[..^1]);
            dthrIni = dtAgora.AddSeconds(s * -1);
            dthrFim = dtAgora.AddSeconds(s);
        }
        else if (dia.EndsWith('H'))
        {
            // "1H" at 09:00 gives 08:00 to 10:00.
            int h = int.Parse(dia[..^1]);
            dthrIni = dtAgora.AddHours(h * -1);
            dthrFim = dtAgora.AddHours(h);
        }
        else if (dia == "TURNO")
        {
            // Example: 09:10 gives 00:00:00–11:59:59 of today, 12:00 exactly gives the afternoon
            // half.
            if (dtAgora.TimeOfDay.TotalSeconds < TimeSpan.Parse("12:00:00").TotalSeconds)
            {
                dthrIni = dtAgora.Date.Date.Add(TimeSpan.Parse("00:00:00"));
                dthrFim = dtAgora.Date.Add(TimeSpan.Parse("11:59:59"));
            }
            else
            {
                dthrIni = dtAgora.Date.Date.Add(TimeSpan.Parse("12:00:00"));
                dthrFim = dthrIni.Date.Add(TimeSpan.Parse("23:59:59"));
            }
        }
        else
        {
            // Any other value, including the default "DIA", gives the whole current day.
            dthrIni = dtAgora.Date;
            dthrFim = dthrIni.Add(TimeSpan.Parse("23:59:59"));
        }
    }

    /// <summary>
    /// Returns the queue locations of a sector sorted by name, cached for one hour; an empty sector
    /// returns an empty list and caches nothing.
    /// </summary>
    public async Task<List<DTOLocalFilaDeEspera>> BuscaLocalFilaAsync(string setorCod)
    {
        if (string.IsNullOrEmpty(setorCod))
        {
            return [];
        }

        // The key holds the connection id and sector so different databases do not share entries;
        // a null connection leaves that part empty.
        var cacheKey = $"filaespera_locais_{_conexaobanco?.Id}_{setorCod}";

        if (_memoryCache.TryGetValue(cacheKey, out List<DTOLocalFilaDeEspera>? cachedResult))
        {
            // The cached list instance is shared by every caller until it expires, so callers must
            // not change it.
            return cachedResult!;
        }

        using var _smartDbContext = await _smartDbFilaDeEsperaContext.CreateDbContextAsync();

        var result = await _smartDbContext.Locs
            .AsNoTracking()
            .Where(l => l.LocFilaEspera == "S" && l.LocStr == setorCod)
            .OrderBy(l => l.LocNome)
            .Select(l => new DTOLocalFilaDeEspera
            {
                LocCod = l.LocCod,
                LocNome = l.LocNome,
                LocStr = l.LocStr
            })
            .ToListAsync();

        // Absolute expiry: locations added in the database appear only after the hour passes,
        // whatever the traffic.
        var memoryCacheEntryOptions = new MemoryCacheEntryOptions()
            .SetAbsoluteExpiration(TimeSpan.FromHours(1));

        _memoryCache.Set(cacheKey, result, memoryCacheEntryOptions);

        return result;
    }

    /// <summary>
    /// Updates priority, status and note of one row inside a transaction; any exception rolls it
    /// back and is rethrown.
    /// </summary>
    public async Task<DTOFilaDeEsperaListaFila> EditarFilaAsync(DTOFilaDeEsperaListaFila fila)
    {
        using var _smartDbContext = await _smartDbFilaDeEsperaContext.CreateDbContextAsync();

        await using var transaction = await _smartDbContext.Database.BeginTransactionAsync();
        try
        {
            // All four key parts must match; no match throws before anything changes.
            Fle? filaExistente = await _smartDbContext.Fles
                .FirstOrDefaultAsync(f => f.FleDthrChegada == fila.FleDthrChegada && f.FlePacReg == fila.PacReg && f.FleStrCod == fila.FleStrCod && f.FlePsvCod == fila.PsvCod);

            if (filaExistente == null)
            {
                throw new SmartWarningException("O registo na fila de espera não foi encontrado para ser editado.");
            }

            // Any value other than "S" is stored as "N".
            filaExistente.FlePreferencial = fila.FlePreferencial == "S" ? "S" : "N";
            filaExistente.FleStatus = fila.FleStatus;
            filaExistente.FleObs = fila.FleObs;

            DateTime dtAgora = _fusoHorario.ObterHoraUnidade();

            // The attendance time is set only the first time the row goes to "E", so a repeated
            // edit keeps the original time.
            if (fila.FleStatus == "E")
            {
                if (filaExistente.FleDthrAtendimento == null)
                {
                    filaExistente.FleDthrAtendimento = dtAgora;
                }
            }

            // Status "X" also runs the closing steps, which set end time and user and may queue a
            // message in this same transaction.
            if (fila.FleStatus == "X")
            {
                await EncerrarPacienteAsync(_smartDbContext, filaExistente);
            }

            // HERDA_OBS "S" normalizes the note after it was copied from the input.
            if (_ini.GetIni("WEB", "HERDA_OBS", "N") == "S")
            {
                filaExistente.FleObs = Texto.NormalizeString(filaExistente.FleObs);
            }

            // The save is bracketed by the two audit calls and sits inside the transaction, before
            // the commit.
            _auditoria.IniciaQuery();
            await _smartDbContext.SaveChangesAsync();
            _auditoria.RealizaAuditoria();

            await transaction.CommitAsync();

            // Mapped from the tracked entity after commit, so values set during closing are
            // included.
            return Mapper.Map<Fle, DTOFilaDeEsperaListaFila>(filaExistente);
        }
        catch (Exception)
        {
            await transaction.RollbackAsync();
            throw;
        }
    }

    /// <summary>
    /// Closes an attendance: permission "FLE_FIM" is checked before any database work, the row is
    /// closed and committed, and then the agenda integration is notified.
    /// </summary>
    public async Task<bool> EncerrarAtendimentoAsync(DTOFilaDeEsperaListaFila fila)
    {
        if (!await _serviceProvider.GetRequiredService<BLLControleDeAcesso>().BuscaPermissaoAsync(claim.Usuario, "FLE_FIM"))
        {
            throw new SmartUnauthorizedException("Usuário sem permissão para finalizar atendimento.");
        }

        using var _smartDbContext = await _smartDbFilaDeEsperaContext.CreateDbContextAsync();

        await using var transaction = await _smartDbContext.Database.BeginTransactionAsync();
        Fle? filaParaEncerrar = await _smartDbContext.Fles
            .FirstOrDefaultAsync(f => f.FleDthrChegada == fila.FleDthrChegada && f.FlePacReg == fila.PacReg);

        // A missing row throws inside the using; the transaction is disposed without commit, so EF
        // rolls it back.
        if (filaParaEncerrar == null)
        {
            throw new SmartWarningException("Atendimento na fila não encontrado para ser encerrado.");
        }

        await EncerrarPacienteAsync(_smartDbContext, filaParaEncerrar);

        await _smartDbContext.SaveChangesAsync();
        await transaction.CommitAsync();

        // The integration call runs after the commit, so its failure, rethrown as
        // SmartIntegracaoException, does not undo the closing.
        try
        {
            await _serviceProvider.GetRequiredService<BLLVelvibexConnect>().EnviaEncerramentoAgendaAsync(fila);

        }
        catch (Exception ex)
        {
            throw new SmartIntegracaoException($"Erro ao comunicar com VelvibexConnect: {ex.Message}", ex);
        }
        return true;
    }

    /// <summary>
    /// Delegates to the patient-entry service with a fresh context, then processes its auxiliary
    /// messages; the two calls must stay in this order.
    /// </summary>
    public async Task AdicionarTransferirPacienteFilaAsync(DTOFilaDeEspera fila)
    {
        BLLDigitacaoPaciente bLLDigitacaoPaciente = _serviceProvider.GetRequiredService<BLLDigitacaoPaciente>();
        await using var _smartDbContext = _smartDbFilaDeEsperaContext.CreateDbContext();
        await bLLDigitacaoPaciente.RealizarAdicionarTransferirPacienteFilaAsync(fila, _smartDbContext);
        bLLDigitacaoPaciente.ProcessarMensagensAuxiliares();
    }

    /// <summary>
    /// Pre-call checks that throw SmartWarningException to block the call; some branches also run
    /// direct database updates first. A non-preferential row must wait while preferential rows are
    /// open, a preferential patient may have earlier rows promoted, and a check-in step may print
    /// and stop the call.
    /// </summary>
    private async Task RealizarValidacoesDeChamadaAsync(SmartDbFilaDeEsperaContext context, Fle fila, Pac pac, int psvCod, DateTime dthrIni, DateTime dthrFim)
    {
        // Split(';') on an empty setting gives one empty entry, so a patient with an empty
        // PacPrefixoProntPaci1 then counts as listed.
        var sufixoPsv = _ini.GetIni("ATENDE", "SUFIXO_FLUXO_SERVICO_244012725", "").Trim().Split(';');
        if (fila.FlePreferencial != "S" && !sufixoPsv.Contains(pac.PacPrefixoProntPaci1))
        {
            string prefixoFl = _ini.GetIni("ATENDE", "FL_CHM_PRF", "");
            // Text before the first '='; unlike the trimming in ObterProximoPrefixoAsync, "=ABC"
            // gives "" here.
            string strCod = prefixoFl.Split("=")[0];

            // Rows already in the FL_CHM_PRF sector skip both blocks; for others, any preferential
            // "A" row of this Psv in the window, in any sector, blocks first.
            if (fila.FleStrCod != strCod)
            {
                var prioridade = await context.Fles.Where(f => f.FlePreferencial == "S" && f.FleStatus == "A" && f.FlePsvCod == psvCod && f.FleDthrChegada >= dthrIni && f.FleDthrChegada <= dthrFim)
                    .OrderBy(f => f.FleDthrChegada)            // <- critério de desempate
                    .Select(f => new { f.FlePacReg, f.FleDthrChegada })
                    .FirstOrDefaultAsync();
                if (prioridade != null)
                {
                    throw new SmartWarningException("Existem pacientes com prioridade, favor chamar os pacientes com prioridades primeiro.");
                }
                // Then preferential "A" rows in the FL_CHM_PRF sector block with their own
                // message.
                var contador = await context.Fles.Where(f =>
                (f.FleStatus == "A") &&
                (f.FlePreferencial == "S") &&
                (f.FlePsvCod == psvCod) &&
                (f.FleStrCod == strCod) &&
                (f.FleDthrChegada >= dthrIni) &&
                (f.FleDthrChegada <= dthrFim))
                .OrderBy(f => f.FleDthrChegada)            // <- critério de desempate
                .Select(f => new { f.FlePacReg, f.FleDthrChegada })
                .FirstOrDefaultAsync();
                if (contador != null)
                {
                    throw new SmartWarningException("Existem pacientes com os sufixos FL_CHM_PRF, favor chamar os pacientes primeiro.");
                }
            }
        }
        // For a listed preferential patient whose PacSexo differs from PacSexoFlPac: when the
        // patient's oldest other row is "A", the Pac flag is synced and every other row of the
        // patient is made preferential with a note.
        if (fila.FlePreferencial == "S" && pac.PacSexo != pac.PacSexoFlPac && (sufixoPsv.Contains(pac.PacPrefixoProntPaci1) == true))
        {
            var fAndamento = await context.Fles.Where(f => f.FlePacReg == pac.PacReg && f.FleDthrChegada != fila.FleDthrChegada).OrderBy(f => f.FleDthrChegada).Select(f => f.FleStatus).FirstOrDefaultAsync();

            if (fAndamento == "A")
            {
                // ExecuteUpdate sends each UPDATE at once, bypassing tracking; the no-tracking pac
                // object keeps its old values.
                context.Pacs.Where(p => p.PacReg == pac.PacReg).ExecuteUpdate(p => p.SetProperty(p => p.PacSexoFlPac, pac.PacSexo));
                context.Fles.Where(p => p.FlePacReg == pac.PacReg && p.FleDthrChegada != fila.FleDthrChegada).ExecuteUpdate(p => p.SetProperty(p => p.FlePreferencial, "S"));
                context.Fles.Where(p => p.FlePacReg == pac.PacReg && p.FleDthrChegada != fila.FleDthrChegada).ExecuteUpdate(p => p.SetProperty(p => p.FleObs, "A autoatendimento registrou a senha com prioridade, favor chamar o paciente."));
            }
        }
        // filaCheckIn is psvCod when FL_EXB_CON is empty and -1 otherwise; the block needs it not
        // -1, no check-in time and FL_EXB_CKECK_IN_ATEND "S".
        var filaCheckIn = string.IsNullOrEmpty(_ini.GetIni("ATENDE", "FL_EXB_CON", "")) ? psvCod : -1;

        if (filaCheckIn != -1 && pac.PacCheckInDthr == null && _ini.GetIni("ATENDE", "FL_EXB_CKECK_IN_ATEND", "N") == "S")
        {
            string impressoraP2000 = _ini.GetIni("RECEPCAO", "TIPO_IMP_P2000", "PDF");

            string[] psvFila = _ini.GetIni("ATENDE", "FL_EXB_CON", "N").Split(';');

            // psvCod must also appear in the ';'-separated FL_EXB_CON list.
            if (psvFila.Contains(psvCod.ToString()))
            {
                // That printer type stops the call with a warning before anything is written.
                if (impressoraP2000 == "ZEBRA")
                {
                    throw new SmartWarningException("A fila está retornando para a impressora Zebra. Essa funcionalidade ainda não foi implementada.");
                }
                else
                {
                    // The attendance is fetched before the check-in columns change; the three
                    // updates run as separate immediate statements.
                    AtendimentoRecepcao atendimento = await _serviceProvider.GetRequiredService<AtendimentoRecepcao>().BuscaAtendimentoRecepcaoAsync(pac.PacReg, default);
                    try
                    {
                        DateTime dthr = _fusoHorario.ObterHoraUnidade();
                        context.Pacs.Where(p => p.PacReg == pac.PacReg).ExecuteUpdate(p => p.SetProperty(p => p.PacCheckInDthr, dthr));
                        context.Pacs.Where(p => p.PacReg == pac.PacReg).ExecuteUpdate(p => p.SetProperty(p => p.PacCheckInUrg, claim.Usuario));
                        context.Pacs.Where(p => p.PacReg == pac.PacReg).ExecuteUpdate(p => p.SetProperty(p => p.PacCheckInSenha, _ini.GetIni("ATENDE", "FL_EXB_CON_SET", "")));
                        context.SaveChanges();
                        await LogRegistryAsync("BLL.BLLFilaDeEspera.RealizarValidacoesDeChamada", "Executou a atualização do checkin do paciente na fila");
                    }
                    catch (Exception e)
                    {
                        _ = e.ToString();
                        // throw; rethrows with the original stack trace.
                        throw;
                    }
                    // After the check-in slip is built, exported and printed, the call always ends
                    // with a warning, so the row never reaches "E" in this path while the check-in
                    // updates remain.
                    AgendaCapa agendaCapa = _serviceProvider.GetRequiredService<AtendimentoRecepcao>().BuscaCheckinPacienteSenha(atendimento);
                    byte[] pdf = ExportarPdfRelSenhaAtendRecepcao(agendaCapa);
                    await ImprimeRelAtendimentoPaciente(pdf);

                    throw new SmartWarningException("A fila está retornando.");
                }
            }
        }
    }

    /// <summary>
    /// Result of ObterProximoPrefixoAsync; pacReg 0 with a default date means no row was found.
    /// </summary>
    public class ResultadoPrefixo
    {
        public int pacReg { get; set; }
        public DateTime dthrChegada { get; set; }
    }

    /// <summary>
    /// Result of ObterProximoPorPrefixoAsync, with the same not-found convention.
    /// </summary>
    public class ResultadoFila
    {
        public int pacReg { get; set; }
        public DateTime dthrChegada { get; set; }
    }
}
