/*
 * Switches one target switch, dimmer or Hue bulb to ActivatedSwitchState for Timeout after a
 * push-button press, optionally after a StartupDelay, and then switches it once to the opposite
 * state. UpdateTriggerState works out the state on each evaluation, stores the resulting action in
 * activeActions, and schedules clock wake-ups for when the delay and the countdown end. GetAction
 * only hands that list back, and only for the target device. The two timestamps are
 * DateTime.MinValue while idle and are the only persisted state.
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
    [TriggerIODeviceType(Type = typeof(Switch), OnInput = false, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(Dimmer), OnInput = false, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(HueBulb), OnInput = false, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(PushButton), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false)]
    public class CountdownTimerTrigger : Trigger
    {
        // when triggered stores trigger time ON or OFF
        private DateTime timeoutStartTime;
        /// <summary>
        /// UTC time of the press that began the current cycle; MinValue means no cycle is running.
        /// </summary>
        private DateTime startupTime;

        /// <summary>
        /// Cleared and refilled on every UpdateTriggerState; GetAction returns this same list
        /// instance.
        /// </summary>
        private readonly List<BaseAction> activeActions;

        /// <summary>
        /// A single-element list, so TargetDeviceID and OutputDeviceIDs share one storage slot; the
        /// TargetDeviceID setter depends on that element existing.
        /// </summary>
        private readonly List<long> deviceIDs;
        public long TargetDeviceID { get { return deviceIDs[0]; } set { deviceIDs[0] = value; } }
        public TimeSpan Timeout { get; set; }
        public TimeSpan StartupDelay { get; set; }
        public bool ActivatedSwitchState { get; set; }

        [JsonIgnore]
        public override int DefaultPriority { get { return 95; } }

        public CountdownTimerTrigger()
        {
            Icon = DeviceIcon.Timer;
            deviceIDs = new List<long>(1) { 0 };
            timeoutStartTime = DateTime.MinValue;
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
                {"timeoutStartTime", timeoutStartTime},
                {"startupTime", startupTime}
            };
        }

        public override void RestoreState(Dictionary<string, object> state)
        {
            timeoutStartTime = (DateTime)state["timeoutStartTime"];
            startupTime = (DateTime)state["startupTime"];
        }

        [JsonIgnore]
        public override ICollection<long> OutputDeviceIDs { get { return deviceIDs; } }

        internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
        {
            activeActions.Clear();

            Clock clock = InputDeviceIDs.Select(deviceManager.GetDevice).OfType<Clock>().FirstOrDefault();
            Device targetDevice = deviceManager.GetDevice(TargetDeviceID);
            // With no clock input or an unknown target, activeActions stays empty after the clear,
            // so GetAction returns nothing.
            if(targetDevice == null || clock == null)
                return null;

            DateTime now = DateTime.UtcNow;

            // if button pressed then restart timer
            if(triggerEvent.Device is PushButton && triggerEvent.ValueLog.Type == ValueLogType.State && triggerEvent.ValueLog.Value != 0.0)
            {
                // Only the first press of a cycle records the start time and schedules a wake-up
                // for when the delay ends; presses during the delay return without action.
                if(startupTime == DateTime.MinValue)
                {
                    startupTime = now;
                    if(StartupDelay > TimeSpan.Zero)
                        clock.ScheduleUpdateDelay(StartupDelay, ValueLogType.SmartRuleUpdate, ID);
                }

                if(startupTime.Add(StartupDelay) > now)
                    return null;

                // A press after the delay restarts the countdown from now, so repeated presses
                // extend the on time.
                timeoutStartTime = now;
                clock.ScheduleUpdateDelay(Timeout, ValueLogType.SmartRuleUpdate, ID);
            }

            // Clock wake-ups and other events fall through to here and do nothing until a press
            // has started a cycle and its delay has passed.
            if(startupTime == DateTime.MinValue || startupTime.Add(StartupDelay) > now) // key is not pressed or is in delay
                return null;


            // When the delay ends by a clock wake-up rather than a press, this starts the
            // countdown.
            if(timeoutStartTime == DateTime.MinValue)
            {
                timeoutStartTime = now;
                clock.ScheduleUpdateDelay(Timeout, ValueLogType.SmartRuleUpdate, ID);
            }

            SwitchAction.SwitchActionType action = SwitchAction.SwitchActionType.None;

            // For timeouts of 2 s or less, expiry is treated as reached half a clock update
            // interval early, so a wake-up that lands just before the exact end still ends the
            // countdown.
            TimeSpan checkThreshold = Timeout.TotalSeconds > 2.0 ? TimeSpan.Zero : TimeSpan.FromMilliseconds(TorsaRexManager.UpdateIntervalClock.TotalMilliseconds / 2.0);
            if(timeoutStartTime.Add(Timeout - checkThreshold) > now)
            {
                // While counting, each evaluation re-emits the activated state to the target.
                action = ActivatedSwitchState ? SwitchAction.SwitchActionType.On : SwitchAction.SwitchActionType.Off;
            }
            else if(timeoutStartTime != DateTime.MinValue)
            {
                // Resetting both timestamps makes the opposite state go out once and lets the next
                // press start a fresh cycle, including its delay.
                timeoutStartTime = DateTime.MinValue; // stopping timeout since it's done
                startupTime = DateTime.MinValue;
                action = ActivatedSwitchState ? SwitchAction.SwitchActionType.Off : SwitchAction.SwitchActionType.On;
            }

            if(action != SwitchAction.SwitchActionType.None)
            {
                BaseAction act = null;
                // The action class follows the target's type; targets of any other type get no
                // action.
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
            // Output reaches the engine only here, as the list prepared by the last
            // UpdateTriggerState.
            if(affectedDevice.ID != TargetDeviceID || activeActions.Count == 0)
                return null;

            return activeActions;
        }
    }
}
