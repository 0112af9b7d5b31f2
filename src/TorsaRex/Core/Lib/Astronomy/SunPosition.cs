using System;

namespace TorsaRex.Core.Lib.Astronomy
{
    public static class SunPosition
    {
        private const double Deg2Rad = Math.PI / 180.0;
        private const double Rad2Deg = 180.0 / Math.PI;

        /// <summary>
        /// Outputs degrees: azimuth in 0..360 and altitude above the horizon. Non-UTC input is
        /// converted first, and Unspecified kind is treated as local time.
        /// </summary>
        public static void CalculateSunPosition(DateTime dateTime, double latitude, double longitude, out double horizontalSunAngle, out double verticalSunAngle)
        {
            // https://en.wikipedia.org/wiki/Position_of_the_Sun
            dateTime = dateTime.ToUniversalTime();

            // Days from J2000.0 counted at 0h UT of the date. Example: 2000-01-01 gives
            // 734000-3500+30+1-730531.5 = -0.5.
            double julianDate = 367 * dateTime.Year - ((int)(1.75 * ((dateTime.Year + ((int)(((float)dateTime.Month + 9) / 12.0))))))
                                  + (int)(275 * (dateTime.Month / 9.0))
                                  + dateTime.Day - 730531.5;

            var n = julianDate / 36525.0;

            // Despite its name, this is the local sidereal angle in degrees. It is sidereal time
            // in hours multiplied by 15, plus east longitude.
            var rightAscension = (6.6974 + 2400.0513 * n + 1.0027379092558308 * ((double)dateTime.TimeOfDay.TotalHours)) * 15.0 + longitude;

            //compute the Sun's mean longitude
            n = ((julianDate + ((double)dateTime.TimeOfDay.TotalHours) / 24.0)) / 36525.0;
            var meanLongitude = CorrectAngle((Deg2Rad) * (280.466 + 36000.77 * n));

            //compute the Sun's mean anomaly
            var meanAnomaly = CorrectAngle((Deg2Rad) * (357.529 + 35999.05 * n));

            //compute the ecliptic longitude
            var halfWayAngle = Deg2Rad * ((1.915 - 0.005 * n) * Math.Sin(meanAnomaly) + 0.02 * Math.Sin(2.0 * meanAnomaly));
            var eclipticLongitude = CorrectAngle(meanLongitude + halfWayAngle);

            //compute obliquity of ecliptic
            var obliquityOfEcliptic = (23.439 - 0.013 * n) * Deg2Rad;

            //convert ecliptic longitude and obliquity of ecliptic to right
            //ascension (RA) and declination
            var rightAscension2 = Math.Atan2(Math.Cos(obliquityOfEcliptic) * Math.Sin(eclipticLongitude), Math.Cos(eclipticLongitude));
            var declination = Math.Asin(Math.Sin(rightAscension2) * Math.Sin(obliquityOfEcliptic));

            //compute local time angle from observer
            var localTimeAngle = CorrectAngle(rightAscension * (Deg2Rad)) - rightAscension2;

            //normalize local time angle
            if (localTimeAngle > Math.PI)
            {
                localTimeAngle -= 2 * Math.PI;
            }

            //calculate solar altitude
            var altitude = Math.Asin(Math.Sin(latitude * Deg2Rad) * Math.Sin(declination) + Math.Cos(latitude * Deg2Rad)
                                     * Math.Cos(declination) * Math.Cos(localTimeAngle));

            //calculate solar azimuth
            var y = -Math.Sin(localTimeAngle);
            var x = Math.Tan(declination) * Math.Cos(latitude * (Deg2Rad)) - Math.Sin(latitude * (Deg2Rad)) * Math.Cos(localTimeAngle);
            // Atan alone covers only (-π/2, π/2). The quadrant fixes below extend the result to
            // 0..2π. When x is 0, y/x becomes infinite and Atan returns ±π/2.
            var azimuth = Math.Atan(y / x);

            //normalize solar azimuth
            if (x < 0)
            {
                azimuth += Math.PI;
            }
            else if (y < 0)
            {
                azimuth += Math.PI * 2;
            }

            horizontalSunAngle = azimuth * Rad2Deg;

            verticalSunAngle = altitude * Rad2Deg;
        }

        private static double CorrectAngle(double angleInRadians)
        {
            // Take the modulus over 2π radians (360 degrees). In mathematics, mod denotes the modulo operation.
            // https://en.wikipedia.org/wiki/Modulo_operation
            // https://www.geeksforgeeks.org/c-modulo/
            // We use math remainder there because C# modulo returns the division remainder which have the dividend sign.
            // Ex: -20 % 360 = -20
            // In this case the remainder is alwaye positive
            // Ex: 20 % 360 = 20
            if (angleInRadians < 0d)
            {
                // Example: -0.5 becomes 2π-0.5. An exact negative multiple of 2π returns 2π, not
                // 0.
                return 2 * Math.PI - Math.Abs(angleInRadians) % (2 * Math.PI);
            }

            if (angleInRadians > 2 * Math.PI)
            {
                // Exactly 2π is returned unchanged, so the range is 0..2π inclusive.
                return angleInRadians % (2 * Math.PI);
            }

            return angleInRadians;
        }
    }
}
