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
            var jd = NoaaAstronomicalAlgorithms.CalcJD(2024, 6, 21);

            Assert.InRange(NoaaAstronomicalAlgorithms.CalcSunriseUTC(jd, 50.0755, 14.4378), 2 * 60 + 50, 2 * 60 + 55);
            Assert.InRange(NoaaAstronomicalAlgorithms.CalcSunsetUTC(jd, 50.0755, 14.4378), 19 * 60 + 13, 19 * 60 + 18);
        }
    }
}
