/*
 * Represents a manual override of one device. GetTrigger captures the device's current state as an
 * action and wraps it in a trigger with the highest priority for that device. GetAction replays
 * the stored action until a UTC timeout passes under ValueSet, or without a time limit under the
 * other enabled settings. Under TillNextChange, UpdateOverridenActions decides whether a later
 * change is accepted by checking it against the action lists recorded per device.
 * ManualOverrideUpdate value logs are matched to one specific trigger by an ID encoded in their
 * value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib.IFTTT.Triggers
{
    [Trigger]
    [TriggerIODeviceType(Type = typeof(Device), OnInput = false, OnOutput = true)]
    public class TimeoutTrigger : Trigger
    {
        /// <summary>
        /// Shared by all instances and created on first access through ActionComparer.
        /// </summary>
        private static IEqualityComparer<BaseAction> actionComparer;

        private IEqualityComparer<BaseAction> ActionComparer => actionComparer ?? (actionComparer = new ActionContentComparer());
        /// <summary>
        /// Compares actions by content through ActionEquals and ActionGetHashCode, so Contains in
        /// UpdateOverridenActions matches equal actions that are distinct instances; two nulls are
        /// equal, one null is not.
        /// </summary>
        private class ActionContentComparer : IEqualityComparer<BaseAction>
        {
            public bool Equals(BaseAction x, BaseAction y)
            {
                if (ReferenceEquals(x, y))
                    return true;
                if (x == null || y == null)
                    return false;

                return x.ActionEquals(y);
            }

            public int GetHashCode(BaseAction obj)
            {
                if (obj == null)
                    return 0;

                return obj.ActionGetHashCode();
            }
        }

        /// <summary>
        /// The override targets exactly the devices of its stored Action, which GetTrigger sets to
        /// the single captured device.
        /// </summary>
        [JsonIgnore]
        public override ICollection<long> OutputDeviceIDs => Action.OutputDeviceIDs;

        [JsonIgnore]
        public override int DefaultPriority => DefaultManualPriority;
        public ManualChangeSetting ManualChangeSetting { get; set; }
        public DateTime Timeout { get; set; }
        public BaseAction Action { get; set; }
        /// <summary>
        /// The largest int, so no other priority can exceed it.
        /// </summary>
        public const int DefaultManualPriority = int.MaxValue;
        /// <summary>
        /// With Auto, Json.NET reuses the dictionary created in the constructor and adds the
        /// serialized entries to it.
        /// </summary>
        [JsonProperty("OverridenActions", ObjectCreationHandling = ObjectCreationHandling.Auto)]
        private readonly Dictionary<long, List<BaseAction>> overridenActions;

        /// <summary>
        /// Private, so instances come only from deserialization or from GetTrigger; the defaults
        /// are ValueSet and an empty override map.
        /// </summary>
        [JsonConstructor]
        private TimeoutTrigger()
        {
            Icon = DeviceIcon.Timer;
            ManualChangeSetting = ManualChangeSetting.ValueSet;
            overridenActions = new Dictionary<long, List<BaseAction>>();
        }

        /// <summary>
        /// Returns the same stored Action instance on every call while the override is active and
        /// affectedDevice is one of its targets; an expired ValueSet override yields null.
        /// </summary>
        public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
        {
            if (ManualChangeSetting == ManualChangeSetting.Disabled)
                return null;
            if (!OutputDeviceIDs.Contains(affectedDevice.ID))
                return null;
            if (ManualChangeSetting == ManualChangeSetting.ValueSet && DateTime.UtcNow > Timeout)
                return null;

            return new List<BaseAction>
            {
                Action
            };
        }

        internal override bool IsDeviceValueTypeSupported(Device device, ValueLog valueLog, bool onInput, bool onOutput)
        {
            // For override updates, the raw bits of the double carry a trigger ID, so BitConverter
            // reinterprets the value rather than converting it, and only the trigger with that ID
            // accepts the log.
            if (valueLog.Type == ValueLogType.ManualOverrideUpdate)
            {
                return BitConverter.DoubleToInt64Bits(valueLog.Value) == ID;
            }

            return base.IsDeviceValueTypeSupported(device, valueLog, onInput, onOutput);
        }

        /// <summary>
        /// Mirrors the gating in GetAction, without the device check.
        /// </summary>
        public bool IsActive()
        {
            if (ManualChangeSetting == ManualChangeSetting.Disabled)
                return false;
            if (ManualChangeSetting == ManualChangeSetting.ValueSet && DateTime.UtcNow > Timeout)
                return false;

            return true;
        }

        /// <summary>
        /// Only TillNextChange overrides track changes; other settings accept every change.
        /// newActions holds the actions from originalActions whose value type is in overridenTypes.
        /// </summary>
        public bool UpdateOverridenActions(Device affectedDevice, IEnumerable<ValueLogType> overridenTypes, Dictionary<ValueLogType, IftttManager.ActionEntry> originalActions)
        {
            if (ManualChangeSetting != ManualChangeSetting.TillNextChange)
                return true;

            List<BaseAction> oldActions;
            List<BaseAction> newActions = originalActions.Where(kvp => overridenTypes.Contains(kvp.Key)).Select(kvp => kvp.Value.Action).ToList();
            // The first change seen for a device is recorded and accepted.
            if (!overridenActions.TryGetValue(affectedDevice.ID, out oldActions))
            {
                overridenActions[affectedDevice.ID] = newActions;
                return true;
            }

            // Example: with one recorded action, a change that brings two actions is rejected.
            if (oldActions.Count < newActions.Count)
                return false; //priority scenario - do not count actions in priorities

            // Every new action must match a recorded one by content; a change that asks for a
            // different action is rejected and the record is kept.
            if (newActions.Any(a => !oldActions.Contains(a, ActionComparer)))
                return false; //this change requests the change of different props - not allowed (one change wants to turn down lights, other wants to turn up lights)

            // An accepted change replaces the record, so the record may shrink to a subset for
            // later comparisons.
            overridenActions[affectedDevice.ID] = newActions;
            return true;
        }


        /// <summary>
        /// Returns null when the device's manual change setting is Disabled, when its type has no
        /// capture branch, or when type names a value that the captured action does not affect.
        /// </summary>
        public static TimeoutTrigger GetTrigger(Device clock, Device device, ValueLogType type)
        {
            if (device.ManualChangeTimeout == (int)ManualChangeSetting.Disabled)
                return null;

            BaseAction action = null;

            // The first matching branch wins, so this order decides which action a device matching
            // several types gets.
            if (device is Thermostat)
                action = new ThermostatAction() { DesiredTemperature = (device as Thermostat).GetDesiredTemperature() };
            else if (device is Blinds)
                action = new BlindsAction()
                {
                    Position = (device as Blinds).GetBlindLevel(),
                    Slope = (device as Blinds).GetSlopeLevel(),
                    LevelAction = BlindsAction.LevelActionType.Set,
                    SlopeAction = BlindsAction.SlopeActionType.Set
                };
            else if (device is Slide)
                action = new BlindsAction()
                {
                    Position = (device as Slide).GetSlideLevel(),
                    LevelAction = BlindsAction.LevelActionType.Set,
                    SlopeAction = BlindsAction.SlopeActionType.NA
                };
            else if (device is Dimmer)
                action = new DimmerAction()
                {
                    DimLevel = (device as Dimmer).GetDimLevel(),
                    ActionType = ((device as Dimmer).GetDimLevel() > 0) ? SwitchAction.SwitchActionType.On : SwitchAction.SwitchActionType.Off
                };
            else if (device is HueBulb)
                action = new HueAction()
                {
                    SetColorMode = HueAction.ColorMode.Always,
                    Color = (device as HueBulb).GetHueValue(),
                    ActionType = (device as HueBulb).GetSwitchState() ? SwitchAction.SwitchActionType.On : SwitchAction.SwitchActionType.Off
                };
            else if (device is Switch)
                action = new SwitchAction()
                {
                    ActionType = (device as Switch).GetSwitchState() ? SwitchAction.SwitchActionType.On : SwitchAction.SwitchActionType.Off
                };
            else
                return null;

            // ValueLogType.Empty skips this filter and accepts any captured action.
            if (type != ValueLogType.Empty && !action.GetAffectedValueLogTypes().Contains(type))
                return null;

            action.OutputDeviceIDs.Add(device.ID);

            var trigger = new TimeoutTrigger()
            {
                Action = action
            };
            // The clock is registered as the only input device.
            trigger.InputDeviceIDs.Add(clock.ID);
            trigger.SetPriority(device.ID, DefaultManualPriority);
            // A positive ManualChangeTimeout counts minutes: 30 gives Timeout = UtcNow + 30
            // minutes under the default ValueSet. Zero or negative values are cast directly to a
            // ManualChangeSetting.
            if (device.ManualChangeTimeout > 0)
            {
                trigger.Timeout = DateTime.UtcNow + TimeSpan.FromMinutes(device.ManualChangeTimeout);
            }
            else
            {
                trigger.ManualChangeSetting = (ManualChangeSetting)device.ManualChangeTimeout;
            }

            return trigger;

        }
    }
}
