/*
 * Decides whether a procedure may run on a tooth of a chart under a joint restriction rule. It
 * returns an empty string to let it through, or a refusal message to stop it. ResConjuDD reads the
 * rule's code list from the database and compares it with the records already started or executed
 * today on the same tooth and chart. The rule's block flag decides whether a listed or an unlisted
 * code triggers the refusal. The four ValidaRestConju methods only route a rule to an "M" or "D"
 * variant by its professional flag, and let any other flag through.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Business.DTO.OdontogramaMod;
using Smart.Database.Context;
using Smart.Database.Models;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Smart.Business.BLL.OdontogramaMod
{
    public partial class BLLRegrasOdontograma : BLL
    {
        /// <summary>
        /// The result is an empty string when plano passes rule Conju and the fixed refusal text
        /// when it fails, so callers can test for an empty string to tell the two apart.
        /// </summary>
        public string ResConjuDD(RtcConju Conju, DTOOdontoPlano plano)
        {
            // The context lives only for this call and is disposed when the using block ends, so
            // every query below must run inside it.
            using (var Context = _smartDbOdontoContext.CreateDbContext())
            {
                // dt is the unit's local time, so "today" below follows the unit's clock and not
                // the server's.
                var dt = _fusoHorario.ObterHoraUnidade();
                var Odonto = Context.Odontos.Where(s => s.OdontoCod == plano.OdontoCod).FirstOrDefault();

                var procedimentoParao = Odonto.OdontoPsvCod;
                // smk holds rule Conju's codes only when that rule is active ("S") and its
                // RtcConjuDentes is "P"; otherwise it comes back empty. ToList runs the query
                // here, so the later Contains calls get an in-memory list.
                var smk = Context.RtcConjuSmks.Join(Context.RtcConjus,
                                        RtcConjuSmk => RtcConjuSmk.RtcConjuId,
                                        RtcConju => RtcConju.RtcConjuId,
                                        (RtcConjuSmk, RtcConju) => new { RtcConjuSmk, RtcConju })
                                        .Where(h => h.RtcConju.RtcConjuAtivo == "S"
                                        && h.RtcConju.RtcConjuDentes == "P"
                                        && h.RtcConju.RtcConjuId == Conju.RtcConjuId)
                                        .Select(h => h.RtcConjuSmk.RtcConjuSmk1)
                                        .ToList();
                // dthrIni is midnight of the unit's day. With the clock at 14:30, the window
                // checked runs from 00:00 to 14:30 of that day, inclusive at both ends, so
                // anything stamped after the current moment is not counted.
                var dthrIni = dt.Date.Date.Add(TimeSpan.Parse("00:00:00"));
                var fechaActual = dt;

                if (Conju.RtcConjuBloq == "S")
                {
                    // An empty code list skips every query, so the procedure is let through.
                    if (smk.Count > 0)
                        foreach (var item in smk)
                        {
                            // A same-day record on this tooth and chart whose code is not in the
                            // list blocks the procedure, so with "S" anything outside the list
                            // refuses it.
                            if (Context.OdontoPlanos.Join(Context.Odontos,
                                         OdontoPlano => OdontoPlano.OdontoCod,
                                         Odonto => Odonto.OdontoCod,
                                         (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                     .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod
                                         && !smk.Contains(h.OdontoPlano.SmkCod)
                                         && h.OdontoPlano.PlanoDthrInicioExecucao >= dthrIni
                                         && h.OdontoPlano.PlanoDthrInicioExecucao <= fechaActual
                                         && h.Odonto.OdontoCod == plano.OdontoCod)
                                     .Select(h => h.OdontoPlano)
                                     .Count() > 0)
                            {
                                // The first matching record returns at once, so no later check
                                // runs.
                                return $"Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                            };
                            // This repeats the test on the execution time instead of the start
                            // time, so a record counts if either of its times falls inside today's
                            // window.
                            if (Context.OdontoPlanos.Join(Context.Odontos,
                                            OdontoPlano => OdontoPlano.OdontoCod,
                                            Odonto => Odonto.OdontoCod,
                                            (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                        .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod
                                            && !smk.Contains(h.OdontoPlano.SmkCod)
                                            && h.OdontoPlano.PlanoDthrExecucao >= dthrIni
                                            && h.OdontoPlano.PlanoDthrExecucao <= fechaActual
                                            && h.Odonto.OdontoCod == plano.OdontoCod)
                                        .Select(h => h.OdontoPlano)
                                        .Count() > 0)
                            {
                                return $"Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                            };
                        }
                    // Reached when no unlisted same-day record exists, or when the list is empty.
                    return string.Empty;
                }

                // With flag "N", only records whose code is in the list can refuse the procedure.
                if (Conju.RtcConjuBloq == "N")
                {
                    if (smk.Count > 0)
                    {
                        // Each listed code is tested in turn against today's records, and the
                        // first code found refuses.
                        foreach (var item in smk)
                        {
                            // This is the mirror of the "S" branch: a same-day record whose code
                            // is item refuses the procedure.
                            if (Context.OdontoPlanos.Join(Context.Odontos,
                                        OdontoPlano => OdontoPlano.OdontoCod,
                                        Odonto => Odonto.OdontoCod,
                                        (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                    .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod
                                        && item == h.OdontoPlano.SmkCod
                                        && h.Odonto.OdontoCod == plano.OdontoCod
                                        && h.OdontoPlano.PlanoDthrInicioExecucao >= dthrIni
                                        && h.OdontoPlano.PlanoDthrInicioExecucao <= fechaActual)
                                    .Select(h => h.OdontoPlano)
                                    .Count() > 0)
                            {
                                return $"Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                            };

                            // As in the "S" branch, the execution time is checked after the start
                            // time, so either one inside the window is enough.
                            if (Context.OdontoPlanos.Join(Context.Odontos,
                                            OdontoPlano => OdontoPlano.OdontoCod,
                                            Odonto => Odonto.OdontoCod,
                                            (OdontoPlano, Odonto) => new { OdontoPlano, Odonto })
                                        .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod
                                            && item == h.OdontoPlano.SmkCod
                                            && h.Odonto.OdontoCod == plano.OdontoCod
                                            && h.OdontoPlano.PlanoDthrExecucao >= dthrIni
                                            && h.OdontoPlano.PlanoDthrExecucao <= fechaActual)
                                        .Select(h => h.OdontoPlano)
                                        .Count() > 0)
                            {
                                return $"Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                            };
                        }
                    }
                    // No listed code was found today, so the procedure passes.
                    return string.Empty;
                }
                // Any flag other than "S" or "N", null included, skips all checks and lets the
                // procedure through.
                return string.Empty;
            }
        }

        /// <summary>
        /// Routes by RtcConjuProfissional: "M" and "D" each go to their own check, and any other
        /// value, null included, falls to default and passes.
        /// </summary>
        public string ValidaRestConjuA(RtcConju Conju, DTOOdontoPlano plano)
        {
            switch (Conju.RtcConjuProfissional)
            {
                case "M":
                    return ResConjuAM(Conju, plano);
                case "D":
                    return ResConjuAD(Conju, plano);
                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Same routing as ValidaRestConjuA, applied to the "H" pair of checks.
        /// </summary>
        public string ValidaRestConjuH(RtcConju Conju, DTOOdontoPlano plano)
        {
            switch (Conju.RtcConjuProfissional)
            {
                case "M":
                    return ResConjuHM(Conju, plano);
                case "D":
                    return ResConjuHD(Conju, plano);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Same routing, applied to the "S" pair of checks.
        /// </summary>
        public string ValidaRestConjuS(RtcConju Conju, DTOOdontoPlano plano)
        {
            switch (Conju.RtcConjuProfissional)
            {
                case "M":
                    return ResConjuSM(Conju, plano);
                case "D":
                    return ResConjuSD(Conju, plano);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Same routing, applied to the "Local" pair of checks.
        /// </summary>
        public string ValidaRestConjuLocal(RtcConju Conju, DTOOdontoPlano plano)
        {
            switch (Conju.RtcConjuProfissional)
            {
                case "M":
                    return ResConjuLocalM(Conju, plano);
                case "D":
                    return ResConjuLocalD(Conju, plano);
                default:
                    return string.Empty;
            }
        }
    }
}
