/*
 * Gathers a patient's clinical history from many tables into one timeline of DTOResumoClinicoItem
 * rows, and answers a few related lookups. BuscarItensResumoAsync calls each private Buscar…Async
 * query in turn on the shared SmartDbContext, joins their items into one list and sorts it by
 * date, then Origem, then Evento. Each source stamps its rows with its own Origem number, so rows
 * that share a date keep a fixed source order. The public lookups map a login to a Psv code, read
 * an Atr's type and form, list Dpd entries with readable titles, and build per-company lab links.
 * Every query is read-only and uses AsNoTracking.
 */
namespace Smart.Infrastructure.Persistence.Repositories
{
    using Microsoft.EntityFrameworkCore;
    using Smart.Application.DTO.ResumoClinico;
    using Smart.Application.Interfaces.Repositories;
    using Smart.Domain.Entities;
    using Smart.Infrastructure.Persistence.Context;

    /// <summary>
    /// Implements IResumoClinicoRepository. Each method opens its own query on the injected context
    /// and holds no other state between calls.
    /// </summary>
    public class ResumoClinicoRepository : IResumoClinicoRepository
    {
        /// <summary>
        /// Shared by every query in the class. The methods await one query before starting the
        /// next, because a single EF Core DbContext does not allow parallel operations.
        /// </summary>
        private readonly SmartDbContext _context;

        public ResumoClinicoRepository(SmartDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Returns the Psv code linked to the user with this login, or null if the login is blank,
        /// if no user matches, or if the linked code is not positive.
        /// </summary>
        public async Task<int?> BuscarPsvCodPorUsuarioAsync(string usrLogin)
        {
            if (string.IsNullOrWhiteSpace(usrLogin))
                return null;

            // The inner join keeps only users whose UsrPsv points to an existing Psv row. A user
            // without one gives no row, so FirstOrDefaultAsync returns its default.
            var psvCod = await _context.Usrs
                .AsNoTracking()
                .Join(
                    _context.Psvs.AsNoTracking(),
                    u => u.UsrPsv,
                    p => p.PsvCod,
                    (u, p) => new { u, p })
                .Where(x => x.u.UsrLogin == usrLogin)
                .Select(x => x.p.PsvCod)
                .FirstOrDefaultAsync();

            // Turns both the default from "no row" and any code of 0 or below into null. Callers
            // such as BuscarLaboratoriosAsync can then treat every non-null value as a usable
            // code.
            return psvCod > 0 ? psvCod : null;
        }

        /// <summary>
        /// Looks up one Atr by its composite key (AtrDsc, AtrNum). If no row matches, the
        /// null-conditional reads return (null, null) instead of throwing.
        /// </summary>
        public async Task<(string? AtrTipo, string? AtrForm)> BuscarAtrTipoFormAsync(int dscCod, int atrNum)
        {
            var atr = await _context.Atrs
                .AsNoTracking()
                .Where(a => a.AtrDsc == dscCod && a.AtrNum == atrNum)
                .Select(a => new { a.AtrTipo, a.AtrForm })
                .FirstOrDefaultAsync();

            return (atr?.AtrTipo, atr?.AtrForm);
        }

        /// <summary>
        /// Builds the whole timeline. Each source returns a list, possibly empty, that is appended
        /// as it arrives. The awaits run one after another because the sources share one context.
        /// </summary>
        public async Task<List<DTOResumoClinicoItem>> BuscarItensResumoAsync(int pacReg)
        {
            var itens = new List<DTOResumoClinicoItem>();

            itens.AddRange(await BuscarPrimeiroAtendimentoAsync(pacReg));
            itens.AddRange(await BuscarDiagnosticosAsync(pacReg));
            itens.AddRange(await BuscarProtocolosAsync(pacReg));
            itens.AddRange(await BuscarInternacoesExternasAsync(pacReg));
            itens.AddRange(await BuscarCirurgiasAsync(pacReg));
            itens.AddRange(await BuscarInternacoesAsync(pacReg));
            itens.AddRange(await BuscarResultadosAsync(pacReg));
            itens.AddRange(await BuscarRegistrosClinicosAsync(pacReg));
            itens.AddRange(await BuscarArquivosAsync(pacReg));
            itens.AddRange(await BuscarUltimoAtendimentoAsync(pacReg));

            // Sorts newest date first. Rows with the same DataRef are ordered by ascending Origem,
            // e.g. a Diagnóstico (20) comes before a Tratamento (30) and a Cirurgia (50) on the
            // same date. Rows that also share an Origem are ordered by Evento text.
            return itens
                .OrderByDescending(x => x.DataRef)
                .ThenBy(x => x.Origem)
                .ThenBy(x => x.Evento)
                .ToList();
        }

        /// <summary>
        /// Returns one tuple per Dpd/Etd pairing for the patient and the given pdgNum. Titulo is a
        /// display label built by MontarTituloDpd.
        /// </summary>
        public async Task<List<(string Titulo, string DpdTipo, string CidCod, string CidNome, string EtdTipo, string EtdCod, string Descr)>>
            BuscarDpdResumoAsync(int pacReg, int pdgNum)
        {
            // Rows are read newest DpdDth first. The inner join with Cids drops any Dpd whose
            // DpdCidCod has no Cid row.
            var lista = await _context.Dpds
                .AsNoTracking()
                .Where(d => d.DpdPacReg == pacReg && d.DpdPdgNum == pdgNum)
                .OrderByDescending(d => d.DpdDth)
                .Join(
                    _context.Cids.AsNoTracking(),
                    d => d.DpdCidCod,
                    c => c.CidCod,
                    (d, c) => new { d, c })
                .GroupJoin(
                    _context.Etds.AsNoTracking(),
                    x => new { x.d.DpdLet, x.d.DpdNum },
                    e => new { DpdLet = e.EtdLet, DpdNum = e.EtdNum },
                    (x, etds) => new { x.d, x.c, etds })
                .SelectMany(x => x.etds.DefaultIfEmpty(), (x, e) => new
                {
                    x.d.DpdTipo,
                    x.d.DpdTituloExtra,
                    x.c.CidCod,
                    x.c.CidNome,
                    EtdTipo = e != null ? e.EtdTipo : null,
                    EtdCod = e != null ? e.EtdCod : null,
                    Descr = e != null ? e.EtdDscr : null
                })
                .ToListAsync();

            // The title is built after ToListAsync, so MontarTituloDpd runs in memory and never
            // has to be turned into SQL.
            return lista.Select(r => (
                        Titulo: MontarTituloDpd(r.DpdTipo, r.DpdTituloExtra),
                        DpdTipo: r.DpdTipo,
                        CidCod: r.CidCod,
                        CidNome: r.CidNome,
                        EtdTipo: r.EtdTipo,
                        EtdCod: r.EtdCod,
                        Descr: r.Descr))
                .ToList();
        }

        /// <summary>
        /// Maps a Dpd type code to a label and always appends a colon. For example "CK" gives
        /// "KPS:". An unknown code "XYZ" gives "Abc:" when tituloExtra is "Abc", and "XYZ:" when
        /// tituloExtra is blank.
        /// </summary>
        private static string MontarTituloDpd(string? dpdTipo, string? tituloExtra)
        {
            // A null type becomes an empty string, so it falls to the default branch. With a blank
            // tituloExtra the result is just ":".
            var tipo = dpdTipo ?? "";

            return (tipo switch
            {
                "CL" => "CID",
                "CK" => "KPS",
                "CT" => "Tumor",
                "CN" => "Nodos",
                "CM" => "Metástase",
                "CG" => "Grau",
                "CC" => "ECOG",
                "CE" => "Estadio",
                "CH" => "CID Histopatológico",
                "CTP" => "CID Topográfico",
                "DEV" => "Devido a",
                "OBS" => "Observação",
                "LOC" => "Localização",
                "MED" => "Relacionado a",
                _ => string.IsNullOrWhiteSpace(tituloExtra) ? tipo : tituloExtra
            }) + ":";
        }

        /// <summary>
        /// Builds one lab link per company that has a non-blank EmpNomeFantasia, all based on the
        /// Psv's configured lab URL. It returns an empty list if either code is not positive or no
        /// URL is configured.
        /// </summary>
        public async Task<List<DTOResumoClinicoLabLink>> BuscarLaboratoriosAsync(int psvCod, int pacReg)
        {
            if (psvCod <= 0 || pacReg <= 0)
                return new List<DTOResumoClinicoLabLink>();

            // Only the first LabAmb row found for this Psv is used as the base URL.
            var urlBase = _context.LabAmbs
                .AsNoTracking()
                .Where(x => x.LabAmbPsvCod == psvCod)
                .Select(x => x.LabAmbUrl)
                .FirstOrDefault();

            if (string.IsNullOrWhiteSpace(urlBase))
                return new List<DTOResumoClinicoLabLink>();

            // Companies are read ordered by EmpOrdem and then by name. Only code and name are
            // taken here; the URL is added in memory below.
            var emps = await _context.Emps
                .AsNoTracking()
                .Where(e => !string.IsNullOrWhiteSpace(e.EmpNomeFantasia))
                .OrderBy(e => e.EmpOrdem)
                .ThenBy(e => e.EmpNomeFantasia)
                .Select(e => new DTOResumoClinicoLabLink
                {
                    EmpCod = e.EmpCod,
                    EmpNomeFantasia = e.EmpNomeFantasia
                })
                .ToListAsync();

            return emps
                .Select(x =>
                {
                    // Chooses the separator from whether the base already has a query string. For
                    // base "lab.aspx", EmpCod 7, name "Alfa", psvCod 3 and pacReg 42, the URL is
                    // "lab.aspx?codObj=7&nomeObj=Alfa&psv=3&idObj=42"; a base of "lab.aspx?a=1"
                    // gets "&codObj=…" appended instead. Values are joined as they are, with no
                    // encoding step.
                    var urlCompleta = urlBase.Contains("?")
                        ? urlBase + "&codObj=" + x.EmpCod + "&nomeObj=" + x.EmpNomeFantasia
                        : urlBase + "?codObj=" + x.EmpCod + "&nomeObj=" + x.EmpNomeFantasia;

                    // Every link gets Ordem 0, so the sort after this projection ends up ordering
                    // by EmpNomeFantasia alone.
                    return new DTOResumoClinicoLabLink
                    {
                        EmpCod = x.EmpCod,
                        EmpNomeFantasia = x.EmpNomeFantasia,
                        Ordem = 0,
                        Url =
                            urlCompleta
                            + "&psv=" + psvCod
                            + "&idObj=" + pacReg
                    };
                })
                .OrderBy(x => x.Ordem)
                .ThenBy(x => x.EmpNomeFantasia)
                .ToList();
        }

        /// <summary>
        /// Picks the patient's earliest Hie row by start time, with ties broken by end time. Rows
        /// whose HieEmpCod matches no Emp are dropped by the inner join.
        /// </summary>
        private async Task<List<DTOResumoClinicoItem>> BuscarPrimeiroAtendimentoAsync(int pacReg)
        {
            var item = await _context.Hies
                .AsNoTracking()
                .Join(
                    _context.Emps.AsNoTracking(),
                    h => h.HieEmpCod,
                    e => e.EmpCod,
                    (h, e) => new { h, e })
                .Where(x => x.h.HiePacReg == pacReg)
                .OrderBy(x => x.h.HieDthrIni)
                .ThenBy(x => x.h.HieDthrFim)
                .Select(x => new DTOResumoClinicoItem
                {
                    DataRef = x.h.HieDthrIni,
                    DataRefFim = x.h.HieDthrFim,
                    Evento = string.IsNullOrWhiteSpace(x.h.HieProc) ? "Internação Externa" : x.h.HieProc,
                    Obs = x.e.EmpNomeFantasia,
                    Texto = "-",
                    Origem = 5,
                    Responsavel = "?",
                    CidCod = "-",
                    ItemId = 0,
                    Codigo = "-",
                    RclTxt = "-",
                    DscCod = 0,
                    AtrNum = 0
                })
                .FirstOrDefaultAsync();

            // Wraps the single item in a list, or returns an empty list when the patient has no
            // rows, so the caller can use AddRange either way.
            return item == null ? new List<DTOResumoClinicoItem>() : new List<DTOResumoClinicoItem> { item };
        }

        /// <summary>
        /// Mirror of BuscarPrimeiroAtendimentoAsync with descending order, so it picks the latest
        /// Hie row. Origem 100 places it after every other source when dates tie.
        /// </summary>
        private async Task<List<DTOResumoClinicoItem>> BuscarUltimoAtendimentoAsync(int pacReg)
        {
            var item = await _context.Hies
                .AsNoTracking()
                .Join(
                    _context.Emps.AsNoTracking(),
                    h => h.HieEmpCod,
                    e => e.EmpCod,
                    (h, e) => new { h, e })
                .Where(x => x.h.HiePacReg == pacReg)
                .OrderByDescending(x => x.h.HieDthrIni)
                .ThenByDescending(x => x.h.HieDthrFim)
                .Select(x => new DTOResumoClinicoItem
                {
                    DataRef = x.h.HieDthrIni,
                    DataRefFim = x.h.HieDthrFim,
                    Evento = string.IsNullOrWhiteSpace(x.h.HieProc) ? "Internação Externa" : x.h.HieProc,
                    Obs = x.e.EmpNomeFantasia,
                    Texto = "-",
                    Origem = 100,
                    Responsavel = "?",
                    CidCod = "-",
                    ItemId = 0,
                    Codigo = "-",
                    RclTxt = "-",
                    DscCod = 0,
                    AtrNum = 0
                })
                .FirstOrDefaultAsync();

            return item == null ? new List<DTOResumoClinicoItem>() : new List<DTOResumoClinicoItem> { item };
        }

        /// <summary>
        /// One Diagnóstico item per diagnosis that has a date and a matching Cid. It is enriched by
        /// two left joins, so missing Temp or Let rows leave fields null rather than dropping the
        /// diagnosis.
        /// </summary>
        private async Task<List<DTOResumoClinicoItem>> BuscarDiagnosticosAsync(int pacReg)
        {
            return await _context.Dias
                .AsNoTracking()
                .Where(d => d.DiaPacReg == pacReg && d.DiaDth != null)
                .Join(_context.Cids.AsNoTracking(),
                    d => d.DiaCidCod,
                    c => c.CidCod,
                    (d, c) => new { d, c })
                .GroupJoin(_context.Temps.AsNoTracking(),
                    x => new { x.d.DiaLet, x.d.DiaNum },
                    t => new { DiaLet = t.TemLet, DiaNum = t.TemNum },
                    (x, temps) => new { x.d, x.c, temps })
                .SelectMany(x => x.temps.DefaultIfEmpty(), (x, temp) => new
                {
                    x.d.DiaDth,
                    x.d.DiaPevExt,
                    x.d.DiaPevNum,
                    x.c.CidCod,
                    x.c.CidNome,
                    TemTemDscCod = temp != null ? temp.TemTemDscCod : null,
                    TemNum = temp != null ? temp.TemNum : null,
                    TemDescr = temp != null ? temp.TemDscr : null
                })
                .GroupJoin(_context.Lets.AsNoTracking(),
                    x => x.DiaPevExt,
                    l => l.LetCod,
                    (x, lets) => new { x, lets })
                .SelectMany(x => x.lets.DefaultIfEmpty(), (x, l) => new
                {
                    x.x.DiaDth,
                    x.x.CidCod,
                    x.x.CidNome,
                    x.x.TemTemDscCod,
                    x.x.TemNum,
                    x.x.TemDescr,
                    LetDescr = l != null ? l.LetDescr : null
                })
                .Select(x => new DTOResumoClinicoItem
                {
                    DataRef = x.DiaDth,
                    DataRefFim = x.DiaDth,
                    Evento = "Diagnóstico",
                    Obs = x.TemDescr,
                    Texto = x.LetDescr,
                    Origem = 20,
                    Responsavel = "?",
                    CidCod = x.CidCod,
                    CidNome = x.CidNome,
                    DscCod = x.TemTemDscCod ?? 0,
                    AtrNum = x.TemNum ?? 0
                })
                .ToListAsync();
        }

        /// <summary>
        /// One Tratamento item per dated Pec row. The inner join on PecLetExt drops any Pec without
        /// a matching Let. ItemId keeps PecNum.
        /// </summary>
        private async Task<List<DTOResumoClinicoItem>> BuscarProtocolosAsync(int pacReg)
        {
            return await _context.Pecs
                .AsNoTracking()
                .Where(p => p.PecPacReg == pacReg && p.PecDth != null)
                .Join(_context.Lets.AsNoTracking(),
                    p => p.PecLetExt,
                    l => l.LetCod,
                    (p, l) => new { p, l })
                .OrderBy(x => x.p.PecDth)
                .Select(x => new DTOResumoClinicoItem
                {
                    DataRef = x.p.PecDth,
                    DataRefFim = x.p.PecDth,
                    Evento = "Tratamento",
                    Obs = x.p.PecObs,
                    Texto = x.l.LetDescr,
                    Origem = 30,
                    Responsavel = "?",
                    CidCod = "-",
                    ItemId = x.p.PecNum,
                    Codigo = "-",
                    RclTxt = "-",
                    DscCod = 0,
                    AtrNum = 0
                })
                .ToListAsync();
        }

        /// <summary>
        /// Unlike BuscarPrimeiroAtendimentoAsync, this returns every Hie row of the patient that
        /// has a matching Emp, with no date filter. All of them use Origem 5.
        /// </summary>
        private async Task<List<DTOResumoClinicoItem>> BuscarInternacoesExternasAsync(int pacReg)
        {
            return await _context.Hies
                .AsNoTracking()
                .Join(
                    _context.Emps.AsNoTracking(),
                    h => h.HieEmpCod,
                    e => e.EmpCod,
                    (h, e) => new { h, e })
                .Where(x => x.h.HiePacReg == pacReg)
                .Select(x => new DTOResumoClinicoItem
                {
                    DataRef = x.h.HieDthrIni,
                    DataRefFim = x.h.HieDthrFim,
                    Evento = string.IsNullOrWhiteSpace(x.h.HieProc) ? "Internação Externa" : x.h.HieProc,
                    Obs = x.e.EmpNomeFantasia,
                    Texto = "-",
                    Origem = 5,
                    Responsavel = "?",
                    CidCod = "-",
                    ItemId = 0,
                    Codigo = "-",
                    RclTxt = "-",
                    DscCod = 0,
                    AtrNum = 0
                })
                .ToListAsync();
        }

        /// <summary>
        /// One Cirurgia item per dated Cep row with a matching Cii. The left join on CepPsvCod
        /// fills Obs with the Psv name, or null when none matches.
        /// </summary>
        private async Task<List<DTOResumoClinicoItem>> BuscarCirurgiasAsync(int pacReg)
        {
            return await _context.Ceps
                .AsNoTracking()
                .Where(c => c.CepPacReg == pacReg && c.CepDthrCir != null)
                .Join(_context.Ciis.AsNoTracking(),
                    c => c.CepCirCod,
                    ci => ci.CirCod,
                    (c, ci) => new { c, ci })
                .GroupJoin(_context.Psvs.AsNoTracking(),
                    x => x.c.CepPsvCod,
                    p => p.PsvCod,
                    (x, psvs) => new { x.c, x.ci, psvs })
                .SelectMany(x => x.psvs.DefaultIfEmpty(), (x, p) => new
                {
                    x.c.CepDthrCir,
                    x.c.CepDthrFim,
                    x.c.CepStatusCC,
                    x.c.CepNum,
                    x.ci.CirDescr,
                    NomeCat = p != null ? p.PsvNome : null
                })
                .Select(x => new DTOResumoClinicoItem
                {
                    DataRef = x.CepDthrCir,
                    DataRefFim = x.CepDthrFim,
                    Evento = "Cirurgia",
                    Obs = x.NomeCat,
                    Texto = x.CirDescr,
                    Origem = 50,
                    Responsavel = "?",
                    CidCod = "-",
                    ItemId = x.CepNum > 0 ? x.CepNum : (x.CepStatusCC >= 30 && x.CepDthrCir != null ? 1 : 0),
                    Codigo = "-",
                    RclTxt = "-",
                    DscCod = 0,
                    AtrNum = 0
                })
                .ToListAsync();
        }

        /// <summary>
        /// One Internação item per admission with an entry date and a matching Prv. The left join
        /// with AltPas adds one row per matching AltPas.
        /// </summary>
        private async Task<List<DTOResumoClinicoItem>> BuscarInternacoesAsync(int pacReg)
        {
            return await _context.Inas
                .AsNoTracking()
                .Where(i => i.InaPacReg == pacReg && i.InaDEntrada != null)
                .Join(_context.Prvs.AsNoTracking(),
                    i => i.InaPrvNum,
                    pr => pr.PrvNum,
                    (i, pr) => new { i, pr })
                .GroupJoin(_context.AltPas.AsNoTracking(),
                    x => x.i.InaNum,
                    a => a.AltPasIId,
                    (x, altpas) => new { x.i, x.pr, altpas })
                .SelectMany(x => x.altpas.DefaultIfEmpty(), (x, a) => new
                {
                    x.i.InaDEntrada,
                    x.i.InaDSaida,
                    x.i.InaNum,
                    PrvDscr = x.pr.PrvDscr,
                    AltPasDth = a != null ? a.AltPasDth : null
                })
                .OrderBy(x => x.InaDEntrada)
                .ThenBy(x => x.AltPasDth)
                .Select(x => new DTOResumoClinicoItem
                {
                    DataRef = x.InaDEntrada,
                    DataRefFim = x.InaDSaida,
                    Evento = "Internação",
                    Obs = x.PrvDscr,
                    Texto = "Paciente Internado",
                    Origem = 80,
                    Responsavel = "?",
                    CidCod = "-",
                    ItemId = x.InaNum,
                    Codigo = "-",
                    RclTxt = "-",
                    DscCod = 0,
                    AtrNum = 0
                })
                .ToListAsync();
        }

        /// <summary>
        /// One Laboratório item per result with a collection time and a matching exam type.
        /// DataRefFim holds the validation time and ItemId holds the exam code.
        /// </summary>
        private async Task<List<DTOResumoClinicoItem>> BuscarResultadosAsync(int pacReg)
        {
            return await _context.ResLabs
                .AsNoTracking()
                .Where(r => r.ResLabPacReg == pacReg && r.ResLabDthrColeta != null)
                .Join(_context.TxexmLabs.AsNoTracking(),
                    r => r.ResLabTrxCod,
                    t => t.TxexmLabCod,
                    (r, t) => new { r, t })
                .GroupJoin(_context.Usrs.AsNoTracking(),
                    x => x.r.ResLabUsrVal,
                    u => u.UsrNum.ToString(),
                    (x, us) => new { x.r, x.t, us })
                .SelectMany(x => x.us.DefaultIfEmpty(), (x, u) => new
                {
                    x.r.ResLabDthrColeta,
                    x.r.ResLabDthrVal,
                    x.r.ResLabTrxCod,
                    x.r.ResLabUsrVal,
                    x.t.TxexmLabDescr,
                    UsrNome = u != null ? u.UsrNome : null
                })
                .OrderBy(x => x.ResLabDthrColeta)
                .Select(x => new DTOResumoClinicoItem
                {
                    DataRef = x.ResLabDthrColeta,
                    DataRefFim = x.ResLabDthrVal,
                    Evento = "Laboratório",
                    Obs = x.UsrNome,
                    Texto = x.TxexmLabDescr,
                    Origem = 40,
                    Responsavel = "?",
                    CidCod = "-",
                    ItemId = x.ResLabTrxCod,
                    Codigo = "-",
                    RclTxt = "-",
                    DscCod = 0,
                    AtrNum = 0
                })
                .ToListAsync();
        }

        /// <summary>
        /// Reads dated clinical records and turns each into a "Resumo - &lt;DscNome&gt;" item whose
        /// text shows the field name and its value. Records need a matching Atr on (RclDscCod,
        /// RclAtrNum) and a matching Dsc, or they are dropped.
        /// </summary>
        private async Task<List<DTOResumoClinicoItem>> BuscarRegistrosClinicosAsync(int pacReg)
        {
            var registros = await _context.RegCln
                .AsNoTracking()
                .Where(r => r.RclPacReg == pacReg && r.RclDth != null)
                .Join(_context.Atrs.AsNoTracking(),
                    r => new { r.RclDscCod, r.RclAtrNum },
                    a => new { RclDscCod = a.AtrDsc, RclAtrNum = a.AtrNum },
                    (r, a) => new { r, a })
                .Join(_context.Dscs.AsNoTracking(),
                    x => x.r.RclDscCod,
                    d => d.DscCod,
                    (x, d) => new { x.r, x.a, d })
                .GroupJoin(_context.Laus.AsNoTracking(),
                    x => new { x.r.RclUsrLogin, x.r.RclObm, x.r.RclObs },
                    u => new { RclUsrLogin = u.LauUsrLogin, RclObm = u.LauObm, RclObs = u.LauObs },
                    (x, laus) => new { x.r, x.a, x.d, laus })
                .SelectMany(x => x.laus.DefaultIfEmpty(), (x, lau) => new
                {
                    x.r.RclDth,
                    x.r.RclDthrFim,
                    x.d.DscNome,
                    x.a.AtrDescr,
                    x.r.RclLogin,
                    x.r.RclInt,
                    x.r.RclDouble,
                    x.r.RclDate,
                    x.r.RclText,
                    LauUsrNome = lau != null ? lau.LauUsrNome : null
                })
                .OrderBy(x => x.RclDth)
                .ThenBy(x => x.DscNome)
                .ToListAsync();

            // Runs in memory after ToListAsync, so date formatting and the value choice happen in
            // .NET rather than SQL.
            var itens = registros.Select(x =>
            {
                // The Atr description picks which column holds the value. For example "Número"
                // with RclInt 12 gives "Número: 12". "Data" and "Calendário" format RclDate as
                // dd/MM/yyyy. Decimal uses the current culture's ToString. Any other description
                // gives a null value, so Texto ends as "<AtrDescr>: ".
                var valor =
                    x.AtrDescr == "Texto"
                        ? x.RclText
                        : x.AtrDescr == "Número"
                            ? x.RclInt?.ToString()
                            : x.AtrDescr == "Decimal"
                                ? x.RclDouble?.ToString()
                                : x.AtrDescr == "Data"
                                    ? x.RclDate?.ToString("dd/MM/yyyy")
                                    : x.AtrDescr == "Calendário"
                                        ? x.RclDate?.ToString("dd/MM/yyyy")
                                        : x.AtrDescr == "Multi"
                                            ? x.RclLogin
                                            : null;

                return new DTOResumoClinicoItem
                {
                    DataRef = x.RclDth,
                    DataRefFim = x.RclDthrFim,
                    Evento = $"Resumo - {x.DscNome}",
                    Obs = x.LauUsrNome,
                    Texto = $"{x.AtrDescr}: {valor}",
                    Origem = 60,
                    Responsavel = "?",
                    CidCod = "-",
                    ItemId = 0,
                    Codigo = "-",
                    RclTxt = "-",
                    DscCod = 0,
                    AtrNum = 0
                };
            }).ToList();

            return itens;
        }

        /// <summary>
        /// One Arquivo item per patient image whose ImgIndDestaque is "S", linked through ImgPacs.
        /// This is the only source that fills Responsavel from data (ImgObs) instead of "?". ItemId
        /// keeps ImgCod, and no date filter is applied.
        /// </summary>
        private async Task<List<DTOResumoClinicoItem>> BuscarArquivosAsync(int pacReg)
        {
            return await _context.Imgs
                .AsNoTracking()
                .Join(_context.ImgPacs.AsNoTracking(),
                    img => img.ImgCod,
                    imgPac => imgPac.ImgPacImgCod,
                    (img, imgPac) => new { img, imgPac })
                .Where(x => x.imgPac.ImgPacPacReg == pacReg && x.img.ImgIndDestaque == "S")
                .Select(x => new DTOResumoClinicoItem
                {
                    DataRef = x.img.ImgDthrReg,
                    DataRefFim = x.img.ImgDthrReg,
                    Evento = "Arquivo",
                    Obs = x.img.ImgNome,
                    Texto = "-",
                    Origem = 10,
                    Responsavel = x.img.ImgObs,
                    CidCod = "-",
                    ItemId = x.img.ImgCod,
                    Codigo = "-",
                    RclTxt = "-",
                    DscCod = 0,
                    AtrNum = 0
                })
                .ToListAsync();
        }
    }
}
