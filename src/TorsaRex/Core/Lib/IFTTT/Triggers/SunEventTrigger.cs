/*
 * Chooses between a sunrise and a sunset list of actions for output devices, depending on which
 * adjusted sun event comes next. UpdateTriggerState asks GetNextAdjustedTimes for the next
 * adjusted sunrise and sunset and stores whether the sun is up in sunIsUp. When that flag flips,
 * it also clears the set of devices that have already run one-time actions. GetAction later reads
 * sunIsUp to pick a list, keeps the actions that target the affected device and records that
 * device. SaveState and RestoreState carry both fields across restarts.
 */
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
    /// This trigger can fires once per sunup and sunset day with defined actions.
    /// </summary>
    [Trigger]
    [TriggerIODeviceType(
        Type = typeof(Clock),
        ValueTypeOnInput = ValueLogType.State,
        OnInput = true,
        OnOutput = false)]
    [TriggerIODeviceType(
        Type = typeof(Thermostat),
        OnInput = false,
        OnOutput = true,
        OfferToAdd = true)]
    [TriggerIODeviceType(
        Type = typeof(AdvancedBlinds),
        OnInput = false,
        OnOutput = true,
        OfferToAdd = true)]
    [TriggerIODeviceType(
        Type = typeof(Blinds),
        OnInput = false,
        OnOutput = true,
        OfferToAdd = true)]
    [TriggerIODeviceType(
        Type = typeof(Slide),
        OnInput = false,
        OnOutput = true,
        OfferToAdd = true)]
    [TriggerIODeviceType(
        Type = typeof(PushButton),
        OnInput = false,
        OnOutput = true,
        OfferToAdd = true)]
    [TriggerIODeviceType(
        Type = typeof(Switch),
        OnInput = false,
        OnOutput = true,
        OfferToAdd = true)]
    [TriggerIODeviceType(
        Type = typeof(Dimmer),
        OnInput = false,
        OnOutput = true,
        OfferToAdd = true)]
    [TriggerIODeviceType(
        Type = typeof(HueBulb),
        OnInput = false,
        OnOutput = true,
        OfferToAdd = true)]
    public class SunEventTrigger : Trigger
    {
        /// <summary>
        /// Adjustments on sunrise
        /// </summary>
        public TimeSpan SunriseAdjustment { get; set; }

        /// <summary>
        /// Adjustments on sunset
        /// </summary>
        public TimeSpan SunsetAdjustment { get; set; }

        /// <summary>
        /// What happens on sunrise
        /// </summary>
        public List<BaseAction> SunriseActions { get; set; }

        /// <summary>
        /// What happens on sunset
        /// </summary>
        public List<BaseAction> SunsetActions { get; set; }

        /// <summary>
        /// Sun eveni priority
        /// </summary>
        [JsonIgnore]
        public override int DefaultPriority { get { return 10; } }

        /// <summary>
        /// Constructor
        /// </summary>
        public SunEventTrigger()
        {
            Icon = DeviceIcon.Astronomy;
            SunriseActions = new List<BaseAction>();
            SunsetActions = new List<BaseAction>();
            SunriseAdjustment = TimeSpan.Zero;
            SunsetAdjustment = TimeSpan.Zero;
            // Starts false, so the first update that finds the sun up flips the flag and clears
            // the one-time set.
            sunIsUp = false;
            oneTimeActionExecuted = new HashSet<long>();
        }

        [JsonIgnore]
        public override ICollection<long> OutputDeviceIDs
        {
            get
            {
                // Built fresh on every read as the union of the targets of both lists, without
                // duplicates, so edits to either list show up at once.
                return SunriseActions.Concat(SunsetActions).SelectMany((action) => action.OutputDeviceIDs).Distinct().ToList();
            }
        }

        /// <summary>
        /// Exposed function only for now calculates next sunup / sunset with adjustments
        /// </summary>
        public void GetNextAdjustedTimes(GpsLocation location, out DateTime adjustedSunrise, out DateTime adjustedSunset)
        {
            // now is UTC and is used for comparisons, while date is the local calendar day passed
            // to SolarInfo and is advanced one day per loop pass.
            DateTime now = DateTime.UtcNow;
            DateTime date = DateTime.Now;

            adjustedSunrise = adjustedSunset = DateTime.MinValue;

            // Walks forward day by day until both a sunrise and a sunset later than now are found.
            // Each one is fixed on the first day that qualifies: at noon the sunset comes from
            // today and the sunrise from tomorrow, while late in the evening both come from
            // tomorrow.
            while (adjustedSunrise == DateTime.MinValue || adjustedSunset == DateTime.MinValue)
            {
                SolarInfo info = new SolarInfo(date, location);

                // The adjustment is added before the comparison. With a -30 minute adjustment and
                // a 06:00 sunrise, that sunrise already counts as passed from 05:30.
                if (adjustedSunrise == DateTime.MinValue && info.Sunrise + SunriseAdjustment > now)
                {
                    adjustedSunrise = info.Sunrise + SunriseAdjustment;
                }
                if (adjustedSunset == DateTime.MinValue && info.Sunset + SunsetAdjustment > now)
                {
                    adjustedSunset = info.Sunset + SunsetAdjustment;
                }

                date = date.AddDays(1);
            }
        }

        /// <summary>
        /// Update time, should not alter sensors!
        /// </summary>
        /// <param name="location">Current location</param>
        /// <returns></returns>
        internal override List<BaseAction> UpdateTriggerState(
            GpsLocation location,
            IDeviceManager deviceManager,
            IftttManager.EvalEntry triggerEvent)
        {
            DateTime adjustedSunrise, adjustedSunset;
            GetNextAdjustedTimes(location, out adjustedSunrise, out adjustedSunset);

            // cache state
            var dayState = adjustedSunrise >= adjustedSunset;
            // The sun is up when the next sunrise is no earlier than the next sunset, that is,
            // when sunset comes first. At noon, sunset is 18:00 today and sunrise is 06:00
            // tomorrow, which gives true.
            if (dayState != sunIsUp)
            {
                // Clearing on each flip lets one-time actions run again once per day or night
                // phase.
                oneTimeActionExecuted.Clear();
                sunIsUp = dayState;
            }

            // Nothing runs from here; actions are only handed out through GetAction, using the
            // state cached above.
            return null;
        }

        public override List<BaseAction> GetAction(
            IDeviceManager deviceManager, 
            Device triggerDevice,
            ValueLogType valueType, 
            double value,
            Device affectedDevice)
        {
            // Keeps actions from the current phase's list that target the affected device.
            // One-time actions are skipped if that device is already recorded for this phase.
            var result = (sunIsUp ? SunriseActions : SunsetActions).Where((a) => 
                (a.OneTimeOnly == false || oneTimeActionExecuted.Contains(affectedDevice.ID) == false) && 
                a.OutputDeviceIDs.Contains(affectedDevice.ID)).ToList();

            // The device is recorded even when the result is empty, which blocks its one-time
            // actions until the next phase flip.
            oneTimeActionExecuted.Add(affectedDevice.ID);

            return result;
        }

        public override Dictionary<string, object> SaveState()
        {
            Dictionary<string, object> state = new Dictionary<string, object>();
            state.Add("sunIsUp", sunIsUp);
            // The set object itself is stored, and RestoreState casts it back, so the restored
            // value must still be a HashSet<long>.
            state.Add("oneTimeActionExecuted", oneTimeActionExecuted);
            return state;
        }

        public override void RestoreState(Dictionary<string, object> state)
        {
            sunIsUp = (bool)state["sunIsUp"];
            oneTimeActionExecuted = (HashSet<long>)state["oneTimeActionExecuted"];
        }

        /// <summary>
        /// Last state - down or up
        /// </summary>
        private bool sunIsUp;

        /// <summary>
        /// One time action executed
        /// </summary>
        private HashSet<long> oneTimeActionExecuted;
    }
}
