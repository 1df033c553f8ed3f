/*
 * Checks a DTOOdontoPlano against restriction rules read through IOdontogramaRestricaoRepository.
 * It returns the first violation message it finds, or an empty string when no rule applies.
 * ValidarAsync runs three phases in a fixed order: per-procedure limits (RtcLan rows), joint
 * restriction lists (RtcConju), and paired SMK1/SMK2 lists; the first message from any phase ends
 * validation. Every check becomes count queries over time windows built from the unit's current
 * time, which FusoHorario supplies. A rule is broken when a count reaches its limit or, for joint
 * lists, is above zero. Rules marked "M" pass the odonto's OdontoPsvCod (0 when the odonto is not
 * found), rules marked "D" pass null in its place, and any other marker skips the check.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico.Odontograma;

/// <summary>
/// Valida as restrições registradas (individuais e por arcada, com contagens por
/// período, e conjuntas) de um plano de tratamento do odontograma.
/// </summary>
public sealed class RegrasOdontogramaArcadaRestricoesService
{
    /// <summary>
    /// Holds no state of its own; it answers lookups and does every count that decides a violation,
    /// so all limits are judged by what its queries return.
    /// </summary>
    private readonly IOdontogramaRestricaoRepository _restricaoRepository;
    /// <summary>
    /// Each check method awaits ObterHoraUnidade separately rather than sharing one reading, so the
    /// windows built in one ValidarAsync call come from separate clock reads.
    /// </summary>
    private readonly FusoHorario _fusoHorario;

    public RegrasOdontogramaArcadaRestricoesService(
        IOdontogramaRestricaoRepository restricaoRepository,
        FusoHorario fusoHorario)
    {
        _restricaoRepository = restricaoRepository;
        _fusoHorario = fusoHorario;
    }

    /// <returns>Mensagem de erro quando restrição for violada; string vazia quando tudo OK.</returns>
    public async Task<string> ValidarAsync(DTOOdontoPlano plano)
    {
        // Phase 1: each RtcLan row is checked in the order returned, and the first one that yields
        // text ends validation, so later rows and the other phases are not evaluated.
        var rtc = await _restricaoRepository.BuscarArcadaRestricaoAsync(plano);
        if (rtc.Count > 0)
        {
            foreach (var item in rtc)
            {
                var retorno = await ArcadaRestricaoAsync(plano, rtc, item);
                if (!string.IsNullOrEmpty(retorno)) return retorno;
            }
        }

        // Phase 2: the tuple's first list only gates the phase, while the loop walks the second
        // list of RtcConju entries; an empty first list skips the phase even when the second has
        // entries.
        var conjuntos = await _restricaoRepository.BuscarArcadaConjuntoAsync(plano);
        if (conjuntos.Item1.Count > 0)
        {
            foreach (var item in conjuntos.Item2)
            {
                var retorno = await ValidaRestConjuAAsync(item, plano);
                if (!string.IsNullOrEmpty(retorno)) return retorno;
            }
        }

        // Phase 3 runs when either list has entries; ArcadaRCDoisPAsync checks SMK1 rows against
        // their SMK2 partners and then SMK2 rows against their SMK1 partners.
        var acProc = await _restricaoRepository.BuscarACDoisProcedimentosAsync(plano);
        if (acProc.Item1.Count > 0 || acProc.Item2.Count > 0)
        {
            var retorno = await ArcadaRCDoisPAsync(plano, acProc.Item1, acProc.Item2);
            if (!string.IsNullOrEmpty(retorno)) return retorno;
        }

        // An empty string, not null, is the success value of the whole validation.
        return string.Empty;
    }

    /// <summary>
    /// Routes one RtcLan row by RtcProfissional and passes RtcTipo on as the rule kind; any marker
    /// other than "M" or "D" counts as no violation.
    /// </summary>
    private async Task<string> ArcadaRestricaoAsync(DTOOdontoPlano plano, List<RtcLan> rtc, RtcLan item)
    {
        return item.RtcProfissional switch
        {
            "M" => await VerificarRestricaoAMAsync(plano, item, item.RtcTipo),
            "D" => await VerificarRestricaoADAsync(plano, item, item.RtcTipo),
            _ => string.Empty
        };
    }

    /// <summary>
    /// Routes one joint restriction by RtcConjuProfissional; other markers produce no violation.
    /// </summary>
    private async Task<string> ValidaRestConjuAAsync(RtcConju conju, DTOOdontoPlano plano)
    {
        return conju.RtcConjuProfissional switch
        {
            "M" => await ResConjuAMAsync(conju, plano),
            "D" => await ResConjuADAsync(conju, plano),
            _ => string.Empty
        };
    }

    /// <summary>
    /// Checks one joint restriction for an "M" rule inside today's window, from midnight of the
    /// unit's date up to the current instant; a clock reading of 14:30 gives 00:00 to 14:30 of that
    /// day. The codes tied to RtcConjuId are read again here, and none means no violation. With
    /// RtcConjuBloq "S" the whole comma-joined list is counted in one pair of queries; with "N"
    /// each code gets its own pair; any other value leaves the loop without effect and returns
    /// empty.
    /// </summary>
    private async Task<string> ResConjuAMAsync(RtcConju conju, DTOOdontoPlano plano)
    {
        var dtAgora = await _fusoHorario.ObterHoraUnidade();
        var odonto = await _restricaoRepository.BuscarOdontoAsync(plano.OdontoCod);
        // A missing odonto falls back to 0 rather than null, so the "M" queries still receive a
        // number.
        int psv = odonto?.OdontoPsvCod ?? 0;

        // Adding a zero TimeSpan to Date leaves it unchanged: this is midnight of the unit's
        // current day.
        var dthrIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
        var fechaActual = dtAgora;

        var restricoes = await _restricaoRepository.BuscarArcadaConjuntoPorConjuIdAsync(conju.RtcConjuId);
        if (restricoes.Count == 0) return string.Empty;

        // Joined before the loop from every row, so null or empty codes are kept as empty entries;
        // String.Join writes codes A, null, B as "A,,B".
        var lista = string.Join(",", restricoes.Select(x => x.RtcConjuSmk1));
        foreach (var rest in restricoes.Select(x => x.RtcConjuSmk1))
        {
            // Empty codes are skipped, which also decides which iteration first reaches the "S"
            // branch.
            if (string.IsNullOrEmpty(rest)) continue;
            if (conju.RtcConjuBloq == "S")
            {
                // The two queries differ only in their last flag, and a count above zero in either
                // one blocks; the fifth argument is true here with the whole list and false in the
                // per-code branch.
                if (await _restricaoRepository.ContarPlanosArcadaConjuntoAsync(
                        plano.OdontoCod, plano.OdontoArcadaCod, conju.RtcConjuArcada, lista,
                        true, psv, dthrIni, fechaActual, true) > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                if (await _restricaoRepository.ContarPlanosArcadaConjuntoAsync(
                        plano.OdontoCod, plano.OdontoArcadaCod, conju.RtcConjuArcada, lista,
                        true, psv, dthrIni, fechaActual, false) > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                // The count took the whole list; the other codes would repeat it.
                break;
            }
            else if (conju.RtcConjuBloq == "N")
            {
                // Per-code counting: the first code with any match returns the message, and codes
                // after it are not queried.
                if (await _restricaoRepository.ContarPlanosArcadaConjuntoAsync(
                        plano.OdontoCod, plano.OdontoArcadaCod, conju.RtcConjuArcada, rest,
                        false, psv, dthrIni, fechaActual, true) > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                if (await _restricaoRepository.ContarPlanosArcadaConjuntoAsync(
                        plano.OdontoCod, plano.OdontoArcadaCod, conju.RtcConjuArcada, rest,
                        false, psv, dthrIni, fechaActual, false) > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
            }
        }
        // Reached when no count was positive, when every code was empty, or when RtcConjuBloq is
        // neither "S" nor "N".
        return string.Empty;
    }

    /// <summary>
    /// Same flow as ResConjuAMAsync for "D" rules, except that no odonto lookup is made and every
    /// query receives null where the "M" version passes OdontoPsvCod.
    /// </summary>
    private async Task<string> ResConjuADAsync(RtcConju conju, DTOOdontoPlano plano)
    {
        var dtAgora = await _fusoHorario.ObterHoraUnidade();
        // Same window as in the "M" version: midnight of the unit's day up to the instant just
        // read.
        var dthrIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
        var fechaActual = dtAgora;

        var restricoes = await _restricaoRepository.BuscarArcadaConjuntoPorConjuIdAsync(conju.RtcConjuId);
        if (restricoes.Count == 0) return string.Empty;

        var lista = string.Join(",", restricoes.Select(x => x.RtcConjuSmk1));
        foreach (var rest in restricoes.Select(x => x.RtcConjuSmk1))
        {
            if (string.IsNullOrEmpty(rest)) continue;
            if (conju.RtcConjuBloq == "S")
            {
                if (await _restricaoRepository.ContarPlanosArcadaConjuntoAsync(
                        plano.OdontoCod, plano.OdontoArcadaCod, conju.RtcConjuArcada, lista,
                        true, null, dthrIni, fechaActual, true) > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                if (await _restricaoRepository.ContarPlanosArcadaConjuntoAsync(
                        plano.OdontoCod, plano.OdontoArcadaCod, conju.RtcConjuArcada, lista,
                        true, null, dthrIni, fechaActual, false) > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                // The count took the whole list; the other codes would repeat it.
                break;
            }
            else if (conju.RtcConjuBloq == "N")
            {
                if (await _restricaoRepository.ContarPlanosArcadaConjuntoAsync(
                        plano.OdontoCod, plano.OdontoArcadaCod, conju.RtcConjuArcada, rest,
                        false, null, dthrIni, fechaActual, true) > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                if (await _restricaoRepository.ContarPlanosArcadaConjuntoAsync(
                        plano.OdontoCod, plano.OdontoArcadaCod, conju.RtcConjuArcada, rest,
                        false, null, dthrIni, fechaActual, false) > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// For each SMK1 row, the SMK2 codes sharing its RtcConjuId are counted inside today's
    /// midnight-to-now window. The same is then done for SMK2 rows against their SMK1 partners. The
    /// professional marker is fetched once per RtcConjuId and selects psv ("M"), null ("D") or no
    /// query at all. Each partner code gets two queries that differ only in the last flag, and the
    /// first positive count returns the message.
    /// </summary>
    private async Task<string> ArcadaRCDoisPAsync(DTOOdontoPlano plano, List<RestricaoSmk1> smk1, List<RestricaoSmk2> smk2)
    {
        var dtAgora = await _fusoHorario.ObterHoraUnidade();
        var odonto = await _restricaoRepository.BuscarOdontoAsync(plano.OdontoCod);
        // As in ResConjuAMAsync, a missing odonto gives 0, and only the "M" branches use it.
        int psv = odonto?.OdontoPsvCod ?? 0;
        var dthrHjIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
        var dthrHjFim = dtAgora;

        if (smk1.Count > 0)
        {
            foreach (var item in smk1)
            {
                // Rows without partner codes are skipped before the professional lookup, so that
                // query is made only when there is something to count.
                var rest = await _restricaoRepository.BuscarRestricaoSmk2PorConjuIdAsync(item.RtcConjuId);
                if (rest.Count == 0) continue;
                var profissional = await _restricaoRepository.BuscarProfissionalConjuntoAsync(item.RtcConjuId);

                foreach (var i in rest)
                {
                    if (profissional == "M")
                    {
                        // Unlike the per-procedure checks, this call unwraps OdontoArcadaCod with
                        // .Value, so a plan reaching this phase needs an arcade code present.
                        if (await _restricaoRepository.ContarPlanosArcadaDoisProcedimentosAsync(
                                plano.OdontoCod, plano.OdontoArcadaCod!.Value, i.RtcConjuSmk, psv,
                                false, dthrHjIni, dthrHjFim, true) > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                        if (await _restricaoRepository.ContarPlanosArcadaDoisProcedimentosAsync(
                                plano.OdontoCod, plano.OdontoArcadaCod!.Value, i.RtcConjuSmk, psv,
                                false, dthrHjIni, dthrHjFim, false) > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                    }
                    else if (profissional == "D")
                    {
                        // For "D" the professional code argument is null; the date window and the
                        // flags match the "M" branch.
                        if (await _restricaoRepository.ContarPlanosArcadaDoisProcedimentosAsync(
                                plano.OdontoCod, plano.OdontoArcadaCod!.Value, i.RtcConjuSmk, null,
                                false, dthrHjIni, dthrHjFim, true) > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                        if (await _restricaoRepository.ContarPlanosArcadaDoisProcedimentosAsync(
                                plano.OdontoCod, plano.OdontoArcadaCod!.Value, i.RtcConjuSmk, null,
                                false, dthrHjIni, dthrHjFim, false) > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                    }
                }
            }
        }

        if (smk2.Count > 0)
        {
            foreach (var item in smk2)
            {
                // Mirror of the first loop: SMK2 rows look up their SMK1 partners by the same
                // RtcConjuId and are checked with the same window, flags and professional rules.
                var rest = await _restricaoRepository.BuscarRestricaoSmk1PorConjuIdAsync(item.RtcConjuId);
                if (rest.Count == 0) continue;
                var profissional = await _restricaoRepository.BuscarProfissionalConjuntoAsync(item.RtcConjuId);

                foreach (var i in rest)
                {
                    if (profissional == "M")
                    {
                        if (await _restricaoRepository.ContarPlanosArcadaDoisProcedimentosAsync(
                                plano.OdontoCod, plano.OdontoArcadaCod!.Value, i.RtcConjuSmk, psv,
                                false, dthrHjIni, dthrHjFim, true) > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                        if (await _restricaoRepository.ContarPlanosArcadaDoisProcedimentosAsync(
                                plano.OdontoCod, plano.OdontoArcadaCod!.Value, i.RtcConjuSmk, psv,
                                false, dthrHjIni, dthrHjFim, false) > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                    }
                    else if (profissional == "D")
                    {
                        if (await _restricaoRepository.ContarPlanosArcadaDoisProcedimentosAsync(
                                plano.OdontoCod, plano.OdontoArcadaCod!.Value, i.RtcConjuSmk, null,
                                false, dthrHjIni, dthrHjFim, true) > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                        if (await _restricaoRepository.ContarPlanosArcadaDoisProcedimentosAsync(
                                plano.OdontoCod, plano.OdontoArcadaCod!.Value, i.RtcConjuSmk, null,
                                false, dthrHjIni, dthrHjFim, false) > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                    }
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Applies one RtcLan limit for an "M" rule according to tipo. With 1 it counts inside an
    /// interval window, or inside today when RtcIntervalo is not positive. With 2 it adds an
    /// optional daily cap and always uses the interval window. With 3 it counts with no date
    /// bounds, and any other tipo passes. Dated rules query twice: once with the window from
    /// PlanoDthrInicioExecucao in the first date pair, and once with the window from
    /// PlanoDthrExecucao in the second pair, the unused pair being null.
    /// </summary>
    private async Task<string> VerificarRestricaoAMAsync(DTOOdontoPlano plano, RtcLan item, int tipo)
    {
        var dtAgora = await _fusoHorario.ObterHoraUnidade();
        var odonto = await _restricaoRepository.BuscarOdontoAsync(plano.OdontoCod);
        int psv = odonto?.OdontoPsvCod ?? 0;

        if (tipo == 1)
        {
            // DthrIniExec* bound the first date pair of the count query and DthrFimExec* the
            // second; the I/F suffixes are window start and end.
            DateTime DthrIniExecI, DthrIniExecF, DthrFimExecI, DthrFimExecF;
            if (item.RtcIntervalo > 0)
            {
                // The plan found for this arcade and SMK anchors the window:
                // PlanoDthrInicioExecucao on day D at 09:00 with RtcIntervalo 30 gives D 09:00 to
                // D+30 09:00.
                var plano_lote_real = await _restricaoRepository.BuscarPrimeiroPlanoArcadaPorSmkAsync(plano.OdontoArcadaCod, plano.SmkCod!);
                if (plano_lote_real != null)
                {
                    if (plano_lote_real.PlanoDthrInicioExecucao != null)
                    {
                        DthrIniExecI = plano_lote_real.PlanoDthrInicioExecucao.Value;
                        DthrIniExecF = DthrIniExecI.AddDays((double)item.RtcIntervalo!);
                    }
                    else
                    {
                        // A missing date on that plan makes only this pair fall back to today's
                        // midnight-to-now window.
                        DthrIniExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                        DthrIniExecF = dtAgora;
                    }
                    if (plano_lote_real.PlanoDthrExecucao != null)
                    {
                        DthrFimExecI = plano_lote_real.PlanoDthrExecucao.Value;
                        DthrFimExecF = DthrFimExecI.AddDays((double)item.RtcIntervalo!);
                    }
                    else
                    {
                        DthrFimExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                        DthrFimExecF = dtAgora;
                    }
                }
                else
                {
                    // When no plan is found, both pairs use today's window.
                    DthrFimExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                    DthrFimExecF = dtAgora;
                    DthrIniExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                    DthrIniExecF = dtAgora;
                }
            }
            else
            {
                DthrIniExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                DthrIniExecF = dtAgora;
                DthrFimExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                DthrFimExecF = dtAgora;
            }

            // A count equal to the limit already blocks: with RtcQtdLanc 2 and two matching plans
            // the message is returned.
            if (await _restricaoRepository.ContarPlanosArcadaRestricaoAsync(
                    plano.OdontoCod, plano.OdontoArcadaCod, item.RtcArcada, plano.SmkCod!, psv,
                    DthrIniExecI, DthrIniExecF, null, null) >= item.RtcQtdLanc)
            {
                return $"Você atingiu o limite desse procedimento conforme parametrização de restrição";
            }
            if (await _restricaoRepository.ContarPlanosArcadaRestricaoAsync(
                    plano.OdontoCod, plano.OdontoArcadaCod, item.RtcArcada, plano.SmkCod!, psv,
                    null, null, DthrFimExecI, DthrFimExecF) >= item.RtcQtdLanc)
            {
                return $"Você atingiu o limite desse procedimento conforme parametrização de restrição";
            }
            return string.Empty;
        }
        else if (tipo == 2)
        {
            // Here the interval is applied without the RtcIntervalo > 0 guard of tipo 1, so an
            // interval of 0 makes the window start and end at the same instant.
            var plano_lote_real = await _restricaoRepository.BuscarPrimeiroPlanoArcadaPorSmkAsync(plano.OdontoArcadaCod, plano.SmkCod!);
            DateTime DthrIniExecI, DthrIniExecF, DthrFimExecI, DthrFimExecF;
            if (plano_lote_real != null)
            {
                if (plano_lote_real.PlanoDthrInicioExecucao != null)
                {
                    DthrIniExecI = plano_lote_real.PlanoDthrInicioExecucao.Value;
                    DthrIniExecF = DthrIniExecI.AddDays((double)item.RtcIntervalo!);
                }
                else
                {
                    DthrIniExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                    DthrIniExecF = dtAgora;
                }
                if (plano_lote_real.PlanoDthrExecucao != null)
                {
                    DthrFimExecI = plano_lote_real.PlanoDthrExecucao.Value;
                    DthrFimExecF = DthrFimExecI.AddDays((double)item.RtcIntervalo!);
                }
                else
                {
                    DthrFimExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                    DthrFimExecF = dtAgora;
                }
            }
            else
            {
                DthrFimExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                DthrFimExecF = dtAgora;
                DthrIniExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                DthrIniExecF = dtAgora;
            }

            // The daily cap applies only when RtcQtdDia is positive. It is checked before the
            // interval limit, so a day already at its cap reports the daily message first.
            if (item.RtcQtdDia > 0)
            {
                var dthrIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                // The window ends at 23:59:59 of the same calendar day, so unlike the other
                // windows it includes plans dated later today; at 10:00, a plan dated 16:00 today
                // still counts.
                var dthrFim = dthrIni.Date.Add(TimeSpan.Parse("23:59:59"));
                if (await _restricaoRepository.ContarPlanosArcadaRestricaoAsync(
                        plano.OdontoCod, plano.OdontoArcadaCod, item.RtcArcada, plano.SmkCod!, psv,
                        dthrIni, dthrFim, null, null) >= item.RtcQtdDia)
                {
                    return $"Você atingiu o limite diário desse procedimento conforme parametrização de restrição";
                }
                if (await _restricaoRepository.ContarPlanosArcadaRestricaoAsync(
                        plano.OdontoCod, plano.OdontoArcadaCod, item.RtcArcada, plano.SmkCod!, psv,
                        null, null, dthrIni, dthrFim) >= item.RtcQtdDia)
                {
                    return $"Você atingiu o limite diário desse procedimento conforme parametrização de restrição";
                }
            }

            // Interval counts are compared with RtcQtdLanc, not RtcQtdDia, and report the interval
            // message instead of the daily one.
            if (await _restricaoRepository.ContarPlanosArcadaRestricaoAsync(
                    plano.OdontoCod, plano.OdontoArcadaCod, item.RtcArcada, plano.SmkCod!, psv,
                    DthrIniExecI, DthrIniExecF, null, null) >= item.RtcQtdLanc)
            {
                return $"Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";
            }
            if (await _restricaoRepository.ContarPlanosArcadaRestricaoAsync(
                    plano.OdontoCod, plano.OdontoArcadaCod, item.RtcArcada, plano.SmkCod!, psv,
                    null, null, DthrFimExecI, DthrFimExecF) >= item.RtcQtdLanc)
            {
                return $"Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";
            }
            return string.Empty;
        }
        else if (tipo == 3)
        {
            // All four date bounds are passed as null, so this query carries no time window from
            // this code.
            if (await _restricaoRepository.ContarPlanosArcadaRestricaoAsync(
                    plano.OdontoCod, plano.OdontoArcadaCod, item.RtcArcada, plano.SmkCod!, psv,
                    null, null, null, null) >= item.RtcQtdLanc)
            {
                return $"Você atingiu o limite desse procedimento conforme parametrização de restrição";
            }
            return string.Empty;
        }
        // A tipo other than 1, 2 or 3 is treated as no violation.
        return string.Empty;
    }

    /// <summary>
    /// Same rules and windows as VerificarRestricaoAMAsync for "D" rows, with null passed to every
    /// count where the "M" version passes OdontoPsvCod.
    /// </summary>
    private async Task<string> VerificarRestricaoADAsync(DTOOdontoPlano plano, RtcLan item, int tipo)
    {
        var dtAgora = await _fusoHorario.ObterHoraUnidade();
        var odonto = await _restricaoRepository.BuscarOdontoAsync(plano.OdontoCod);
        _ = odonto?.OdontoPsvCod;

        if (tipo == 1)
        {
            DateTime DthrIniExecI, DthrIniExecF, DthrFimExecI, DthrFimExecF;
            // As in the "M" version, a non-positive RtcIntervalo keeps both pairs on today's
            // window without looking up a plan.
            if (item.RtcIntervalo > 0)
            {
                var plano_lote_real = await _restricaoRepository.BuscarPrimeiroPlanoArcadaPorSmkAsync(plano.OdontoArcadaCod, plano.SmkCod!);
                if (plano_lote_real != null)
                {
                    if (plano_lote_real.PlanoDthrInicioExecucao != null)
                    {
                        DthrIniExecI = plano_lote_real.PlanoDthrInicioExecucao.Value;
                        DthrIniExecF = DthrIniExecI.AddDays((double)item.RtcIntervalo!);
                    }
                    else
                    {
                        DthrIniExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                        DthrIniExecF = dtAgora;
                    }
                    if (plano_lote_real.PlanoDthrExecucao != null)
                    {
                        DthrFimExecI = plano_lote_real.PlanoDthrExecucao.Value;
                        DthrFimExecF = DthrFimExecI.AddDays((double)item.RtcIntervalo!);
                    }
                    else
                    {
                        DthrFimExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                        DthrFimExecF = dtAgora;
                    }
                }
                else
                {
                    DthrFimExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                    DthrFimExecF = dtAgora;
                    DthrIniExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                    DthrIniExecF = dtAgora;
                }
            }
            else
            {
                DthrIniExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                DthrIniExecF = dtAgora;
                DthrFimExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                DthrFimExecF = dtAgora;
            }

            // Both queries must stay below RtcQtdLanc; reaching it in either the first or the
            // second date pair returns the message.
            if (await _restricaoRepository.ContarPlanosArcadaRestricaoAsync(
                    plano.OdontoCod, plano.OdontoArcadaCod, item.RtcArcada, plano.SmkCod!, null,
                    DthrIniExecI, DthrIniExecF, null, null) >= item.RtcQtdLanc)
            {
                return $"Você atingiu o limite desse procedimento conforme parametrização de restrição";
            }
            if (await _restricaoRepository.ContarPlanosArcadaRestricaoAsync(
                    plano.OdontoCod, plano.OdontoArcadaCod, item.RtcArcada, plano.SmkCod!, null,
                    null, null, DthrFimExecI, DthrFimExecF) >= item.RtcQtdLanc)
            {
                return $"Você atingiu o limite desse procedimento conforme parametrização de restrição";
            }
            return string.Empty;
        }
        else if (tipo == 2)
        {
            // tipo 2 again applies the RtcIntervalo days to the plan dates without a positivity
            // check.
            var plano_lote_real = await _restricaoRepository.BuscarPrimeiroPlanoArcadaPorSmkAsync(plano.OdontoArcadaCod, plano.SmkCod!);
            DateTime DthrIniExecI, DthrIniExecF, DthrFimExecI, DthrFimExecF;
            if (plano_lote_real != null)
            {
                if (plano_lote_real.PlanoDthrInicioExecucao != null)
                {
                    DthrIniExecI = plano_lote_real.PlanoDthrInicioExecucao.Value;
                    DthrIniExecF = DthrIniExecI.AddDays((double)item.RtcIntervalo!);
                }
                else
                {
                    DthrIniExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                    DthrIniExecF = dtAgora;
                }
                if (plano_lote_real.PlanoDthrExecucao != null)
                {
                    DthrFimExecI = plano_lote_real.PlanoDthrExecucao.Value;
                    DthrFimExecF = DthrFimExecI.AddDays((double)item.RtcIntervalo!);
                }
                else
                {
                    DthrFimExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                    DthrFimExecF = dtAgora;
                }
            }
            else
            {
                DthrFimExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                DthrFimExecF = dtAgora;
                DthrIniExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                DthrIniExecF = dtAgora;
            }

            // The daily cap is checked across the whole calendar day and before the interval
            // limit, exactly as in the "M" version.
            if (item.RtcQtdDia > 0)
            {
                var dthrIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                var dthrFim = dthrIni.Date.Add(TimeSpan.Parse("23:59:59"));
                if (await _restricaoRepository.ContarPlanosArcadaRestricaoAsync(
                        plano.OdontoCod, plano.OdontoArcadaCod, item.RtcArcada, plano.SmkCod!, null,
                        dthrIni, dthrFim, null, null) >= item.RtcQtdDia)
                {
                    return $"Você atingiu o limite diário desse procedimento conforme parametrização de restrição";
                }
                if (await _restricaoRepository.ContarPlanosArcadaRestricaoAsync(
                        plano.OdontoCod, plano.OdontoArcadaCod, item.RtcArcada, plano.SmkCod!, null,
                        null, null, dthrIni, dthrFim) >= item.RtcQtdDia)
                {
                    return $"Você atingiu o limite diário desse procedimento conforme parametrização de restrição";
                }
            }

            // The interval limit uses the plan-based windows built above, or today's window where
            // a date or the plan is missing.
            if (await _restricaoRepository.ContarPlanosArcadaRestricaoAsync(
                    plano.OdontoCod, plano.OdontoArcadaCod, item.RtcArcada, plano.SmkCod!, null,
                    DthrIniExecI, DthrIniExecF, null, null) >= item.RtcQtdLanc)
            {
                return $"Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";
            }
            if (await _restricaoRepository.ContarPlanosArcadaRestricaoAsync(
                    plano.OdontoCod, plano.OdontoArcadaCod, item.RtcArcada, plano.SmkCod!, null,
                    null, null, DthrFimExecI, DthrFimExecF) >= item.RtcQtdLanc)
            {
                return $"Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";
            }
            return string.Empty;
        }
        else if (tipo == 3)
        {
            // The lifetime count has no date bounds and compares against RtcQtdLanc only.
            if (await _restricaoRepository.ContarPlanosArcadaRestricaoAsync(
                    plano.OdontoCod, plano.OdontoArcadaCod, item.RtcArcada, plano.SmkCod!, null,
                    null, null, null, null) >= item.RtcQtdLanc)
            {
                return $"Você atingiu o limite desse procedimento conforme parametrização de restrição";
            }
            return string.Empty;
        }
        // An unknown tipo yields no violation for "D" rows as well.
        return string.Empty;
    }
}
