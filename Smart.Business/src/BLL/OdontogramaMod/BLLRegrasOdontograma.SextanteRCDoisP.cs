/*
 * Checks whether a planned procedure on a chart's sextant clashes with joint-restriction sets,
 * returning a blocking message at the first clash or an empty string when none is found.
 * SextanteRCDoisP walks the two incoming restriction lists in turn. For each entry it loads the
 * stored rows on the opposite side that share its RtcConjuId and asks RestConjunto for the set
 * type. For each linked row it then counts OdontoPlanos on the same chart and sextant whose SmkCod
 * is in that row's RtcConjuSmk and which were started or executed between local midnight and now.
 * Type "M" sets also require the plan's PsvCod to equal the chart's OdontoPsvCod, while type "D"
 * sets do not, and one database context serves every query.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Business.DTO.OdontogramaMod;
using System.Data;
using System.Linq.Expressions;
using Smart.Database.Context;
using Smart.Database.Models;

namespace Smart.Business.BLL.OdontogramaMod;

public partial class BLLRegrasOdontograma : BLL
{
    /// <summary>
    /// Returns String.Empty when the plan may proceed, otherwise the fixed joint-restriction
    /// message. Smk1 entries are matched against stored RestricaoSmk2 rows and Smk2 entries against
    /// stored RestricaoSmk1 rows, so a clash is caught from either side of a set. Only RtcConjuId
    /// is read from the incoming entries. Empty lists skip their pass, so two empty lists return
    /// String.Empty without querying OdontoPlanos.
    /// </summary>
    public string SextanteRCDoisP(DTOOdontoPlano plano, List<RestricaoSmk1> Smk1, List<RestricaoSmk2> Smk2)
    {
        // A new context is created from the factory for each call, and the using block disposes it
        // on every return path, including the early returns inside the loops.
        using (var smartDbOdonto = _smartDbOdontoContext.CreateDbContext())
        {
            // The current time comes from _fusoHorario.ObterHoraUnidade, so the day boundaries
            // below follow that value's date.
            DateTime DthrHoje = _fusoHorario.ObterHoraUnidade();
            // Adding a zero TimeSpan to Date leaves midnight unchanged. For example, a unit time
            // of 14:30 gives a window start of 00:00 on that same day.
            DateTime DthrHjIni = DthrHoje.Date + TimeSpan.Parse("00:00:00");
            // The window ends at the current moment, not at the end of the day, and both bounds
            // are inclusive. With the time at 14:30, a plan stamped 14:30 counts, but one stamped
            // 16:00 the same day does not.
            DateTime DthrHjFim = DthrHoje;
            // psv is the chart's OdontoPsvCod and is used only by the "M" queries. A matching
            // Odontos row is required: with none, FirstOrDefault yields null and reading
            // OdontoPsvCod throws.
            int psv = smartDbOdonto.Odontos.Where(s => s.OdontoCod == plano.OdontoCod).FirstOrDefault()!.OdontoPsvCod;

            // The first pass runs only when Smk1 has entries.
            if (Smk1.Count > 0)
            {
                // Each incoming Smk1 entry contributes only its RtcConjuId, the key of the set it
                // belongs to.
                foreach (var item in Smk1)
                {
                    // Loads every RestricaoSmk2 row in the same set. These rows, not the incoming
                    // entry, supply the SmkCod lists that the plan queries test. ToList
                    // materializes them before the nested queries run on the same context.
                    var listaRelacao = smartDbOdonto.RestricaoSmk2s.Where(RestricaoSmk2 => RestricaoSmk2.RtcConjuId == item.RtcConjuId).ToList();

                    // A set with no RestricaoSmk2 rows has nothing to clash with, so RestConjunto
                    // is not called for it.
                    if (listaRelacao.Count > 0)
                    {
                        // The set type is looked up once per entry and reused for every linked
                        // row. Only "M" and "D" lead to checks; any other value lets the entry
                        // pass without a query.
                        string tpConjunto = RestConjunto(item.RtcConjuId);

                        // Each linked row is checked in turn. The queries filter with
                        // itemLista.RtcConjuSmk, the list from the linked row.
                        foreach (var itemLista in listaRelacao)
                        {
                            // "M" checks add PsvCod == psv, so only plans whose PsvCod matches the
                            // chart's OdontoPsvCod count against the set.
                            if (tpConjunto == "M")
                            {
                                // This counts items that were started today. The query joins to
                                // Odontos only to pin the chart; the sextant must match the
                                // incoming plan and the item's SmkCod must be in the linked row's
                                // RtcConjuSmk list.
                                var count = smartDbOdonto.OdontoPlanos.Join(
                                                                smartDbOdonto.Odontos,
                                                                OdontoPlano => OdontoPlano.OdontoCod,
                                                                Odonto => Odonto.OdontoCod,
                                                                (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                                                .Where(h =>
                                                                        h.OdontoPlano.OdontoSextanteCod == plano.OdontoSextanteCod &&
                                                                        itemLista.RtcConjuSmk.Contains(h.OdontoPlano.SmkCod) &&
                                                                        h.OdontoPlano.PlanoDthrInicioExecucao >= DthrHjIni &&
                                                                        h.OdontoPlano.PlanoDthrInicioExecucao <= DthrHjFim &&
                                                                        h.OdontoPlano.PsvCod == psv &&
                                                                        h.Odonto.OdontoCod == plano.OdontoCod
                                                                    ).Select(h => h.OdontoPlano).Count();

                                // Any started-today match is enough, and the message is returned
                                // before the execution-date query runs.
                                if (count > 0)
                                {
                                    // Every clash branch returns this same text, so a caller
                                    // cannot tell which set, row or date field matched.
                                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                }

                                // This query differs from the previous one only in testing
                                // PlanoDthrExecucao instead of PlanoDthrInicioExecucao. A plan
                                // therefore counts if either timestamp falls in today's window;
                                // for example, one started yesterday and executed at 09:00 today
                                // still blocks.
                                var count2 = smartDbOdonto.OdontoPlanos.Join(
                                                                smartDbOdonto.Odontos,
                                                                OdontoPlano => OdontoPlano.OdontoCod,
                                                                Odonto => Odonto.OdontoCod,
                                                                (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                                                .Where(h =>
                                                                        h.OdontoPlano.OdontoSextanteCod == plano.OdontoSextanteCod &&
                                                                        itemLista.RtcConjuSmk.Contains(h.OdontoPlano.SmkCod) &&
                                                                        h.OdontoPlano.PlanoDthrExecucao >= DthrHjIni &&
                                                                        h.OdontoPlano.PlanoDthrExecucao <= DthrHjFim &&
                                                                        h.OdontoPlano.PsvCod == psv &&
                                                                        h.Odonto.OdontoCod == plano.OdontoCod
                                                                    ).Select(h => h.OdontoPlano).Count();

                                // An execution today within the set blocks just like a start
                                // today.
                                if (count2 > 0)
                                {
                                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                }
                            }

                            // "D" checks are the "M" checks without the PsvCod filter, so a
                            // matching plan on the chart blocks whatever its PsvCod is.
                            if (tpConjunto == "D")
                            {
                                // Start-of-execution check for "D" sets: same sextant, SmkCod in
                                // the linked row's list, started between midnight and now.
                                var count = smartDbOdonto.OdontoPlanos.Join(
                                                                smartDbOdonto.Odontos,
                                                                OdontoPlano => OdontoPlano.OdontoCod,
                                                                Odonto => Odonto.OdontoCod,
                                                                (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                                                .Where(h =>
                                                                        h.OdontoPlano.OdontoSextanteCod == plano.OdontoSextanteCod &&
                                                                        itemLista.RtcConjuSmk.Contains(h.OdontoPlano.SmkCod) &&
                                                                        h.OdontoPlano.PlanoDthrInicioExecucao >= DthrHjIni &&
                                                                        h.OdontoPlano.PlanoDthrInicioExecucao <= DthrHjFim &&
                                                                        h.Odonto.OdontoCod == plano.OdontoCod
                                                                    ).Select(h => h.OdontoPlano).Count();

                                // Returns before the execution-date query, as in the "M" branch.
                                if (count > 0)
                                {
                                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                }

                                // Execution-date check for "D" sets, mirroring the second "M"
                                // query without PsvCod.
                                var count2 = smartDbOdonto.OdontoPlanos.Join(
                                                                smartDbOdonto.Odontos,
                                                                OdontoPlano => OdontoPlano.OdontoCod,
                                                                Odonto => Odonto.OdontoCod,
                                                                (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                                                .Where(h =>
                                                                        h.OdontoPlano.OdontoSextanteCod == plano.OdontoSextanteCod &&
                                                                        itemLista.RtcConjuSmk.Contains(h.OdontoPlano.SmkCod) &&
                                                                        h.OdontoPlano.PlanoDthrExecucao >= DthrHjIni &&
                                                                        h.OdontoPlano.PlanoDthrExecucao <= DthrHjFim &&
                                                                        h.Odonto.OdontoCod == plano.OdontoCod
                                                                    ).Select(h => h.OdontoPlano).Count();

                                // Reaching past this point means the linked row produced no match,
                                // and the loop moves on to the next linked row.
                                if (count2 > 0)
                                {
                                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                }
                            }
                        }
                    }
                }
            }

            // The second pass mirrors the first with the sides swapped: incoming Smk2 entries are
            // matched against stored RestricaoSmk1 rows. It is reached only if the first pass
            // found no clash, because any clash returns early.
            if (Smk2.Count > 0)
            {
                // As in the first pass, only the entry's RtcConjuId is read.
                foreach (var item in Smk2)
                {
                    // Every RestricaoSmk1 row sharing the entry's RtcConjuId supplies an
                    // RtcConjuSmk list, and ToList materializes them before the nested queries
                    // run.
                    var listaRelacao = smartDbOdonto.RestricaoSmk1s.Where(RestricaoSmk1 => RestricaoSmk1.RtcConjuId == item.RtcConjuId).ToList();

                    // Sets with no RestricaoSmk1 rows are skipped without a type lookup.
                    if (listaRelacao.Count > 0)
                    {
                        // The type is fetched per Smk2 entry, so an entry sharing a set with an
                        // Smk1 entry causes a second RestConjunto call for the same id.
                        string tpConjunto = RestConjunto(item.RtcConjuId);

                        // Each linked Smk1 row is tested on its own, and the first row with a
                        // match ends the method.
                        foreach (var itemLista in listaRelacao)
                        {
                            // Provider-scoped set, as in the Smk1 pass; the SmkCod filter uses
                            // the linked Smk1 row's RtcConjuSmk list.
                            if (tpConjunto == "M")
                            {
                                // Started-today count for "M" sets, limited to plans whose PsvCod
                                // equals psv.
                                var count = smartDbOdonto.OdontoPlanos.Join(
                                                                smartDbOdonto.Odontos,
                                                                OdontoPlano => OdontoPlano.OdontoCod,
                                                                Odonto => Odonto.OdontoCod,
                                                                (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                                                .Where(h =>
                                                                        h.OdontoPlano.OdontoSextanteCod == plano.OdontoSextanteCod &&
                                                                        itemLista.RtcConjuSmk.Contains(h.OdontoPlano.SmkCod) &&
                                                                        h.OdontoPlano.PlanoDthrInicioExecucao >= DthrHjIni &&
                                                                        h.OdontoPlano.PlanoDthrInicioExecucao <= DthrHjFim &&
                                                                        h.OdontoPlano.PsvCod == psv &&
                                                                        h.Odonto.OdontoCod == plano.OdontoCod
                                                                    ).Select(h => h.OdontoPlano).Count();

                                // A started-today match returns before the execution-date query.
                                if (count > 0)
                                {
                                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                }

                                // Same filter on PlanoDthrExecucao, so either timestamp falling
                                // within midnight to now is enough to block.
                                var count2 = smartDbOdonto.OdontoPlanos.Join(
                                                                smartDbOdonto.Odontos,
                                                                OdontoPlano => OdontoPlano.OdontoCod,
                                                                Odonto => Odonto.OdontoCod,
                                                                (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                                                .Where(h =>
                                                                        h.OdontoPlano.OdontoSextanteCod == plano.OdontoSextanteCod &&
                                                                        itemLista.RtcConjuSmk.Contains(h.OdontoPlano.SmkCod) &&
                                                                        h.OdontoPlano.PlanoDthrExecucao >= DthrHjIni &&
                                                                        h.OdontoPlano.PlanoDthrExecucao <= DthrHjFim &&
                                                                        h.OdontoPlano.PsvCod == psv &&
                                                                        h.Odonto.OdontoCod == plano.OdontoCod
                                                                    ).Select(h => h.OdontoPlano).Count();

                                // Same message as every other branch.
                                if (count2 > 0)
                                {
                                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                }
                            }

                            // "D" sets in this pass also drop the PsvCod filter.
                            if (tpConjunto == "D")
                            {
                                // Start-of-execution check for "D" sets in the Smk2 pass.
                                var count = smartDbOdonto.OdontoPlanos.Join(
                                                                smartDbOdonto.Odontos,
                                                                OdontoPlano => OdontoPlano.OdontoCod,
                                                                Odonto => Odonto.OdontoCod,
                                                                (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                                                .Where(h =>
                                                                        h.OdontoPlano.OdontoSextanteCod == plano.OdontoSextanteCod &&
                                                                        itemLista.RtcConjuSmk.Contains(h.OdontoPlano.SmkCod) &&
                                                                        h.OdontoPlano.PlanoDthrInicioExecucao >= DthrHjIni &&
                                                                        h.OdontoPlano.PlanoDthrInicioExecucao <= DthrHjFim &&
                                                                        h.Odonto.OdontoCod == plano.OdontoCod
                                                                    ).Select(h => h.OdontoPlano).Count();

                                // Returns on the first started-today match.
                                if (count > 0)
                                {
                                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                }

                                // Execution-date check for "D" sets, the last query run for each
                                // linked row.
                                var count2 = smartDbOdonto.OdontoPlanos.Join(
                                                                smartDbOdonto.Odontos,
                                                                OdontoPlano => OdontoPlano.OdontoCod,
                                                                Odonto => Odonto.OdontoCod,
                                                                (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                                                .Where(h =>
                                                                        h.OdontoPlano.OdontoSextanteCod == plano.OdontoSextanteCod &&
                                                                        itemLista.RtcConjuSmk.Contains(h.OdontoPlano.SmkCod) &&
                                                                        h.OdontoPlano.PlanoDthrExecucao >= DthrHjIni &&
                                                                        h.OdontoPlano.PlanoDthrExecucao <= DthrHjFim &&
                                                                        h.Odonto.OdontoCod == plano.OdontoCod
                                                                    ).Select(h => h.OdontoPlano).Count();

                                // With no match here, the loop continues to the next linked row,
                                // then to the next Smk2 entry.
                                if (count2 > 0)
                                {
                                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                }
                            }
                        }
                    }
                }
            }

            // Reached only when no query in either pass counted a row, including when both lists
            // are empty or no set has linked rows. The empty string tells the caller the plan may
            // proceed.
            return String.Empty;
        }
    }
}
