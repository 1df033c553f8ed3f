/*
 * Gives callers read and write access, through one injected EF Core SmartDbContext, to Orp and Iop
 * rows and to lookup tables such as Str, Cnv, Pln, Leg, Tdc, EncLabExt and StatusPgtOrc. Reads use
 * AsNoTracking, except the paired Tracking methods, whose results stay attached to the context so
 * that later edits are detected. The Adicionar, Atualizar and Remover methods only stage changes
 * in that same context. This class never calls SaveChanges, so persisting the changes needs a save
 * on the shared context. Results returned as value tuples are first projected to anonymous types
 * and converted after loading, because tuple literals cannot appear in the expression trees EF
 * translates.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Orcamento;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;
using Smart.Util;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public class OrcamentoRepository : IOrcamentoRepository
    {
        /// <summary>
        /// Every staged change and every tracked entity from this class lives in this context
        /// instance, so it is shared with any other code that receives the same instance.
        /// </summary>
        private readonly SmartDbContext _context;

        public OrcamentoRepository(SmartDbContext context)
        {
            _context = context;
        }

        public async Task<Orp?> BuscarOrpPorNumAsync(int orpNum)
        {
            // The result is detached, so edits to it are not seen by the change tracker; saving
            // them needs AtualizarOrp.
            return await _context.Orps
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.OrpNum == orpNum);
        }

        public async Task<Orp?> BuscarOrpPorNumTrackingAsync(int orpNum)
        {
            // The result is tracked, so property changes on it are picked up when the context
            // saves, with no Update call.
            return await _context.Orps
                .FirstOrDefaultAsync(x => x.OrpNum == orpNum);
        }

        public async Task<List<(Orp orp, string strNome)>> BuscarOrpsComStrAsync(DTOOrcamento filtro)
        {
            // This is an inner join on the requesting Str code, so an Orp whose OrpStrSolic
            // matches no Str row is left out even when every filter would accept it.
            var query = _context.Orps
                .AsNoTracking()
                .Join(
                    _context.Strs.AsNoTracking(),
                    orp => orp.OrpStrSolic,
                    str => str.StrCod,
                    (orp, str) => new { orp, str }
                );

            // Each filter below is applied only when its field is set, and they combine with AND;
            // a null or non-positive number means no filter on that field.
            if (filtro.OrpNum != null && filtro.OrpNum > 0)
                query = query.Where(o => o.orp.OrpNum == filtro.OrpNum);

            // DateTime.MinValue is treated the same as a missing start date.
            if (filtro.dataInicio.HasValue && filtro.dataInicio.Value != DateTime.MinValue)
            {
                // .Date drops the time part, so the range starts at midnight of the start day.
                var dtInicio = filtro.dataInicio.Value.Date;
                query = query.Where(o => o.orp.OrpDthr >= dtInicio);
            }

            if (filtro.dataFim.HasValue && filtro.dataFim.Value != DateTime.MinValue)
            {
                // The end is widened to the last whole second of its day. For an end value at
                // 14:30, .Date gives 00:00, adding one day and subtracting one second gives
                // 23:59:59, so rows from the rest of that day are included.
                var dtFim = filtro.dataFim.Value.Date.AddDays(1).AddSeconds(-1);
                query = query.Where(o => o.orp.OrpDthr <= dtFim);
            }

            if (filtro.OrpPacReg > 0)
                query = query.Where(o => o.orp.OrpPacReg == filtro.OrpPacReg);

            if (!string.IsNullOrEmpty(filtro.OrpStatus))
                query = query.Where(o => o.orp.OrpStatus == filtro.OrpStatus);

            if (!string.IsNullOrEmpty(filtro.OrpNumExternoAlfa))
                query = query.Where(o => o.orp.OrpNumExternoAlfa == filtro.OrpNumExternoAlfa);

            if (!string.IsNullOrEmpty(filtro.OrpStrSolic))
                query = query.Where(o => o.orp.OrpStrSolic == filtro.OrpStrSolic);

            var resultados = await query.ToListAsync();
            // The Str row is kept only for its name.
            return resultados.Select(r => (r.orp, r.str.StrNome)).ToList();
        }

        public async Task<Iop?> BuscarIopAsync(int orpNum, int iopNum, string smkCod)
        {
            // All three of order number, item number and SmkCod must match.
            return await _context.Iops
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.IopOrpNum == orpNum && x.IopNum == iopNum && x.IopSmkCod == smkCod);
        }

        public async Task<Iop?> BuscarIopTrackingAsync(int orpNum, int iopNum, string smkCod)
        {
            return await _context.Iops
                .FirstOrDefaultAsync(x => x.IopOrpNum == orpNum && x.IopNum == iopNum && x.IopSmkCod == smkCod);
        }

        /// <summary>
        /// Without the SmkCod condition, if several items share OrpNum and IopNum, only the first
        /// row the database returns is used.
        /// </summary>
        public async Task<Iop?> BuscarIopPorNumAsync(int orpNum, int iopNum)
        {
            return await _context.Iops
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.IopOrpNum == orpNum && x.IopNum == iopNum);
        }

        public async Task<Iop?> BuscarIopPorNumTrackingAsync(int orpNum, int iopNum)
        {
            return await _context.Iops
                .FirstOrDefaultAsync(x => x.IopOrpNum == orpNum && x.IopNum == iopNum);
        }

        public async Task<List<Iop>> BuscarIopsPorOrpAsync(int orpNum)
        {
            return await _context.Iops
                .AsNoTracking()
                .Where(x => x.IopOrpNum == orpNum)
                .ToListAsync();
        }

        public async Task<List<(Iop iop, Smk smk)>> BuscarIopsComSmkAsync(int orpNum)
        {
            // The join matches on code only, and the Where also requires IopSmkTipo to equal
            // SmkTipo, so code and type act as a two-column key; items with no such Smk are
            // dropped.
            var result = await _context.Iops
                .AsNoTracking()
                .Join(_context.Smks.AsNoTracking(), iop => iop.IopSmkCod, smk => smk.SmkCod, (iop, smk) => new { iop, smk })
                .Where(h => h.iop.IopSmkTipo == h.smk.SmkTipo && h.iop.IopOrpNum == orpNum)
                .Select(r => new { r.iop, r.smk })
                .ToListAsync();

            return result.Select(r => (r.iop, r.smk)).ToList();
        }

        /// <summary>
        /// Empresas com contrato do tipo informado que abrange a unidade (ou todas, "999").
        /// </summary>
        public async Task<List<DTOOrcamentoEmpresaContrato>> BuscarEmpresasContratoAsync(string strCod, string tipoContrato)
        {
            // Contracts are joined to their Str rows by company code alone, so each contract of
            // the requested type pairs with every Str row of that company. Distinct then merges
            // identical output rows. Rows found through strCod and through "999" differ in StrCod,
            // so both are kept. EmpNome falls back to EmpRazSoc when EmpNomeFantasia is null.
            return await (from ctr_ss_str in _context.CtrSsStrs.AsNoTracking()
                          join ctr_ss in _context.CtrSss.AsNoTracking()
                          on ctr_ss_str.CtrSsEmpCod equals ctr_ss.CtrSEmpCod
                          join emp in _context.Emps.AsNoTracking()
                          on ctr_ss.CtrSEmpCod equals emp.EmpCod
                          where (ctr_ss_str.CtrSsStrCod == strCod || ctr_ss_str.CtrSsStrCod == "999")
                                && ctr_ss.CtrSTipoCtr == tipoContrato
                          select new DTOOrcamentoEmpresaContrato
                          {
                              EmpCod = emp.EmpCod,
                              StrCod = ctr_ss_str.CtrSsStrCod,
                              EmpNome = emp.EmpNomeFantasia ?? emp.EmpRazSoc,
                              CtrSTipoCtr = ctr_ss.CtrSTipoCtr
                          })
                          .Distinct()
                          .ToListAsync();
        }

        public async Task<decimal> SomarValorIopsAsync(int orpNum)
        {
            // The cast to decimal? lets an order with no items sum to null, which ?? turns into 0
            // instead of the query throwing.
            return await _context.Iops
                .AsNoTracking()
                .Where(x => x.IopOrpNum == orpNum)
                .SumAsync(x => (decimal?)x.IopValor) ?? 0m;
        }

        public async Task<Pac?> BuscarPacPorRegAsync(int pacReg)
        {            
            return await _context.Pacs
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.PacReg == pacReg);
        }

        public async Task<EncLabExt?> BuscarEncLabExtAsync(int encId)
        {
            return await _context.EncLabExts
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.EncLeId == encId);
        }

        public async Task<EncLabExt?> BuscarEncLabExtTrackingAsync(int encId)
        {
            return await _context.EncLabExts
                .FirstOrDefaultAsync(x => x.EncLeId == encId);
        }

        public void AdicionarOrp(Orp orp)
        {
            // Only staged as Added; the insert happens when the context saves.
            _context.Orps.Add(orp);
        }

        public void AtualizarOrp(Orp orp)
        {
            // Update attaches the entity if needed and marks every property Modified, which is how
            // a detached copy from a no-tracking read gets written back.
            _context.Orps.Update(orp);
        }

        public void AdicionarIop(Iop iop)
        {
            _context.Iops.Add(iop);
        }

        public void AtualizarIop(Iop iop)
        {
            _context.Iops.Update(iop);
        }

        public void RemoverIop(Iop iop)
        {
            // Only staged as Deleted; the row stays in the database until the context saves.
            _context.Iops.Remove(iop);
        }

        public void AtualizarEncLabExt(EncLabExt enc)
        {
            _context.EncLabExts.Update(enc);
        }

        public async Task<Osm?> BuscarOsmPorPacHspAsync(int pacReg, short hspNum)
        {
            // Matches on patient register and HspNum; if several rows match, the first one
            // returned is used.
            return await _context.Osms
               .AsNoTracking()
               .FirstOrDefaultAsync(x => x.OsmPac == pacReg && x.OsmHspNum == hspNum);
        }

        public async Task<List<(string StrCod, string StrNome)>> BuscarStrsAtendimentoAsync()
        {
            // Rows with status "I" or code "999" are excluded. StrTipoAtende must be null or
            // anything but "N". Any Str whose code appears in a Gcc row is also left out, through
            // a subquery.
            var strings = await _context.Strs
                .AsNoTracking()
                .Where(str =>
                       (str.StrStatus != "I" && str.StrCod != "999")
                    && (str.StrTipoAtende == null || str.StrTipoAtende != "N")
                    && !_context.Gccs.Any(gcc => gcc.GccStrCod == str.StrCod)
                )
                .Select(str => new
                {
                    str.StrCod,
                    str.StrNome
                })
                .ToListAsync();

            return strings.Select(x => (x.StrCod, x.StrNome)).ToList();
        }

        public async Task<StrVal?> BuscarStrValAsync(string strCod)
        {
            return await _context.StrVals
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.StrCod == strCod);
        }

        public async Task<List<(string CnvCod, string CnvNome)>> BuscarCnvsAtivosAsync(DateTime horaUnidade)
        {
            // Code "999" is excluded. Status "A" always qualifies. Status "S" qualifies only while
            // some CnvLib for that code has a limit strictly later than horaUnidade. Results are
            // sorted by name.
            var cnvs = await _context.Cnvs
                .AsNoTracking()
                .Where(cnv =>
                    cnv.CnvCod != "999" &&
                    (cnv.CnvStat == "A" ||
                     (cnv.CnvStat == "S" && _context.CnvLibs.Any(
                         lib => lib.CnvLibCnvCod == cnv.CnvCod && lib.CnvLibDthrLimite > horaUnidade)))
                )
                .OrderBy(cnv => cnv.CnvNome)
                .Select(cnv => new { cnv.CnvCod, cnv.CnvNome })
                .ToListAsync();

            return cnvs.Select(x => (x.CnvCod, x.CnvNome)).ToList();
        }

        public async Task<List<Pln>> BuscarPlnsAsync()
        {
            var plns = await _context.Plns
                .AsNoTracking()
                .ToListAsync();

            return plns;
        }

        public async Task<List<(string LegCod, string LegDescr)>> BuscarLegsAtivosAsync()
        {
            var legs = await _context.Legs
                .AsNoTracking()
                .Where(x => x.LegStatus == "A")
                .Select(x => new
                {
                    x.LegCod,
                    x.LegDescr
                })
                .ToListAsync();

            return legs.Select(x => (x.LegCod, x.LegDescr)).ToList();
        }

        public async Task<List<Tdc>> BuscarTdcsAsync(string busca, string tdcCod)
        {
            // Rows with TdcDelLogica "S" are excluded before any other filter.
            var query = _context.Tdcs
                .Where(x => x.TdcDelLogica != "S");

            if (!string.IsNullOrEmpty(busca))
            {
                // busca is trimmed and upper-cased and compared against upper-cased code and name,
                // so it works as a case-insensitive substring match on either one. When tdcCod is
                // also given, both filters apply together.
                query = query.Where(x =>
                    x.TdcCod.ToUpper().Contains(busca.Trim().ToUpper()) ||
                    x.TdcNome.ToUpper().Contains(busca.Trim().ToUpper()));
            }

            if (!string.IsNullOrEmpty(tdcCod))
            {
                query = query.Where(x => x.TdcCod == tdcCod);
            }

            return await query.AsNoTracking().ToListAsync();
        }

        public async Task<List<TdcMtv>> BuscarTdcMtvsAsync(string tdcCod)
        {
            return await _context.TdcMtvs
                .AsNoTracking()
                .Where(t => t.TdcCod == tdcCod)
                .ToListAsync();
        }

        public async Task<bool> VerificaIsencaoAsync(int? tdcMtvCod)
        {
            // A null code returns false without querying. Otherwise the result is true only if a
            // TdcMtv with that code has TdcMtvPago "S".
            return tdcMtvCod is int cod && await _context.TdcMtvs
                .AsNoTracking()
                .AnyAsync(mtv => mtv.TdcMtvCod == tdcMtvCod && mtv.TdcMtvPago == "S");
        }

        public async Task<StatusPgtOrc?> BuscarStatusPgtOrcAsync(string codStatus)
        {
            return await _context.StatusPgtOrcs
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.CodStatus == codStatus);
        }

        public async Task<string?> BuscarStatusExecutavelAsync(string codStatus)
        {
            // Only the Executavel column is read, so a missing status and a null Executavel both
            // come back as null.
            return await _context.StatusPgtOrcs
                .AsNoTracking()
                .Where(x => x.CodStatus == codStatus)
                .Select(x => x.Executavel)
                .FirstOrDefaultAsync();
        }

        public async Task<Orp?> BuscarOrpVinculadoPexAsync(int osmSerie, int osmNum, string smkCod, string smkTipo)
        {
            // Busca o Pex vinculado ao serviço
            var validaPex = await _context.Pexs
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.PexOsmSerie == osmSerie && x.PexOsmNum == osmNum);

            // Each step depends on the one before, and any missing link ends the chain with null.
            // When several rows match a step, only the first one returned is used.
            if (validaPex == null)
                return null;

            // Busca o Exm do serviço
            var exm = await _context.Exms
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.ExmSmkCod == smkCod && x.ExmSmkTipo == smkTipo);

            if (exm == null)
                return null;

            // Busca o Exs pelo PexPac + PexDthr + ExmCod
            var exs = await _context.Exss
                .AsNoTracking()
                .FirstOrDefaultAsync(x =>
                    x.ExsPexPac == validaPex.PexPac &&
                    x.ExsPexDthr == validaPex.PexDthr &&
                    x.ExsExmCod == exm.ExmCod);

            // A non-positive ExsOrpNum is treated as no linked order.
            if (exs == null || exs.ExsOrpNum <= 0)
                return null;

            // Busca o Orp usando o ExsOrpNum
            var orp = await _context.Orps
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.OrpNum == exs.ExsOrpNum);

            return orp;
        }
    }
}
