/*
 * Decides, on a fixed schedule, a new tilt for a slatted blind from the sun's position and the
 * room temperature. Callers go in order: Update first (fresh settings, cycle time, location,
 * cleared plan), then UpdateAndCheck, which copies the schedule settings and runs the time, sun-up
 * and interval checks that may set angleChangeIsPlanned, then GetSlope. When a change is planned
 * and the sun lies inside the window's view, GetSlope returns the new tilt as a 0..1 fraction of
 * the blind's range, else null. The sun angles, the planned flag, the last change time and the
 * thermostat's temperatureOK carry state from one call to the next.
 */
using System;
using TorsaRex.Core.Lib.Astronomy;

namespace TorsaRex.Core.Lib.IFTTT
{
    public class BlindsAccordingToSunControl
    {
        /// <summary>
        /// Right angle in degrees: the upper tilt limit, half the range of a 180-degree blind, and
        /// the span from the window's direction to each side limit.
        /// </summary>
        private const int basicAngle = 90;
        private const int minAngleDifference = 10;

        /// <summary>
        /// Sun azimuth and elevation in degrees, filled by SunPosition.CalculateSunPosition only
        /// when the time window and sun-up checks pass; otherwise they keep the previous cycle's
        /// values.
        /// </summary>
        private double horizontalSunAngle;
        private double verticalSunAngle;

        /// <summary>
        /// Result of GetSlope, reset to null on each call and set only by ChangeBlindsAngle, so
        /// null means leave the blind as it is.
        /// </summary>
        private double? resultBlindAngle;

        /// <summary>
        /// Time of the last computed change; it stays at the DateTime default (year 1) until the
        /// first change, which CheckIfLastAngleChangeWasSuccessful treats as OK.
        /// </summary>
        private DateTime lastAngleChange;

        /// <summary>
        /// Snapshot of DateTime.Now taken by Update; the schedule and sun checks read this value
        /// rather than the live clock, so they all agree within one cycle.
        /// </summary>
        private DateTime dateTime;



        private bool sunIsUp;
        private bool timeIsInInterval;
        private bool angleChangeIsInInterval;
        private bool lastAngleChangeOK;
        /// <summary>
        /// Set by CheckBasicCriteria and cleared only by Update; GetSlope computes a new angle only
        /// while it is true.
        /// </summary>
        private bool angleChangeIsPlanned;

        private Blind blind;
        private Thermostat thermostat;

        private BasicSettings basicSettings;


        /// <summary>
        /// GetSlope overwrites minAngle and maxAngle on the caller's object (0..90, or -90..90 when
        /// type180) and turns currentAngle from a fraction of that range into degrees.
        /// </summary>
        public class Blind
        {
            public bool type180 { get; set; }
            public int minAngle { get; set; }
            public int maxAngle { get; set; }
            /// <summary>
            /// Degrees taken off each side of the view: left and right narrow the 90-degree span on
            /// either side of windowHorizontalAngle, top and bottom narrow the 0..90 elevation
            /// band.
            /// </summary>
            public int offsetLeft { get; set; }
            public int offsetRight { get; set; }
            public int offsetTop { get; set; }
            public int offsetBottom { get; set; }
            public double currentAngle { get; set; }
            public int windowHorizontalAngle { get; set; }
        }

        /// <summary>
        /// temperatureOK is read back as the previous result while the temperature sits inside the
        /// hysteresis band, so the same object should be passed on each cycle.
        /// </summary>
        public class Thermostat
        {
            public double realTemp { get; set; }
            public double reqTemp { get; set; }
            public double currentHysteresis { get; set; }
            public bool temperatureOK { get; set; }
        }

        /// <summary>
        /// startTime and endTime are whole hours compared with DateTime.Hour, changeInterval is in
        /// minutes, and coolingMode flips what counts as a good temperature.
        /// </summary>
        public class BasicSettings
        {
            public GpsLocation location;
            public int startTime { get; set; }
            public int endTime { get; set; }
            public int changeInterval { get; set; }
            public bool coolingMode { get; set; }
        }

        public static void Log(string type, string value)
        {
        }

        /// <summary>
        /// Converts the caller's current position to degrees and, only if the last check planned a
        /// change, runs ChangeBlindsAngle.
        /// </summary>
        public double? GetSlope(Blind blindSettings, Thermostat thermostatSettings)
        {
            resultBlindAngle = null;
            blind = new Blind();
            thermostat = new Thermostat();

            // From here blind and thermostat refer to the caller's objects, so the limits set
            // below and temperatureOK are visible to the caller.
            blind = blindSettings;
            thermostat = thermostatSettings;


            blind.maxAngle = basicAngle;
            blind.minAngle = blind.type180 ? -basicAngle : 0;


            double angleDiff = Math.Abs(blind.maxAngle - blind.minAngle);
            angleDiff = angleDiff / 100.0;

            // Example for a type180 blind: range 180 gives angleDiff 1.8, and a currentAngle of
            // 0.5 becomes -90 + 1.8 * 0.5 * 100 = 0 degrees.
            blind.currentAngle = blind.minAngle + angleDiff * blind.currentAngle * 100.0;

            if (angleChangeIsPlanned)
                ChangeBlindsAngle();
            return resultBlindAngle;
        }

        /// <summary>
        /// Starts a cycle: clears any plan, creates the BasicSettings that UpdateAndCheck fills,
        /// and fixes the cycle time. UpdateAndCheck needs this first, as basicSettings is created
        /// only here.
        /// </summary>
        public void Update(GpsLocation location)
        {
            angleChangeIsPlanned = false;

            basicSettings = new BasicSettings();
            dateTime = DateTime.Now;
            basicSettings.location = new GpsLocation(location.Latitude, location.Longitude);
        }

        /// <summary>
        /// Copies the schedule fields into the settings made by Update, keeping the location, then
        /// runs the checks that decide whether GetSlope will act.
        /// </summary>
        public void UpdateAndCheck(BasicSettings settings)
        {
            basicSettings.startTime = settings.startTime;
            basicSettings.endTime = settings.endTime;
            basicSettings.changeInterval = settings.changeInterval;
            basicSettings.coolingMode = settings.coolingMode;

            CheckBasicCriteria();
        }


        /// <summary>
        /// Each check runs only if the one before passed: within hours, sun up, then either the
        /// moment falls on the change grid or the last change is older than one interval. Either of
        /// the last two sets the plan; nothing here clears it.
        /// </summary>
        private void CheckBasicCriteria()
        {
            timeIsInInterval = CheckTimeInterval();
            Log("time", timeIsInInterval.ToString());
            if (timeIsInInterval)
            {
                sunIsUp = CheckIfSunIsUp();
                Log("sun", sunIsUp.ToString());
                if (sunIsUp)
                {
                    SunPosition.CalculateSunPosition(dateTime, basicSettings.location.Latitude, basicSettings.location.Longitude, out horizontalSunAngle, out verticalSunAngle);
                    Log("vSun", string.Format("{0:F2}", verticalSunAngle));
                    Log("hSun", string.Format("{0:F2}", horizontalSunAngle));
                    angleChangeIsInInterval = CheckIfChangeIsPlanned();
                    Log("change", angleChangeIsInInterval.ToString());
                    if (angleChangeIsInInterval)
                    {
                        angleChangeIsPlanned = true;

                    }
                    else
                    {
                        lastAngleChangeOK = CheckIfLastAngleChangeWasSuccessful();
                        if (!lastAngleChangeOK)
                        {
                            angleChangeIsPlanned = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when the last change is more than changeInterval minutes before the cycle
        /// time, which makes CheckBasicCriteria plan a catch-up change. Example: interval 30, time
        /// 10:40, last change 10:00 gives limit 10:10; 10:00 is earlier, so false.
        /// </summary>
        private bool CheckIfLastAngleChangeWasSuccessful()
        {
            // A default lastAngleChange (year 1) gives year 2 here, below the current year, so a
            // blind never changed counts as OK, as does one last changed two or more calendar
            // years back.
            if (lastAngleChange.AddYears(1).Year < DateTime.Now.Year)
                return true;

            DateTime lastAngleChangeTimeLimit = dateTime;
            lastAngleChangeTimeLimit = lastAngleChangeTimeLimit.AddMinutes(-basicSettings.changeInterval);
            if (DateTime.Compare(lastAngleChange, lastAngleChangeTimeLimit) < 0)
                return false;
            return true;
        }


        /// <summary>
        /// Sets a result only when the sun lies within the window's limits, then records the cycle
        /// time as the last change for the next cycle's catch-up check; otherwise resultBlindAngle
        /// stays null.
        /// </summary>
        private void ChangeBlindsAngle()
        {
            bool windowAnglesOK = CheckWindowAngles();
            Log("window", windowAnglesOK.ToString());
            if (windowAnglesOK)
            {
                // The temperature check runs after the window check, so temperatureOK is updated
                // only on cycles where the sun is in view.
                bool tempOK = CheckRoomTemperature();
                Log("tempOk", tempOK.ToString());
                var target = CalculateBlindAngle(tempOK);

                lastAngleChange = dateTime;
                resultBlindAngle = target;
            }
        }

        private bool TestNewAngle(double newBlindAngle)
        {
            if (Math.Abs(newBlindAngle - blind.currentAngle) >= minAngleDifference)
                return true;
            return false;
        }

        /// <summary>
        /// The two conditions cover every mix of mode and temperature: cooling with OK temperature,
        /// or heating with low temperature, tilt the slats 90 degrees from the sun's elevation; the
        /// other two follow the elevation itself. The result is clamped to the blind's limits and
        /// scaled to a 0..1 fraction of its range.
        /// </summary>
        private double CalculateBlindAngle(bool temperatureOK)
        {
            double newBlindAngle = 0;
            if ((basicSettings.coolingMode && temperatureOK) || ((!basicSettings.coolingMode) && (!temperatureOK)))
            {
                if (blind.type180)
                    newBlindAngle = verticalSunAngle - basicAngle;
                else
                    newBlindAngle = verticalSunAngle + basicAngle;
            }

            else if ((!basicSettings.coolingMode && temperatureOK) || ((basicSettings.coolingMode) && (!temperatureOK)))
            {
                newBlindAngle = verticalSunAngle;
            }

            // Example, type180 blind, elevation 30, cooling and OK: 30 - 90 = -60, inside -90..90,
            // shifted by 90 to 30, and 30 / 1.8 / 100 is about 0.167. On a 0..90 blind, 30 + 90 =
            // 120 is clamped to 90 and gives 90 / 0.9 / 100 = 1.0.
            newBlindAngle = CorrectBlindAngle(newBlindAngle, blind.minAngle, blind.maxAngle);
            double angleDiff = Math.Abs(blind.maxAngle - blind.minAngle);
            angleDiff = angleDiff / 100.0;

            double newBlindAngleForScale = newBlindAngle;
            if (!blind.type180 && newBlindAngleForScale < 0)
                newBlindAngleForScale = blind.minAngle;

            // Shifts a -90..90 angle to 0..180 so the division yields a position measured from the
            // bottom of the range.
            if (blind.type180)
                newBlindAngleForScale += basicAngle;

            double finalAngle = Math.Abs(newBlindAngleForScale / angleDiff) / 100.0;
                
            return finalAngle;
        }

        /// <summary>
        /// Stores the result in thermostat.temperatureOK so the next cycle's hysteresis check can
        /// fall back on it.
        /// </summary>
        private bool CheckRoomTemperature()
        {
            bool result = true;
            result = CheckTemperatureWithOffset(thermostat.realTemp, thermostat.reqTemp);
            thermostat.temperatureOK = result;
            return result;
        }

 

        /// <summary>
        /// Below reqTemp - currentHysteresis the room is cold (OK only when heating), above reqTemp
        /// + currentHysteresis it is warm (OK only when cooling), and in between the previous
        /// result holds. Example: reqTemp 22, hysteresis 0.5, heating: 21.4 gives true, 22.6 false,
        /// 22.2 repeats the last value.
        /// </summary>
        private bool CheckTemperatureWithOffset(double realTemp, double reqTemp)
        {
            bool result;
            if (realTemp < reqTemp - thermostat.currentHysteresis)
            {
                if (basicSettings.coolingMode)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
            }
            else if (realTemp > reqTemp + thermostat.currentHysteresis)
            {
                if (basicSettings.coolingMode)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = thermostat.temperatureOK;
            }
            return result;
        }

     

        /// <summary>
        /// The sun counts as in view when its azimuth lies between the left and right limits and
        /// its elevation between the bottom and top limits, all inclusive. Example: window at 180
        /// with left and right offsets 10 gives azimuth limits 100 and 260; top 20 and bottom 5
        /// give elevation 5..70.
        /// </summary>
        private bool CheckWindowAngles()
        {
            double windowHorizontalAngle = blind.windowHorizontalAngle;
            bool verticalAngleOK; bool horizontalAngleOK;

            double leftLimitHorizontalAngle = AddOffsetToHorizontalAngle("left", windowHorizontalAngle, blind.offsetLeft);
            double rightLimitHorizontalAngle = AddOffsetToHorizontalAngle("right", windowHorizontalAngle, blind.offsetRight);
            double upperLimitVerticalAngle = AddOffsetToVerticalAngle("top", blind.offsetTop);
            double lowerLimitVerticalAngle = AddOffsetToVerticalAngle("bottom", blind.offsetBottom);

            if (leftLimitHorizontalAngle <= horizontalSunAngle && rightLimitHorizontalAngle >= horizontalSunAngle)
                horizontalAngleOK = true;
            else
                horizontalAngleOK = false;

            if (lowerLimitVerticalAngle <= verticalSunAngle && upperLimitVerticalAngle >= verticalSunAngle)
                verticalAngleOK = true;
            else verticalAngleOK = false;

            if (horizontalAngleOK && verticalAngleOK)
                return true;
            return false;
        }

        /// <summary>
        /// Moves 90 minus offset degrees from the window's direction, to the left by subtracting or
        /// to the right by adding, then wraps into 0..360; any other type string yields 0.
        /// </summary>
        private double AddOffsetToHorizontalAngle(string type, double angle, double offset)
        {
            double resultAngle = 0;
            if (type.Equals("left"))
            {
                resultAngle = angle - (basicAngle - offset);
                resultAngle = CorrectHorizontalAngle(resultAngle);
            }
            else if (type.Equals("right"))
            {
                resultAngle = angle + (basicAngle - offset);
                resultAngle = CorrectHorizontalAngle(resultAngle);
            }

            return resultAngle;
        }

        /// <summary>
        /// The top limit is 90 minus the offset and the bottom limit is the offset itself, both
        /// clamped to 0..90; any other type string yields 0.
        /// </summary>
        private double AddOffsetToVerticalAngle(string type, double offset)
        {
            double resultAngle = 0;
            if (type.Equals("top"))
            {
                resultAngle = basicAngle - offset;
                resultAngle = CorrectVerticalAngle(resultAngle);
            }
            else if (type.Equals("bottom"))
            {
                resultAngle = 0 + offset;
                resultAngle = CorrectVerticalAngle(resultAngle);
            }
            return resultAngle;
        }

        private double CorrectBlindAngle(double angle, int minBlindAngle, int maxBlindAngle)
        {
            if (angle < minBlindAngle)
                angle = minBlindAngle;
            if (angle > maxBlindAngle)
                angle = maxBlindAngle;
            return angle;
        }

        private double CorrectVerticalAngle(double angle)
        {
            if (angle < 0)
                angle = 0;
            else if (angle > 90)
                angle = 90;
            return angle;
        }

        /// <summary>
        /// Wraps by one turn only, so inputs from -360 up to 720 come out within 0..360.
        /// </summary>
        private double CorrectHorizontalAngle(double angle)
        {
            if (angle < 0)
                angle = angle + 360;
            else if (angle > 360)
                angle = angle - 360;
            return angle;
        }


        /// <summary>
        /// Counts minutes since startTime o'clock, 60 for each full hour before the current hour
        /// plus the current minute, and returns true when that count is a multiple of
        /// changeInterval. Example: start 8, time 10:30, interval 30: 60 + 60 + 30 = 150, and 150 %
        /// 30 = 0, so true. A changeInterval of 0 throws DivideByZeroException.
        /// </summary>
        private bool CheckIfChangeIsPlanned()
        {

            DateTime newTime = dateTime;
            int min = newTime.Minute;
            int hour = newTime.Hour;

            int nextChangeTime = basicSettings.startTime;


            int planedAngleChangeTime = 0;
            // CheckTimeInterval has already ensured hour < endTime, so the else branch is reached
            // within endTime - startTime passes.
            for (int i = 0; i < (basicSettings.endTime - basicSettings.startTime); i++)
            {
                if (nextChangeTime < hour)
                {
                    nextChangeTime++;
                    planedAngleChangeTime += 60;
                }
                else
                {
                    planedAngleChangeTime += min;
                    break;
                }
            }

            if (planedAngleChangeTime % basicSettings.changeInterval != 0)
                return false;
            return true;
        }

        private DateTime ConvertDateTimeFromUTCToLocal(DateTime dateTimeUTC)
        {
            return DateTime.SpecifyKind(dateTimeUTC, DateTimeKind.Utc).ToLocalTime();
        }

   

        /// <summary>
        /// Active from the start of hour startTime up to, but not including, hour endTime; 8 and 20
        /// allow 8:00 to 19:59.
        /// </summary>
        private bool CheckTimeInterval()
        {
            DateTime newTime = dateTime;
            var hour = newTime.Hour;
            if (hour < basicSettings.startTime)
                return false;
            if (hour >= basicSettings.endTime)
                return false;
            return true;
        }

        /// <summary>
        /// The NOAA routines give sunrise and sunset as minutes after UTC midnight of the cycle
        /// date; these are added to that date, converted to local time and compared with the cycle
        /// time, sun up meaning sunrise &lt;= now &lt;= sunset.
        /// </summary>
        private bool CheckIfSunIsUp()
        {
            DateTime newTime = dateTime;

            double dJulianDay = NoaaAstronomicalAlgorithms.CalcJD(newTime.Year, newTime.Month, newTime.Day);
            double sunriseTimeMinutes = NoaaAstronomicalAlgorithms.CalcSunriseUTC(dJulianDay, basicSettings.location.Latitude, basicSettings.location.Longitude);
            double sunsetTimeMinutes = NoaaAstronomicalAlgorithms.CalcSunsetUTC(dJulianDay, basicSettings.location.Latitude, basicSettings.location.Longitude);

            TimeSpan sunriseTime = TimeSpan.FromMinutes(sunriseTimeMinutes);

            TimeSpan sunsetTime = TimeSpan.FromMinutes(sunsetTimeMinutes);

            // SpecifyKind marks the sum as UTC before ToLocalTime, since newTime.Date keeps the
            // Local kind of DateTime.Now.
            DateTime sunsetTimeLocal = ConvertDateTimeFromUTCToLocal(newTime.Date + sunsetTime);
            DateTime sunriseTimeLocal = ConvertDateTimeFromUTCToLocal(newTime.Date + sunriseTime);

            int sunsetCompareResult =  DateTime.Compare(sunsetTimeLocal, newTime);

            int sunriseCompareResult = DateTime.Compare(newTime, sunriseTimeLocal);

            if (sunsetCompareResult < 0 || sunriseCompareResult < 0)
                return false;
            return true;
        }



    }
}
