/*
 * Checks whether a dental procedure may be recorded on an arch today by looking for conflicts in
 * conjoint restriction groups. Each Smk1 entry is paired with the Smk2 rows of its group, and each
 * Smk2 entry with the Smk1 rows of its group, so the partner side's procedure codes are what get
 * searched for. For every partner code, plans on the same arch and the same Odonto record are
 * counted if their start or execution time falls between local midnight and now. Mode "M" also
 * requires the same provider, while "D" does not. The first hit returns a Portuguese error
 * message; otherwise an empty string is returned.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Business.DTO.OdontogramaMod;
using Smart.Database.Models;
using Smart.Common;

namespace Smart.Business.BLL.OdontogramaMod
{
    public partial class BLLRegrasOdontograma : BLL
    {
        /// <summary>
        /// Smk1 and Smk2 are the restriction rows that apply to the procedure being checked. Either
        /// may be empty, and when both are, only the provider lookup runs and the result is empty.
        /// </summary>
        public string ArcadaRCDoisP(DTOOdontoPlano plano, List<RestricaoSmk1> Smk1, List<RestricaoSmk2> Smk2)
        {
            // One context is created per call and disposed on every return path, including the
            // early returns inside the loops.
            using (var db = _smartDbOdontoContext.CreateDbContext())
            {
                var dthrHoje = _fusoHorario.ObterHoraUnidade();
                // Adding a zero TimeSpan leaves the value at midnight, so the window is the unit's
                // current day up to now. Example: at 14:30 the window is 00:00–14:30 inclusive; a
                // plan started at 09:00 today counts, but one at 23:59 yesterday or at 15:00 today
                // does not.
                var DthrHjIni = dthrHoje.Date.Add(TimeSpan.Parse("00:00:00"));
                var DthrHjFim = dthrHoje;
                // Provider of the Odonto record being planned, used only by the "M" checks. If no
                // Odonto row has this code, FirstOrDefault yields null and reading OdontoPsvCod
                // throws NullReferenceException, even when both lists are empty.
                int Psv = db.Odontos.Where(s => s.OdontoCod == plano.OdontoCod).FirstOrDefault()!.OdontoPsvCod;

                if(Smk1.Count > 0)
                {
                    foreach (var item in Smk1)
                    {
                        // Loads the opposite side of the same conjoint group: a procedure listed
                        // in Smk1 is checked against the procedure codes held in that group's Smk2
                        // rows.
                        var rest2 = db.RestricaoSmk2s.Where(RestricaoSmk2 =>RestricaoSmk2.RtcConjuId == item.RtcConjuId).ToList();

                        if (rest2.Count > 0)
                        {
                            // The group mode is read once per restriction and reused for every
                            // partner row; a value other than "M" or "D" means the inner loop
                            // checks nothing.
                            var rtc = RestConjunto(item.RtcConjuId);
                            // Returns at the first matching partner code, so later rows and later
                            // restrictions are not examined.
                            foreach (var item2 in rest2)
                            {
                                if (rtc == "M")
                                {
                                    // A plan blocks if either its start time or its execution time
                                    // falls in today's window, so each timestamp gets its own
                                    // query. Each Count() runs as a separate database query for
                                    // every partner row.
                                    if ((from OdontoPlano in db.OdontoPlanos
                                         join Odonto in db.Odontos on OdontoPlano.OdontoCod equals Odonto.OdontoCod
                                         where OdontoPlano.OdontoArcadaCod == plano.OdontoArcadaCod && item2.RtcConjuSmk == OdontoPlano.SmkCod
                                         && OdontoPlano.PlanoDthrInicioExecucao >= DthrHjIni && OdontoPlano.PlanoDthrInicioExecucao <= DthrHjFim && OdontoPlano.PsvCod == Psv
                                         && Odonto.OdontoCod == plano.OdontoCod
                                         select OdontoPlano).Count() > 0)
                                        return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";

                                    if ((from OdontoPlano in db.OdontoPlanos
                                         join Odonto in db.Odontos on OdontoPlano.OdontoCod equals Odonto.OdontoCod
                                         where OdontoPlano.OdontoArcadaCod == plano.OdontoArcadaCod && item2.RtcConjuSmk == OdontoPlano.SmkCod
                                         && OdontoPlano.PlanoDthrExecucao >= DthrHjIni && OdontoPlano.PlanoDthrExecucao <= DthrHjFim && OdontoPlano.PsvCod == Psv
                                         && Odonto.OdontoCod == plano.OdontoCod
                                         select OdontoPlano).Count() > 0)
                                    {
                                        return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                    }
                                }

                                // Same two checks as "M" but without the PsvCod filter, so a
                                // conflicting plan from any provider on this arch and Odonto
                                // record blocks.
                                if (rtc == "D")
                                {
                                    if ((from OdontoPlano in db.OdontoPlanos
                                         join Odonto in db.Odontos on OdontoPlano.OdontoCod equals Odonto.OdontoCod
                                         where OdontoPlano.OdontoArcadaCod == plano.OdontoArcadaCod && item2.RtcConjuSmk == OdontoPlano.SmkCod
                                         && OdontoPlano.PlanoDthrInicioExecucao >= DthrHjIni && OdontoPlano.PlanoDthrInicioExecucao <= DthrHjFim
                                         && Odonto.OdontoCod == plano.OdontoCod
                                         select OdontoPlano).Count() > 0)
                                        return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";

                                    if ((from OdontoPlano in db.OdontoPlanos
                                         join Odonto in db.Odontos on OdontoPlano.OdontoCod equals Odonto.OdontoCod
                                         where OdontoPlano.OdontoArcadaCod == plano.OdontoArcadaCod && item2.RtcConjuSmk == OdontoPlano.SmkCod
                                         && OdontoPlano.PlanoDthrExecucao >= DthrHjIni && OdontoPlano.PlanoDthrExecucao <= DthrHjFim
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

                // Mirror of the Smk1 pass: here the procedure sits on the Smk2 side, so the Smk1
                // rows of its group supply the codes to search for. This pass runs only when the
                // Smk1 pass found no conflict.
                if(Smk2.Count > 0)
                {
                    foreach (var item in Smk2)
                    {
                        var rest = db.RestricaoSmk1s.Where(RestricaoSmk1 => RestricaoSmk1.RtcConjuId == item.RtcConjuId).ToList();

                        if (rest.Count > 0)
                        {
                            var rtc = RestConjunto(item.RtcConjuId);
                            foreach (var item1 in rest)
                            {
                                if (rtc == "M")
                                {
                                    // Same provider and started today, matching against this Smk1
                                    // partner's procedure codes.
                                    if ((from OdontoPlano in db.OdontoPlanos
                                         join Odonto in db.Odontos on OdontoPlano.OdontoCod equals Odonto.OdontoCod
                                         where OdontoPlano.OdontoArcadaCod == plano.OdontoArcadaCod && item1.RtcConjuSmk == OdontoPlano.SmkCod
                                         && OdontoPlano.PlanoDthrInicioExecucao >= DthrHjIni && OdontoPlano.PlanoDthrInicioExecucao <= DthrHjFim && OdontoPlano.PsvCod == Psv
                                         && Odonto.OdontoCod == plano.OdontoCod
                                         select OdontoPlano).Count() > 0)
                                        return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";

                                    // Execution-time counterpart of the check above, still limited
                                    // to the same provider.
                                    if ((from OdontoPlano in db.OdontoPlanos
                                         join Odonto in db.Odontos on OdontoPlano.OdontoCod equals Odonto.OdontoCod
                                         where OdontoPlano.OdontoArcadaCod == plano.OdontoArcadaCod && item1.RtcConjuSmk == OdontoPlano.SmkCod
                                         && OdontoPlano.PlanoDthrExecucao >= DthrHjIni && OdontoPlano.PlanoDthrExecucao <= DthrHjFim && OdontoPlano.PsvCod == Psv
                                         && Odonto.OdontoCod == plano.OdontoCod
                                         select OdontoPlano).Count() > 0)
                                    {
                                        return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                                    }
                                }

                                // Provider filter dropped, as in the "D" branch of the Smk1 pass.
                                if (rtc == "D")
                                {
                                    if ((from OdontoPlano in db.OdontoPlanos
                                         join Odonto in db.Odontos on OdontoPlano.OdontoCod equals Odonto.OdontoCod
                                         where OdontoPlano.OdontoArcadaCod == plano.OdontoArcadaCod && item1.RtcConjuSmk == OdontoPlano.SmkCod
                                         && OdontoPlano.PlanoDthrInicioExecucao >= DthrHjIni && OdontoPlano.PlanoDthrInicioExecucao <= DthrHjFim
                                         && Odonto.OdontoCod == plano.OdontoCod
                                         select OdontoPlano).Count() > 0)
                                        return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";

                                    if ((from OdontoPlano in db.OdontoPlanos
                                         join Odonto in db.Odontos on OdontoPlano.OdontoCod equals Odonto.OdontoCod
                                         where OdontoPlano.OdontoArcadaCod == plano.OdontoArcadaCod && item1.RtcConjuSmk == OdontoPlano.SmkCod
                                         && OdontoPlano.PlanoDthrExecucao >= DthrHjIni && OdontoPlano.PlanoDthrExecucao <= DthrHjFim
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

                // An empty string means no conjoint restriction was hit today; any non-empty
                // result is the blocking message.
                return string.Empty;
            }
        }

    }
}
