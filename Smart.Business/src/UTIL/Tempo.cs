/*
 * Date and time helpers: minute differences between two moments, shifting a date-time by a span
 * and a day count with hand-made carrying, a format-and-parse round trip, and the local UTC offset
 * as text. The class holds no fields, so the methods share no state.
 */
namespace Smart.Business.UTIL
{

    public class Tempo
    {

        public Tempo() { }

        /// <summary>
        /// Only times of day are compared and dates are ignored. 23:50 to 00:10 the next day gives
        /// -1420 minutes, which is clamped to 0. Fractions truncate, so 90 seconds gives 1.
        /// </summary>
        public int CalcularMinutosDecorridos(DateTime dataHoraInicial, DateTime dataHoraFinal)
        {
            var hrIni = dataHoraInicial.TimeOfDay;
            var hrFim = dataHoraFinal.TimeOfDay;

            int minutosDecorridos = (int)((hrFim - hrIni).TotalSeconds / 60);

            // Ajustar para não retornar valores negativos
            if (minutosDecorridos < 0)
            {
                minutosDecorridos = 0;
            }

            return minutosDecorridos;
        }

        /// <summary>
        /// On the same calendar day, the result is total minutes, e.g. 08:00 to 09:30 gives "90".
        /// Across days, it is the day count plus a time-of-day difference that can be negative:
        /// 10:00 to 09:30 the next day gives "1 dias -30 min".
        /// </summary>
        public string CalculateTimeDifference(DateTime agm_hini, DateTime today)
        {
            int daysDiff = (today.Date - agm_hini.Date).Days;
            if (daysDiff == 0)
            {
                return ((int)(today - agm_hini).TotalMinutes).ToString();
            }
            else
            {
                int minutesDiff = (int)(today.TimeOfDay - agm_hini.TimeOfDay).TotalMinutes;
                return $"{daysDiff} dias {minutesDiff} min";
            }
        }

        /// <summary>
        /// Formats with formato and parses back with the current culture, dropping parts the format
        /// omits. "yyyy-MM-dd" yields that day at midnight. Text the culture cannot parse throws
        /// FormatException.
        /// </summary>
        public DateTime FormatarData(DateTime dt, string formato) { return DateTime.Parse(dt.ToString(formato)); }

        public string GetUtcOffset(DateTime dateTime)
        {            
            var data = dateTime.ToUniversalTime();
            DateTimeOffset localTimeZone = DateTimeOffset.Now;
            TimeSpan offset = localTimeZone.Offset;

            // The sign comes from the total minutes and the parts from absolute values, so an
            // offset of -3 hours gives "-03:00" and +5:30 gives "+05:30". The offset is read from
            // DateTimeOffset.Now.
            return string.Format("{0}{1:D2}:{2:D2}",
                   offset.TotalMinutes >= 0 ? "+" : "-",
                   Math.Abs(offset.Hours),
                   Math.Abs(offset.Minutes));
        }

        /// <summary>
        /// Shifts dthr by days_diff days plus the Hours, Minutes and Seconds of time_diff, backward
        /// when subtract is set. Units are carried by hand, and the Days part of time_diff is not
        /// used.
        /// </summary>
        public DateTime RelativeTime(DateTime dthr, TimeSpan time_diff, int days_diff, bool subtract)
        {
            DateTime dt = dthr.Date;
            TimeSpan tt = dthr.TimeOfDay;

            var sec_tmp = tt.Seconds;
            var min_tmp = tt.Minutes;
            var how_tmp = tt.Hours;

            if (subtract)
                days_diff = days_diff * -1;

            var seconds_diff = time_diff.Seconds;
            if (subtract)
                seconds_diff = seconds_diff * -1;

            var seg_adjust = sec_tmp + seconds_diff;

            // Overflow carries into the minute count checked next. 10:59:50 plus 15 seconds gives
            // 65 seconds, so 5 seconds and 60 minutes, which carry to 11:00:05.
            if (seg_adjust > 59)
            {
                min_tmp++;
                sec_tmp = seg_adjust - 60;
            }
            else if (seg_adjust < 0)
            {
                min_tmp--;
                sec_tmp = seg_adjust + 60;
            }
            else
            {
                sec_tmp = seg_adjust;
            }

            var mins_diff = time_diff.Minutes;
            if (subtract)
                mins_diff *= -1;
            var min_adjust = min_tmp + mins_diff;

            if (min_adjust > 59)
            {
                how_tmp++;
                min_tmp = min_adjust - 60;
            }
            else if (min_adjust < 0)
            {
                how_tmp--;
                min_tmp = min_adjust + 60;
            }
            else
            {
                min_tmp = min_adjust;
            }


            var hours_diff = time_diff.Hours;
            if (subtract)
                hours_diff *= -1;
            var hours_adjust = how_tmp + hours_diff;

            // An hour total outside 0–23 moves one day through days_diff, e.g. 23:30 plus 1 hour
            // gives 00:30 of the next day.
            if (hours_adjust > 23)
            {
                days_diff++;
                how_tmp = hours_adjust - 24;
            }
            else if (hours_adjust < 0)
            {
                days_diff--;
                how_tmp = hours_adjust + 24;
            }
            else
            {
                how_tmp = hours_adjust;
            }


            // The date is moved by the adjusted day count, then the rebuilt time of day is added.
            var dt2 = dt.AddDays(days_diff);
            TimeSpan t2 = new(how_tmp, min_tmp, sec_tmp);
            return dt2.Add(t2);
        }
    }
}
