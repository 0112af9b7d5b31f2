/*
 * Checks the solar calculations: on a summer day at a mid-latitude location, sunrise and sunset
 * fall within a few minutes of expected UTC times, and inside the polar circle in winter neither
 * one exists.
 */
using System;
using TorsaRex.Core.Lib.Astronomy;
using Xunit;

namespace TorsaRex.Tests
{
    public class AstronomyTests
    {
        [Fact]
        public void SunriseAndSunsetInPragueOnTheSummerSolstice()
        {
            // Published: Prague, 21 June 2024, sunrise 04:52 and sunset 21:15 CEST (02:52 / 19:15 UTC).
            var sun = new SolarInfo(new DateTime(2024, 6, 21, 12, 0, 0, DateTimeKind.Utc), new GpsLocation(50.0755, 14.4378));

            // The bounds are a few minutes wide, so small rounding differences in the algorithm
            // still pass.
            Assert.InRange(sun.Sunrise, new DateTime(2024, 6, 21, 2, 50, 0), new DateTime(2024, 6, 21, 2, 55, 0));
            Assert.InRange(sun.Sunset, new DateTime(2024, 6, 21, 19, 13, 0), new DateTime(2024, 6, 21, 19, 18, 0));
        }

        [Fact]
        public void NoSunriseOrSunsetInPolarNight()
        {
            // Tromsø, 21 December: the sun stays below the horizon all day.
            var jd = NoaaAstronomicalAlgorithms.CalcJD(2024, 12, 21);

            // A day with no sunrise or sunset is reported as NaN, not as a time or an exception.
            Assert.True(double.IsNaN(NoaaAstronomicalAlgorithms.CalcSunriseUTC(jd, 69.6492, 18.9553)));
            Assert.True(double.IsNaN(NoaaAstronomicalAlgorithms.CalcSunsetUTC(jd, 69.6492, 18.9553)));
        }
    }
}
