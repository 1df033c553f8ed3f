/*
 * Reads OPME order headers (Osm, Pex), their items (Peo) and the catalog (Smk with Mat, Str and
 * Cmp) through the shared EF Core context, and stages changes to items and Pex headers. Most reads
 * use AsNoTracking, so their results are detached snapshots. The "Tracking" variants return
 * entities the context watches, so edits to them are picked up on save. The mutation methods only
 * mark entities in the context and never call SaveChanges, so the caller must save to persist
 * anything. Catalog search builds one filtered Smk query, then loads Mat and Str rows in two
 * batched queries.
 */
using System.Text.RegularExpressions;
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Opme;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories;

/// <summary>
/// Implementação do repositório de OPME/Kits.
/// </summary>
public class OpmeRepository : IOpmeRepository
{
    /// <summary>
    /// Single context shared by every method, so entities tracked by a Tracking read and changes
    /// staged by the mutation methods all wait here for the same save.
    /// </summary>
    private readonly SmartDbContext _context;
    public OpmeRepository(SmartDbContext context) => _context = context;

    // ── Cabeçalhos ─────────────────────────────────────────────

    public async Task<Osm?> BuscarOsmAsync(short osmSerie, int osmNum) =>
        await _context.Osms.AsNoTracking()
            .FirstOrDefaultAsync(x => x.OsmSerie == osmSerie && x.OsmNum == osmNum);

    public async Task<Pex?> BuscarPexPorOsmAsync(short osmSerie, int osmNum) =>
        await _context.Pexs.AsNoTracking()
            .FirstOrDefaultAsync(x => x.PexOsmSerie == osmSerie && x.PexOsmNum == osmNum);

    /// <summary>
    /// Without AsNoTracking the returned Pex stays attached, so AtualizarPex or a direct property
    /// edit followed by a save writes it back.
    /// </summary>
    public async Task<Pex?> BuscarPexTrackingAsync(int pexPac, DateTime pexDthr) =>
        await _context.Pexs.FirstOrDefaultAsync(x => x.PexPac == pexPac && x.PexDthr == pexDthr);

    public async Task<Pex?> BuscarPexAsync(int pexPac, DateTime pexDthr) =>
        await _context.Pexs.AsNoTracking()
            .FirstOrDefaultAsync(x => x.PexPac == pexPac && x.PexDthr == pexDthr);

    /// <summary>
    /// Returns null when the patient is missing, when no Cnv matches the patient's PacCnv, or when
    /// the flag itself is null.
    /// </summary>
    public async Task<string?> BuscarCnvIndGuiaContadorPacienteAsync(int pacReg)
    {
        // Usa o convênio do paciente para localizar o CNV e ler o indicador de guia contador.
        return await _context.Pacs.AsNoTracking()
            .Join(_context.Cnvs.AsNoTracking(),
                  pac => pac.PacCnv,
                  cnv => cnv.CnvCod,
                  (pac, cnv) => new { pac, cnv })
            .Where(h => h.pac.PacReg == pacReg)
            .Select(h => h.cnv.CnvIndGuiaContador)
            .FirstOrDefaultAsync();
    }

    // ── Itens ──────────────────────────────────────────────────

    public async Task<List<Peo>> BuscarItensPorPexAsync(int pexPac, DateTime pexDthr) =>
        await _context.Peos.AsNoTracking()
            .Where(x => x.PeoPexPac == pexPac && x.PeoPexDthr == pexDthr)
            .OrderBy(x => x.PeoNum)
            .ToListAsync();

    public async Task<Peo?> BuscarItemAsync(int pexPac, DateTime pexDthr, int peoNum) =>
        await _context.Peos.AsNoTracking()
            .FirstOrDefaultAsync(x => x.PeoPexPac == pexPac && x.PeoPexDthr == pexDthr && x.PeoNum == peoNum);

    /// <summary>
    /// Tracked copy, for callers that edit or remove the item through AtualizarItem or RemoverItem.
    /// </summary>
    public async Task<Peo?> BuscarItemTrackingAsync(int pexPac, DateTime pexDthr, int peoNum) =>
        await _context.Peos
            .FirstOrDefaultAsync(x => x.PeoPexPac == pexPac && x.PeoPexDthr == pexDthr && x.PeoNum == peoNum);

    public async Task<int> BuscarProximoPeoNumAsync(int pexPac, DateTime pexDthr)
    {
        // Casting to int? makes MaxAsync return null on an empty set instead of throwing, which
        // the next line turns into 0.
        var maximo = await _context.Peos.AsNoTracking()
            .Where(x => x.PeoPexPac == pexPac && x.PeoPexDthr == pexDthr)
            .Select(x => (int?)x.PeoNum)
            .MaxAsync();

        // Items numbered 1, 2 and 5 give 6; a Pex with no items gives 1.
        return (maximo ?? 0) + 1;
    }

    /// <summary>
    /// A null value or quantity counts as 0, and the nullable sum yields 0 for no items, e.g. 10.50
    /// × 2 plus null × 3 gives 21.00.
    /// </summary>
    public async Task<decimal> SomarValorItensAsync(int pexPac, DateTime pexDthr) =>
        await _context.Peos.AsNoTracking()
            .Where(x => x.PeoPexPac == pexPac && x.PeoPexDthr == pexDthr)
            .SumAsync(x => (decimal?)((x.PeoValor ?? 0m) * (x.PeoQtde ?? 0))) ?? 0m;

    // ── Catálogo ───────────────────────────────────────────────

    public async Task<Smk?> BuscarSmkAsync(string smkTipo, string smkCod) =>
        await _context.Smks.AsNoTracking()
            .FirstOrDefaultAsync(x => x.SmkTipo == smkTipo && x.SmkCod == smkCod);

    /// <summary>
    /// The code list becomes an SQL IN clause, so matching is exact and an empty list returns no
    /// rows.
    /// </summary>
    public async Task<List<Smk>> BuscarSmksAsync(string smkTipo, IEnumerable<string> smkCods) =>
        await _context.Smks.AsNoTracking()
            .Where(x => x.SmkTipo == smkTipo && smkCods.Contains(x.SmkCod))
            .ToListAsync();

    public async Task<Mat?> BuscarMatAsync(int matCod) =>
        await _context.Mats.AsNoTracking()
            .FirstOrDefaultAsync(x => x.MatCod == matCod);

    public async Task<Mat?> BuscarMatPorSmkCodAsync(string smkCod) =>
        await _context.Mats.AsNoTracking()
            .FirstOrDefaultAsync(x => x.MatSmkCod == smkCod);

    public async Task<List<Mat>> BuscarMatsPorSmkCodsAsync(IEnumerable<string> smkCods) =>
        await _context.Mats.AsNoTracking()
            .Where(x => x.MatSmkCod != null && smkCods.Contains(x.MatSmkCod))
            .ToListAsync();

    /// <summary>
    /// Converte o texto de busca num padrão `LIKE`: faz <i>upper</i>, substitui cada
    /// sequência de espaços e `?` por <c>%</c> e acrescenta <c>%</c> ao final.
    /// </summary>
    private static string MontarPadraoBusca(string valor) =>
        Regex.Replace(valor.Trim().ToUpper(), @"[\s?]+", "%") + "%";

    /// <summary>
    /// Filters are ANDed together, and a blank string filter adds no condition. Each AMB and SUS
    /// code is matched against any of its three columns.
    /// </summary>
    public async Task<List<(Smk Smk, Mat? Mat, Str Str)>> BuscarCatalogoAsync(DTOOpmeCatalogoBusca filtro)
    {
        var q = _context.Smks.AsNoTracking().AsQueryable();

        if (!string.IsNullOrWhiteSpace(filtro.SmkCod))
            q = q.Where(x => x.SmkCod == filtro.SmkCod!.Trim());

        if (!string.IsNullOrWhiteSpace(filtro.SmkTipo))
            q = q.Where(x => x.SmkTipo == filtro.SmkTipo!.Trim());

        if (!string.IsNullOrWhiteSpace(filtro.SmkCodAmb))
        {
            // Trimmed once into a local, so the query compares against the trimmed value.
            var amb = filtro.SmkCodAmb!.Trim();
            q = q.Where(x => x.SmkCodAmb == amb || x.SmkCodAmb2 == amb || x.SmkCodAmb3 == amb);
        }

        if (!string.IsNullOrWhiteSpace(filtro.SmkCodSiaSus))
        {
            var siaSus = filtro.SmkCodSiaSus!.Trim();
            q = q.Where(x => x.SmkCodSiaSus == siaSus || x.SmkCodSiaSus2 == siaSus || x.SmkCodSiaSus3 == siaSus);
        }

        if (!string.IsNullOrWhiteSpace(filtro.SmkCodSihSus))
        {
            var sihSus = filtro.SmkCodSihSus!.Trim();
            q = q.Where(x => x.SmkCodSihSus == sihSus || x.SmkCodSihSus2 == sihSus || x.SmkCodSihSus3 == sihSus);
        }

        if (!string.IsNullOrWhiteSpace(filtro.SmkCodPro))
            q = q.Where(x => x.SmkCodPro == filtro.SmkCodPro!.Trim());

        if (filtro.SmkCodFabr.HasValue)
            q = q.Where(x => x.SmkCodFabr == filtro.SmkCodFabr.Value);

        if (!string.IsNullOrWhiteSpace(filtro.SmkDescr))
        {
            // For example, " parafuso  ?titanio " becomes "PARAFUSO%TITANIO%", which matches names
            // containing those words in that order.
            var padrao = MontarPadraoBusca(filtro.SmkDescr);
            q = q.Where(x => x.SmkNome != null && EF.Functions.Like(x.SmkNome.ToUpper(), padrao));
        }

        // Descending on a boolean puts KIT rows first, and each group is then sorted by code.
        q = q.OrderByDescending(x => x.SmkTipo == "KIT").ThenBy(x => x.SmkCod);

        var grupos = await q.ToListAsync();

        // Auxiliares (MAT, STR) em batches, evitando N+1.
        var matLookup = grupos.Where(g => g.SmkTipo == "MAT" && !string.IsNullOrWhiteSpace(g.SmkCod))
            .Select(g => g.SmkCod).Distinct().ToList();
        // KIT codes are collected here, plus "0" so the fallback entry is always loaded.
        var strLookup = grupos.Where(g => g.SmkTipo == "KIT" && !string.IsNullOrWhiteSpace(g.SmkCod))
            .Select(g => g.SmkCod).Append("0").Distinct().ToList();

        var mats = await _context.Mats.AsNoTracking()
            .Where(x => x.MatSmkCod != null && matLookup.Contains(x.MatSmkCod))
            .ToListAsync();
        // ToDictionary throws if two Mat rows share the same MatSmkCod.
        var matPorSmk = mats.ToDictionary(x => x.MatSmkCod!, x => x);

        var structs = await _context.Strs.AsNoTracking()
            .Where(x => strLookup.Contains(x.StrCmpCod))
            .ToListAsync();
        // Likewise throws on a duplicate StrCmpCod, including the "0" entry.
        var strPorCod = structs.ToDictionary(x => x.StrCmpCod, x => x);

        // Str "0" serves every non-KIT row and any KIT that has no Str of its own.
        Str? fallbackStr = structs.FirstOrDefault(x => x.StrCmpCod == "0");

        // A Mat is attached only to MAT rows. A row whose Str ends up null is dropped, so without
        // a "0" Str every non-KIT row and every unmatched KIT disappears from the result.
        return grupos.Select(g => new
            {
                Smk = g,
                Mat = g.SmkTipo == "MAT" && g.SmkCod is not null && matPorSmk.TryGetValue(g.SmkCod, out var m) ? m : null,
                Str = g.SmkTipo == "KIT" && g.SmkCod is not null && strPorCod.ContainsKey(g.SmkCod) ? strPorCod[g.SmkCod] : fallbackStr!
            })
            .Where(x => x.Str != null)
            .Select(x => new ValueTuple<Smk, Mat?, Str>(x.Smk, x.Mat, x.Str!))
            .ToList();
    }

    public async Task<List<(Smk Smk, Str Str)>> BuscarKitsAsync(
        string? codigo, string? nome, string? rotulo = null,
        string? codAmb = null, string? codSiaSus = null, string? codSihSus = null,
        string? setor = null)
    {
        // The type is fixed to KIT, and the "setor" argument filters on SmkCodPro. There is no
        // manufacturer filter here, and "rotulo" is not passed to the search.
        var filtro = new DTOOpmeCatalogoBusca
        {
            SmkTipo = "KIT",
            SmkCod = codigo?.Trim(),
            SmkDescr = nome?.Trim(),
            SmkCodAmb = codAmb?.Trim(),
            SmkCodSiaSus = codSiaSus?.Trim(),
            SmkCodSihSus = codSihSus?.Trim(),
            SmkCodPro = setor?.Trim()
        };

        // Reuses the full catalog search, including its ordering and fallback Str, and discards
        // the Mat slot, which is always null for KIT rows.
        var resultado = await BuscarCatalogoAsync(filtro);
        return resultado.Select(x => new ValueTuple<Smk, Str>(x.Smk, x.Str)).ToList();
    }

    /// <summary>
    /// Returns the Cmp rows whose CmpCod equals the kit code, possibly none.
    /// </summary>
    public async Task<List<Cmp>> BuscarComponentesKitAsync(string smkCodKit) =>
        await _context.Cmps.AsNoTracking()
            .Where(x => x.CmpCod == smkCodKit)
            .ToListAsync();

    // ── Mutações de itens ──────────────────────────────────────

    public void AdicionarItem(Peo peo) => _context.Peos.Add(peo);

    /// <summary>
    /// Detaching stops tracking the entity, so an Add that has not yet been saved is not inserted
    /// at the next save.
    /// </summary>
    public void DesfazerAdicaoItem(Peo peo) => _context.Entry(peo).State = EntityState.Detached;

    /// <summary>
    /// On a detached entity, Update attaches it and marks every property modified, so the save
    /// writes all columns.
    /// </summary>
    public void AtualizarItem(Peo peo) => _context.Peos.Update(peo);

    /// <summary>
    /// The delete happens only at the next save; an entity that is not tracked gets attached first.
    /// </summary>
    public void RemoverItem(Peo peo) => _context.Peos.Remove(peo);

    /// <summary>
    /// Same as AtualizarItem, for the Pex header.
    /// </summary>
    public void AtualizarPex(Pex pex) => _context.Pexs.Update(pex);
}
