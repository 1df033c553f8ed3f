/*
 * Decides whether a planned dental procedure may go ahead under one joint-restriction rule. It
 * returns an empty string when the procedure is allowed and a fixed Portuguese message when it is
 * blocked. It reads the rule's listed procedure codes, then searches the same record for plans on
 * the same tooth under the same PsvCod whose start-of-execution or execution time falls between
 * today's midnight and the current unit time. The rule's RtcConjuBloq value decides whether listed
 * or unlisted codes count as conflicts. Any other value, or an empty list, allows the procedure.
 */
using Microsoft.EntityFrameworkCore;
using Smart.Business.BLL.GeralMod;
using Smart.Database.Context;
using Smart.Database.Models;
using Smart.Business.DTO.Public;
using Smart.Business.DTO.OdontogramaMod;

namespace Smart.Business.BLL.OdontogramaMod;

public partial class BLLRegrasOdontograma : BLL {

    /// <summary>
    /// Conju supplies the rule id and its block mode, and plano supplies the record (OdontoCod) and
    /// tooth (OdontoDenteCod) being checked. The single context comes from the factory and is
    /// disposed when the method returns on any path.
    /// </summary>
    public string ResConjuDM(RtcConju Conju, DTOOdontoPlano plano) {
        using (SmartDbOdontoContext Ctx = _smartDbOdontoContext.CreateDbContext()) {
            // Takes the unit's local time rather than the server clock, so "today" is the day as
            // seen at the unit.
            DateTime fechaActuals = _fusoHorario.ObterHoraUnidade();
            // Needs an Odonto row for plano.OdontoCod: if none exists, FirstOrDefault yields null
            // and reading OdontoPsvCod throws. The PsvCod found here restricts every later query
            // to plans carrying the same value.
            int PsvCod = Ctx.Odontos.Where(s => s.OdontoCod == plano.OdontoCod).FirstOrDefault().OdontoPsvCod;
            // This is midnight of the current day. For a unit time of 14:35, dthrIni is 00:00 of
            // that date, and the window checked below runs from 00:00 to 14:35 inclusive.
            DateTime dthrIni = fechaActuals.Date.Date.Add(TimeSpan.Parse("00:00:00"));
            DateTime fechaActual = fechaActuals;
            // Collects the procedure codes tied to this rule, but only while the rule is active
            // ("S") and its RtcConjuDentes is "P". An inactive rule or any other RtcConjuDentes
            // value gives an empty list, which makes both branches below allow the procedure.
            List<string> Lst = Ctx
                .RtcConjuSmks
                .Join(
                    Ctx.RtcConjus,
                    RtcConjuSmk => RtcConjuSmk.RtcConjuId,
                    RtcConju => RtcConju.RtcConjuId,
                    (RtcConjuSmk, RtcConju) => new { RtcConjuSmk, RtcConju }
                )
                .Where(h => h.RtcConju.RtcConjuAtivo == "S"
                && h.RtcConju.RtcConjuDentes == "P"
                && h.RtcConju.RtcConjuId == Conju.RtcConjuId
                )
                .Select(h => h.RtcConjuSmk.RtcConjuSmk1).ToList();
            // With "S" the check is inverted: a procedure whose SmkCod is NOT in the list blocks,
            // so only the listed procedures may share the tooth that day. With "N" only the listed
            // procedures block.
            if (Conju.RtcConjuBloq == "S") {
                // With an empty list, the method returns the empty string without querying any
                // plan.
                if (Lst.Count > 0) {
                    foreach (string item in Lst) {
                        // Counts today's plans on this tooth of this record whose
                        // start-of-execution time is inside the window and whose code is outside
                        // the list. A single match is enough to block.
                        if (Ctx
                            .OdontoPlanos
                            .Join(
                                Ctx.Odontos,
                                OdontoPlano => OdontoPlano.OdontoCod,
                                Odonto => Odonto.OdontoCod,
                                (OdontoPlano, Odonto) => new { OdontoPlano, Odonto }
                            )
                            .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod
                            && !Lst.Contains(h.OdontoPlano.SmkCod)
                            && h.OdontoPlano.PsvCod == PsvCod
                            && h.OdontoPlano.PlanoDthrInicioExecucao >= dthrIni
                            && h.OdontoPlano.PlanoDthrInicioExecucao <= fechaActual
                            && h.Odonto.OdontoCod == plano.OdontoCod)
                            .Select(h => h.OdontoPlano)
                            .Count() > 0) {
                            return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                        }
                        // Repeats the check against the execution time, so a plan counts if either
                        // of its timestamps falls within today's window.
                        if (Ctx
                            .OdontoPlanos
                            .Join(
                                Ctx.Odontos,
                                OdontoPlano => OdontoPlano.OdontoCod,
                                Odonto => Odonto.OdontoCod,
                                (OdontoPlano, Odonto) => new { OdontoPlano, Odonto }
                            )
                            .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod
                            && !Lst.Contains(h.OdontoPlano.SmkCod)
                            && h.OdontoPlano.PsvCod == PsvCod
                            && h.OdontoPlano.PlanoDthrExecucao >= dthrIni
                            && h.OdontoPlano.PlanoDthrExecucao <= fechaActual
                            && h.Odonto.OdontoCod == plano.OdontoCod)
                            .Select(h => h.OdontoPlano)
                            .Count() > 0) {
                            return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                        }
                    }
                }
                // Reached only when no conflicting plan was found, meaning the procedure is
                // allowed.
                return string.Empty;
            } else if (Conju.RtcConjuBloq == "N") {
                if (Lst.Count > 0) {

                    // Each listed code is queried separately. The first code with a plan today on
                    // this tooth returns the message, so later codes are not checked.
                    foreach (string item in Lst) {
                        // Same pair of start and execution checks as above, except that the
                        // procedure code must equal the item.
                        if (Ctx
                            .OdontoPlanos
                                .Join(
                                    Ctx.Odontos,
                                    OdontoPlano => OdontoPlano.OdontoCod,
                                    Odonto => Odonto.OdontoCod,
                                    (OdontoPlano, Odonto) => new { OdontoPlano, Odonto }
                                )
                                .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod
                                && item == h.OdontoPlano.SmkCod
                                && h.OdontoPlano.PsvCod == PsvCod
                                && h.OdontoPlano.PlanoDthrInicioExecucao >= dthrIni
                                && h.OdontoPlano.PlanoDthrInicioExecucao <= fechaActual
                                && h.Odonto.OdontoCod == plano.OdontoCod)
                                .Select(h => h.OdontoPlano)
                                .Count() > 0) {
                            // Example: with a list holding codes A and B, a plan for B started
                            // this morning on the same tooth blocks here once the loop reaches B.
                            return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                        }
                        if (Ctx
                            .OdontoPlanos
                            .Join(
                                Ctx.Odontos,
                                OdontoPlano => OdontoPlano.OdontoCod,
                                Odonto => Odonto.OdontoCod,
                                (OdontoPlano, Odonto) => new { OdontoPlano, Odonto }
                            )
                            .Where(h => h.OdontoPlano.OdontoDenteCod == plano.OdontoDenteCod
                            && item == h.OdontoPlano.SmkCod
                            && h.OdontoPlano.PsvCod == PsvCod
                            && h.OdontoPlano.PlanoDthrExecucao >= dthrIni
                            && h.OdontoPlano.PlanoDthrExecucao <= fechaActual
                            && h.Odonto.OdontoCod == plano.OdontoCod)
                            .Select(h => h.OdontoPlano)
                            .Count() > 0) {
                            return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                        }
                    }

                }
                return string.Empty;
            } else {
                // Any block mode other than "S" or "N" imposes no restriction.
                return string.Empty;
            }
        }
    }

}
