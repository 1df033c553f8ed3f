/*
 * Decides whether a dental plan entry may be recorded on a hemiarch. It checks three kinds of
 * configured restriction in turn and returns the first blocking message, or an empty string when
 * none applies. ValidarAsync loads per-procedure limit rules, joint-restriction groups and
 * two-procedure pairs from the repository. It passes each rule to a checker chosen by the
 * professional code "M" or "D". Each checker reads the current moment from FusoHorario, builds
 * date windows from it and asks the repository for counts; the "M" paths pass the patient record's
 * OdontoPsvCod as a count argument, while the "D" paths pass null there.
 */
using Smart.Application.DTO.OdontogramaMod;
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico.Odontograma;

/// <summary>
/// Regras de restrição hemiarco (RTC_LAN) e restrições conjuntas.
/// </summary>
public sealed class RegrasOdontogramaHemiarcoRestricoesService
{
	/// <summary>
	/// Source of every rule list and every count; the class keeps no counters of its own between
	/// calls.
	/// </summary>
	private readonly IOdontogramaRestricaoRepository _restricaoRepository;
	/// <summary>
	/// Supplies the current moment; each checker reads it once at its start and derives all of its
	/// windows from that single value.
	/// </summary>
	private readonly FusoHorario _fusoHorario;

	public RegrasOdontogramaHemiarcoRestricoesService(IOdontogramaRestricaoRepository restricaoRepository, FusoHorario fusoHorario)
	{
		_restricaoRepository = restricaoRepository;
		_fusoHorario = fusoHorario;
	}

	/// <summary>
	/// Runs the three phases in a fixed order and stops at the first non-empty message, so an entry
	/// that breaks several rules reports only the earliest one found; an empty string means the
	/// entry passes.
	/// </summary>
	public async Task<string> ValidarAsync(DTOOdontoPlano plano)
	{
		var listaRtc = await _restricaoRepository.BuscarHemiarcoRestricaoAsync(plano);
		if (listaRtc.Count > 0)
		{
			foreach (var rtc in listaRtc)
			{
				var msg = await HemiarcoRestricaoAsync(plano, listaRtc, rtc);
				if (!string.IsNullOrEmpty(msg))
				{
					return msg;
				}
			}
		}

		// The joint rows are examined only when the first returned list has entries.
		var (conjuSmk, conjuRows) = await _restricaoRepository.BuscarHemiarcoConjuntoAsync(plano);
		if (conjuSmk.Count > 0)
		{
			foreach (var conju in conjuRows)
			{
				var msg = await ValidaRestConjuHAsync(conju, plano);
				if (!string.IsNullOrEmpty(msg))
				{
					return msg;
				}
			}
		}

		// Both pair lists go to one call, and either list being non-empty is enough to run it.
		var (smk1, smk2) = await _restricaoRepository.BuscarHCDoisProcedimentosAsync(plano);
		if (smk1.Count > 0 || smk2.Count > 0)
		{
			var msg = await HemiarcoRCDoisPAsync(plano, smk1, smk2);
			if (!string.IsNullOrEmpty(msg))
			{
				return msg;
			}
		}

		return string.Empty;
	}

	private async Task<string> HemiarcoRestricaoAsync(DTOOdontoPlano plano, List<RtcLan> listaRtc, RtcLan item)
	{
		// Only the codes "M" and "D" select a checker; any other value, including null, falls to
		// default and the rule imposes nothing.
		switch (item.RtcProfissional)
		{
			case "M":
				return await VerificarRestricaoHMAsync(plano, item, item.RtcTipo);
			case "D":
				return await VerificarRestricaoHDAsync(plano, item, item.RtcTipo);
			default:
				break;
		}

		return string.Empty;
	}

	private async Task<string> VerificarRestricaoHMAsync(DTOOdontoPlano plano, RtcLan item, int tipo)
	{
		var dtAgora = await _fusoHorario.ObterHoraUnidade();
		var odonto = await _restricaoRepository.BuscarOdontoAsync(plano.OdontoCod);
		// A missing patient record yields 0 rather than null, so the "M" counts always receive a
		// value in the fifth argument.
		var psv = odonto?.OdontoPsvCod ?? 0;
		// The windows are computed for every tipo, although tipo 3 does not use them.
		var (iniExecIni, iniExecFim, execIni, execFim) = await ObterIntervalosHemiarcoAsync(plano, item, dtAgora);

		// Each window is checked on its own: the first date pair goes in the first two date slots
		// and the second pair in the last two; reaching RtcQtdLanc in either blocks. With
		// RtcQtdLanc 2 and a count of 2 the entry is refused, because the test is >=.
		if (tipo == 1)
		{
			var cp = await _restricaoRepository.ContarPlanosHemiarcoRestricaoAsync(
				plano.OdontoCod, plano.OdontoHemiarcoCod, item.RtcHemiarco, plano.SmkCod, psv, iniExecIni, iniExecFim, null, null);
			if (cp >= item.RtcQtdLanc)
			{
				return "Você atingiu o limite desse procedimento conforme parametrização de restrição";
			}

			cp = await _restricaoRepository.ContarPlanosHemiarcoRestricaoAsync(
				plano.OdontoCod, plano.OdontoHemiarcoCod, item.RtcHemiarco, plano.SmkCod, psv, null, null, execIni, execFim);
			if (cp >= item.RtcQtdLanc)
			{
				return "Você atingiu o limite desse procedimento conforme parametrização de restrição";
			}

			return string.Empty;
		}

		if (tipo == 2)
		{
			// The daily cap applies only when RtcQtdDia is set and above zero; null or 0 skips
			// straight to the interval check.
			if ((item.RtcQtdDia ?? 0) > 0)
			{
				// Today's span runs from 00:00:00 to 23:59:59 of the unit's date and is tested in
				// both date slot pairs, like the interval windows.
				var dthrIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
				var dthrFim = dtAgora.Date.Add(TimeSpan.Parse("23:59:59"));
				var cip = await _restricaoRepository.ContarPlanosHemiarcoRestricaoAsync(
					plano.OdontoCod, plano.OdontoHemiarcoCod, item.RtcHemiarco, plano.SmkCod, psv, dthrIni, dthrFim, null, null);
				if (cip >= (item.RtcQtdDia ?? 0))
				{
					return "Você atingiu o limite diário desse procedimento conforme parametrização de restrição";
				}

				cip = await _restricaoRepository.ContarPlanosHemiarcoRestricaoAsync(
					plano.OdontoCod, plano.OdontoHemiarcoCod, item.RtcHemiarco, plano.SmkCod, psv, null, null, dthrIni, dthrFim);
				if (cip >= (item.RtcQtdDia ?? 0))
				{
					return "Você atingiu o limite diário desse procedimento conforme parametrização de restrição";
				}
			}

			// Once the daily cap passes, tipo 2 still enforces RtcQtdLanc over the interval
			// windows, with its own message.
			var cm = await _restricaoRepository.ContarPlanosHemiarcoRestricaoAsync(
				plano.OdontoCod, plano.OdontoHemiarcoCod, item.RtcHemiarco, plano.SmkCod, psv, iniExecIni, iniExecFim, null, null);
			if (cm >= item.RtcQtdLanc)
			{
				return "Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";
			}

			cm = await _restricaoRepository.ContarPlanosHemiarcoRestricaoAsync(
				plano.OdontoCod, plano.OdontoHemiarcoCod, item.RtcHemiarco, plano.SmkCod, psv, null, null, execIni, execFim);
			if (cm >= item.RtcQtdLanc)
			{
				return "Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";
			}

			return string.Empty;
		}

		if (tipo == 3)
		{
			// Tipo 3 passes null for every date argument, so no time bound is given to the count.
			var cg = await _restricaoRepository.ContarPlanosHemiarcoRestricaoAsync(
				plano.OdontoCod, plano.OdontoHemiarcoCod, item.RtcHemiarco, plano.SmkCod, psv, null, null, null, null);
			if (cg >= item.RtcQtdLanc)
			{
				return "Você atingiu o limite desse procedimento conforme parametrização de restrição";
			}

			return string.Empty;
		}

		// Any other tipo imposes nothing.
		return string.Empty;
	}

	/// <summary>
	/// Applies the same tipo rules as the "M" checker, but skips the patient lookup and passes null
	/// as the fifth count argument instead of OdontoPsvCod.
	/// </summary>
	private async Task<string> VerificarRestricaoHDAsync(DTOOdontoPlano plano, RtcLan item, int tipo)
	{
		var dtAgora = await _fusoHorario.ObterHoraUnidade();
		var (iniExecIni, iniExecFim, execIni, execFim) = await ObterIntervalosHemiarcoAsync(plano, item, dtAgora);

		if (tipo == 1)
		{
			var sca = await _restricaoRepository.ContarPlanosHemiarcoRestricaoAsync(
				plano.OdontoCod, plano.OdontoHemiarcoCod, item.RtcHemiarco, plano.SmkCod, null, iniExecIni, iniExecFim, null, null);
			if (sca >= item.RtcQtdLanc)
			{
				return "Você atingiu o limite desse procedimento conforme parametrização de restrição";
			}

			sca = await _restricaoRepository.ContarPlanosHemiarcoRestricaoAsync(
				plano.OdontoCod, plano.OdontoHemiarcoCod, item.RtcHemiarco, plano.SmkCod, null, null, null, execIni, execFim);
			if (sca >= item.RtcQtdLanc)
			{
				return "Você atingiu o limite desse procedimento conforme parametrização de restrição";
			}

			return string.Empty;
		}

		if (tipo == 2)
		{
			if ((item.RtcQtdDia ?? 0) > 0)
			{
				var dthrIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
				var dthrFim = dtAgora.Date.Add(TimeSpan.Parse("23:59:59"));
				var scd = await _restricaoRepository.ContarPlanosHemiarcoRestricaoAsync(
					plano.OdontoCod, plano.OdontoHemiarcoCod, item.RtcHemiarco, plano.SmkCod, null, dthrIni, dthrFim, null, null);
				if (scd >= (item.RtcQtdDia ?? 0))
				{
					return "Você atingiu o limite diário desse procedimento conforme parametrização de restrição";
				}

				scd = await _restricaoRepository.ContarPlanosHemiarcoRestricaoAsync(
					plano.OdontoCod, plano.OdontoHemiarcoCod, item.RtcHemiarco, plano.SmkCod, null, null, null, dthrIni, dthrFim);
				if (scd >= (item.RtcQtdDia ?? 0))
				{
					return "Você atingiu o limite diário desse procedimento conforme parametrização de restrição";
				}
			}

			var sce = await _restricaoRepository.ContarPlanosHemiarcoRestricaoAsync(
				plano.OdontoCod, plano.OdontoHemiarcoCod, item.RtcHemiarco, plano.SmkCod, null, iniExecIni, iniExecFim, null, null);
			if (sce >= item.RtcQtdLanc)
			{
				return "Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";
			}

			sce = await _restricaoRepository.ContarPlanosHemiarcoRestricaoAsync(
				plano.OdontoCod, plano.OdontoHemiarcoCod, item.RtcHemiarco, plano.SmkCod, null, null, null, execIni, execFim);
			if (sce >= item.RtcQtdLanc)
			{
				return "Você atingiu o limite no intervalo de meses desse procedimento conforme parametrização de restrição";
			}

			return string.Empty;
		}

		if (tipo == 3)
		{
			var scf = await _restricaoRepository.ContarPlanosHemiarcoRestricaoAsync(
				plano.OdontoCod, plano.OdontoHemiarcoCod, item.RtcHemiarco, plano.SmkCod, null, null, null, null, null);
			if (scf >= item.RtcQtdLanc)
			{
				return "Você atingiu o limite desse procedimento conforme parametrização de restrição";
			}

			return string.Empty;
		}

		return string.Empty;
	}

	/// <summary>
	/// Returns two windows: the first starts at the found plan's PlanoDthrInicioExecucao and the
	/// second at its PlanoDthrExecucao, each extended by RtcIntervalo days. Without a positive
	/// RtcIntervalo, or without a plan, both windows run from today's midnight up to the current
	/// moment.
	/// </summary>
	private async Task<(DateTime IniExecIni, DateTime IniExecFim, DateTime ExecIni, DateTime ExecFim)> ObterIntervalosHemiarcoAsync(DTOOdontoPlano plano, RtcLan item, DateTime dtAgora)
	{
		var dthrTraIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
		if ((item.RtcIntervalo ?? 0) > 0)
		{
			var ultimo = await _restricaoRepository.BuscarPrimeiroPlanoHemiarcoPorSmkAsync(plano.OdontoHemiarcoCod, plano.SmkCod);
			if (ultimo != null)
			{
				// A missing date on the plan falls back to today's midnight. Example: RtcIntervalo
				// 30 and a start at day D 09:00 give a first window from D 09:00 to D+30 09:00.
				var plnData = ultimo.PlanoDthrInicioExecucao ?? dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
				var iniExecIni = plnData;
				var iniExecFim = plnData.AddDays(item.RtcIntervalo ?? 0);
				var plnData2 = ultimo.PlanoDthrExecucao ?? dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
				var execIni = plnData2;
				var execFim = plnData2.AddDays(item.RtcIntervalo ?? 0);
				return (iniExecIni, iniExecFim, execIni, execFim);
			}
		}

		// The same bounds fill both pairs here, so the two counts in each checker use identical
		// windows.
		return (dthrTraIni, dtAgora, dthrTraIni, dtAgora);
	}

	/// <summary>
	/// Chooses the joint checker by RtcConjuProfissional; any other value lets the entry pass.
	/// </summary>
	private async Task<string> ValidaRestConjuHAsync(RtcConju conju, DTOOdontoPlano plano)
	{
		switch (conju.RtcConjuProfissional)
		{
			case "M":
				return await ResConjuHMAsync(conju, plano);
			case "D":
				return await ResConjuHDAsync(conju, plano);
			default:
				break;
		}

		return string.Empty;
	}

	/// <summary>
	/// Checks one joint-restriction group against a window covering today, from midnight up to the
	/// current moment.
	/// </summary>
	private async Task<string> ResConjuHMAsync(RtcConju conju, DTOOdontoPlano plano)
	{
		var dtAgora = await _fusoHorario.ObterHoraUnidade();
		var odonto = await _restricaoRepository.BuscarOdontoAsync(plano.OdontoCod);
		var psv = odonto?.OdontoPsvCod ?? 0;
		var dthrIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
		var fechaActual = dtAgora;

		// The group's members are reloaded by RtcConjuId; a group with no members imposes nothing.
		var conju2 = await _restricaoRepository.BuscarHemiarcoConjuntoPorConjuIdAsync(conju.RtcConjuId);
		if (conju2.Count == 0)
		{
			return string.Empty;
		}

		// All member codes joined with commas, so codes A, B and C give "A,B,C"; a null member
		// still adds an empty segment, because Join treats null as empty.
		var lista = string.Join(",", conju2.Select(x => x.RtcConjuSmk1));
		foreach (var item in conju2.Select(x => x.RtcConjuSmk1))
		{
			// Empty codes are skipped, so a group whose members are all empty passes without any
			// query.
			if (string.IsNullOrEmpty(item))
			{
				continue;
			}

			// With RtcConjuBloq "S" the whole list is counted at once with the fifth flag set to
			// true; the two calls differ only in the last argument, and any positive count blocks.
			if (conju.RtcConjuBloq == "S")
			{
				var cmS = await _restricaoRepository.ContarPlanosHemiarcoConjuntoAsync(
					plano.OdontoCod, plano.OdontoHemiarcoCod, conju.RtcConjuHemiarco, lista, true, psv, dthrIni, fechaActual, true);
				if (cmS > 0)
				{
					return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
				}

				var cmS2 = await _restricaoRepository.ContarPlanosHemiarcoConjuntoAsync(
					plano.OdontoCod, plano.OdontoHemiarcoCod, conju.RtcConjuHemiarco, lista, true, psv, dthrIni, fechaActual, false);
				if (cmS2 > 0)
				{
					return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
				}
				// The count took the whole list; the other codes would repeat it.
				break;
			}
			else if (conju.RtcConjuBloq == "N")
			{
				// With "N" each member code is counted alone with the flag false, so a group of
				// three codes costs up to six queries; any other RtcConjuBloq value runs no query
				// and the group passes.
				var cnS = await _restricaoRepository.ContarPlanosHemiarcoConjuntoAsync(
					plano.OdontoCod, plano.OdontoHemiarcoCod, conju.RtcConjuHemiarco, item, false, psv, dthrIni, fechaActual, true);
				if (cnS > 0)
				{
					return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
				}

				var cnS2 = await _restricaoRepository.ContarPlanosHemiarcoConjuntoAsync(
					plano.OdontoCod, plano.OdontoHemiarcoCod, conju.RtcConjuHemiarco, item, false, psv, dthrIni, fechaActual, false);
				if (cnS2 > 0)
				{
					return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
				}
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Mirrors the "M" joint checker, skipping the patient lookup and passing null where that
	/// checker passes OdontoPsvCod.
	/// </summary>
	private async Task<string> ResConjuHDAsync(RtcConju conju, DTOOdontoPlano plano)
	{
		var dtAgora = await _fusoHorario.ObterHoraUnidade();
		var dthrIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
		var fechaActual = dtAgora;

		var conju2 = await _restricaoRepository.BuscarHemiarcoConjuntoPorConjuIdAsync(conju.RtcConjuId);
		if (conju2.Count == 0)
		{
			return string.Empty;
		}

		var lista = string.Join(",", conju2.Select(x => x.RtcConjuSmk1));
		foreach (var item in conju2.Select(x => x.RtcConjuSmk1))
		{
			if (string.IsNullOrEmpty(item))
			{
				continue;
			}

			if (conju.RtcConjuBloq == "S")
			{
				var cmS = await _restricaoRepository.ContarPlanosHemiarcoConjuntoAsync(
					plano.OdontoCod, plano.OdontoHemiarcoCod, conju.RtcConjuHemiarco, lista, true, null, dthrIni, fechaActual, true);
				if (cmS > 0)
				{
					return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
				}

				var cmS2 = await _restricaoRepository.ContarPlanosHemiarcoConjuntoAsync(
					plano.OdontoCod, plano.OdontoHemiarcoCod, conju.RtcConjuHemiarco, lista, true, null, dthrIni, fechaActual, false);
				if (cmS2 > 0)
				{
					return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
				}
				// The count took the whole list; the other codes would repeat it.
				break;
			}
			else if (conju.RtcConjuBloq == "N")
			{
				var cnS = await _restricaoRepository.ContarPlanosHemiarcoConjuntoAsync(
					plano.OdontoCod, plano.OdontoHemiarcoCod, conju.RtcConjuHemiarco, item, false, null, dthrIni, fechaActual, true);
				if (cnS > 0)
				{
					return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
				}

				var cnS2 = await _restricaoRepository.ContarPlanosHemiarcoConjuntoAsync(
					plano.OdontoCod, plano.OdontoHemiarcoCod, conju.RtcConjuHemiarco, item, false, null, dthrIni, fechaActual, false);
				if (cnS2 > 0)
				{
					return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
				}
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Checks pairs in both directions. For each rule in the first list it loads the second-side
	/// codes by RtcConjuId, and for each rule in the second list it loads the first-side codes. It
	/// then counts today's plans for every loaded code.
	/// </summary>
	private async Task<string> HemiarcoRCDoisPAsync(DTOOdontoPlano plano, List<RestricaoSmk1> smk1, List<RestricaoSmk2> smk2)
	{
		var dtAgora = await _fusoHorario.ObterHoraUnidade();
		var odonto = await _restricaoRepository.BuscarOdontoAsync(plano.OdontoCod);
		var psv = odonto?.OdontoPsvCod ?? 0;
		// The window runs from today's midnight up to the current moment, the same as in the joint
		// checks.
		var dthrHjIni = dtAgora.Date.Add(TimeSpan.Parse("00:00:00"));
		var dthrHjFim = dtAgora;

		if (smk1.Count > 0)
		{
			foreach (var item in smk1)
			{
				// Rules without counterparts are skipped before any professional lookup.
				var rest = await _restricaoRepository.BuscarRestricaoSmk2PorConjuIdAsync(item.RtcConjuId);
				if (rest.Count == 0)
				{
					continue;
				}

				// The professional code is read once per rule and applies to all of its
				// counterparts; a code other than "M" or "D" leaves the rule unchecked.
				var profissional = await _restricaoRepository.BuscarProfissionalConjuntoAsync(item.RtcConjuId);
				// Each counterpart procedure is counted; the first positive result blocks the
				// procedure.
				foreach (var i in rest)
				{
					if (profissional == "M")
					{
						// OdontoHemiarcoCod must have a value here, because .Value throws
						// InvalidOperationException when it is null; the two calls differ only in
						// the last argument.
						var ctA = await _restricaoRepository.ContarPlanosHemiarcoDoisProcedimentosAsync(
							plano.OdontoCod, plano.OdontoHemiarcoCod!.Value, i.RtcConjuSmk, psv, false, dthrHjIni, dthrHjFim, true);
						if (ctA > 0)
						{
							return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
						}

						var ctA2 = await _restricaoRepository.ContarPlanosHemiarcoDoisProcedimentosAsync(
							plano.OdontoCod, plano.OdontoHemiarcoCod!.Value, i.RtcConjuSmk, psv, false, dthrHjIni, dthrHjFim, false);
						if (ctA2 > 0)
						{
							return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
						}
					}
					else if (profissional == "D")
					{
						// The "D" branch passes null in place of OdontoPsvCod.
						var ctD = await _restricaoRepository.ContarPlanosHemiarcoDoisProcedimentosAsync(
							plano.OdontoCod, plano.OdontoHemiarcoCod!.Value, i.RtcConjuSmk, null, false, dthrHjIni, dthrHjFim, true);
						if (ctD > 0)
						{
							return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
						}

						var ctD2 = await _restricaoRepository.ContarPlanosHemiarcoDoisProcedimentosAsync(
							plano.OdontoCod, plano.OdontoHemiarcoCod!.Value, i.RtcConjuSmk, null, false, dthrHjIni, dthrHjFim, false);
						if (ctD2 > 0)
						{
							return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
						}
					}
				}
			}
		}

		if (smk2.Count > 0)
		{
			foreach (var item in smk2)
			{
				// Reverse direction: counterparts of a second-list rule come from the first side,
				// with the same professional rules and the same window.
				var rest = await _restricaoRepository.BuscarRestricaoSmk1PorConjuIdAsync(item.RtcConjuId);
				if (rest.Count == 0)
				{
					continue;
				}

				var profissional = await _restricaoRepository.BuscarProfissionalConjuntoAsync(item.RtcConjuId);
				foreach (var i in rest)
				{
					if (profissional == "M")
					{
						var c2m = await _restricaoRepository.ContarPlanosHemiarcoDoisProcedimentosAsync(
							plano.OdontoCod, plano.OdontoHemiarcoCod!.Value, i.RtcConjuSmk, psv, false, dthrHjIni, dthrHjFim, true);
						if (c2m > 0)
						{
							return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
						}

						var c2m2 = await _restricaoRepository.ContarPlanosHemiarcoDoisProcedimentosAsync(
							plano.OdontoCod, plano.OdontoHemiarcoCod!.Value, i.RtcConjuSmk, psv, false, dthrHjIni, dthrHjFim, false);
						if (c2m2 > 0)
						{
							return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
						}
					}
					else if (profissional == "D")
					{
						var c2d = await _restricaoRepository.ContarPlanosHemiarcoDoisProcedimentosAsync(
							plano.OdontoCod, plano.OdontoHemiarcoCod!.Value, i.RtcConjuSmk, null, false, dthrHjIni, dthrHjFim, true);
						if (c2d > 0)
						{
							return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
						}

						var c2d2 = await _restricaoRepository.ContarPlanosHemiarcoDoisProcedimentosAsync(
							plano.OdontoCod, plano.OdontoHemiarcoCod!.Value, i.RtcConjuSmk, null, false, dthrHjIni, dthrHjFim, false);
						if (c2d2 > 0)
						{
							return "Você não pode executar esse procedimento pois já foi executado um procedimento que esta em uma lista de restrição conjunta";
						}
					}
				}
			}
		}

		// Reaching here means no counterpart had a positive count in either call.
		return string.Empty;
	}
}
