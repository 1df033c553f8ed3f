/*
 * Decides whether a planned procedure on a tooth may be recorded, returning the first blocking
 * message found or an empty string. ValidarAsync runs three passes in a fixed order: per-procedure
 * limits, joint lists, then two-procedure pairs. Each pass stops at the first rule that trips, and
 * later passes are not queried once a message exists. Each check method reads the unit's current
 * time from FusoHorario and turns a rule into plan counts from IOdontogramaRestricaoRepository,
 * compared against that rule's limits. A professional code of "M" narrows the counts to the PSV of
 * the plan's odonto record, "D" passes null so every professional is counted, and any other code
 * lets the rule pass.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico.Odontograma;

/// <summary>
/// Regras de restrição de procedimentos por dente no odontograma.
///
/// Valida 3 tipos de restrição (RtcTipo 1=quantidade, 2=intervalo, 3=total)
/// para tipo R (regra individual), C (regra conjunta) e P (dois procedimentos).
/// </summary>
public sealed class RegrasOdontogramaDenteRestricoesService
{
    /// <summary>
    /// Source of every rule and every count; besides these two readonly dependencies the service
    /// keeps no state between calls.
    /// </summary>
    private readonly IOdontogramaRestricaoRepository _restricaoRepository;
    /// <summary>
    /// Supplies the unit's current time through ObterHoraUnidade, which anchors the default
    /// windows: from that day's midnight up to that moment.
    /// </summary>
    private readonly FusoHorario _fusoHorario;

    public RegrasOdontogramaDenteRestricoesService(
        IOdontogramaRestricaoRepository restricaoRepository,
        FusoHorario fusoHorario)
    {
        _restricaoRepository = restricaoRepository;
        _fusoHorario = fusoHorario;
    }

    /// <summary>
    /// Retorna mensagem de bloqueio ou string vazia se válido.
    /// </summary>
    public async Task<string?> ValidarAsync(DTOOdontoPlano plano)
    {
        // Passo 1: Busca RTC (restrição tipo R — regra individual por procedimento)
        var rtc = await _restricaoRepository.BuscarDenteRestricaoAsync(plano);
        // An empty list goes straight to the joint pass; otherwise rules are checked in the order
        // the repository returned them and the first message wins.
        if (rtc.Count > 0)
        {
            foreach (var item in rtc)
            {
                var resultado = await DenteRestricaoAsync(plano, rtc, item);
                if (!string.IsNullOrEmpty(resultado)) return resultado;
            }
        }

        // Passo 2: Busca RTC_CONJU (restrição tipo C — regra conjunta)
        var (smks, conjus) = await _restricaoRepository.BuscarDenteConjuntoAsync(plano);
        // The joint rules in conjus are visited only when the accompanying smks list is non-empty;
        // each conju then reloads its own procedure codes by id inside the "M" or "D" check.
        if (smks.Count > 0)
        {
            foreach (var conju in conjus)
            {
                var resultado = await ValidaRestConjuDAsync(conju, plano);
                if (!string.IsNullOrEmpty(resultado)) return resultado;
            }
        }

        // Passo 3: Busca restrições de dois procedimentos
        var (smk1, smk2) = await _restricaoRepository.BuscarDCDoisProcedimentosAsync(plano);
        // Either list alone is enough to run the pair check, which walks each list against the
        // codes of the opposite list.
        if (smk1.Count > 0 || smk2.Count > 0)
        {
            var resultado = await DenteRCDoisPAsync(plano, smk1, smk2);
            if (!string.IsNullOrEmpty(resultado)) return resultado;
        }

        // Reached only when all three passes found nothing; the empty string, not null, is the
        // pass result.
        return string.Empty;
    }

    // =========================================================================
    // Dente_Restricao: itera sobre RTCs encontradas
    // =========================================================================

    private async Task<string?> DenteRestricaoAsync(DTOOdontoPlano plano, List<RtcLan> rtc, RtcLan item)
    {
        // Chooses the count filter from the rule's professional code: "M" counts only the odonto's
        // PSV, "D" counts across all professionals, and any other value, null included, passes
        // without querying.
        return item.RtcProfissional switch
        {
            "M" => await VerificarRestricaoDMAsync(plano, item, item.RtcTipo),
            "D" => await VerificarRestricaoDDAsync(plano, item, item.RtcTipo),
            _   => string.Empty
        };
    }

    // =========================================================================
    // VerificaRestricaoD_M: profissional = Médico (filtra pelo PSV do odonto)
    // =========================================================================

    private async Task<string?> VerificarRestricaoDMAsync(DTOOdontoPlano plano, RtcLan item, int tipo)
    {
        // The time is read once per call, so every window in this check is built from the same
        // instant.
        var dtAgora = await _fusoHorario.ObterHoraUnidade();
        var odonto = await _restricaoRepository.BuscarOdontoAsync(plano.OdontoCod);
        // A missing odonto record or PSV falls back to 0 rather than null, unlike the "D" path,
        // which passes null to drop the professional filter.
        var psv = odonto?.OdontoPsvCod ?? 0;

        // tipo comes from RtcTipo; only 1, 2 and 3 run counts, and any other value passes.
        if (tipo == 1)
        {
            // Tipo 1: limite por quantidade dentro de janela de execução
            DateTime DthrIniExecI, DthrIniExecF, DthrFimExecI, DthrFimExecF;
            // A null RtcIntervalo compares as false, so null and zero both fall to the today-only
            // window below.
            if (item.RtcIntervalo > 0)
            {
                // Fetches the first plan recorded for this tooth and procedure, whose dates anchor
                // the windows; DenteCod must hold a value, since reading .Value of an empty
                // nullable throws.
                var plExec = await _restricaoRepository.BuscarPrimeiroPlanoDentePorSmkAsync(plano.DenteCod!.Value, plano.SmkCod);
                if (plExec != null)
                {
                    // Each window starts at the plan's date and ends RtcIntervalo days later,
                    // falling back to today's midnight up to now when that date is missing.
                    // Example: a plan started at 08:00 on day D with RtcIntervalo 30 gives a start
                    // window from D 08:00 to D+30 08:00.
                    DthrIniExecI = plExec.PlanoDthrInicioExecucao ?? dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                    DthrIniExecF = plExec.PlanoDthrInicioExecucao != null ? plExec.PlanoDthrInicioExecucao.Value.AddDays(item.RtcIntervalo!.Value) : dtAgora;
                    DthrFimExecI = plExec.PlanoDthrExecucao      ?? dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                    DthrFimExecF = plExec.PlanoDthrExecucao      != null ? plExec.PlanoDthrExecucao.Value.AddDays(item.RtcIntervalo!.Value)      : dtAgora;
                }
                else
                {
                    // With no earlier plan both windows cover today only, from midnight to the
                    // current time, e.g. 00:00 to 15:20 when checked at 15:20.
                    DthrFimExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00")); DthrFimExecF = dtAgora;
                    DthrIniExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00")); DthrIniExecF = dtAgora;
                }
            }
            else
            {
                // Without an interval the limit applies only to plans falling within today up to
                // now.
                DthrIniExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00")); DthrIniExecF = dtAgora;
                DthrFimExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00")); DthrFimExecF = dtAgora;
            }

            // The limit is hit once the existing count equals RtcQtdLanc: with RtcQtdLanc 2 and
            // two plans already counted, the third is refused. This count filters on the
            // start-of-execution window only.
            if (await _restricaoRepository.ContarPlanosDenteRestricaoAsync(
                    plano.OdontoCod, plano.DenteCod!.Value, plano.SmkCod, psv,
                    DthrIniExecI, DthrIniExecF, null, null) >= item.RtcQtdLanc)
                return "Você atingiu o limite desse procedimento conforme parametrização de restrição";

            // Repeats the test on the execution-date window; either count reaching the limit
            // blocks.
            if (await _restricaoRepository.ContarPlanosDenteRestricaoAsync(
                    plano.OdontoCod, plano.DenteCod!.Value, plano.SmkCod, psv,
                    null, null, DthrFimExecI, DthrFimExecF) >= item.RtcQtdLanc)
                return "Você atingiu o limite desse procedimento conforme parametrização de restrição";

            return string.Empty;
        }
        else if (tipo == 2)
        {
            // Tipo 2: limite por quantidade dentro de um intervalo de meses
            DateTime DthrIniExecI, DthrIniExecF, DthrFimExecI, DthrFimExecF;
            // Unlike type 1, the plan lookup always runs, so the windows follow the first plan
            // whenever one exists; when its dates are set, RtcIntervalo is read with .Value and
            // must not be null.
            var plExec = await _restricaoRepository.BuscarPrimeiroPlanoDentePorSmkAsync(plano.DenteCod!.Value, plano.SmkCod);
            if (plExec != null)
            {
                DthrIniExecI = plExec.PlanoDthrInicioExecucao ?? dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                DthrIniExecF = plExec.PlanoDthrInicioExecucao != null ? plExec.PlanoDthrInicioExecucao.Value.AddDays(item.RtcIntervalo!.Value) : dtAgora;
                DthrFimExecI = plExec.PlanoDthrExecucao      ?? dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                DthrFimExecF = plExec.PlanoDthrExecucao      != null ? plExec.PlanoDthrExecucao.Value.AddDays(item.RtcIntervalo!.Value)      : dtAgora;
            }
            else
            {
                DthrFimExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00")); DthrFimExecF = dtAgora;
                DthrIniExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00")); DthrIniExecF = dtAgora;
            }

            // Limite diário (rtc_qtd_dia)
            if (item.RtcQtdDia > 0)
            {
                // Daily window from today's midnight through 23:59:59, built from the same instant
                // as the other windows.
                var dthrIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                var dthrFim = dthrIni.Date.Add(TimeSpan.Parse("23:59:59"));

                // Tested before the interval limit, so when both are exceeded the daily message is
                // returned. Example: with RtcQtdDia 1 and one plan already counted today, the
                // second is refused.
                if (await _restricaoRepository.ContarPlanosDenteRestricaoAsync(
                        plano.OdontoCod, plano.DenteCod!.Value, plano.SmkCod, psv,
                        dthrIni, dthrFim, null, null) >= item.RtcQtdDia!.Value)
                    return "Você atingiu o limite diário desse procedimento conforme parametrização de restrição";

                // Same daily test, applied to the execution-date filter.
                if (await _restricaoRepository.ContarPlanosDenteRestricaoAsync(
                        plano.OdontoCod, plano.DenteCod!.Value, plano.SmkCod, psv,
                        null, null, dthrIni, dthrFim) >= item.RtcQtdDia!.Value)
                    return "Você atingiu o limite diário desse procedimento conforme parametrização de restrição";
            }

            // Limite por intervalo de meses (com janela)
            if (await _restricaoRepository.ContarPlanosDenteRestricaoAsync(
                    plano.OdontoCod, plano.DenteCod!.Value, plano.SmkCod, psv,
                    DthrIniExecI, DthrIniExecF, null, null) >= item.RtcQtdLanc)
                return "Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";

            // Execution-window variant of the interval limit; only reached when the daily test and
            // the start-window test both passed.
            if (await _restricaoRepository.ContarPlanosDenteRestricaoAsync(
                    plano.OdontoCod, plano.DenteCod!.Value, plano.SmkCod, psv,
                    null, null, DthrFimExecI, DthrFimExecF) >= item.RtcQtdLanc)
                return "Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";

            return string.Empty;
        }
        else if (tipo == 3)
        {
            // Tipo 3: limite total, sem filtro de data
            if (await _restricaoRepository.ContarPlanosDenteRestricaoAsync(
                    plano.OdontoCod, plano.DenteCod!.Value, plano.SmkCod, psv,
                    null, null, null, null) >= item.RtcQtdLanc)
                return "Você atingiu o limite desse procedimento conforme parametrização de restrição";

            // The total count ignores every date, so the rule blocks once RtcQtdLanc plans exist
            // for this tooth and procedure, whenever they were made.
            return string.Empty;
        }

        // Any RtcTipo outside 1 to 3 lets the rule pass.
        return string.Empty;
    }

    // =========================================================================
    // VerificaRestricaoD_D: profissional = Dentista (sem filtro de profissional)
    // =========================================================================

    private async Task<string?> VerificarRestricaoDDAsync(DTOOdontoPlano plano, RtcLan item, int tipo)
    {
        // Follows the "M" check step for step but passes null as the professional, so plans by any
        // professional count toward the limits.
        var dtAgora = await _fusoHorario.ObterHoraUnidade();
        _ = await _restricaoRepository.BuscarOdontoAsync(plano.OdontoCod);

        if (tipo == 1)
        {
            // Tipo 1: DentistaPsv — sem filtro de profissional
            DateTime DthrIniExecI, DthrIniExecF, DthrFimExecI, DthrFimExecF;
            if (item.RtcIntervalo > 0)
            {
                var plExec = await _restricaoRepository.BuscarPrimeiroPlanoDentePorSmkAsync(plano.DenteCod!.Value, plano.SmkCod);
                if (plExec != null)
                {
                    DthrIniExecI = plExec.PlanoDthrInicioExecucao ?? dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                    DthrIniExecF = plExec.PlanoDthrInicioExecucao != null ? plExec.PlanoDthrInicioExecucao.Value.AddDays(item.RtcIntervalo!.Value) : dtAgora;
                    DthrFimExecI = plExec.PlanoDthrExecucao      ?? dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                    DthrFimExecF = plExec.PlanoDthrExecucao      != null ? plExec.PlanoDthrExecucao.Value.AddDays(item.RtcIntervalo!.Value)      : dtAgora;
                }
                else
                {
                    DthrFimExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00")); DthrFimExecF = dtAgora;
                    DthrIniExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00")); DthrIniExecF = dtAgora;
                }
            }
            else
            {
                DthrIniExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00")); DthrIniExecF = dtAgora;
                DthrFimExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00")); DthrFimExecF = dtAgora;
            }

            // profissional: null (sem filtro)
            if (await _restricaoRepository.ContarPlanosDenteRestricaoAsync(
                    plano.OdontoCod, plano.DenteCod!.Value, plano.SmkCod, null,
                    DthrIniExecI, DthrIniExecF, null, null) >= item.RtcQtdLanc)
                return "Você atingiu o limite desse procedimento conforme parametrização de restrição";

            // Start window first, execution window second, as in the "M" path; the first count to
            // reach RtcQtdLanc returns the message.
            if (await _restricaoRepository.ContarPlanosDenteRestricaoAsync(
                    plano.OdontoCod, plano.DenteCod!.Value, plano.SmkCod, null,
                    null, null, DthrFimExecI, DthrFimExecF) >= item.RtcQtdLanc)
                return "Você atingiu o limite desse procedimento conforme parametrização de restrição";

            return string.Empty;
        }
        else if (tipo == 2)
        {
            // Tipo 2: DentistaIntervalo — sem filtro de profissional + janela de execução
            DateTime DthrIniExecI, DthrIniExecF, DthrFimExecI, DthrFimExecF;
            // The plan lookup runs whether or not an interval is set, as in the "M" type 2 path.
            var plExec = await _restricaoRepository.BuscarPrimeiroPlanoDentePorSmkAsync(plano.DenteCod!.Value, plano.SmkCod);
            if (plExec != null)
            {
                DthrIniExecI = plExec.PlanoDthrInicioExecucao ?? dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                DthrIniExecF = plExec.PlanoDthrInicioExecucao != null ? plExec.PlanoDthrInicioExecucao.Value.AddDays(item.RtcIntervalo!.Value) : dtAgora;
                DthrFimExecI = plExec.PlanoDthrExecucao      ?? dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                DthrFimExecF = plExec.PlanoDthrExecucao      != null ? plExec.PlanoDthrExecucao.Value.AddDays(item.RtcIntervalo!.Value)      : dtAgora;
            }
            else
            {
                DthrFimExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00")); DthrFimExecF = dtAgora;
                DthrIniExecI = dtAgora.Date.Add(TimeSpan.Parse("00:00:00")); DthrIniExecF = dtAgora;
            }

            // Daily limit first and interval limit after; a null or zero RtcQtdDia skips the daily
            // test.
            if (item.RtcQtdDia > 0)
            {
                var dthrIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
                var dthrFim = dthrIni.Date.Add(TimeSpan.Parse("23:59:59"));

                if (await _restricaoRepository.ContarPlanosDenteRestricaoAsync(
                        plano.OdontoCod, plano.DenteCod!.Value, plano.SmkCod, null, dthrIni, dthrFim, null, null)
                        >= item.RtcQtdDia!.Value)
                    return "Você atingiu o limite diário desse procedimento conforme parametrização de restrição";

                if (await _restricaoRepository.ContarPlanosDenteRestricaoAsync(
                        plano.OdontoCod, plano.DenteCod!.Value, plano.SmkCod, null, null, null, dthrIni, dthrFim)
                        >= item.RtcQtdDia!.Value)
                    return "Você atingiu o limite diário desse procedimento conforme parametrização de restrição";
            }

            // Interval limit on the start window, then on the execution window, both against the
            // same RtcQtdLanc.
            if (await _restricaoRepository.ContarPlanosDenteRestricaoAsync(
                    plano.OdontoCod, plano.DenteCod!.Value, plano.SmkCod, null,
                    DthrIniExecI, DthrIniExecF, null, null) >= item.RtcQtdLanc)
                return "Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";

            if (await _restricaoRepository.ContarPlanosDenteRestricaoAsync(
                    plano.OdontoCod, plano.DenteCod!.Value, plano.SmkCod, null,
                    null, null, DthrFimExecI, DthrFimExecF) >= item.RtcQtdLanc)
                return "Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";

            return string.Empty;
        }
        else if (tipo == 3)
        {
            // Tipo 3: IsDental — sem filtros de profissional ou data
            if (await _restricaoRepository.ContarPlanosDenteRestricaoAsync(
                    plano.OdontoCod, plano.DenteCod!.Value, plano.SmkCod, null,
                    null, null, null, null) >= item.RtcQtdLanc)
                return "Você atingiu o limite desse procedimento conforme parametrização de restrição";

            // Total count with no date and no professional filter.
            return string.Empty;
        }

        // Unknown types pass.
        return string.Empty;
    }

    // =========================================================================
    // ValidaRestConjuD: restrição conjunta por profissional
    // =========================================================================

    private async Task<string?> ValidaRestConjuDAsync(RtcConju conju, DTOOdontoPlano plano)
    {
        // Same dispatch as the individual rules but on RtcConjuProfissional; unmatched codes let
        // the joint rule pass.
        return conju.RtcConjuProfissional switch
        {
            "M" => await ResConjuDMAsync(conju, plano),
            "D" => await ResConjuDDAsync(conju, plano),
            _   => string.Empty
        };
    }

    /// <summary>
    /// Checks one joint rule for the "M" professional, counting plans for the odonto's PSV made
    /// between today's midnight and now. RtcConjuBloq "S" tests the whole code list in one count,
    /// "N" tests each code separately, and any other value runs no count and passes.
    /// </summary>
    private async Task<string?> ResConjuDMAsync(RtcConju conju, DTOOdontoPlano plano)
    {
        var dtAgora = await _fusoHorario.ObterHoraUnidade();
        var odonto = await _restricaoRepository.BuscarOdontoAsync(plano.OdontoCod);
        // A missing odonto record or PSV falls back to 0.
        var psv = odonto?.OdontoPsvCod ?? 0;
        var dthrIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
        var fechaActual = dtAgora;

        // The rule's codes are reloaded by RtcConjuId; a rule with no codes never blocks.
        var smks = await _restricaoRepository.BuscarDenteConjuntoPorConjuIdAsync(conju.RtcConjuId);
        if (smks.Count == 0) return string.Empty;

        // Comma-joined list of every code, passed as a single argument in the "S" branch; codes A,
        // B and C become "A,B,C".
        var lista = string.Join(",", smks.Select(x => x.RtcConjuSmk1));
        // With "N" each procedure in the joint list is checked on its own. Empty codes are skipped, so a
        // list made only of blanks never blocks.
        foreach (var item in smks.Select(x => x.RtcConjuSmk1))
        {
            if (string.IsNullOrEmpty(item)) continue;

            if (conju.RtcConjuBloq == "S")
            {
                // The fourth argument is true when the joined list is passed and false for a
                // single code; the two calls differ only in the last flag, and a plan found by
                // either one blocks.
                if (await _restricaoRepository.ContarPlanosDenteConjuntoAsync(
                        plano.OdontoCod, plano.DenteCod!.Value, lista, true, psv, dthrIni, fechaActual, true) > 0)
                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";

                if (await _restricaoRepository.ContarPlanosDenteConjuntoAsync(
                        plano.OdontoCod, plano.DenteCod!.Value, lista, true, psv, dthrIni, fechaActual, false) > 0)
                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                // The count took the whole list; the other codes would repeat it.
                break;
            }
            else if (conju.RtcConjuBloq == "N")
            {
                // One code per call, so the loop stops at the first code with a matching plan
                // today on this tooth.
                if (await _restricaoRepository.ContarPlanosDenteConjuntoAsync(
                        plano.OdontoCod, plano.DenteCod!.Value, item, false, psv, dthrIni, fechaActual, true) > 0)
                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";

                if (await _restricaoRepository.ContarPlanosDenteConjuntoAsync(
                        plano.OdontoCod, plano.DenteCod!.Value, item, false, psv, dthrIni, fechaActual, false) > 0)
                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Same as the "M" joint check, but it passes no professional filter and does not read the
    /// odonto record.
    /// </summary>
    private async Task<string?> ResConjuDDAsync(RtcConju conju, DTOOdontoPlano plano)
    {
        var dtAgora = await _fusoHorario.ObterHoraUnidade();
        var dthrIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
        var fechaActual = dtAgora;

        var smks = await _restricaoRepository.BuscarDenteConjuntoPorConjuIdAsync(conju.RtcConjuId);
        if (smks.Count == 0) return string.Empty;

        // Joined exactly as in the "M" path.
        var lista = string.Join(",", smks.Select(x => x.RtcConjuSmk1));
        foreach (var item in smks.Select(x => x.RtcConjuSmk1))
        {
            // For "S" the first non-blank code only triggers the whole-list count; the loop then
            // breaks.
            if (string.IsNullOrEmpty(item)) continue;

            if (conju.RtcConjuBloq == "S")
            {
                // profissional: null — sem filtro de profissional
                if (await _restricaoRepository.ContarPlanosDenteConjuntoAsync(
                        plano.OdontoCod, plano.DenteCod!.Value, lista, true, null, dthrIni, fechaActual, true) > 0)
                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";

                if (await _restricaoRepository.ContarPlanosDenteConjuntoAsync(
                        plano.OdontoCod, plano.DenteCod!.Value, lista, true, null, dthrIni, fechaActual, false) > 0)
                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                // The count took the whole list; the other codes would repeat it.
                break;
            }
            else if (conju.RtcConjuBloq == "N")
            {
                // Per-code counts across all professionals within today's window.
                if (await _restricaoRepository.ContarPlanosDenteConjuntoAsync(
                        plano.OdontoCod, plano.DenteCod!.Value, item, false, null, dthrIni, fechaActual, true) > 0)
                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";

                if (await _restricaoRepository.ContarPlanosDenteConjuntoAsync(
                        plano.OdontoCod, plano.DenteCod!.Value, item, false, null, dthrIni, fechaActual, false) > 0)
                    return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
            }
        }

        return string.Empty;
    }

    // =========================================================================
    // Dente_RCDoisP: restrições de dois procedimentos
    // =========================================================================

    private async Task<string?> DenteRCDoisPAsync(DTOOdontoPlano plano, List<RestricaoSmk1> smk1, List<RestricaoSmk2> smk2)
    {
        // All pair counts share one window, today's midnight up to now, and one PSV, both read
        // before either list is walked.
        var dtAgora = await _fusoHorario.ObterHoraUnidade();
        var dthrHj = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
        var dthrHjFim = dtAgora;
        var odonto = await _restricaoRepository.BuscarOdontoAsync(plano.OdontoCod);
        // PSV falls back to 0, as in the other "M" checks.
        var psv = odonto?.OdontoPsvCod ?? 0;

        // Se existem restrições com Lista1
        if (smk1.Count > 0)
        {
            // For each list-1 entry, the list-2 codes of the same RtcConjuId are loaded; a plan
            // today on this tooth with any of them blocks.
            foreach (var item in smk1)
            {
                var restricoes = await _restricaoRepository.BuscarRestricaoSmk2PorConjuIdAsync(item.RtcConjuId);
                if (restricoes.Count > 0)
                {
                    // The professional code is read once per rule, outside the inner loop, so
                    // every code of that rule uses the same filter; values other than "M" and "D"
                    // skip counting.
                    var profissional = await _restricaoRepository.BuscarProfissionalConjuntoAsync(item.RtcConjuId);
                    foreach (var x in restricoes)
                    {
                        if (profissional == "M")
                        {
                            // The fifth argument is false in every pair count; the two calls
                            // differ only in the final flag, and a plan found by either one
                            // blocks.
                            if (await _restricaoRepository.ContarPlanosDenteDoisProcedimentosAsync(
                                    plano.OdontoCod, plano.DenteCod!.Value, x.RtcConjuSmk, psv, false, dthrHj, dthrHjFim, true) > 0)
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";

                            if (await _restricaoRepository.ContarPlanosDenteDoisProcedimentosAsync(
                                    plano.OdontoCod, plano.DenteCod!.Value, x.RtcConjuSmk, psv, false, dthrHj, dthrHjFim, false) > 0)
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                        }
                        else if (profissional == "D")
                        {
                            // "D" passes null, so plans by any professional count.
                            if (await _restricaoRepository.ContarPlanosDenteDoisProcedimentosAsync(
                                    plano.OdontoCod, plano.DenteCod!.Value, x.RtcConjuSmk, null, false, dthrHj, dthrHjFim, true) > 0)
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";

                            if (await _restricaoRepository.ContarPlanosDenteDoisProcedimentosAsync(
                                    plano.OdontoCod, plano.DenteCod!.Value, x.RtcConjuSmk, null, false, dthrHj, dthrHjFim, false) > 0)
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                        }
                    }
                }
            }
        }

        // Se existem restrições com Lista2
        if (smk2.Count > 0)
        {
            // Mirror pass: each list-2 entry loads the list-1 codes of its rule, so a pair blocks
            // whichever side of it the current procedure is on.
            foreach (var x in smk2)
            {
                var restricoes = await _restricaoRepository.BuscarRestricaoSmk1PorConjuIdAsync(x.RtcConjuId);
                if (restricoes.Count > 0)
                {
                    // Professional code looked up once per rule, as in the list-1 pass.
                    var profissional = await _restricaoRepository.BuscarProfissionalConjuntoAsync(x.RtcConjuId);
                    foreach (var item in restricoes)
                    {
                        if (profissional == "M")
                        {
                            // Counts with the odonto's PSV; both flag variants are tried, as in
                            // the list-1 pass.
                            if (await _restricaoRepository.ContarPlanosDenteDoisProcedimentosAsync(
                                    plano.OdontoCod, plano.DenteCod!.Value, item.RtcConjuSmk, psv, false, dthrHj, dthrHjFim, true) > 0)
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";

                            if (await _restricaoRepository.ContarPlanosDenteDoisProcedimentosAsync(
                                    plano.OdontoCod, plano.DenteCod!.Value, item.RtcConjuSmk, psv, false, dthrHj, dthrHjFim, false) > 0)
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                        }
                        else if (profissional == "D")
                        {
                            // Dentista não filtra profissional
                            if (await _restricaoRepository.ContarPlanosDenteDoisProcedimentosAsync(
                                    plano.OdontoCod, plano.DenteCod!.Value, item.RtcConjuSmk, null, false, dthrHj, dthrHjFim, true) > 0)
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";

                            if (await _restricaoRepository.ContarPlanosDenteDoisProcedimentosAsync(
                                    plano.OdontoCod, plano.DenteCod!.Value, item.RtcConjuSmk, null, false, dthrHj, dthrHjFim, false) > 0)
                                return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
                        }
                    }
                }
            }
        }

        // No opposite-list code was found on this tooth today, or no rule had an "M" or "D"
        // professional code.
        return string.Empty;
    }
}
