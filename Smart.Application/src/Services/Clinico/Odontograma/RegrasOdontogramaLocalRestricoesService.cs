/*
 * Checks a DTOOdontoPlano against restriction rules loaded from IOdontogramaRestricaoRepository
 * and returns the first violated rule's message, or string.Empty when nothing applies.
 * ValidarAsync runs three phases in a fixed order: single-procedure rules (RtcLan), joint-list
 * groups (RtcConju), then two-procedure pairs (RestricaoSmk1/RestricaoSmk2). The first non-empty
 * message ends the whole validation. Each rule or group is routed by a profissional code, "M" or
 * "D". The "M" paths pass a psv value from the Odonto record into every count, while the "D" paths
 * pass null. Every decision compares repository counts taken over date windows built from the time
 * FusoHorario returns, and the class keeps no state beyond its two injected dependencies.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico.Odontograma;

/// <summary>
/// ValidarAsync is the only public entry point. The private methods below each handle one kind of
/// rule and report through the same empty-or-message string.
/// </summary>
public sealed class RegrasOdontogramaLocalRestricoesService
{
    /// <summary>
    /// Source of every rule lookup and every count. This class only compares the numbers it gets
    /// back against the configured limits.
    /// </summary>
    private readonly IOdontogramaRestricaoRepository _restricaoRepository;
    /// <summary>
    /// Supplies the current time through ObterHoraUnidade. Each check method asks for it again
    /// instead of sharing one value, so the phases of a single ValidarAsync call may see slightly
    /// different instants.
    /// </summary>
    private readonly FusoHorario _fusoHorario;

    /// <summary>
    /// Stores both dependencies as given.
    /// </summary>
    public RegrasOdontogramaLocalRestricoesService(
        IOdontogramaRestricaoRepository restricaoRepository,
        FusoHorario fusoHorario)
    {
        _restricaoRepository = restricaoRepository;
        _fusoHorario = fusoHorario;
    }

    /// <summary>
    /// The phases short-circuit. A message from the single-rule phase means the joint and
    /// two-procedure lookups are never queried, so an empty result means every phase ran and none
    /// fired.
    /// </summary>
    public async Task<string> ValidarAsync(DTOOdontoPlano plano)
    {
        // Single-procedure rules for this plan. Each rule is judged on its own, and the loop stops
        // at the first one that yields a message.
        var rtc = await _restricaoRepository.BuscarLocalRestricaoAsync(plano);
        if (rtc.Count > 0)
        {
            foreach (var item in rtc)
            {
                // rtc is passed along with item, but the dispatch only reads item's fields.
                var retorno = await LocalRestricaoAsync(plano, rtc, item);
                if (!string.IsNullOrEmpty(retorno))
                {
                    return retorno;
                }
            }
        }

        // The lookup returns a pair. This phase runs only when the first list has entries, and it
        // then walks the RtcConju groups in the second list one at a time.
        var conjuntos = await _restricaoRepository.BuscarLocalConjuntoAsync(plano);
        if (conjuntos.Item1.Count > 0)
        {
            foreach (var conju in conjuntos.Item2)
            {
                var retorno = await ValidaRestConjuLocalAsync(conju, plano);
                if (!string.IsNullOrEmpty(retorno))
                {
                    return retorno;
                }
            }
        }

        // First-side and second-side entries come back together. The phase runs when either list
        // has entries, and both are handed over so each side can be checked against its partners.
        var dois = await _restricaoRepository.BuscarLCDoisProcedimentosAsync(plano);
        if (dois.Item1.Count > 0 || dois.Item2.Count > 0)
        {
            var retorno = await LocalRCDoisPAsync(plano, dois.Item1, dois.Item2);
            if (!string.IsNullOrEmpty(retorno))
            {
                return retorno;
            }
        }

        // Reached only when no phase produced a message.
        return string.Empty;
    }

    /// <summary>
    /// Routes a single rule by RtcProfissional: "M" goes to the path that also filters by psv, and
    /// "D" to the path that does not. Any other code, including null, matches the discard and
    /// leaves the rule unchecked.
    /// </summary>
    private async Task<string> LocalRestricaoAsync(DTOOdontoPlano plano, List<RtcLan> rtc, RtcLan item)
    {
        return item.RtcProfissional switch
        {
            "M" => await VerificarRestricaoLocalMAsync(plano, item, item.RtcTipo),
            "D" => await VerificarRestricaoLocalDAsync(plano, item, item.RtcTipo),
            _ => string.Empty
        };
    }

    /// <summary>
    /// Builds two windows of equal length from the first plan returned by buscarPlano. It returns
    /// (execIni, vigenciaIni, execFim, vigenciaFim): the first start, that start plus intervalo
    /// days, the second start, and that start plus intervalo days. Example: intervalo 30 with a
    /// first start at midnight of day D gives a first window of D to D+30. Callers deconstruct this
    /// tuple by position under their own names, so this order decides which window each count
    /// receives.
    /// </summary>
    private async Task<(DateTime execIni, DateTime vigenciaIni, DateTime execFim, DateTime vigenciaFim)> ObterIntervalosLocalAsync(
        Func<Task<OdontoPlano?>> buscarPlano,
        int? intervalo,
        DateTime dtAgora)
    {
        // A null intervalo compares false here, as do zero and negative values, so all of them
        // skip the lookup.
        if (intervalo > 0)
        {
            // The lookup is deferred through the delegate so it runs only when an interval is
            // configured. Callers pass the local, sextante or hemiarco lookup.
            var obj = await buscarPlano();
            if (obj != null)
            {
                // TimeSpan.Parse("00:00:00") is a zero span, so this fallback is simply today's
                // midnight.
                var execIni = obj.PlanoDthrInicioExecucao ?? dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                var vigenciaIni = execIni.AddDays(intervalo.GetValueOrDefault());
                var execFim = obj.PlanoDthrExecucao ?? dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                var vigenciaFim = execFim.AddDays(intervalo.GetValueOrDefault());
                return (execIni, vigenciaIni, execFim, vigenciaFim);
            }
        }

        // With no interval, or when no earlier plan is found, both windows become today's midnight
        // up to the current time, so the rule only counts what was recorded today.
        var dthrIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
        return (dthrIni, dtAgora, dthrIni, dtAgora);
    }

    /// <summary>
    /// Checks one "M" rule. Tipo 1 and tipo 2 apply windowed limits against RtcQtdLanc, and tipo 2
    /// adds an optional daily cap RtcQtdDia. Tipo 3 counts without dates. Any other tipo passes
    /// with an empty result.
    /// </summary>
    private async Task<string> VerificarRestricaoLocalMAsync(DTOOdontoPlano plano, RtcLan item, int tipo)
    {
        // Taken once here and shared by every window built in this call.
        var dtAgora = await _fusoHorario.ObterHoraUnidade();

        var odonto = await _restricaoRepository.BuscarOdontoAsync(plano.OdontoCod);
        // psv becomes 0 when no Odonto record is found or its OdontoPsvCod is null, and that 0 is
        // still passed to every count below.
        var psv = odonto?.OdontoPsvCod ?? 0;

        if (tipo == 1)
        {
            // Deconstruction is positional. vigenciaIni and vigenciaFim receive the first start
            // and that start plus the interval. execIni and execFim receive the second start and
            // that start plus the interval. With no interval, both pairs are midnight to now.
            var (vigenciaIni, vigenciaFim, execIni, execFim) = await ObterIntervalosLocalAsync(
                () => _restricaoRepository.BuscarPrimeiroPlanoLocalPorSmkAsync(plano.OdontoLocalCod, plano.SmkCod),
                item.RtcIntervalo,
                dtAgora);

            // This count fills only the first date pair, with the window from the first start. The
            // next count fills only the second pair.
            var contarVigencia = await _restricaoRepository.ContarPlanosLocalRestricaoAsync(
                plano.OdontoCod,
                plano.OdontoLocalCod,
                plano.SmkCod,
                psv,
                vigenciaIni,
                vigenciaFim,
                null,
                null,
                false);

            // Reaching the limit blocks, not just exceeding it. With RtcQtdLanc 2 and two plans
            // already counted, the new plan is refused.
            if (contarVigencia >= item.RtcQtdLanc)
            {
                return "Você atingiu o limite desse procedimento conforme parametrização de restrição";
            }

            // The same limit is checked against the second window through the second date pair,
            // and either count alone can block.
            var contarExec = await _restricaoRepository.ContarPlanosLocalRestricaoAsync(
                plano.OdontoCod,
                plano.OdontoLocalCod,
                plano.SmkCod,
                psv,
                null,
                null,
                execIni,
                execFim,
                false);

            if (contarExec >= item.RtcQtdLanc)
            {
                return "Você atingiu o limite desse procedimento conforme parametrização de restrição";
            }

            // Both counts are below RtcQtdLanc.
            return string.Empty;
        }

        if (tipo == 2)
        {
            // The names differ from tipo 1. execFimObj gets the first start, execIniObj gets that
            // start plus the interval, vigenciaIni gets the second start, and vigenciaFim gets
            // that start plus the interval. The earlier plan comes from the hemiarco lookup.
            var (execFimObj, execIniObj, vigenciaIni, vigenciaFim) = await ObterIntervalosLocalAsync(
                () => _restricaoRepository.BuscarPrimeiroPlanoHemiarcoPorSmkAsync(
                    plano.OdontoHemiarcoCod!,
                    plano.SmkCod),
                item.RtcIntervalo,
                dtAgora);

            // After these two copies, execFim holds the earlier date and execIni the later one.
            // The interval count below passes them as (execFim, execIni), which gives a
            // start-to-end window.
            var execIni = execIniObj;
            var execFim = execFimObj;

            // The daily cap applies only when RtcQtdDia is set and positive. Null or zero skips
            // straight to the interval checks.
            if (item.RtcQtdDia is not null && item.RtcQtdDia > 0)
            {
                // A whole-day window from midnight to 23:59:59 of the current day. Unlike the
                // other windows, it reaches past the current time.
                var dthrIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                var dthrFim = dthrIni.Date.Add(TimeSpan.Parse("23:59:59"));

                // The daily count goes in the first date pair, and the next one in the second.
                // Either reaching RtcQtdDia blocks: with RtcQtdDia 1 and one plan already today,
                // the new plan is refused.
                var contarDiaVigencia = await _restricaoRepository.ContarPlanosLocalRestricaoAsync(
                    plano.OdontoCod,
                    plano.OdontoLocalCod,
                    plano.SmkCod,
                    psv,
                    dthrIni,
                    dthrFim,
                    null,
                    null,
                    false);

                if (contarDiaVigencia >= item.RtcQtdDia)
                {
                    // The daily messages differ from the interval messages below, so the text
                    // shows which limit fired.
                    return "Você atingiu o limite diário desse procedimento conforme parametrização de restrição";
                }

                var contarDiaExec = await _restricaoRepository.ContarPlanosLocalRestricaoAsync(
                    plano.OdontoCod,
                    plano.OdontoLocalCod,
                    plano.SmkCod,
                    psv,
                    null,
                    null,
                    dthrIni,
                    dthrFim,
                    false);

                if (contarDiaExec >= item.RtcQtdDia)
                {
                    return "Você atingiu o limite diário desse procedimento conforme parametrização de restrição";
                }
            }

            // Interval check in the first date pair, from the first start to that start plus the
            // interval, or midnight to now without an interval.
            var contarExec = await _restricaoRepository.ContarPlanosLocalRestricaoAsync(
                plano.OdontoCod,
                plano.OdontoLocalCod,
                plano.SmkCod,
                psv,
                execFim,
                execIni,
                null,
                null,
                false);

            if (contarExec >= item.RtcQtdLanc)
            {
                return "Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";
            }

            // Second window, from the helper's second start to that start plus the interval,
            // passed in the second date pair.
            var contarVigencia = await _restricaoRepository.ContarPlanosLocalRestricaoAsync(
                plano.OdontoCod,
                plano.OdontoLocalCod,
                plano.SmkCod,
                psv,
                null,
                null,
                vigenciaIni,
                vigenciaFim,
                false);

            if (contarVigencia >= item.RtcQtdLanc)
            {
                return "Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";
            }

            // Neither the daily cap nor either interval count reached its limit.
            return string.Empty;
        }

        // Tipo 3 passes null for all four dates and instead picks the count with the isExecucao
        // and isSimultaneo flags. Each of the two counts is compared against RtcQtdLanc on its
        // own.
        if (tipo == 3)
        {
            var contarExec = await _restricaoRepository.ContarPlanosLocalRestricaoAsync(
                plano.OdontoCod,
                plano.OdontoLocalCod,
                plano.SmkCod,
                psv,
                null,
                null,
                null,
                null,
                isExecucao: true,
                isSimultaneo: false);

            if (contarExec >= item.RtcQtdLanc)
            {
                return "Você atingiu o limite desse procedimento conforme parametrização de restrição";
            }

            var contarSimul = await _restricaoRepository.ContarPlanosLocalRestricaoAsync(
                plano.OdontoCod,
                plano.OdontoLocalCod,
                plano.SmkCod,
                psv,
                null,
                null,
                null,
                null,
                isExecucao: false,
                isSimultaneo: true);

            if (contarSimul >= item.RtcQtdLanc)
            {
                return "Você atingiu o limite desse procedimento conforme parametrização de restrição";
            }
        }

        // Reached by tipo 3 when both counts are under the limit, and by any tipo other than 1, 2
        // or 3.
        return string.Empty;
    }

    /// <summary>
    /// Mirrors the "M" path with two differences: there is no Odonto lookup, so psv is null in
    /// every count, and tipo 1 takes its earlier plan from the sextante lookup instead of the
    /// location lookup.
    /// </summary>
    private async Task<string> VerificarRestricaoLocalDAsync(DTOOdontoPlano plano, RtcLan item, int tipo)
    {
        var dtAgora = await _fusoHorario.ObterHoraUnidade();

        if (tipo == 1)
        {
            // Same positional mapping as the "M" tipo 1 branch. The vigencia pair spans the first
            // start to that start plus the interval, and the exec pair spans the second start to
            // that start plus the interval.
            var (vigenciaIni, vigenciaFim, execIni, execFim) = await ObterIntervalosLocalAsync(
                () => _restricaoRepository.BuscarPrimeiroPlanoSextantePorSmkAsync(
                    plano.OdontoSextanteCod,
                    plano.SmkCod),
                item.RtcIntervalo,
                dtAgora);

            // null in the psv position is the only difference from the matching "M" count.
            var contarVigencia = await _restricaoRepository.ContarPlanosLocalRestricaoAsync(
                plano.OdontoCod,
                plano.OdontoLocalCod,
                plano.SmkCod,
                null,
                vigenciaIni,
                vigenciaFim,
                null,
                null,
                false);

            if (contarVigencia >= item.RtcQtdLanc)
            {
                return "Você atingiu o limite desse procedimento conforme parametrização de restrição";
            }

            var contarExec = await _restricaoRepository.ContarPlanosLocalRestricaoAsync(
                plano.OdontoCod,
                plano.OdontoLocalCod,
                plano.SmkCod,
                null,
                null,
                null,
                execIni,
                execFim,
                false);

            if (contarExec >= item.RtcQtdLanc)
            {
                return "Você atingiu o limite desse procedimento conforme parametrização de restrição";
            }

            return string.Empty;
        }

        if (tipo == 2)
        {
            // Here the names already land in the order the counts need. execFim is the first start
            // and execIni is that start plus the interval, so passing (execFim, execIni) below
            // gives start to end without the extra copies the "M" branch makes.
            var (execFim, execIni, vigenciaIni, vigenciaFim) = await ObterIntervalosLocalAsync(
                () => _restricaoRepository.BuscarPrimeiroPlanoHemiarcoPorSmkAsync(
                    plano.OdontoHemiarcoCod!,
                    plano.SmkCod),
                item.RtcIntervalo,
                dtAgora);

            // Same optional daily cap as the "M" path: the whole current day, checked through both
            // date pairs, against RtcQtdDia.
            if (item.RtcQtdDia is not null && item.RtcQtdDia > 0)
            {
                var dthrIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                var dthrFim = dthrIni.Date.Add(TimeSpan.Parse("23:59:59"));

                var contarDiaVigencia = await _restricaoRepository.ContarPlanosLocalRestricaoAsync(
                    plano.OdontoCod,
                    plano.OdontoLocalCod,
                    plano.SmkCod,
                    null,
                    dthrIni,
                    dthrFim,
                    null,
                    null,
                    false);

                if (contarDiaVigencia >= item.RtcQtdDia)
                {
                    return "Você atingiu o limite diário desse procedimento conforme parametrização de restrição";
                }

                var contarDiaExec = await _restricaoRepository.ContarPlanosLocalRestricaoAsync(
                    plano.OdontoCod,
                    plano.OdontoLocalCod,
                    plano.SmkCod,
                    null,
                    null,
                    null,
                    dthrIni,
                    dthrFim,
                    false);

                if (contarDiaExec >= item.RtcQtdDia)
                {
                    return "Você atingiu o limite diário desse procedimento conforme parametrização de restrição";
                }
            }

            // Interval count over the first window in the first date pair, with psv null.
            var contarExec = await _restricaoRepository.ContarPlanosLocalRestricaoAsync(
                plano.OdontoCod,
                plano.OdontoLocalCod,
                plano.SmkCod,
                null,
                execFim,
                execIni,
                null,
                null,
                false);

            if (contarExec >= item.RtcQtdLanc)
            {
                return "Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";
            }

            // Second window, from the second start to that start plus the interval, in the second
            // date pair.
            var contarVigencia = await _restricaoRepository.ContarPlanosLocalRestricaoAsync(
                plano.OdontoCod,
                plano.OdontoLocalCod,
                plano.SmkCod,
                null,
                null,
                null,
                vigenciaIni,
                vigenciaFim,
                false);

            if (contarVigencia >= item.RtcQtdLanc)
            {
                return "Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";
            }

            return string.Empty;
        }

        // Date-free counts selected by the flags, with psv null, each compared against RtcQtdLanc.
        if (tipo == 3)
        {
            var contarExec = await _restricaoRepository.ContarPlanosLocalRestricaoAsync(
                plano.OdontoCod,
                plano.OdontoLocalCod,
                plano.SmkCod,
                null,
                null,
                null,
                null,
                null,
                isExecucao: true,
                isSimultaneo: false);

            if (contarExec >= item.RtcQtdLanc)
            {
                return "Você atingiu o limite desse procedimento conforme parametrização de restrição";
            }

            var contarSimul = await _restricaoRepository.ContarPlanosLocalRestricaoAsync(
                plano.OdontoCod,
                plano.OdontoLocalCod,
                plano.SmkCod,
                null,
                null,
                null,
                null,
                null,
                isExecucao: false,
                isSimultaneo: true);

            if (contarSimul >= item.RtcQtdLanc)
            {
                return "Você atingiu o limite desse procedimento conforme parametrização de restrição";
            }
        }

        // Any tipo other than 1, 2 or 3 lands here unchecked.
        return string.Empty;
    }

    /// <summary>
    /// Routes a joint-list group by RtcConjuProfissional in the same way single rules are routed.
    /// "M" includes psv, "D" passes null, and any other value passes with an empty result.
    /// </summary>
    private async Task<string> ValidaRestConjuLocalAsync(RtcConju conju, DTOOdontoPlano plano)
    {
        return conju.RtcConjuProfissional switch
        {
            "M" => await ResConjuLocalMAsync(conju, plano),
            "D" => await ResConjuLocalDAsync(conju, plano),
            _ => string.Empty
        };
    }

    /// <summary>
    /// Checks a joint-list group against plans from today's midnight up to now. RtcConjuBloq "S"
    /// counts the whole group's code list at once, and "N" counts each code separately. Any count
    /// above zero blocks, because unlike single rules there is no quantity limit. Any other
    /// RtcConjuBloq value walks the loop without querying.
    /// </summary>
    private async Task<string> ResConjuLocalMAsync(RtcConju conju, DTOOdontoPlano plano)
    {
        var dtAgora = await _fusoHorario.ObterHoraUnidade();

        var odonto = await _restricaoRepository.BuscarOdontoAsync(plano.OdontoCod);
        // Same psv rule as the single-rule path: 0 when no Odonto record or no OdontoPsvCod is
        // found.
        var psv = odonto?.OdontoPsvCod ?? 0;

        // This window stops at the current time, unlike the whole-day window of the single-rule
        // daily cap.
        var dthrIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
        var fechaActual = dtAgora;

        // The group's procedure codes. An empty group cannot block anything, so it returns at
        // once.
        var listaSmk = await _restricaoRepository.BuscarLocalConjuntoPorConjuIdAsync(conju.RtcConjuId);

        if (listaSmk.Count == 0)
        {
            return string.Empty;
        }

        // Every code in the group joined with commas, empty ones included, for the "S" branch.
        // Codes "10" and "20" give "10,20". A null or empty code adds an empty segment, as in
        // "10,,20".
        var lista = string.Join(",", listaSmk.Select(x => x.RtcConjuSmk1));
        foreach (var smkCod in listaSmk.Select(x => x.RtcConjuSmk1))
        {
            // Empty codes are skipped here, although they stay in the joined list.
            if (string.IsNullOrEmpty(smkCod))
            {
                continue;
            }

            if (conju.RtcConjuBloq == "S")
            {
                // The whole list is passed with the fourth argument true, where the per-code
                // branch passes false. The last argument selects the first of the two counts here
                // and the second (false) just below.
                var vigencia = await _restricaoRepository.ContarPlanosLocalConjuntoAsync(
                    plano.OdontoCod,
                    plano.OdontoLocalCod,
                    lista,
                    true,
                    psv,
                    dthrIni,
                    fechaActual,
                    true);

                // A single matching plan today is enough to block.
                if (vigencia > 0)
                {
                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                }

                var execucao = await _restricaoRepository.ContarPlanosLocalConjuntoAsync(
                    plano.OdontoCod,
                    plano.OdontoLocalCod,
                    lista,
                    true,
                    psv,
                    dthrIni,
                    fechaActual,
                    false);

                if (execucao > 0)
                {
                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                }
                // The count took the whole list; the other codes would repeat it.
                break;
            }
            else if (conju.RtcConjuBloq == "N")
            {
                // "N" issues two queries for each non-empty code and returns at the first code
                // that has a match.
                var vigencia = await _restricaoRepository.ContarPlanosLocalConjuntoAsync(
                    plano.OdontoCod,
                    plano.OdontoLocalCod,
                    smkCod,
                    false,
                    psv,
                    dthrIni,
                    fechaActual,
                    true);

                if (vigencia > 0)
                {
                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                }

                var execucao = await _restricaoRepository.ContarPlanosLocalConjuntoAsync(
                    plano.OdontoCod,
                    plano.OdontoLocalCod,
                    smkCod,
                    false,
                    psv,
                    dthrIni,
                    fechaActual,
                    false);

                if (execucao > 0)
                {
                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                }
            }
        }

        // Reached when no count matched, when every code was empty, or when RtcConjuBloq was
        // neither "S" nor "N".
        return string.Empty;
    }

    /// <summary>
    /// Same logic as ResConjuLocalMAsync without the Odonto lookup: the psv argument is null in
    /// every count.
    /// </summary>
    private async Task<string> ResConjuLocalDAsync(RtcConju conju, DTOOdontoPlano plano)
    {
        var dtAgora = await _fusoHorario.ObterHoraUnidade();

        var dthrIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
        var fechaActual = dtAgora;

        var listaSmk = await _restricaoRepository.BuscarLocalConjuntoPorConjuIdAsync(conju.RtcConjuId);

        if (listaSmk.Count == 0)
        {
            return string.Empty;
        }

        // Same joined list as the "M" path. The "S" branch queries it once at the first non-empty
        // code and then leaves the loop.
        var lista = string.Join(",", listaSmk.Select(x => x.RtcConjuSmk1));
        foreach (var smkCod in listaSmk.Select(x => x.RtcConjuSmk1))
        {
            if (string.IsNullOrEmpty(smkCod))
            {
                continue;
            }

            if (conju.RtcConjuBloq == "S")
            {
                // Whole-list count with the fourth argument true and psv null, first with the last
                // argument true and then false.
                var vigencia = await _restricaoRepository.ContarPlanosLocalConjuntoAsync(
                    plano.OdontoCod,
                    plano.OdontoLocalCod,
                    lista,
                    true,
                    null,
                    dthrIni,
                    fechaActual,
                    true);

                if (vigencia > 0)
                {
                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                }

                var execucao = await _restricaoRepository.ContarPlanosLocalConjuntoAsync(
                    plano.OdontoCod,
                    plano.OdontoLocalCod,
                    lista,
                    true,
                    null,
                    dthrIni,
                    fechaActual,
                    false);

                if (execucao > 0)
                {
                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                }
                // The count took the whole list; the other codes would repeat it.
                break;
            }
            else if (conju.RtcConjuBloq == "N")
            {
                // Per-code count with the fourth argument false and psv null. Any match returns
                // the joint-restriction message.
                var vigencia = await _restricaoRepository.ContarPlanosLocalConjuntoAsync(
                    plano.OdontoCod,
                    plano.OdontoLocalCod,
                    smkCod,
                    false,
                    null,
                    dthrIni,
                    fechaActual,
                    true);

                if (vigencia > 0)
                {
                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                }

                var execucao = await _restricaoRepository.ContarPlanosLocalConjuntoAsync(
                    plano.OdontoCod,
                    plano.OdontoLocalCod,
                    smkCod,
                    false,
                    null,
                    dthrIni,
                    fechaActual,
                    false);

                if (execucao > 0)
                {
                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                }
            }
        }

        // No code of the group had a plan today, or the RtcConjuBloq value selected neither
        // branch.
        return string.Empty;
    }

    /// <summary>
    /// Handles two-procedure restrictions. Each entry in smk1 is checked only when its group has
    /// second-side entries, and each entry in smk2 only when its group has first-side entries. The
    /// counts use each partner's RtcConjuSmk within today's window, midnight to now.
    /// </summary>
    private async Task<string> LocalRCDoisPAsync(DTOOdontoPlano plano, List<RestricaoSmk1> smk1, List<RestricaoSmk2> smk2)
    {
        // Taken once, so both passes below share the same midnight-to-now window.
        var dtAgora = await _fusoHorario.ObterHoraUnidade();

        var dthrHjIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
        var dthrHjFim = dtAgora;

        var odonto = await _restricaoRepository.BuscarOdontoAsync(plano.OdontoCod);
        // psv is used only in groups whose profissional is "M". "D" groups pass null instead.
        var psv = odonto?.OdontoPsvCod ?? 0;

        if (smk1.Count > 0)
        {
            foreach (var item in smk1)
            {
                // Partners on the second side of the same group. A first-side entry with no
                // partners is skipped.
                var rest = await _restricaoRepository.BuscarRestricaoSmk2PorConjuIdAsync(item.RtcConjuId);
                if (rest.Count > 0)
                {
                    // Fetched once per entry, not per partner. A value other than "M" or "D" means
                    // the partner rows are walked without any query.
                    var profissional = await _restricaoRepository.BuscarProfissionalConjuntoAsync(item.RtcConjuId);
                    // The counts run once per partner row in rest.
                    foreach (var i in rest)
                    {
                        if (profissional == "M")
                        {
                            // Every count here passes false in the fifth argument. The last
                            // argument is true for the first count and false for the second,
                            // giving two counts per partner, each blocking on any match.
                            var vigencia = await _restricaoRepository.ContarPlanosLocalDoisProcedimentosAsync(
                                plano.OdontoCod,
                                plano.OdontoLocalCod,
                                i.RtcConjuSmk,
                                psv,
                                false,
                                dthrHjIni,
                                dthrHjFim,
                                true);

                            if (vigencia > 0)
                            {
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                            }

                            var execucao = await _restricaoRepository.ContarPlanosLocalDoisProcedimentosAsync(
                                plano.OdontoCod,
                                plano.OdontoLocalCod,
                                i.RtcConjuSmk,
                                psv,
                                false,
                                dthrHjIni,
                                dthrHjFim,
                                false);

                            if (execucao > 0)
                            {
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                            }
                        }
                        else if (profissional == "D")
                        {
                            // Same pair of counts as the "M" branch, with psv null.
                            var vigencia = await _restricaoRepository.ContarPlanosLocalDoisProcedimentosAsync(
                                plano.OdontoCod,
                                plano.OdontoLocalCod,
                                i.RtcConjuSmk,
                                null,
                                false,
                                dthrHjIni,
                                dthrHjFim,
                                true);

                            if (vigencia > 0)
                            {
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                            }

                            var execucao = await _restricaoRepository.ContarPlanosLocalDoisProcedimentosAsync(
                                plano.OdontoCod,
                                plano.OdontoLocalCod,
                                i.RtcConjuSmk,
                                null,
                                false,
                                dthrHjIni,
                                dthrHjFim,
                                false);

                            if (execucao > 0)
                            {
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                            }
                        }
                    }
                }
            }
        }

        // Mirrored pass: each second-side entry is checked against its group's first-side rows. It
        // runs only after the first pass found nothing, and it is the only pass when smk1 is
        // empty.
        if (smk2.Count > 0)
        {
            foreach (var item in smk2)
            {
                var rest = await _restricaoRepository.BuscarRestricaoSmk1PorConjuIdAsync(item.RtcConjuId);
                if (rest.Count > 0)
                {
                    var profissional = await _restricaoRepository.BuscarProfissionalConjuntoAsync(item.RtcConjuId);
                    // One pair of counts per first-side partner row, as in the loop above.
                    foreach (var h in rest)
                    {
                        if (profissional == "M")
                        {
                            var vigencia = await _restricaoRepository.ContarPlanosLocalDoisProcedimentosAsync(
                                plano.OdontoCod,
                                plano.OdontoLocalCod,
                                h.RtcConjuSmk,
                                psv,
                                false,
                                dthrHjIni,
                                dthrHjFim,
                                true);

                            if (vigencia > 0)
                            {
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                            }

                            var execucao = await _restricaoRepository.ContarPlanosLocalDoisProcedimentosAsync(
                                plano.OdontoCod,
                                plano.OdontoLocalCod,
                                h.RtcConjuSmk,
                                psv,
                                false,
                                dthrHjIni,
                                dthrHjFim,
                                false);

                            if (execucao > 0)
                            {
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                            }
                        }
                        else if (profissional == "D")
                        {
                            // "D" groups again pass null for psv.
                            var vigencia = await _restricaoRepository.ContarPlanosLocalDoisProcedimentosAsync(
                                plano.OdontoCod,
                                plano.OdontoLocalCod,
                                h.RtcConjuSmk,
                                null,
                                false,
                                dthrHjIni,
                                dthrHjFim,
                                true);

                            if (vigencia > 0)
                            {
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                            }

                            var execucao = await _restricaoRepository.ContarPlanosLocalDoisProcedimentosAsync(
                                plano.OdontoCod,
                                plano.OdontoLocalCod,
                                h.RtcConjuSmk,
                                null,
                                false,
                                dthrHjIni,
                                dthrHjFim,
                                false);

                            if (execucao > 0)
                            {
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                            }
                        }
                    }
                }
            }
        }

        // No partner in either direction had a plan in today's window.
        return string.Empty;
    }
}
