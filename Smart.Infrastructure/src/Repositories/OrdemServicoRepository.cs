/*
 * Reads and stages changes to service orders (Osms) and their items (Smms) through one EF Core
 * SmartDbContext, plus lookups in related tables that the order workflow needs. Most reads use
 * AsNoTracking and project only the columns they need. BuscarOsmAsync, BuscarSmmAsync and
 * BuscarSmmPorOsAsync return tracked entities, so edits made to them are saved with the context.
 * The write methods only add or modify entities in the shared context and never call SaveChanges,
 * so nothing reaches the database until the caller saves. Rows marked "C" by CancelarOsmAsync and
 * CancelarSmmAsync are filtered out by the order search and by the active-item checks.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.OrdemDeServico;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class OrdemServicoRepository : IOrdemServicoRepository
    {
        /// <summary>
        /// Every method reads and writes through this one context; entities added or modified here
        /// stay pending in it until it is saved.
        /// </summary>
        private readonly SmartDbContext _context;

        public OrdemServicoRepository(SmartDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Ordens de serviço do paciente, mais recentes primeiro, uma página por vez; a data final
        /// vale até o fim do dia.
        /// </summary>
        public async Task<DTOHistoricoOsPaginado> ObterHistoricoPacientePaginadoAsync(int pacReg, int page, int pageSize,
            DateTime? dtIni, DateTime? dtFin)
        {
            // Left joins (into ... DefaultIfEmpty) keep orders whose convênio or requesting
            // prestador has no match, and NomeConvenio and NomePrestador are then null. The start
            // date is cut to midnight, so it covers the whole start day. TotalItens is a
            // correlated count of the Smms rows that share the order's series and number, computed
            // per row inside the query.
            var query =
                from osm in _context.Osms.AsNoTracking()
                join cnv in _context.Cnvs.AsNoTracking() on osm.OsmCnv equals cnv.CnvCod into cnvJoin
                from cnv in cnvJoin.DefaultIfEmpty()
                join psv in _context.Psvs.AsNoTracking() on osm.OsmMreq equals psv.PsvCod into psvJoin
                from psv in psvJoin.DefaultIfEmpty()
                where osm.OsmPac == pacReg
                      && (dtIni == null || osm.OsmDthr >= dtIni.Value.Date)
                      && (dtFin == null || osm.OsmDthr < dtFin.Value.Date.AddDays(1))
                select new DTOHistoricoOs
                {
                    OsmSerie = osm.OsmSerie,
                    OsmNum = osm.OsmNum,
                    OsmPac = osm.OsmPac,
                    OsmDthr = osm.OsmDthr,
                    OsmCnv = osm.OsmCnv,
                    NomeConvenio = cnv.CnvNome,
                    OsmMreq = osm.OsmMreq,
                    NomePrestador = psv.PsvNome,
                    OsmStatus = osm.OsmStatus,
                    OsmIndUrg = osm.OsmIndUrg,
                    OsmAtend = osm.OsmAtend,
                    TotalItens = _context.Smms.Count(s => s.SmmOsmSerie == osm.OsmSerie && s.SmmOsm == osm.OsmNum)
                };

            // Counts the filtered set before paging, so Total covers every matching order and not
            // just the page. This runs as a separate query from the page fetch below.
            var total = await query.CountAsync();
            // page is 1-based: page 3 with pageSize 20 skips 40 rows and takes rows 41 to 60,
            // newest first.
            var itens = await query
                .OrderByDescending(x => x.OsmDthr)
                .Skip((page - 1) * pageSize)
                .Take(pageSize)
                .ToListAsync();

            // TotalPages rounds up: 45 orders at 20 per page give 2.25, so 3 pages. A pageSize of
            // 0 yields 0 instead of dividing by zero.
            return new DTOHistoricoOsPaginado
            {
                Items = itens,
                Total = total,
                Page = page,
                PageSize = pageSize,
                TotalPages = pageSize > 0 ? (int)Math.Ceiling(total / (double)pageSize) : 0
            };
        }

        public async Task<Smk> BuscarSmkAsync(string smkCod, string smkTpCod)
        {
            // Projects into a fresh Smk that holds only the listed columns, so any other property
            // keeps its default. Returns null when no row matches both code and type.
            return await _context.Smks
                .AsNoTracking()
                .Where(x => x.SmkCod == smkCod && x.SmkTipo == smkTpCod)
                .Select(x => new Smk
                {
                    SmkCod = x.SmkCod,
                    SmkTipo = x.SmkTipo,
                    SmkCtf = x.SmkCtf,
                    SmkSexo = x.SmkSexo,
                    SmkStatus = x.SmkStatus,
                    SmkIndAtende = x.SmkIndAtende,
                    SmkIndSus = x.SmkIndSus,
                    SmkSusCodUnico = x.SmkSusCodUnico,
                    SmkSusEscopo = x.SmkSusEscopo,
                    SmkApac = x.SmkApac,
                    SmkSusBpaGra = x.SmkSusBpaGra,
                    SmkSusBpaTpa = x.SmkSusBpaTpa,
                    SmkIdadeMin = x.SmkIdadeMin,
                    SmkIdadeMax = x.SmkIdadeMax,
                    SmkIdadeMinDias = x.SmkIdadeMinDias,
                    SmkIdadeMaxDias = x.SmkIdadeMaxDias,
                    SmkNome = x.SmkNome,
                    SmkTipoAmostra = x.SmkTipoAmostra
                })
                .FirstOrDefaultAsync();
        }

        public async Task<string?> BuscarAmoCodPorSmkEObsAsync(string smkCod, string obs)
        {
            // Joins sample links to samples on the sample code. It keeps only links of type "S"
            // for this Smk whose sample's AmoQlfRot equals obs exactly, and returns the first
            // matching code or null.
            var amoCOD = await _context.Amss
                .AsNoTracking()
                .Join(
                    _context.Amos.AsNoTracking(),
                    ams => ams.AmsAmoCod,
                    amo => amo.AmoCod,
                    (ams, amo) => new { ams, amo }
                )
                .Where(x =>
                    x.ams.AmsSmkTipo == "S" &&
                    x.ams.AmsSmkCod == smkCod &&
                    x.amo.AmoQlfRot == obs)
                .Select(x => x.ams.AmsAmoCod)
                .FirstOrDefaultAsync();

            return amoCOD;
        }

        public async Task<string?> BuscarAmostraPorCodigoExternoOuInternoAsync(string AmoCod)
        {
            // Tries the external code first and falls back to the internal code only when that
            // finds nothing. In both cases the value returned is the internal AmoCod, or null when
            // neither column matches.
            var amoCod = await _context.Amos
                   .AsNoTracking()
                   .Where(amo => amo.AmoCodExterno == AmoCod)
                   .Select(amo => amo.AmoCod)
                   .FirstOrDefaultAsync();

            if (amoCod == null)
            {
                amoCod = await _context.Amos
                   .AsNoTracking()
                   .Where(amo => amo.AmoCod == AmoCod)
                   .Select(amo => amo.AmoCod)
                   .FirstOrDefaultAsync();
            }

            return amoCod;
        }

        public async Task<Ctf> BuscarCtfAsync(string CtfCod, string CtfTipo)
        {
            // Returns the whole Ctf row untracked, or null unless both code and type match.
            return await _context.Ctfs
                .AsNoTracking()
                .Where(x =>
                    x.CtfCod == CtfCod &&
                    x.CtfTipo == CtfTipo)
                .FirstOrDefaultAsync();
        }

        public async Task<Cfg> BuscarCfgAsync()
        {
            // Takes whichever Cfgs row the database returns first, with no filter or ordering;
            // null when the table is empty.
            return await _context.Cfgs
                .AsNoTracking()
            .FirstOrDefaultAsync();
        }

        public async Task<string?> BuscarEmpTissVersaoAsync(int empCod)
        {
            // Null both when the company does not exist and when its EmpTissVersao is null.
            return await _context.Emps
                .AsNoTracking()
                .Where(e => e.EmpCod == empCod)
                .Select(e => e.EmpTissVersao)
                .FirstOrDefaultAsync();
        }

        public async Task<Cth?> BuscarCthAsync(int pacReg, int? cthNum, short? hspNum)
        {
            // hspNum and cthNum are matched as given. Under EF Core's default null semantics, a
            // null argument matches only rows where that column is null.
            return await _context.Cths
                .AsNoTracking()
                .Where(x => x.CthPacReg == pacReg && x.CthHspNum == hspNum && x.CthNum == cthNum)
                .FirstOrDefaultAsync();
        }

        public async Task<List<(Osm osm, string pacNome)>> BuscarOsmComPacAsync(DTONovaOs filtro)
        {
            // The inner join drops orders whose OsmPac has no Pacs row. Each filter below applies
            // only when its field is set, so a filter with nothing set returns every order that is
            // not cancelled.
            var query =
                from osm in _context.Osms.AsNoTracking()
                join pac in _context.Pacs
                    on osm.OsmPac equals pac.PacReg
                select new
                {
                    osm,
                    pac
                };

            if (filtro.OsmSerie.HasValue)
                query = query.Where(o => o.osm.OsmSerie == filtro.OsmSerie);

            if (filtro.OsmNum.HasValue)
                query = query.Where(o => o.osm.OsmNum == filtro.OsmNum);

            // OsmPac is a plain int, so 0 means no patient filter.
            if (filtro.OsmPac != 0)
                query = query.Where(o => o.osm.OsmPac == filtro.OsmPac);

            if (!string.IsNullOrWhiteSpace(filtro.OsmCnv))
            {
                // Both sides are trimmed, so padded codes compare equal: "12 " matches "12".
                var osmCnv = filtro.OsmCnv.Trim();
                query = query.Where(o => o.osm.OsmCnv.Trim() == osmCnv);
            }

            // Excludes cancelled orders. The explicit null test keeps orders that have no status.
            query = query.Where(o => o.osm.OsmStatus == null || o.osm.OsmStatus != "C");

            if (filtro.inicioFiltro.HasValue)
            {
                // The start bound is the first instant of the start day.
                query = query.Where(o => o.osm.OsmDthr >= filtro.inicioFiltro.Value.Date);
            }

            if (filtro.fimFiltro.HasValue)
            {
                // The end bound is 23:59:59 on the end day, that is, midnight of the next day
                // minus one second.
                query = query.Where(o => o.osm.OsmDthr <= filtro.fimFiltro.Value.Date.AddDays(1).AddSeconds(-1));
            }

            // Sorts newest first; orders with the same timestamp sort by series, then by number,
            // both descending. It projects to an anonymous type because tuple literals cannot
            // appear in an expression tree, so the tuples are built in memory afterwards.
            var resultado = await query
                .OrderByDescending(r => r.osm.OsmDthr)
                .ThenByDescending(r => r.osm.OsmSerie)
                .ThenByDescending(r => r.osm.OsmNum)
                .Select(r => new { r.osm, r.pac.PacNome })
                .ToListAsync();

            return resultado
                .Select(r => (r.osm, r.PacNome))
                .ToList();
        }

        public async Task<(string? OsmAtend, string? OsmCidCod, string? OsmCtleCnv, DateTime OsmDthr, string? OsmSusGrupoAtende, string? OsmSusTipoAtende)?> BuscarOsmDadosValidadorSusAsync(short osmSerie, int osmNum)
        {
            // Fetches only the fields the SUS validation needs. The nullable tuple lets a missing
            // order come back as null rather than as a tuple of defaults.
            var result = await _context.Osms
                .AsNoTracking()
                .Where(x => x.OsmSerie == osmSerie && x.OsmNum == osmNum)
                .Select(x => new
                {
                    x.OsmAtend,
                    x.OsmCidCod,
                    x.OsmCtleCnv,
                    x.OsmDthr,
                    x.OsmSusGrupoAtende,
                    x.OsmSusTipoAtende
                })
                .FirstOrDefaultAsync();

            if (result == null) return null;

            return (result.OsmAtend, result.OsmCidCod, result.OsmCtleCnv, result.OsmDthr, result.OsmSusGrupoAtende, result.OsmSusTipoAtende);
        }

        public async Task<Osm?> BuscarOsmAsync(short osmSerie, int osmNum)
        {
            // Tracked: changes made to the returned Osm are saved with the context.
            return await _context.Osms
                .Where(x => x.OsmSerie == osmSerie && x.OsmNum == osmNum)
                .FirstOrDefaultAsync();
        }

        public async Task<(string? OsmCnv, string? OsmLibPag, short? OsmHspNum, string? OsmStatus, string? OsmProc, int OsmPac)?> BuscarOsmInfoPagamentoAsync(short osmSerie, int osmNum)
        {
            // Same shape as BuscarOsmDadosValidadorSusAsync, but for the payment fields. OsmPac
            // stays a non-nullable int in the tuple.
            var result = await _context.Osms
                .AsNoTracking()
                .Where(x => x.OsmSerie == osmSerie && x.OsmNum == osmNum)
                .Select(x => new
                {
                    x.OsmCnv,
                    x.OsmLibPag,
                    x.OsmHspNum,
                    x.OsmStatus,
                    x.OsmProc,
                    x.OsmPac
                })
                .FirstOrDefaultAsync();

            if (result == null) return null;

            return (result.OsmCnv, result.OsmLibPag, result.OsmHspNum, result.OsmStatus, result.OsmProc, result.OsmPac);
        }

        public async Task<List<(Smm smm, string smkRot)>> BuscarSmmComSmkRotAsync(short? osmSerie, int? osmNum)
        {
            // The join on code plus the where test on type make code and type together the key
            // that matches an item to its Smk. osmSerie and osmNum are nullable and are compared
            // as given.
            var query =
                from smm in _context.Smms.AsNoTracking()
                join smk in _context.Smks.AsNoTracking()
                    on smm.SmmCod equals smk.SmkCod
                where
                    smm.SmmTpcod == smk.SmkTipo &&
                    smm.SmmOsmSerie == osmSerie &&
                    smm.SmmOsm == osmNum &&
                    smm.SmmExec != "C" &&          // NUNCA trocar procedimentos cancelados
                    smm.SmmSfat != "C"
                select new { smm, smkRot = smk.SmkRot };

            var resultado = await query.ToListAsync();

            // Materialized first and turned into tuples in memory, since tuple literals cannot be
            // built inside the query.
            return resultado
                .Select(r => (r.smm, r.smkRot))
                .ToList();
        }

        public async Task<(Smm smm, Osm osm)?> BuscarSmmAsync(short osmSerie, int osmNum, int smmNum)
        {
            // Both anonymous keys of a composite join must have the same member names and types,
            // so the Osm side renames its members to SmmOsmSerie and SmmOsm. Both entities come
            // back tracked.
            var query =
                from smm in _context.Smms
                join osm in _context.Osms
                    on new { smm.SmmOsmSerie, smm.SmmOsm }
                    equals new { SmmOsmSerie = osm.OsmSerie, SmmOsm = osm.OsmNum }
                where smm.SmmOsmSerie == osmSerie && smm.SmmOsm == osmNum && smm.SmmNum == smmNum
                select new { smm, osm };

            var row = await query.FirstOrDefaultAsync();

            return row is null ? null : (row.smm, row.osm);
        }

        public async Task<List<Smm>> BuscarSmmPorOsAsync(short osmSerie, int osmNum)
        {
            // Returns every item of the order, cancelled ones included, as tracked entities.
            return await _context.Smms
                .Where(x => x.SmmOsmSerie == osmSerie && x.SmmOsm == osmNum)
                .ToListAsync();
        }

        public async Task<int> ObterProximoSmmNumAsync(short osmSerie, int osmNum)
        {
            // The cast to int? lets MaxAsync return null for an order with no items instead of
            // throwing. Items 1, 2 and 4 give 5; no items give 1. Only saved rows are read, so
            // items added to the context but not yet saved are not counted.
            var maxNum = await _context.Smms
                .Where(x => x.SmmOsmSerie == osmSerie && x.SmmOsm == osmNum)
                .MaxAsync(x => (int?)x.SmmNum);

            return (maxNum ?? 0) + 1;
        }

        public async Task<bool> ExisteSmmAtivoAsync(short osmSerie, int osmNum)
        {
            // True when the order has at least one item whose SmmExec and SmmSfat are both
            // different from "C".
            return await _context.Smms
                .AsNoTracking()
                .AnyAsync(x =>
                    x.SmmOsmSerie == osmSerie &&
                    x.SmmOsm == osmNum &&
                    x.SmmExec != "C" &&   // NUNCA trocar procedimentos cancelados
                    x.SmmSfat != "C");
        }

        public async Task<bool> ExisteOutroMedicoNaMesmaOsAsync(short osmSerie, int osmNum, int smmNumAtual, int? smmMedAtual)
        {
            // Looks for another item of the same order, with a different SmmNum and a different
            // SmmMed than smmMedAtual, whose SmmSfat is neither "F" nor "C" and whose SmmExec is
            // not "C". The current item is excluded by its number, so its own SmmMed never counts.
            return await _context.Smms
                .AsNoTracking()
                .AnyAsync(x =>
                    x.SmmOsmSerie == osmSerie &&
                    x.SmmOsm == osmNum &&
                    x.SmmNum != smmNumAtual &&
                    x.SmmMed != smmMedAtual &&
                    x.SmmSfat != "F" &&
                    x.SmmSfat != "C" &&
                    x.SmmExec != "C");
        }

        public async Task<(int FpcSerie, int FpcNum, DateTime FpcDthr)?> BuscarFpcPorOsmAsync(int osmSerie, int osmNum)
        {
            // Links Fpc to the order through Ipc on both series and number. It keeps Fpcs whose
            // status is not "C" and whose FpcIndCienteRecebido is "S", then returns the first
            // match, with no ordering, or null.
            var fpc = await _context.Fpcs
                .AsNoTracking()
                .Join(_context.Ipcs.AsNoTracking(),
                      a => new { a.FpcSerie, a.FpcNum },
                      b => new { FpcSerie = b.IpcFpcSerie, FpcNum = b.IpcFpcNum },
                      (a, b) => new { fpc = a, ipc = b })
                .Where(x => x.ipc.IpcOsmSerie == osmSerie && x.ipc.IpcOsmNum == osmNum && x.fpc.FpcStatus != "C" && x.fpc.FpcIndCienteRecebido == "S")
                .Select(x => new { x.fpc.FpcSerie, x.fpc.FpcNum, x.fpc.FpcDthr })
                .FirstOrDefaultAsync();

            if (fpc == null)
                return null;

            return (fpc.FpcSerie, fpc.FpcNum, fpc.FpcDthr);
        }

        public async Task<decimal> SomarDepositosAsync(int osmNum)
        {
            // Sums MteValor over Mtes with status "D" whose MteOrpNum equals the order number; the
            // series is not compared. The cast to decimal? together with ?? 0 turns a null sum
            // into 0.
            return await _context.Mtes
                .Where(x => x.MteOrpNum == osmNum && x.MteStatus == "D")
                .SumAsync(x => (decimal?)x.MteValor) ?? 0;
        }

        public async Task<string?> BuscarDiligenciamentoLaudoAsync(short? osmSerie, int? osmNum, int SmmNum)
        {
            // Returns DllUsrLogin from the first Dlls row for this order item, or null.
            return await _context.Dlls
                .AsNoTracking()
                .Where(s => s.DllOsmSerie == osmSerie && s.DllOsmNum == osmNum && s.DllSmmNum == SmmNum)
                .Select(s => s.DllUsrLogin)
                .FirstOrDefaultAsync();
        }

        public async Task<string?> BuscarDiligenciamentoAsync(int pacReg, short? osmSerie, int? osmNum)
        {
            // The same kind of lookup at order level in Dlgs, keyed also by patient; returns the
            // login or null.
            return await _context.Dlgs
                .AsNoTracking()
                .Where(s => s.DlgPacReg == pacReg && s.DlgOsmSerie == osmSerie && s.DlgOsmNum == osmNum)
                .Select(s => s.DlgUsrLogin)
                .FirstOrDefaultAsync();
        }

        public async Task<bool> ExisteGlosaInternaAsync(short osmSerie, int osmNum, int smmNum)
        {
            // Matches an internal ("I") Glf row of this order with no GlfDthrSol that names this
            // item or has item number 0. A row with number 0 therefore applies to every item of
            // the order.
            return await _context.Glfs
                .AsNoTracking()
                .AnyAsync(x =>
                    x.GlfOsmSerie == osmSerie &&
                    x.GlfOsmNum == osmNum &&
                    (x.GlfSmmNum == smmNum || x.GlfSmmNum == 0) &&
                    x.GlfTipo == "I" &&
                    x.GlfDthrSol == null);
        }

        public async Task<string?> BuscarStatusOrcamentoAsync(int osmNum)
        {
            // Looks up Orps by OrpNum equal to the order number and returns its status, or null
            // when there is no row.
            return await _context.Orps
                .Where(x => x.OrpNum == osmNum)
                .Select(x => x.OrpStatus)
                .FirstOrDefaultAsync();
        }

        public async Task<string?> BuscarStrTipoAtendeAsync(string strCod)
        {
            return await _context.Strs
                .AsNoTracking()
                .Where(s => s.StrCod == strCod)
                .Select(s => s.StrTipoAtende)
                .FirstOrDefaultAsync();
        }

        public async Task<bool> ExisteStrAsync(string strCod)
        {
            // Returns false for a null or blank code without querying.
            if (string.IsNullOrWhiteSpace(strCod))
                return false;

            return await _context.Strs
                .AsNoTracking()
                .AnyAsync(s => s.StrCod == strCod);
        }

        public async Task<Pac?> BuscarPacPorRegAsync(int pacReg)
        {
            return await _context.Pacs
                .AsNoTracking()
                .Where(p => p.PacReg == pacReg)
                .FirstOrDefaultAsync();
        }

        public async Task<Hsp?> BuscarHspAsync(int pacReg, int hspNum)
        {
            return await _context.Hsps
                .AsNoTracking()
                .Where(h => h.HspPac == pacReg && h.HspNum == hspNum)
                .FirstOrDefaultAsync();
        }

        public async Task<string?> BuscarCnvCamposObrigOSAsync(string cnvCod)
        {
            // Returns CnvCamposObrigOs as stored. Null means either the convênio does not exist or
            // the column is null.
            return await _context.Cnvs
                .AsNoTracking()
                .Where(c => c.CnvCod == cnvCod)
                .Select(c => c.CnvCamposObrigOs)
                .FirstOrDefaultAsync();
        }

        public async Task<bool> ExisteAcsFncCodAsync(string fncCod)
        {
            return await _context.Acss
                .AsNoTracking()
                .AnyAsync(a => a.AcsFncCod == fncCod);
        }

        public async Task<(int HspSerie, int HspNum)?> BuscarProtocoloFaturamentoAsync(short osmSerie, int osmNum)
        {
            // Joins on number alone, then requires FpcFpcSerie to equal IpcFpcSerie and keeps only
            // Ipc rows with no IpcUsrLoginDev. The tuple's HspSerie and HspNum elements carry the
            // Fpc's FpcSerie and FpcNum.
            var result = await _context.Fpcs
                .AsNoTracking()
                .Join(_context.Ipcs.AsNoTracking(),
                      fpc => fpc.FpcNum,
                      ipc => ipc.IpcFpcNum,
                      (fpc, ipc) => new { fpc, ipc })
                .Where(x => x.ipc.IpcOsmSerie == osmSerie && x.ipc.IpcOsmNum == osmNum && x.ipc.IpcUsrLoginDev == null && x.fpc.FpcFpcSerie == x.ipc.IpcFpcSerie)
                .Select(x => new
                {
                    x.fpc.FpcSerie,
                    x.fpc.FpcNum
                })
                .FirstOrDefaultAsync();

            if (result == null)
                return null;

            return (result.FpcSerie, result.FpcNum);
        }

        /// <summary>
        /// Searches the request by its patient, code and timestamp and the lab row by the same code,
        /// type and timestamp, while the returned patient comes from the lab row.
        /// </summary>
        public async Task<(Rcl rcl, Psv lab, Pac pac)?> BuscarRclComPsvPacAsync(int rclPac, string rclCod, DateTime rclDthr, string rclTpcod)
        {
            // Joins Rcl to Psv on type, then Psv to Pacs on PsvPac. PsvCod goes through ToString
            // so it can be compared with the string rclCod. The first match is returned with no
            // ordering.
            var result = await _context.Rcls
                .AsNoTracking()
                .Join(_context.Psvs.AsNoTracking(),
                      rcl => rcl.RclTpcod,
                      psv => psv.PsvTpcod,
                      (rcl, psv) => new { rcl, psv })
                .Join(_context.Pacs.AsNoTracking(),
                      x => x.psv.PsvPac,
                      pac => pac.PacReg,
                      (x, pac) => new { x.rcl, x.psv, pac })
                .Where(x =>
                    x.rcl.RclPac == rclPac &&
                    x.rcl.RclCod == rclCod &&
                    x.rcl.RclDthr == rclDthr &&
                    x.psv.PsvTpcod == rclTpcod &&
                    x.psv.PsvCod.ToString() == rclCod &&
                    x.psv.PsvDthr == rclDthr)
                .Select(x => new
                {
                    x.rcl,
                    x.psv,
                    x.pac
                })
                .FirstOrDefaultAsync();

            if (result == null)
                return null;

            return (result.rcl, result.psv, result.pac);
        }
        public async Task<Rcl?> BuscarRclComSmmAsync(short OsmSerie, int OsmNum, int SmmNum, string SmkCod, string SmkTipo)
        {
            // Finds the Rcl tied to one order item by type, code, order series and number, and
            // item number; returns the first match or null.
            return await _context.Rcls
                 .AsNoTracking()
                 .Where(x =>
                     x.RclTpcod == SmkTipo &&
                     x.RclCod == SmkCod &&
                     x.RclOsm == OsmNum &&
                     x.RclOsmSerie == OsmSerie &&
                     x.RclSmm == SmmNum)
                 .FirstOrDefaultAsync();
        }

        public void AdicionarOsm(Osm osm)
        {
            // Add only starts tracking the Osm as new; the insert happens when the context is
            // saved.
            _context.Osms.Add(osm);
        }

        public async Task AtualizarOsmSusGrupoTipoAsync(
       short osmSerie,
       int osmNum,
       string? osmSusGrupoAtende,
       string? osmSusTipoAtende)
        {
            // Loaded tracked, so the two assignments are detected and saved with the context. A
            // missing order is silently ignored.
            var entity = await _context.Osms
                .FirstOrDefaultAsync(x => x.OsmSerie == osmSerie && x.OsmNum == osmNum);

            if (entity != null)
            {
                entity.OsmSusGrupoAtende = osmSusGrupoAtende;
                entity.OsmSusTipoAtende = osmSusTipoAtende;
            }
        }

        public async Task CancelarOsmAsync(short osmSerie, int osmNum)
        {
            // Sets status "C", which BuscarOsmComPacAsync then filters out. Does nothing when the
            // order does not exist.
            var entity = await _context.Osms
                .FirstOrDefaultAsync(x => x.OsmSerie == osmSerie && x.OsmNum == osmNum);

            if (entity != null)
            {
                entity.OsmStatus = "C";
            }
        }

        public void AdicionarSmm(Smm smm)
        {
            // Only starts tracking the item as new. Its SmmNum normally comes from
            // ObterProximoSmmNumAsync.
            _context.Smms.Add(smm);
        }

        public async Task AtualizarSmmAsync(DTONovaSmm dto)
        {
            // Loaded untracked, then every field is overwritten. Update attaches the entity with
            // all properties marked modified, so on save every column is written, not only the
            // ones that changed. A missing item returns without error.
            var entity = await _context.Smms
                .AsNoTracking()
                .FirstOrDefaultAsync(x =>
                    x.SmmOsmSerie == dto.SmmOsmSerie &&
                    x.SmmOsm == dto.SmmOsm &&
                    x.SmmNum == dto.SmmNum);

            if (entity is null)
                return;

            // Text fields are trimmed and cut to the sizes given, and null becomes an empty
            // string.
            entity.SmmTpcod = NormalizarTexto(dto.SmmTpcod, 1);
            entity.SmmCod = NormalizarTexto(dto.SmmCod, 8);
            entity.SmmQt = dto.SmmQt ?? 0;
            entity.SmmExec = NormalizarTexto(dto.SmmExec, 1);
            entity.SmmSfat = NormalizarTexto(dto.SmmSfat, 1);
            entity.SmmRep = NormalizarTexto(dto.SmmRep, 10);
            entity.SmmStr = NormalizarTexto(dto.SmmStr, 3);
            // Null numeric inputs become 0. SmmAux is stored only when positive, so 0 and null
            // both store null.
            entity.SmmMed = dto.SmmMed ?? 0;
            entity.SmmAux = dto.SmmAux > 0 ? dto.SmmAux : null;
            // The DTO value, null read as 0, is converted to double for the entity.
            entity.SmmVlr = (double)(dto.SmmVlr ?? 0);
            entity.SmmIndUrg = NormalizarTexto(dto.SmmIndUrg, 1);
            entity.SmmExportFat = NormalizarTexto(dto.SmmExportFat, 1);

            entity.SmmAmoCod = NormalizarTextoOpcional(dto.SmmAmoCod, 5); // Nullable, não precisa de NOT NULL
            entity.SmmLtaCod = NormalizarTexto(dto.SmmLtaCod, 8);

            // These fields are copied as given, null included.
            entity.SmmProCod = dto.SmmProCod;
            entity.SmmCceNum = dto.SmmCceNum;
            entity.SmmCthNum = dto.SmmCthNum;
            entity.SmmObsAmostra = NormalizarTexto(dto.SmmObsAmostra, 100);
            entity.SmmDthrColeta = dto.SmmDthrColeta;
            // The change time is the server's local clock, unlike CancelarSmmAsync, which takes it
            // from the caller.
            entity.SmmDthrAlter = DateTime.Now;

            _context.Smms.Update(entity);
        }

        private static string NormalizarTexto(string? valor, int tamanhoMaximo)
        {
            // Trims the value, maps null to an empty string and truncates to tamanhoMaximo: "
            // ABCDEFGHIJ " with 8 gives "ABCDEFGH".
            var texto = valor?.Trim() ?? string.Empty;

            return texto.Length > tamanhoMaximo
                ? texto[..tamanhoMaximo]
                : texto;
        }

        private static string? NormalizarTextoOpcional(string? valor, int tamanhoMaximo)
        {
            // Works like NormalizarTexto, but null, empty or all-space input yields null instead
            // of an empty string.
            var texto = valor?.Trim();

            if (string.IsNullOrEmpty(texto))
                return null;

            return texto.Length > tamanhoMaximo
                ? texto[..tamanhoMaximo]
                : texto;
        }

        public async Task CancelarSmmAsync(short osmSerie, int osmNum, int smmNum, string motivo, DateTime dataAlteracao, string usuario)
        {
            // Loaded tracked. Marking both SmmExec and SmmSfat as "C" and zeroing the value
            // removes the item from BuscarSmmComSmkRotAsync, ExisteSmmAtivoAsync and
            // ExisteOutroMedicoNaMesmaOsAsync. The user's login is written into SmmRep. A missing
            // item is ignored.
            var entity = await _context.Smms
                .FirstOrDefaultAsync(x =>
                    x.SmmOsmSerie == osmSerie &&
                    x.SmmOsm == osmNum &&
                    x.SmmNum == smmNum);

            if (entity == null)
                return;

            entity.SmmExec = "C";
            entity.SmmSfat = "C";
            entity.SmmVlr = 0;
            entity.SmmMotivoCancela = motivo;
            entity.SmmDthrAlter = dataAlteracao;
            entity.SmmRep = usuario;
        }

        public async Task<bool> AtualizarSmmMedAsync(short osmSerie, int osmNum, int smmNum, int novoRclMed)
        {
            // Returns false when the item is missing or blocked by the checks below. Returns true
            // when SmmMed already equals novoRclMed or has just been set to it.
            var entity = await _context.Smms
                .FirstOrDefaultAsync(x => x.SmmOsmSerie == osmSerie && x.SmmOsm == osmNum && x.SmmNum == smmNum);

            if (entity == null)
                return false;

            // APENAS bloquear procedimentos já faturados
            if (entity.SmmSfat?.Trim() == "F")
                return false;

            // Bloqueia ACA (RPI vinculado)
            if (entity.SmmRpiSerie != null)
                return false;

            // Permite repetir mesmo valor (idempotente)
            if (entity.SmmMed == novoRclMed)
                return true;

            // Tracked entity, so the new value is written when the context is saved. The Trim
            // above makes a padded "F " block the same as "F".
            entity.SmmMed = novoRclMed;
            return true;
        }
    }
}
