/*
 * Decides whether one more entry of a procedure on a tooth may be added to a chart under a
 * restriction rule, returning an empty string to allow it or a Portuguese message to refuse it.
 * The single method picks a check by tipo: 1 counts entries inside a window of RtcIntervalo days
 * from an earlier entry's dates, 2 adds a daily cap before that same window check, and 3 caps the
 * total with no date filter. Every count joins OdontoPlanos to Odontos, keeps rows with the same
 * tooth, SmkCod and OdontoCod as plano, and compares the result with a limit taken from item.
 */
using Smart.Business.BLL;
using Smart.Business.DTO.OdontogramaMod;
using Smart.Business.DTO.OdontogramaMod.Itens;
using Smart.Database.Models;
using Smart.Shared.ModulositensDto;

namespace Smart.Business.BLL.OdontogramaMod
{
    public partial class BLLRegrasOdontograma : BLL
    {
        /// <summary>
        /// tipo selects the rule, and any value other than 1, 2 or 3 reaches the final return and
        /// allows the entry. In tipos 1 and 2 the start-date count and the completion-date count
        /// are checked against the same limit, so reaching it in either one refuses the entry.
        /// </summary>
        public string VerificarRestricaoDD(DTOOdontoPlano plano, RtcLan item, int tipo)
        {
            // The context is created per call and disposed by the using block, so no tracked state
            // carries over between calls.
            using (var dbContext = _smartDbOdontoContext.CreateDbContext())
            {
                // These four bounds start at DateTime.MinValue. Tipos 1 and 2 overwrite all four
                // on every branch before using them, and tipo 3 never reads them. The Ini pair
                // bounds PlanoDthrInicioExecucao and the Fim pair bounds PlanoDthrExecucao.
                var DthrIniExecI = new DateTime();
                var DthrIniExecF = new DateTime();

                var DthrFimExecI = new DateTime();
                var DthrFimExecF = new DateTime();

                // dthr anchors every fallback window, which runs from midnight of its date up to
                // dthr itself. For example, at 15:20 the fallback window is 00:00 to 15:20 of that
                // day.
                var dthr = _fusoHorario.ObterHoraUnidade();

                var psvCod = dbContext.Odontos.FirstOrDefault(s => s.OdontoCod == plano.OdontoCod).OdontoPsvCod;


                if (tipo == 1)
                {

                   // A null RtcIntervalo compares as false here, so null and zero both take the
                   // fallback window in the else branch.
                   if(item.RtcIntervalo > 0)
                    {
                        // The reference record matches on tooth, procedure code and
                        // plano.OdontoCod. The first such row from this chart sets where the window
                        // starts.
                        var odontoPlano = dbContext.OdontoPlanos.FirstOrDefault(o => o.OdontoDenteCod == plano.OdontoDenteCod && o.SmkCod == plano.SmkCod && o.OdontoCod == plano.OdontoCod);

                        // When no row matches, the count queries below also find nothing, since
                        // they use the same filter plus the join. They can then only trip when
                        // RtcQtdLanc is zero or less.
                        if (odontoPlano != null)
                        {
                            if (odontoPlano.PlanoDthrInicioExecucao.HasValue)
                            {
                                DthrIniExecI = odontoPlano.PlanoDthrInicioExecucao.Value;
                                // Example: a start of 10 March 14:00 with RtcIntervalo 30 gives
                                // the window 10 March 14:00 to 9 April 14:00, with both ends
                                // inclusive. The reference row sits at the window's start, so it
                                // counts toward its own limit: with RtcQtdLanc 1, that row alone
                                // refuses the new entry.
                                DthrIniExecF = DthrIniExecI.AddDays(item.RtcIntervalo.Value);
                            }
                            else
                            {
                                // Adding a zero TimeSpan leaves the value at midnight of dthr's
                                // date. When the reference row has no start date, the window is
                                // today up to dthr.
                                DthrIniExecI = new DateTime(dthr.Date.Ticks).Add(TimeSpan.Parse("00:00:00"));
                                DthrIniExecF = dthr;
                            }

                            if (odontoPlano.PlanoDthrExecucao.HasValue)
                            {
                                DthrFimExecI = odontoPlano.PlanoDthrExecucao.Value;
                                DthrFimExecF = DthrFimExecI.AddDays(item.RtcIntervalo.Value);
                            }
                            else
                            {
                                DthrFimExecI = new DateTime(dthr.Date.Ticks).Add(TimeSpan.Parse("00:00:00"));
                                DthrFimExecF = dthr;
                            }
                        }
                        else
                        {
                            DthrFimExecI = new DateTime(dthr.Date.Ticks).Add(TimeSpan.Parse("00:00:00"));
                            DthrFimExecF = dthr;

                            DthrIniExecI = new DateTime(dthr.Date.Ticks).Add(TimeSpan.Parse("00:00:00"));
                            DthrIniExecF = dthr;
                        }
                    } else
                    {
                        DthrIniExecI = new DateTime(dthr.Date.Ticks).Add(TimeSpan.Parse("00:00:00"));
                        DthrIniExecF = dthr;

                        DthrFimExecI = new DateTime(dthr.Date.Ticks).Add(TimeSpan.Parse("00:00:00"));
                        DthrFimExecF = dthr;
                    }


                    // Counts rows whose start date falls inside the Ini window. Rows with a null
                    // start date fail the range test and are never counted. A count equal to or
                    // above the limit refuses the entry.
                    if (dbContext.OdontoPlanos.Join(dbContext.Odontos, OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod, (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                    .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod && h.OdontoPlano.SmkCod == plano.SmkCod
                    && h.OdontoPlano.PlanoDthrInicioExecucao >= DthrIniExecI && h.OdontoPlano.PlanoDthrInicioExecucao <= DthrIniExecF
                    && h.Odonto.OdontoCod == plano.OdontoCod).Select(h => h.OdontoPlano).Count() >= item.RtcQtdLanc)
                    {
                        return "Você atingiu o limite desse procedimento conforme parametrização de restrição";
                    }



                    // Runs the same count on the completion date against the Fim window, so an
                    // entry completed within the interval blocks the new one even when its start
                    // date lies outside it.
                    if (dbContext.OdontoPlanos.Join(dbContext.Odontos, OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod, (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                    .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod && h.OdontoPlano.SmkCod == plano.SmkCod
                    && h.OdontoPlano.PlanoDthrExecucao >= DthrFimExecI && h.OdontoPlano.PlanoDthrExecucao <= DthrFimExecF
                    && h.Odonto.OdontoCod == plano.OdontoCod).Select(h => h.OdontoPlano).Count() >= item.RtcQtdLanc)
                    {
                        return "Você atingiu o limite desse procedimento conforme parametrização de restrição";
                    }


                        // An empty result means neither count reached RtcQtdLanc.
                        return string.Empty;
                }else if(tipo == 2)
                {

                    // This block works out the same windows as tipo 1, except that only a missing
                    // interval, not a zero one, falls back to the "today so far" window.
                    var odontoPlano = dbContext.OdontoPlanos.FirstOrDefault(o => o.OdontoDenteCod == plano.OdontoDenteCod && o.SmkCod == plano.SmkCod && o.OdontoCod == plano.OdontoCod);
                    // Unlike tipo 1, a zero interval here gives AddDays(0), which makes
                    // zero-length windows at the reference row's own dates. Only rows with exactly
                    // those timestamps are then counted.
                    if(odontoPlano != null && item.RtcIntervalo.HasValue)
                    {
                        if (odontoPlano.PlanoDthrInicioExecucao.HasValue)
                        {
                            DthrIniExecI = odontoPlano.PlanoDthrInicioExecucao.Value;
                            DthrIniExecF = DthrIniExecI.AddDays(item.RtcIntervalo.Value);
                        }
                        else
                        {
                            DthrIniExecI = new DateTime(dthr.Date.Ticks).Add(TimeSpan.Parse("00:00:00"));
                            DthrIniExecF = dthr;
                        }

                        if (odontoPlano.PlanoDthrExecucao.HasValue)
                        {
                            DthrFimExecI = odontoPlano.PlanoDthrExecucao.Value;
                            DthrFimExecF = DthrFimExecI.AddDays(item.RtcIntervalo.Value);
                        }
                        else
                        {
                            DthrFimExecI = new DateTime(dthr.Date.Ticks).Add(TimeSpan.Parse("00:00:00"));
                            DthrFimExecF = dthr;
                        }
                    }
                    else
                    {
                        DthrFimExecI = new DateTime(dthr.Date.Ticks).Add(TimeSpan.Parse("00:00:00"));
                        DthrFimExecF = dthr;

                        DthrIniExecI = new DateTime(dthr.Date.Ticks).Add(TimeSpan.Parse("00:00:00"));
                        DthrIniExecF = dthr;
                    }


                    // The daily cap is checked before the interval cap, so when both limits are
                    // reached the daily message is the one returned.
                    if (item.RtcQtdDia > 0)
                    {
                        var dthrIni = new DateTime(dthr.Date.Ticks).Add(TimeSpan.Parse("00:00:00"));
                        // The day spans midnight to 23:59:59 of dthr's date, not just up to dthr,
                        // so entries dated later today also count toward the daily cap.
                        var dthrFim = dthrIni.Date.Add(TimeSpan.Parse("23:59:59"));

                        // Counts today's rows by start date. The next query counts them by
                        // completion date, and either count reaching RtcQtdDia refuses the entry.
                        if(dbContext.OdontoPlanos.Join(dbContext.Odontos, OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod, (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                        .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod && h.OdontoPlano.SmkCod == plano.SmkCod
                        && h.OdontoPlano.PlanoDthrInicioExecucao >= dthrIni && h.OdontoPlano.PlanoDthrInicioExecucao <= dthrFim
                        && h.Odonto.OdontoCod == plano.OdontoCod).Select(h => h.OdontoPlano).Count() >= item.RtcQtdDia)
                        {
                            return "Você atingiu o limite diário desse procedimento conforme parametrização de restrição";
                        }

                        if (dbContext.OdontoPlanos.Join(dbContext.Odontos, OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod, (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                        .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod && h.OdontoPlano.SmkCod == plano.SmkCod
                        && h.OdontoPlano.PlanoDthrExecucao >= dthrIni && h.OdontoPlano.PlanoDthrExecucao <= dthrFim
                        && h.Odonto.OdontoCod == plano.OdontoCod).Select(h => h.OdontoPlano).Count() >= item.RtcQtdDia)
                        {
                            return "Você atingiu o limite diário desse procedimento conforme parametrização de restrição";
                        }
                    }


                    // Runs the same two interval counts as tipo 1 against RtcQtdLanc, but returns
                    // a message of its own.
                    if (dbContext.OdontoPlanos.Join(dbContext.Odontos, OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod, (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                    .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod && h.OdontoPlano.SmkCod == plano.SmkCod
                    && h.OdontoPlano.PlanoDthrInicioExecucao >= DthrIniExecI && h.OdontoPlano.PlanoDthrInicioExecucao <= DthrIniExecF
                    && h.Odonto.OdontoCod == plano.OdontoCod).Select(h => h.OdontoPlano).Count() >= item.RtcQtdLanc)
                    {
                        return "Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";
                    }



                    if (dbContext.OdontoPlanos.Join(dbContext.Odontos, OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod, (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                    .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod && h.OdontoPlano.SmkCod == plano.SmkCod
                    && h.OdontoPlano.PlanoDthrExecucao >= DthrFimExecI && h.OdontoPlano.PlanoDthrExecucao <= DthrFimExecF
                    && h.Odonto.OdontoCod == plano.OdontoCod).Select(h => h.OdontoPlano).Count() >= item.RtcQtdLanc)
                    {
                        return "Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";
                    }


                    return string.Empty;
                }else if(tipo == 3)
                {

                    // Counts every matching row regardless of dates, including rows with null
                    // dates, so this is a total cap per tooth, procedure and chart.
                    if (dbContext.OdontoPlanos.Join(dbContext.Odontos, OdontoPlano => OdontoPlano.OdontoCod, Odonto => Odonto.OdontoCod, (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                    .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod && h.OdontoPlano.SmkCod == plano.SmkCod && h.Odonto.OdontoCod == plano.OdontoCod)
                    .Select(h => h.OdontoPlano).Count() >= item.RtcQtdLanc)
                    {
                        return "Você atingiu o limite desse procedimento conforme parametrização de restrição";
                    }
                    return string.Empty;
                }

                // Any other tipo applies no restriction.
                return string.Empty;

            }
        }

    }
}
