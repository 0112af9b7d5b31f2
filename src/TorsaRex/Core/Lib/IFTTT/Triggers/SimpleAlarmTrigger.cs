namespace TorsaRex.Core.Lib.IFTTT.Triggers
{
    #region Using statements

    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TorsaRex.Core.Lib.Astronomy;
    using TorsaRex.Core.Lib.IFTTT.Actions;
    using TorsaRex.Core.Lib.Model;
    #endregion

    /// <summary>
    /// This trigger fires when enabled and sensors are triggered in the given list.
    /// It will only fire once until all sensors are reset and the trigger state is reset.
    /// </summary>
    [Trigger]
    [TriggerIODeviceType(
       Type = typeof(Clock),
       ValueTypeOnInput = ValueLogType.State,
       OnInput = true,
       OnOutput = false)]
    [TriggerIODeviceType(
        Type = typeof(Switch),
        ValueTypeOnInput = ValueLogType.State,
        OnInput = true,
        OnOutput = false,
        OfferToAdd = true)]
    [TriggerIODeviceType(
        Type = typeof(MotionSensor),
        ValueTypeOnInput = ValueLogType.State,
        OnInput = true,
        OnOutput = false)]
    [TriggerIODeviceType(
        Type = typeof(MotionAndBrightnessSensor),
        ValueTypeOnInput = ValueLogType.State,
        OnInput = true,
        OnOutput = false)]
    [TriggerIODeviceType(
        Type = typeof(WindowSensor),
        ValueTypeOnInput = ValueLogType.State,
        OnInput = true,
        OnOutput = false)]
    [TriggerIODeviceType(
        Type = typeof(TiltSensor),
        ValueTypeOnInput = ValueLogType.State,
        OnInput = true,
        OnOutput = false)]
    [TriggerIODeviceType(
        Type = typeof(GenericSensor),
        ValueTypeOnInput = ValueLogType.State,
        OnInput = true,
        OnOutput = false)]
    [TriggerIODeviceType(
        Type = typeof(PushButton),
        ValueTypeOnInput = ValueLogType.State,
        OnInput = true,
        OnOutput = false)]
    public class SimpleAlarmTrigger : Trigger
    {
        /// <summary>
        /// What notifications to execute if alarm triggers
        /// </summary>
        public List<NotifyAction> Notifications { get; set; }

        /// <summary>
        /// Delay to start alarm, default 1 minute
        /// </summary>
        public TimeSpan StartDelay { get; set; }

        /// <summary>
        /// Ignore initial devices that are already triggered
        /// </summary>
        public bool IgnoreInitialDevices { get; set; }

        /// <summary>
        /// start time of the alarm 
        /// </summary>
        private DateTime startTime;

        /// <summary>
        /// Track we started alarm already
        /// </summary>
        private bool started;

        /// <summary>
        /// Initial ignored device ids
        /// </summary>
        private List<long> ignoreDeviceIDs;

        /// <summary>
        /// Output devices, can not trigger!
        /// </summary>
        private readonly long[] emptyList = new long[0];

        /// <summary>
        /// Trigger can not trigger - can only execute action
        /// </summary>
        [JsonIgnore]
        public override ICollection<long> OutputDeviceIDs { get { return emptyList; } }

        /// <summary>
        /// Alarm priority
        /// </summary>
        [JsonIgnore]
        public override int DefaultPriority { get { return 90; } }

        /// <summary>
        /// Constructor
        /// </summary>
        public SimpleAlarmTrigger()
        {
            Icon = DeviceIcon.Alarm;
            Notifications = new List<NotifyAction>();
            StartDelay = TimeSpan.FromMinutes(1);
            IgnoreInitialDevices = false;
            started = false;
            // MinValue is the "not armed" marker tested in UpdateTriggerState.
            startTime = DateTime.MinValue;
            ignoreDeviceIDs = new List<long>();
        }

        /// <summary>
        /// Save internal state
        /// </summary>
        /// <returns>Saved state</returns>
        public override Dictionary<string, object> SaveState()
        {
            // The keys and value types must match what RestoreState casts.
            Dictionary<string, object> state = new Dictionary<string, object>();
            state.Add("startTime", startTime);
            state.Add("started", started);
            state.Add("ignoreDeviceIDs", ignoreDeviceIDs);
            return state;
        }

        /// <summary>
        /// Restore state
        /// </summary>
        /// <param name="state">Saved state</param>
        public override void RestoreState(Dictionary<string, object> state)
        {
            // Each cast needs the type SaveState stored, and a missing key throws.
            this.startTime = (DateTime)state["startTime"];
            this.started = (bool)state["started"];
            this.ignoreDeviceIDs = (List<long>)state["ignoreDeviceIDs"];
        }

        /// <summary>
        /// Update trigger, do not touch sensors here!
        /// </summary>
        internal override List<BaseAction> UpdateTriggerState(
          GpsLocation location,
          IDeviceManager deviceManager,
          IftttManager.EvalEntry triggerEvent)
        {
            // With no notifications there is nothing to run, so the trigger keeps no start time
            // and no ignore list until one is added.
            if (Notifications.Count == 0)
            {
                return null;
            }

            // find clock and all devices
            var devices = InputDeviceIDs
                .Select((dn) => deviceManager.GetDevice(dn))
                .Where((d) => d != null)
                .ToList();

            // check if all switches are on - if some of them are turned off
            // reset - stop ignoring
            if (devices.OfType<Switch>().All((sw) => sw.GetSwitchState()) == false)
            {
                // Any switch input that is off disarms the alarm. With no switch inputs, All() is
                // true, so the alarm is always armed. Start time, the started flag and the ignore
                // list are reset only if the alarm had been armed.
                if (startTime != DateTime.MinValue)
                {
                    started = false;
                    startTime = DateTime.MinValue;
                    ignoreDeviceIDs.Clear();
                }

                return null;
            }

            // remember startup time
            if (startTime == DateTime.MinValue)
            {
                // DateTime.MinValue marks "not armed". The first evaluation with all switches on
                // records the arming time in UTC.
                startTime = DateTime.UtcNow;

                if (StartDelay.TotalSeconds > 0)
                {
                    // A positive StartDelay needs a Clock among the inputs, because First() throws
                    // otherwise. The clock schedules a re-evaluation once the delay has passed, so
                    // arming completes without waiting for another event.
                    var clock = devices.OfType<Clock>().First();
                    clock.ScheduleUpdateDelay(StartDelay, ValueLogType.SmartRuleUpdate, ID);
                }
            }

            // still waiting for start delay
            if ((StartDelay.TotalSeconds > 0) && (DateTime.UtcNow - startTime < StartDelay))
            {
                // Events that arrive during the start delay are dropped and never trip the alarm.
                return null;
            }

            // find initial devices we should ignore IF we want to
            IEnumerable<Device> initialIgnoreDevices = null;
            // The devices already active are captured only on the first evaluation after the
            // delay. This snapshot is used only here.
            if (!started)
            {
                initialIgnoreDevices = devices
                    .Where((d) => (d is MotionSensor) && ((MotionSensor)d).GetMotion() ||
                                    d is MotionAndBrightnessSensor && ((MotionAndBrightnessSensor)d).GetMotion() ||
                                    d is WindowSensor && ((WindowSensor)d).GetWindowState() != false ||
                                    d is TiltSensor && ((TiltSensor)d).GetTiltState() != false ||
                           d is GenericSensor && ((GenericSensor)d).GetSensorState() != false)
                    .ToList();
            }

            Device device = triggerEvent.Device;
            // device is already ignored and not valid anymore - unignore it if needed
            if (started && ignoreDeviceIDs.Contains(device.ID))
            {
                // An ignored device is released only when it reports its inactive state, so its
                // next activation can trip the alarm. A PushButton never matches here, so once
                // ignored it stays ignored until the switches reset the alarm.
                if ((device is MotionSensor) && ((MotionSensor)device).GetMotion() == false ||
                device is MotionAndBrightnessSensor && ((MotionAndBrightnessSensor)device).GetMotion() == false ||
                device is WindowSensor && ((WindowSensor)device).GetWindowState() == false ||
                device is TiltSensor && ((TiltSensor)device).GetTiltState() == false ||
                device is GenericSensor && ((GenericSensor)device).GetSensorState() == false)
                {
                    ignoreDeviceIDs.Remove(device.ID);
                }
            }
            // not started already - ignore currectly triggered devices
            else if (!started && IgnoreInitialDevices)
            {
                // The event device, if active, is in this list too, so it cannot trip on this same
                // evaluation.
                ignoreDeviceIDs.AddRange(initialIgnoreDevices.Select((d) => d.ID));

                device.Log(LogLevel.Info, "Alarm startup ignore devices: " + String.Join(", ", ignoreDeviceIDs));
            }

            Device[] trippedDevices = null;

            // start alarm: check if we should do it
            if (!started)
            {
                // Set before any trip check, so the initial snapshot is taken only once per
                // arming.
                started = true;
                if (!IgnoreInitialDevices)
                {
                    // Without IgnoreInitialDevices, devices already active at arming trip the
                    // alarm immediately and all together.
                    trippedDevices = initialIgnoreDevices.Where((d) => ignoreDeviceIDs.Contains(d.ID) == false).ToArray();
                }
            }

            // if something is tripped
            if ((trippedDevices == null || trippedDevices.Length == 0) && !ignoreDeviceIDs.Contains(device.ID) && InputDeviceIDs.Contains(device.ID) &&
                (device is PushButton && triggerEvent.ValueLog.Type == ValueLogType.State && triggerEvent.ValueLog.Value != 0.0 ||
                device is MotionSensor && ((MotionSensor)device).GetMotion() ||
                 device is MotionAndBrightnessSensor && ((MotionAndBrightnessSensor)device).GetMotion() ||
                device is WindowSensor && ((WindowSensor)device).GetWindowState() != false ||
                device is TiltSensor && ((TiltSensor)device).GetTiltState() != false ||
                device is GenericSensor && ((GenericSensor)device).GetSensorState() != false))
            {
                // The event device trips only when no initial devices tripped, it is an input, it
                // is not ignored and it is active. For a push button, active means a nonzero State
                // value.
                trippedDevices = new Device[] { device };
            }

            // nothing from above - still NOT triggered alarm
            if (trippedDevices == null || trippedDevices.Length == 0)
            {
                return null;
            }

            // Ignore devices we already triggered - we do not want to run it again!
            ignoreDeviceIDs.AddRange(trippedDevices.Select((d) => d.ID));

            // Names of the tripping devices, e.g. "Door, Hall" gives the message "<trigger name>
            // tripped by Door, Hall".
            string n = String.Join(", ", trippedDevices.Select((d) => d.Name));

            // update actions to the correct message
            foreach (var item in Notifications)
            {
                // The shared NotifyAction instances are overwritten on every trip, so any user-set
                // type, data or silent flag is lost.
                item.Silent = false;
                item.Type = null;
                item.Title = "Alarm";
                item.Message = this.Name + " tripped by " + n;
                item.JsonData = null;
            }

            // execute notification
            return Notifications.Cast<BaseAction>().ToList();
        }
    }
}
