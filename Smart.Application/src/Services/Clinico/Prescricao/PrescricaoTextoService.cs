/*
 * Builds the printable text of one prescription item from a Psc record, and picks the layout by
 * PscTip: activity codes "A", "D", "H" and "P"; codes "E" and "Q", where "Q" adds cycle data; and
 * medication codes "M" and "X". Records are fetched through IPrescricaoRepository. Unit, route,
 * use and mode codes become text through PrescricaoConversorDadoService, and some layout choices
 * depend on Ini settings. ObterPscTxtMedicamentoAsync sends unsuspended top-level "M" items to the
 * expanded layout and every other item to MontarTextoReceitaImpressaoAsync. Both builders pass
 * their result through RemoverPrefixosLegados, which strips leading line breaks and one leading "+
 * ".
 */
using Smart.Application.Interfaces.Repositories;
using Smart.Application.ServiceUtil;
using Ini = Smart.Application.ServiceUtil.Ini;
using Smart.Domain.Entities;

namespace Smart.Application.Services.Clinico.Prescricao;

public sealed class PrescricaoTextoService
{
    private readonly IPrescricaoRepository _prescricaoRepository;
    private readonly Ini _ini;
    /// <summary>
    /// Used both directly and through the private ConverterDadoPrescricaoAsync wrapper; every call
    /// passes a raw code and a type tag such as "UND", "VIA", "USO" or "MDO".
    /// </summary>
    private readonly PrescricaoConversorDadoService _conversorDadoService;

    public PrescricaoTextoService(IPrescricaoRepository prescricaoRepository, Ini ini, PrescricaoConversorDadoService conversorDadoService)
    {
        _prescricaoRepository = prescricaoRepository;
        _ini = ini;
        _conversorDadoService = conversorDadoService;
    }

	/// <summary>
	/// Returns an empty string for a PscTip that no case handles, unless PscDescr is set; in that
	/// case the cleaned PscDescr is returned.
	/// </summary>
	public async Task<string> MontarTextoReceitaImpressaoAsync(Psc psc, Bul? bulMedicamentoJaCarregado = null)
	{
		// d1280 is the CRLF separator between every output line this method builds.
		string pscTxt = "", calculoDose = "", usoTX = "", pscModoTX = "", viaTX = "", exibUnidadeDose = "", d1280 = "\r\n";

		// Runs for every PscTip, so a medication lookup by PscCod can happen even for activity
		// items; only the "M" and "X" branches use the result.
		Bul? ps = await ResolverBulMedicamentoAsync(psc, bulMedicamentoJaCarregado);

		switch (psc.PscTip)
		{
			case "A": // atividade
			case "D":
			case "H":
			case "P":
				{
					// A missing code or an unknown activity raises SmartWarningException, so the
					// caller gets no text at all.
					if (string.IsNullOrEmpty(psc.PscAdp))
						throw new Extensao.SmartWarningException("É necessário informar o código da atividade.");

					Adp adp = await _prescricaoRepository.BuscarAdpPorChaveAsync(psc.PscAdp, psc.PscTip)
						?? throw new Extensao.SmartWarningException("Atividade não encontrada.");

					string okNomManual = string.Empty;
					// The activity name is used only if it has more than one character after
					// trimming. Otherwise the item's own description is used, and then the
					// extended name.
					if (!string.IsNullOrWhiteSpace(adp.AdpNome) && adp.AdpNome.Trim().Length > 1)
					{
						pscTxt = adp.AdpNome;
					}
					else if (!string.IsNullOrWhiteSpace(psc.PscDescr))
					{
						pscTxt = psc.PscDescr;
					}
					else
					{
						pscTxt = adp.AdpNomeExtendido ?? string.Empty;
					}

					pscTxt = (pscTxt ?? string.Empty).TrimEnd();
					// okNomManual holds the extra wording from the activity's content or extended
					// name that the chosen name doesn't already show. For example, name "Abc" and
					// content "Abc - xyz" give "xyz", because the shared start is cut and leading
					// spaces, hyphens and colons are trimmed.
					var descricaoConsulta = !string.IsNullOrWhiteSpace(adp.AdpCont)
						? adp.AdpCont
						: adp.AdpNomeExtendido;
					if (!string.IsNullOrWhiteSpace(descricaoConsulta)
						&& !string.Equals(pscTxt.Trim(), descricaoConsulta!.Trim(), StringComparison.OrdinalIgnoreCase))
					{
						okNomManual = descricaoConsulta!.Trim();
						if (okNomManual.StartsWith(pscTxt.Trim(), StringComparison.OrdinalIgnoreCase))
						{
							okNomManual = okNomManual[pscTxt.Trim().Length..]
								.TrimStart(' ', '-', ':');
						}
					}

					// A suspended activity keeps only the name with the SUSPENSO prefix and an
					// optional start date; quantity, route, use and notes are left out.
					if (psc.PscStat == "S")
					{
						pscTxt = psc.PscDhSuspenso == null
							? "SUSPENSO: " + pscTxt
							: "SUSPENSO: " + pscTxt + " a partir de " + psc.PscDhSuspenso.Value.ToString("dd/MM/yyyy");
					}
					else
					{
						var partesUso = new List<string>();
						if (!string.IsNullOrWhiteSpace(psc.PscQtd))
						{
							var unidadeQtd = await ConverterDadoPrescricaoAsync(psc.PscUnidqt, "UND");
							// The quantity and its converted unit are joined only if they are
							// nonblank, so a missing unit adds no trailing space.
							partesUso.Add(string.Join(" ", new[] { psc.PscQtd.Trim(), unidadeQtd?.Trim() }
								.Where(valor => !string.IsNullOrWhiteSpace(valor))));
						}

						var viaAtividade = await ConverterDadoPrescricaoAsync(psc.PscVia, "VIA");
						if (!string.IsNullOrWhiteSpace(viaAtividade))
						{
							partesUso.Add(viaAtividade.Trim());
						}

						// Use codes "OBS" and "OB" are never converted here; they mark the note
						// itself as the use.
						if (!string.IsNullOrWhiteSpace(psc.PscUso) && psc.PscUso != "OBS" && psc.PscUso != "OB")
						{
							var usoAtividade = await ConverterDadoPrescricaoAsync(psc.PscUso.Trim(), "USO");
							if (!string.IsNullOrWhiteSpace(usoAtividade))
							{
								partesUso.Add(usoAtividade.Trim());
							}
						}

						if (partesUso.Count > 0)
						{
							// Example: quantity "2", unit text "X" and route text "V" give the
							// line "Uso: 2 X, V." under the name.
							pscTxt = pscTxt + d1280 + "Uso: " + string.Join(", ", partesUso) + ".";
						}

						// The extra wording goes on the same line as the Uso part. It is skipped
						// when it matches the note (ignoring case), so the same text doesn't
						// appear twice.
						if (!string.IsNullOrWhiteSpace(okNomManual))
						{
							if (!string.Equals(okNomManual, psc.PscObs?.Trim(), StringComparison.OrdinalIgnoreCase))
							{
								pscTxt = pscTxt + " " + okNomManual;
							}
						}

						if (!string.IsNullOrWhiteSpace(psc.PscObs))
						{
							pscTxt = pscTxt + d1280 + psc.PscObs.Trim();
						}
					}
					break;
				}
			case "E": // enfermagem
			case "Q":
				{
					string? pbvTipo = psc.PscTip;
					string pbvStat = psc.PscStat;

					if (string.IsNullOrEmpty(psc.PscAdp))
						throw new Extensao.SmartWarningException("É necessário informar o código da atividade.");

					Adp? adpX = await _prescricaoRepository.BuscarAdpPorChaveAsync(psc.PscAdp, pbvTipo);
					if (adpX == null)
						throw new Extensao.SmartWarningException("Atividade não encontrada.");

					// Here the extended name is used only when the short name has one character or
					// fewer; this rule differs from the activity branch.
					string pscTxtX = ((adpX.AdpNome?.Length ?? 0) <= 1 && !string.IsNullOrEmpty(adpX.AdpNomeExtendido)) ? adpX.AdpNomeExtendido : adpX.AdpNome;

					if (pbvStat == "S")
						pscTxt = psc.PscDhSuspenso == null
							? "SUSPENSO: " + pscTxtX
							: "SUSPENSO: " + pscTxtX + " a partir de " + psc.PscDhSuspenso.Value.ToString("dd/MM/yyyy");
					else
					{
						pscTxt = pscTxtX?.TrimEnd() ?? string.Empty;
						// Pads with '=' up to a width of 52. A 40-character name gets 12 signs,
						// and a name of 52 or more characters still gets one space and no signs.
						int tabulacao = Math.Max(0, 52 - pscTxt.Length);
						pscTxt = pscTxt + " " + new string('=', tabulacao);
						if (pbvTipo == "Q")
						{
							pscTxt += d1280;

							decimal? qCiclos = psc.PscQCiclos;
							// The decimal cycle fields are truncated to int, so 2.9 cycles prints
							// as 2; null becomes 0.
							int psc_q_ciclos = (int)(qCiclos ?? 0);

							decimal? qDuracao = psc.PscQDuracao;
							int psc_q_duracao = (int)(qDuracao ?? 0);

							decimal? qIntervalo = psc.PscQIntervalo;
							int psc_q_intervalo = (int)(qIntervalo ?? 0);

							int? qCiclo = psc.PscQCiclo;
							int psc_q_ciclo = qCiclo ?? 0;

							int? qDia = psc.PscQDia;
							int psc_q_dia = qDia ?? 0;

							// With setting PSC_S_CALC equal to "T", a compact line shows the
							// current cycle out of the total, plus the interval only when there is
							// more than one cycle. Any other value prints the longer two-line
							// layout.
							if (await _ini.GetIni("CONSULT", "PSC_S_CALC", "S") == "T")
							{
								pscTxt = pscTxt + "Ciclo: " + psc_q_ciclo.ToString("0") + " de " + psc_q_ciclos.ToString("0");
								if (psc_q_ciclos > 1 && psc_q_intervalo > 0)
									pscTxt = pscTxt + " (Intervalo: " + psc_q_intervalo.ToString("0") + "d)";
								pscTxt = pscTxt + new string(' ', 13) + "   Início : " + psc.PscDhini.ToString("dd/MM/yyyy");
							}
							else
							{
								pscTxt = pscTxt + "Ciclo(s) : " + psc_q_ciclos.ToString("00") + "   Duração: " + psc_q_duracao.ToString() + " dia(s)"
									+ "   Ciclo: " + psc_q_ciclo + d1280;
								if (psc_q_ciclos > 1)
									pscTxt = pscTxt + "Intervalo: " + psc_q_intervalo.ToString("00") + "   Início : " + psc.PscDhini.ToString("dd/MM/yyyy");
								else
									pscTxt = pscTxt + new string(' ', 13) + "   Início : " + psc.PscDhini.ToString("dd/MM/yyyy");
								// The day marker "D" plus the number is added only when PscQDia is
								// positive, and only in the longer layout.
								if (psc_q_dia > 0)
									pscTxt = pscTxt + "    D" + psc_q_dia.ToString();
							}
							if (!string.IsNullOrEmpty(psc.PscQCnvCod))
							{
								// The insurer line is added only if the lookup returns a nonempty
								// name.
								var convenio = await _prescricaoRepository.BuscarCnvNomeAsync(psc.PscQCnvCod);

								if (!string.IsNullOrEmpty(convenio))
									pscTxt = pscTxt + d1280 + "Conv.: " + convenio;
							}
						}
						if (!string.IsNullOrWhiteSpace(psc.PscObs))
						{
							pscTxt = pscTxt + d1280 + psc.PscObs;
						}
					}
					break;
				}
			case "M":
			case "X":
				{
					string? pbvStat = psc.PscStat;

					// Only "M" needs a code and a found medication; "X" items take their name from
					// PscDescr and need neither.
					if (psc.PscTip == "M")
					{
						if (string.IsNullOrEmpty(psc.PscCod))
							throw new Extensao.SmartWarningException("É necessário informar o código do medicamento.");

						if (ps == null)
							throw new Extensao.SmartWarningException("Medicamento não encontrado.");
					}

					string? pscObsIna = "";

					// The medication's instruction is kept to print last, and only when
					// BulIndInstPsc is "P".
					if (psc.PscTip == "M")
						if (ps != null)
							if (ps.BulIndInstPsc == "P" && !string.IsNullOrEmpty(ps.BulInstPsc))
								pscObsIna = ps.BulInstPsc;

					string? med = psc.PscTip == "M" ? (ps?.BulRotulo ?? ps?.BulNome ?? "") : psc.PscDescr ?? "";

					var pbvQtd = psc.PscQtd;
					string? pbvUnidqt = psc.PscUnidqt;
					var pbvDose = psc.PscDose;
					string? pbvUnid = psc.PscUnid;
					var pbvModo = psc.PscModo;
					var pbvUso = psc.PscUso;
					var pbvVia = psc.PscVia;

					// A child item (it has a parent number, no activity code and no cycles) is
					// shown as an add-on to its parent. A use or route equal to the parent's is
					// dropped. Dose, unit and mode are cleared. If PscAsc is 0, the dose becomes
					// the quantity. The name gets "+ " or "+ diluído em ".
					if ((psc.PscNumPai ?? 0) > 0 && string.IsNullOrEmpty(psc.PscAdp) && (psc.PscQCiclos ?? 0.0M) <= 0)
					{
						(string usoPai, string viaPai) = await _prescricaoRepository.BuscarPscPaiUsoViaAsync(
							psc.PscPac,
							psc.PscHsp,
							psc.PscNumPai!.Value); // condição do if já garante não-nulo

						if (usoPai == pbvUso)
							pbvUso = null;

						if (viaPai == pbvVia)
							pbvVia = null;

						if (psc.PscAsc == 0)
						{
							pbvQtd = pbvDose;
							pbvUnidqt = pbvUnid;
						}

						pbvDose = null;
						pbvUnid = null;
						pbvModo = null;

						if (ps?.BulIndDiluente == "S")
							med = "+ diluído em " + med;
						else if (!med?.TrimStart().StartsWith("+") ?? true)
							med = "+ " + med;
					}

					if (!string.IsNullOrEmpty(pbvUnidqt))
					{
						var unidade = await _conversorDadoService.ConverterDadoPrescricaoAsync(pbvUnidqt, "UND");
						pbvUnidqt = unidade;
					}

					// Dose "NE" is printed as empty.
					if (pbvDose == "NE")
						pbvDose = "";

					if (ps != null && !string.IsNullOrEmpty(ps.BulModo))
					{
						// This runs only for mode "INF" items with no quantity, and only for units
						// "GTM" or "MGM" with an integer dose. Example: dose 40 with unit "GTM"
						// gives 40 / 20 * 60 = 120. Clearing pbvUnid afterwards keeps the unit
						// from printing twice.
						if (ps.BulModo.Trim() == "INF" && string.IsNullOrEmpty(pbvQtd))
						{
							int pvqt_dil = 0;
							if (pbvUnid == "GTM")
								pvqt_dil = 20;
							else if (pbvUnid == "MGM")
								pvqt_dil = 60;

							if (pvqt_dil > 0 && int.TryParse(pbvDose, out int pbvDoseNumber))
							{
								int mlHora = (int)Math.Round((double)pbvDoseNumber / pvqt_dil * 60);
								var unidadeInfusao = await _conversorDadoService.ConverterDadoPrescricaoAsync(pbvUnid, "UND");
								calculoDose = pbvDose + " " + unidadeInfusao + " (" + mlHora.ToString() + " ml/hora) ";
								pbvUnid = "";
							}
						}
					}

					if (psc.PscAsc == 0)
					{
						// When setting PSC_SUSP_T is "S", status "@" replaces "S". The item then
						// gets the full text and a SUSPENSO prefix at the end, instead of the
						// short suspended text below.
						if (pbvStat == "S")
						{
							var validarTextoPscSusp = await _ini.GetIni("ASSIST", "PSC_SUSP_T", "N");
							if (validarTextoPscSusp == "S")
								pbvStat = "@";
						}

						var resultado = await _prescricaoRepository.BuscarBunPorCodAsync(pbvUnid);
						Bun? pbvBun = resultado;

						if (pbvBun != null && !string.IsNullOrEmpty(pbvBun.BunFormato))
						{
							// The dose is reformatted with the unit's format string only when it
							// parses as a decimal; otherwise it is kept as typed.
							if (decimal.TryParse(pbvDose, out decimal doseNumerica))
								pbvDose = doseNumerica.ToString(pbvBun.BunFormato);
						}

						string? txtObs = psc.PscObs;

						// With use "OBS" or "OB", the note becomes the use text and is cleared, so
						// it is not printed again at the end.
						if (pbvUso == "OBS" || pbvUso == "OB")
						{
							usoTX = txtObs;
							txtObs = "";
						}
						else
						{
							usoTX = await _conversorDadoService.ConverterDadoPrescricaoAsync(pbvUso, "USO");
						}

						pscModoTX = await _conversorDadoService.ConverterDadoPrescricaoAsync(pbvModo, "MDO");
						viaTX = await _conversorDadoService.ConverterDadoPrescricaoAsync(pbvVia, "VIA");
						exibUnidadeDose = await _conversorDadoService.ConverterDadoPrescricaoAsync(pbvUnid, "UND");
						// After this step pscModoTX always holds at least ".", so it is never
						// empty in the checks below.
						pscModoTX = !string.IsNullOrEmpty(pscModoTX) ? " " + pscModoTX : "";
						pscModoTX = pscModoTX + ".";

						if (pbvStat == "S")
						{
							string? pbvCalendario = psc.PscCalendario;
							if (psc.PscDhSuspenso == null)
							{
								if (!string.IsNullOrEmpty(pbvCalendario) && int.TryParse(pbvCalendario, out _))
								{
									pscTxt = "SUSPENSO: " + med + " (D" + pbvCalendario + ")";
								}
								else
								{
									pscTxt = "SUSPENSO: " + med;
								}
							}
							else
							{
								pscTxt = "SUSPENSO: " + med + " a partir de " + psc.PscDhSuspenso.Value.ToString("dd/MM/yyyy");
							}

							if (!string.IsNullOrEmpty(psc.PscObs) && psc.PscObs.StartsWith("Justificativa"))
							{
								pscTxt = pscTxt + d1280 + psc.PscObs;
							}

							// Leaves the switch at once, so a suspended item gets only the name,
							// the day or date, and a note only if it begins with "Justificativa".
							break;
						}

						if (string.IsNullOrEmpty(calculoDose))
						{
							calculoDose = pbvDose ?? "";
						}

						string? doseCap = "";
						// The calculated dose text is added only when there is a dose, the unit
						// has BunCalc and PscDoseCalc is set. A positive body surface value adds
						// "SC: " and two decimals.
						if (calculoDose.Length > 0)
						{
							if (!string.IsNullOrEmpty(pbvBun?.BunCalc))
							{
								if (!string.IsNullOrEmpty(psc.PscDoseCalc))
								{
									if ((psc.PscSupCorp ?? 0.0M) > 0.0M)
									{
										doseCap = "SC: " + psc.PscSupCorp?.ToString("0.00") + "m2, " + psc.PscDoseCalc;
									}
									else
									{
										doseCap = psc.PscDoseCalc;
									}

									if (!string.IsNullOrEmpty(pbvBun?.BunBunCodCalc))
									{
										var unidade = await _conversorDadoService.ConverterDadoPrescricaoAsync(pbvBun.BunBunCodCalc, "UND");
										doseCap = " (" + doseCap + " " + unidade + ")";
									}
								}
							}
						}

						if (string.IsNullOrEmpty(pbvQtd))
						{
							pscTxt = med;
						}
						else
						{
							// Pads the trimmed name with dots and cuts it to 53 characters, so the
							// quantity starts in the same column. For example, "Abc" becomes
							// "Abc", a space and 49 dots, then two spaces and the quantity with
							// its unit.
							pscTxt = (med?.Trim() + " " + new string('.', 53))[..53] + "  " + pbvQtd + " " + pbvUnidqt;
						}

						// This records whether a dose existed before the unit and calculated text
						// are added, since calculoDose is no longer empty after that.
						bool tmp_has_dose = calculoDose.Length > 0;

						if (!string.IsNullOrEmpty(exibUnidadeDose))
							calculoDose += " " + exibUnidadeDose;
						if (!string.IsNullOrEmpty(doseCap))
							calculoDose += " " + doseCap;

						// If the note contains any placeholder, all five are filled from the
						// computed texts and no separate Uso line is written; the note carries
						// that information.
						if (!string.IsNullOrEmpty(txtObs) && (txtObs.Contains("[DOSE]") || txtObs.Contains("[UNIDADE]") || txtObs.Contains("[VIA]") || txtObs.Contains("[USO]") || txtObs.Contains("[MODO]")))
						{
							txtObs = txtObs.Replace("[DOSE]", calculoDose?.Trim() ?? "");
							txtObs = txtObs.Replace("[UNIDADE]", exibUnidadeDose ?? "");
							txtObs = txtObs.Replace("[VIA]", viaTX ?? "");
							txtObs = txtObs.Replace("[USO]", usoTX ?? "");
							txtObs = txtObs.Replace("[MODO]", pscModoTX ?? "");
						}
						else
						{
							if (!string.IsNullOrEmpty(viaTX))
							{
								// Because pscModoTX is never empty, a nonempty route always gets a
								// trailing comma before the use text.
								if (!string.IsNullOrEmpty(usoTX) || !string.IsNullOrEmpty(pscModoTX)) viaTX = viaTX + ",";
							}

							if (tmp_has_dose)
							{
								pscTxt = pscTxt + d1280 + "Uso: " + calculoDose + ", " + viaTX + usoTX + pscModoTX;
							}
							else if ((usoTX + viaTX + pscModoTX).Trim().Length > 1)
							{
								if (!string.IsNullOrEmpty(usoTX) || !string.IsNullOrEmpty(viaTX))
								{
									pscTxt = pscTxt + d1280 + "Uso: " + viaTX + usoTX + pscModoTX;
								}
							}
						}

						if (!string.IsNullOrEmpty(psc.PscBulDiluente))
						{
							var medDiluente = await _prescricaoRepository.BuscarBulPorMedAsync(psc.PscBulDiluente);

							if (medDiluente != null)
							{
								// The diluent's label is used when it has more than one character
								// after trimming; otherwise its name is used. A unit code given on
								// the item takes priority over the diluent's default unit, and
								// either one is swapped for the abbreviation when one exists.
								string medDiluenteNome = !string.IsNullOrEmpty(medDiluente.BulRotulo?.Trim()) && medDiluente.BulRotulo.Trim().Length > 1 ? medDiluente.BulRotulo : medDiluente.BulNome;
								string pscDiluenteUnidTmp = string.IsNullOrEmpty(psc.PscDiluenteUnid) ? medDiluente.BulUnid ?? "" : psc.PscDiluenteUnid;

								if (!string.IsNullOrEmpty(pscDiluenteUnidTmp))
								{
									var unidade = await _prescricaoRepository.BuscarBunPorCodAsync(pscDiluenteUnidTmp);
									if (unidade != null && !string.IsNullOrEmpty(unidade.BunAbrev))
									{
										pscDiluenteUnidTmp = unidade.BunAbrev;
									}
								}

								pscTxt = pscTxt + d1280;
								if (psc.PscDiluenteQt == null || psc.PscDiluenteQt <= 0)
								{
									pscTxt = pscTxt + "diluído em " + medDiluenteNome + ".";
								}
								else
								{
									// The diluent quantity is truncated to int, so 100.5 prints as
									// 100.
									pscTxt = pscTxt + "diluído em " + ((int)psc.PscDiluenteQt) + " " + pscDiluenteUnidTmp + " de " + medDiluenteNome + ".";
								}
							}
						}

						string? pscCalendarioTmp = psc.PscCalendario;

						// Setting PSCTXT_DIA equal to "S" adds calendar text. A value of "1" adds
						// nothing, "1-7" adds " (durante 7 dias)", and any other value is printed
						// as " (dias: value)".
						if (!string.IsNullOrEmpty(pscCalendarioTmp) && pscCalendarioTmp != "1")
						{
							if (await _ini.GetIni("CONSULT", "PSCTXT_DIA", "N") == "S")
							{
								if (pscCalendarioTmp.StartsWith("1-") && int.TryParse(pscCalendarioTmp.Substring(2), out var qtd))
								{
									pscTxt = pscTxt + " (durante " + pscCalendarioTmp.Substring(2) + " dias)";
								}
								else
								{
									pscTxt = pscTxt + " (dias: " + pscCalendarioTmp + ")";
								}
							}
						}

						if (!string.IsNullOrEmpty(txtObs))
							pscTxt = pscTxt + d1280 + txtObs;

						if (!string.IsNullOrEmpty(pscObsIna))
							pscTxt = pscTxt + d1280 + pscObsIna;

						// The short suspended text is skipped for status "@"; instead the full
						// text gets the prefix, with a numeric calendar as "(D n)" or with the
						// suspension date followed by a line break.
						if (pbvStat == "@")
						{
							if (psc.PscDhSuspenso == null)
							{
								string? varCalendario = psc.PscCalendario;
								if (!string.IsNullOrEmpty(varCalendario) && int.TryParse(varCalendario, out _))
								{
									pscTxt = "SUSPENSO: (D" + varCalendario + ") " + pscTxt;
								}
								else
								{
									pscTxt = "SUSPENSO: " + pscTxt;
								}
							}
							else
							{
								pscTxt = "SUSPENSO a partir de " + psc.PscDhSuspenso.Value.ToString("dd/MM/yyyy") + ": " + d1280 + pscTxt;
							}
						}
					}
					else
					{
						// When PscAsc is not 0, the short layout is used. It has no dose or
						// diluent; a suspended item shows only the prefixed name.
						if (pbvStat == "S")
						{
							pscTxt = "SUSPENSO: " + med;
							break;
						}

						string? txtObs = psc.PscObs;

						if (pbvUso == "OBS" || pbvUso == "OB")
						{
							if (!string.IsNullOrEmpty(txtObs))
							{
								usoTX = txtObs;
								txtObs = "";
							}
							else
							{
								usoTX = "";
							}
						}
						else
						{
							usoTX = await _conversorDadoService.ConverterDadoPrescricaoAsync(pbvUso, "USO");
						}

						viaTX = await _conversorDadoService.ConverterDadoPrescricaoAsync(pbvVia, "VIA");
						exibUnidadeDose = await _conversorDadoService.ConverterDadoPrescricaoAsync(pbvUnid, "UND");

						// pscTxt is still empty here, so this only adds "+ " when the name doesn't
						// already start with "+".
						pscTxt = (med?.TrimStart().StartsWith("+") ?? false) || (pscTxt?.TrimStart().StartsWith("+") ?? false)
							? ""
							: "+ ";

						if (string.IsNullOrEmpty(pbvQtd))
						{
							pscTxt = pscTxt + med + d1280;
						}
						else
						{
							// The name is padded to 51 characters with dots, after one space, and
							// then cut to 53. Names longer than 52 characters are truncated.
							int preenchimento = Math.Max(0, 51 - (med?.Trim()?.Length ?? 0));
							pscTxt = pscTxt + med?.Trim() + " " + new string('.', preenchimento);
							pscTxt = pscTxt.Substring(0, Math.Min(pscTxt.Length, 53)) + "  " + pbvQtd + " " + pbvUnidqt + d1280;
						}

						// The route comes before the use, and empty parts are dropped.
						if (!string.IsNullOrEmpty(usoTX) || !string.IsNullOrEmpty(viaTX))
							pscTxt = pscTxt + "Uso: " + string.Join(", ", new[] { viaTX, usoTX }.Where(v => !string.IsNullOrEmpty(v))) + ".";

						if (!string.IsNullOrEmpty(txtObs))
							pscTxt = pscTxt + d1280 + txtObs;
					}
					break;
				}
		}

		// The "+ " added to child items at the start of the text is removed here, and so are
		// leading line breaks.
		pscTxt = PrescricaoTextoService.RemoverPrefixosLegados(pscTxt);

		if (string.IsNullOrWhiteSpace(pscTxt) && !string.IsNullOrWhiteSpace(psc.PscDescr))
		{
			pscTxt = PrescricaoTextoService.RemoverPrefixosLegados(psc.PscDescr);
		}

		return pscTxt;
	}

	private static string RemoverPrefixosLegados(string texto)
	{
		texto = (texto ?? string.Empty).TrimStart('\r', '\n');
		if (texto.StartsWith("+ ", StringComparison.Ordinal))
			texto = texto[2..];
		return texto.TrimStart('\r', '\n');
	}

	/// <summary>
	/// Only an unsuspended "M" item without a parent number gets the expanded layout; child,
	/// suspended and all other items use the receipt layout. Passing bul means the receipt builder
	/// reuses it when BulMed matches PscCod.
	/// </summary>
	public async Task<string> ObterPscTxtMedicamentoAsync(Psc psc, Bul bul)
	{
        if (psc.PscTip == "M")
		{
			if (psc.PscNumPai == null && psc.PscStat != "S")
			{
				return await MontarTextoMedicamentoExpandidoEsquemaAsync(psc, bul);
			}
		}

		return await MontarTextoReceitaImpressaoAsync(psc, bul);
	}

	public async Task<string> MontarTextoMedicamentoExpandidoEsquemaAsync(Psc psc, Bul bul)
	{
		// This layout prefers the medication's name over its label, unlike the receipt layout,
		// which prefers the label.
		var nomePrescricao = string.IsNullOrWhiteSpace(bul.BulNome)
			? bul.BulRotulo?.Trim() ?? string.Empty
			: bul.BulNome.Trim();

		var texto = nomePrescricao;
		var detalhesUso = new List<string>();
		
		if (!string.IsNullOrWhiteSpace(psc.PscDose))
		{
			var unidadeDose = await ConverterDadoPrescricaoAsync(psc.PscUnid, "UND");
			// The dose and its converted unit form the first Uso part, then the route and the use;
			// the result is "Uso: a, b, c.".
			detalhesUso.Add(string.Join(" ", new[] { psc.PscDose.Trim(), unidadeDose?.Trim() }
				.Where(valor => !string.IsNullOrWhiteSpace(valor))));
		}

		var via = await ConverterDadoPrescricaoAsync(psc.PscVia, "VIA");
		if (!string.IsNullOrWhiteSpace(via))
		{
			detalhesUso.Add(via.Trim());
		}

		var uso = await ConverterDadoPrescricaoAsync(psc.PscUso, "USO");
		if (!string.IsNullOrWhiteSpace(uso))
		{
			detalhesUso.Add(uso.Trim());
		}

		if (detalhesUso.Count > 0)
		{
			texto = texto + "\r\n" + "Uso: " + string.Join(", ", detalhesUso) + ".";
		}

		if (!string.IsNullOrWhiteSpace(psc.PscObs))
		{
			texto = texto + "\r\n" + psc.PscObs.Trim();
		}

		if (!string.IsNullOrWhiteSpace(psc.PscBulDiluente))
		{
			var medDiluente = await _prescricaoRepository.BuscarBulPorMedAsync(psc.PscBulDiluente);
			if (medDiluente != null)
			{
				// The label is used only when it has more than one character after trimming;
				// otherwise the name is used.
				var nomeDiluente = string.IsNullOrWhiteSpace(medDiluente.BulRotulo) || medDiluente.BulRotulo.Trim().Length <= 1
					? medDiluente.BulNome?.Trim() ?? string.Empty
					: medDiluente.BulRotulo.Trim();

				var unidadeDiluente = string.IsNullOrWhiteSpace(psc.PscDiluenteUnid)
					? medDiluente.BulUnid
					: psc.PscDiluenteUnid;

				if (!string.IsNullOrWhiteSpace(unidadeDiluente))
				{
					var und = await _prescricaoRepository.BuscarBunPorCodAsync(unidadeDiluente);
					// Falls back to the raw unit code when there is no unit record or it has no
					// abbreviation.
					unidadeDiluente = und?.BunAbrev ?? unidadeDiluente;
				}

				texto += "\r\ndiluído em ";
				// A null quantity compares as not greater than zero, so only a positive quantity
				// prints the amount and unit.
				if (psc.PscDiluenteQt > 0)
					texto += $"{(int)psc.PscDiluenteQt!.Value} {unidadeDiluente} de ";
				texto += nomeDiluente + ".";
			}
		}

		if (bul.BulIndInstPsc == "P" && !string.IsNullOrWhiteSpace(bul.BulInstPsc))
		{
			texto = texto + "\r\n" + bul.BulInstPsc.Trim();
		}

		return RemoverPrefixosLegados(texto);
	}

	private async Task<Bul?> ResolverBulMedicamentoAsync(Psc psc, Bul? prefetched)
	{
		// The preloaded record is reused only when its BulMed equals PscCod after trimming,
		// ignoring case; any mismatch, or a blank on either side, triggers a fresh lookup by
		// PscCod.
		if (prefetched != null
			&& !string.IsNullOrWhiteSpace(prefetched.BulMed)
			&& !string.IsNullOrWhiteSpace(psc.PscCod)
			&& string.Equals(prefetched.BulMed.Trim(), psc.PscCod.Trim(), StringComparison.OrdinalIgnoreCase))
			return prefetched;

		return await _prescricaoRepository.BuscarBulPorMedAsync(psc.PscCod);
	}

	private Task<string> ConverterDadoPrescricaoAsync(string? dado, string tipo)
		=> _conversorDadoService.ConverterDadoPrescricaoAsync(dado, tipo);
}
