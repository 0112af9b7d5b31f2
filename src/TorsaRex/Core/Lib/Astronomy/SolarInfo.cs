/*
 * Gives UTC sunrise and sunset for one calendar day and location. Each is computed on first read
 * through NoaaAstronomicalAlgorithms and then cached in its nullable field; Day and Location are
 * readonly, so the cache never needs resetting.
 */
using System;
namespace TorsaRex.Core.Lib.Astronomy
{
    public class SolarInfo
    {
        private DateTime? sunrise;
        private DateTime? sunset;

        public readonly DateTime Day;
        public readonly GpsLocation Location;

        public SolarInfo(DateTime date, GpsLocation location)
        {
            this.Day = date;
            this.Location = location;
            sunrise = null;
            sunset = null;
        }

        /// <summary>
        /// Time of the sunrise during a given day in UTC
        /// </summary>
        public DateTime Sunrise
        {
            get
            {
                if (!sunrise.HasValue)
                {
                    // Only the Year, Month and Day of Day feed the Julian Day; its time of day is
                    // ignored.
                    var sunriseArgument = NoaaAstronomicalAlgorithms.CalcSunriseUTC(NoaaAstronomicalAlgorithms.CalcJD(Day.Year, Day.Month, Day.Day), Location.Latitude, Location.Longitude);
                    // The minute count is added to that date's midnight marked as UTC, whatever
                    // Kind Day had. Counts outside 0..1440 land on the previous or next day.
                    sunrise = DateTime.SpecifyKind(Day.Date, DateTimeKind.Utc).AddMinutes(sunriseArgument);
                }

                return sunrise.Value;
            }
        }

        /// <summary>
        /// Time of the sunset during a given day in UTC.
        /// </summary>
        public DateTime Sunset
        {
            get
            {
                if (!sunset.HasValue)
                {
                    var sunsetArgument = NoaaAstronomicalAlgorithms.CalcSunsetUTC(NoaaAstronomicalAlgorithms.CalcJD(Day.Year, Day.Month, Day.Day), Location.Latitude, Location.Longitude);
                    sunset = DateTime.SpecifyKind(Day.Date, DateTimeKind.Utc).AddMinutes(sunsetArgument);
                }

                return sunset.Value;
            }
        }
    }
}
