/*
 * Reads prescription data through an Entity Framework Core context: catalogue search lists from
 * the Bul and Adp item tables, a patient's prescription history arranged into sections,
 * prescription detail rows joined with catalogue and Agr data, single-record lookups by composite
 * key, and maximum-number queries. No method here calls SaveChanges, but lookups that skip
 * AsNoTracking return entities tracked by the shared context, so a caller can edit them and save
 * through that same context. The history path runs a database join in BuscarHistoricoResumoAsync
 * and then an in-memory pass that inserts header and separator rows and numbers the items; the
 * paginated variant pages that finished list. Medication codes map to Pat codes, which can then
 * feed the duplicate active-ingredient check.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Application.DTO.Prescricao;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Infrastructure.Persistence.Context;

namespace Smart.Infrastructure.Persistence.Repositories
{
    public partial class PrescricaoRepository : IPrescricaoRepository
    {
        /// <summary>
        /// Every query in the class goes through this one context, and it is the only state the
        /// repository holds. Because a DbContext does not allow overlapping operations, each method
        /// awaits its queries one after another.
        /// </summary>
        private readonly SmartDbContext _context;

        /// <summary>
        /// The context is injected and never disposed here, so its lifetime belongs to whoever
        /// created the repository.
        /// </summary>
        public PrescricaoRepository(SmartDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Loads every Adp row that has a name and status exactly "A", with no limit and no
        /// ordering. Tipo and TipoItem both carry AdpTipo. The overload with two string parameters
        /// further down returns a single tracked entity instead.
        /// </summary>
        public async Task<List<DTOItemBusca>> ObterAdpAsync()
        {
            var query = _context.Adps
                .Where(x => x.AdpNome != null && x.AdpStatus == "A")
                .Select(x => new DTOItemBusca
                {
                    Tipo = x.AdpTipo,
                    TipoItem = x.AdpTipo,
                    Codigo = x.AdpCod,
                    Nome = x.AdpNome,
                    AdpPsv = x.AdpPsv,
                    AdpMod = x.AdpMod,
                    AdpTempoInfusao = x.AdpTempoInfusao,
                    AdpFreq = x.AdpFreq,
                    AdpDur = x.AdpDur,
                    AdpTempo = x.AdpTempo,
                    AdpRemarc = x.AdpRemarc,
                    AdpDrg = x.AdpDrg,
                    AdpDil = x.AdpDil,
                    AdpGts = x.AdpGts,
                    AdpTip = x.AdpTip,
                    AdpUrg = x.AdpUrg,
                    AdpRef = x.AdpRef,
                    AdpRat = x.AdpRat
                });

            // The whole filtered table comes back in a single round trip. The rows are DTO
            // projections, so nothing is tracked either way.
            return await query.AsNoTracking().ToListAsync();
        }

        /// <summary>
        /// A null BulStatus counts as active here; only "I" excludes a row. Tipo is always
        /// "Medicamento" and TipoItem is always "M", and the medication code fills both Codigo and
        /// BulMed.
        /// </summary>
        public async Task<List<DTOItemBusca>> ObterBulAsync()
        {
            var query = _context.Buls
                .Where(x => x.BulNome != null && (x.BulStatus == null || x.BulStatus != "I"))
                .Select(x => new DTOItemBusca
                {
                    Tipo = "Medicamento",
                    TipoItem = "M",
                    Codigo = x.BulMed,
                    Nome = x.BulNome,
                    BulMed = x.BulMed,
                    BulRotulo = x.BulRotulo,
                    BulDose = x.BulDose,
                    BulVia = x.BulVia,
                    BulUnid = x.BulUnid,
                    BulIndMav = x.BulIndMav
                });

            return await query.AsNoTracking().ToListAsync();
        }

        /// <summary>
        /// Busca direto no banco (Bul + Adp) por termo parcial (LIKE). Substitui
        /// o carregamento completo das duas tabelas em memória.
        /// </summary>
        public async Task<List<DTOItemBusca>> BuscarDiretoBancoAsync(string filtro)
        {
            // Contains becomes a substring match in SQL, so "dip" finds any name containing it.
            // Take(50) has no OrderBy, so when more than 50 rows match, which 50 come back is up
            // to the database.
            var bul = await _context.Buls
                .Where(x => x.BulNome.Contains(filtro) && (x.BulStatus == null || x.BulStatus != "I"))
                .Select(x => new DTOItemBusca
                {
                    Tipo = "Medicamento",
                    TipoItem = "M",
                    Codigo = x.BulMed,
                    Nome = x.BulNome,
                    BulIndMav = x.BulIndMav  // indicador de MAV
                })
                .Take(50)   // limita cedo no banco
                .ToListAsync();

            // The Adp status rule differs from ObterAdpAsync: a null AdpStatus is accepted here as
            // well as "A". The search returns at most 50 Bul plus 50 Adp rows, so up to 100 in
            // total.
            var adp = await _context.Adps
                .Where(x => x.AdpNome.Contains(filtro) && (x.AdpStatus == null || x.AdpStatus == "A"))
                .Select(x => new DTOItemBusca
                {
                    Tipo = x.AdpTipo,
                    TipoItem = x.AdpTipo,
                    Codigo = x.AdpCod,
                    Nome = x.AdpNome
                })
                .Take(50)
                .ToListAsync();

            // Concat keeps all Bul matches ahead of the Adp matches and does not remove
            // duplicates. The two queries above are awaited one after the other because the shared
            // context cannot run them concurrently.
            return bul.Concat(adp).ToList();
        }

        /// <summary>
        /// Builds the display list for one patient: the database join yields item rows, and the
        /// in-memory pass below wraps them into sections keyed by patient, stay, attendance and
        /// type. It adds a header before each section and a separator between sections, then sets
        /// SecaoNum and RecordCount.
        /// </summary>
        public async Task<List<DTOHistoricoPrescricao>> BuscarHistoricoResumoAsync(int pacReg, DateTime? dtIni = null, DateTime? dtFin = null)
        {
            IQueryable<Psc> query = _context.Pscs
                                            .Where(p => p.PscApm != null && p.PscPac == pacReg &&
                                                              (p.PscTip == "M" || p.PscTip == "A" || p.PscTip == "N" || p.PscTip == "I"));

            // Both date bounds are inclusive. A row with a null PscDth fails the SQL comparison,
            // so it is excluded as soon as either bound is given.
            if (dtIni.HasValue)
                query = query.Where(p => p.PscDth >= dtIni.Value);

            if (dtFin.HasValue)
                query = query.Where(p => p.PscDth <= dtFin.Value);

            // The catalogue and procedure joins are left joins, so a prescription with no matching
            // entry is still returned. The attendance join is an inner join, so a prescription with
            // no matching attendance is dropped; the stay join is a left join on patient and stay
            // number, so an outpatient prescription (no stay) is kept.
            var q = from psc in query
                    join bul in _context.Buls
                        on psc.PscCod equals bul.BulMed into bulGroup
                    from bul in bulGroup.DefaultIfEmpty()
                    join adp in _context.Adps
                        on new { Cod = psc.PscCod, Tipo = psc.PscTip } equals new { Cod = adp.AdpCod, Tipo = adp.AdpTipo } into adpGroup
                    from adp in adpGroup.DefaultIfEmpty()
                    join apm in _context.Apms
                        on new { Pac = (int?)psc.PscPac, Hsp = (int?)psc.PscHsp, Apm = (int?)psc.PscApm } equals new { Pac = (int?)apm.ApmPac, Hsp = (int?)apm.ApmHsp, Apm = (int?)apm.ApmNum }
                    join med in _context.Hsps
                        on new { Pac = apm.ApmPac, Hsp = apm.ApmHsp } equals new { Pac = med.HspPac, Hsp = med.HspNum } into medGroup
                    from med in medGroup.DefaultIfEmpty()
                    select new DTOHistoricoPrescricao
                    {
                        // Nome falls back to the item code when there is no Bul label. DtPsc falls
                        // back from the prescription date to the attendance date and then to the
                        // stay start.
                        PscPac = psc.PscPac,
                        PscHsp = psc.PscHsp,
                        PscApm = psc.PscApm,
                        PscCod = psc.PscCod,
                        PscNum = psc.PscNum,
                        PscNumRef = psc.PscNumRef,
                        PscAsc = psc.PscAsc,
                        PscTip = psc.PscTip,
                        ApmPsv = apm.ApmPsv,
                        ApmPcr = apm.ApmPcr,
                        Nome = bul != null && !string.IsNullOrEmpty(bul.BulRotulo)
                            ? bul.BulRotulo
                            : psc.PscCod, // fallback
                        TipoPrescNome = med.HspNome ?? psc.PscTip,
                        DtPsc = psc.PscDth ?? apm.ApmDthr ?? med.HspIni
                    };

            // The query has no ORDER BY, so the order in which sections appear follows the order
            // the database returns the rows.
            List<DTOHistoricoPrescricao> lista = await q.ToListAsync();

            // Agrupar por seção em memória (contador sequencial reseta a cada seção).
            const string sep = "  >>>>>>>>>>>>>>>>>>>>>>>>>   ";
            var resultado   = new List<DTOHistoricoPrescricao>(lista.Count);
            // A null prevKey means no section has been emitted yet, which is what suppresses a
            // separator before the first section.
            string prevKey  = null;
            int secaoNum    = 0;

            // LINQ to Objects GroupBy yields groups in order of first appearance. The same
            // attendance with two types produces two separate sections.
            foreach (var group in lista.GroupBy(x => new { x.PscPac, x.PscHsp, x.PscApm, x.PscTip }))
            {
                var first = group.First();

                // A separator row carries only ItHist, with the long arrow text; every other field
                // keeps its default.
                if (prevKey != null)
                    resultado.Add(new DTOHistoricoPrescricao { ItHist = sep });

                // The header's ItHist pads the patient to 4 digits with zeros, the stay to 3 with
                // spaces and the attendance to 4 with zeros. For patient 12, stay 3 and attendance
                // 7 this gives "0012  30007". PadLeft never truncates, so longer numbers widen the
                // text.
                resultado.Add(new DTOHistoricoPrescricao
                {
                    PscPac     = first.PscPac,
                    PscHsp     = first.PscHsp,
                    PscApm     = first.PscApm,
                    PscTip     = first.PscTip,
                    TipoPrescNome = first.TipoPrescNome,
                    ItHist     = $"{first.PscPac.ToString().PadLeft(4, '0')}"
                               + $"{first.PscHsp.ToString().PadLeft(3)}"
                               + $"{first.PscApm.ToString().PadLeft(4, '0')}",
                    RecordCount = first.RecordCount
                });

                // contador reseta por seção
                bool sameKey = prevKey == $"{first.PscPac}|{first.PscHsp}|{first.PscApm}|{first.PscTip}";
                // GroupBy yields each key only once, so prevKey never equals the current key. This
                // comparison is therefore false for every section, and the counter restarts at 1
                // in each one.
                if (!sameKey) secaoNum = 0;

                // Items are sorted by DtPsc ascending within the section. A null date sorts first,
                // and ties keep their database order because OrderBy is stable.
                foreach (var item in group.OrderBy(x => x.DtPsc))
                {
                    secaoNum++;
                    // A section with three items numbers them 1, 2 and 3.
                    item.SecaoNum = secaoNum;
                    resultado.Add(item);
                }

                // prevKey is set only after the section has been written, so the next iteration's
                // separator check sees it.
                prevKey = $"{first.PscPac}|{first.PscHsp}|{first.PscApm}|{first.PscTip}";
            }

            // Renumerar RecordCount por tipo de prescrição
            {
                // Walks the finished list in order. The per-type counters decide each row's final
                // RecordCount.
                int apmSeq = 0, pSeq = 0, aSeq = 0, nSeq = 0, iSeq = 0;
                string prevApm = null, prevTipo = null;
                foreach (var item in resultado)
                {
                    // Item rows normally have a Nome, either a label or a code, so they are
                    // skipped. The rows handled are headers, separators, and item rows whose Nome
                    // ended up null.
                    if (item.Nome != null) continue;
                    string apmKey = $"{item.PscPac}|{item.PscHsp}|{item.PscApm}";
                    // A change of patient, stay or attendance clears prevTipo, so the next row's
                    // type always counts as a new run. A separator's default key always differs
                    // from the headers around it.
                    if (apmKey != prevApm)
                    {
                        apmSeq++;
                        item.RecordCount = apmSeq * 2 - 1;
                        prevApm = apmKey;
                        prevTipo = null;
                    }
                    if (item.PscTip != prevTipo)
                    {
                        // Each case increments its own counter and zeroes the other three. As a
                        // result, consecutive sections of the same type count up, and any change
                        // of type restarts at 1. For sections of types M, M, A, M the headers get
                        // 1, 2, 1, 1.
                        switch (item.PscTip)
                        {
                            case "A": aSeq++; pSeq = 0; iSeq = 0; nSeq = 0; break;
                            case "M": pSeq++; aSeq = 0; iSeq = 0; nSeq = 0; break;
                            case "I": iSeq++; pSeq = 0; aSeq = 0; nSeq = 0; break;
                            case "N": nSeq++; pSeq = 0; aSeq = 0; iSeq = 0; break;
                        }
                        prevTipo = item.PscTip;
                    }
                    // This assignment runs for every handled row. A separator, whose type is
                    // unset, falls to the default arm and takes the current N counter.
                    item.RecordCount = item.PscTip switch
                    {
                        "A" => aSeq,
                        "M" => pSeq,
                        "I" => iSeq,
                        _   => nSeq
                    };
                }
            }

            return resultado;
        }

        /// <summary>
        /// Pages the complete in-memory history, so every call still loads and arranges the
        /// patient's full history. The page number is 1-based: page 3 with size 20 skips 40 rows.
        /// </summary>
        public async Task<DTOHistoricoPrescricaoPaginado> BuscarHistoricoResumoPaginadoAsync(
            int pacReg, int page, int pageSize, DateTime? dtIni = null, DateTime? dtFin = null)
        {
            var todos = await BuscarHistoricoResumoAsync(pacReg, dtIni, dtFin);

            // Header and separator rows count toward the page size, so a page can start or end in
            // the middle of a section. A page of 0 gives a negative skip, which LINQ treats as
            // zero.
            var itens = todos
                .Skip((page - 1) * pageSize)
                .Take(pageSize)
                .ToList();

            // Only the page's items and the echoed paging inputs are returned; no total count is
            // included.
            return new DTOHistoricoPrescricaoPaginado
            {
                Itens    = itens,
                Page     = page,
                PageSize = pageSize
            };
        }

        /// <summary>
        /// The tuple members fill by position: the attendance, then the trimmed Psv name of ApmMed,
        /// then the Cnv name for ApmCnv, then the Bmo signing name, then the signing date. The
        /// declared member names do not describe these values.
        /// </summary>
        public async Task<(Apm? Apm, string? UsuNom, string? PsvNom, string? ApmAssinante, DateTime? ApmCdgDthr)>
            BuscarApmComPsvPorIdAsync(short? apmNum, int? apmPac, short? apmHsp)
        {
            // The signing date of the prescription's signed document (cdg) comes back as a separate
            // tuple member, null when unsigned. When no attendance matches, the whole tuple is
            // default, with every member null.
            var apm = await (
                from a in _context.Apms
                where a.ApmNum == apmNum && a.ApmPac == apmPac && (int)a.ApmHsp == apmHsp
                join psv in _context.Psvs on a.ApmMed equals psv.PsvCod into psvG
                from p in psvG.DefaultIfEmpty()
                select new
                {
                    // The attendance comes back untracked. Nome is null when no Psv matches
                    // ApmMed.
                    Apm = a,
                    Nome = p != null ? p.PsvNome.Trim() : null,
                    BmoCod = a.ApmBmo,
                    CdgDthr = _context.Cdgs
                        .Where(cdg => cdg.CdgSerie == a.ApmCdgSerie && cdg.CdgNum == a.ApmCdgNum)
                        .Select(cdg => (DateTime?)cdg.CdgDthrReg)
                        .FirstOrDefault()
                }).AsNoTracking().FirstOrDefaultAsync();

            if (apm == null) return default;

            // The insurer name needs a second round trip, because it depends on ApmCnv from the
            // loaded attendance.
            string? cnvNome = await _context.Cnvs.AsNoTracking()
                .Where(c => c.CnvCod == apm.Apm.ApmCnv)
                .Select(c => c.CnvNome).FirstOrDefaultAsync();

            // The Bmo query runs only when the attendance has a Bmo code; otherwise the signer
            // name is null without touching the database.
            string? bmoNome = apm.BmoCod == null ? null
                : await _context.Bmos.AsNoTracking()
                    .Where(b => b.BmoCod == apm.BmoCod)
                    .Select(b => b.BmoNomeAssin).FirstOrDefaultAsync();

            return (apm.Apm, apm.Nome, cnvNome, bmoNome, apm.CdgDthr);
        }

        /// <summary>
        /// Positional tuple again: the attendance, the trimmed Psv name, PsvTrat, ApmMed and
        /// PsvTipo. The range is half-open, with the start inclusive and the end exclusive, unlike
        /// the inclusive bounds of the history query. A null bound leaves that side open.
        /// </summary>
        public async Task<List<(Apm Apm, string? PsvNom, string? UsuNom, int PsvTipCod, string? PsvEspTrb)>>
            BuscarApmsComPsvAsync(int pacReg, DateTime? dthrInicio, DateTime? dthrFim)
        {
            // Results are sorted newest first. On SQL Server, attendances with a null ApmDthr end
            // up last in a descending sort.
            return await (
                from a in _context.Apms
                where a.ApmPac == pacReg
                      && (dthrInicio == null || a.ApmDthr >= dthrInicio)
                      && (dthrFim == null || a.ApmDthr < dthrFim)
                orderby a.ApmDthr descending
                join psv in _context.Psvs on a.ApmMed equals psv.PsvCod into psvG
                from p in psvG.DefaultIfEmpty()
                select new
                {
                    // When no Psv matches, the name, title and type members are null, while the
                    // code member still carries ApmMed.
                    Apm = a,
                    Nome = p != null ? p.PsvNome.Trim() : null,
                    Trat = p != null ? p.PsvTrat : null,
                    Cod = a.ApmMed,
                    Tipo = p != null ? p.PsvTipo : null
                })
                .AsNoTracking()
                .Select(x => ValueTuple.Create(x.Apm, x.Nome, x.Trat, x.Cod, x.Tipo))
                .ToListAsync();
        }

        /// <summary>
        /// Rows are ordered by type only, so the order within one type is left to the database.
        /// </summary>
        public async Task<List<Psc>> BuscarPscsPorApmAsync(short apmNum, int apmPac, short? apmHsp)
        {
            return await _context.Pscs.AsNoTracking()
                .Where(x => x.PscApm == apmNum && x.PscPac == apmPac && (int)x.PscHsp == apmHsp)
                .OrderBy(x => x.PscTip)
                .ToListAsync();
        }

        /// <summary>
        /// Detail rows for one attendance. Unlike the history query, the Adp join here matches on
        /// PscAdp rather than PscCod, and the Agr join matches on code plus type.
        /// </summary>
        public async Task<List<DTOPscResumo>> BuscarPrescricaoAsync(int? apmPac, int? apmHsp, int? apmNum)
        {
            var q = from psc in _context.Pscs
                    join bul in _context.Buls on psc.PscCod equals bul.BulMed into bulG
                    from bul in bulG.DefaultIfEmpty()
                    join adp in _context.Adps
                        on new { Cod = psc.PscAdp, Tipo = psc.PscTip } equals new { Cod = adp.AdpCod, Tipo = adp.AdpTipo } into adpG
                    from adp in adpG.DefaultIfEmpty()
                    join agr in _context.Agrs
                        on new { Cod = psc.PscCod, Tipo = psc.PscTip } equals new { Cod = agr.AgrCod, Tipo = agr.AgrTipo } into agrG
                    from agr in agrG.DefaultIfEmpty()
                    where psc.PscPac == apmPac && psc.PscHsp == (short)apmHsp && (int)psc.PscApm == apmNum
                    select new DTOPscResumo
                    {
                        // Nome uses the first value that exists: the Bul label, the Bul code, the
                        // Adp label, PscCod, then PscAdp. Concentration fields prefer the
                        // prescription's own value over the Bul default. AgrFreqSN is true when
                        // AgrFreq contains "S/N" and is not one of the two listed frequencies, and
                        // it is null when there is no Agr row.
                        PscNum = psc.PscNum,
                        PscAsc = psc.PscAsc,
                        PscTip = psc.PscTip,
                        Codigo = psc.PscCod ?? psc.PscAdp,
                        Nome = bul != null
                                  ? (string.IsNullOrEmpty(bul.BulRotulo) ? bul.BulMed : bul.BulRotulo)
                                  : (adp != null && !string.IsNullOrEmpty(adp.AdpRotulo) ? adp.AdpRotulo : psc.PscCod ?? psc.PscAdp),
                        Conc = psc.PscConc ?? bul.BulConc,
                        Unconc = psc.PscUnconc ?? bul.BulUnconc,
                        Dose = psc.PscDose,
                        PoolDiluente = psc.PscPoolDiluente,
                        Via = psc.PscVia,
                        Intervalo = psc.PscTesq,
                        IntervaloGts = psc.PscIntgts,
                        TempoInfusao = psc.PscTinf,
                        Unidade = psc.PscUnid,
                        Via2 = psc.PscVia2,
                        Modo = psc.PscModo,
                        DoseInfusao = psc.PscDoseInf,
                        VolumeDiluente = psc.PscUnconc ?? psc.PscPoolDiluente,
                        Psn = psc.PscPsn,
                        FlagAditivo = psc.PscObs1,
                        FlagBomba = psc.PscObs2,
                        Apm = psc.PscApm,
                        Pac = psc.PscPac,
                        Hsp = psc.PscHsp,
                        NumPsc = psc.PscNum,
                        NumPscAsc = psc.PscAsc,
                        AgrCod = psc.PscCod,
                        AgrNome = agr != null ? agr.AgrNome : psc.PscCod,
                        AgrMed = agr != null ? agr.AgrMed : null,
                        AgrCrtl = agr != null ? agr.AgrCrtl : null,
                        AgrDose = agr != null ? agr.AgrDose : null,
                        AgrVia = agr != null ? agr.AgrVia : null,
                        AgrFreq = agr != null ? agr.AgrFreq : null,
                        AgrDur = agr != null ? agr.AgrDur : null,
                        AgrTesq = agr != null ? agr.AgrTesq : null,
                        AgrRat = agr != null ? agr.AgrRat : null,
                        AgrForma = agr != null ? agr.AgrForma : null,
                        AgrVelin = agr != null ? agr.AgrVelin : null,
                        AgrDiluente = agr != null ? agr.AgrDiluente : null,
                        AgrVolume = agr != null ? agr.AgrVolume : null,
                        AgrFreqSN = agr != null ? !string.IsNullOrEmpty(agr.AgrFreq) && agr.AgrFreq.Contains("S/N")
                                      && !new[] { "07x ao dia", "08x ao dia" }.Contains(agr.AgrFreq) : (bool?)null,
                    };
            return await q.AsNoTracking().ToListAsync();
        }

        public async Task<int> BuscarPscMaxNumAsync(int pacReg)
        {
            // The maximum spans all of the patient's stays, not just one. Casting to int? makes an
            // empty set return null instead of throwing.
            var maxNum = await _context.Pscs
                .Where(x => x.PscPac == pacReg)
                .MaxAsync(x => (int?)x.PscNum);
            // A patient with no prescriptions yields 0.
            return maxNum ?? 0;
        }

        public async Task<Psc?> BuscarPscPorChaveAsync(int pscPac, short pscHsp, short pscNum, short? pscAsc)
        {
            // The entity is tracked, so changes to it can be saved through the same context.
            return await _context.Pscs.FirstOrDefaultAsync(x =>
                x.PscPac == pscPac && x.PscHsp == pscHsp &&
                x.PscNum == pscNum && (int)x.PscAsc == pscAsc);
        }

        public async Task<Psc?> BuscarPscPorApmAsync(int pscPac, short pscHsp, short? pscApm)
        {
            // When an attendance has several prescription rows, this returns whichever one the
            // database yields first; the entity is tracked.
            return await _context.Pscs.FirstOrDefaultAsync(x =>
                x.PscPac == pscPac && x.PscHsp == pscHsp && x.PscApm == pscApm);
        }

        public async Task<Bul?> BuscarBulPorMedAsync(string pscCod)
        {
            // A null or empty code returns null without a query. The following Bun, Bvi, Bus and
            // Bmo lookups follow the same pattern and return untracked entities.
            if (string.IsNullOrEmpty(pscCod)) return null;
            return await _context.Buls.AsNoTracking().FirstOrDefaultAsync(x => x.BulMed == pscCod);
        }

        public async Task<Bun?> BuscarBunPorCodAsync(string bunCod)
        {
            if (string.IsNullOrEmpty(bunCod)) return null;
            return await _context.Buns.AsNoTracking().FirstOrDefaultAsync(x => x.BunCod == bunCod);
        }

        public async Task<Bvi?> BuscarBviPorCodAsync(string bviCod)
        {
            if (string.IsNullOrEmpty(bviCod)) return null;
            return await _context.Bvis.AsNoTracking().FirstOrDefaultAsync(x => x.BviCod == bviCod);
        }

        public async Task<Bus?> BuscarBusPorCodAsync(string busCod)
        {
            if (string.IsNullOrEmpty(busCod)) return null;
            return await _context.Buss.AsNoTracking().FirstOrDefaultAsync(x => x.BusCod == busCod);
        }

        public async Task<Bmo?> BuscarBmoPorCodAsync(string bmoCod)
        {
            if (string.IsNullOrEmpty(bmoCod)) return null;
            return await _context.Bmos.AsNoTracking().FirstOrDefaultAsync(x => x.BmoCod == bmoCod);
        }

        public async Task<Adp?> BuscarAdpPorChaveAsync(string adpCod, string adpTipo)
        {
            // Both parts of the key must be non-empty before the query runs.
            if (string.IsNullOrEmpty(adpCod) || string.IsNullOrEmpty(adpTipo)) return null;
            return await _context.Adps.AsNoTracking().FirstOrDefaultAsync(x => x.AdpCod == adpCod && x.AdpTipo == adpTipo);
        }

        public async Task<string?> BuscarCnvNomeAsync(string? cnvCod)
        {
            if (string.IsNullOrEmpty(cnvCod)) return null;
            return await _context.Cnvs.AsNoTracking()
                .Where(x => x.CnvCod == cnvCod).Select(x => x.CnvNome).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Reads the usage route of the parent row, the one with PscAsc 0 for the given number,
        /// then resolves that code in the Bus table to a name and abbreviation.
        /// </summary>
        public async Task<(string? Nome, string? Abrev)> BuscarPscPaiUsoViaAsync(int pacReg, int hspNum, short numPai)
        {
            var psc = await _context.Pscs.AsNoTracking()
                .Where(x => x.PscPac == pacReg &&
                            (int)x.PscHsp == hspNum &&
                            (int)x.PscNum == numPai &&
                            (int)x.PscAsc == 0)
                .Select(x => new { x.PscUsoVia })
                .FirstOrDefaultAsync();

            // A missing parent row and a parent without a route both give (null, null). A route
            // code with no Bus row gives the same result.
            if (psc?.PscUsoVia == null) return (null, null);

            var uso = await _context.Buss.AsNoTracking()
                .Where(x => x.BusCod == psc.PscUsoVia)
                .Select(x => new { x.BusNome, x.BusAbrev })
                .FirstOrDefaultAsync();

            return (uso?.BusNome, uso?.BusAbrev);
        }

        /// <summary>
        /// This method and the next three have no empty-code guard and always query. They return
        /// (null, null) when no row matches.
        /// </summary>
        public async Task<(string? Nome, string? Abrev)> BuscarBmoNomeAbrevAsync(string bmoCod)
        {
            var bmo = await _context.Bmos.AsNoTracking()
                .Where(x => x.BmoCod == bmoCod)
                .Select(x => new { x.BmoNome, x.BmoAbrev })
                .FirstOrDefaultAsync();
            return (bmo?.BmoNome, bmo?.BmoAbrev);
        }

        public async Task<(string? Nome, string? Abrev)> BuscarBunNomeAbrevAsync(string bunCod)
        {
            var bun = await _context.Buns.AsNoTracking()
                .Where(x => x.BunCod == bunCod)
                .Select(x => new { x.BunNome, x.BunAbrev })
                .FirstOrDefaultAsync();
            return (bun?.BunNome, bun?.BunAbrev);
        }

        public async Task<(string? Nome, string? Abrev)> BuscarBviNomeAbrevAsync(string bviCod)
        {
            var bvi = await _context.Bvis.AsNoTracking()
                .Where(x => x.BviCod == bviCod)
                .Select(x => new { x.BviNome, x.BviAbrev })
                .FirstOrDefaultAsync();
            return (bvi?.BviNome, bvi?.BviAbrev);
        }

        public async Task<(string? Nome, string? Abrev)> BuscarBusNomeAbrevAsync(string busCod)
        {
            var bus = await _context.Buss.AsNoTracking()
                .Where(x => x.BusCod == busCod)
                .Select(x => new { x.BusNome, x.BusAbrev })
                .FirstOrDefaultAsync();
            return (bus?.BusNome, bus?.BusAbrev);
        }

        public async Task<int> BuscarApmMaxNumAsync(int pacReg, int hspNum)
        {
            // Numbers are taken within one patient and stay. An empty set gives 0 through the
            // nullable cast.
            var maxNum = await _context.Apms.AsNoTracking()
                .Where(x => x.ApmPac == pacReg && x.ApmHsp == hspNum)
                .MaxAsync(x => (int?)x.ApmNum);
            return maxNum ?? 0;
        }

        /// <summary>
        /// A patient can have several stays with status "A", so a list is returned.
        /// </summary>
        public async Task<List<Hsp>> BuscarHspAtivoAsync(int pacReg)
        {
            return await _context.Hsps.AsNoTracking()
                .Where(x => x.HspPac == pacReg && x.HspStat == "A")
                .ToListAsync();
        }

        public async Task<Apm?> BuscarApmPorChaveAsync(int apmPac, short apmHsp, short? apmNum)
        {
            // The attendance is tracked. Note the parameter order: patient, stay, then attendance
            // number.
            return await _context.Apms
                .FirstOrDefaultAsync(x => x.ApmPac == apmPac && x.ApmHsp == apmHsp && (int)x.ApmNum == apmNum);
        }

        public async Task<List<DTOAdpResumo>> BuscarAdpListaAsync()
        {
            // Unlike ObterAdpAsync, there is no name or status filter here; every Adp row is
            // listed, sorted by code.
            return await _context.Adps.AsNoTracking()
                .OrderBy(x => x.AdpCod)
                .Select(x => new DTOAdpResumo
                {
                    AdpCod = x.AdpCod,
                    AdpTipo = x.AdpTipo,
                    AdpNome = x.AdpNome
                })
                .ToListAsync();
        }

        /// <summary>
        /// Returns the trimmed Psv type, or null when no professional has this code.
        /// </summary>
        public async Task<string?> ObterTipoProfissionalAsync(int psvCod) =>
            await _context.Psvs
                .Where(x => x.PsvCod == psvCod)
                .Select(x => x.PsvTipo.Trim())
                .FirstOrDefaultAsync();


        /// <summary>
        /// Returns a tracked entity. Type comes before code in the parameters, the reverse of
        /// BuscarAdpPorChaveAsync.
        /// </summary>
        public async Task<Adp?> ObterAdpAsync(string tipoPrescricao, string codigoItem)
        {
            return await _context.Adps
                .Where(x => x.AdpTipo == tipoPrescricao && x.AdpCod == codigoItem)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// Busca todos os PAT-COD vinculados a um medicamento (BUL_MED).
        /// Um medicamento pode estar associado a mais de um PAT no BUP.
        /// </summary>
        public async Task<List<string>> ObterPatCodPorMedicamentoAsync(string medicamento)
        {
            // A blank code returns an empty list without querying.
            if (string.IsNullOrWhiteSpace(medicamento))
                return new List<string>();

            // Trimming makes the key match the trimmed keys built by the batch method.
            var codigo = medicamento.Trim();
            var lista = await ObterPatCodPorMedicamentosAsync(new[] { codigo });
            // The batch method creates an entry for every distinct non-blank code it receives, so
            // this lookup finds the list, possibly empty.
            return lista.TryGetValue(codigo, out var pats) ? pats : new List<string>();
        }

        /// <summary>
        /// Batelada: busca PAT-COD de vários medicamentos em UMA query (dedup de medicamentos
        /// repetidos na prescrição). Retorna dicionário codigoMed -> lista de PATs.
        /// </summary>
        public async Task<Dictionary<string, List<string>>> ObterPatCodPorMedicamentosAsync(IEnumerable<string> codigosMedicamento)
        {
            // Blank codes are dropped, the rest are trimmed, and exact duplicates are removed.
            // Distinct is case-sensitive, so "abc" and "ABC" both stay.
            var distintos = codigosMedicamento
                .Where(s => !string.IsNullOrWhiteSpace(s))
                .Select(s => s.Trim())
                .Distinct()
                .ToList();

            if (distintos.Count == 0)
                return new Dictionary<string, List<string>>();

            // One query covers every code. The column is trimmed inside the SQL so that stored
            // trailing spaces still match the trimmed inputs.
            var buscas = await _context.Buss
                .AsNoTracking()
                // O cliente pode estar comparando com espaços à direita,
                // então normaliza o medicamento antes do filtro
                .Where(x => x.BusMed != null && distintos.Contains(x.BusMed.Trim()))
                .Select(x => new { Med = x.BusMed!.Trim(), Pat = x.BusPat!.Trim() })
                .ToListAsync();

            // Every requested code starts with an empty list, so a code without Bus rows maps to
            // an empty list rather than being absent.
            var mapa = distintos.ToDictionary(m => m, _ => new List<string>());
            foreach (var b in buscas)
            {
                // The dictionary compares strings ordinally, while the database compares by its
                // collation. A returned code that is not an exact key is dropped. Repeated Pat
                // values for one code are kept.
                if (mapa.TryGetValue(b.Med, out var lista))
                    lista.Add(b.Pat);
            }
            return mapa;
        }

        /// <summary>
        /// Verifica se o medicamento já está cadastrado na prescrição atual.
        /// O que importa: STAT='A' AND NUM_PAI IS NULL — NÃO filtra por TIPO.
        /// </summary>
        public async Task<bool> ExisteDuplicidadeMedicamentoAsync(
            int? pacCod, short hspNum, short? apmNum, string medicamento)
        {
            // The code is compared exactly, without trimming, unlike the Pat lookups. The result
            // is true as soon as one matching row exists.
            return await _context.Pscs.AnyAsync(p =>
                p.PscPac == pacCod &&
                p.PscHsp == hspNum &&
                p.PscApm == apmNum &&
                p.PscStat == "A" &&
                p.PscCod == medicamento &&
                p.PscNumPai == null);
        }

        /// <summary>
        /// Detecção de duplicidade de princípio ativo no repositório.
        /// Retorna os itens encontrados para as PATs informadas.
        /// </summary>
        public async Task<List<DTORestricaoPat>> BuscarDuplicidadePrincipioAtivoAsync(
            int? pacCod, short hspNum, short? apmNum, string tipoPrescricao, IEnumerable<string> pats)
        {
            // The Pat list is cleaned the same way as medication codes. An empty result skips the
            // database call and returns an empty list.
            var patsList = pats
                .Where(p => !string.IsNullOrWhiteSpace(p))
                .Select(p => p.Trim())
                .Distinct()
                .ToList();

            if (patsList.Count == 0)
                return new List<DTORestricaoPat>();

            // One SqlParameter is created per Pat, named @p0, @p1 and so on. They are passed
            // together with the attendance key and prescription type to the context's
            // BuscarRestricaoPorPatGenericoAsync.
            var parameters = new List<Microsoft.Data.SqlClient.SqlParameter>();

            for (int i = 0; i < patsList.Count; i++)
            {
                parameters.Add(new Microsoft.Data.SqlClient.SqlParameter($"@p{i}", patsList[i]));
            }

            var results = new List<DTORestricaoPat>();
            var raw = await _context.BuscarRestricaoPorPatGenericoAsync(
                pacCod, hspNum, apmNum, tipoPrescricao, parameters);
            // Copies five fields from each raw row into a new DTORestricaoPat, keeping the order
            // of the raw rows.
            results.AddRange(raw.Select(d => new DTORestricaoPat
            {
                PatAcao = d.PatAcao,
                PscTip = d.PscTip,
                PscNum = d.PscNum,
                PscAsc = d.PscAsc,
                PscCod = d.PscCod
            }));
            return results;
        }
    }
}
