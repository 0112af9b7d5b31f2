/*
 * Moves configured blinds and slides into a protective position when a sensor reading stays at or
 * above a threshold, then puts them back afterwards. UpdateTriggerState records one value per UTC
 * minute, keeping the highest reading seen in that minute, in a history of at most 30 entries with
 * the newest first. It then checks whether most of the last N minutes reached the threshold, where
 * the subclass supplies N. On the first activation it captures the current blind and slide
 * positions as restore actions. GetAction returns ActiveAction while active and that captured
 * snapshot afterwards. SaveState and RestoreState carry the private fields across restarts.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using TorsaRex.Core.Lib.Astronomy;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib.IFTTT.Triggers
{
    public abstract class AbsProtectTrigger : Trigger
    {
        /// <summary>
        /// ProtectFromOverheatTrigger uses the integer value of this enum as an array index, so
        /// reordering or inserting members changes its window lengths.
        /// </summary>
        public enum SensitivityKind
        {
            Low,
            Medium,
            High,
            TestingMode
        }
        public List<long> BlindIDs { get; set; }
        public SensitivityKind Sensitivity { get; set; }
        public BaseAction ActiveAction { get; set; }

        public AbsProtectTrigger()
        {
            BlindIDs = new List<long>();
            Sensitivity = SensitivityKind.Medium;
            activated = false;
            deactivateTimeoutStart = DateTime.MinValue;
            // Minus one never equals a UTC minute (0 to 59), so the first accepted reading always
            // starts a new history entry.
            currentMinute = -1;
            history = new LinkedList<double>();
            // Null means there is nothing to restore; GetAction then returns null while the
            // trigger is inactive.
            restoreValuesActions = null;
        }
        [JsonIgnore]
        public override ICollection<long> OutputDeviceIDs { get { return BlindIDs; } }

        [JsonIgnore]
        public abstract double ThresholdValue { get; set; }

        protected abstract int GetMinuteCheckCount();

        protected abstract bool IsSensor(Device d);

        protected abstract double GetSensorValue(Device d);

        public override Dictionary<string, object> SaveState()
        {
            return new Dictionary<string, object>()
            {
                { "activated", activated },
                { "deactivateTimeoutStart", deactivateTimeoutStart },
                { "currentMinute", (long)currentMinute },
                { "history", history },
                { "restoreValuesActions", restoreValuesActions }
            };
        }

        public override void RestoreState(Dictionary<string, object> state)
        {
            // A missing key throws KeyNotFoundException and a value of another boxed type throws
            // InvalidCastException, so saved state must match SaveState's keys exactly.
            activated = (bool)state["activated"];
            deactivateTimeoutStart = (DateTime)state["deactivateTimeoutStart"];
            currentMinute = (int)((long)state["currentMinute"]);
            history = (LinkedList<double>)state["history"];
            restoreValuesActions = (List<BaseAction>)state["restoreValuesActions"];
        }

        /// <summary>
        /// True while the protective position is in force; GetAction and the transitions below all
        /// depend on it.
        /// </summary>
        bool activated;
        /// <summary>
        /// DateTime.MinValue means no deactivation countdown is running.
        /// </summary>
        DateTime deactivateTimeoutStart;
        int currentMinute;
        /// <summary>
        /// Newest entry first, one maximum per minute, capped at 30 entries.
        /// </summary>
        LinkedList<double> history;
        List<BaseAction> restoreValuesActions;

        internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
        {
            var device = triggerEvent.Device;
            // Events from the controlled blinds or slides return without touching the history.
            if (device is Blinds || device is Slide)
                return null;
            double sensorValue;
            if (IsSensor(device))
                sensorValue = GetSensorValue(device);
            else
            {
                // When the event's device is not a sensor, the trigger reads the first configured
                // input that is one. If there is none, the value is -1, which the check below
                // skips, so the history is left unchanged.
                sensorValue = InputDeviceIDs.Select(id => deviceManager.GetDevice(id)).Where(d => IsSensor(d)).Select(d => GetSensorValue(d)).DefaultIfEmpty(-1).First();
            }

            if (sensorValue >= 0)
            {
                int utcMinute = DateTime.UtcNow.Minute;
                if (currentMinute == utcMinute)
                {
                    var newestNode = history.First;
                    // Several readings within the same minute collapse to their maximum, so a
                    // brief peak counts for the whole minute.
                    newestNode.Value = Math.Max(newestNode.Value, sensorValue);
                }
                else
                {
                    history.AddFirst(sensorValue);
                    currentMinute = utcMinute;
                    // Because of this cap, a minute check count above 30 can never see more than
                    // 30 entries.
                    while (history.Count > 30)
                        history.RemoveLast();
                }
            }

            bool shouldBeActive = CanBeActiveNow(location);
            bool protectFromWeather = false;
            if (shouldBeActive)
            {
                int minuteCheckCount = GetMinuteCheckCount();
                // This computes a majority of the window. For example, a count of 5 gives
                // ceil(2.5) = 3 minutes at or above the threshold, and a count of 1 gives 1.
                int overthreshold = (int)Math.Ceiling(minuteCheckCount / 2.0);
                int currentCount = 0;
                int i = 0;
                // The loop walks from the newest entry. With fewer entries than the window, only
                // the existing ones are counted, but the required majority stays the same.
                for (var node = history.First; node != null && i < minuteCheckCount; node = node.Next, i++)
                {
                    if (node.Value >= ThresholdValue)
                    {
                        if (++currentCount >= overthreshold)
                        {
                            protectFromWeather = true;
                            break;
                        }
                    }
                }
            }
            // Any qualifying check cancels a pending deactivation countdown.
            if (protectFromWeather)
                deactivateTimeoutStart = DateTime.MinValue;

            if (protectFromWeather && !activated)
            {
                // The snapshot is taken only on the transition to active, so it holds the
                // positions from before protection. An ID whose device is neither Blinds nor Slide
                // yields no restore action.
                var affectedDevices = BlindIDs.Select(id => deviceManager.GetDevice(id)).ToList();
                var blindDevices = affectedDevices.Where(d => d is Blinds);
                var slideDevices = affectedDevices.Where(d => d is Slide);
                restoreValuesActions = blindDevices.Select(d =>
                    {
                        var blinds = (Blinds)d;
                        return (BaseAction)new BlindsAction()
                        {
                            LevelAction = BlindsAction.LevelActionType.Set,
                            Position = blinds.GetBlindLevel(),
                            SlopeAction = BlindsAction.SlopeActionType.Set,
                            Slope = blinds.GetSlopeLevel(),
                            OutputDeviceIDs = { d.ID }
                        };
                    }).Concat(slideDevices.Select(d =>
                    {
                        var slide = (Slide)d;
                        // Slides have no slope, so only the level is restored.
                        return (BaseAction)new BlindsAction()
                        {
                            LevelAction = BlindsAction.LevelActionType.Set,
                            Position = slide.GetSlideLevel(),
                            SlopeAction = BlindsAction.SlopeActionType.NA,
                            OutputDeviceIDs = { d.ID }
                        };
                    })).ToList();

                activated = true;
            }
            else if (!protectFromWeather && activated)
            {
                // While still allowed to be active, the first non-qualifying check starts the
                // countdown. A later check clears activated once GetDeactivateDelay has passed.
                // Outside the allowed period, deactivation is immediate.
                if (shouldBeActive)
                {
                    DateTime now = DateTime.UtcNow;
                    if (deactivateTimeoutStart == DateTime.MinValue)
                        deactivateTimeoutStart = now;
                    else if (deactivateTimeoutStart + GetDeactivateDelay() <= now)
                        activated = false;
                }
                else
                    activated = false;
            }
            else if (!protectFromWeather && !activated)
            {
                // The restore actions stay available to GetAction until the next evaluation that
                // finds the trigger inactive with no protection needed.
                restoreValuesActions = null;
            }
            // The trigger always returns null here; its effect reaches devices only through
            // GetAction.
            return null;
        }

        
        public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
        {
            List<BaseAction> actions = null;
            if (activated)
                actions = new List<BaseAction>() { ActiveAction };
            else if (CanRestoreValuesNow())
                actions = restoreValuesActions;

            if (actions == null)
                return null;
            // Only actions whose OutputDeviceIDs include the affected device are returned.
            return actions.Where(a => a.OutputDeviceIDs.Contains(affectedDevice.ID)).ToList();
        }

        public override int GetActualVersion()
        {
            return 2;
        }

        protected virtual TimeSpan GetDeactivateDelay()
        {
            // The delay is three times the window; for example, a 10-minute window waits 30
            // minutes before deactivating.
            return TimeSpan.FromMinutes(GetMinuteCheckCount() * 3);
        }

        protected virtual bool CanBeActiveNow(GpsLocation location)
        {
            return true;
        }

        protected virtual bool CanRestoreValuesNow()
        {
            return true;
        }
    }
}
