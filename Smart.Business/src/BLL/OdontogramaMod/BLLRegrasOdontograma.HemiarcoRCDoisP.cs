/*
 * Checks whether a planned procedure clashes with a joint restriction group on the current day.
 * For each restriction in either input list, it loads the partner restrictions of the same group
 * from the other table and asks RestConjunto for the group's rule. It then queries the database
 * for plans on the same Odonto and hemiarch whose SmkCod matches a partner code and whose start or
 * execution time falls between midnight and now. The first hit returns a blocking message; if
 * there is none, an empty string is returned.
 */
using Smart.Business.DTO.OdontogramaMod;
using Smart.Database.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Smart.Business.BLL.OdontogramaMod
{
    public partial class BLLRegrasOdontograma : BLL
    {
        #region HemiarcoRCDoisP
        /// <summary>
        /// Método responsável por pegar se esta na lista de restrição 
        /// </summary>
        public string HemiarcoRCDoisP(DTOOdontoPlano plano, List<RestricaoSmk1> Smk1, List<RestricaoSmk2> Smk2)
        {
            // One context serves every query below and is disposed when the method leaves the
            // block, including on the early returns; each Count() call is a separate database
            // round trip.
            using (var db = _smartDbOdontoContext.CreateDbContext())
            {
                // The time window runs from midnight of the day returned by ObterHoraUnidade up to
                // that exact moment. For example, if it returns 14:30, a plan timed at 09:00 that
                // day matches, while one from the previous evening does not.
                var agora = _fusoHorario.ObterHoraUnidade();
                // Building from Date.Ticks keeps only the date part at 00:00, and the resulting
                // DateTime has Kind Unspecified.
                DateTime DthrHjIni = new(agora.Date.Ticks);
                DthrHjIni = DthrHjIni.Add(TimeSpan.Parse("00:00:00"));
                var DthrHjFim = agora;
                // This requires an Odonto row with plano.OdontoCod: FirstOrDefault yields null
                // when none exists, and the property access then throws. psv is used only by the
                // "M" branches.
                var psv = db.Odontos.Where<Odonto>(s => s.OdontoCod == plano.OdontoCod).FirstOrDefault<Odonto>().OdontoPsvCod;
                // First pass: the given Smk1 restrictions are checked against their Smk2 partners.
                // An empty list skips straight to the second pass.
                if (Smk1.Count > 0)
                {
                    foreach (var item in Smk1)
                    {

                        // Partners are the Smk2 rows that share this item's RtcConjuId, that is,
                        // the other side of the same joint group. The item's own SMK code is not
                        // used in the queries.
                        var Smk2Conjunta = db.RestricaoSmk2s.Where(RestricaoSmk2 => RestricaoSmk2.RtcConjuId == item.RtcConjuId).ToList();
                        // A group with no Smk2 partners cannot conflict and is skipped.
                        if (Smk2Conjunta.Count > 0)
                        {
                            // The rule is fetched once per group and decides which filters apply.
                            // Any value other than "M" or "D" runs no query, so that group never
                            // blocks.
                            var regraHemi = RestConjunto(item.RtcConjuId);
                            foreach (var smk2 in Smk2Conjunta)
                            {
                                // "M" adds a filter on the plan's PsvCod, which must equal the
                                // Odonto's OdontoPsvCod.
                                if (regraHemi == "M")
                                {
                                    // This is the join of plans to Odontos on OdontoCod, narrowed
                                    // to the same Odonto and hemiarch as plano and to the
                                    // partner's SMK code. This query tests PlanoDthrInicioExecucao
                                    // against the day window.
                                    if (db.OdontoPlanos.Join(db.Odontos, OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod, (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                        .Where(h => h.OdontoPlano.OdontoHemiarcoCod == plano.OdontoHemiarcoCod && smk2.RtcConjuSmk == h.OdontoPlano.SmkCod
                                        && h.OdontoPlano.PlanoDthrInicioExecucao >= DthrHjIni && h.OdontoPlano.PlanoDthrInicioExecucao <= DthrHjFim
                                        && h.OdontoPlano.PsvCod == psv && h.Odonto.OdontoCod == plano.OdontoCod)
                                        .Select(h => h.OdontoPlano).Count() > 0)
                                    {
                                        return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                    }

                                    // The same filter as above is applied to PlanoDthrExecucao, so
                                    // a plan counts if either of its two timestamps falls today up
                                    // to now.
                                    if (db.OdontoPlanos.Join(db.Odontos, OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod, (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                        .Where(h => h.OdontoPlano.OdontoHemiarcoCod == plano.OdontoHemiarcoCod && smk2.RtcConjuSmk == h.OdontoPlano.SmkCod
                                        && h.OdontoPlano.PlanoDthrExecucao >= DthrHjIni && h.OdontoPlano.PlanoDthrExecucao <= DthrHjFim
                                        && h.OdontoPlano.PsvCod == psv && h.Odonto.OdontoCod == plano.OdontoCod)
                                        .Select(h => h.OdontoPlano).Count() > 0)
                                    {
                                        // Returning here stops all further checks, so at most one
                                        // message is produced even if several partners match.
                                        return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                    }
                                }
                                else if (regraHemi == "D")
                                {
                                    // "D" repeats both timestamp checks without the PsvCod filter,
                                    // so matching plans under any PsvCod block the procedure.
                                    if (db.OdontoPlanos.Join(db.Odontos, OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod, (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                    .Where(h => h.OdontoPlano.OdontoHemiarcoCod == plano.OdontoHemiarcoCod && smk2.RtcConjuSmk == h.OdontoPlano.SmkCod
                                    && h.OdontoPlano.PlanoDthrInicioExecucao >= DthrHjIni && h.OdontoPlano.PlanoDthrInicioExecucao <= DthrHjFim
                                    && h.Odonto.OdontoCod == plano.OdontoCod)
                                    .Select(h => h.OdontoPlano).Count() > 0)
                                    {
                                        return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                    }

                                    // This is the PlanoDthrExecucao counterpart of the "D" check
                                    // above.
                                    if (db.OdontoPlanos.Join(db.Odontos, OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod, (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                    .Where(h => h.OdontoPlano.OdontoHemiarcoCod == plano.OdontoHemiarcoCod && smk2.RtcConjuSmk == h.OdontoPlano.SmkCod
                                    && h.OdontoPlano.PlanoDthrExecucao >= DthrHjIni && h.OdontoPlano.PlanoDthrExecucao <= DthrHjFim
                                    && h.Odonto.OdontoCod == plano.OdontoCod)
                                    .Select(h => h.OdontoPlano).Count() > 0)
                                    {
                                        return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                    }
                                }
                            }
                        }
                    }
                }

                // Second pass mirrors the first with the tables swapped. Smk2 restrictions look up
                // Smk1 partners, so a conflict is found whichever side of the group the caller
                // supplied.
                if (Smk2.Count > 0)
                {
                    foreach (var item in Smk2)
                    {
                        // Partners here are the Smk1 rows with the same RtcConjuId as this Smk2
                        // item.
                        var Smk1Conjunta = db.RestricaoSmk1s.Where(RestricaoSmk1 => RestricaoSmk1.RtcConjuId == item.RtcConjuId).ToList();
                        if (Smk1Conjunta.Count > 0)
                        {
                            // RestConjunto is called again for each Smk2 item. A group already
                            // visited in the first pass is fetched again.
                            var regraHemi = RestConjunto(item.RtcConjuId);
                            foreach (var smk1 in Smk1Conjunta)
                            {
                                if (regraHemi == "M")
                                {
                                    // The filters match the first pass's "M" branch, with
                                    // smk1.RtcConjuSmk as the SMK code sought.
                                    if (db.OdontoPlanos.Join(db.Odontos, OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod, (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                        .Where(h => h.OdontoPlano.OdontoHemiarcoCod == plano.OdontoHemiarcoCod && smk1.RtcConjuSmk == h.OdontoPlano.SmkCod
                                        && h.OdontoPlano.PlanoDthrInicioExecucao >= DthrHjIni && h.OdontoPlano.PlanoDthrInicioExecucao <= DthrHjFim
                                        && h.OdontoPlano.PsvCod == psv && h.Odonto.OdontoCod == plano.OdontoCod)
                                        .Select(h => h.OdontoPlano).Count() > 0)
                                    {
                                        return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                    }

                                    if (db.OdontoPlanos.Join(db.Odontos, OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod, (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                        .Where(h => h.OdontoPlano.OdontoHemiarcoCod == plano.OdontoHemiarcoCod && smk1.RtcConjuSmk == h.OdontoPlano.SmkCod
                                        && h.OdontoPlano.PlanoDthrExecucao >= DthrHjIni && h.OdontoPlano.PlanoDthrExecucao <= DthrHjFim
                                        && h.OdontoPlano.PsvCod == psv && h.Odonto.OdontoCod == plano.OdontoCod)
                                        .Select(h => h.OdontoPlano).Count() > 0)
                                    {
                                        return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                    }
                                }
                                else if (regraHemi == "D")
                                {
                                    // The filters match the first pass's "D" branch, so PsvCod is
                                    // again ignored.
                                    if (db.OdontoPlanos.Join(db.Odontos, OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod, (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                    .Where(h => h.OdontoPlano.OdontoHemiarcoCod == plano.OdontoHemiarcoCod && smk1.RtcConjuSmk == h.OdontoPlano.SmkCod
                                    && h.OdontoPlano.PlanoDthrInicioExecucao >= DthrHjIni && h.OdontoPlano.PlanoDthrInicioExecucao <= DthrHjFim
                                    && h.Odonto.OdontoCod == plano.OdontoCod)
                                    .Select(h => h.OdontoPlano).Count() > 0)
                                    {
                                        return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                    }

                                    if (db.OdontoPlanos.Join(db.Odontos, OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod, (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                    .Where(h => h.OdontoPlano.OdontoHemiarcoCod == plano.OdontoHemiarcoCod && smk1.RtcConjuSmk == h.OdontoPlano.SmkCod
                                    && h.OdontoPlano.PlanoDthrExecucao >= DthrHjIni && h.OdontoPlano.PlanoDthrExecucao <= DthrHjFim
                                    && h.Odonto.OdontoCod == plano.OdontoCod)
                                    .Select(h => h.OdontoPlano).Count() > 0)
                                    {
                                        return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // An empty string signals that no partner procedure from any group was found in
            // today's window.
            return String.Empty;
        }
        #endregion
    }
}
