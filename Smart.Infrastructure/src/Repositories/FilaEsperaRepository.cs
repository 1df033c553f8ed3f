/*
 * Reads and writes the waiting-queue rows (Fles) and the rows joined to them through one
 * SmartDbContext. The DefinirPeriodoFila overloads compute a time window from the ATENDE/TIPO_FILA
 * setting and the unit clock, and callers pass that window into the count, max, list and
 * next-patient queries. The Add methods only stage entities, and nothing in this class calls
 * SaveChanges, so inserts and edits to tracked entities reach the database only when the caller
 * commits. BuscaListaPsvAsync and BuscaLocalFilaAsync keep their results in IMemoryCache.
 * ObterProximoAsync and the two prefix methods change provider and totem counters on tracked rows
 * as they choose the next entry.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO;
using Smart.Application.DTO.Agenda;
using Smart.Application.DTO.FilaDeEspera;
using Smart.Application.DTO.Prestador;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Infrastructure.Persistence.Context;
using Smart.Domain;
using Smart.Domain.Entities;
using Smart.Util;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.DependencyInjection;
using System.Text.Json;

namespace Smart.Infrastructure.Persistence.Repositories;

public class FilaEsperaRepository : IFilaEsperaRepository
{
    /// <summary>
    /// Queries here that skip AsNoTracking return tracked entities, so a caller's edits to them are
    /// written on the next commit of this context.
    /// </summary>
    private readonly SmartDbContext _context;
    private readonly IUnitOfWork _unitOfWork;
    private readonly IRequestContext _requestContext;
    /// <summary>
    /// Supplies the unit's current time, which the period, elapsed-time and totem timestamp code
    /// uses instead of the machine clock.
    /// </summary>
    private readonly FusoHorario _fusoHorario;
    /// <summary>
    /// Turns two instants into elapsed minutes for the wait, delay and attendance times in
    /// BuscaFilaAsync.
    /// </summary>
    private readonly Tempo _tempo;
    /// <summary>
    /// Reads the TIPO_FILA setting that decides how wide a queue period is.
    /// </summary>
    private readonly Ini _ini;
    /// <summary>
    /// Shared across requests, so each cached list is stored and returned as the same instance to
    /// every caller.
    /// </summary>
    private readonly IMemoryCache _memoryCache;

    public FilaEsperaRepository(SmartDbContext context, IUnitOfWork unitOfWork, FusoHorario fusoHorario, Ini ini, Tempo tempo, IRequestContext requestContext, IMemoryCache memoryCache)
    {
        _context = context;
        _unitOfWork = unitOfWork;
        _fusoHorario = fusoHorario;
        _ini = ini;
        _tempo = tempo;
        _requestContext = requestContext;
        _memoryCache = memoryCache;
    }    

    /// <summary>
    /// Untracked lookup of a still-open entry (status A, E or P) for the same patient, provider and
    /// exact arrival instant; null when none matches.
    /// </summary>
    public async Task<Fle?> GetFleExistente(int flePacReg, int flePsvCod, DateTime fleDthrChegada)
    {
        // The returned entity is detached, so changing it does nothing unless it is attached to a
        // context.
        return await _context.Fles
            .AsNoTracking()                  
            .FirstOrDefaultAsync(f => f.FlePacReg == flePacReg && f.FlePsvCod == flePsvCod && f.FleDthrChegada == fleDthrChegada && new[] { "A", "E", "P" }.Contains(f.FleStatus));
    }

    /// <summary>
    /// True when the sector already has an entry with this FleBip value (shown as FleSenha in
    /// BuscaFilaAsync) whose arrival lies inside the inclusive window.
    /// </summary>
    public async Task<bool> GetFleSenhaExistente(string? fleStrCod, DateTime dthrIni, DateTime dthrFim, string fleBip)
    {
        return await _context.Fles
            .AsNoTracking()
            .AnyAsync(f => f.FleStrCod == fleStrCod && f.FleDthrChegada >= dthrIni && f.FleDthrChegada <= dthrFim && f.FleBip == fleBip);
    }

    /// <summary>
    /// Highest FleOrdem among the provider's entries in the inclusive window, across all sectors.
    /// </summary>
    public async Task<decimal?> GetFleMaxFleOrdem(int flePsvCod, DateTime dthrIni, DateTime dthrFim)
    {
        // The cast to decimal? makes the empty case return null instead of throwing, so the caller
        // can start numbering from its own base.
        return await _context.Fles
            .AsNoTracking()
            .Where(f => f.FlePsvCod == flePsvCod && f.FleDthrChegada >= dthrIni && f.FleDthrChegada <= dthrFim)
            .MaxAsync(f => (decimal?)f.FleOrdem);
    }

    /// <summary>
    /// Loads every entry of this sector and provider from the given arrival up to dthrFim whose
    /// FleOrdem is at or above novaOrdem.
    /// </summary>
    public async Task<List<Fle>> GetListFleOrdenar(string? fleStrCod, int flePsvCod, DateTime fleDthrChegada, DateTime dthrFim, decimal novaOrdem)
    {
        // Tracked on purpose: the caller can shift FleOrdem on the returned rows and the new order
        // is saved on commit.
        return await _context.Fles
            .Where(f => f.FleStrCod == fleStrCod && f.FlePsvCod == flePsvCod
                        && f.FleDthrChegada >= fleDthrChegada && f.FleDthrChegada <= dthrFim
                        && f.FleOrdem >= novaOrdem)
            .ToListAsync();
    }

    /// <summary>
    /// Stages the row as Added; the INSERT happens only when the context is saved.
    /// </summary>
    public async Task AddFleAsync(Fle fle)
    {
        await _context.AddAsync(fle);
    }

    /// <summary>
    /// Synchronous staging through Add; the row is inserted on the next save, like AddFleAsync.
    /// </summary>
    public async Task AddFle(Fle fle)
    {
         _context.Add(fle);
    }

    /// <summary>
    /// Stages the Mfl row as Added for the next save.
    /// </summary>
    public async Task AddMflAsync(Mfl mfl)
    {
        await _context.AddAsync(mfl);
    }

    /// <summary>
    /// Synchronous staging of the Mfl row for the next save.
    /// </summary>
    public async Task AddMfl(Mfl mfl)
    {
         _context.Add(mfl);
    }
    
    /// <summary>
    /// Window for the current queue, worked out from the unit's clock. A value ending in S or H, in
    /// either case, means that many seconds or hours on each side of now: with "30S" at 10:00:00
    /// the window is 09:59:30 to 10:00:30, and with "2H" it is 08:00 to 12:00. TURNO, in any case,
    /// selects the morning or afternoon half of the day. Any other value, or a number that fails to
    /// parse (as in "XS"), keeps the whole day.
    /// </summary>
    public async Task<(DateTime dthrIni, DateTime dthrFim)> DefinirPeriodoFila(string strCod)
    {
        // Falls back to "DIA" when the key is missing, which goes through to the whole-day window.
        string sTipoFila = await _ini.GetIni("ATENDE", "TIPO_FILA", "DIA");
            // All bounds derive from the unit's time, so they follow the unit's time zone rather
            // than the server's.
            DateTime dthrServer = await _fusoHorario.ObterHoraUnidade();
            DateTime dthrIni = dthrServer.Date;    
            // The whole-day default runs from 00:00:00 to 23:59:59; the end is inclusive to the
            // second, so the queries here compare it with <=.
            DateTime dthrFim = dthrIni.Date.Add(new TimeSpan(23, 59, 59));
        
          if (!string.IsNullOrEmpty(sTipoFila))
        {
            // Checked before H and TURNO; a value ending in S gets only this branch, and if the
            // part before the letter is not an integer the whole-day window stays.
            if (sTipoFila.EndsWith("S", StringComparison.OrdinalIgnoreCase))
            {                     
                // The [..^1] range strips the trailing letter, so "30S" parses as 30.
                if (int.TryParse(sTipoFila[..^1], out int segundos))
                {
                    dthrIni = dthrServer.AddSeconds(-segundos);
                    dthrFim = dthrServer.AddSeconds(segundos);
                }
            }
            else if (sTipoFila.EndsWith("H", StringComparison.OrdinalIgnoreCase))
            {                    
                // "2H" parses as 2; the window then spans 2 hours on each side of now, and can
                // cross midnight.
                if (int.TryParse(sTipoFila[..^1], out int horas))
                {
                    dthrIni = dthrServer.AddHours(-horas);
                    dthrFim = dthrServer.AddHours(horas);
                }
            }
            else if (sTipoFila.Equals("TURNO", StringComparison.OrdinalIgnoreCase))
            {
                // Noon splits the day: at 11:59:59 the morning half (00:00:00–11:59:59) is used,
                // and from 12:00:00 on the afternoon half (12:00:00–23:59:59).
                if (dthrServer.TimeOfDay.TotalSeconds < TimeSpan.Parse("12:00:00").TotalSeconds)
                {
                    dthrIni = dthrServer.Date;
                    dthrFim = dthrServer.Date.Add(new TimeSpan(11, 59, 59));
                }
                else
                {
                    dthrIni = dthrServer.Date.Add(new TimeSpan(12, 0, 0));
                    dthrFim = dthrServer.Date.Add(new TimeSpan(23, 59, 59));
                }
            }
        }

        return (dthrIni, dthrFim);
    }

    /// <summary>
    /// Same rules as the other overload, with two differences. The suffix and "TURNO" checks here
    /// are case-sensitive, so "30s" or "turno" fall to the whole-day default. When an S or H value
    /// has a non-numeric prefix, the caller's dthrIni and dthrFim come back unchanged instead of
    /// the whole day.
    /// </summary>
    public async Task<(DateTime dthrIni, DateTime dthrFim)> DefinirPeriodoFila(string strCod, DateTime dthrIni, DateTime dthrFim)
    {
        DateTime dthrServer;
        // With the "DIA" default, a missing key ends in the default branch.
        string? sTipoFila = await _ini.GetIni("ATENDE", "TIPO_FILA", "DIA");
        dthrServer = await _fusoHorario.ObterHoraUnidade();

        // The cases are tried in order, so a value ending in S never reaches the H or TURNO cases.
        switch (sTipoFila)
        {
            // The not null pattern keeps a null setting away from EndsWith; null goes to the
            // default case.
            case not null when sTipoFila.EndsWith("S"):
                if (!int.TryParse(sTipoFila[..^1], out int segundos))
                    break;
                dthrIni = dthrServer.AddSeconds(-segundos);
                dthrFim = dthrServer.AddSeconds(segundos);
                break;
            // The break on a failed parse skips all assignments and keeps the window that was
            // passed in.
            case not null when sTipoFila.EndsWith("H"):
                if (!int.TryParse(sTipoFila[..^1], out int horas))
                    break;
                dthrIni = dthrServer.AddHours(-horas);
                dthrFim = dthrServer.AddHours(horas);
                break;
            // Exact, case-sensitive match; the halves are the same as in the other overload.
            case "TURNO":
                if (dthrServer.TimeOfDay < TimeSpan.Parse("12:00:00"))
                {
                    dthrIni = dthrServer.Date.Add(TimeSpan.Parse("00:00:00"));
                    dthrFim = dthrServer.Date.Add(TimeSpan.Parse("11:59:59"));
                }
                else
                {
                    dthrIni = dthrServer.Date.Add(TimeSpan.Parse("12:00:00"));
                    dthrFim = dthrServer.Date.Add(TimeSpan.Parse("23:59:59"));
                }
                break;
            // Covers null, "DIA" and every unmatched value: today from 00:00:00 to 23:59:59 on the
            // unit's clock.
            default:
                dthrIni = dthrServer.Date;
                dthrFim = dthrIni.Add(TimeSpan.Parse("23:59:59"));
                break;
        }

        return (dthrIni, dthrFim);
    }  

    /// <summary>
    /// Lists the queue rows of the providers in psvCod that arrived between inicioPeriodo and
    /// fimPeriodo, with the patient, provider, schedule, procedure, insurance and sector joined in.
    /// setorCod accepts '*' as a wildcard, and an empty value matches everything. A paciente (the
    /// register or part of the name) limits the list to that patient; finished entries ("X") come
    /// only with ckPacientesAtendidos.
    /// </summary>
    public async Task<List<DTOFilaDeEsperaListaFila>> BuscaFilaAsync(DTOFilaDeEsperaFiltroFila filtro)
    {
        // Subqueries para priorização CONDICIONAL baseada no tipo de busca
        IQueryable<Mfl> mflSubquery = _context.Mfls;
        // Each subquery below gets a sort direction from the search mode: descending when
        // searching by patient, ascending when searching by date.
        IQueryable<Agm> agmSubquery;
        IQueryable<Hsp> hspSubquery;
        IQueryable<Smk> smkSubquery;

        // Taken once so that every open entry in this call measures its elapsed times against the
        // same instant.
        DateTime dtAgora = await _fusoHorario.ObterHoraUnidade();

        // Se filtro por paciente específico: buscar últimos registros (DESC)
        // Se filtro por data: buscar registros mais antigos (ASC)
        if (!string.IsNullOrEmpty(filtro.paciente))
        {
            // Filtro por paciente específico: priorizar últimos atendimentos
            mflSubquery = mflSubquery
                .OrderByDescending(m => m.MflFleDthrCheg);
            
            // Schedule rows are limited to the period converted to UTC, with one extra day on the
            // end, so a schedule on the day after fimPeriodo still joins.
            agmSubquery = _context.Agms
                .Where(a => a.AgmDthr >= filtro.inicioPeriodo.ToUniversalTime() &&
                            a.AgmDthr <= filtro.fimPeriodo.AddDays(1).ToUniversalTime())                               
                .OrderByDescending(a => a.AgmDthr);
                
            // Only the ordering differs between the two modes; there is no filter on these rows,
            // and they are matched through smk.SmkOsmHsp in the main query.
            hspSubquery = _context.Hsps
                .OrderByDescending(h => h.HspSerieAgenda)
                .ThenByDescending(h => h.HspSerieLanc)
                .ThenByDescending(h => h.HspNum);
                
            smkSubquery = _context.Smks
                .OrderByDescending(s => s.SmkOsmNum)
                .ThenByDescending(s => s.SmkOsmOri);
        }
        else
        {
            // Filtro por data: priorizar registros mais antigos
            mflSubquery = mflSubquery
                .OrderBy(m => m.MflFleDthrCheg);

            // Same UTC window, plus one day, as in the patient search branch.
            agmSubquery = _context.Agms
                .Where(a => a.AgmDthr >= filtro.inicioPeriodo.ToUniversalTime() &&
                            a.AgmDthr <= filtro.fimPeriodo.AddDays(1).ToUniversalTime())                            
                .OrderBy(a => a.AgmDthr);
                
            hspSubquery = _context.Hsps
                .OrderBy(h => h.HspSerieAgenda)
                .ThenBy(h => h.HspSerieLanc)
                .ThenBy(h => h.HspNum);
                
            smkSubquery = _context.Smks
                .OrderBy(s => s.SmkOsmNum)
                .ThenBy(s => s.SmkOsmOri);
        }

        // Query com LEFT JOIN condicional baseado no tipo de busca
        // Usar subqueries com priorização condicional
        var query = from fila in _context.Fles.AsNoTracking()
                where fila.FleDthrChegada >= filtro.inicioPeriodo 
                      && fila.FleDthrChegada <= filtro.fimPeriodo 
                      && fila.FleStatus != null 
                      && (filtro.ckPacientesAtendidos || fila.FleStatus != "X")
                      && EF.Functions.Like(fila.FleStrCod ?? "", !string.IsNullOrEmpty(filtro.setorCod) ? filtro.setorCod.Replace("*", "%") : "%")
                      && filtro.psvCod.Contains(fila.FlePsvCod)
                join mfl in mflSubquery on fila.FlePacReg equals mfl.MflPacReg into mflGroup
                from mfl in mflGroup.DefaultIfEmpty()
                join psv in _context.Psvs on fila.FlePsvCod equals psv.PsvCod
                into
                    psvGroup
                from psv in psvGroup.DefaultIfEmpty()
                join agm in agmSubquery on fila.FlePacReg equals agm.AgmPac into agmGroup
                from agm in agmGroup.DefaultIfEmpty()
                join agd in _context.Agds on agm.AgmAgeNumero equals agd.AgdAgeNumero into agdGroup
                from agd in agdGroup.DefaultIfEmpty()
                join usr in _context.Usrs on agm.AgmUsrIns equals usr.UsrLogin
                into
                    usrGroup
                from usr in usrGroup.DefaultIfEmpty()
                join pac in _context.Pacs on fila.FlePacReg equals pac.PacReg
                where string.IsNullOrEmpty(filtro.paciente) || fila.FlePacReg.ToString() == filtro.paciente || EF.Functions.Like(pac.PacNome, "%" + filtro.paciente + "%")
                join smk in smkSubquery on new { Serie = agm.AgmOsmSerie, Num = agm.AgmOsmNum } equals new
                    { Serie = smk.SmkOsmSerie, Num = smk.SmkOsmNum }
                into smkGroup
                // Items without a service order never belong to the schedule (the key match above
                // would pair a row without a schedule with each of them).
                from smk in smkGroup.Where(s => s.SmkOsmNum != null).DefaultIfEmpty()
                join hsp in hspSubquery on smk.SmkOsmHsp equals hsp.HspNum into hspGroup
                from hsp in hspGroup.DefaultIfEmpty()
                join conv in _context.Cnvs on pac.PacCnv equals conv.CnvCod
                into convGroup
                from conv in convGroup.DefaultIfEmpty()
                join str in _context.Strs on fila.FleStrCod equals str.StrCod
                into strGroup
                from str in strGroup.DefaultIfEmpty()
                select new
                {
                    // The sector filter passes setorCod to LIKE with '*' turned into '%' ("01*"
                    // becomes "01%"); an empty setorCod becomes "%", and a null FleStrCod is
                    // compared as "". The patient join is inner, so an entry without a matching
                    // Pac row is left out. The paciente text matches the register as text or any
                    // part of the name, so "123" finds register 123 and also names containing
                    // "123". Only the columns listed here are read from the database.
                    fila = new
                    {
                        fila.FlePacReg,
                        fila.FleDthrChegada,
                        fila.FleDthrMarcada,
                        fila.FleDthrAtendimento,
                        fila.FleDthrFinal,
                        fila.FleStrCod,
                        fila.FlePsvCod,
                        fila.FleAtdLocal,
                        fila.FleCor,
                        fila.FleStatus,
                        fila.FleObsPsv,
                        fila.FleMflRetorno,
                        fila.FleDthrChegadaInicial,
                        fila.FleObs,
                        fila.FleBip,
                        fila.FlePreferencial,
                        fila.FleOrdem
                    },
                    psv = new
                    {
                        psv.PsvCod,
                        psv.PsvApel
                    },
                    agm = new
                    {
                        agm.AgmId,
                        agm.AgmAgeNumero,
                        agm.AgmOsmNum,
                        agm.AgmIndTeleconsulta,
                        agm.AgmDthrGrupo
                    },
                    smk = new
                    {
                        smk.SmkRot
                    },                    
                    conv = new
                    {
                        conv.CnvNome
                    },
                    pac = new
                    {                        
                        pac.PacReg,
                        pac.PacNome,
                        pac.PacPront,
                        pac.PacNasc,
                        pac.PacSexo
                    },
                    str = new
                    {                        
                        str.StrNome
                    },
                    agd = new
                    {
                        agd.AgdDescrGrupo
                    }
                };

        // Runs the whole join as one SQL statement; the mapping below happens in memory.
        var resultado = await query
            .ToListAsync();

        // Open entries measure up to dtAgora: wait time runs from arrival to attendance or to now,
        // and attendance time runs from attendance to final or to now. The delay and attendance
        // times are 0 when their start instant is null. FleDthrMarcada prefers the schedule's
        // AgmDthrGrupo. Because this Select runs over the in-memory list, QtdeChamada sends one
        // COUNT query per row.
        var filaDto = resultado
            .Select(q => new DTOFilaDeEsperaListaFila
            {
                FleDthrChegada = q.fila.FleDthrChegada,
                FleTempoEspera = _tempo.CalcularMinutosDecorridos(q.fila.FleDthrChegada, q.fila.FleDthrAtendimento ?? dtAgora),
                FleTempoDecorrido = q.fila.FleDthrMarcada != null ? _tempo.CalcularMinutosDecorridos(q.fila.FleDthrMarcada ?? dtAgora, q.fila.FleDthrAtendimento ?? dtAgora) : 0,
                FleDthrMarcada = q.agm?.AgmDthrGrupo ?? q.fila.FleDthrMarcada,
                FleDthrAtendimento = q.fila.FleDthrAtendimento,
                FleTempoAtendimento = q.fila.FleDthrAtendimento != null ? _tempo.CalcularMinutosDecorridos(q.fila.FleDthrAtendimento ?? dtAgora, q.fila.FleDthrFinal ?? dtAgora) : 0,
                FleStrCod = q.fila.FleStrCod,
                FleStrNome = !string.IsNullOrEmpty(q.str?.StrNome) ? q.str.StrNome.Trim() : "",
                PacReg = q.pac.PacReg,
                PacNome = !string.IsNullOrEmpty(q.pac.PacNome) ? q.pac.PacNome.Trim() : "",
                ConvNome = q.conv?.CnvNome,
                PacPront = q.pac.PacPront,
                PacSexo = q.pac.PacSexo,
                PacIdade = Util.Idade.CalcularIdade(q.pac.PacNasc ?? dtAgora),
                FleLocal = q.fila.FleAtdLocal,
                FleCor = q.fila.FleCor,
                PsvApelResp = !string.IsNullOrEmpty(q.psv?.PsvApel) ? q.psv.PsvApel.Trim() : "",
                PsvCod = q.psv?.PsvCod ?? q.fila.FlePsvCod,
                FleStatus = q.fila.FleStatus,
                FleObsPsv = q.fila.FleObsPsv,
                FleMflRetorno = q.fila.FleMflRetorno,
                FleDthrChegadaInicial = q.fila.FleDthrChegadaInicial,
                FleObs = q.fila.FleObs,
                FleSenha = q.fila.FleBip,
                FleProcedimento = !string.IsNullOrEmpty(q.smk?.SmkRot) ? q.smk.SmkRot.Trim() : string.Empty,
                FlePreferencial = q.fila.FlePreferencial ?? "N",
                FleOrdem = q.fila.FleOrdem,
                QtdeChamada = _context.Mfls.Count(m => m.MflFleDthrCheg == q.fila.FleDthrChegada &&
                    m.MflPacReg == q.fila.FlePacReg),
                IndTeleconsulta = q.agm != null ? (q.agm.AgmIndTeleconsulta == "S") : false,
                DthrGrupo = q.agm?.AgmDthrGrupo,
                AgdDescrGrupo = (q.agd != null && !string.IsNullOrEmpty(q.agd.AgdDescrGrupo))
                    ? q.agd.AgdDescrGrupo.Trim()
                    : ""
            })
            .ToList();

        // Remove as linhas repetidas que os joins podem trazer
        var listaSaida = filaDto
            .GroupBy(x => new
            {
                x.FleDthrChegada,
                x.FleTempoEspera,
                x.FleTempoDecorrido,
                x.FleDthrMarcada,
                x.FleDthrAtendimento,
                x.FleTempoAtendimento,
                x.FleStrCod,
                x.FleStrNome,
                x.PacReg,
                x.PacNome,
                x.ConvNome,
                x.PacPront,
                x.PacSexo,
                x.PacIdade,
                x.FleLocal,
                x.FleCor,
                x.PsvApelResp,
                x.PsvCod,
                x.FleStatus,
                x.FleObsPsv,
                x.FleMflRetorno,
                x.FleDthrChegadaInicial,
                x.FleObs,
                x.FleSenha,
                x.FleProcedimento,
                x.FlePreferencial,
                x.FleOrdem,
                x.QtdeChamada,
                x.IndTeleconsulta,
                x.DthrGrupo,
                x.AgdDescrGrupo
            })
            .Select(g => g.First())
            .ToList();

        // The GroupBy above keys on every DTO field. Rows that differ only in joined columns that
        // are not projected, such as several Mfl or Hsp matches, come out identical and collapse
        // to one. For example, a patient with three Mfl rows gives three equal DTOs and one output
        // row, while rows that differ in FleProcedimento stay separate.
        return  listaSaida;
    }

    /// <summary>
    /// Providers the current user may pick for the queue, optionally filtered by text, cached for
    /// 10 minutes per user and search text.
    /// </summary>
    public async Task<List<DTOFilaDeEsperaListaPsv>> BuscaListaPsvAsync(string? busca)
    {
        // Cache porque 'TODOS OS PRESTADORES' e usado a toda hora na tela
        // "ADICIONAR" (Tempo Real) e a query rodava no Oracle cada vez.
        var usuario = _requestContext.ClaimSmart!.Usuario!;
        var cacheKey = ("filaespera_listapsv", usuario, busca ?? "todos");
        // A cache hit skips both database queries; provider changes appear only after the entry
        // expires.
        if (!_memoryCache.TryGetValue(cacheKey, out List<DTOFilaDeEsperaListaPsv>? psvCache))
        {
            // The login's own provider (UsrPsv) widens the list below; an unknown login sees only
            // scope 'P' providers.
            var usr = await _context.Usrs
                .AsNoTracking()
                .FirstOrDefaultAsync(u => u.UsrLogin == usuario);

            // Filters are added to this query one by one and run as a single SQL statement at
            // ToListAsync.
            var psvQuery = _context.Psvs.AsNoTracking();

            // Usuario encontrado vê o seu prestador e os de escopo 'P';
            // sem usuario, apenas os de escopo 'P'.
            if (usr != null)
                psvQuery = psvQuery.Where(p => p.PsvCod == usr.UsrPsv || p.PsvFilaEscopo == "P");
            else
                psvQuery = psvQuery.Where(p => p.PsvFilaEscopo == "P");

            // Filtro por texto (apel, código ou CRM)
            if (!string.IsNullOrEmpty(busca))
            {
                // A numeric text matches the provider code, the CRM number or the name, so "1234"
                // finds code 1234, CRM 1234 or "1234" in PsvNome. Any other text is matched only
                // against PsvNome.
                if (int.TryParse(busca, out int buscaCod))
                    psvQuery = psvQuery.Where(p => p.PsvCod == buscaCod || p.PsvNome.Contains(busca) || p.PsvCrm == buscaCod);
                else
                    psvQuery = psvQuery.Where(p => p.PsvNome.Contains(busca));
            }

            // Exclui os tipos R, I e O e o escopo 'N' (escopo null entra)
            psvQuery = psvQuery.Where(p =>
                (p.PsvTipo != "R" && p.PsvTipo != "I" && p.PsvTipo != "O") &&
                (p.PsvFilaEscopo != "N" || p.PsvFilaEscopo == null)
            );

            // Ordenar por apelido e projetar só as 5 colunas usadas pela tela
            var data = await psvQuery
                .OrderBy(p => p.PsvApel)
                .Select(p => new DTOFilaDeEsperaListaPsv
                {
                    PsvCod = p.PsvCod,
                    PsvNome = p.PsvNome,
                    PsvApel = p.PsvApel,
                    PsvFilaNome = string.IsNullOrEmpty(p.PsvFilaNome) ? p.PsvApel : p.PsvFilaNome,
                    PsvCrm = p.PsvCrm != null ? p.PsvCrm : null
                })
                .ToListAsync();

            // An empty result is cached too, so a search with no hits is not repeated for 10
            // minutes.
            psvCache = data;
            // The expiry is absolute, so even a list in constant use is reloaded every 10 minutes.
            _memoryCache.Set(cacheKey, psvCache, new MemoryCacheEntryOptions
            {
                AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(10)
            });
        }

        // Callers get the cached instance itself; changing the list would change what later calls
        // for the same key receive.
        return psvCache!;
    }

    /// <summary>
    /// Active queue locations (LocFilaEspera "S", not logically deleted) of one sector, ordered by
    /// name.
    /// </summary>
    public async Task<List<DTOLocalFilaDeEspera>> BuscaLocalFilaAsync(string? setorCod)
    {
        // An empty or null sector returns a new empty list without touching the database or the
        // cache.
        if (string.IsNullOrEmpty(setorCod))
        {
            return new List<DTOLocalFilaDeEspera>();
        }

        // Cache porque 'Definir Local' disparava a query a cada clique e a tela
        // trava quando o Oracle do cliente esta lento. Locais de fila quase nao
        // mudam, entao 1h de cache por setor resolve.
        var cacheKey = "filaespera_locais_" + setorCod;
        // A stored null counts as a miss, so the query runs again and replaces it.
        if (_memoryCache.TryGetValue(cacheKey, out List<DTOLocalFilaDeEspera>? locaisCache) && locaisCache != null)
        {
            return locaisCache;
        }

        // Projetar direto pra DTO no SQL (antes trazia a entidade Loc inteira pra
        // mapear só 3 campos — desperdício de banda/memória).
        var locais = await _context.Locs
            .AsNoTracking()
            .Where(l => l.LocFilaEspera == "S" && l.LocStr == setorCod
                        && (l.LocDelLogica == null || l.LocDelLogica != "S"))
            .OrderBy(l => l.LocNome)
            .Select(l => new DTOLocalFilaDeEspera
            {
                LocCod = l.LocCod,
                LocNome = l.LocNome,
                LocStr = l.LocStr
            })
            .ToListAsync();

        // Stored for one hour per sector, empty lists included; a location added in that hour
        // shows up only after expiry.
        _memoryCache.Set(cacheKey, locais, new MemoryCacheEntryOptions
        {
            AbsoluteExpirationRelativeToNow = TimeSpan.FromHours(1)
        });

        return locais;
    }

    // Lookup direto no Loc (ativo, nao deletado), comparando o código sem os
    // espaços à direita do Oracle.
    public async Task<DTOLocalFilaDeEspera?> ObterLocalAtivoAsync(string? locCod)
    {
        // A blank or whitespace-only code returns null without a query.
        if (string.IsNullOrWhiteSpace(locCod))
            return null;

        // The input is trimmed on both sides and the column only on the right, so " L1 " finds a
        // stored "L1   ".
        var codigo = locCod.Trim();

        // Unlike BuscaLocalFilaAsync, this does not require LocFilaEspera "S" or any sector; any
        // location that is not logically deleted can match, and only the first is returned.
        return await _context.Locs
            .AsNoTracking()
            .Where(l => l.LocCod.TrimEnd() == codigo && (l.LocDelLogica == null || l.LocDelLogica != "S"))
            .Select(l => new DTOLocalFilaDeEspera { LocCod = l.LocCod, LocNome = l.LocNome, LocStr = l.LocStr })
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// Counts the provider's entries in status A whose arrival lies in the inclusive window, joined
    /// through PsvTotems.
    /// </summary>
    public async Task<int> ObterQuantidadeFila(int psvCod, DateTime dthrIni, DateTime dthrFim)
    {
        // The join pairs each entry with every totem row of the provider. With 2 totem rows and 3
        // waiting entries the count is 6, and a provider without totem rows gives 0.
        var query = from psv in _context.PsvTotems.AsNoTracking()
            join fle in _context.Fles.AsNoTracking() on psv.PsvTPsvCod equals fle.FlePsvCod
            where psv.PsvTPsvCod == psvCod &&
                  fle.FleDthrChegada >= dthrIni &&
                  fle.FleDthrChegada <= dthrFim &&
                  fle.FleStatus == "A"
            select new { psv, fle };

        // CountAsync runs in SQL; the selected pair is never loaded.
        return await query.CountAsync();
    }

    /// <summary>
    /// Untracked match on all four keys; the sector is compared exactly.
    /// </summary>
    public async Task<Fle?> ObterFila(DateTime dthrChegada, int pacReg, string setor, int psvCod)
    {
        return await _context.Fles
            .AsNoTracking()
            .FirstOrDefaultAsync(f =>
                f.FleDthrChegada == dthrChegada &&
                f.FlePacReg == pacReg &&
                f.FleStrCod == setor &&
                f.FlePsvCod == psvCod);
    }

    /// <summary>
    /// Untracked read of one patient by register; null when missing.
    /// </summary>
    public async Task<Pac?> ObterPaciente(int pacReg)
    {
        return await _context.Pacs
            .AsNoTracking()
            .FirstOrDefaultAsync(p => p.PacReg == pacReg);
    }

    /// <summary>
    /// Untracked read; the counter methods below load the same provider tracked so their edits are
    /// saved.
    /// </summary>
    public async Task<Psv?> ObterPrestador(int psvCod)
    {
        return await _context.Psvs
            .AsNoTracking()
            .FirstOrDefaultAsync(p => p.PsvCod == psvCod);
    }

    /// <summary>
    /// Only logins with UsrEpsv "S" and a positive UsrPsv count, so a login without a linked
    /// provider gives null.
    /// </summary>
    public async Task<Usr?> ObterUsuarioResponsavel(string usuario)
    {
        return await _context.Usrs
            .AsNoTracking()
            .FirstOrDefaultAsync(u => u.UsrLogin == usuario && u.UsrEpsv == "S" && u.UsrPsv > 0);
    }
    
    /// <summary>
    /// Same four keys as ObterFila, but tracked and with a nullable sector, so the caller can
    /// change the row and commit.
    /// </summary>
    public async Task<Fle?> ObterFilaExistente(DateTime fleDthrChegada, int pacReg, string? fleStrCod, int psvCod)
    {
        return await _context.Fles
            .FirstOrDefaultAsync(f =>
                f.FleDthrChegada == fleDthrChegada &&
                f.FlePacReg == pacReg &&
                f.FleStrCod == fleStrCod &&
                f.FlePsvCod == psvCod);
    }

    /// <summary>
    /// Tracked match on arrival and patient only; if the same patient has entries in several
    /// sectors or providers at that instant, the database decides which comes first.
    /// </summary>
    public async Task<Fle?> ObterFilaExistenteDtChegPac(DateTime fleDthrChegada, int pacReg)
    {
        return await _context.Fles.FirstOrDefaultAsync(f =>
            f.FleDthrChegada == fleDthrChegada && f.FlePacReg == pacReg);
    }

    // Busca para trocar o prestador da fila: a fila ATIVA (E = na espera,
    // P = em atendimento) do paciente com aquele prestador. Retorna a fila
    // com chegada mais recente se houver mais de uma (defensivo).
    public async Task<Fle?> ObterFilaAtivaPacientePsv(int pacReg, int psvCod)
    {
        return await _context.Fles
            .AsNoTracking()
            .Where(f => f.FlePacReg == pacReg
                        && f.FlePsvCod == psvCod
                        && (f.FleStatus == "E" || f.FleStatus == "P"))
            .OrderByDescending(f => f.FleDthrChegada)
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// Tracked lookup by patient and the arrival stored on the schedule row.
    /// </summary>
    public async Task<Agm?> GetAgm(int flePacReg, DateTime fleDthrChegada)
    {
        return await _context.Agms.Where(x => x.AgmPac == flePacReg && x.AgmFleDthrChegada == fleDthrChegada).FirstOrDefaultAsync();
    }

    // Mudança de modelo (FLE.FleAgmId): busca o Agm vinculado via id. Retorna null se a FLE não tem
    // vínculo (FleAgmId null) ou o AGM foi apagado — chamadores devem tratar.
    public async Task<Agm?> GetAgm(int flePacReg, int? fleAgmId)
    {
        // Tracked, and limited to the given patient, so an AgmId that belongs to another patient
        // also gives null.
        return await _context.Agms.Where(x => x.AgmPac == flePacReg && x.AgmId == fleAgmId).FirstOrDefaultAsync();
    }

    /// <summary>
    /// Tracked lookup on the composite series plus number key.
    /// </summary>
    public async Task<Osm?> GetOsm(short agmOsmSerie, int agmOsmNum)
    {
        return await _context.Osms.Where(x => x.OsmSerie == agmOsmSerie && x.OsmNum == agmOsmNum).FirstOrDefaultAsync();
    }

    /// <summary>
    /// Tracked; the patient check keeps an Hsp number from another patient from matching.
    /// </summary>
    public async Task<Hsp?> GetHsp(int osmHspNum, int flePacReg)
    {
        return await _context.Hsps.Where(x => x.HspNum == osmHspNum && x.HspPac == flePacReg).FirstOrDefaultAsync();
    }

    
    /// <summary>
    /// Provider names for a patient entry in status E that arrived at or after the given instant; a
    /// zero register never matches.
    /// </summary>
    public async Task<DTOPsvFilaNome?> GetPsvFilaNome(int pacReg, DateTime fleDthrChegada)
    {
        // Inner join, so an entry whose provider row is missing gives null. With no ORDER BY, the
        // database picks among several matching entries.
        return await _context.Fles
            .AsNoTracking()
            .Join(
                _context.Psvs.AsNoTracking(),
                fle => fle.FlePsvCod,
                psv => psv.PsvCod,
                (fle, psv) => new { fle, psv }
            )
            .Where(h => h.fle.FlePacReg == pacReg
                        && h.fle.FleDthrChegada >= fleDthrChegada
                        && h.fle.FlePacReg != 0
                        && h.fle.FleStatus == "E"
            )
            .Select(h => new DTOPsvFilaNome
            {
                PsvApel     = h.psv.PsvApel,
                PsvFilaNome = h.psv.PsvFilaNome
            })
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// Some entry still in status E for this sector and provider in the window; without ordering it
    /// is not guaranteed to be the earliest one.
    /// </summary>
    public async Task<Fle?> GetFleAnterior(string fleStrCod, int psvCod, DateTime dthrIni, DateTime dthrFim)
    {
        return await _context.Fles
            .AsNoTracking()
            .Where(f => f.FleStrCod == fleStrCod
                        && f.FlePsvCod == psvCod
                        && f.FleDthrChegada >= dthrIni
                        && f.FleDthrChegada <= dthrFim && f.FleStatus == "E")
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// Both joins are inner, so the result is null when the queue row, its Pac or its Psv is
    /// missing.
    /// </summary>
    public async Task<DTOFlePacPsv?> GetFlePacPsv(DateTime fleDthrChegada, int pacReg, string? fleStrCod, int psvCod)
    {
        // Tracked: the caller changes the queue row and commits.
        return await _context.Fles
            .Where(f => f.FleDthrChegada == fleDthrChegada
                        && f.FlePacReg == pacReg
                        && f.FleStrCod == fleStrCod
                        && f.FlePsvCod == psvCod)
            .Join(_context.Pacs, f => f.FlePacReg, pa => pa.PacReg, (f, pa) => new { f, pa })
            .Join(_context.Psvs, x => x.f.FlePsvCod, p => p.PsvCod, (x, p) => new DTOFlePacPsv
            {
                fila = x.f,
                pac = x.pa,
                psv = p
            })
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// Decides whether the next call should alternate to a preferential patient, using the
    /// provider's quotas (PsvQtNorm, PsvQtPrio) and counters (PsvContNorm, PsvContPrio). It returns
    /// either the current patient or the earliest preferential one. For example, with QtNorm 2,
    /// QtPrio 1 and both counters at 0: the first call sets ContNorm to 1, the second to 2, and the
    /// third finds ContNorm equal to QtNorm. That third call returns the earliest preferential
    /// patient, sets ContPrio to 1, and the final check then resets both counters to 0.
    /// </summary>
    public async Task<(int pacReg, DateTime dthrChegada)> ObterProximoAsync(string? strCod, int psvCod, DateTime dthrIni, DateTime dthrFim, DateTime dthrChegadaAtual, int pacRegAtual)
    {
        // When no switch happens, the caller's own patient and arrival are returned.
        int pacReg = pacRegAtual;
        DateTime dthrChegada = dthrChegadaAtual;

        // Tracked, so the counter edits below are saved with the caller's commit.
        var psv = await _context.Psvs.FirstOrDefaultAsync(p => p.PsvCod == psvCod);
        if (psv == null)
        {
            return (pacReg, dthrChegada);
        }

        // Counts preferential entries in status A after the current arrival for any sector and any
        // date, not only inside dthrIni..dthrFim.
        var totalFila = await _context.Fles
            .CountAsync(f => f.FleStatus == "A" &&
                            f.FlePreferencial == "S" &&
                            f.FlePsvCod == psvCod &&
                            f.FleDthrChegada > dthrChegada);

        // No normal quota, or no preferential patient waiting, clears both counters and keeps
        // the current patient.
        bool deveResetar = psv.PsvQtNorm == null || psv.PsvQtNorm == 0 || totalFila == 0;
        // When the provider has no normal quota or no later preferential entry is waiting, both
        // counters go back to 0 and the current patient stays.
        if (deveResetar)
        {
            psv.PsvContNorm = 0;
            psv.PsvContPrio = 0;
            return (pacReg, dthrChegada);
        }

        // The current entry is needed only to see whether it is itself preferential.
        var fleAtual = await _context.Fles
            .FirstOrDefaultAsync(f => f.FleDthrChegada == dthrChegada &&
                                      f.FlePsvCod == psvCod &&
                                      f.FleStrCod == strCod &&
                                      f.FlePacReg == pacReg);

        // Set whenever the preferential branch runs, even if no preferential entry is found, so
        // the normal counter is then left as it is.
        bool chamouPreferencial = false;

        // 1) Prioridade alternada (PsvQtPrio / PsvContPrio)
        if (fleAtual != null && fleAtual.FlePreferencial == "S" &&
            psv.PsvQtPrio == psv.PsvContPrio)
        {
            psv.PsvContNorm = 0;
            psv.PsvContPrio = 0;
            return (pacReg, dthrChegada);
        }

        // The preferential turn comes only once ContNorm has reached QtNorm; a null counter or
        // null quota on either side never matches a non-null one.
        if (psv.PsvQtNorm == psv.PsvContNorm)
        {
            // A null or zero preferential quota puts no limit on preferential calls; otherwise a
            // call is made only while ContPrio is below QtPrio.
            if (psv.PsvQtPrio == null || psv.PsvQtPrio == 0 || psv.PsvQtPrio > psv.PsvContPrio)
            {
                // Busca pacientes preferenciais
                var minChegada = await _context.Fles
                .Where(f => f.FlePreferencial == "S" &&
                           f.FleStatus == "A" &&
                           f.FlePsvCod == psvCod &&
                           f.FleStrCod == strCod &&
                           f.FleDthrChegada >= dthrIni &&
                           f.FleDthrChegada <= dthrFim)
                .MinAsync(f => (DateTime?)f.FleDthrChegada);

                // With a null quota the quota becomes 0 and the counter is not incremented;
                // otherwise the counter starts from 0 when null and goes up by one.
                if (psv.PsvQtPrio == null)
                {
                    psv.PsvQtPrio = 0;
                }
                else
                {
                    if (psv.PsvContPrio == null)
                        psv.PsvContPrio = 0;

                    // The counter goes up before it is known whether a preferential entry exists
                    // in the window.
                    psv.PsvContPrio = (psv.PsvContPrio ?? 0) + 1;
                }

                // The earliest arrival is looked up again in full to get its patient; when two
                // entries share that instant, the database picks one.
                if (minChegada.HasValue)
                {
                var fle = await _context.Fles.FirstOrDefaultAsync(f =>
                    f.FlePreferencial == "S" &&
                    f.FlePsvCod == psvCod &&
                    f.FleStrCod == strCod &&
                    f.FleDthrChegada == minChegada.Value);

                if (fle != null)
                {
                pacReg = fle.FlePacReg;
                dthrChegada = fle.FleDthrChegada;
                }
                }

                // Marks the turn as preferential, so the normal counter below is not advanced.
                chamouPreferencial = true;
            }
        }

        // A normal turn starts ContNorm again at 1 when it is null or already at quota, and clears
        // ContPrio so each preferential run begins from zero.
        if (!chamouPreferencial)
        {
            // 2) Controle de Contadores de Pessoas Normais
            if (psv.PsvContNorm == null || psv.PsvContNorm == psv.PsvQtNorm)
                psv.PsvContNorm = 0;

            // With QtNorm 3 and ContNorm 3, the counter goes back to 0 above and this makes it 1.
            psv.PsvContNorm = (psv.PsvContNorm ?? 0) + 1;
            psv.PsvContPrio = 0;
        }

        // 3) Reset Final se Contadores = (Qt Max)
        if (psv.PsvContNorm == psv.PsvQtNorm && psv.PsvQtPrio == psv.PsvContPrio)
        {
            psv.PsvContNorm = 0;
            psv.PsvContPrio = 0;
        }

        // The counters are changed only in memory; they reach the database on the caller's commit.
        return (pacReg, dthrChegada);
    }

    /// <summary>
    /// The preferential ("S") waiting entry of the provider in this sector and period that
    /// arrived first; null when there is none.
    /// </summary>
    public async Task<ResultadoFila?> ObterProximoPreferencialAsync(string strCod, int psvCod, DateTime dthrIni, DateTime dthrFim)
    {
        // Untracked and read-only: unlike ObterProximoAsync, no counter changes here.
        return await _context.Fles
            .AsNoTracking()
            .Where(f => f.FlePreferencial == "S" && f.FleStatus == "A" && f.FlePsvCod == psvCod && f.FleStrCod == strCod && f.FleDthrChegada >= dthrIni && f.FleDthrChegada <= dthrFim)
            .OrderBy(f => f.FleDthrChegada)            // <- critério de desempate
            .Select(f => new ResultadoFila { pacReg = f.FlePacReg, dthrChegada = f.FleDthrChegada })
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// Picks the totem prefix whose turn comes next for the provider, using PsvTQdt as each
    /// prefix's quota and PsvTCnt as its calls so far. Only prefixes with an entry in status A in
    /// this sector and window are considered, in PsvTOrdem order. The list is loaded without
    /// tracking, so edits to its items stay in memory. The tracked rows loaded by
    /// FirstOrDefaultAsync below are the ones a commit would write.
    /// </summary>
    public async Task<ResultadoPrefixo?> ObterProximoPorPrefixoAsync(string? strCod, int psvCod, DateTime dthrIni, DateTime dthrFim)
    {
        // Consulta de todos os prestadores ordenados pela ordem de exibição
        var listaTotens = await _context.PsvTotems
            .AsNoTracking()
            .Where(psv => psv.PsvTPsvCod == psvCod &&
                          _context.Fles
                              .Where(f => f.FlePsvCod == psvCod &&
                                          f.FleStrCod == strCod &&
                                          f.FleDthrChegada >= dthrIni &&
                                          f.FleDthrChegada <= dthrFim &&
                                          f.FleStatus == "A")
                              .Select(f => f.FlePsvTPrefixo)
                              .Contains(psv.PsvTPrefixo))
            .OrderBy(psv => psv.PsvTOrdem)
            .ToListAsync();

        // No prefix has waiting entries, so there is nothing to rotate and the result is null.
        if (listaTotens.Count == 0)
        {
            return null;
        }

        // Data de Ultima Alteração
        var ultimaData = await _context.PsvTotems
            .Where(psv => psv.PsvTPsvCod == psvCod)
            .MaxAsync(psv => psv.PsvTDthrAlteracao);

        // With no alteration date, only this local value changes and the counters are left as they
        // are.
        if(ultimaData==null)
        {
            ultimaData = DateTime.UtcNow;
        }
        else if(ultimaData.Value.Date != DateTime.Today)
        {
            // On the first use on a new day, DateTime.Today compared with the stored date, the
            // first tracked totem row of the provider is reset and stamped with the unit time.
            // Other totem rows of the same provider keep their values.
            var psvData= await _context.PsvTotems.FirstOrDefaultAsync(t => t.PsvTPsvCod == psvCod);
            if (psvData!=null)
            {
                psvData.PsvTCnt = 0;
                psvData.PsvTIndProx = "N";
                psvData.PsvTUltChamado = "X";
                psvData.PsvTDthrAlteracao = await _fusoHorario.ObterHoraUnidade();
            }
        }

        // Identificar o prefixo atual e o próximo a ser buscado
        var ultimo = listaTotens[0].PsvTUltChamado;
        // The first prefix with quota left that is not the one called last. A result of 0 or -1
        // sends the search to the fallback below.
        var indiceAtual = listaTotens.FindIndex(p => p.PsvTQdt > p.PsvTCnt && p.PsvTPrefixo != p.PsvTUltChamado);
        // The fallback moves past the last called prefix, read from the first listed totem's
        // PsvTUltChamado, to the next prefix with a higher PsvTOrdem and quota left. For example,
        // if the last call was at order 2 and orders 1, 3 and 4 have quota left, order 3 is
        // chosen.
        if (indiceAtual <= 0)
        {
            // Verifica o primeiro psv com restante na fila, caso o pai tenha prioridade
            indiceAtual = listaTotens.FindIndex(p => p.PsvTQdt > p.PsvTCnt && p.PsvTPrefixo != p.PsvTUltChamado);
            // Tratamento para bug quando prox psv é maior que ultimo chamado, busca próximo
            var inicio = listaTotens.FindIndex(t => t.PsvTPrefixo == ultimo);
            // If the last called prefix still has waiting entries, its order is read straight from
            // the list.
            if (inicio != -1)
            {
                var nOrdem = listaTotens[inicio].PsvTOrdem;
                inicio = listaTotens.FindIndex(p => p.PsvTQdt > p.PsvTCnt && p.PsvTOrdem > nOrdem);
                if (inicio != -1)
                    indiceAtual = inicio;
            }
            else
            {
                // Otherwise the order comes from the database, because that prefix dropped out of
                // the list when its waiting entries ran out.
                var ultimoTotem = await _context.PsvTotems
                .FirstOrDefaultAsync(t => t.PsvTPsvCod == psvCod && t.PsvTPrefixo == ultimo);
                if (ultimoTotem?.PsvTOrdem > 0)
                {
                    inicio = listaTotens.FindIndex(p => p.PsvTQdt > p.PsvTCnt && p.PsvTOrdem > ultimoTotem.PsvTOrdem);
                    if (inicio != -1)
                        indiceAtual = inicio;
                }
            }
        }
        
        // With -1 nothing is incremented, and only the first listed prefix is returned.
        if (indiceAtual != -1)
        {
            var psv = listaTotens[indiceAtual];

            // Incrementa o contador no psv antes de verificar se está cheio
            if (psv.PsvTCnt < psv.PsvTQdt)
            {
                // The increment stops at the quota, so PsvTCnt never goes past PsvTQdt here.
                psv.PsvTCnt += 1;
            }

            // Se o contador do psv antigo reinicia, atualizar o ultimo chamado
            if (psv.PsvTCnt == psv.PsvTQdt) { 
                // When the chosen prefix fills its quota, the first tracked totem row of the
                // provider gets a count of 0 and records the first listed prefix as the last one
                // called.
                var psvAntigo = await _context.PsvTotems
            .FirstOrDefaultAsync(p => p.PsvTPsvCod == psvCod);
            if (psvAntigo != null)
            {
                psvAntigo.PsvTCnt= 0;
                // Esse campo ultimo é para controle interno do pai, caso seja necessário
                psvAntigo.PsvTUltChamado = listaTotens.FirstOrDefault()?.PsvTPrefixo;
            }
            }

            // Verificar se ainda há fila para o psv o psv_cod que estava mais ao topo |
            // Só se o contador não reiniciar após o incremento acima para reiniciar os atendimentos            
            int qtde = _context.Fles
                .Where(f => f.FlePsvCod == psvCod &&
                            f.FleStrCod == strCod &&
                            f.FleDthrChegada >= dthrIni &&
                            f.FleDthrChegada <= dthrFim &&
                            f.FlePsvTPrefixo == psv.PsvTPrefixo &&
                            f.FleStatus == "A")
                .Select(f => f.FlePsvTPrefixo)
                .ToList()
                .Count;

            // Aqui tb o ult chamado reinicia
            if (qtde == null)
            {
                var psvNJaChamados = await _context.PsvTotems
                .FirstOrDefaultAsync(p => p.PsvTPsvCod == psvCod);
                if (psvNJaChamados != null)
                {
                    psvNJaChamados.PsvTCnt = 0;
                    psvNJaChamados.PsvTUltChamado = listaTotens.FirstOrDefault()?.PsvTPrefixo;
                }
            }
        }

        // Reports the first listed prefix, the lowest PsvTOrdem with waiting entries, and its
        // provider code, whatever indiceAtual selected.
        return new ResultadoPrefixo
        {
            Prefixo = listaTotens.FirstOrDefault()?.PsvTPrefixo,
            PsvTotem = listaTotens.FirstOrDefault()?.PsvTPsvCod ?? 0
        };
    }

    /// <summary>
    /// The same rotation as ObterProximoPorPrefixoAsync, over the provider's entries in all
    /// sectors. Each prefix counts only if entries with that exact prefix are waiting in the
    /// window. The daily reset also runs when no alteration date exists. After the reset the list
    /// is loaded again. The cycle restarts when the summed counts equal the summed quotas.
    /// </summary>
    public async Task<ResultadoPrefixo?> ObterProximoPrefixoAsync(int psvCod, DateTime dthrIni, DateTime dthrFim)
    {
        // Consulta de todos os prestadores ordenados pela ordem de exibição
        var listaTotens = await _context.PsvTotems
            .AsNoTracking()
            .Where(psv => psv.PsvTPsvCod == psvCod &&
                          _context.Fles
                              .Where(f =>
                                          f.FlePsvCod == psv.PsvTPsvCod &&
                                          f.FleDthrChegada >= dthrIni &&
                                          f.FleDthrChegada <= dthrFim &&
                                          f.FlePsvTPrefixo == psv.PsvTPrefixo &&
                                          f.FleStatus == "A")
                              .Select(f => f.FlePsvTPrefixo)
                              .Contains(psv.PsvTPrefixo))
            .OrderBy(psv => psv.PsvTOrdem)
            .ToListAsync();

        // Without any waiting prefix the method returns null before the daily reset can run.
        if (listaTotens.Count == 0)
        {
            return null;
        }

        // Data de Ultima Alteração
        var ultimaData = await _context.PsvTotems
            .Where(psv => psv.PsvTPsvCod == psvCod)
            .MaxAsync(psv => psv.PsvTDthrAlteracao);

        // A null date or a date other than today both reset the first tracked totem row of the
        // provider.
        if (ultimaData == null || ultimaData.Value.Date != DateTime.Today)
        {
            var psvData = await _context.PsvTotems.FirstOrDefaultAsync(t => t.PsvTPsvCod == psvCod);
            if (psvData != null)
            {
                psvData.PsvTCnt = 0;
                psvData.PsvTIndProx = "N";
                psvData.PsvTUltChamado = "X";
                psvData.PsvTDthrAlteracao = await _fusoHorario.ObterHoraUnidade();
            }
        }

        // Recarrega os totens após o eventual reinício diário
        listaTotens = await _context.PsvTotems
            .AsNoTracking()
            .Where(psv => psv.PsvTPsvCod == psvCod &&
                          _context.Fles
                              .Where(f =>
                                          f.FlePsvCod == psv.PsvTPsvCod &&
                                          f.FleDthrChegada >= dthrIni &&
                                          f.FleDthrChegada <= dthrFim &&
                                          f.FlePsvTPrefixo == psv.PsvTPrefixo &&
                                          f.FleStatus == "A")
                              .Select(f => f.FlePsvTPrefixo)
                              .Contains(psv.PsvTPrefixo))
            .OrderBy(psv => psv.PsvTOrdem)
            .ToListAsync();

        // Identificar o prefixo atual e o próximo a ser buscado
        var ultimo = listaTotens[0].PsvTUltChamado;
        // The first pass looks for a prefix already in progress: count above 0, quota not yet
        // reached, and not the last one called.
        var indiceAtual = listaTotens.FindIndex(p => p.PsvTQdt > p.PsvTCnt && p.PsvTCnt > 0 && p.PsvTPrefixo != p.PsvTUltChamado);
        if (indiceAtual <= 0)
        {
            // Verifica o primeiro psv com restante na fila, caso o pai tenha prioridade
            indiceAtual = listaTotens.FindIndex(p => p.PsvTQdt > p.PsvTCnt && p.PsvTPrefixo != p.PsvTUltChamado);
            // Tratamento para bug quando prox psv é maior que ultimo chamado, busca próximo
            var inicio = listaTotens.FindIndex(t => t.PsvTPrefixo == ultimo);
            if (inicio != -1)
            {
                var nOrdem = listaTotens[inicio].PsvTOrdem;
                inicio = listaTotens.FindIndex(p => p.PsvTQdt > p.PsvTCnt && p.PsvTOrdem > nOrdem);
                if (inicio != -1)
                    indiceAtual = inicio;
            }
            else
            {
                var ultimoTotem = await _context.PsvTotems
                .FirstOrDefaultAsync(t => t.PsvTPsvCod == psvCod && t.PsvTPrefixo == ultimo);
                if (ultimoTotem?.PsvTOrdem > 0)
                {
                    inicio = listaTotens.FindIndex(p => p.PsvTQdt > p.PsvTCnt && p.PsvTOrdem > ultimoTotem.PsvTOrdem);
                    if (inicio != -1)
                        indiceAtual = inicio;
                }
            }
        }

        // An increment here changes only the untracked list item.
        if (indiceAtual != -1)
        {
            var psv = listaTotens[indiceAtual];

            // Incrementa o contador no psv antes de verificar se está cheio
            if (psv.PsvTCnt < psv.PsvTQdt)
            {
                psv.PsvTCnt += 1;
            }

            // Se o contador do psv chegou ao limite, atualizar o ultimo chamado
            if (psv.PsvTCnt == psv.PsvTQdt)
            {
                // When the chosen prefix reaches its quota, its own prefix becomes PsvTUltChamado
                // on the first tracked totem row, so the next call's fallback moves past it.
                var psvAntigo = await _context.PsvTotems
            .FirstOrDefaultAsync(p => p.PsvTPsvCod == psvCod);
                if (psvAntigo != null)
                {
                    // Esse campo ultimo é para controle interno do pai, caso seja necessário
                    psvAntigo.PsvTUltChamado = psv.PsvTPrefixo;
                }
            }
        }

        // Se todos os contadores chegaram ao limite, o ciclo reinicia
        var somaCnt = await _context.PsvTotems
            .Where(psv => psv.PsvTPsvCod == psvCod)
            .SumAsync(psv => psv.PsvTCnt);

        // Both sums are read from the database, so pending in-memory edits above are not counted.
        // For example, quotas 2 and 3 against stored counts 2 and 3 give 5 = 5 and restart the
        // cycle.
        var somaQdt = await _context.PsvTotems
            .Where(psv => psv.PsvTPsvCod == psvCod)
            .SumAsync(psv => psv.PsvTQdt);

        // Aqui tb o ult chamado reinicia
        if (somaCnt == somaQdt)
        {
            var psvNJaChamados = await _context.PsvTotems
            .FirstOrDefaultAsync(p => p.PsvTPsvCod == psvCod);
            if (psvNJaChamados != null)
            {
                psvNJaChamados.PsvTCnt = 0;
                psvNJaChamados.PsvTUltChamado = listaTotens.FirstOrDefault()?.PsvTPrefixo;
            }
        }

        // As in the sector version, the first listed prefix is reported, not necessarily the one
        // selected above.
        return new ResultadoPrefixo
        {
            Prefixo = listaTotens.FirstOrDefault()?.PsvTPrefixo,
            PsvTotem = listaTotens.FirstOrDefault()?.PsvTPsvCod ?? 0
        };
    }
}
