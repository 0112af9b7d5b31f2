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
    /// Simple timer trigger switching the target device while sensors are triggered and until the timeout elapses.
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
        OnOutput = true,
        OfferToAdd = true)]
    [TriggerIODeviceType(
        Type = typeof(Dimmer),
        ValueTypeOnInput = ValueLogType.State,
        OnInput = true,
        OnOutput = true,
        OfferToAdd = true)]
    [TriggerIODeviceType(
        Type = typeof(HueBulb),
        ValueTypeOnInput = ValueLogType.State,
        OnInput = true,
        OnOutput = true,
        OfferToAdd = true)]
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
    public class TimerTrigger : Trigger
    {
        /// <summary>
        /// What happens on trigger SWITCH
        /// </summary>
        public long TargetDeviceID
        {
            // The target is stored as deviceIDs[0], and that list is also OutputDeviceIDs. It must
            // keep exactly one element.
            get { return deviceIDs[0]; }
            set { deviceIDs[0] = value; }
        }

        /// <summary>
        /// Timout
        /// </summary>
        public TimeSpan Timeout { get; set; }

        /// <summary>
        /// Delay at startup of after delay should be activated
        /// </summary>
        public TimeSpan StartupDelay { get; set; }

        /// <summary>
        /// The target is driven to this state while sensors are active or the timeout runs, and to
        /// the opposite state once the timeout expires.
        /// </summary>
        public bool ActivatedSwitchState { get; set; }

        [JsonIgnore]
        public override int DefaultPriority { get { return 95; } }

        /// <summary>
        /// Timer trigger constructor
        /// </summary>
        public TimerTrigger()
        {
            Icon = DeviceIcon.Timer;
            // The slot must exist before TargetDeviceID is assigned, because the setter writes
            // index 0.
            deviceIDs = new List<long>(1) { 0 };
            timeoutTime = DateTime.MinValue;
            startupTime = DateTime.MinValue;
            activeActions = new List<BaseAction>(1);

            TargetDeviceID = 0;
            Timeout = TimeSpan.FromSeconds(60);
            ActivatedSwitchState = false;
        }

        /// <summary>
        /// activeActions is not saved, so after a restore nothing is pending until the next update.
        /// </summary>
        public override Dictionary<string, object> SaveState()
        {
            Dictionary<string, object> state = new Dictionary<string, object>();
            state.Add("timeoutTime", timeoutTime);
            state.Add("startupTime", startupTime);
            return state;
        }

        public override void RestoreState(Dictionary<string, object> state)
        {
            this.timeoutTime = (DateTime)state["timeoutTime"];
            this.startupTime = (DateTime)state["startupTime"];
        }

        [JsonIgnore]
        public override ICollection<long> OutputDeviceIDs
        {
            get
            {
                return deviceIDs;
            }
        }

        /// <summary>
        /// Abstract sensor methods
        /// </summary>
        private bool GetSensorState(Device dev)
        {
            // True for an active GenericSensor or a Switch that is on. Any other device type
            // counts as not triggered.
            return (dev is GenericSensor ? ((GenericSensor)dev).GetSensorState() :
                (dev is Switch && ((Switch)dev).GetSwitchState()));
        }

        internal override List<BaseAction> UpdateTriggerState(
          GpsLocation location,
          IDeviceManager deviceManager,
          IftttManager.EvalEntry triggerEvent)
        {
            // clear all already activated actions
            activeActions.Clear();

            // find clock and all devices
            var devices = InputDeviceIDs
                .Select((dn) => deviceManager.GetDevice(dn)).ToList();

            var clock = devices.OfType<Clock>().FirstOrDefault();
            var device = devices.FirstOrDefault((d) => d.ID == TargetDeviceID);
            // A Clock and the target device must both be among the inputs.
            if (device == null || clock == null)
            {
                // we still do not have a device to work with
                return null;
            }

            // check sensor states and find already triggered sensors
            DateTime now = DateTime.UtcNow;
            // The target switch is excluded, so its own state never counts as a sensor.
            var sensors = devices
                .Where((d) => (d is GenericSensor) || ((d is Switch) && d.ID != TargetDeviceID))
                .ToList();

            bool sensorTrigger = sensors.Any((d) => GetSensorState(d));

            // if what fired timeout? is this our device? switch on or off - both could be wrong!
            if (triggerEvent.Device.ID == device.ID &&
                triggerEvent.ValueLog.Type == ValueLogType.State)
            {
                // evaluate state change and turn on or off actions
                bool wasSwitchTurnedOn = triggerEvent.ValueLog.Value > 0;
                // Active means a sensor is triggered or a timeout is pending. A manual change of
                // the target away from the activated state while active clears the timeout. A
                // manual change to the activated state while inactive sets MaxValue.
                bool currentCountState = sensorTrigger || (timeoutTime > now);
                if (currentCountState && wasSwitchTurnedOn != ActivatedSwitchState)
                {
                    // remove current timeout - we are still not finished
                    timeoutTime = DateTime.MinValue;
                }
                else if (!currentCountState && wasSwitchTurnedOn == ActivatedSwitchState)
                {
                    // we are finished forever!
                    timeoutTime = DateTime.MaxValue;
                }
            }
            // we are done already
            if (timeoutTime == DateTime.MaxValue)
            {
                // While MaxValue is set, nothing switches. Only a target state event opposite to
                // ActivatedSwitchState clears it above.
                return null;
            }

            // we have sensor trigger
            if (sensorTrigger)
            {
                // The first active sensor only records the startup time and schedules a clock
                // update after StartupDelay. Nothing switches yet.
                if (startupTime == DateTime.MinValue)
                {
                    startupTime = now;
                    clock.ScheduleUpdateDelay(StartupDelay, ValueLogType.SmartRuleUpdate, ID);
                    return null;
                }
                else if (startupTime.Add(StartupDelay) > now)
                {
                    return null;
                }

                // finished sensor trigger - continue!
            }
            else
            {
                // no sensor trigger - cancel startup delay
                if (startupTime.Add(StartupDelay) > now)
                {
                    // The sensors were released before the startup delay elapsed, so the start is
                    // cancelled. With startupTime at MinValue this test is false, because MinValue
                    // plus the delay lies in the past.
                    startupTime = DateTime.MinValue;
                    return null;
                }

                // The timeout counts from now. Example: with the default 60 s, a release at
                // 12:00:00 gives 12:01:00.
                DateTime newTimeout = now.Add(Timeout);
                // The timeout only ever moves later and is never shortened.
                if (timeoutTime < newTimeout)
                {
                    // The timeout starts when an input sensor reports State 0. With no startup
                    // delay, a nonzero State from an input push button also starts it.
                    if ((sensors.Any((d) => d.ID == triggerEvent.Device.ID) &&
                        triggerEvent.ValueLog.Type == ValueLogType.State &&
                        triggerEvent.ValueLog.Value == 0) ||
                        (StartupDelay == TimeSpan.Zero &&
                        triggerEvent.Device is PushButton &&
                        triggerEvent.ValueLog.Type == ValueLogType.State &&
                        triggerEvent.ValueLog.Value > 0 &&
                        InputDeviceIDs.Contains(triggerEvent.Device.ID)))
                    {
                        // all sensors went from trigger mode to zero - now we start the TIMEOUT and remeber it
                        timeoutTime = newTimeout;
                        // A clock update at expiry lets the reverse action be produced without
                        // another event.
                        clock.ScheduleUpdateDelay(Timeout, ValueLogType.SmartRuleUpdate, ID);
                        startupTime = DateTime.MinValue;
                    }
                }
            }

            // not trigger and not false mode?
            SwitchAction.SwitchActionType type = SwitchAction.SwitchActionType.None;
            // Resetting timeoutTime after expiry means the reverse action is emitted only once.
            if (sensorTrigger || timeoutTime > now)
            {
                type = ActivatedSwitchState ? SwitchAction.SwitchActionType.On : SwitchAction.SwitchActionType.Off;
            }
            else if (timeoutTime != DateTime.MinValue)
            {
                // on sensor trigger but we need to work on opposite!
                timeoutTime = DateTime.MinValue;
                type = ActivatedSwitchState ? SwitchAction.SwitchActionType.Off : SwitchAction.SwitchActionType.On;
            }

            if (type != SwitchAction.SwitchActionType.None)
            {
                // Targets other than Switch, Dimmer or HueBulb get no action. A dimmer is driven
                // at level 1.0.
                BaseAction action = null;
                if (device is Switch)
                {
                    action = new SwitchAction()
                    {
                        ActionType = type
                    };
                }
                else if (device is Dimmer)
                {
                    action = new DimmerAction()
                    {
                        ActionType = type,
                        DimLevel = 1.0,
                    };
                }
                else if (device is HueBulb)
                {
                    action = new HueAction()
                    {
                        ActionType = type,
                        SetColorMode = HueAction.ColorMode.Never
                    };
                }

                // add action - execute it next time!
                if (action != null)
                {
                    action.OutputDeviceIDs.Add(TargetDeviceID);
                    activeActions.Add(action);
                }
            }

            // Actions are not returned here. They wait in activeActions, which is cleared at the
            // start of every update, and GetAction hands them out.
            return null;
        }

        /// <summary>
        /// Active actions
        /// </summary>
        private List<BaseAction> activeActions;

        public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice,
            ValueLogType valueType, double value, Device affectedDevice)
        {
            // Pending actions go only to the target device.
            if (affectedDevice.ID != TargetDeviceID || activeActions.Count == 0)
            {
                return null;
            }

            // there can be only one
            return activeActions;
        }

       /// <summary>
       /// IDs of devices
       /// </summary>
       private List<long> deviceIDs;

        /// <summary>
        /// Timeout time
        /// </summary>
        private DateTime timeoutTime;

        /// <summary>
        /// Startup delay current time
        /// </summary>
        private DateTime startupTime;
    }
}
