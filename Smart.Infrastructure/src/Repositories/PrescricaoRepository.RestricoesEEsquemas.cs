/*
 * Read-only queries, all run without change tracking, that turn codes into display names, per-code
 * restrictions and grouped schemes for prescriptions. ObterRestricoesPatsAsync handles each
 * distinct code on its own: it reports the code as not found, or else passes it to
 * BuscarDuplicidadePrincipioAtivoAsync. ObterPreEsquemasAsync resolves the code stored under type
 * "RME" and selects the "G" entries whose code starts with an underscore. It then expands each one
 * through ObterEsquemaDetalhadoAsync, which works out a display name for every scheme line.
 * Queries are awaited one by one inside loops, so the number of round trips grows with the number
 * of codes, groups and lines.
 */
using System.Data;
using Dapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Smart.Application.DTO.Prescricao;
using Smart.Application.Interfaces.Repositories;
using Smart.Domain.Entities;
using Smart.Util;

namespace Smart.Infrastructure.Persistence.Repositories;

public partial class PrescricaoRepository : IPrescricaoRepository
{
    public async Task<(string? Nome, string? Abrev)> ObterNomeEAbrevBusAsync(string? busCod)
    {
        // A null or empty code returns (null, null) without a database call.
        if (string.IsNullOrEmpty(busCod)) return (null, null);
        var r = await _context.Buss.AsNoTracking().Where(b => b.BusCod == busCod)
            .Select(b => new { b.BusNome, b.BusAbrev }).FirstOrDefaultAsync();
        // When no row matches, the result is also (null, null), so callers cannot tell it apart
        // from empty input.
        return (r?.BusNome, r?.BusAbrev);
    }

    public async Task<(string? Nome, string? Abrev)> ObterNomeEAbrevBviAsync(string? bviCod)
    {
        if (string.IsNullOrEmpty(bviCod)) return (null, null);
        var r = await _context.Bvis.AsNoTracking().Where(b => b.BviCod == bviCod)
            .Select(b => new { b.BviNome, b.BviAbrev }).FirstOrDefaultAsync();
        return (r?.BviNome, r?.BviAbrev);
    }

    public async Task<List<DTORestricaoPat>> ObterRestricoesPatsAsync(
        IEnumerable<string> pats, short? apmNum, int? pacCod, short hspNum, string tipoPrescricao)
    {
        var resultado = new List<DTORestricaoPat>();

        // Distinct makes a repeated code produce only one set of results.
        foreach (var pat in pats.Distinct())
        {
            // Only rows with type "PATPRE" and a null sector count as not found.
            var existe = await _context.PatNaoEncontradoMVs.AsNoTracking()
                .AnyAsync(p => p.AmbCod == pat && p.NpmTipo == "PATPRE" && p.NpmSetor == null);
            // A code found in that table gets only the message, and the duplicate check is skipped
            // for it.
            if (existe)
                resultado.Add(new DTORestricaoPat
                {
                    AmbCod = pat,
                    Mensagem = $"A pulseira '{pat}' não foi encontrada no MV."
                });
            else
                resultado.AddRange(
                    await BuscarDuplicidadePrincipioAtivoAsync(pacCod, hspNum, apmNum, tipoPrescricao, [pat]));
        }

        return resultado;
    }

    private async Task<List<DTOEsqItemDetalhe>> ObterEsquemaDetalhadoAsync(string tipo, string codigo)
    {
        // Ordering by EsqAsc, then EsqNum, keeps the lines of each group together and in sequence.
        var esqs = await _context.Esqs.AsNoTracking()
            .Where(e => e.EsqAdpTipo == tipo && e.EsqAdpCod == codigo)
            .OrderBy(e => e.EsqAsc)
            .ThenBy(e => e.EsqNum)
            .ToListAsync();

        var resultado = new List<DTOEsqItemDetalhe>();

        foreach (var esq in esqs)
        {
            string? nome;
            string? indMav = null;

            // For type "M", the name comes from Buls. A label "A" with a name "B" gives "A / B",
            // and with no label the result is just the name. With no Buls row, the description is
            // used, or "" if that is null.
            if (esq.EsqTipo == "M" && esq.EsqCod is not null)
            {
                var bul = await _context.Buls.AsNoTracking()
                    .Where(b => b.BulMed == esq.EsqCod)
                    .Select(b => new { b.BulRotulo, b.BulNome, b.BulIndMav })
                    .FirstOrDefaultAsync();

                nome = bul is null
                    ? esq.EsqDescr ?? ""
                    : bul.BulRotulo is null
                        ? bul.BulNome ?? ""
                        : $"{bul.BulRotulo} / {bul.BulNome}";
                // BulIndMav is filled only for "M" lines and stays null when the Buls row is
                // missing.
                indMav = bul?.BulIndMav;
            }
            else if (esq.EsqTipo == "X")
            {
                nome = esq.EsqDescr ?? "";
            }
            else if (esq.EsqCod is not null)
            {
                // Other coded lines look up Adps using the line's own type and code, then fall
                // back to the description, then to "".
                nome = await _context.Adps.AsNoTracking()
                           .Where(a => a.AdpTipo == esq.EsqTipo && a.AdpCod == esq.EsqCod)
                           .Select(a => a.AdpNome)
                           .FirstOrDefaultAsync()
                       ?? esq.EsqDescr ?? "";
            }
            else
            {
                nome = esq.EsqDescr ?? "";
            }

            // Incluir is true only when EsqIncluir is exactly "S".
            resultado.Add(new DTOEsqItemDetalhe
            {
                EsqNum = esq.EsqNum,
                EsqAsc = esq.EsqAsc,
                EsqAdpTipo = esq.EsqAdpTipo,
                EsqAdpCod = esq.EsqAdpCod,
                EsqTipo = esq.EsqTipo,
                EsqCod = esq.EsqCod,
                EsqDose = esq.EsqDose,
                EsqUnid = esq.EsqUnid,
                EsqUso = esq.EsqUso,
                EsqVia = esq.EsqVia,
                EsqQtd = esq.EsqQtd,
                EsqUnidqt = esq.EsqUnidqt,
                EsqDescr = esq.EsqDescr,
                EsqTxt = esq.EsqTxt,
                EsqBmoCod = esq.EsqBmoCod,
                EsqBulDiluente = esq.EsqBulDiluente,
                EsqDiluenteQt = esq.EsqDiluenteQt,
                BulIndMav = indMav,
                Incluir = esq.EsqIncluir == "S",
                Nome = nome
            });
        }

        return resultado;
    }

    private async Task<List<DTOGrupoEsquema>> ObterPreEsquemasAsync()
    {
        const string tipoCodigo = "RME";

        var dotPre = await _context.Tipcods.AsNoTracking()
            .Where(t => t.TipCod == tipoCodigo)
            .Select(t => t.TipCodigo)
            .FirstOrDefaultAsync();

        // Without a code under "RME" there are no groups to return.
        if (dotPre == null) return [];

        // This is not materialised, so the Contains below is translated as a subquery inside the
        // same SQL statement.
        var dstAtivosIds = _context.Dststips.AsNoTracking()
            .Where(dt => dt.DtpCodigo == dotPre)
            .Select(dt => dt.DstCodigo)
            .Distinct();

        var adps = await _context.Adps.AsNoTracking()
            .Where(e => e.AdpTipo == "G" &&
                        e.AdpCod != null &&
                        e.AdpCod.StartsWith("_") &&
                        dstAtivosIds.Contains(e.AdpDstCodigo))
            .OrderBy(e => e.AdpCod)
            .ToListAsync();

        var resultado = new List<DTOGrupoEsquema>();

        foreach (var adp in adps)
        {
            // The null-forgiving operator relies on the AdpCod != null filter above.
            var itens = await ObterEsquemaDetalhadoAsync("G", adp.AdpCod!);
            // Groups with no scheme lines are left out of the result.
            if (itens.Count == 0) continue;

            // Every group is returned with EsqAsc fixed at 1 and type "G".
            resultado.Add(new DTOGrupoEsquema
            {
                EsqAsc = 1,
                EsqTipo = "G",
                EsqCod = adp.AdpCod,
                EsqDescr = adp.AdpNome,
                Itens = itens
            });
        }

        return resultado;
    }
}
