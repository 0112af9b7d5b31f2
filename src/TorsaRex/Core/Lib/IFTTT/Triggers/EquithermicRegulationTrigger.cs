/*
 * Computes a heating-curve target temperature from temperature readings and sends it to one
 * controlled thermostat. At most once per minute of the week, UpdateTriggerState averages the
 * configured temperature sources and takes the highest (heating) or lowest (cooling) setpoint of
 * the listed thermostats. It looks up HeatingCurve by that average and Slope, adds the setpoint's
 * offset from 22 times Ratio plus Shift, and clamps the sum to the limits. The result is held in
 * desiredTemperature, which GetAction turns into a ThermostatAction for ControllerID. lastMinute
 * and desiredTemperature are carried across restarts by SaveState and RestoreState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TorsaRex.Core.Lib.Astronomy;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib.IFTTT.Triggers
{
    /// <summary>
    /// Thermostat is the only device type in the attributes marked for output; the other listed
    /// types are inputs only.
    /// </summary>
    [Trigger]
    [TriggerIODeviceType(Type = typeof(Clock), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false)]
    [TriggerIODeviceType(Type = typeof(TemperatureSensor), ValueTypeOnInput = ValueLogType.NA, OnInput = true, OnOutput = false)]
    [TriggerIODeviceType(Type = typeof(WeatherForecast), ValueTypeOnInput = ValueLogType.RealTemperature, OnInput = true, OnOutput = false)]
    [TriggerIODeviceType(Type = typeof(WeatherSensor), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false)]
    [TriggerIODeviceType(Type = typeof(Thermostat), ValueTypeOnInput = ValueLogType.NA, OnInput = true, OnOutput = true, OfferToAdd = true)]
    public class EquithermicRegulationTrigger : Trigger
    {
        /// <summary>
        /// Mode only decides whether the highest or the lowest thermostat setpoint feeds the
        /// calculation; the curve lookup is the same in both modes.
        /// </summary>
        public enum ModeKind
        {
            Heating = 0,
            Cooling = 1
        }

        /// <summary>
        /// Created with one element, 0, which ControllerID reads and writes; OutputDeviceIDs
        /// returns this same list instance, so the rule's output set is the controller ID.
        /// </summary>
        private readonly List<long> controllerIdList;

        public long ControllerID
        {
            get { return controllerIdList[0]; }
            set { controllerIdList[0] = value; }
        }

        /// <summary>
        /// Selects the curve row; it is clamped into 0.2 to 3.0 inside HeatingCurve.GetValue, so
        /// values outside that range act like the nearest end.
        /// </summary>
        public double Slope { get; set; }

        /// <summary>
        /// Added in degrees after the curve value and the setpoint correction, before the final
        /// clamp.
        /// </summary>
        public double Shift { get; set; }

        /// <summary>
        /// TemperatureLimitMin and TemperatureLimitMax bound the final result; with the defaults 0
        /// and 40, a computed 43 becomes 40.
        /// </summary>
        public double TemperatureLimitMin { get; set; }

        public double TemperatureLimitMax { get; set; }

        /// <summary>
        /// Multiplies the difference between the chosen thermostat setpoint and 22; e.g. a setpoint
        /// of 23 with Ratio 1.2 adds 1.2 degrees.
        /// </summary>
        public double Ratio { get; set; }

        public double DewPoint { get; set; }

        public List<long> HumiditySensors { get; set; }

        // Temperature sensors input for equithermic regulation.
        public List<long> TemperatureSensors { get; set; }

        // List of controlled Thermostats by equithermic regulation curve.
        public List<long> Thermostats { get; set; }

        // Temperature regulation for Heat or Cool mode.
        public ModeKind Mode { get; set; }

        [JsonIgnore]
        public override int DefaultPriority
        {
            get { return 103; }
        }

        /// <summary>
        /// desiredTemperature starts as NaN so GetAction emits nothing until an update has
        /// completed a calculation.
        /// </summary>
        public EquithermicRegulationTrigger()
        {
            Icon = DeviceIcon.EquithermicRegulation;
            controllerIdList = new List<long> { 0 };
            HumiditySensors = new List<long>();
            TemperatureSensors = new List<long>();
            Thermostats = new List<long>();
            desiredTemperature = double.NaN;
            Slope = 0.2;
            Shift = 5.0;
            TemperatureLimitMin = 0.0;
            TemperatureLimitMax = 40.0;
            Ratio = 1.2;
        }

        [JsonIgnore]
#pragma warning disable 0618
        public override ICollection<long> OutputDeviceIDs
#pragma warning restore 0618
        {
            get { return controllerIdList; }
        }

        /// <summary>
        /// Reads the current temperature from whichever of the three supported types the device is;
        /// any other device type yields 0, which still counts in the average taken in
        /// UpdateTriggerState.
        /// </summary>
        private double GetTemperature(Device d)
        {
            var temp = d as TemperatureSensor;
            if (temp != null)
            {
                return temp.GetTemperature();
            }

            var forecast = d as WeatherForecast;
            if (forecast != null)
            {
                return forecast.GetTemperature();
            }
    
            var sensor = d as WeatherSensor;
            if (sensor != null)
            {
                return sensor.GetTemperature();
            }

            return 0;
        }

        /// <summary>
        /// Returns 0 for devices that are not thermostats; that 0 takes part in the Max or Min in
        /// UpdateTriggerState like any other setpoint.
        /// </summary>
        private double GetDesiredTemperatue(Device d)
        {
            var thermostat = d as Thermostat;
            if (thermostat != null)
            {
                return thermostat.GetDesiredTemperature();
            }

            return 0;
        }

        /// <summary>
        /// Minute-in-week of the last completed calculation; it starts at the field default 0.
        /// </summary>
        private int lastMinute;
        /// <summary>
        /// NaN means there is nothing to send; GetAction checks for it.
        /// </summary>
        private double desiredTemperature;

        /// <summary>
        /// Each of the 13 table rows belongs to the slope at the same index in slopes, and the 9
        /// columns are the temperature steps described in GetValue; values are interpolated
        /// bilinearly.
        /// </summary>
        private class HeatingCurve
        {
            static readonly int[,] table = new int[,] {
                {20, 22, 24, 27, 29, 30, 32, 32, 33},
                {20, 24, 27, 30, 33, 36, 38, 40, 42},
                {20, 25, 29, 33, 37, 41, 45, 48, 50},
                {20, 26, 31, 37, 42, 47, 52, 56, 59},
                {20, 27, 34, 40, 47, 53, 57, 61, 65},
                {20, 28, 37, 44, 52, 58, 64, 69, 74},
                {20, 30, 40, 50, 58, 64, 70, 76, 82},
                {20, 32, 43, 54, 63, 71, 77, 84, 90},
                {20, 34, 47, 60, 70, 77, 84, 90, 90},
                {20, 36, 52, 65, 75, 82, 88, 90, 90},
                {20, 38, 56, 70, 80, 87, 90, 90, 90},
                {20, 38, 57, 73, 84, 90, 90, 90, 90},
                {20, 41, 61, 77, 86, 90, 90, 90, 90},
            };

            static readonly double[] slopes = { 0.2, 0.4, 0.6, 0.8, 1, 1.2, 1.5, 1.75, 2, 2.25, 2.5, 2.75, 3 };

            static double Lerp(double v0, double v1, double t)
            {
                return (1 - t)*v0 + t*v1;
            }

            public static double GetValue(double temperature, double slope)
            {
                // Temperature columns go from 20 down to -20 in 5 deg steps. Clamped to <-20, 20>.
                temperature = Math.Min(Math.Max(temperature, -20), 20);

                // Slope interval is <0.2, 3.0> with some custom increment. Clamped to the same interval.
                slope = Math.Min(Math.Max(slopes[0], slope), slopes.Last());

                // Snap down to integer.
                double t0 = (temperature - 20) / -5;
                // t0 is the fractional column position; e.g. temperature 2.5 gives t0 = (2.5 - 20)
                // / -5 = 3.5, so c0 = 3, c1 = 4 and w0 = 0.5.
                double w0 = t0 - Math.Floor(t0);
                int c0 = (int)t0;
                // At -20, t0 is 8, the last column, so c1 stays 8 instead of indexing past the 9
                // columns; w0 is 0 there.
                int c1 = (c0 + 1 == table.GetLength(1)) ? c0 : c0 + 1;

                int r0;
                int r1 = 0;
                double w1;

                // r1 ends as the count of slopes not greater than slope; because slope was clamped
                // to at least 0.2, r1 is at least 1 and r0 at least 0. E.g. slope 0.5 passes 0.2
                // and 0.4 and stops at 0.6, giving r1 = 2, r0 = 1.
                foreach (var s in slopes)
                {
                    if (slope < s)
                    {
                        break;
                    }

                    r1++;
                }

                r0 = r1 - 1;
                // Only slope 3.0 passes every entry; both rows are then the last row. Otherwise w1
                // is the position between neighbours, e.g. (0.5 - 0.4) / (0.6 - 0.4) = 0.5.
                if (r1 == slopes.Length)
                {
                    r1 = r0;
                    w1 = 1;
                }
                else
                {
                    w1 = (slope - slopes[r0]) / (slopes[r1] - slopes[r0]);
                }

                // With the examples above, the corners are table[1,3], table[1,4], table[2,3] and
                // table[2,4], and the result is their plain average because both weights are 0.5.
                var v00 = table[r0, c0];
                var v01 = table[r0, c1];
                var v10 = table[r1, c0];
                var v11 = table[r1, c1];

                var v0 = Lerp(v00, v01, w0);
                var v1 = Lerp(v10, v11, w0);

                var v = Lerp(v0, v1, w1);
                return v;
            }
        }

        /// <summary>
        /// Produces no actions itself and always returns null; it only sets desiredTemperature for
        /// GetAction.
        /// </summary>
        internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
        {
            // Because of this reset, every early return below leaves NaN, so GetAction sends
            // nothing for calls in the same minute or with missing devices.
            desiredTemperature = double.NaN;

            // only update desired temperatue when min changes
            var clock = deviceManager.GetClockDevice() as Clock;
            if (clock == null)
            {
                return null;
            }

            int actualMinute = clock.GetMinuteInWeek();
            if (lastMinute == actualMinute)
            {
                return null;
            }

            // IDs that GetDevice cannot resolve are dropped; the query is lazy, so Any and Average
            // each look the devices up again.
            var sensors = TemperatureSensors.Select(id => deviceManager.GetDevice(id)).Where(d => d != null);
            if (!sensors.Any())
            {
                return null;
            }

            double actualTemperature = sensors.Average(d => GetTemperature(d));
            var thermostats = Thermostats.Select(id => deviceManager.GetDevice(id)).Where(d => d != null);
            if (!thermostats.Any())
            {
                return null;
            }

            // Heating follows the most demanding (highest) setpoint, cooling the lowest.
            double desiredTemp = Mode == ModeKind.Heating ? thermostats.Max(d => GetDesiredTemperatue(d)) : thermostats.Min(d => GetDesiredTemperatue(d));

            // E.g. curve value v, chosen setpoint 23, Ratio 1.2 and Shift 5 give v + 1.2 + 5,
            // which is then clamped into TemperatureLimitMin to TemperatureLimitMax.
            desiredTemperature = HeatingCurve.GetValue(actualTemperature, Slope);
            desiredTemperature += (desiredTemp - 22.0) * Ratio;
            desiredTemperature += Shift;
            desiredTemperature = Math.Min(Math.Max(desiredTemperature, TemperatureLimitMin), TemperatureLimitMax);
            // lastMinute only advances after a full calculation, so a minute whose inputs were
            // missing is tried again on the next call.
            lastMinute = actualMinute;
            return null;
        }

        /// <summary>
        /// Acts only for the controller device and only when the latest update produced a value;
        /// the action carries the clamped target.
        /// </summary>
        public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
        {
            if (affectedDevice.ID != ControllerID || double.IsNaN(desiredTemperature))
            {
                return null;
            }

            var action = new ThermostatAction();
            action.OutputDeviceIDs.Add(ControllerID);
            action.DesiredTemperature = desiredTemperature;
            return new List<BaseAction> { action };
        }

        #region Save & Restore

        /// <summary>
        /// lastMinute is widened to long, which RestoreState unboxes as long before narrowing back
        /// to int.
        /// </summary>
        public override Dictionary<string, object> SaveState()
        {
            return new Dictionary<string, object>
            {
                { "lastMinute", (long)lastMinute},
                { "desiredTemperature", desiredTemperature }
            };
        }

        /// <summary>
        /// A NaN target may come back as the string double.NaN.ToString() gives under the current
        /// culture; any other stored value must be a boxed double, or the cast throws.
        /// </summary>
        public override void RestoreState(Dictionary<string, object> state)
        {
            this.lastMinute = (int)(long)state["lastMinute"];
            if (state["desiredTemperature"] is string && ((string)state["desiredTemperature"]) == Double.NaN.ToString())
            {
                this.desiredTemperature = Double.NaN;
            }
            else
            {
                this.desiredTemperature = (double)state["desiredTemperature"];
            }
        }

        #endregion Save & Restore
    }
}
