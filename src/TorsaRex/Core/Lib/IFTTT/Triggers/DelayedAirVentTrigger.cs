/*
 * Holds a target switch, dimmer or Hue bulb at ActivatedSwitchState while any input sensor or
 * switch is on beyond StartupDelay, and keeps it there for Timeout after the inputs go off. After
 * that it sets the opposite state once. UpdateTriggerState computes activeActions and schedules
 * clock wake-ups, and GetAction returns those actions for the target only. startupTime marks when
 * the inputs turned on, and timeoutTime is the absolute UTC end of the run-on period. Both are
 * MinValue while idle and both are persisted.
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
    [TriggerIODeviceType(Type = typeof(Switch), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(Dimmer), OnInput = false, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(HueBulb), OnInput = false, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(GenericSensor), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false)]
    public class DelayedAirVentTrigger : Trigger
    {
        // when triggered stores trigger time ON or OFF
        private DateTime timeoutTime;
        /// <summary>
        /// UTC time at which the inputs were first seen on; MinValue when not pending.
        /// </summary>
        private DateTime startupTime;

        /// <summary>
        /// Rebuilt on each UpdateTriggerState and returned as-is by GetAction.
        /// </summary>
        private List<BaseAction> activeActions;

        /// <summary>
        /// A single-element list backing both TargetDeviceID and OutputDeviceIDs.
        /// </summary>
        private List<long> deviceIDs;
        public long TargetDeviceID { get { return deviceIDs[0]; } set { deviceIDs[0] = value; } }

        public TimeSpan Timeout { get; set; }
        public TimeSpan StartupDelay { get; set; }
        public bool ActivatedSwitchState { get; set; }

        [JsonIgnore]
        public override int DefaultPriority { get { return 95; } }

        public DelayedAirVentTrigger()
        {
            Icon = DeviceIcon.DelayedAirVent;
            deviceIDs = new List<long>(1) { 0 };
            timeoutTime = DateTime.MinValue;
            startupTime = DateTime.MinValue;
            activeActions = new List<BaseAction>(1);
            TargetDeviceID = 0;
            Timeout = TimeSpan.FromSeconds(60);
            ActivatedSwitchState = false;
        }

        public override Dictionary<string, object> SaveState()
        {
            return new Dictionary<string, object>()
            {
                {"timeoutTime", timeoutTime},
                {"startupTime", startupTime},
            };
        }

        public override void RestoreState(Dictionary<string, object> state)
        {
            timeoutTime = (DateTime)state["timeoutTime"];
            startupTime = (DateTime)state["startupTime"];
        }

        [JsonIgnore]
        public override ICollection<long> OutputDeviceIDs { get { return deviceIDs; } }

        /// <summary>
        /// Reads the on/off state of a GenericSensor or Switch; any other device counts as off.
        /// </summary>
        private bool GetSensorState(Device dev)
        {
            if(dev is GenericSensor)
                return ((GenericSensor)dev).GetSensorState();

            if(dev is Switch)
                return ((Switch)dev).GetSwitchState();

            return false;
        }

        internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
        {
            activeActions.Clear();

            List<Device> devices = InputDeviceIDs.Select(dn => deviceManager.GetDevice(dn)).ToList();
            Clock clock = devices.OfType<Clock>().FirstOrDefault();
            Device targetDevice = deviceManager.GetDevice(TargetDeviceID);

            if(targetDevice == null || clock == null)
                return null;

            DateTime now = DateTime.UtcNow;

            // && binds tighter than ||, so every GenericSensor counts but a Switch counts only
            // when it is not the target, which keeps the target's own state from holding itself
            // on.
            List<Device> sensorDevices = devices.Where(d => d is GenericSensor || d is Switch && d.ID != TargetDeviceID).ToList();

            bool isOn = sensorDevices.Any(d => GetSensorState(d));
            if(isOn)
            {
                // The first "on" only arms the delay and returns without action. Even with a zero
                // StartupDelay, the target is switched on the next evaluation, which the scheduled
                // wake-up provides.
                if(startupTime == DateTime.MinValue)
                {
                    startupTime = now;
                    clock.ScheduleUpdateDelay(StartupDelay, ValueLogType.SmartRuleUpdate, ID);
                    return null; // deal with it in next round
                }
                if(startupTime.Add(StartupDelay) > now)
                    return null;
            }
            else // switch is off so reset
            {
                // If the inputs go off before the delay has elapsed, the pending start is dropped
                // and no run-on begins. When startupTime is MinValue this test is false.
                if(startupTime.Add(StartupDelay) > now)
                {
                    startupTime = DateTime.MinValue;
                    return null;
                }

                DateTime possibleTimeout = now.Add(Timeout);
                // Only an off event (state 0) from one of the counted inputs starts or extends the
                // run-on, and timeoutTime only moves later. For example, off at time t with a 60 s
                // Timeout gives timeoutTime t + 60 s.
                if(timeoutTime < possibleTimeout &&
                    sensorDevices.Any(d => d.ID == triggerEvent.Device.ID) &&
                    triggerEvent.ValueLog.Type == ValueLogType.State &&
                    triggerEvent.ValueLog.Value == 0.0)
                {
                    timeoutTime = possibleTimeout;
                    clock.ScheduleUpdateDelay(Timeout, ValueLogType.SmartRuleUpdate, ID);
                    startupTime = DateTime.MinValue;
                }
            }

            SwitchAction.SwitchActionType action = SwitchAction.SwitchActionType.None;

            // While any input is on, or the run-on has not expired, each evaluation re-emits the
            // activated state.
            if(isOn || timeoutTime > now)
            {
                action = ActivatedSwitchState ? SwitchAction.SwitchActionType.On : SwitchAction.SwitchActionType.Off;
            }
            else if(timeoutTime != DateTime.MinValue)
            {
                // Clearing timeoutTime makes the opposite state go out exactly once after expiry.
                timeoutTime = DateTime.MinValue; // stopping timeout since it's done
                action = ActivatedSwitchState ? SwitchAction.SwitchActionType.Off : SwitchAction.SwitchActionType.On;
            }

            if(action != SwitchAction.SwitchActionType.None)
            {
                BaseAction act = null;
                // The action class follows the target's type; other target types get no action.
                if(targetDevice is Switch)
                    act = new SwitchAction() { ActionType = action };
                else if(targetDevice is Dimmer)
                    act = new DimmerAction() { ActionType = action, DimLevel = 1.0 };
                else if(targetDevice is HueBulb)
                    act = new HueAction() { ActionType = action, SetColorMode = HueAction.ColorMode.Never };

                if(act != null)
                {
                    act.OutputDeviceIDs.Add(TargetDeviceID);
                    activeActions.Add(act);
                }
            }

            return null;
        }

        public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
        {
            if(affectedDevice.ID != TargetDeviceID || activeActions.Count == 0)
                return null;

            return activeActions;
        }
    }
}
