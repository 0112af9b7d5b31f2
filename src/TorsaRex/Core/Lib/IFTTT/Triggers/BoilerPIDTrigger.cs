/*
 * Drives boiler-related outputs from the largest valve opening reported by its input thermostats,
 * using a PID loop that runs at most once per clock minute. UpdateTriggerState computes one shared
 * output value, normally clamped to 0..1, and stores it in a field. GetAction later turns that
 * value into a dimmer or blind level, a pulse-width-modulated on/off decision per switch, or a
 * thermostat set point placed between a per-device low and high value. SaveState and RestoreState
 * persist the PID state, the last evaluated minute, the output and the per-switch PWM state, so a
 * restart continues the same control cycle.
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
    [TriggerAttribute]
    [TriggerIODeviceType(Type = typeof(Clock), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false)]
    [TriggerIODeviceType(Type = typeof(Thermostat), ValueTypeOnInput = ValueLogType.ValveState, OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(Slide), OnInput = false, OnOutput = true, OfferToAdd = false)]
    [TriggerIODeviceType(Type = typeof(Dimmer), OnInput = false, OnOutput = true, OfferToAdd = false)]
    [TriggerIODeviceType(Type = typeof(Switch), OnInput = false, OnOutput = true, OfferToAdd = false)]
    public class BoilerPIDTrigger : Trigger
    {
        /// <summary>
        /// Output used when there is no clock or no usable thermostat; it is set before the valve
        /// search, so it also stays in place when that search finds nothing.
        /// </summary>
        private const double DefaultOutputOnError = 0.5;
        private const double TargetSetpoint = 90.0;

        public const double MaxProporitonal = 100.0;
        public const double MaxIntegral = 5.0;
        public const double MaxDerivative = 100.0;

        public static readonly TimeSpan DefaultPulseWidth = TimeSpan.FromMinutes(10);

        /// <summary>
        /// Keyed by switch device ID; the value is the pulse width handed to that switch's
        /// PWM.Update.
        /// </summary>
        public Dictionary<long, TimeSpan> SwitchMap { get; set; }
        /// <summary>
        /// Keyed by thermostat device ID; Item1 is the temperature sent at output 0 and Item2 the
        /// temperature sent at output 1.
        /// </summary>
        public Dictionary<long, Tuple<double, double>> ThermostatMap { get; set; }
        /// <summary>
        /// These devices receive the output directly as a level; any Slide in this list gets a
        /// blinds position instead.
        /// </summary>
        public List<long> DimmerIDs { get; set; }
        /// <summary>
        /// The gains live inside the readonly pid object, and these properties expose them for
        /// configuration and serialization.
        /// </summary>
        public double Proportional { get { return pid.Kp; } set { pid.Kp = value; } }
        public double Integral { get { return pid.Ki; } set { pid.Ki = value; } }
        public double Derivative { get { return pid.Kd; } set { pid.Kd = value; } }

        public override int GetActualVersion()
        {
            return 2;
        }

        [JsonIgnore]
        public override int DefaultPriority { get { return 107; } }

        private readonly PID pid;
        /// <summary>
        /// Minute-in-week of the last PID step; -1 marks that no step has been taken yet.
        /// </summary>
        private int lastMinute;
        /// <summary>
        /// One PWM per switch ID, created lazily in GetAction and kept so each switch keeps its own
        /// modulation cycle between calls.
        /// </summary>
        private readonly Dictionary<long, PWM> modulations;
        /// <summary>
        /// Last controller output. GetAction reads it without recomputing, so it reflects the most
        /// recent UpdateTriggerState.
        /// </summary>
        private double output;

        public BoilerPIDTrigger()
        {
            Icon = DeviceIcon.BoilerPidController;
            SwitchMap = new Dictionary<long, TimeSpan>(0);
            ThermostatMap = new Dictionary<long, Tuple<double, double>>(0);
            DimmerIDs = new List<long>(0);
            pid = new PID();
            pid.Kp = 10.0;
            pid.Ki = 0.5;
            pid.IntegratorMin = 0.0;
            lastMinute = -1;
            output = 0.0;
            modulations = new Dictionary<long, PWM>();
        }

        /// <summary>
        /// Builds a new set on every call, so an ID that appears in more than one map is listed
        /// once.
        /// </summary>
        [JsonIgnore]
        public override ICollection<long> OutputDeviceIDs { get { return new HashSet<long>(DimmerIDs.Concat(SwitchMap.Keys).Concat(ThermostatMap.Keys)); } }

        internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
        {
            Clock clk = deviceManager.GetClockDevice() as Clock;
            // Without a clock the PID is not stepped at all; outputs fall back to the default
            // level.
            if(clk == null)
            {
                output = DefaultOutputOnError;
                return null;
            }

            int minute = clk.GetMinuteInWeek();
            // Repeated events within the same minute leave the output unchanged, so the integrator
            // advances once per minute and not once per event.
            if(lastMinute == minute)
                return null;

            lastMinute = minute;

            // default output
            output = DefaultOutputOnError;

            // Only thermostat inputs whose status sorts below Error are read. The largest valve
            // state wins, and DefaultIfEmpty(-1) turns "no such thermostat" into -1.
            int valveToControl = InputDeviceIDs.Select(id => deviceManager.GetDevice(id)).Where(d => d.Status < DeviceStatus.Error && d is Thermostat).Select(d => ((Thermostat)d).GetValveState()).DefaultIfEmpty(-1).Max();
            if(valveToControl == -1)
                return null;

            // Negating both set point and measurement flips the sign of their difference: with a
            // valve at 100, set point minus measurement is -90 - (-100) = 10 rather than -10.
            pid.SetPoint = -TargetSetpoint;
            output = pid.Update(-valveToControl);
            // PID output is treated as a percentage: 45 becomes 0.45, 150 is clamped to 1.0 and
            // -20 to 0.0.
            output = Math.Min(Math.Max(output / 100.0, 0.0), 1.0);

            return null;
        }

        public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
        {
            // Dimmer membership is checked first, so an ID also present in SwitchMap or
            // ThermostatMap is handled only as a dimmer or blind.
            if(DimmerIDs.Contains(affectedDevice.ID))
            {
                if(affectedDevice is Slide)
                {
                    var blindsAction = new BlindsAction();
                    blindsAction.OutputDeviceIDs.Add(affectedDevice.ID);
                    blindsAction.LevelAction = BlindsAction.LevelActionType.Set;
                    blindsAction.Position = output;
                    return new List<BaseAction>() { blindsAction };
                }

                DimmerAction k = new DimmerAction();
                k.OutputDeviceIDs.Add(affectedDevice.ID);
                // A dimmer is switched off only when the output is exactly 0; the 0.5 default
                // keeps it on at half level.
                k.ActionType = output > 0.0 ? SwitchAction.SwitchActionType.On : SwitchAction.SwitchActionType.Off;
                k.DimLevel = output;
                return new List<BaseAction>() { k };
            }

            TimeSpan targetWidth;
            if(SwitchMap.TryGetValue(affectedDevice.ID, out targetWidth))
            {
                PWM modulation;
                // The first call for a switch creates its PWM and stores it in modulations, where
                // later calls and SaveState find it.
                if(!modulations.TryGetValue(affectedDevice.ID, out modulation))
                {
                    modulation = new PWM();
                    modulations[affectedDevice.ID] = modulation;
                }

                Clock clk = deviceManager.GetClockDevice() as Clock;
                // Without a clock no switching decision is made and no action is returned for this
                // switch.
                if(clk == null)
                    return null;

                bool setOn = modulation.Update(output, targetWidth, clk, ID);

                SwitchAction k = new SwitchAction();
                k.OutputDeviceIDs.Add(affectedDevice.ID);
                k.ActionType = setOn ? SwitchAction.SwitchActionType.On : SwitchAction.SwitchActionType.Off;
                return new List<BaseAction>() { k };
            }

            Tuple<double, double> targetTemps;
            if(ThermostatMap.TryGetValue(affectedDevice.ID, out targetTemps))
            {
                ThermostatAction k = new ThermostatAction();
                k.OutputDeviceIDs.Add(affectedDevice.ID);
                // Linear interpolation between the two mapped temperatures. For example, low 18,
                // high 22 and output 0.25 give (22 - 18) * 0.25 + 18 = 19.
                k.DesiredTemperature = (targetTemps.Item2 - targetTemps.Item1) * output + targetTemps.Item1;
                return new List<BaseAction>() { k };
            }

            return null;
        }

        public override Dictionary<string, object> SaveState()
        {
            return new Dictionary<string, object>()
            {
                {"pid", pid.SaveState()},
                {"lastMinute", (long)lastMinute},
                {"output", output},
                {"modulations", modulations.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.SaveState())}
            };
        }

        public override void RestoreState(Dictionary<string, object> state)
        {
            try
            {
                pid.RestoreState((Dictionary<string, object>)state["pid"]);
                // A boxed long cannot be unboxed straight to int, hence the double cast.
                lastMinute = (int)(long)state["lastMinute"];
                output = (double)state["output"];
                modulations.Clear();
                foreach(var kvp in (Dictionary<long, Dictionary<string, object>>)state["modulations"])
                {
                    // PWM state is restored only for switches still present in SwitchMap, so
                    // removed switches lose their saved cycle.
                    if(SwitchMap.ContainsKey(kvp.Key))
                    {
                        PWM m = new PWM();
                        m.RestoreState(kvp.Value);
                        modulations[kvp.Key] = m;
                    }
                }
            }
            catch
            {
            }
        }
    }
}
