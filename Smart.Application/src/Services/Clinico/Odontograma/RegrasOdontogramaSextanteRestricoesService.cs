/*
 * Decides whether a sextant-level dental plan entry may be recorded by checking configured
 * restrictions. It returns the first Portuguese error message that applies, or an empty string
 * when every check passes. ValidarAsync runs three stages in a fixed order (per-procedure quantity
 * limits, set restrictions, then paired-procedure restrictions) and stops at the first failure.
 * Each stage loads its rules from the restriction repository and branches on the professional code
 * "M" or "D". The "M" paths pass the tooth's PSV code to the counting queries, while the "D" paths
 * pass null there. All date windows are built from the unit's current time read from FusoHorario,
 * and no state is kept between calls.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico.Odontograma;

/// <summary>
/// Stateless apart from its two injected collaborators, so one instance can serve concurrent
/// validations as long as those collaborators allow it.
/// </summary>
public sealed class RegrasOdontogramaSextanteRestricoesService
{
    /// <summary>
    /// Supplies the restriction rules, the origin plans and every count of existing plans; all
    /// decisions here compare those counts against rule limits.
    /// </summary>
    private readonly IOdontogramaRestricaoRepository _restricaoRepository;
    /// <summary>
    /// Source of "now" for every window; each check method reads it separately, so the stages may
    /// see slightly different times.
    /// </summary>
    private readonly FusoHorario _fusoHorario;

    public RegrasOdontogramaSextanteRestricoesService(
        IOdontogramaRestricaoRepository restricaoRepository,
        FusoHorario fusoHorario)
    {
        _restricaoRepository = restricaoRepository;
        _fusoHorario = fusoHorario;
    }

    /// <summary>
    /// Callers treat an empty result as success and any other value as a message to show. Within
    /// each stage, rules are checked in the order the repository returns them, so that order
    /// decides which message appears when several rules fail.
    /// </summary>
    public async Task<string> ValidarAsync(DTOOdontoPlano plano)
    {
        var rtc = await _restricaoRepository.BuscarSextanteRestricaoAsync(plano);

        if (rtc.Count > 0)
        {
            foreach (var item in rtc)
            {
                var erro = await SextanteRestricaoAsync(plano, rtc, item);
                // The first failing rule ends validation; later rules and later stages are not
                // evaluated.
                if (!string.IsNullOrEmpty(erro)) return erro;
            }
        }

        var (conjuSmk, conjunto) = await _restricaoRepository.BuscarSextanteConjuntoAsync(plano);
        // Set checks are gated on conjuSmk having entries but iterate conjunto. An empty conjuSmk
        // therefore skips this stage even if conjunto has entries.
        if (conjuSmk.Count > 0)
        {
            foreach (var item in conjunto)
            {
                var erro = await ValidaRestConjuSAsync(item, plano);
                if (!string.IsNullOrEmpty(erro)) return erro;
            }
        }

        var (smk1, smk2) = await _restricaoRepository.BuscarSCDoisProcedimentosAsync(plano);
        // Either list alone is enough to run the paired check, because SextanteRCDoisPAsync checks
        // each direction independently.
        if (smk1.Count > 0 || smk2.Count > 0)
        {
            var erro = await SextanteRCDoisPAsync(plano, smk1, smk2);
            if (!string.IsNullOrEmpty(erro)) return erro;
        }

        return string.Empty;
    }

    /// <summary>
    /// An RtcProfissional other than "M" or "D" (including null) makes the rule pass silently.
    /// </summary>
    private async Task<string> SextanteRestricaoAsync(DTOOdontoPlano plano, List<RtcLan> rtc, RtcLan item)
    {
        return item.RtcProfissional switch
        {
            "M" => await VerificarRestricaoSMAsync(plano, item, item.RtcTipo),
            "D" => await VerificarRestricaoSDAsync(plano, item, item.RtcTipo),
            _ => string.Empty
        };
    }

    /// <summary>
    /// Builds two windows that each last RtcIntervalo days: one starting at the origin plan's
    /// execution start, one starting at its execution time. Example: RtcIntervalo = 30 and an
    /// origin plan that started execution at day D 10:00 gives iniExecIni = D 10:00 and iniExecFim
    /// = D+30 10:00.
    /// </summary>
    private async Task<(DateTime iniExecIni, DateTime iniExecFim, DateTime execIni, DateTime execFim)> ObterIntervalosSextanteAsync(
        DTOOdontoPlano plano, RtcLan item, int tipo, DateTime dtAgora)
    {
        // Today's midnight in the unit's time zone, used as the default start of every window.
        var defIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
        if (item.RtcIntervalo > 0)
        {
            // Rule type 2 anchors on the first plan in the same hemiarch; any other type anchors
            // on the first plan in the same sextant. Both lookups filter by the procedure code.
            var planoOrigem = tipo == 2
                ? await _restricaoRepository.BuscarPrimeiroPlanoHemiarcoPorSmkAsync(plano.OdontoHemiarcoCod, plano.SmkCod)
                : await _restricaoRepository.BuscarPrimeiroPlanoSextantePorSmkAsync(plano.OdontoSextanteCod, plano.SmkCod);

            if (planoOrigem != null)
            {
                // A missing timestamp on the origin plan falls back to today's midnight, so the
                // window then runs from midnight for RtcIntervalo days.
                var iniExecIni = planoOrigem.PlanoDthrInicioExecucao ?? dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                var iniExecFim = iniExecIni.AddDays(item.RtcIntervalo.GetValueOrDefault());
                var execIni = planoOrigem.PlanoDthrExecucao ?? dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                var execFim = execIni.AddDays(item.RtcIntervalo.GetValueOrDefault());
                return (iniExecIni, iniExecFim, execIni, execFim);
            }
        }

        // With no interval configured, or no origin plan found, both windows collapse to today
        // from midnight up to now.
        return (defIni, dtAgora, defIni, dtAgora);
    }

    /// <summary>
    /// Uses the tipo argument to choose the check, while the windows are computed from
    /// item.RtcTipo; the dispatcher passes the same value for both.
    /// </summary>
    private async Task<string> VerificarRestricaoSMAsync(DTOOdontoPlano plano, RtcLan item, int tipo)
    {
        var dtAgora = await _fusoHorario.ObterHoraUnidade();
        var odonto = await _restricaoRepository.BuscarOdontoAsync(plano.OdontoCod);
        // A missing tooth record or a null PSV code both become 0, and that 0 is still passed to
        // the counts instead of null.
        int psv = odonto?.OdontoPsvCod ?? 0;
        var (iniExecIni, iniExecFim, execIni, execFim) =
            await ObterIntervalosSextanteAsync(plano, item, item.RtcTipo, dtAgora);

        // Type 1 caps the total number of plans within the interval windows. Each window is
        // counted once, through the abs parameters and then through the cfg parameters.
        if (tipo == 1)
        {
            var qtdAbs = await _restricaoRepository.ContarPlanosSextanteRestricaoAsync(plano.OdontoCod, plano.OdontoSextanteCod, item.RtcSextante, plano.SmkCod, psv, absIni: iniExecIni, absFim: iniExecFim, cfgIni: null, cfgFim: null);
            // The comparison is >=, so RtcQtdLanc = 2 with 2 existing plans blocks: at most
            // RtcQtdLanc plans may already exist before a new one is refused.
            if (qtdAbs >= item.RtcQtdLanc)
                return "Você atingiu o limite desse procedimento conforme parametrização de restrição";

            var qtdCfg = await _restricaoRepository.ContarPlanosSextanteRestricaoAsync(plano.OdontoCod, plano.OdontoSextanteCod, item.RtcSextante, plano.SmkCod, psv, absIni: null, absFim: null, cfgIni: execIni, cfgFim: execFim);
            if (qtdCfg >= item.RtcQtdLanc)
                return "Você atingiu o limite desse procedimento conforme parametrização de restrição";

            return string.Empty;
        }

        // Type 2 applies an optional daily cap first, then the same interval cap as type 1, but
        // with a message about the interval in months.
        if (tipo == 2)
        {
            // A daily quantity of zero or less turns the daily check off entirely.
            if (item.RtcQtdDia > 0)
            {
                var dthrIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                // The day window runs from 00:00:00 to 23:59:59 of the unit's current date,
                // independent of the interval windows.
                var dthrFim = dthrIni.Date.Add(TimeSpan.Parse("23:59:59"));

                var qtdAbs = await _restricaoRepository.ContarPlanosSextanteRestricaoAsync(plano.OdontoCod, plano.OdontoSextanteCod, item.RtcSextante, plano.SmkCod, psv, absIni: dthrIni, absFim: dthrFim, cfgIni: null, cfgFim: null);
                if (qtdAbs >= item.RtcQtdDia)
                    return "Você atingiu o limite diário desse procedimento conforme parametrização de restrição";

                var qtdCfg = await _restricaoRepository.ContarPlanosSextanteRestricaoAsync(plano.OdontoCod, plano.OdontoSextanteCod, item.RtcSextante, plano.SmkCod, psv, absIni: null, absFim: null, cfgIni: dthrIni, cfgFim: dthrFim);
                if (qtdCfg >= item.RtcQtdDia)
                    return "Você atingiu o limite diário desse procedimento conforme parametrização de restrição";
            }

            // Reuses the interval windows from ObterIntervalosSextanteAsync; with no interval or
            // no origin plan, this counts only today's plans up to now.
            var qtdMesAbs = await _restricaoRepository.ContarPlanosSextanteRestricaoAsync(plano.OdontoCod, plano.OdontoSextanteCod, item.RtcSextante, plano.SmkCod, psv, absIni: iniExecIni, absFim: iniExecFim, cfgIni: null, cfgFim: null);
            if (qtdMesAbs >= item.RtcQtdLanc)
                return "Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";

            var qtdMesCfg = await _restricaoRepository.ContarPlanosSextanteRestricaoAsync(plano.OdontoCod, plano.OdontoSextanteCod, item.RtcSextante, plano.SmkCod, psv, absIni: null, absFim: null, cfgIni: execIni, cfgFim: execFim);
            if (qtdMesCfg >= item.RtcQtdLanc)
                return "Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";

            return string.Empty;
        }

        // Type 3 ignores dates. It counts every matching plan (geral), then counts with
        // ambasArcadas set, and blocks if either count reaches RtcQtdLanc.
        if (tipo == 3)
        {
            var qtdGer = await _restricaoRepository.ContarPlanosSextanteRestricaoAsync(plano.OdontoCod, plano.OdontoSextanteCod, item.RtcSextante, plano.SmkCod, psv, absIni: null, absFim: null, cfgIni: null, cfgFim: null, geral: true, ambasArcadas: false);
            if (qtdGer >= item.RtcQtdLanc)
                return "Você atingiu o limite desse procedimento conforme parametrização de restrição";

            var qtdAmb = await _restricaoRepository.ContarPlanosSextanteRestricaoAsync(plano.OdontoCod, plano.OdontoSextanteCod, item.RtcSextante, plano.SmkCod, psv, absIni: null, absFim: null, cfgIni: null, cfgFim: null, geral: false, ambasArcadas: true);
            if (qtdAmb >= item.RtcQtdLanc)
                return "Você atingiu o limite desse procedimento conforme parametrização de restrição";

            return string.Empty;
        }

        // Unknown rule types impose no restriction.
        return string.Empty;
    }

    /// <summary>
    /// Same three rule types and thresholds as VerificarRestricaoSMAsync. The only difference is
    /// that null is passed in place of the PSV code, and the tooth record is not loaded.
    /// </summary>
    private async Task<string> VerificarRestricaoSDAsync(DTOOdontoPlano plano, RtcLan item, int tipo)
    {
        var dtAgora = await _fusoHorario.ObterHoraUnidade();
        var (iniExecIni, iniExecFim, execIni, execFim) =
            await ObterIntervalosSextanteAsync(plano, item, item.RtcTipo, dtAgora);

        // Same checks as type 1 for "M"; only the PSV argument differs.
        if (tipo == 1)
        {
            var qtdAbs = await _restricaoRepository.ContarPlanosSextanteRestricaoAsync(plano.OdontoCod, plano.OdontoSextanteCod, item.RtcSextante, plano.SmkCod, null, absIni: iniExecIni, absFim: iniExecFim, cfgIni: null, cfgFim: null);
            if (qtdAbs >= item.RtcQtdLanc)
                return "Você atingiu o limite desse procedimento conforme parametrização de restrição";

            var qtdCfg = await _restricaoRepository.ContarPlanosSextanteRestricaoAsync(plano.OdontoCod, plano.OdontoSextanteCod, item.RtcSextante, plano.SmkCod, null, absIni: null, absFim: null, cfgIni: execIni, cfgFim: execFim);
            if (qtdCfg >= item.RtcQtdLanc)
                return "Você atingiu o limite desse procedimento conforme parametrização de restrição";

            return string.Empty;
        }

        if (tipo == 2)
        {
            // A daily quantity of zero or less skips the daily check, as for "M".
            if (item.RtcQtdDia > 0)
            {
                var dthrIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                var dthrFim = dthrIni.Date.Add(TimeSpan.Parse("23:59:59"));

                var qtdAbs = await _restricaoRepository.ContarPlanosSextanteRestricaoAsync(plano.OdontoCod, plano.OdontoSextanteCod, item.RtcSextante, plano.SmkCod, null, absIni: dthrIni, absFim: dthrFim, cfgIni: null, cfgFim: null);
                if (qtdAbs >= item.RtcQtdDia)
                    return "Você atingiu o limite diário desse procedimento conforme parametrização de restrição";

                var qtdCfg = await _restricaoRepository.ContarPlanosSextanteRestricaoAsync(plano.OdontoCod, plano.OdontoSextanteCod, item.RtcSextante, plano.SmkCod, null, absIni: null, absFim: null, cfgIni: dthrIni, cfgFim: dthrFim);
                if (qtdCfg >= item.RtcQtdDia)
                    return "Você atingiu o limite diário desse procedimento conforme parametrização de restrição";
            }

            var qtdMesAbs = await _restricaoRepository.ContarPlanosSextanteRestricaoAsync(plano.OdontoCod, plano.OdontoSextanteCod, item.RtcSextante, plano.SmkCod, null, absIni: iniExecIni, absFim: iniExecFim, cfgIni: null, cfgFim: null);
            if (qtdMesAbs >= item.RtcQtdLanc)
                return "Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";

            var qtdMesCfg = await _restricaoRepository.ContarPlanosSextanteRestricaoAsync(plano.OdontoCod, plano.OdontoSextanteCod, item.RtcSextante, plano.SmkCod, null, absIni: null, absFim: null, cfgIni: execIni, cfgFim: execFim);
            if (qtdMesCfg >= item.RtcQtdLanc)
                return "Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";

            return string.Empty;
        }

        // Date-free checks: the general count first, then the count with ambasArcadas set.
        if (tipo == 3)
        {
            var qtdGer = await _restricaoRepository.ContarPlanosSextanteRestricaoAsync(plano.OdontoCod, plano.OdontoSextanteCod, item.RtcSextante, plano.SmkCod, null, absIni: null, absFim: null, cfgIni: null, cfgFim: null, geral: true, ambasArcadas: false);
            if (qtdGer >= item.RtcQtdLanc)
                return "Você atingiu o limite desse procedimento conforme parametrização de restrição";

            var qtdAmb = await _restricaoRepository.ContarPlanosSextanteRestricaoAsync(plano.OdontoCod, plano.OdontoSextanteCod, item.RtcSextante, plano.SmkCod, null, absIni: null, absFim: null, cfgIni: null, cfgFim: null, geral: false, ambasArcadas: true);
            if (qtdAmb >= item.RtcQtdLanc)
                return "Você atingiu o limite desse procedimento conforme parametrização de restrição";

            return string.Empty;
        }

        return string.Empty;
    }

    /// <summary>
    /// An RtcConjuProfissional other than "M" or "D" makes the set rule pass silently.
    /// </summary>
    private async Task<string> ValidaRestConjuSAsync(RtcConju conju, DTOOdontoPlano plano)
    {
        return conju.RtcConjuProfissional switch
        {
            "M" => await ResConjuSMAsync(conju, plano),
            "D" => await ResConjuSDAsync(conju, plano),
            _ => string.Empty
        };
    }

    /// <summary>
    /// Checks a set restriction for the "M" professional. If any plan already exists today, up to
    /// now, with a procedure code from the set, the new entry is blocked.
    /// </summary>
    private async Task<string> ResConjuSMAsync(RtcConju conju, DTOOdontoPlano plano)
    {
        var dtAgora = await _fusoHorario.ObterHoraUnidade();
        var odonto = await _restricaoRepository.BuscarOdontoAsync(plano.OdontoCod);
        // A missing tooth or PSV code becomes 0 and is passed to the counts, as in the
        // per-procedure checks.
        int psv = odonto?.OdontoPsvCod ?? 0;

        // The set window always covers today only, from midnight up to the current moment; set
        // rules configure no interval.
        var dthrIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
        var fechaActual = dtAgora;

        var itens = await _restricaoRepository.BuscarSextanteConjuntoPorConjuIdAsync(conju.RtcConjuId);
        // A set with no member codes imposes no restriction.
        if (itens.Count == 0) return string.Empty;

        // Comma-separated member codes, used only in the "S" branch, where one query covers the
        // whole set.
        var lista = string.Join(",", itens.Select(x => x.RtcConjuSmk1));
        foreach (var item in itens.Select(x => x.RtcConjuSmk1))
        {
            // Empty member codes are skipped. In the "S" branch, the first non-empty code is what
            // triggers the single whole-list check.
            if (string.IsNullOrEmpty(item)) continue;

            // In "S" mode the list is counted with the list flag set to true, and the final
            // boolean is passed as true and then false, giving two separate counts (contEx and
            // contAb). Any match in either count blocks.
            if (conju.RtcConjuBloq == "S")
            {
                var contEx = await _restricaoRepository.ContarPlanosSextanteConjuntoAsync(
                    plano.OdontoCod, plano.OdontoSextanteCod, conju.RtcConjuSextante,
                    lista, true, psv, dthrIni, fechaActual, true);
                if (contEx > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";

                var contAb = await _restricaoRepository.ContarPlanosSextanteConjuntoAsync(
                    plano.OdontoCod, plano.OdontoSextanteCod, conju.RtcConjuSextante,
                    lista, true, psv, dthrIni, fechaActual, false);
                if (contAb > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                // The count took the whole list; the other codes would repeat it.
                break;
            }
            else if (conju.RtcConjuBloq == "N")
            {
                // In "N" mode each code is counted on its own, with the list flag false and the
                // same true/false pair. A match on any single code blocks.
                var contEx = await _restricaoRepository.ContarPlanosSextanteConjuntoAsync(
                    plano.OdontoCod, plano.OdontoSextanteCod, conju.RtcConjuSextante,
                    item, false, psv, dthrIni, fechaActual, true);
                if (contEx > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";

                var contAb = await _restricaoRepository.ContarPlanosSextanteConjuntoAsync(
                    plano.OdontoCod, plano.OdontoSextanteCod, conju.RtcConjuSextante,
                    item, false, psv, dthrIni, fechaActual, false);
                if (contAb > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
            }
        }

        // Reached when no count matched, or when RtcConjuBloq is neither "S" nor "N"; in that case
        // the loop does nothing.
        return string.Empty;
    }

    /// <summary>
    /// Same flow as ResConjuSMAsync, except that null is passed where the "M" path passes the PSV
    /// code, so the tooth record is not loaded.
    /// </summary>
    private async Task<string> ResConjuSDAsync(RtcConju conju, DTOOdontoPlano plano)
    {
        var dtAgora = await _fusoHorario.ObterHoraUnidade();

        var dthrIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
        var fechaActual = dtAgora;

        var itens = await _restricaoRepository.BuscarSextanteConjuntoPorConjuIdAsync(conju.RtcConjuId);
        if (itens.Count == 0) return string.Empty;

        var lista = string.Join(",", itens.Select(x => x.RtcConjuSmk1));
        // With "S", the loop exits after the first non-empty code; with "N", every non-empty code
        // gets its own pair of counts.
        foreach (var item in itens.Select(x => x.RtcConjuSmk1))
        {
            if (string.IsNullOrEmpty(item)) continue;

            if (conju.RtcConjuBloq == "S")
            {
                var contEx = await _restricaoRepository.ContarPlanosSextanteConjuntoAsync(
                    plano.OdontoCod, plano.OdontoSextanteCod, conju.RtcConjuSextante,
                    lista, true, null, dthrIni, fechaActual, true);
                if (contEx > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";

                var contAb = await _restricaoRepository.ContarPlanosSextanteConjuntoAsync(
                    plano.OdontoCod, plano.OdontoSextanteCod, conju.RtcConjuSextante,
                    lista, true, null, dthrIni, fechaActual, false);
                if (contAb > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                // The count took the whole list; the other codes would repeat it.
                break;
            }
            else if (conju.RtcConjuBloq == "N")
            {
                var contEx = await _restricaoRepository.ContarPlanosSextanteConjuntoAsync(
                    plano.OdontoCod, plano.OdontoSextanteCod, conju.RtcConjuSextante,
                    item, false, null, dthrIni, fechaActual, true);
                if (contEx > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";

                var contAb = await _restricaoRepository.ContarPlanosSextanteConjuntoAsync(
                    plano.OdontoCod, plano.OdontoSextanteCod, conju.RtcConjuSextante,
                    item, false, null, dthrIni, fechaActual, false);
                if (contAb > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Checks paired-procedure restrictions in both directions. Each smk1 rule is tested against
    /// the smk2 codes sharing its RtcConjuId, and each smk2 rule against the matching smk1 codes. A
    /// code already found in a plan today blocks the entry.
    /// </summary>
    private async Task<string> SextanteRCDoisPAsync(DTOOdontoPlano plano,
        List<RestricaoSmk1> smk1, List<RestricaoSmk2> smk2)
    {
        var dtAgora = await _fusoHorario.ObterHoraUnidade();
        var odonto = await _restricaoRepository.BuscarOdontoAsync(plano.OdontoCod);
        // The PSV code is used only when a set's professional is "M"; it becomes 0 if the tooth or
        // its PSV code is missing.
        int psv = odonto?.OdontoPsvCod ?? 0;

        var dthrHjIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
        // The window is today from midnight up to the current moment, the same span as the set
        // checks.
        var dthrHjFim = dtAgora;

        if (smk1.Count > 0)
        {
            foreach (var item in smk1)
            {
                // Loads the partner-side codes of the same set; with none found, this rule imposes
                // nothing.
                var rest = await _restricaoRepository.BuscarRestricaoSmk2PorConjuIdAsync(item.RtcConjuId);
                if (rest.Count > 0)
                {
                    // The professional code is read once per set and applies to every partner code
                    // in it. A value other than "M" or "D" skips all counts for that set.
                    var profissional = await _restricaoRepository.BuscarProfissionalConjuntoAsync(item.RtcConjuId);
                    foreach (var i in rest)
                    {
                        if (profissional == "M")
                        {
                            // OdontoSextanteCod must have a value here; if it is null, .Value
                            // throws InvalidOperationException instead of returning a message. The
                            // final boolean is passed as true and then false, giving two counts,
                            // and a match in either blocks.
                            var contEx = await _restricaoRepository.ContarPlanosSextanteDoisProcedimentosAsync(plano.OdontoCod, plano.OdontoSextanteCod!.Value, i.RtcConjuSmk, psv, false, dthrHjIni, dthrHjFim, true);
                            if (contEx > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";

                            var contAb = await _restricaoRepository.ContarPlanosSextanteDoisProcedimentosAsync(plano.OdontoCod, plano.OdontoSextanteCod!.Value, i.RtcConjuSmk, psv, false, dthrHjIni, dthrHjFim, false);
                            if (contAb > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                        }
                        else if (profissional == "D")
                        {
                            // The "D" branch passes null in place of the PSV code and otherwise
                            // repeats the "M" counts.
                            var contEx = await _restricaoRepository.ContarPlanosSextanteDoisProcedimentosAsync(plano.OdontoCod, plano.OdontoSextanteCod!.Value, i.RtcConjuSmk, null, false, dthrHjIni, dthrHjFim, true);
                            if (contEx > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";

                            var contAb = await _restricaoRepository.ContarPlanosSextanteDoisProcedimentosAsync(plano.OdontoCod, plano.OdontoSextanteCod!.Value, i.RtcConjuSmk, null, false, dthrHjIni, dthrHjFim, false);
                            if (contAb > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                        }
                    }
                }
            }
        }

        if (smk2.Count > 0)
        {
            foreach (var item in smk2)
            {
                // Mirror of the smk1 loop: each smk2 rule is checked against the smk1 codes of the
                // same set, so a pair blocks whichever side was recorded first.
                var rest = await _restricaoRepository.BuscarRestricaoSmk1PorConjuIdAsync(item.RtcConjuId);
                if (rest.Count > 0)
                {
                    var profissional = await _restricaoRepository.BuscarProfissionalConjuntoAsync(item.RtcConjuId);
                    foreach (var i in rest)
                    {
                        if (profissional == "M")
                        {
                            var contEx = await _restricaoRepository.ContarPlanosSextanteDoisProcedimentosAsync(plano.OdontoCod, plano.OdontoSextanteCod!.Value, i.RtcConjuSmk, psv, false, dthrHjIni, dthrHjFim, true);
                            if (contEx > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";

                            var contAb = await _restricaoRepository.ContarPlanosSextanteDoisProcedimentosAsync(plano.OdontoCod, plano.OdontoSextanteCod!.Value, i.RtcConjuSmk, psv, false, dthrHjIni, dthrHjFim, false);
                            if (contAb > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                        }
                        else if (profissional == "D")
                        {
                            var contEx = await _restricaoRepository.ContarPlanosSextanteDoisProcedimentosAsync(plano.OdontoCod, plano.OdontoSextanteCod!.Value, i.RtcConjuSmk, null, false, dthrHjIni, dthrHjFim, true);
                            if (contEx > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";

                            var contAb = await _restricaoRepository.ContarPlanosSextanteDoisProcedimentosAsync(plano.OdontoCod, plano.OdontoSextanteCod!.Value, i.RtcConjuSmk, null, false, dthrHjIni, dthrHjFim, false);
                            if (contAb > 0) return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                        }
                    }
                }
            }
        }

        // Reached only when no partner code matched in either direction.
        return string.Empty;
    }
}
