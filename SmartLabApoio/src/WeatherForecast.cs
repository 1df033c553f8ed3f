/*
 * Holds a dated forecast whose Fahrenheit value is derived from Celsius; for example, 20 gives 32
 * + 35 = 67.
 */
using System;

namespace SmartLabApoio
{
    public class WeatherForecast
    {
        public DateOnly Date { get; set; }

        public int TemperatureC { get; set; }

        public int TemperatureF => 32 + (int)(TemperatureC / 0.5556);

        public string? Summary { get; set; }
    }
}
