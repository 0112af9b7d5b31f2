/*
 * Sets blind slopes from the sun. A clock-driven update refreshes the sun control with the
 * location and the rule's hours, interval and cooling mode. GetAction then asks the control for
 * each listed blind's slope, using the thermostat readings, and returns an action that sets only
 * the slope. lastMinute is saved across restarts so a restored rule does not repeat the current
 * minute.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using TorsaRex.Core.Lib.Model;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.Astronomy;

namespace TorsaRex.Core.Lib.IFTTT.Triggers
{
    /// <summary>
    /// Blinds rule that reacts at most once per clock minute. BlindsAccordingToSunControl decides
    /// the slope from the sun, the rule's hours and the thermostat; the rule sends it to the blinds.
    /// </summary>
    [Trigger]
    [TriggerIODeviceType(Type = typeof(Clock), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false)]
    
    [TriggerIODeviceType(Type = typeof(Blinds), OnInput = false, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(AdvancedBlinds), OnInput = false, OnOutput = true, OfferToAdd = true)]

    [TriggerIODeviceType(Type = typeof(Switch), OnInput = true, OnOutput = false)]

    [TriggerIODeviceType(Type = typeof(Thermostat), OnInput = true, OnOutput = false)]
    public class BlindsAccordingToSunTrigger : Trigger
    {
        public enum Mode
        {
            Heating = 0,
            Cooling = 1
        }
        /// <summary>
        /// Used only when CoolingModeId does not resolve to a Switch; otherwise the switch state
        /// decides.
        /// </summary>
        public Mode CoolingMode = Mode.Heating;


        public List<Int64> BlindIDs { get; set; }

        public Int64? ThermostatId { get; set; }
        public Int64? CoolingModeId { get; set; }

        /// <summary>
        /// Passed unchanged as the control's startTime and endTime.
        /// </summary>
        public int TimeBegin { get; set; }
        public int TimeEnd { get; set; }

        // parameters for control
        public int ChangeInterval { get; set; }
        public double Hysteresis { get; set; }
        /// <summary>
        /// Added to the thermostat's desired temperature before the control compares it with the
        /// measured one.
        /// </summary>
        public double TemperatureOffset { get; set; }
        public bool DoubleHysteresis { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        public override int DefaultPriority { get { return 120; } }

        [Newtonsoft.Json.JsonIgnore]
        public override ICollection<long> OutputDeviceIDs
        {
            // Returns the BlindIDs list itself, not a copy.
            get { return BlindIDs; }
        }

        public BlindsAccordingToSunTrigger()
        {
            this.control = new BlindsAccordingToSunControl();
            BlindIDs = new List<long>();
            // -1 marks that no minute has been handled yet.
            this.lastMinute = -1;
        }

        internal override List<BaseAction> UpdateTriggerState(TorsaRex.Core.Lib.Astronomy.GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
        {
            if (!this.BlindIDs.Any())
            {
                return null;
            }

            var clock = deviceManager.GetClockDevice() as Clock;
            if (clock == null)
            {
                return null;
            }

            // Example: two evaluations in minute-in-week 600 run the update only once, and the
            // second returns null.
            var curMinute = clock.GetMinuteInWeek();

            if (this.lastMinute == curMinute)
            {
                return null;
            }

            this.lastMinute = curMinute;

            // The location is applied before the basic settings are checked.
            this.control.Update(location);
            var coolingSwitch = CoolingModeId.HasValue ? deviceManager.GetDevice(CoolingModeId.Value) as Switch : null;
            this.control.UpdateAndCheck(new BlindsAccordingToSunControl.BasicSettings { startTime = TimeBegin, endTime = TimeEnd, changeInterval = ChangeInterval,
                coolingMode = coolingSwitch != null ? coolingSwitch.GetSwitchState() : CoolingMode == Mode.Cooling });

            // Always returns null; blind movements come only through GetAction.
            return null;
        }

        public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
        {
            var blinds = affectedDevice as Blinds;
            // A missing ThermostatId, or an ID that is not a Thermostat, leaves room with the
            // values from an earlier call or its initial ones.
            var thermostat = ThermostatId.HasValue ? deviceManager.GetDevice(ThermostatId.Value) as Model.Thermostat : null;
            if (blinds == null || !BlindIDs.Contains(affectedDevice.ID))
                return null;
            if (thermostat != null)
            {
                room.realTemp = thermostat.GetTemperature();
                room.reqTemp = thermostat.GetDesiredTemperature() + TemperatureOffset;
            }
            // room is one shared instance, so its readings persist between calls for different
            // blinds.
            room.currentHysteresis = Hysteresis;
            // The rule keeps no window direction, so the window is taken to face south (180).
            var slope = control.GetSlope(new BlindsAccordingToSunControl.Blind { currentAngle = blinds.GetSlopeLevel(), windowHorizontalAngle = 180 }, room);
            // A null slope means the blind is left as it is.
            if (!slope.HasValue)
                return null;
            // Sets only the slope and leaves the blind level untouched.
            var action = new BlindsAction { LevelAction = BlindsAction.LevelActionType.NoAction, SlopeAction = BlindsAction.SlopeActionType.Set, Slope = slope.Value };
            action.OutputDeviceIDs.Add(affectedDevice.ID);
            return new List<BaseAction> { action };
        }

        private bool checkTime()
        {
            DateTime time = DateTime.Now;

            if (TimeBegin == time.Hour)
                return true;

            return false;
        }

        int lastMinute;
        bool positionToMax;

        BlindsAccordingToSunControl control;
        /// <summary>
        /// Starts with temperatureOK set to true and no temperature readings.
        /// </summary>
        readonly BlindsAccordingToSunControl.Thermostat room = new BlindsAccordingToSunControl.Thermostat { temperatureOK = true };

        public override Dictionary<string, object> SaveState()
        {
            return new Dictionary<string, object>
                {
                    { "lastMinute", (long)this.lastMinute }
                };
        }

        public override void RestoreState(Dictionary<string, object> state)
        {
            // Only lastMinute is stored by this class; base.RestoreState then gets the same
            // dictionary.
            this.lastMinute = (int)(long)state["lastMinute"];
            base.RestoreState(state);
        }
    }
}
