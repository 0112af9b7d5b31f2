/*
 * Tests that packed colours survive round trips through RGB and degree-based HSV, and that a
 * back-off delay doubles per failure, stops at its cap and resets on success.
 */
using System;
using System.Linq;
using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.Model;
using Xunit;

namespace TorsaRex.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void HueConverterRoundTripsPackedColours()
        {
            // Each tuple pairs a different hue with its own saturation and value, so the round
            // trips are checked on more than one colour.
            foreach (var (hue, sat, val) in new[] { (0, 255, 255), (21845, 128, 200), (43690, 255, 64), (60000, 10, 255) })
            {
                var packed = HueConverter.HsvToInt((ushort)hue, (byte)sat, (byte)val);
                double r, g, b, degrees, s, v;
                HueConverter.IntToRgb(packed, out r, out g, out b);
                Assert.True(HueConverter.Equals(packed, HueConverter.RgbToInt(r, g, b)));
                HueConverter.IntToHsvDegrees(packed, out degrees, out s, out v);
                Assert.True(HueConverter.Equals(packed, HueConverter.HsvDegreesToInt(degrees, s, v)));
            }
            var green = HueConverter.ColorFromHue(21845, 255, 255);
            // Bytes are compared in alpha, red, green, blue order, so hue 21845 at full saturation
            // and value must give opaque pure green.
            Assert.Equal(new byte[] { 255, 0, 255, 0 }, new[] { green.A, green.R, green.G, green.B });
        }

        [Fact]
        public void BackOffDoublesUpToItsCapAndResetsOnSuccess()
        {
            var backOff = new BackOff(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(5));

            // Each delay is read just after its failure: from 1 s, four failures give 2, 4, then 8
            // capped to 5, then 5 again.
            var delays = Enumerable.Range(0, 4).Select(i => { backOff.ReportFailure(); return backOff.Value.TotalSeconds; }).ToList();
            backOff.ReportSuccess();

            Assert.Equal(new double[] { 2, 4, 5, 5 }, delays);
            // After a success the delay is the initial 1 s, not the 5 s cap.
            Assert.Equal(TimeSpan.FromSeconds(1), backOff.Value);
        }
    }
}
