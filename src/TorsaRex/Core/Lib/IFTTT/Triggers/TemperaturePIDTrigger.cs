/*
 * Drives heating or cooling outputs from a PID controller fed by one thermostat's setpoint and
 * measured temperature. UpdateTriggerState recomputes a shared duty value, output, in the range 0
 * to 1. It does so once per minute of the week, or right after a setpoint change, and forces
 * output to 0 when a floor sensor is too hot in heating mode. GetAction maps that one value onto
 * each affected device: as a blind position or dimmer level, as on/off pulses from a per-switch
 * PWM, or as a temperature inside a per-thermostat range. PID and PWM state, lastMinute and output
 * are saved and restored together.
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
    /// Thermostat is the only type accepted both as input and output; slides, dimmers and switches
    /// are outputs only, and the clock and temperature sensors inputs only.
    /// </summary>
    [Trigger]
    [TriggerIODeviceType(Type = typeof(Clock), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false)]
    [TriggerIODeviceType(Type = typeof(Thermostat), ValueTypeOnInput = ValueLogType.DesiredTemperature, OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(Slide), OnInput = false, OnOutput = true, OfferToAdd = false)]
    [TriggerIODeviceType(Type = typeof(Dimmer), OnInput = false, OnOutput = true, OfferToAdd = false)]
    [TriggerIODeviceType(Type = typeof(Switch), OnInput = false, OnOutput = true, OfferToAdd = false)]
    [TriggerIODeviceType(Type = typeof(TemperatureSensor), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false)]
    public class TemperaturePIDTrigger : Trigger
    {        
        public static readonly TimeSpan DefaultPulseWidth = TimeSpan.FromMinutes(10);
        /// <summary>
        /// Duty used when the clock is missing, and kept when a recomputing minute finds no usable
        /// thermostat.
        /// </summary>
        private const double DefaultOutputOnError = 0.2;

        public const double MaxProporitonal = 100.0;
        public const double MaxIntegral = 5.0;
        public const double MaxDerivative = 100.0;
        public const int TempLow = 10;
        public const int TempHigh = 45;

        /// <summary>
        /// Holds the gains and mode behind Proportional, Integral, Derivative and CoolingMode, as
        /// well as the integral and previous-error state.
        /// </summary>
        private readonly PID pid;
        /// <summary>
        /// -1 marks that the next update must recompute; it is set by the constructor and by a
        /// setpoint change.
        /// </summary>
        private int lastMinute;
        /// <summary>
        /// One PWM per switch device ID, created on first use in GetAction and kept across calls.
        /// </summary>
        private readonly Dictionary<long, PWM> modulations;
        /// <summary>
        /// Clamped to 0 to 1 after each PID update and read by GetAction for every output device.
        /// </summary>
        private double output;
        private bool isOverheating;
        /// <summary>
        /// When true, switch pulse widths are doubled in GetAction.
        /// </summary>
        private bool isAwayModeActive;

        // Map of device ID and control interval duration
        public Dictionary<long, TimeSpan> SwitchMap { get; set; }

        // Map of device ID and min/max value
        public Dictionary<long, Tuple<double, double>> ThermostatMap { get; set; }

        /// <summary>
        /// Devices listed here receive output directly; a Slide becomes a blind position, anything
        /// else a dimmer level.
        /// </summary>
        public List<long> DimmerIDs { get; set; }

        /// <summary>
        /// Only devices that resolve to a TemperatureSensor are checked; one reading at or above
        /// MaxTemperature forces output to 0 in heating mode.
        /// </summary>
        public List<long> FloorSensorIDs { get; set; }

        /// <summary>
        /// Stored in the PID mode; cooling also skips the floor-sensor check and makes
        /// GetActualVersion return at least 2.
        /// </summary>
        public bool CoolingMode
        {
            get { return pid.Mode == PidMode.Cooling; }
            set { pid.Mode = value ? PidMode.Cooling : PidMode.Heating; }
        }

        // Kp in PID algorithm
        public double Proportional 
        { 
            get { return pid.Kp; } 
            set { pid.Kp = value; } 
        }

        // Ki in PID algorithm
        public double Integral
        {
            get { return pid.Ki; }
            set { pid.Ki = value; }
        }

        // Kd in PID algorithm
        public double Derivative
        {
            get { return pid.Kd; }
            set { pid.Kd = value; }
        }

        // If this mode is in use, the device will have longer pulse-width modulation interval when the away mode is active
        public bool LongerIntervalWhenAway { get; set; }

        // if a floor sensor has value greater or equal to this value, the device stops heating
        public double MaxTemperature { get; set; }

        [JsonIgnore]
        public override int DefaultPriority
        {
            get { return 107; }
        }

        public TemperaturePIDTrigger()
        {
            Icon = DeviceIcon.PidController;
            SwitchMap = new Dictionary<long, TimeSpan>();
            ThermostatMap = new Dictionary<long, Tuple<double, double>>();
            DimmerIDs = new List<long>();
            FloorSensorIDs = new List<long>();
            MaxTemperature = 28.0;
            pid = new PID();
            pid.SetPointChangeLimit = 2;
            // Starts at -1 so the first update with a clock recomputes.
            lastMinute = -1;
            modulations = new Dictionary<long, PWM>();
            output = 0.0;
        }

        [JsonIgnore]
#pragma warning disable 0618
        public override ICollection<long> OutputDeviceIDs
#pragma warning restore 0618
        {
            // Builds a new set on each call from the three device collections, so an ID present in
            // several appears once and changes to the set do not affect the configuration.
            get { return new HashSet<long>(DimmerIDs.Concat(SwitchMap.Keys).Concat(ThermostatMap.Keys)); }
        }

        /// <summary>
        /// Always returns null; it only updates output and the away flag, which GetAction reads
        /// afterwards.
        /// </summary>
        internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
        {
            // Checked before the clock and without touching lastMinute, so after the floor cools
            // output stays 0 until a later call reaches a new minute.
            isOverheating = !CoolingMode && FloorSensorIDs.Select(id => deviceManager.GetDevice(id) as TemperatureSensor).Where(dev => dev != null).Any(dev => dev.GetTemperature() >= MaxTemperature);
            if (isOverheating)
            {
                output = 0.0;
                return null;
            }

            if (LongerIntervalWhenAway)
            {
                // The first device whose Model is "AwayMode" is taken; if it is not a Switch the
                // cast gives null and away mode counts as inactive.
                var awayMode = deviceManager.Devices.FirstOrDefault(d => d.Model == "AwayMode") as Switch;
                isAwayModeActive = awayMode != null && awayMode.GetSwitchState();
            }
            else
            {
                isAwayModeActive = false;
            }

            // Update the output on clock device every minute, or on new setpoint
            if (triggerEvent.Device.IsInterface(typeof(Thermostat)) && triggerEvent.ValueLog.Type == ValueLogType.DesiredTemperature)
            {
                // Forces a recompute in this same call, so a new setpoint takes effect without
                // waiting for the minute to change.
                lastMinute = -1;
            }

            var clock = deviceManager.GetClockDevice() as Clock;
            if (clock == null)
            {
                output = DefaultOutputOnError;
                return null;
            }

            int actualMinute = clock.GetMinuteInWeek();
            if (lastMinute == actualMinute)
            {
                return null;
            }

            lastMinute = actualMinute;
            // Preset before the thermostat lookup; since lastMinute has already advanced, a failed
            // lookup leaves 0.2 until the next minute.
            output = DefaultOutputOnError;

            // The first input resolving to a Thermostat is used; a status at or past
            // AuthorizationError in the enum order makes it unusable.
            var triggeringElement = InputDeviceIDs.Select(id => deviceManager.GetDevice(id)).FirstOrDefault(d => d is Thermostat);
            var termostat = triggeringElement as Thermostat;
            if (termostat == null || triggeringElement.Status >= DeviceStatus.AuthorizationError)
            {
                return null;
            }

            var setpoint = termostat.GetDesiredTemperature();           
            var temp = termostat.GetTemperature();                 

            pid.SetPoint = setpoint;
            // Raw PID result; e.g. defaults Kp 10, Ki 0.5, Kd 0 with setpoint 22, temperature 20
            // and a zero integrator give error 2, 20 from P plus 1 from I, so 21.
            output = pid.Update(temp);

            // Treats the PID result as a percentage: 21 becomes 0.21, anything at or above 100
            // becomes 1, negatives become 0.
            output = Math.Min(Math.Max(output / 100.0, 0.0), 1.0);

            return null;
        }

        /// <summary>
        /// Checks DimmerIDs, then SwitchMap, then ThermostatMap; a device in more than one is
        /// handled only by the first match, and a device in none gets null.
        /// </summary>
        public override List<TorsaRex.Core.Lib.IFTTT.Actions.BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
        {
            if (DimmerIDs.Contains(affectedDevice.ID))
            {
                if (affectedDevice is Slide)
                {
                    var action = new BlindsAction();
                    action.OutputDeviceIDs.Add(affectedDevice.ID);
                    action.LevelAction = BlindsAction.LevelActionType.Set;
                    action.Position = output;
                    return new List<BaseAction> { action };
                }
                else
                {
                    var action = new DimmerAction();
                    action.OutputDeviceIDs.Add(affectedDevice.ID);
                    // A zero output switches the dimmer off; any positive output turns it on at
                    // that level.
                    action.ActionType = (output > 0) ? SwitchAction.SwitchActionType.On : SwitchAction.SwitchActionType.Off;
                    action.DimLevel = output;
                    return new List<BaseAction> { action };
                }
            }
            else if (SwitchMap.ContainsKey(affectedDevice.ID))
            {
                PWM pwm;
                // The PWM is stored before the clock check, so it exists even when no action is
                // returned.
                if (!modulations.TryGetValue(affectedDevice.ID, out pwm))
                {
                    pwm = new PWM();
                    modulations[affectedDevice.ID] = pwm;
                }

                var clock = deviceManager.GetClockDevice() as Clock;
                if (clock == null)
                {
                    return null;
                }

                var timeout = SwitchMap[affectedDevice.ID];
                // Away mode doubles the interval, e.g. 10 minutes becomes 20; the rule's ID lets
                // the PWM schedule a re-evaluation on the clock.
                bool switchOn = pwm.Update(output, isAwayModeActive ? timeout.Add(timeout) : timeout, clock, ID);
                
                var action = new SwitchAction();
                action.OutputDeviceIDs.Add(affectedDevice.ID);
                action.ActionType = switchOn ? SwitchAction.SwitchActionType.On : SwitchAction.SwitchActionType.Off;
                return new List<BaseAction> { action };
            }
            else if (ThermostatMap.ContainsKey(affectedDevice.ID))
            {
                var range = ThermostatMap[affectedDevice.ID];

                var action = new ThermostatAction();
                action.OutputDeviceIDs.Add(affectedDevice.ID);
                // Maps output linearly from Item1 to Item2; e.g. range 18 to 26 with output 0.25
                // gives 20.
                action.DesiredTemperature = (range.Item2 - range.Item1) * output + range.Item1;

                return new List<BaseAction> { action };
            }

            return null;
        }

        /// <summary>
        /// Floor sensors or the away-mode interval yield 3 before the cooling check, so a cooling
        /// rule using either still reports 3.
        /// </summary>
        public override int GetActualVersion()
        {
            if (FloorSensorIDs.Any() || LongerIntervalWhenAway)
            {
                return 3;
            }

            if (CoolingMode)
            {
                return 2;
            }

            return base.GetActualVersion();
        }


        #region Save & Restore

        /// <summary>
        /// The PID part holds only setpoint, integrator and previous error; gains and mode come
        /// back through the serialized properties instead.
        /// </summary>
        public override Dictionary<string, object> SaveState()
        {
            return new Dictionary<string, object>
            {
                { "pid", pid.SaveState() },
                { "lastMinute", (long)lastMinute },
                { "output", output },
                { "modulations", modulations.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.SaveState()) }
            };
        }

        /// <summary>
        /// Each value must have exactly the type SaveState wrote; PWM histories of devices no
        /// longer in SwitchMap are dropped.
        /// </summary>
        public override void RestoreState(Dictionary<string, object> state)
        {
            pid.RestoreState((Dictionary<string, object>)state["pid"]);
            lastMinute = (int)(long)state["lastMinute"];
            output = (double)state["output"];
            modulations.Clear();

            var modulationsState = (Dictionary<long, Dictionary<string, object>>)state["modulations"];
            foreach (var kvp in modulationsState)
            {
                if (SwitchMap.ContainsKey(kvp.Key))
                {
                    var newMod = new PWM();
                    newMod.RestoreState(kvp.Value);
                    modulations[kvp.Key] = newMod;
                }
            }
        }

        #endregion Save & Restore
    }

    /// <summary>
    /// Positional PID whose integral is accumulated already multiplied by Ki and clamped; the
    /// result is not limited here, so callers clamp it.
    /// </summary>
    public class PID
    {
        private double setPoint;
        private double integrator;
        private double derivator;

        public PidMode Mode { get; set; }

        public double Kp { get; set; }

        public double Ki { get; set; }

        public double Kd { get; set; }

        public double IntegratorMin { get; set; }

        public double IntegratorMax { get; set; }

        public double SetPointChangeLimit { get; set; }

        public double SetPoint
        {
            get
            {
                return setPoint;
            }

            set
            {
                setPoint = value;
            }
        }

        public PID()
        {
            Mode = PidMode.Heating;
            Kp = 10.0;
            Ki = 0.5;
            Kd = 0.0;
            IntegratorMin = -100;
            IntegratorMax = 100;
            SetPointChangeLimit = 0.00;

            derivator = 0.0;
            integrator = 0.0;
        }

        /// <summary>
        /// Each call advances the integral and previous-error state, so calling it twice for one
        /// reading doubles the integral step.
        /// </summary>
        public double Update(double value)
        {
            double error = setPoint - value;           
            // In cooling mode a temperature above the setpoint gives a positive error, so a higher
            // output means more cooling.
            if (Mode == PidMode.Cooling)
            {
                error *= -1.0;
            }

            double PTerm = Kp * error;
            // Difference to the previous call's error; the first call compares against 0.
            double DTerm = Kd * (error - derivator);
            if (Ki == 0.0)
            {
                // Clearing instead of freezing means a later nonzero Ki starts from an empty
                // integral.
                integrator = 0; // Avoid max/min, otherwise output would be abnormal after longer break
            }
            else
            {
                integrator += Ki * error;
                // With the default bounds of -100 and 100 the integral term alone can reach full
                // output once the trigger divides by 100.
                integrator = Math.Min(Math.Max(integrator, IntegratorMin), IntegratorMax);
            }

            derivator = error;

            return PTerm + integrator + DTerm;
        }

        /// <summary>
        /// Gains, mode and integrator bounds are not saved.
        /// </summary>
        internal Dictionary<string, object> SaveState()
        {
            return new Dictionary<string, object>
            {
                { "setPoint", setPoint },
                { "integrator", integrator },
                { "derivator", derivator }
            };
        }

        internal void RestoreState(Dictionary<string, object> state)
        {
            setPoint = (double)state["setPoint"];
            integrator = (double)state["integrator"];
            derivator = (double)state["derivator"];
        }
    }
       
    /// <summary>
    /// Turns a 0 to 1 duty into on/off pulses by comparing the requested duty with the on-share
    /// achieved over a recent history of pulses.
    /// </summary>
    public class PWM
    {
        private class Entry
        {
            public TimeSpan Duration { get; set; }
            public bool Signaled { get; set; }
        }

        /// <summary>
        /// Pulse history, oldest first; allMinutes and signaledMinutes are kept equal to the total
        /// and the on-only durations of these entries.
        /// </summary>
        private LinkedList<Entry> entries;
        private DateTime lastEntryStart;
        private double allMinutes;
        private double signaledMinutes;

        public PWM()
        {
            this.entries = new LinkedList<Entry>();
            this.lastEntryStart = DateTime.MinValue;
            this.allMinutes = 0.0;
            this.signaledMinutes = 0.0;
        }

        public bool Update(double value, TimeSpan pulseWidth, Clock clock, long smartRuleId)
        {
            var lastNode = entries.Last;
            // While the current pulse has not ended by UtcNow, its state is returned unchanged and
            // the new value and width are ignored.
            if (lastNode != null && lastEntryStart + lastNode.Value.Duration > DateTime.UtcNow)
            {
                // last entry is valid
                return lastNode.Value.Signaled;
            }

            // With no history both sums are 0, the ratio is NaN and the comparison is false, so
            // the first pulse is off. E.g. value 0.3 with 10 of 30 minutes on gives 0.33, so off;
            // then 10 of 40 gives 0.25, so the next pulse is on.
            double outputTime = signaledMinutes / allMinutes;
            bool signaled = value > outputTime;

            lastEntryStart = DateTime.UtcNow;
            Entry actualEntry = new Entry 
            { 
                Signaled = signaled, 
                Duration = pulseWidth
            };
           
            entries.AddLast(actualEntry);

            // update everything
            allMinutes += pulseWidth.TotalMinutes;
            if (signaled)
            {
                signaledMinutes += pulseWidth.TotalMinutes;
            }

            // Pulses shorter than a minute ask the clock for an update after pulseWidth so the
            // next pulse is decided when this one ends.
            if (pulseWidth.TotalMinutes < 1.0)
            {
                clock.ScheduleUpdateDelay(pulseWidth, ValueLogType.SmartRuleUpdate, smartRuleId);
            }

            // The window is 20 times the longest pulse in the history; e.g. 10-minute pulses keep
            // up to 200 minutes.
            var max = entries.Max(e => e.Duration.TotalMinutes) * 20; // Keep longer duration at least for 20 duration times
            // Removes entries from the front while more than one remains and the window is
            // exceeded or the front pulse was off, so a longer history starts with an on pulse.
            while (entries.Count > 1 && (allMinutes > max || !entries.First.Value.Signaled))
            {
                var entry = entries.First.Value;
                allMinutes -= entry.Duration.TotalMinutes;
                if (entry.Signaled)
                {
                    signaledMinutes -= entry.Duration.TotalMinutes;
                }

                entries.RemoveFirst();
            }

            return signaled;
        }

        #region Save & Restore

        /// <summary>
        /// The entry list itself is stored along with lastEntryStart; the sums are not, since
        /// RestoreState recomputes them.
        /// </summary>
        internal Dictionary<string, object> SaveState()
        {
            return new Dictionary<string, object>
            {
                { "entries", this.entries },
                { "lastEntryStart", this.lastEntryStart }
            };
        }

        /// <summary>
        /// state["entries"] must be a LinkedList of this Entry type; the sums are rebuilt from it
        /// to keep them consistent with the entries.
        /// </summary>
        internal void RestoreState(Dictionary<string, object> state)
        {
            this.entries = (LinkedList<Entry>)state["entries"];
            this.lastEntryStart = (DateTime)state["lastEntryStart"];

            allMinutes = entries.Sum(e => e.Duration.TotalMinutes);
            signaledMinutes = entries.Where(e => e.Signaled).Sum(e => e.Duration.TotalMinutes);
        }
        #endregion Save & Restore
    }
}
