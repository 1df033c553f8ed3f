/*
 * Decides whether a dental plan entry for one tooth and procedure may be added under a restriction
 * rule. It returns a Portuguese limit message when the entry may not be added and an empty string
 * when it may. The single method opens its own database context and resolves the service code of
 * the record. It then builds time windows and counts matching plans, once by start date and once
 * by execution date, against the rule's quantities. The restriction type picks the windows: one
 * anchored on the earliest plan, a daily cap plus such a window, or a plain count with no dates.
 */
using Azure;
using Azure.Core;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Smart.Business.DTO.OdontogramaMod;
using Smart.Database.Context;
using Smart.Database.Models;
using System.Linq.Expressions;
namespace Smart.Business.BLL.OdontogramaMod
{
    public partial class BLLRegrasOdontograma : BLL
    {
        /// <summary>
        /// Callers get a non-empty string only when a limit is reached. Each branch returns at the
        /// first count that reaches its limit, so the start-date check is reported before the
        /// execution-date check when both would fire.
        /// </summary>
        public string VerificarRestricaoDM(DTOOdontoPlano plano, RtcLan item, int tipo)
        {
            //tipo 1= Diário
            //tipo 2= Meses
            //tipo 3= Por Paciente
            using (SmartDbOdontoContext context = _smartDbOdontoContext.CreateDbContext())
            {
                // These bounds are left unassigned here. Every branch below assigns all four
                // window bounds before the queries read them, as definite assignment requires. The
                // Ini pair bounds PlanoDthrInicioExecucao and the Fim pair bounds
                // PlanoDthrExecucao.
                DateTime DthrIniExecI;
                DateTime DthrIniExecF;
                DateTime DthrFimExecI;
                DateTime DthrFimExecF;
                DateTime dthrIni;
                DateTime dthrFim;
                // Every fallback window, and the day window of type 2, is computed from this one
                // reading, so all checks in a call share the same instant.
                DateTime now = _fusoHorario.ObterHoraUnidade();

                // Plans are matched by the service code of the record named by plano.OdontoCod.
                // The lookup expects a record with that code to exist, because its result is read
                // directly.
                int psv = context.Odontos.Where(s => s.OdontoCod == plano.OdontoCod).FirstOrDefault().OdontoPsvCod;


                if (tipo == 1)
                {
                    // RtcIntervalo is nullable, so a null interval fails this test just as a zero
                    // or negative one does, and both windows fall back to today.
                    if (item.RtcIntervalo > 0)
                    {
                        // The earliest started plan for the same tooth and procedure (SmkCod) in this
                        // record and service anchors the window. For example, a start on the 10th with
                        // RtcIntervalo 30 gives a window from the 10th to 30 days later.
                        var verif = context.OdontoPlanos.Where(o => o.OdontoDenteCod == plano.OdontoDenteCod && o.SmkCod == plano.SmkCod && o.OdontoCod == plano.OdontoCod && o.PsvCod == psv).OrderBy(o => o.PlanoDthrInicioExecucao == null).ThenBy(o => o.PlanoDthrInicioExecucao).ThenBy(o => o.PlanoDthrExecucao).FirstOrDefault();
                        // With no plan for this tooth, procedure, record and service, both windows
                        // fall back to today.
                        if (verif != null)
                        {
                            // The ordering puts plans with a start date first, so a null here
                            // means no matching plan has a start date.
                            if (verif.PlanoDthrInicioExecucao != null)
                            {
                                DthrIniExecI = verif.PlanoDthrInicioExecucao.Value;
                                DthrIniExecF = DthrIniExecI.AddDays(item.RtcIntervalo.Value);
                            }
                            else
                            {
                                // Adding a zero TimeSpan leaves now.Date unchanged. The fallback
                                // window therefore runs from midnight today to the current time:
                                // at 14:30 it covers 00:00 to 14:30.
                                DthrIniExecI= now.Date.Add(TimeSpan.Parse("00:00:00"));
                                DthrIniExecF = now;
                            }

                            // The execution window is anchored separately, on the same plan's
                            // execution date, so the two windows can begin on different days.
                            if (verif.PlanoDthrExecucao != null)
                            {
                                DthrFimExecI = verif.PlanoDthrExecucao.Value;
                                DthrFimExecF = DthrFimExecI.AddDays(item.RtcIntervalo.Value);
                            }
                            else
                            {
                                DthrFimExecI = now.Date.Add(TimeSpan.Parse("00:00:00"));
                                DthrFimExecF = now;
                            }

                        }
                        else
                        {
                            // Only plans started or executed earlier today can count here.
                            DthrFimExecI = now.Date.Add(TimeSpan.Parse("00:00:00"));
                            DthrFimExecF = now;
                            DthrIniExecI = now.Date.Add(TimeSpan.Parse("00:00:00"));
                            DthrIniExecF = now;
                        }
                    }
                    else
                    {
                        // Without a positive interval, the rule becomes a limit on plans from
                        // midnight up to now.
                        DthrIniExecI = now.Date.Add(TimeSpan.Parse("00:00:00"));
                        DthrIniExecF = now;
                        DthrFimExecI = now.Date.Add(TimeSpan.Parse("00:00:00"));
                        DthrFimExecF = now;
                    }
                    // Counts plans for the same record, tooth, procedure and service whose start
                    // date lies inside the window, with both bounds included. The anchoring plan
                    // counts too. With RtcQtdLanc 2 and a 30-day window opened by a start on the
                    // 10th, another start on the 20th gives a count of 2, which reaches the limit.
                    if (context.OdontoPlanos
                                   .Join(context.Odontos, OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod,
                                         (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                         .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod
                                         && h.OdontoPlano.SmkCod == plano.SmkCod
                                         && h.OdontoPlano.PsvCod == psv
                                         && h.OdontoPlano.PlanoDthrInicioExecucao >= DthrIniExecI
                                         && h.OdontoPlano.PlanoDthrInicioExecucao <= DthrIniExecF
                                         && h.Odonto.OdontoCod == plano.OdontoCod).Select(h => h.OdontoPlano).Count() >= item.RtcQtdLanc)
                    {
                        return "Você atingiu o limite desse procedimento conforme parametrização de restrição";

                    }
                    // Same count, but over the execution date. A plan with no execution date never
                    // falls inside the window.
                    if (context.OdontoPlanos
                                   .Join(context.Odontos, OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod,
                                         (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                         .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod
                                         && h.OdontoPlano.SmkCod == plano.SmkCod
                                         && h.OdontoPlano.PsvCod == psv
                                         && h.OdontoPlano.PlanoDthrExecucao >= DthrFimExecI
                                         && h.OdontoPlano.PlanoDthrExecucao <= DthrFimExecF
                                         && h.Odonto.OdontoCod == plano.OdontoCod).Select(h => h.OdontoPlano).Count() >= item.RtcQtdLanc)
                    {
                        return "Você atingiu o limite desse procedimento conforme parametrização de restrição";
                    }
                    // Both counts stayed below RtcQtdLanc, so the entry is allowed.
                    return string.Empty;
                }

                // The monthly type anchors its windows the same way as the daily type, except that
                // only a missing RtcIntervalo, not a zero one, falls back to today's window.
                if (tipo == 2)
                {
                    // Same earliest-plan lookup as the daily type. It runs even when RtcIntervalo
                    // is null, but its result is then ignored.
                    var verif = context.OdontoPlanos.Where(o => o.OdontoDenteCod == plano.OdontoDenteCod && o.SmkCod == plano.SmkCod && o.OdontoCod == plano.OdontoCod && o.PsvCod == psv).OrderBy(o => o.PlanoDthrInicioExecucao == null).ThenBy(o => o.PlanoDthrInicioExecucao).ThenBy(o => o.PlanoDthrExecucao).FirstOrDefault();
                    // A zero interval passes this test and yields windows that start and end at
                    // the anchor instant, so only plans dated exactly at that moment count.
                    if (verif != null && item.RtcIntervalo.HasValue)
                    {
                        if (verif.PlanoDthrInicioExecucao != null)
                        {
                            DthrIniExecI = verif.PlanoDthrInicioExecucao.Value;
                            DthrIniExecF = DthrIniExecI.AddDays(item.RtcIntervalo.Value);
                        }
                        else
                        {
                            DthrIniExecI = now.Date.Add(TimeSpan.Parse("00:00:00"));
                            DthrIniExecF = now;
                        }

                        if (verif.PlanoDthrExecucao != null)
                        {
                            DthrFimExecI = verif.PlanoDthrExecucao.Value;
                            DthrFimExecF = DthrFimExecI.AddDays(item.RtcIntervalo.Value);
                        }
                        else
                        {
                            DthrFimExecI = now.Date.Add(TimeSpan.Parse("00:00:00"));
                            DthrFimExecF = now;
                        }
                    }
                    else
                    {
                        DthrFimExecI = now.Date.Add(TimeSpan.Parse("00:00:00"));
                        DthrFimExecF = now;
                        DthrIniExecI = now.Date.Add(TimeSpan.Parse("00:00:00"));
                        DthrIniExecF = now;
                    }

                    // The per-day cap is skipped when RtcQtdDia is not positive. The interval
                    // checks below still run either way.
                    if (item.RtcQtdDia > 0)
                    {
                        // The day runs from midnight to 23:59:59 of the current date. Unlike the
                        // fallback window, it also covers later today: at 09:00, a plan starting
                        // at 18:00 today is counted.
                        dthrIni = (now.Date).Add(TimeSpan.Parse("00:00:00"));
                        dthrFim = (dthrIni.Date).Add(TimeSpan.Parse("23:59:59"));
                        if (context.OdontoPlanos
                                       .Join(context.Odontos, OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod,
                                             (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                             .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod
                                             && h.OdontoPlano.SmkCod == plano.SmkCod
                                             && h.OdontoPlano.PsvCod == psv
                                             && h.OdontoPlano.PlanoDthrInicioExecucao >= dthrIni
                                             && h.OdontoPlano.PlanoDthrInicioExecucao <= dthrFim
                                             && h.Odonto.OdontoCod == plano.OdontoCod).Select(h => h.OdontoPlano).Count() >= item.RtcQtdDia)
                        {
                            return "Você atingiu o limite diário desse procedimento conforme parametrização de restrição";

                        }
                        // Same day window, applied to the execution date.
                        if (context.OdontoPlanos
                                       .Join(context.Odontos, OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod,
                                             (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                             .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod
                                             && h.OdontoPlano.SmkCod == plano.SmkCod
                                             && h.OdontoPlano.PsvCod == psv
                                             && h.OdontoPlano.PlanoDthrExecucao >= dthrIni
                                             && h.OdontoPlano.PlanoDthrExecucao <= dthrFim
                                             && h.Odonto.OdontoCod == plano.OdontoCod).Select(h => h.OdontoPlano).Count() >= item.RtcQtdDia)
                        {
                            return "Você atingiu o limite diário desse procedimento conforme parametrização de restrição";
                        }
                    }
                    // These interval checks match the daily type's, but they compare against
                    // RtcQtdLanc after the day cap has passed and return the message that names
                    // the months interval.
                    if (context.OdontoPlanos
                    .Join(context.Odontos, OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod,
                          (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                          .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod
                          && h.OdontoPlano.SmkCod == plano.SmkCod
                          && h.OdontoPlano.PsvCod == psv
                          && h.OdontoPlano.PlanoDthrInicioExecucao >= DthrIniExecI
                          && h.OdontoPlano.PlanoDthrInicioExecucao <= DthrIniExecF
                          && h.Odonto.OdontoCod == plano.OdontoCod).Select(h => h.OdontoPlano).Count() >= item.RtcQtdLanc)
                    {
                        return "Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";

                    }
                    if (context.OdontoPlanos
                                   .Join(context.Odontos, OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod,
                                         (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                         .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod
                                         && h.OdontoPlano.SmkCod == plano.SmkCod
                                         && h.OdontoPlano.PsvCod == psv
                                         && h.OdontoPlano.PlanoDthrExecucao >= DthrFimExecI
                                         && h.OdontoPlano.PlanoDthrExecucao <= DthrFimExecF
                                         && h.Odonto.OdontoCod == plano.OdontoCod).Select(h => h.OdontoPlano).Count() >= item.RtcQtdLanc)
                    {
                        return "Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";
                    }
                    // Neither the day cap nor the interval limit was reached.
                    return string.Empty;
                }

                // The per-patient type ignores dates. Every plan recorded for this record, tooth,
                // procedure and service counts toward RtcQtdLanc.
                if (tipo == 3)
                {
                    if (context.OdontoPlanos
                                   .Join(context.Odontos, OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod,
                                         (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                         .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod
                                         && h.OdontoPlano.SmkCod == plano.SmkCod
                                         && h.OdontoPlano.PsvCod == psv
                                         && h.Odonto.OdontoCod == plano.OdontoCod).Select(h => h.OdontoPlano).Count() >= item.RtcQtdLanc)
                    {
                        return "Você atingiu o limite desse procedimento conforme parametrização de restrição";
                    }
                    return string.Empty;
                }
                // Any tipo other than 1, 2 or 3 applies no restriction.
                return string.Empty;
            }
        }
    }
}
