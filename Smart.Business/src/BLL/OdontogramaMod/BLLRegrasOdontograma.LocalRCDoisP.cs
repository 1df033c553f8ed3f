/*
 * Checks whether a planned dental procedure conflicts with a joint-restriction group by looking
 * for partner procedures already started or executed today on the same odonto and the same
 * OdontoLocalCod. Each group id in Smk1 is checked against the partner rows stored in the Smk2
 * restriction table, and each group id in Smk2 against those in the Smk1 table. RestConjunto
 * decides per group whether the check also requires the same OdontoPsvCod ("M") or ignores it
 * ("D"). The first conflict found returns the restriction message, and an empty string means the
 * procedure may proceed.
 */
using Smart.Business.DTO.OdontogramaMod;
using Smart.Database.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Smart.Business.BLL.OdontogramaMod
{
    public partial class BLLRegrasOdontograma:BLL
    {
        /// <summary>
        /// Only RtcConjuId is read from the Smk1 and Smk2 items, and their own procedure codes are
        /// not used. The method returns as soon as any query finds a match, so later groups are not
        /// examined once a conflict is found.
        /// </summary>
        public string LocalRCDoisP(DTOOdontoPlano plano, List<RestricaoSmk1> Smk1, List<RestricaoSmk2> Smk2)
        {
            // Every query in the method runs on this single context, which is disposed when the
            // using block ends.
            using (var context = _smartDbOdontoContext.CreateDbContext())
            {
                // The window runs from midnight of the unit's local date up to the current unit
                // time, both ends inclusive. For example, at 14:30 a plan started at 09:00 that
                // day falls inside it, while one started at 23:00 the previous day or at 16:00 the
                // same day does not.
                DateTime horaUnidade = _fusoHorario.ObterHoraUnidade();
                // Adding a zero TimeSpan leaves DthrHjIni equal to horaUnidade.Date.
                var DthrHjIni = horaUnidade.Date.Add(TimeSpan.Parse("00:00:00"));
                var DthrHjFim = horaUnidade;

                // plano.OdontoCod must match an existing row; otherwise odonto is null and reading
                // OdontoPsvCod on the next line throws.
                var odonto = context.Odontos.Where(s => s.OdontoCod == plano.OdontoCod).FirstOrDefault();
                // psv is compared only in the "M" branches.
                int psv = odonto.OdontoPsvCod;


                // An empty Smk1 list skips this whole pass and goes on to the Smk2 pass.
                if (Smk1.Count > 0)
                {
                    foreach (var item in Smk1)
                    {
                        // ToList runs the query once, so the partner rows are held in memory while
                        // the loop issues further queries on the same context.
                        var rest2 = context.RestricaoSmk2s.Where(RestricaoSmk2 => RestricaoSmk2.RtcConjuId == item.RtcConjuId).ToList();
                        // A group with no partner rows is skipped without calling RestConjunto.
                        if (rest2.Count > 0)
                        {
                            // The mode is read once per group and reused for all of its partner
                            // rows; a value other than "M" or "D" leaves the group unchecked.
                            string local = RestConjunto(item.RtcConjuId);
                            // Each partner row of the opposite restriction table is checked
                            // against today's plans.
                            foreach (var restr in rest2)
                            {
                                    // In "M" mode a conflict needs the same odonto, the same
                                    // OdontoLocalCod, the partner's procedure code and the same
                                    // PsvCod as the odonto.
                                    if (local == "M")
                                    {
                                        // The first query filters on the start-of-execution
                                        // timestamp, and the second filters on the execution
                                        // timestamp, each limited to today's window.
                                        if ((from OdontoPlano in context.OdontoPlanos
                                             join Odonto in context.Odontos on OdontoPlano.OdontoCod equals Odonto.OdontoCod
                                             where OdontoPlano.OdontoLocalCod == plano.OdontoLocalCod
                                             && restr.RtcConjuSmk == OdontoPlano.SmkCod
                                             && OdontoPlano.PlanoDthrInicioExecucao >= DthrHjIni
                                             && OdontoPlano.PlanoDthrInicioExecucao <= DthrHjFim
                                             && OdontoPlano.PsvCod == psv
                                             && Odonto.OdontoCod == plano.OdontoCod
                                             select OdontoPlano).Count() > 0)
                                        {
                                            // Returned as the result text that callers receive in
                                            // place of an empty string.
                                            return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                        }
                                        else if ((from OdontoPlano in context.OdontoPlanos
                                                  join Odonto in context.Odontos on OdontoPlano.OdontoCod equals Odonto.OdontoCod
                                                  where OdontoPlano.OdontoLocalCod == plano.OdontoLocalCod
                                             && restr.RtcConjuSmk == OdontoPlano.SmkCod
                                                  && OdontoPlano.PlanoDthrExecucao >= DthrHjIni
                                                  && OdontoPlano.PlanoDthrExecucao <= DthrHjFim
                                                  && OdontoPlano.PsvCod == psv
                                                  && Odonto.OdontoCod == plano.OdontoCod
                                                  select OdontoPlano).Count() == 0)
                                        {
                                            // No match on either timestamp means this partner does
                                            // not conflict, so the loop moves on to the next
                                            // partner row.
                                            continue;
                                        }
                                        else
                                        {
                                            // Reached when no plan started today but one has an
                                            // execution timestamp inside today's window.
                                            return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                        }
                                    }
                                    else if (local == "D")
                                    {
                                        // "D" runs the same two timestamp checks without the
                                        // PsvCod filter, so a partner plan under any psv on the
                                        // same odonto and local conflicts.
                                        if ((from OdontoPlano in context.OdontoPlanos
                                             join Odonto in context.Odontos on OdontoPlano.OdontoCod equals Odonto.OdontoCod
                                             where OdontoPlano.OdontoLocalCod == plano.OdontoLocalCod
                                             && restr.RtcConjuSmk == OdontoPlano.SmkCod
                                             && OdontoPlano.PlanoDthrInicioExecucao >= DthrHjIni
                                             && OdontoPlano.PlanoDthrInicioExecucao <= DthrHjFim
                                             && Odonto.OdontoCod == plano.OdontoCod
                                             select OdontoPlano).Count() > 0)
                                        {
                                            // A partner plan whose start-of-execution timestamp
                                            // falls in today's window blocks the procedure.
                                            return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                        }
                                        else if ((from OdontoPlano in context.OdontoPlanos
                                                  join Odonto in context.Odontos on OdontoPlano.OdontoCod equals Odonto.OdontoCod
                                                  where OdontoPlano.OdontoLocalCod == plano.OdontoLocalCod
                                                  && restr.RtcConjuSmk == OdontoPlano.SmkCod
                                                  && OdontoPlano.PlanoDthrExecucao >= DthrHjIni
                                                  && OdontoPlano.PlanoDthrExecucao <= DthrHjFim
                                                  && Odonto.OdontoCod == plano.OdontoCod
                                                  select OdontoPlano).Count() > 0)
                                        {
                                            // A partner plan executed today also blocks it; if
                                            // neither query matches, the loop falls through to the
                                            // next partner row.
                                            return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                        }
                                    }
                            }
                        }
                    }
                }

                // This block repeats the Smk1 logic with the roles swapped. A group from Smk2 is
                // checked only when the Smk1 restriction table has rows for it, and the query
                // matches against each Smk1 partner's procedure codes.
                if (Smk2.Count > 0)
                {
                    // This pass runs even when the Smk1 pass found nothing, so a group id can be
                    // checked from both sides.
                    foreach (var item in Smk2)
                    {
                        // The Smk1 rows are the partners whose procedure codes are checked.
                        var rest1 = context.RestricaoSmk1s.Where(RestricaoSmk1 => RestricaoSmk1.RtcConjuId == item.RtcConjuId).ToList();
                        // As in the first pass, a group with no partner rows in the Smk1 table is
                        // not checked.
                        if (rest1.Count > 0)
                        {
                            // The same RestConjunto mode lookup is applied to the Smk2 group id.
                            string local = RestConjunto(item.RtcConjuId);
                            // restr.RtcConjuSmk now holds the procedure code of an Smk1 partner
                            // row.
                            foreach (var restr in rest1)
                            {
                                    // The "M" checks match the first pass exactly, including the
                                    // PsvCod filter.
                                    if (local == "M")
                                    {
                                        // Each Count() is issued as a separate database query, so
                                        // a partner row can cost up to two queries.
                                        if ((from OdontoPlano in context.OdontoPlanos
                                             join Odonto in context.Odontos on OdontoPlano.OdontoCod equals Odonto.OdontoCod
                                             where OdontoPlano.OdontoLocalCod == plano.OdontoLocalCod
                                             && restr.RtcConjuSmk == OdontoPlano.SmkCod
                                             && OdontoPlano.PlanoDthrInicioExecucao >= DthrHjIni
                                             && OdontoPlano.PlanoDthrInicioExecucao <= DthrHjFim
                                             && OdontoPlano.PsvCod == psv
                                             && Odonto.OdontoCod == plano.OdontoCod
                                             select OdontoPlano).Count() > 0)
                                        {
                                            return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                        }
                                        else if ((from OdontoPlano in context.OdontoPlanos
                                                  join Odonto in context.Odontos on OdontoPlano.OdontoCod equals Odonto.OdontoCod
                                                  where OdontoPlano.OdontoLocalCod == plano.OdontoLocalCod
                                                  && restr.RtcConjuSmk == OdontoPlano.SmkCod
                                                  && OdontoPlano.PlanoDthrExecucao >= DthrHjIni
                                                  && OdontoPlano.PlanoDthrExecucao <= DthrHjFim
                                                  && OdontoPlano.PsvCod == psv
                                                  && Odonto.OdontoCod == plano.OdontoCod
                                                  select OdontoPlano).Count() == 0)
                                        {
                                            // No start or execution timestamp inside today's
                                            // window means this partner row has no conflict.
                                            continue;
                                        }
                                        else
                                        {
                                            return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                        }
                                    }
                                    else if (local == "D")
                                    {
                                        // The "D" checks again omit PsvCod, so they match plans
                                        // regardless of the odonto's psv.
                                        if ((from OdontoPlano in context.OdontoPlanos
                                             join Odonto in context.Odontos on OdontoPlano.OdontoCod equals Odonto.OdontoCod
                                             where OdontoPlano.OdontoLocalCod == plano.OdontoLocalCod
                                             && restr.RtcConjuSmk == OdontoPlano.SmkCod
                                             && OdontoPlano.PlanoDthrInicioExecucao >= DthrHjIni
                                             && OdontoPlano.PlanoDthrInicioExecucao <= DthrHjFim
                                             && Odonto.OdontoCod == plano.OdontoCod
                                             select OdontoPlano).Count() > 0)
                                        {
                                            return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                        }
                                        else if ((from OdontoPlano in context.OdontoPlanos
                                                  join Odonto in context.Odontos on OdontoPlano.OdontoCod equals Odonto.OdontoCod
                                                  where OdontoPlano.OdontoLocalCod == plano.OdontoLocalCod
                                                  && restr.RtcConjuSmk == OdontoPlano.SmkCod
                                                  && OdontoPlano.PlanoDthrExecucao >= DthrHjIni
                                                  && OdontoPlano.PlanoDthrExecucao <= DthrHjFim
                                                  && Odonto.OdontoCod == plano.OdontoCod
                                                  select OdontoPlano).Count() > 0)
                                        {
                                            return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                        }
                                    }
                            }
                        }

                    }
                }
                // Reached only when no query found a match, including when both lists are empty or
                // no group has partner rows.
                return string.Empty;
            }
        }
    }
}
