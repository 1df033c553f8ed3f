/*
 * Date and time helpers: elapsed minutes clamped at zero, a day-and-minute difference string, a
 * format round-trip, the local UTC offset as text, and shifting a time by hours, minutes and
 * seconds with manual carries. The class keeps no state, and each method works on its own.
 */
using System;

namespace Smart.Util;

public class Tempo
{
	public Tempo()
	{
	}

	public int CalcularMinutosDecorridos(DateTime dataHoraInicial, DateTime dataHoraFinal)
	{
		TimeSpan diferencaHoras = dataHoraFinal - dataHoraInicial;

		// The cast truncates toward zero, so 90 seconds gives 1 minute and 59 seconds gives 0.
		var minutosDecorridos = (int)(diferencaHoras.TotalSeconds / 60);

		if (minutosDecorridos < 0)
		{
			minutosDecorridos = 0;
		}

		return minutosDecorridos;
	}

	public string CalculateTimeDifference(DateTime agm_hini, DateTime today)
	{
		// This counts calendar days and ignores the time of day, so 23:50 to 00:10 the next day
		// counts as 1 day.
		var diff_days = (today.Date - agm_hini.Date).Days;

		if (diff_days == 0)
		{
			return ((int)(today - agm_hini).TotalMinutes).ToString();
		}
		else
		{
			// This is the time-of-day difference only, so 23:50 to 00:10 the next day gives "1
			// dias -1420 min".
			var diff_minutes = (int)(today.TimeOfDay - agm_hini.TimeOfDay).TotalMinutes;
			return $"{diff_days} dias {diff_minutes} min";
		}
	}

	public DateTime FormatarData(DateTime dt, string formato)
	{
		// Renders dt with formato and parses the text back with the current culture, so any parts
		// the format leaves out take their default values.
		return DateTime.Parse(dt.ToString(formato));
	}

	public string GetUtcOffset(DateTime dateTime)
	{
		var utcDateTime = dateTime.ToUniversalTime();
		var localOffset = DateTimeOffset.Now.Offset;
		// The result uses the machine's current local offset, e.g. "-03:00"; the sign comes from
		// TotalMinutes because Hours and Minutes are made absolute.
		return string.Format("{0}{1:D2}:{2:D2}", localOffset.TotalMinutes >= 0 ? "+" : "-", Math.Abs(localOffset.Hours), Math.Abs(localOffset.Minutes));
	}

	/// <summary>
	/// Shifts dthr by the Hours, Minutes and Seconds of time_diff plus days_diff days, negated when
	/// subtract is true; time_diff.Days and milliseconds are ignored. Each field carries at most
	/// one unit into the next, e.g. 23:59:50 plus 00:00:15 gives seconds 65→5, minutes 60→0, hours
	/// 24→0 and one extra day.
	/// </summary>
	public DateTime RelativeTime(DateTime dthr, TimeSpan time_diff, int days_diff, bool subtract)
	{
		// Adição e Subtração (com arredondamento ao minuto)
		var data = dthr.Date;
		// Milliseconds of dthr are dropped because the result is rebuilt from whole hours, minutes
		// and seconds.
		TimeSpan hora = dthr.TimeOfDay;
		// Obter os segundos, minutos e horas
		var segundos = hora.Seconds;
		var minutos = hora.Minutes;
		var horas = hora.Hours;
		if (subtract)
		{
			days_diff = days_diff * -1;
		}

		// Ajustar os segundos e minutos caso ultrapassem os limites
		var today_seg = time_diff.Seconds;
		if (subtract)
		{
			today_seg = today_seg * -1;
		}

		var segundos_aux = (segundos + today_seg);
		if (segundos_aux > 59)
		{
			minutos += 1;
			segundos = segundos_aux - 60;
		}
		else if (segundos_aux < 0)
		{
			minutos -= 1;
			segundos = segundos_aux + 60;
		}
		else
		{
			segundos = segundos_aux;
		}

		var today_min = time_diff.Minutes;
		if (subtract)
		{
			today_min = today_min * -1;
		}

		var minutos_aux = (minutos + today_min);
		if (minutos_aux > 59)
		{
			horas += 1;
			minutos = minutos_aux - 60;
		}
		else if (minutos_aux < 0)
		{
			horas -= 1;
			minutos = minutos_aux + 60;
		}
		else
		{
			minutos = minutos_aux;
		}

		var today_horas = time_diff.Hours;
		if (subtract)
		{
			today_horas = today_horas * -1;
		}

		var horas_aux = (horas + today_horas);
		// An hour overflow or underflow moves into days_diff, which AddDays applies below.
		if (horas_aux > 23)
		{
			days_diff += 1;
			horas = horas_aux - 24;
		}
		else if (horas_aux < 0)
		{
			days_diff -= 1;
			horas = horas_aux + 24;
		}
		else
		{
			horas = horas_aux;
		}

		DateTime newDate = data.AddDays(days_diff);
		var tempo_novo = new TimeSpan(horas, minutos, segundos);
		return newDate.Add(tempo_novo);
	}
}
