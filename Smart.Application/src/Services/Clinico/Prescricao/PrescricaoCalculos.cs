/*
 * Builds the printable string of administration times for a prescription item, and converts an
 * entered dose into an absolute dose using a unit rule. GerarHorarioAplicacao picks one start time
 * from a default schedule, or from an hour offset after the prescription time, and passes it to
 * DefinirHorAplic. DefinirHorAplic expands that start into qtHor evenly spaced times and marks a
 * day change with a semicolon. CalcularDose works on its own: it scales the dose by body surface
 * area, by weight, or by a renal-function estimate, and returns a short marker string instead of a
 * number when required patient data is missing. All members are static and share no state.
 */
using System;
using System.Collections.Generic;

namespace Smart.Application.Services.Clinico.Prescricao
{
    public static class PrescricaoCalculos
    {
        /// <summary>
        /// Returns empty when there is no default schedule or, for more than one dose a day, when
        /// no listed time is later than dtApm's time of day. Example: "08,16" with qtDia 3 at 10:00
        /// skips 08, picks 16, and DefinirHorAplic yields "16, 00, 08".
        /// </summary>
        public static string GerarHorarioAplicacao(
            string usoCod,
            DateTime dtApm,
            int qtDia,
            string horAplicPadrao)
        {
            if (string.IsNullOrWhiteSpace(horAplicPadrao))
            {
                return string.Empty;
            }

            var hora = horAplicPadrao.Trim();
            // A value like "+2" means two hours after dtApm; with dtApm at 23:00 it becomes "01",
            // since only the two-digit hour is kept.
            if (hora.StartsWith("+") && int.TryParse(hora.Substring(1), out var offsetHoras))
            {
                hora = dtApm.AddHours(offsetHoras).ToString("HH");
            }

            // For one dose a day or fewer, the first listed time is taken without comparing it to
            // dtApm, so it may not parse and DefinirHorAplic then falls back to its default hour.
            if (qtDia <= 1)
            {
                return DefinirHorAplic(hora.Split(',')[0].Trim() + ",", usoCod, qtDia, dtApm);
            }

            foreach (var item in hora.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                // Only this single start time is passed on; the other doses are generated from the
                // interval, not taken from the list.
                if (LerHorario(item.Trim(), out var ts) && ts > dtApm.TimeOfDay)
                {
                    return DefinirHorAplic(item.Trim() + ",", usoCod, qtDia, dtApm);
                }
            }

            return string.Empty;
        }

        // A bare hour such as "14" is read as 14:00, not as days.
        private static bool LerHorario(string horario, out TimeSpan hora) =>
            TimeSpan.TryParse(horario.Contains(':') ? horario : horario + ":00", out hora);

        /// <summary>
        /// Expects a comma-terminated list of times; input containing "(" or lacking the final
        /// comma gives an empty result. qtHor is how many times to print, mult the gap in hours,
        /// mult_min the gap in minutes, and horDefault the start hour when no time parses.
        /// </summary>
        private static string DefinirHorAplic(string shoraplic, string pscUso, double qtDia, DateTime i_dtApm)
        {
            if (!shoraplic.EndsWith(",") || shoraplic.Contains("("))
            {
                return string.Empty;
            }

            var horDefault = 8;
            double mult;
            int qtHor;
            int mult_min;

            if (qtDia >= 1)
            {
                qtHor = (int)qtDia;
                // qtHor is an int, so this is integer division: 5 doses a day give a 4-hour gap,
                // not 4.8.
                mult = 24 / qtHor;
                if (qtDia > 24)
                {
                    // Above 24 doses a day the gap is counted in minutes instead, e.g. 48 gives
                    // 30-minute steps.
                    mult_min = (int)(1440 / qtDia);
                    mult = 0;
                }
                else
                {
                    mult_min = 0;
                }
            }
            else if (Math.Round(qtDia * 100, 0) == 67)
            {
                qtHor = 2;
                mult = 36;
                mult_min = 0;
            }
            else
            {
                // Without a usable daily count, the usage code sets count, interval and default
                // start, e.g. "8/8" gives three times 8 hours apart, starting at 06 if none
                // parsed.
                switch (pscUso.ToUpper())
                {
                    case "1/1":
                        horDefault = 8;
                        qtHor = 24;
                        mult = 1;
                        mult_min = 0;
                        break;
                    case "2/2":
                        horDefault = 8;
                        qtHor = 12;
                        mult = 2;
                        mult_min = 0;
                        break;
                    case "4/4":
                        horDefault = 8;
                        qtHor = 6;
                        mult = 4;
                        mult_min = 0;
                        break;
                    case "6/6":
                        horDefault = 6;
                        qtHor = 4;
                        mult = 6;
                        mult_min = 0;
                        break;
                    case "8/8":
                        horDefault = 6;
                        qtHor = 3;
                        mult = 8;
                        mult_min = 0;
                        break;
                    case "12/":
                        horDefault = 6;
                        qtHor = 2;
                        mult = 12;
                        mult_min = 0;
                        break;
                    case "1VD":
                        horDefault = 8;
                        qtHor = 1;
                        mult = 24;
                        mult_min = 0;
                        break;
                    case "2VD":
                        horDefault = 8;
                        qtHor = 2;
                        mult = 12;
                        mult_min = 0;
                        break;
                    case "3VD":
                        horDefault = 6;
                        qtHor = 3;
                        mult = 8;
                        mult_min = 0;
                        break;
                    case "4VD":
                        horDefault = 6;
                        qtHor = 4;
                        mult = 6;
                        mult_min = 0;
                        break;
                    default:
                        qtHor = 0;
                        mult = 0;
                        mult_min = 0;
                        break;
                }
            }

            // Unknown usage codes return the input unchanged, trailing comma included.
            if (qtHor <= 0)
            {
                return shoraplic;
            }

            var hora = new List<long>();
            var horas = new List<TimeSpan>();
            var cnt = 0;
            var restante = shoraplic;

            // Splits on commas, or on an earlier semicolon, so "08;20," yields 08 and 20; entries
            // that fail to parse are skipped and not counted in cnt.
            while (restante.Contains(","))
            {
                var idx = restante.IndexOf(',');
                var idxPontoVirgula = restante.IndexOf(';');
                if (idxPontoVirgula > 0 && idxPontoVirgula < idx)
                {
                    idx = idxPontoVirgula;
                }

                if (idx < 0)
                {
                    break;
                }

                var horarioSel = restante.Substring(0, idx).Trim();
                if (LerHorario(horarioSel, out var hor))
                {
                    var iHor = horarioSel.Contains(":")
                        ? int.Parse(horarioSel.Split(':')[0])
                        : int.Parse(horarioSel);

                    hora.Add(iHor);
                    horas.Add(hor);
                    cnt++;
                }

                restante = restante.Substring(idx + 1);
            }

            var prescricao = string.Empty;
            const string quebraPagina = " ";

            // Times beyond those supplied are built from the previous one, so horas has an entry
            // at index i before it is formatted.
            for (var i = 0; i < qtHor; i++)
            {
                if (i >= cnt)
                {
                    if (i == 0)
                    {
                        hora.Add(horDefault);
                        horas.Add(TimeSpan.FromHours(horDefault));
                    }
                    else
                    {
                        // In the 36-hour case with a first time at noon or later, the previous
                        // comma becomes "; -" and the gap drops to 12 hours: "14," gives "14;
                        // -02".
                        if (mult == 36 && i == 1 && horas[0] >= TimeSpan.FromHours(12))
                        {
                            mult = 12;
                            prescricao = prescricao.TrimEnd(' ');
                            prescricao = prescricao.Substring(0, prescricao.Length - 1) + ";" + quebraPagina + "-";
                        }

                        if (mult == 0 && mult_min > 0)
                        {
                            var tot = horas[i - 1].TotalMinutes;
                            horas.Add(TimeSpan.FromMinutes(tot + mult_min));
                        }
                        else
                        {
                            // TimeSpans keep growing past 24 hours; the "hh" format below prints
                            // only the hour component, so 26 hours prints as "02".
                            horas.Add(horas[i - 1].Add(TimeSpan.FromHours(mult)));
                            hora.Add((long)horas[i].TotalHours % 24);
                        }
                    }
                }

                // Among supplied times, the first one not later than its predecessor gets a
                // semicolon before it to mark the day change; at most one semicolon is inserted
                // here.
                if (i > 0 && i < cnt && !prescricao.Contains(";") && horas[i] <= horas[i - 1])
                {
                    prescricao = prescricao.TrimEnd();
                    if (prescricao.Length > 0)
                    {
                        prescricao = prescricao.Substring(0, prescricao.Length - 1) + ";" + quebraPagina;
                    }
                }

                // Whole hours print as two digits, others as hh:mm, each followed by ", ".
                if (horas[i].Minutes == 0)
                {
                    prescricao += horas[i].ToString("hh") + "," + quebraPagina;
                }
                else
                {
                    prescricao += horas[i].ToString("hh\\:mm") + "," + quebraPagina;
                }
            }

            // Strips the separator after the last time.
            return prescricao.TrimEnd(' ', ',');
        }

        /// <summary>
        /// Returns doseInformada unchanged when no unit rule is given, the dose is not a decimal in
        /// the current culture, or the rule is unknown; results have one to three decimals.
        /// </summary>
        public static string CalcularDose(
            string doseInformada,
            string tipoCalculoUnidade,
            decimal peso,
            decimal altura,
            decimal creatinina,
            decimal clearance,
            DateTime dtNasc,
            string sexo,
            string metodoAuc)
        {
            if (string.IsNullOrWhiteSpace(tipoCalculoUnidade))
            {
                return doseInformada;
            }

            if (!decimal.TryParse(doseInformada.Trim(), out var dose))
            {
                return doseInformada;
            }

            double doseCalculada = 0;
            switch (tipoCalculoUnidade.ToUpper())
            {
                case "M2":
                    if (peso <= 0 || altura <= 0)
                    {
                        return "SUPCORP?";
                    }

                    // Body surface area by the Mosteller formula, assuming kilograms and
                    // centimetres: 70 kg and 170 cm give about 1.82, so a dose of 100 becomes
                    // "181.8".
                    var calc = Math.Sqrt((double)(peso * altura) / 3600d);
                    doseCalculada = (double)dose * calc;
                    break;
                case "KG":
                    if (peso <= 0)
                    {
                        return "PESO?";
                    }

                    doseCalculada = (double)dose * (double)peso;
                    break;
                case "AUC":
                    double creatAjust = 0;
                    double sexoValor = 0;
                    double metodoValor = 0;
                    double auc = 0;
                    // The 0.85 factor applies to women in the Cockcroft-Gault branch; the sex
                    // check is a case-insensitive "M", so any other value, null included, counts
                    // as female.
                    double sexoPct = EhSexoMasculino(sexo) ? 1 : 0.85;

                    var hoje = DateTime.Today;
                    // Age in whole years, lowered by one when this year's birthday has not yet
                    // come.
                    var idade = hoje.Year - dtNasc.Year;
                    if (dtNasc.Date > hoje.AddYears(-idade))
                    {
                        idade--;
                    }

                    if (creatinina == 0 && clearance == 0)
                    {
                        return "CREAT?";
                    }

                    // The method match is exact and case-sensitive; any other value uses the
                    // supplied clearance or Cockcroft-Gault.
                    if (string.Equals(metodoAuc, "CKD-EPI", StringComparison.Ordinal) && creatinina > 0)
                    {
                        if (EhSexoMasculino(sexo))
                        {
                            creatAjust = (double)creatinina / 0.9d;
                            sexoValor = -0.411;
                            metodoValor = 1;
                        }
                        else
                        {
                            creatAjust = (double)creatinina / 0.7d;
                            sexoValor = -0.329;
                            metodoValor = 1.018;
                        }

                        // CKD-EPI, split by whether the creatinine ratio is below one; the Pow(1,
                        // ...) factors always equal 1. A 60-year-old man with creatinine 0.9 gets
                        // about 141 × 0.656 ≈ 92.5.
                        if (creatAjust < 1)
                        {
                            auc = 141 * Math.Pow(creatAjust, sexoValor) * Math.Pow(1, -1.209) * Math.Pow(0.993, idade) * metodoValor;
                        }
                        else
                        {
                            auc = 141 * Math.Pow(1, sexoValor) * Math.Pow(creatAjust, -1.209) * Math.Pow(0.993, idade) * metodoValor;
                        }

                        // Calvert formula: the entered target AUC times (renal function + 25).
                        doseCalculada = (double)dose * (auc + 25);
                    }
                    else if (clearance > 0)
                    {
                        doseCalculada = (double)dose * ((double)clearance + 25);
                    }
                    else
                    {
                        // Cockcroft-Gault: age 60, creatinine 1.0 and 72 kg male give 80, so a
                        // dose of 5 becomes 5 × 105 = "525.0".
                        auc = (140 - idade) / (double)creatinina;
                        auc *= (double)(peso * (decimal)sexoPct) / 72;
                        doseCalculada = (double)dose * (auc + 25);
                    }

                    break;
                default:
                    return doseInformada;
            }

            return doseCalculada.ToString("0.0##");
        }

        private static bool EhSexoMasculino(string sexo)
        {
            return string.Equals(sexo, "M", StringComparison.OrdinalIgnoreCase);
        }
    }
}
