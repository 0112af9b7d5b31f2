/*
 * Simulates occupancy while an away-mode switch is on, by moving blinds and switching lights at
 * random times. On each evaluation, UpdateTriggerState classifies the current moment as Night,
 * DayDark or DayLight from the sleep window and the computed sunrise and sunset. It also keeps one
 * pending due time for a random blind and one for a random light, apart from the burst of light
 * switch-offs when DayDark ends. GetAction turns a due entry into a single action and removes the
 * entry, so a later evaluation picks a new device. The schedules and both time-of-day values are
 * carried across restarts by SaveState and RestoreState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TorsaRex.Core.Lib.Astronomy;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.Model;
using Clock = TorsaRex.Core.Lib.Model.Clock;
using Device = TorsaRex.Core.Lib.Model.Device;
using Switch = TorsaRex.Core.Lib.Model.Switch;
using Thermostat = TorsaRex.Core.Lib.Model.Thermostat;

namespace TorsaRex.Core.Lib.IFTTT.Triggers
{
    [Trigger]
    [TriggerIODeviceType(Type = typeof(Clock), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false)]
    [TriggerIODeviceType(Type = typeof(AdvancedBlinds), OnInput = false, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(Blinds), OnInput = false, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(Slide), OnInput = false, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(PushButton), OnInput = false, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(Switch), OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(Dimmer), OnInput = false, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(HueBulb), OnInput = false, OnOutput = true, OfferToAdd = true)]
    public class PresenceSimulationTrigger : Trigger
    {
        /// <summary>
        /// Local time of day when Night ends; together with SleepTime it bounds the window outside
        /// which every evaluation counts as Night.
        /// </summary>
        public TimeSpan WakeUpTime { get; set; }
        public TimeSpan SleepTime { get; set; }
        /// <summary>
        /// Sets the spacing returned by GetRandomInterval; Testing also bypasses the dark-time and
        /// DayDark-exit rules and requests a re-evaluation every 10 seconds.
        /// </summary>
        public SimulationIntensity Intensity { get; set; }
        public List<long> DeviceIDs { get; set; }
        /// <summary>
        /// When set, a blind that falls due during DayDark gets position 1 and slope 1 instead of
        /// random values, except in Testing.
        /// </summary>
        public bool BlindsDownAfterSunset { get; set; }

        [JsonIgnore]
        public override int DefaultPriority => 87;

        /// <summary>
        /// Due times keyed by device ID; GetAction removes an entry when it consumes it, and a new
        /// random device is scheduled only once the map is empty.
        /// </summary>
        private Dictionary<long, DateTime> nextBlindsActions;
        /// <summary>
        /// Same scheme for lights and push buttons, except that leaving DayDark fills it with every
        /// switch, dimmer and Hue bulb at once.
        /// </summary>
        private Dictionary<long, DateTime> nextLightsActions;
        private readonly Random random = new Random();

        /// <summary>
        /// Night lies outside WakeUpTime to SleepTime; inside that window, DayDark is before
        /// sunrise or from sunset on, and DayLight is in between.
        /// </summary>
        private enum TimeOfDay
        {
            Night,
            DayDark,
            DayLight
        }

        public enum SimulationIntensity
        {
            Decent,
            Medium,
            Heavy,
            Testing
        }

        private TimeOfDay timeOfDay;
        /// <summary>
        /// Value of timeOfDay at the previous UpdateTriggerState; comparing the two lets both
        /// methods detect the moment DayDark ends.
        /// </summary>
        private TimeOfDay lastTimeOfDay;

        public PresenceSimulationTrigger()
        {
            Icon = DeviceIcon.PresenceSimulation;

            WakeUpTime = TimeSpan.FromHours(7);
            SleepTime = TimeSpan.FromHours(23);
            Intensity = SimulationIntensity.Medium;
            DeviceIDs = new List<long>();
            BlindsDownAfterSunset = true;

            nextBlindsActions = new Dictionary<long, DateTime>();
            nextLightsActions = new Dictionary<long, DateTime>();
        }

        [JsonIgnore]
        public override ICollection<long> OutputDeviceIDs => DeviceIDs;
        
        /// <summary>
        /// Recomputes the time-of-day state and refills the schedules, then returns null, so its
        /// only effect is on the state that GetAction reads afterwards.
        /// </summary>
        internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
        {
            //first, check away mode - return if not away
            var awayMode = InputDeviceIDs.Select(id => deviceManager.GetDevice(id)).FirstOrDefault(d => d.Model == "AwayMode") as Switch;
            if (awayMode != null)
            {
                bool currentAwayState = awayMode.GetSwitchState();
                if (!currentAwayState)
                    return null;
            }

            TimeSpan nowTimeOfDay = DateTime.Now.TimeOfDay;

            // Saved before reclassifying, so a transition is visible until the next call; the
            // DayDark-exit checks here and in GetAction hold only between this call and the next
            // one.
            lastTimeOfDay = timeOfDay;
            // Example with the defaults 07:00 and 23:00: at 06:30, or at 23:00 exactly, this is
            // Night, while 20:00 falls through to the solar check.
            if (nowTimeOfDay < WakeUpTime || nowTimeOfDay >= SleepTime)
                timeOfDay = TimeOfDay.Night;
            else
            {
                // Sunrise and sunset are converted to local time of day so they can be compared
                // with nowTimeOfDay; with sunset at 17:30, 20:00 is DayDark and 12:00 is DayLight.
                var sinfo = new SolarInfo(DateTime.Now, location);
                var sunrise = sinfo.Sunrise.ToLocalTime().TimeOfDay;
                var sundown = sinfo.Sunset.ToLocalTime().TimeOfDay;
                if (nowTimeOfDay < sunrise || nowTimeOfDay >= sundown)
                    timeOfDay = TimeOfDay.DayDark;
                else
                    timeOfDay = TimeOfDay.DayLight;
            }

            // On leaving DayDark, every light that can be switched off is made due at once.
            if (lastTimeOfDay != timeOfDay && lastTimeOfDay == TimeOfDay.DayDark && Intensity != SimulationIntensity.Testing)
            {
                // Overwrites any pending due time for these devices, so they are handled on the
                // next GetAction regardless of their random schedule; push buttons are left out.
                foreach (var id in DeviceIDs.Where(id => deviceManager.GetDevice(id) is Switch || deviceManager.GetDevice(id) is Dimmer || deviceManager.GetDevice(id) is HueBulb))
                    nextLightsActions[id] = DateTime.Now;
            }

            // Only one blind is pending at a time: a random Blinds or Slide device gets a due time
            // one random interval from now.
            if (nextBlindsActions.Count == 0)
            {
                var allBlindsDevices = DeviceIDs.Where(id => deviceManager.GetDevice(id) is Blinds || deviceManager.GetDevice(id) is Slide).ToList();
                if (allBlindsDevices.Count > 0)
                    nextBlindsActions[allBlindsDevices[random.Next(0, allBlindsDevices.Count)]] = DateTime.Now + GetRandomInterval();
            }
            // Lights are scheduled independently of blinds, also one device at a time outside the DayDark exit.
            if (nextLightsActions.Count == 0)
            {
                var allLightDevices = DeviceIDs.Where(id => deviceManager.GetDevice(id) is PushButton || deviceManager.GetDevice(id) is Switch || deviceManager.GetDevice(id) is Dimmer || deviceManager.GetDevice(id) is HueBulb).ToList();
                if (allLightDevices.Count > 0)
                    nextLightsActions[allLightDevices[random.Next(0, allLightDevices.Count)]] = DateTime.Now + GetRandomInterval();
            }

            // In Testing the clock is asked for a SmartRuleUpdate evaluation 10 seconds later, so
            // the short Testing intervals keep being reached.
            if (Intensity == SimulationIntensity.Testing)
            {
                //schedule update
                if (nextBlindsActions.Count > 0 || nextLightsActions.Count > 0)
                {
                    var clock = deviceManager.GetClockDevice() as Clock;
                    clock?.ScheduleUpdateDelay(TimeSpan.FromSeconds(10), ValueLogType.SmartRuleUpdate, ID);
                }
            }

            return null;
        }

        /// <summary>
        /// Produces at most one action for affectedDevice, only once its due time has passed, and
        /// consumes that due time even when the current time of day yields no action.
        /// </summary>
        public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
        {
            //first, check away mode - return if not away
            var awayMode = InputDeviceIDs.Select(id => deviceManager.GetDevice(id)).FirstOrDefault(d => d.Model == "AwayMode") as Switch;
            if (awayMode != null)
            {
                bool currentAwayState = awayMode.GetSwitchState();
                if (!currentAwayState)
                    return null;
            }

            DateTime actionWhen;
            // A device without a pending entry gets nothing; once a map is empty, the next
            // UpdateTriggerState schedules a new random device.
            if (!nextBlindsActions.TryGetValue(affectedDevice.ID, out actionWhen) 
                && !nextLightsActions.TryGetValue(affectedDevice.ID, out actionWhen))
            {
                return null; //at next eval - nextActions was recalculated to be not empty
            }

            // Not yet due; the entry stays so that a later call can act on it.
            if (actionWhen > DateTime.Now)
                return null; //timeout!

            BaseAction action = null;

            if (affectedDevice is Blinds || affectedDevice is Slide)
            {
                // Removed before the action is chosen, so at Night outside Testing the due time is
                // spent without moving the blind.
                nextBlindsActions.Remove(affectedDevice.ID);
                // Only Blinds have a slope to set; a Slide gets NA.
                var slopeAction = affectedDevice is Blinds ? BlindsAction.SlopeActionType.Set : BlindsAction.SlopeActionType.NA;
                // Both values are fixed at 1 when BlindsDownAfterSunset applies; otherwise,
                // outside Night or in Testing, position and slope are random values from 0 up to
                // 1.
                if (timeOfDay == TimeOfDay.DayDark && BlindsDownAfterSunset && Intensity != SimulationIntensity.Testing)
                    action = new BlindsAction {LevelAction = BlindsAction.LevelActionType.Set, Position = 1, SlopeAction = slopeAction, Slope = 1};
                else if (timeOfDay != TimeOfDay.Night || Intensity == SimulationIntensity.Testing)
                    action = new BlindsAction { LevelAction = BlindsAction.LevelActionType.Set, Position = random.NextDouble(), SlopeAction = slopeAction, Slope = random.NextDouble() };
            }
            else 
            {
                nextLightsActions.Remove(affectedDevice.ID);

                // Push buttons are clicked only in DayDark or Testing; at other times they reach
                // branches that never match them, so no action results.
                if (affectedDevice is PushButton && (timeOfDay == TimeOfDay.DayDark || Intensity == SimulationIntensity.Testing))
                {
                    action = new PushButtonAction {ActionType = PushButtonAction.PushButtonActionType.Click};
                }
                else if (lastTimeOfDay != timeOfDay && lastTimeOfDay == TimeOfDay.DayDark && Intensity != SimulationIntensity.Testing)
                {
                    //we just left the dark time - so turn off all lights
                    if (affectedDevice is Switch)
                        action = new SwitchAction {ActionType = SwitchAction.SwitchActionType.Off};
                    else if (affectedDevice is Dimmer)
                        action = new DimmerAction { ActionType = SwitchAction.SwitchActionType.Off};
                    else if (affectedDevice is HueBulb)
                        action = new HueAction { ActionType = SwitchAction.SwitchActionType.Off };
                }
                else
                {
                    //toggle only when it is dark
                    if (affectedDevice is Switch)
                    {
                        if (timeOfDay == TimeOfDay.DayDark || Intensity == SimulationIntensity.Testing)
                            action = new SwitchAction {ActionType = SwitchAction.SwitchActionType.Toggle};
                    }
                    else if (affectedDevice is Dimmer)
                    {
                        // Toggles the dimmer with a random dim level from 0 up to 1.
                        if (timeOfDay == TimeOfDay.DayDark || Intensity == SimulationIntensity.Testing)
                            action = new DimmerAction {ActionType = SwitchAction.SwitchActionType.Toggle, DimLevel = random.NextDouble()};
                    }
                    else if (affectedDevice is HueBulb)
                    {
                        // Uses a random non-negative int as the colour value.
                        if (timeOfDay == TimeOfDay.DayDark || Intensity == SimulationIntensity.Testing)
                            action = new HueAction { ActionType = SwitchAction.SwitchActionType.Toggle, Color = random.Next()};
                    }
                }
            }

            // Reached when no branch applied, for example a Switch that falls due during DayLight;
            // its entry has already been removed.
            if (action == null)
                return null;

            // Each action targets only the affected device.
            action.OutputDeviceIDs.Add(affectedDevice.ID);
            return new List<BaseAction>() {action};
        }

        /// <summary>
        /// Random.Next excludes its upper bound: Decent gives 11 to 19 minutes, Medium 5 to 9
        /// minutes, Heavy 1 minute every time, and Testing or any other value 20 to 29 seconds.
        /// </summary>
        private TimeSpan GetRandomInterval()
        {
            switch (Intensity)
            {
                case SimulationIntensity.Decent:
                    return TimeSpan.FromMinutes(random.Next(11, 20));
                case SimulationIntensity.Medium:
                    return TimeSpan.FromMinutes(random.Next(5, 10));
                case SimulationIntensity.Heavy:
                    return TimeSpan.FromMinutes(random.Next(1, 2));
                case SimulationIntensity.Testing:
                default:
                    return TimeSpan.FromSeconds(random.Next(20, 30));
            }
        }

        /// <summary>
        /// The enums are boxed as long and the schedule maps are stored as the live instances;
        /// RestoreState expects exactly these key names and runtime types.
        /// </summary>
        public override Dictionary<string, object> SaveState()
        {
            return new Dictionary<string, object>()
            {
                ["nextBlindsActions"] = nextBlindsActions,
                ["nextLightsActions"] = nextLightsActions,
                ["timeOfDay"] = (long)(int)timeOfDay,
                ["lastTimeOfDay"] = (long)(int)lastTimeOfDay,
            };
        }

        public override void RestoreState(Dictionary<string, object> state)
        {
            // The casts succeed only if the stored values still have these types, as SaveState
            // produces them; a missing key throws KeyNotFoundException.
            nextBlindsActions = (Dictionary<long, DateTime>) state["nextBlindsActions"];
            nextLightsActions = (Dictionary<long, DateTime>)state["nextLightsActions"];
            timeOfDay = (TimeOfDay)(int)(long)state["timeOfDay"];
            lastTimeOfDay = (TimeOfDay)(int)(long)state["lastTimeOfDay"];
        }
    }

}
