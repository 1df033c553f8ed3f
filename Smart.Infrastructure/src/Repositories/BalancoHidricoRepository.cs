/*
 * Reads and stages fluid-balance entries, balance closings, invasive-procedure records and
 * vital-sign records for one patient and hospitalization pair through the EF Core context, and
 * loads lookup lists of liquids, sites, sectors and beds. Every write method only adds, updates or
 * removes entities in the context's change tracker and none calls SaveChanges, so the caller must
 * save afterwards; several staged steps can then share one save. Entity lookups by key return
 * tracked entities, so changing their properties is enough for the caller's save to persist them.
 * Most reads skip logically deleted rows by testing the "N"/"S" flag columns.
 */
using Dapper;
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.BalancoHidrico;
using Smart.Application.DTO.Bulario;
using Smart.Application.DTO.ControleSinaisVitais;
using Smart.Application.DTO.Setor;
using Smart.Application.Interfaces;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories;

public class BalancoHidricoRepository : IBalancoHidricoRepository
{
    /// <summary>
    /// Shared by every method; entities it tracks stay attached until the caller saves, which is
    /// how the staged adds, updates and flag changes reach the database.
    /// </summary>
    private readonly SmartDbContext _context;
    /// <summary>
    /// Supplies the logged-in user written into the logical-delete columns.
    /// </summary>
    private readonly IRequestContext _requestContext;

    public BalancoHidricoRepository(SmartDbContext context, IRequestContext requestContext)
    {
        _context = context;
        _requestContext = requestContext;
    }

    /// <summary>
    /// Builds one timeline of entries and closings for the stay, ordered by date/time; entries are
    /// returned even when logically deleted, with their deletion columns filled.
    /// </summary>
    public async Task<List<DTOBalancoHidricoRegistro>> BuscarBalancoHidricoRegistro(int pac_reg, int hsp_num)
    {
        // Read once before the query; its CdeCod and IndContab are copied unchanged into every
        // entry row.
        var cfg = await _context.Cfgs.FirstOrDefaultAsync();
        // Inner join on liquid code, so an entry whose liquid code has no Liq row is dropped from
        // the result.
        var balancoBhd = _context.Bhds
        .Join(
            _context.Liqs,
            bhd => bhd.BhdLiq,
            liq => liq.LiqCod,
            (bhd, liq) => new { bhd, liq }
        )
        .Where(
            x =>
                x.bhd.BhdPac == pac_reg
                && x.bhd.BhdHsp == hsp_num
        )
        .Select(
                   bhd => new DTOBalancoHidricoRegistro
                   {
                       Dthr = bhd.bhd.BhdDthr,
                       Pac = bhd.bhd.BhdPac,
                       Hsp = bhd.bhd.BhdHsp,
                       Liq = bhd.bhd.BhdLiq,
                       Tdia = bhd.bhd.BhdTdia,
                       Tot = bhd.bhd.BhdTot,
                       Tipo = bhd.bhd.BhdTipo,
                       CdeCod = cfg.CfgCdeCod,
                       Obs = bhd.bhd.BhdObs,
                       LiqTipo = bhd.liq.LiqTipo,
                       DthrReg = bhd.bhd.BhdDthrReg,
                       Usuario = bhd.bhd.BhdUsrLogin,
                       IndContab = cfg.CfgIndContab,
                       IndSangue = bhd.liq.LiqIndSangue,
                       InfoObs = bhd.liq.LiqInfoObs,
                       In = bhd.bhd.BhdIn,
                       Out = bhd.bhd.BhdOut,
                       DelLogica = bhd.bhd.BhdDelLogica,
                       DelUsuario = bhd.bhd.BhdDelUsrLogin,
                       DelDthr = bhd.bhd.BhdDelDthr,
                       AlfNum = bhd.liq.LiqAlfnum,
                       OutAlfaNum = bhd.bhd.BhdOutAlfanum,
                       InAlfaNum = bhd.bhd.BhdInAlfanum
                   }
               );

        // Closings are projected into the same DTO shape so the two queries can be unioned. Type
        // "P" becomes liquid "FP", type "T" becomes "FT" and any other type becomes an empty
        // string. LiqTipo "F" marks the row as a closing, and the cancelling user and time fill
        // the DelUsuario/DelDthr slots.
        var balancoBhdFech = _context.BhdFeches
                            .Where(
                                fech =>
                                    fech.BhdFechPac == pac_reg
                                    && fech.BhdFechHsp == hsp_num
                            )
                            .Select(
                                fech => new DTOBalancoHidricoRegistro
                                {
                                    Dthr = fech.BhdFechDthrFech,
                                    Pac = fech.BhdFechPac,
                                    Hsp = fech.BhdFechHsp,
                                    Liq = fech.BhdFechTipo == "P" ? "FP" : fech.BhdFechTipo == "T" ? "FT" : string.Empty,
                                    Tdia = null,
                                    Tot = (decimal)fech.BhdFechTot,
                                    Tipo = fech.BhdFechTipo,
                                    CdeCod = null,
                                    Obs = fech.BhFechObsReabertura,
                                    LiqTipo = "F",
                                    DthrReg = fech.BhdFechDthrFech,
                                    Usuario = fech.BhdFechUsrFech,
                                    IndContab = null,
                                    IndSangue = null,
                                    InfoObs = null,
                                    In = (decimal)fech.BhdFechIn,
                                    Out = (decimal)fech.BhdFechOut,
                                    DelLogica = null,
                                    DelUsuario = fech.BhdFechUsrCanFech,
                                    DelDthr = fech.BhdFechDthrCanFech,
                                    AlfNum = "N",
                                    OutAlfaNum = null,
                                    InAlfaNum = null
                                }
                            );

        // Union rather than Concat, so rows equal in every projected field appear once; ordering
        // runs in the database and AsNoTracking leaves no entities attached.
        return await balancoBhd.Union(balancoBhdFech).OrderBy(x => x.Dthr).AsNoTracking().ToListAsync();
    }

    /// <summary>
    /// Returns non-deleted entries in the half-open range dtIni &lt;= Dthr &lt; dtFin. Qtde is the
    /// net amount with a missing side counted as zero: In 200 and Out null gives 200, while In null
    /// and Out 150 gives -150.
    /// </summary>
    public async Task<List<DTOBalancoHidricoTabela>> BuscarBalancoHidricoTabela(int pac_reg, int hsp_num, DateTime dtIni, DateTime dtFin)
    {
        var balanco = await _context.Bhds
        .Join(
            _context.Liqs,
            bhd => bhd.BhdLiq,
            liq => liq.LiqCod,
            (bhd, liq) => new { bhd, liq }
        )
        .Where(
            x =>
                x.bhd.BhdPac == pac_reg
                && x.bhd.BhdHsp == hsp_num
                && x.bhd.BhdDthr >= dtIni
                && x.bhd.BhdDthr < dtFin
                && x.bhd.BhdDelLogica == "N"
        )
        .Select(
            x => new DTOBalancoHidricoTabela
            {
                Pac = x.bhd.BhdPac,
                Hsp = x.bhd.BhdHsp,
                Liq = x.bhd.BhdLiq,
                Dthr = x.bhd.BhdDthr,
                Qtde = (x.bhd.BhdIn ?? 0) - (x.bhd.BhdOut ?? 0),
                In = x.bhd.BhdIn,
                Out = x.bhd.BhdOut,
                LiqDescr = x.liq.LiqDescr,
                IndSangue = x.liq.LiqIndSangue,
                Obs = x.bhd.BhdObs,
                LiqTipo = x.liq.LiqTipo,
                InfoObs = x.liq.LiqInfoObs,
                Usuario = x.bhd.BhdUsrLogin,
            }
        ).ToListAsync();
        return balanco;
    }

    /// <summary>
    /// Lançamentos do balanço no período com os sinais vitais aferidos no mesmo horário; sem
    /// aferição, os sinais ficam nulos.
    /// </summary>
    public async Task<List<DTOBalancoSinaisBh>> BuscarBalancoHidricoSinaisBh(int pac_reg, int hsp_num, DateTime dtIni, DateTime dtFin)
    {
        // The vital-sign join matches patient, hospitalization and the exact entry date/time. Both
        // Hsp values are cast to int so the two anonymous key types are identical, which the
        // equals clause requires. DefaultIfEmpty makes it a left join.
        return await (
            from bhd in _context.Bhds
            join liq in _context.Liqs on bhd.BhdLiq equals liq.LiqCod
            join ctl in _context.Ctls
                on new { Pac = bhd.BhdPac, Hsp = (int)bhd.BhdHsp, Dthr = bhd.BhdDthr }
                equals new { Pac = ctl.CtlPac, Hsp = (int)ctl.CtlHsp, Dthr = ctl.CtlDthr } into ctlJoin
            from ctl in ctlJoin.DefaultIfEmpty()
            where bhd.BhdPac == pac_reg
                  && bhd.BhdHsp == hsp_num
                  && bhd.BhdDthr >= dtIni
                  && bhd.BhdDthr < dtFin
                  && bhd.BhdDelLogica == "N"
            orderby bhd.BhdDthr
            select new DTOBalancoSinaisBh
            {
                // Qtde uses the same net in-minus-out rule as the table query. T is cast to
                // decimal? so an entry without a matching vital-sign row yields null.
                Pac = bhd.BhdPac,
                Hsp = bhd.BhdHsp,
                Liq = bhd.BhdLiq,
                Dthr = bhd.BhdDthr,
                Qtde = (bhd.BhdIn ?? 0) - (bhd.BhdOut ?? 0),
                LiqDescr = liq.LiqDescr,
                IndSangue = liq.LiqIndSangue,
                Obs = bhd.BhdObs,
                LiqTipo = liq.LiqTipo,
                InfoObs = liq.LiqInfoObs,
                T = (decimal?)ctl.CtlTemp,
                Fc = ctl.CtlFc,
                Fr = ctl.CtlResp,
                Tas = ctl.CtlTas,
                Tad = ctl.CtlTad,
                Pam = ctl.CtlPam,
                Sato2 = ctl.CtlSato2,
                Pvc = ctl.CtlPvc
            }).AsNoTracking().ToListAsync();
    }

    /// <summary>
    /// Only stages the insert; the row is written when the caller saves.
    /// </summary>
    public async Task GravarBalancoHidrico(Bhd entity)
    {
        await _context.Bhds.AddAsync(entity);
    }

    /// <summary>
    /// Update marks the whole entity as modified, so every column is written on the caller's save.
    /// </summary>
    public async Task AtualizarBalancoHidrico(Bhd entity)
    {
        _context.Bhds.Update(entity);
    }

    /// <summary>
    /// Logical delete by the full key of patient, hospitalization, liquid and date/time. Returns
    /// false when no row matches. Otherwise it flags the tracked entity so the caller's save writes
    /// the change. An already deleted row is found again and gets a new deletion time and user.
    /// </summary>
    public async Task<bool> DeletarBalancoHidrico(int pac, int hsp, string liq, DateTime? dthr)
    {
        var bhd = await _context.Bhds
            .FirstOrDefaultAsync(x =>
                x.BhdPac == pac &&
                x.BhdHsp == hsp &&
                x.BhdLiq == liq &&
                x.BhdDthr == dthr);

        if (bhd == null)
        {
            return false;
        }

        // The "S" flag removes the entry from every query here that filters on "N".
        bhd.BhdDelLogica = "S";
        bhd.BhdDelDthr = DateTime.Now;
        bhd.BhdDelUsrLogin = _requestContext.ClaimSmart.Usuario;

        return true;
    }

    /// <summary>
    /// Same key lookup as the delete, but deleted rows are returned too; the entity is tracked.
    /// </summary>
    public async Task<Bhd?> BuscarPorChave(int pac, int hsp, string liq, DateTime dthr)
    {
        return await _context.Bhds
            .FirstOrDefaultAsync(x =>
                x.BhdPac == pac &&
                x.BhdHsp == hsp &&
                x.BhdLiq == liq &&
                x.BhdDthr == dthr);
    }

    // Funções para Fechamento

    // Passo 1: Busca registros de Balaço do Paciente na apl_bhd
    public async Task<List<Bhd>?> ObterRegistrosParaFechamento(int pac, int hsp)
    {
        // ToListAsync returns an empty list rather than null when the stay has no active entries.
        return await _context.Bhds
            .Where(x => x.BhdPac == pac && x.BhdHsp == hsp && x.BhdDelLogica == "N")
            .ToListAsync();
    }

    // Passo 2:  Busca as Datas Disponíveis Para o Ultimo Fecahmento do Paciente
    public async Task<List<DateTime>> BuscarDatasBalancoAsync(int pac, int hsp)
    {
        // Unchecked narrowing cast for comparison with the short columns; a value outside the
        // short range wraps, for example 40000 becomes -25536.
        short hspShort = (short)hsp;

        // Entry dates include logically deleted entries, while vital-sign dates below exclude
        // them. Each query keeps only the calendar day.
        var datasBhd = _context.Bhds
            .Where(x => x.BhdPac == pac && x.BhdHsp == hspShort)
            .Select(x => x.BhdDthr.Date);

        var datasCtl = _context.Ctls
            .Where(x => x.CtlPac == pac && x.CtlHsp == hspShort && x.CtlDelLogica == "N")
            .Select(x => x.CtlDthr.Date);

        var datasPit = _context.Pits
            .Where(x => x.PitPacReg == pac && x.PitHspNum == hspShort)
            .Select(x => x.PitDthr.Date);

        // Union already removes repeated days across the three sources, so each day appears once,
        // newest first.
        var todasDatas = await datasBhd
            .Union(datasCtl)
            .Union(datasPit)
            .Distinct()
            .OrderByDescending(x => x)
            .ToListAsync();

        return todasDatas;
    }

    /// <summary>
    /// Matches the closing date/time exactly; the returned closing is tracked, so edits to it are
    /// saved with the caller's save.
    /// </summary>
    public async Task<BhdFech?> ObterFechamento(int pac, int hsp, DateTime? dataFech)
    {
        return await _context.BhdFeches
        .FirstOrDefaultAsync(x => x.BhdFechPac == pac && x.BhdFechHsp == hsp && x.BhdFechDthrFech == dataFech);
    }

    /// <summary>
    /// True when the stay has a closing later than dataFech whose cancel user is null, meaning a
    /// later closing that was not cancelled.
    /// </summary>
    public async Task<bool> ExisteFechamentoPosteriorAtivo(int pac, int hsp, DateTime? dataFech)
    {
        return await _context.BhdFeches.AnyAsync(x => x.BhdFechPac == pac && x.BhdFechHsp == hsp && x.BhdFechDthrFech > dataFech && x.BhdFechUsrCanFech == null);
    }

    public async Task InserirAsync(BhdFech entity)
    {
        await _context.BhdFeches.AddAsync(entity);
        // não salva aqui
    }
    public void Atualizar(BhdFech entity)
    {
        _context.BhdFeches.Update(entity);
        // não salva aqui
    }

    // Local de Processo Invasivo

    public async Task<List<DTOProcInvasivo>> BuscarProcInvasivo(int pac_reg, int hsp_num)
    {
        // Joins each procedure to its Adp row on the type and code pair; procedures without one
        // are dropped. An hsp_num of 0 returns the patient's procedures from every
        // hospitalization, newest first.
        var procinvasivo = await _context.Pits
            .Join(
                _context.Adps,
                pit => new { Tipo = pit.PitAdpTipo, Cod = pit.PitAdpCod },
                adp => new { Tipo = adp.AdpTipo, Cod = adp.AdpCod },
                (pit, adp) => new { pit, adp }
            )
            .Where(x => x.pit.PitPacReg == pac_reg && (x.pit.PitHspNum == hsp_num || hsp_num == 0))
            .OrderByDescending(x => x.pit.PitDthr)
            .Select(x => new DTOProcInvasivo
            {
                PitDthr = x.pit.PitDthr,
                PitPacReg = x.pit.PitPacReg,
                PitHspNum = x.pit.PitHspNum,
                PitNum = x.pit.PitNum,
                PitAdpTipo = x.pit.PitAdpTipo,
                PitAdpCod = x.pit.PitAdpCod,
                PitValor = x.pit.PitValor,
                PitUsrLogin = x.pit.PitUsrLogin,
                PitDthrReg = x.pit.PitDthrReg,
                PitDthrFim = x.pit.PitDthrFim,
                PitStrCod = x.pit.PitStrCod,
                AdpNome = x.adp.AdpNome,
                PitSitCod = x.pit.PitSitCod,
                PitLocCod = x.pit.PitLocCod,
            })
            .ToListAsync();
        return procinvasivo;
    }

    /// <summary>
    /// Staged only; the caller saves.
    /// </summary>
    public async Task AddPitAsync(Pit entity)
    {
        await _context.Pits.AddAsync(entity);
    }

    /// <summary>
    /// Looks up by patient, hospitalization and procedure number; the result is tracked.
    /// </summary>
    public async Task<Pit?> GetByIdPitAsync(int pacReg, short hspNum, int pitNum)
    {
        return await _context.Pits
            .FirstOrDefaultAsync(x => x.PitPacReg == pacReg && x.PitHspNum == hspNum && x.PitNum == pitNum);
    }

    public void UpdatePit(Pit entity)
    {
        _context.Pits.Update(entity);
    }
    /// <summary>
    /// Physical removal on the caller's save, unlike the flag-based deletion used for balance
    /// entries.
    /// </summary>
    public void RemoverPit(Pit entity)
    {
        _context.Pits.Remove(entity);
    }
    public async Task AddCtlAsync(Ctl entity)
    {
        await _context.Ctls.AddAsync(entity);
    }

    /// <summary>
    /// Key lookup on patient, hospitalization and exact date/time; the result is tracked.
    /// </summary>
    public async Task<Ctl?> GetByIdCtlAsync(int pac, short hsp, DateTime dthr)
    {
        return await _context.Ctls
            .FirstOrDefaultAsync(x => x.CtlPac == pac && x.CtlHsp == hsp && x.CtlDthr == dthr);
    }

    public void UpdateCtl(Ctl entity)
    {
        _context.Ctls.Update(entity);
    }

    /// <summary>
    /// Next procedure number within the stay is the current maximum plus one. The int? cast makes
    /// MaxAsync return null instead of throwing on an empty set, so the first number is 1; with a
    /// maximum of 7 it returns 8.
    /// </summary>
    public async Task<int> ProximoPitNumAsync(int pacReg, short hspNum)
    {
        var maxNum = await _context.Pits
            .Where(p => p.PitPacReg == pacReg && p.PitHspNum == hspNum)
            .MaxAsync(p => (int?)p.PitNum);

        return (maxNum ?? 0) + 1;
    }

    // Métodos do Local
    public async Task<List<DTOAdpCcih>> BuscarAdpCcihAsync()
    {
        // Only type "P" rows flagged "S" in Ccih whose status is null or "A", sorted by name.
        return await _context.Adps
            .Where(a => a.AdpTipo == "P" &&
                        a.AdpCcih == "S" &&
                        (a.AdpStatus == null || a.AdpStatus == "A"))
            .OrderBy(a => a.AdpNome)
            .Select(a => new DTOAdpCcih
            {
                AdpTipo = a.AdpTipo,
                AdpCod = a.AdpCod,
                AdpNome = a.AdpNome
            })
            .AsNoTracking()
            .ToListAsync();
    }

    public async Task<List<DTOSit>> BuscarSitiosAtivosAsync()
    {
        // Only sites with status "A", sorted by name.
        return await _context.Sits
            .Where(s => s.SitStatus == "A")
            .OrderBy(s => s.SitNome)
            .Select(s => new DTOSit
            {
                SitCod = s.SitCod,
                SitNome = s.SitNome
            })
            .AsNoTracking()
            .ToListAsync();
    }

    public async Task<List<DTOStr>> BuscarSetoresProdutivosAsync()
    {
        // Keeps sectors not marked "I" whose ProdAux is "P", and leaves out code "999".
        return await _context.Strs
            .Where(s => s.StrStatus != "I" && s.StrProdAux == "P" && s.StrCod != "999")
            .OrderBy(s => s.StrNome)
            .Select(s => new DTOStr
            {
                StrCod = s.StrCod,
                StrNome = s.StrNome
            })
            .AsNoTracking()
            .ToListAsync();
    }

    public async Task<List<DTOLeito>> BuscarLeitosAsync()
    {
        // Inner join on sector code, so a bed whose sector has no Str row is omitted; sorted by
        // sector name, then bed name.
        return await _context.Locs
            .Join(_context.Strs,
            loc => loc.LocStr,
            str => str.StrCod,
            (loc, str) => new { loc, str }
            )
            .OrderBy(h => h.str.StrNome)
            .ThenBy(h => h.loc.LocNome)
            .Select(h => new DTOLeito
            {
                LocCod = h.loc.LocCod,
                LocNome = h.loc.LocNome,
                StrNome = h.str.StrNome
            })
            .AsNoTracking()
            .ToListAsync();
    }
    public async Task<List<DTOLiquido>> BuscarLiquidosAsync()
    {
        // Lists liquids not flagged "S" as deleted, sorted by description, with the fields the
        // entry screens read.
        return await _context.Liqs
            .Where(x => x.LiqDelLogica != "S")
            .OrderBy(x => x.LiqDescr)
            .Select(x => new DTOLiquido
            {
                Codigo = x.LiqCod,
                Descricao = x.LiqDescr,
                Tipo = x.LiqTipo,
                IndSangue = x.LiqIndSangue,
                InfoObs = x.LiqInfoObs,
                AlfNum = x.LiqAlfnum
            })
            .AsNoTracking()
            .ToListAsync();
    }
}
