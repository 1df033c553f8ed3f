namespace Smart.Infrastructure.Extensao;

public static class DateTimeExtensions
{
    /// <summary>
    /// A mesma data e hora com segundos e frações zerados.
    /// </summary>
    public static DateTime SemSegundos(this DateTime data)
    {
        return new DateTime(data.Year, data.Month, data.Day, data.Hour, data.Minute, 0, data.Kind);
    }
}
