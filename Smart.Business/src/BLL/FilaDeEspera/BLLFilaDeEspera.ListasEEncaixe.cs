/*
 * Reads and writes waiting-queue data through `_smartDbFilaDeEsperaContext`, a context factory,
 * and each method opens and disposes its own context. `ObterFilaListaFila` builds the queue list
 * for one `FsvCod`, and unless `_conexaobanco` is null or its `OemCod` is 761, it appends entries
 * from other queues of the same `OemCod` whose `FllDthrEncFl` falls in the last seven days.
 * `ObterFilaDeEsperaListaPsv` lists the professionals that the logged-in user (`claim.Usuario`)
 * may see, and keeps each result in `_memoryCache`. `EncaixarFila` inserts a new `Fll` row for a
 * patient and professional, along with an `Mfl` movement row and an optional group, all inside one
 * transaction. The shared inputs are `_conexaobanco`, `claim.Usuario` and `_memoryCache`.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Smart.Business.DTO.Base;
using Smart.Business.DTO.FilaDeEspera;
using Smart.Business.Utility;
using Smart.Database.Context;
using Smart.Database.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Smart.Business.Comum;
using Microsoft.Extensions.Caching.Memory;

namespace Smart.Business.BLL.FilaDeEspera
{
    public partial class BLLFilaDeEspera : BLL
    {
        /// <summary>
        /// Obtém a lista de filas de espera
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        public async Task<List<DTOFilaDeEsperaListaFila>> ObterFilaListaFila(DTOFilaDeEsperaFiltroFila filtro)
        {
            // The context is created per call and disposed at the end of the using block, so the
            // returned DTOs must not depend on it afterwards.
            using (var smartDbFilaDeEsperaContext = await _smartDbFilaDeEsperaContext.CreateDbContextAsync())
            {
                try
                {
                    // Consulta base
                    var query = smartDbFilaDeEsperaContext.Flls
                        .AsNoTracking();

                    // Filtro por suspenso
                    if (!filtro.Suspenso)
                    {
                        // Suspended rows (`FllSusp` "S") are left out unless the filter explicitly
                        // asks for them.
                        query = query.Where(f => f.FllSusp != "S");
                    }

                    // Loaded once and passed to every DTO built below; it is null when no `Fsv`
                    // has `filtro.FsvCod`.
                    var fsv = await smartDbFilaDeEsperaContext.Fsvs.FirstOrDefaultAsync(f => f.FsvCod == filtro.FsvCod);

                    // Consulta principal
                    var result = (await query
                        .Include(f => f.FllFiiNavigation)
                        .Where(f => f.FllFsv == filtro.FsvCod)
                        .AsNoTracking()
                        .OrderBy(f => f.FllOrdem)
                        .ThenBy(f => f.FllFso)
                        .ThenByDescending(f => f.FllMarg)
                        .ToListAsync())
                        .Select(flls => new DTOFilaDeEsperaListaFila(flls, this.verificarAlertaFila(flls.FllCod, flls.FllUrgencia ?? 0, flls.FllUrgenciaCor, flls.FllFsv), fsv))
                        .ToList();
                    // The extra seven-day rows are added only when connection data exists and its
                    // `OemCod` is not 761; otherwise the list holds just the requested queue.
                    if (_conexaobanco != null && _conexaobanco.OemCod != 761)
                    {
                        // These rows come from queues other than `filtro.FsvCod` whose `Fsv` has
                        // no `FsvOrganizacaofsv`, for the same `OemCod`, with `FllDthrEncFl`
                        // between seven days ago and now; each is built with `true` as the alert
                        // argument instead of calling `verificarAlertaFila`.
                        var result7Dias = await smartDbFilaDeEsperaContext.Flls
                            .AsNoTracking()
                            .Where(f => f.FllFsvNavigation.FsvOrganizacaofsv == null && f.FllFsv != filtro.FsvCod && f.FllOem == this._conexaobanco.OemCod)
                            .Where(f => f.FllDthrEncFl >= DateTime.SpecifyKind(DateTime.Now.AddDays(-7), DateTimeKind.Local) &&
                                        f.FllDthrEncFl <= DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Local))
                            .OrderBy(f => f.FllOrdem)
                            .ThenBy(f => f.FllFso)
                            .ThenByDescending(f => f.FllMarg)
                            .Select(flls => new DTOFilaDeEsperaListaFila(flls, true, fsv))
                            .ToListAsync();
                        // The appended rows follow the main queue, so each group keeps its own
                        // ordering rather than being merged into one sort.
                        result.AddRange(result7Dias);
                    }
                    return result;
                }
                catch (Exception ex)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Results are cached per connection, user and search text, so the same search by a
        /// different user or connection runs its own query.
        /// </summary>
        public async Task<List<DTOFilaDeEsperaListaPsv>> ObterFilaDeEsperaListaPsv(string busca)
        {
            // With connection Id 5, user "user1" and a null `busca`, the key is
            // "filaespera_listapsv_5_user1_todos"; with no connection, the Id segment is empty.
            string cacheKey = $"filaespera_listapsv_{(this._conexaobanco != null ? (object)this._conexaobanco.Id : "")}_{claim.Usuario}_{busca ?? "todos"}";
            // A cache hit returns the stored list object itself, so callers share that instance
            // for up to ten minutes.
            if (_memoryCache.TryGetValue(cacheKey, out List<DTOFilaDeEsperaListaPsv> cache)) return cache;


            using (var smartDbFilaDeEsperaContext = await _smartDbFilaDeEsperaContext.CreateDbContextAsync())
            {
                var usr = await smartDbFilaDeEsperaContext.Usrs
                    .AsNoTracking()
                    .FirstOrDefaultAsync(u => u.UsrLogin == claim.Usuario);

                var query = smartDbFilaDeEsperaContext.Psvs.AsNoTracking();

                if (usr != null)
                {
                    // A known user sees their own professional (`UsrPsv`) plus every professional
                    // with `PsvFilaEscopo` "P"; an unknown login sees only the "P" ones.
                    query = query.Where(p =>
                        ((int?)p.PsvCod == usr.UsrPsv) || p.PsvFilaEscopo == "P");
                }
                else
                {
                    query = query.Where(p => p.PsvFilaEscopo == "P");
                }

                if (!string.IsNullOrEmpty(busca))
                {
                    // For a numeric search such as "123", a row matches on `PsvCod` 123, `PsvCrm`
                    // 123 or a name containing "123"; for text such as "ana", only the name test
                    // can match.
                    bool isNumeric = int.TryParse(busca, out int buscaCod);
                    query = query.Where(p =>
                        (isNumeric && p.PsvCod == buscaCod) ||
                        p.PsvNome.Contains(busca) ||
                        (isNumeric && p.PsvCrm == buscaCod));
                }

                // Exclui os tipos R, I e O e o escopo de fila N
                query = query.Where(p => p.PsvTipo != "R" && p.PsvTipo != "I" && p.PsvTipo != "O"
                                         && (p.PsvFilaEscopo != "N" || p.PsvFilaEscopo == null));
                // ordena solicitado
                var resultado = await query
                    .OrderBy(p => p.PsvApel)
                    .Select(p => new DTOFilaDeEsperaListaPsv
                    {
                        PsvCod = p.PsvCod,
                        PsvNome = p.PsvNome,
                        PsvApel = p.PsvApel,
                        PsvFilaNome = string.IsNullOrEmpty(p.PsvFilaNome) ? p.PsvApel : p.PsvFilaNome,
                        PsvCrm = (decimal?)p.PsvCrm
                    })
                    .ToListAsync();
                // The absolute ten-minute expiry means changes to `Psv` rows can stay invisible to
                // a cached key for that long.
                var opcoesCache = new MemoryCacheEntryOptions().SetAbsoluteExpiration(TimeSpan.FromMinutes(10));
                _memoryCache.Set(cacheKey, resultado, opcoesCache);

                return resultado;
            }
        }


        /// <summary>
        /// Returns a `ResultJson` string: codes 1 to 3 report a missing patient, professional or
        /// sector without writing anything, and code 0 reports success after commit; exceptions are
        /// rethrown, so the transaction is disposed without being committed.
        /// </summary>
        public async Task<string> EncaixarFila(int psvCod, int pacReg, string setor, DateTime dthrIni, DateTime dthrFim, DateTime dthrChegada, bool? chamarproximo, DateTime? dthrGrupo, string nomeGrupo, string local)
        {
            // All `SaveChangesAsync` calls below run inside the RepeatableRead transaction opened
            // on this same context, so nothing is committed before `CommitAsync`.
            using (var smartDbFilaDeEsperaContext = await _smartDbFilaDeEsperaContext.CreateDbContextAsync())
            using (var transaction = await smartDbFilaDeEsperaContext.Database.BeginTransactionAsync(System.Data.IsolationLevel.RepeatableRead))
            {
                try
                {
                    var Pac = await smartDbFilaDeEsperaContext.Pacs.Where(p => p.PacReg == pacReg).AsNoTracking().FirstOrDefaultAsync();
                    // Validation happens in this order, so a call with several bad inputs reports
                    // only the first failure.
                    if (Pac == null) return ResultJson.SerializeResult(false, 1, "Paciente não localizado.");

                    var Psv = await smartDbFilaDeEsperaContext.Psvs.Where(p => p.PsvCod == psvCod).AsNoTracking().FirstOrDefaultAsync();
                    if (Psv == null) return ResultJson.SerializeResult(false, 2, "Profissional não localizado.");

                    var Fle = await smartDbFilaDeEsperaContext.Fles.Include(f => f.FleFsvNavigation).Where(f => f.FleCod == setor).AsNoTracking().FirstOrDefaultAsync();
                    // This message is returned whenever no `Fle` has `FleCod` equal to `setor`,
                    // not only for a null `setor`.
                    if (Fle == null) return ResultJson.SerializeResult(false, 3, "Setor não pode ser nulo.");

                    (var ordem, _) = await CalcularHorarioFilaPermissiva(dthrIni, Pac.PacTip ?? 0, Pac.PacTipSis ?? "", psvCod, Fle.FleCod, Fle.FleTemFsv, Psv.FsvCod, Psv.UndCod);

                    // `FllMInsc` is the sector's `FsvDt` formatted as `yyyyMM` and parsed as an
                    // integer, giving the year followed by the two-digit month; null navigations
                    // fall back to "00000000" or an empty string.
                    var fll = new Fll
                    {
                        FllOrdem = ordem,
                        FllFam = Pac.PacFam,
                        FllPac = Pac.PacReg,
                        FllNome = Pac.PacNome,
                        FllDtNasc = Pac.PacNasc,
                        FllSexo = Pac.PacSexo,
                        FllMInsc = Convert.ToInt32(String.Format("{0:yyyyMM}", Fle.FleFsvNavigation.FsvDt)),
                        FllOem = Pac.PacOem,
                        FllAtendida = "N",
                        FllPrior = Pac.PacPrioridade,
                        FllMarg = 0,
                        FllFonecom = "N",
                        FllSusp = "N",
                        FllPsv = psvCod,
                        FllFso = Psv.FsvCod,
                        FllNivSocio = 0,
                        FllCompleto = "S",
                        FllPerfilFa = Pac.PacPerjaNavigation?.PerjaCorPer ?? "00000000",
                        FllUrgencia = Pac.PacUrgencia,
                        FllUrgenciaCor = Pac.PacUrgenciaCor,
                        FllDthrChegada = dthrChegada,
                        FllFled = Fle.FleCod,
                        FllDatasis = DateTime.Now,
                        FllTipo = Pac.PacTip?.ToString() ?? "",
                        FllTipsis = Pac.PacTipSis,
                        FllFsv = Psv.FsvCod,
                        FllTipmarc = "P",
                        FllCpfmcn = Pac.PacCpf,
                        FllCartma = Pac.PacCartma,
                        FllUnd = Psv.UndCod,
                        FllEncSeq = 0,
                        FllSeq = -1,
                        FllNomeresp = "",
                        FllDtent = DateTime.Now,
                        FllOrigem = "A",
                        FllMob = Pac.PacCel,
                        FllCidade = Pac.PacCidnavigation?.CidNome ?? "",
                        FllChamaproximo = chamarproximo,
                        FllDthrLigacao = DateTime.Now,
                        FllAtivo = 0,
                        FllTip = Convert.ToDecimal(Pac.PacTip ?? 0),
                        FllObsconvsemc = Pac.PacConvsemcobcom ?? "",
                        FllEnt = Pac.PacEntnavigation?.EntSis ?? "",
                    };
                    // `Tipsis` "B" gives "Base"; otherwise an empty note gives "", and `Tipsis`
                    // "C" with note "X" gives "C-X".
                    fll.FllConvsemcobcom = fll.FllTipsis == "B" ? "Base" : (fll.FllObsconvsemc == "" ? "" : $"{fll.FllTipsis}-{fll.FllObsconvsemc}");

                    // For a future start, the marking time is moved back by the sector's
                    // `FleTotmin`: a 14:00 start with `FleTotmin` 30 gives 13:30 and `FllAgd` "N";
                    // a start now or earlier uses the current time and "S".
                    if (dthrIni > DateTime.Now)
                    {
                        fll.FllDthrMarc = dthrIni.AddMinutes(Fle.FleTotmin * -1);
                        fll.FllAgd = "N";
                    }
                    else
                    {
                        fll.FllDthrMarc = DateTime.Now;
                        fll.FllAgd = "S";
                    }


                    fll.FllUsrnaofat = 0;
                    fll.FllIdpaciente = Pac.PacCod ?? 0;
                    // The social name falls back to the patient name when `PacNomesoc` is null.
                    fll.FllNomesoc = Pac.PacNomesoc ?? fll.FllNome;

                    // busca diretamente a próxima posição de grupo (equivalente ao valor do generator)
                    var nextFg = await GetNextFilaGrupoAtendValueAsync(smartDbFilaDeEsperaContext);
                    fll.FllFg = nextFg;
                    // `FllFgAtend` is never 0: a `nextFg` of 0 becomes 1, while 7 stays 7.
                    fll.FllFgAtend = nextFg == 0 ? 1 : nextFg;

                    smartDbFilaDeEsperaContext.Add(fll);
                    // The save happens here so that `FllCod`, which the initializer does not set,
                    // is available for the `Mfl` and `Flgroup` rows below.
                    await smartDbFilaDeEsperaContext.SaveChangesAsync();

                    // This lookup is tracked, unlike the earlier ones; a login with no `Usr` row
                    // records user 0 in the movement.
                    var Usr = await smartDbFilaDeEsperaContext.Usrs.Where(p => p.UsrLogin == claim.Usuario).FirstOrDefaultAsync();

                    var mfl = new Mfl
                    {
                        MflFllCod = fll.FllCod,
                        MflUsr = Usr?.UsrCod ?? 0,
                        MflProc = "",
                        MflDthrIni = fll.FllDtent ?? DateTime.Now,
                        MflEvento = "FILAENCAIXANDO",
                        MflOrigem = "APP",
                        MflNomeMspg = "Filaencaixando",
                        MflPsv = fll.FllFsv
                    };

                    // `AddAsync` only stages the row; it is written by the next `SaveChangesAsync`
                    // on this context.
                    await smartDbFilaDeEsperaContext.Mfls.AddAsync(mfl);

                    if (dthrGrupo != null)
                    {


                        // The date part and the full timestamp text are stored in separate
                        // columns.
                        var filaGrupo = new FilaGrupo
                        {
                            FilaGrupoData = dthrGrupo.Value.Date,
                            FilaGrupoHora = dthrGrupo.Value.ToString("yyyy-MM-dd HH:mm:ss"),
                            FilaGrupoNome = nomeGrupo ?? "",
                            FilaGrupoLocal = local
                        };
                        // The key comes from `GetNextFilaGrupoValueAsync` and is assigned before
                        // `Add`, so the link row can use it after the save.
                        filaGrupo.FilaGrupoCod = await GetNextFilaGrupoValueAsync(smartDbFilaDeEsperaContext);

                        smartDbFilaDeEsperaContext.Add(filaGrupo);
                        await smartDbFilaDeEsperaContext.SaveChangesAsync(); // usa o FilaGrupoCod no relacionamento

                        var flGroup = new Flgroup
                        {
                            FllCod = fll.FllCod,
                            FilaGrupoCod = filaGrupo.FilaGrupoCod
                        };

                        smartDbFilaDeEsperaContext.Add(flGroup);
                        // The link row ties the new `Fll` to the group and is saved within the
                        // same transaction.
                        await smartDbFilaDeEsperaContext.SaveChangesAsync();
                    }

                    // Runs on the same context and transaction after the inserts, keyed by the new
                    // row's `FllFso`.
                    await AtualizarMarginsFilaAsync(smartDbFilaDeEsperaContext, fll.FllFso);

                    // `GerarPushModal` is called before the commit, so it has already run even if
                    // the commit later fails.
                    GerarPushModal(fll, Fle, Psv, dthrIni);

                    // Only at this point do the `Fll`, `Mfl` and group rows become visible outside
                    // the transaction.
                    await transaction.CommitAsync();

                    return ResultJson.SerializeResult(true, 0, "Fila encaixada com sucesso.");
                }
                catch (Exception ex)
                {

                    throw;
                }
            }
        }






    }
}
