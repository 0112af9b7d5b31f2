/*
 * Converts colors packed into one int. The int's BitConverter bytes hold a 16-bit hue (0–65535 for
 * 0–360 degrees), an 8-bit saturation and an 8-bit value. IntToHsv and HsvToInt pack and unpack
 * those fields. The RGB, degree, fraction and Android Color methods build on them and on the two
 * private HSV/RGB conversions, which work on 0–1 channels. Equals compares packed colors with a
 * tolerance of one step per component.
 */
using Android.Graphics;
using System;

namespace TorsaRex.Core.Lib.Model
{
	public static class HueConverter
	{
        /// <summary>
        /// BitConverter uses the machine's byte order, so hue is the first two bytes as that order
        /// reads them, saturation the third and value the fourth.
        /// </summary>
        public static void IntToHsv(int val, out ushort hue, out byte sat, out byte value)
		{
			var bytes = BitConverter.GetBytes(val);
			hue = BitConverter.ToUInt16(bytes, 0);
			sat = bytes[2];
			value = bytes[3];
		}

        public static int HsvToInt(ushort hue, byte sat, byte value)
		{
			var bytes = BitConverter.GetBytes(hue);
			var bytes2 = new byte[] { bytes[0], bytes[1], sat, value };

			return BitConverter.ToInt32(bytes2, 0);
		}

        public static void IntToRgb(int val, out double r, out double g, out double b)
		{
			ushort hue;
			byte sat;
			byte value;
            IntToHsv(val, out hue, out sat, out value);
			ColorFromHue(hue, sat, value, out r, out g, out b);
		}

        public static int RgbToInt(double r, double g, double b)
		{
			ushort hue;
			byte sat;
			byte value;
            HueFromColor(r, g, b, out hue, out sat, out value);
            return HsvToInt(hue, sat, value);
		}

        public static void IntToHsvDegrees(int color, out double hue, out double sat, out double val)
		{
			ushort colorHue;
			byte colorSat;
			byte colorVal;
            IntToHsv(color, out colorHue, out colorSat, out colorVal);
			
			// 182.04 is about 65535/360 steps per degree; for example, raw hue 32768 gives 180.0.
			hue = colorHue / 182.04;
			sat = colorSat / 255.0;
			val = colorVal / 255.0;
		}

        public static int HsvDegreesToInt(double hue, double sat, double val)
		{
            // The casts truncate rather than round; for example, sat 0.5 gives (byte)127.5 = 127.
            return HsvToInt((ushort)(hue * 182.04), (byte)(sat * 255.0), (byte)(val * 255.0));
		}

        public static double GetHueDegrees(int color)
		{
			ushort hue;
			byte sat;
			byte val;
            IntToHsv(color, out hue, out sat, out val);
			return hue / 182.04;
		}

        public static double GetSaturation(int color)
		{
			ushort hue;
			byte sat;
			byte val;
            IntToHsv(color, out hue, out sat, out val);
			return sat / 255.0;
		}

        public static double GetBrightness(int color)
		{
			ushort hue;
			byte sat;
			byte val;
            IntToHsv(color, out hue, out sat, out val);
			return val / 255.0;
		}


		public static bool Equals(int hue1, int hue2)
		{
			ushort hueRaw1, hueRaw2;
			byte sat1, val1, sat2, val2;
            IntToHsv(hue1, out hueRaw1, out sat1, out val1);
            IntToHsv(hue2, out hueRaw2, out sat2, out val2);
            // Scales to whole degrees with integer division; for example, 32768*360/65535 = 180.
            // The product stays within int range, since 65535*360 is about 23.6 million.
            int hueDeg1 = hueRaw1 * 360 / 65535;
            int hueDeg2 = hueRaw2 * 360 / 65535;
            // Hue is compared in degrees, and saturation and value in raw 0–255 steps; each may
            // differ by 1.
            return Equals(hueDeg1, sat1, val1, hueDeg2, sat2, val2);
        }

		public static bool Equals(int v11, int v12, int v13, int v21, int v22, int v23)
		{
			return Math.Abs(v11 - v21) <= 1 && Math.Abs(v12 - v22) <= 1 && Math.Abs(v13 - v23) <= 1;
		}

		public static bool Equals(double v11, double v12, double v13, double v21, double v22, double v23, double epsilon)
		{
			return Math.Abs(v11 - v21) <= epsilon && Math.Abs(v12 - v22) <= epsilon && Math.Abs(v13 - v23) <= epsilon;
		}


		public static Color ColorFromHue(ushort hue, byte sat, byte val)
		{
			return ColorFromHue(255, hue, sat, val);
		}

		public static Color ColorFromHue(int alpha, ushort hue, byte sat, byte val)
		{
			double r, g, b;
            ColorFromHue(hue, sat, val, out r, out g, out b);

			// Each channel in 0–1 is scaled to 0–255 and rounded.
			return Color.Argb(alpha, (byte)Math.Round(r * 255), (byte)Math.Round(g * 255), (byte)Math.Round(b * 255));
		}


		// RGB -> HSV
		// everything in <0-1> interval
        private static void HueFromColor(double r, double g, double b, out ushort hue, out byte sat, out byte val)
		{
			// Example: r=1, g=0, b=0.5 gives max 1, min 0 and delta 1.
			double max = Math.Max(Math.Max(r, g), b);
			double min = Math.Min(Math.Min(r, g), b);

			double delta = max - min;
			double H = 0.0;
			double S = 0.0;
			double V = max;

			// Zero delta is a gray: hue and saturation stay 0 and only value is set. This also
			// keeps max=0 from dividing by zero.
			if (delta != 0)
			{
				if (max == r)
				{
					H = 60 * ((g - b) / delta);
					// For the example, 60*(0-0.5) = -30, which wraps to 330.
					if (H < 0) H += 360;
				}
				else if (max == g)
				{
					H = 60 * ((b - r) / delta + 2);
				}
				else if (max == b)
				{
					H = 60 * ((r - g) / delta + 4);
				}

				S = delta / max;
			}

			// 330 degrees becomes 330/360*65535 ≈ 60073.75, rounded to 60074.
			hue = (ushort)Math.Round(H / 360.0 * 65535);
			sat = (byte)Math.Round(S * 255);
			val = (byte)Math.Round(V * 255);
		}

		// HSV -> RGB
        // everything in <0-1> interval
        private static void ColorFromHue(ushort hueInt, byte sat, byte val, out double red, out double green, out double blue)
		{
			// Raw 65535 maps to exactly 360, which the first branch below treats like 0.
			double hue = ((double)hueInt * 360.0 / 65535.0);
			double s = ((double)sat / 255.0);
			double v = ((double)val / 255.0);

			// hue is a number from interval 0-360.
			// s (saturation) is decimal number from interval 0-1.
			// v (value) is decimal number from interval 0-1.

			double C = v * s;
			// X is the middle channel before m is added, peaking mid-sector; for example, hue 30
			// gives X = C/2.
			double X = C * (1 - Math.Abs(hue / 60 % 2 - 1));
			// m lifts all three channels so the largest equals v.
			double m = v - C;

			double r, g, b;
			if (hue < 60 || hue >= 360)
			{
				r = C;
				g = X;
				b = 0;
			}
			else if (hue < 120)
			{
				r = X;
				g = C;
				b = 0;
			}
			else if (hue < 180)
			{
				r = 0;
				g = C;
				b = X;
			}
			else if (hue < 240)
			{
				r = 0;
				g = X;
				b = C;
			}
			else if (hue < 300)
			{
				r = X;
				g = 0;
				b = C;
			}
			else
			{
				r = C;
				g = 0;
				b = X;
			}

			red = r + m;
			green = g + m;
			blue = b + m;
		}



	}
}
