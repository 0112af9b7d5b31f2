/*
 * Computes sunrise and sunset times for a date and position with the NOAA solar equations. CalcJD
 * turns a calendar date into the Julian Day of its 0h UT. CalcSunriseUTC or CalcSunsetUTC then
 * pass that day to CalcRawSunsetRiseUTC. It derives Julian centuries, the equation of time and the
 * solar declination from the chain of orbital helpers, and then the hour angle of the event.
 * Results are minutes after 0h UTC of that day, with longitude east-positive and all angles in
 * degrees except inside trig calls.
 */
using System;
namespace TorsaRex.Core.Lib.Astronomy
{
    public static class NoaaAstronomicalAlgorithms
    {
        /// <summary>
        /// Moves January and February to months 13 and 14 of the previous year and adds the
        /// Gregorian correction B. Example: 2000-01-01 gives year 1999, month 13, A = 19 and B =
        /// -13, so 2452653 + 428 + 1 - 13 - 1524.5 = 2451544.5, the Julian Day at 0h UT.
        /// </summary>
        public static double CalcJD(int year, int month, int day)
        {
            if (month <= 2)
            {
                year -= 1;
                month += 12;
            }
            double A = Math.Floor((double)year / 100);
            double B = 2 - A + Math.Floor(A / 4);

            double JD = Math.Floor(365.25 * (year + 4716)) + Math.Floor(30.6001 * (month + 1)) + day + B - 1524.5;
            return JD;
        }

        /// <summary>
        /// Return sunrise in UTC.
        /// Please notice that this method requres precise arguments. Reduction of double provision could be fatal.
        /// </summary>
        public static double CalcSunriseUTC(double JD, double latitude, double longitude)
        {
            // Works in two passes. The first estimates the event in minutes from the sun's
            // position at 0h UT. The second re-evaluates at JD plus that estimate as a day
            // fraction (minutes / 1440) for a sharper time. The result is not wrapped, so it may
            // fall below 0 or above 1440.
            var utcSunriseArgument = CalcRawSunsetRiseUTC(true, JD, latitude, longitude);
            var result = CalcRawSunsetRiseUTC(true, JD + utcSunriseArgument / 1440, latitude, longitude);
            return result;
        }

        /// <summary>
        /// Return sunset in UTC.
        /// Please notice that this method requres precise arguments. Reduction of double provision could be fatal.
        /// </summary>
        public static double CalcSunsetUTC(double JD, double latitude, double longitude)
        {
            // Same two-pass refinement as sunrise, with the hour angle taken negative.
            var utcSunsetArgument = CalcRawSunsetRiseUTC(false, JD, latitude, longitude);
            var result = CalcRawSunsetRiseUTC(false, JD + utcSunsetArgument / 1440, latitude, longitude);
            return result;
        }

        private static double CalcRawSunsetRiseUTC(bool sunrise, double JD, double latitude, double longitude)
        {
            double timeInJulianCent = CalcTimeJulianCent(JD);

            double eqTime = CalcEquationOfTime(timeInJulianCent);
            double solarDec = CalcSunDeclination(timeInJulianCent);

            double hourAngle = CalcHourAngle(sunrise, latitude, solarDec);
            double delta = longitude + RadToDeg(hourAngle);
            // Solar noon at Greenwich is 720 minutes, each degree is 4 minutes of time, and east
            // longitude moves the event earlier. Example: longitude 0, equation of time 0 and hour
            // angle 90 degrees give 720 - 360 = 360, which is 06:00 UTC; at sunset the angle is
            // -90 and the result is 1080.
            double timeUTC = 720 - 4.0 * delta - eqTime;
            return timeUTC;
        }

        private static double RadToDeg(double angleRad)
        {
            return (180.0 * angleRad / Math.PI);
        }

        private static double DegToRad(double angleDeg)
        {
            return (Math.PI * angleDeg / 180.0);
        }

        private static double CalcTimeJulianCent(double jd)
        {
            // Julian centuries from JD 2451545.0; 2000-01-01 0h (2451544.5) gives -0.5 / 36525.
            return (jd - 2451545.0) / 36525.0;
        }

        private static double CalcGeomMeanLongSun(double t)
        {
            double L0 = 280.46646 + t * (36000.76983 + t * (0.0003032));
            // Wraps the mean longitude into 0..360. The anomaly below is left unwrapped, since it
            // only feeds sine terms.
            while (L0 > 360.0)
            {
                L0 -= 360.0;
            }
            while (L0 < 0.0)
            {
                L0 += 360.0;
            }
            return L0; // in degrees
        }

        private static double CalcGeomMeanAnomalySun(double t)
        {
            double M = 357.52911 + t * (35999.05029 - 0.0001537 * t);
            return M; // in degrees
        }

        private static double CalcEccentricityEarthOrbit(double t)
        {
            double e = 0.016708634 - t * (0.000042037 + 0.0000001267 * t);
            return e; // unitless
        }

        private static double CalcSunEqOfCenter(double t)
        {
            double m = DegToRad(CalcGeomMeanAnomalySun(t));

            double sinm = Math.Sin(m);
            double sin2m = Math.Sin(m + m);
            double sin3m = Math.Sin(m + m + m);

            double C = sinm * (1.914602 - t * (0.004817 + 0.000014 * t)) + sin2m * (0.019993 - 0.000101 * t) + sin3m * 0.000289;
            return C; // in degrees
        }

        private static double CalcSunTrueLong(double t)
        {
            double l0 = CalcGeomMeanLongSun(t);
            double c = CalcSunEqOfCenter(t);

            double O = l0 + c;
            return O; // in degrees
        }

        private static double CalcSunApparentLong(double t)
        {
            double o = CalcSunTrueLong(t);

            // The same omega term is recomputed in CalcObliquityCorrection, and both apply a small
            // periodic correction from it.
            double omega = 125.04 - 1934.136 * t;
            double lambda = o - 0.00569 - 0.00478 * Math.Sin(DegToRad(omega));
            return lambda; // in degrees
        }

        private static double CalcMeanObliquityOfEcliptic(double t)
        {
            double seconds = 21.448 - t * (46.8150 + t * (0.00059 - t * (0.001813)));
            // Seconds of arc are added to 23 degrees 26 minutes; at t = 0 this gives 23 + (26 +
            // 21.448 / 60) / 60, about 23.4393 degrees.
            double e0 = 23.0 + (26.0 + (seconds / 60.0)) / 60.0;
            return e0; // in degrees
        }

        private static double CalcObliquityCorrection(double t)
        {
            double e0 = CalcMeanObliquityOfEcliptic(t);

            double omega = 125.04 - 1934.136 * t;
            double e = e0 + 0.00256 * Math.Cos(DegToRad(omega));
            return e; // in degrees
        }

        private static double CalcSunDeclination(double t)
        {
            double e = CalcObliquityCorrection(t);
            double lambda = CalcSunApparentLong(t);

            double sint = Math.Sin(DegToRad(e)) * Math.Sin(DegToRad(lambda));
            double theta = RadToDeg(Math.Asin(sint));
            return theta; // in degrees
        }

        private static double CalcEquationOfTime(double t)
        {
            double epsilon = CalcObliquityCorrection(t);
            double l0 = CalcGeomMeanLongSun(t);
            double e = CalcEccentricityEarthOrbit(t);
            double m = CalcGeomMeanAnomalySun(t);

            double y = Math.Tan(DegToRad(epsilon) / 2.0);
            y *= y;

            double sin2l0 = Math.Sin(2.0 * DegToRad(l0));
            double sinm = Math.Sin(DegToRad(m));
            double cos2l0 = Math.Cos(2.0 * DegToRad(l0));
            double sin4l0 = Math.Sin(4.0 * DegToRad(l0));
            double sin2m = Math.Sin(2.0 * DegToRad(m));

            double Etime = y * sin2l0 - 2.0 * e * sinm + 4.0 * e * y * sinm * cos2l0
                            - 0.5 * y * y * sin4l0 - 1.25 * e * e * sin2m;

            // Etime is in radians; it is turned into degrees and multiplied by 4 minutes of time
            // per degree of rotation.
            return RadToDeg(Etime) * 4.0; // in minutes of time
        }

        private static double CalcHourAngle(bool sunrise, double lat, double solarDec)
        {
            double latRad = DegToRad(lat);
            double sdRad = DegToRad(solarDec);

            // Cosine of the hour angle at which the sun's centre is 90.833 degrees from the
            // zenith. If the sun stays above or below that all day, the argument leaves -1..1 and
            // Math.Acos yields NaN, which flows through to the caller.
            double HAarg = Math.Cos(DegToRad(90.833)) / (Math.Cos(latRad) * Math.Cos(sdRad)) - Math.Tan(latRad) * Math.Tan(sdRad);

            if (!sunrise)
            {
                // Sunset takes the negative angle so that CalcRawSunsetRiseUTC places it after
                // noon.
                return -Math.Acos(HAarg);
            }

            return Math.Acos(HAarg);
        }
    }
}
