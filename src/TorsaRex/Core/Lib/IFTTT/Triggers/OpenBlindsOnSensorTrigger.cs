/*
 * Raises linked blinds and slides while any input GenericSensor reports an active state, and
 * returns them to their earlier positions once every sensor is off again. UpdateTriggerState
 * decides whether the blinds should be up and takes one snapshot of their positions when a sensor
 * first becomes active. GetAction then sends each blind either up or back to its snapshot. With
 * HasRolldownDelay set, the return is held back for RolldownDelay, and a clock update is scheduled
 * so that the trigger is evaluated again after the delay. SaveState and RestoreState carry the
 * three state fields through persistence.
 */
namespace TorsaRex.Core.Lib.IFTTT.Triggers
{
    using TorsaRex.Core.Lib.Astronomy;
    using TorsaRex.Core.Lib.IFTTT.Actions;
    using TorsaRex.Core.Lib.Model;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Newtonsoft.Json;

    [Trigger]
    [TriggerIODeviceType(typeof(Clock), ValueLogType.State, OnInput = true, OnOutput = false)]
    [TriggerIODeviceType(typeof(GenericSensor), ValueLogType.State, OnInput = true, OnOutput = false, OfferToAdd = false)]
    [TriggerIODeviceType(typeof(Slide), OnInput = false, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(typeof(Blinds), OnInput = false, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(typeof(AdvancedBlinds), OnInput = false, OnOutput = true, OfferToAdd = true)]
    public class OpenBlindsOnSensorTrigger : Trigger
    {
        /// <summary>
        /// Snapshot keyed by device id: [level, slope] for Blinds and [level] for Slides; null
        /// means no snapshot has been taken.
        /// </summary>
        private Dictionary<long, double[]> blindsPositions;
        /// <summary>
        /// DateTime.MinValue, which is also the field's default value, means that no rolldown delay
        /// is running.
        /// </summary>
        private DateTime timeSensorsClosed;
        private bool shouldBeUp;

        public HashSet<long> BlindsIds { get; set; }
        public TimeSpan RolldownDelay { get; set; }
        public bool HasRolldownDelay { get; set; }

        public OpenBlindsOnSensorTrigger()
        {
            Icon = DeviceIcon.Link;
            BlindsIds = new HashSet<long>();
            RolldownDelay = TimeSpan.FromHours(2);
        }

        #region Persistence

        /// <summary>
        /// The keys must match the ones read in RestoreState.
        /// </summary>
        public override Dictionary<string, object> SaveState()
        {
            return new Dictionary<string, object>
            {
                {"blindsPositions", this.blindsPositions},
                {"timeSensorsClosed", this.timeSensorsClosed},
                {"shouldBeUp", this.shouldBeUp},
            };
        }

        /// <summary>
        /// All three keys must be present with these exact types, or the lookup or cast throws.
        /// </summary>
        public override void RestoreState(Dictionary<string, object> state)
        {
            this.blindsPositions = (Dictionary<long, double[]>)state["blindsPositions"];
            this.timeSensorsClosed = (DateTime)state["timeSensorsClosed"];
            this.shouldBeUp = (bool)state["shouldBeUp"];
        }
        #endregion Persistence

        #region Query

        [JsonIgnore]
        public override int DefaultPriority { get { return 60; } }

        [JsonIgnore]
        public override ICollection<long> OutputDeviceIDs
        {
            get { return BlindsIds; }
        }

        #endregion

        /// <summary>
        /// Replaces any earlier snapshot. Devices that are neither Blinds nor Slide are left out,
        /// so GetAction later has nothing to restore for them.
        /// </summary>
        private void SaveBlindsPositions(IDeviceManager deviceManager)
        {
            this.blindsPositions = new Dictionary<long, double[]>();
            foreach (var device in BlindsIds.Select(id => deviceManager.GetDevice(id)))
            {
                if (device is Blinds)
                {
                    var blindLevel = ((Blinds) device).GetBlindLevel();
                    var slopeLevel = ((Blinds)device).GetSlopeLevel();
                    this.blindsPositions[device.ID] = new double[] { blindLevel, slopeLevel };
                } 
                else if ( device is Slide )
                {
                    var slideLevel = ((Slide)device).GetSlideLevel();
                    this.blindsPositions[device.ID] = new double[] { slideLevel };
                }
            }
        }

        internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
        {
            // If the previous evaluation already let the blinds go down, that snapshot has been
            // used, so it is discarded and the next sensor activation records fresh positions.
            if(!this.shouldBeUp)
            {   // Enter the reset state
                this.blindsPositions = null;
            }

            // Determine Up or Down
            if (InputDeviceIDs.Select(id => deviceManager.GetDevice(id) as GenericSensor).Where(sensor => sensor != null).Any(sensor => sensor.GetSensorState()))
            {   // A sensor went off
                this.shouldBeUp = true;
                this.timeSensorsClosed = DateTime.MinValue;
                // The snapshot is taken only once per activation, so later sensor events do not
                // overwrite it with the raised positions.
                if (this.blindsPositions == null)
                {
                    this.SaveBlindsPositions(deviceManager);
                }
            }
            else
            {   // No Sensor is active
                this.shouldBeUp = false;

                // Check if Delay ist Still Active
                if (this.blindsPositions != null && this.HasRolldownDelay)
                {   // We are rolling down and have a rolldown delay
                    // First evaluation with all sensors off: the blinds stay up, the time is
                    // stamped, and a SmartRuleUpdate for this trigger's ID is scheduled after
                    // RolldownDelay.
                    if (timeSensorsClosed == DateTime.MinValue)
                    {   // We mark the current state as the one where sensors are all off, so that we have an automatic evaluation to support the delay
                        this.shouldBeUp = true;
                        this.timeSensorsClosed = DateTime.UtcNow;
                        ((Clock)deviceManager.GetClockDevice()).ScheduleUpdateDelay(this.RolldownDelay, ValueLogType.SmartRuleUpdate, ID);
                    }
                    else if (this.timeSensorsClosed.Add(this.RolldownDelay) > DateTime.UtcNow)
                    {   // We have a delay, but the delay is not yet over
                        this.shouldBeUp = true;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// check if trigger matches to the valuelog, convert the value to an action wrt the device type
        /// </summary>
        /// <param name="deviceManager"></param>
        /// <param name="triggerDevice"></param>
        /// <param name="valueType"></param>
        /// <param name="value"></param>
        /// <param name="affectedDevice"></param>
        /// <returns>list with the action for the affected device, or null if there is none</returns>
        public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
        {
            // Only listed devices that are Blinds or Slides get an action.
            if (!(BlindsIds.Contains(affectedDevice.ID)) || (!(affectedDevice is Blinds) && !(affectedDevice is Slide)))
            {
                return null;
            }
    
            BaseAction action = null;
            if (this.shouldBeUp)
            {
                // Going up only sets the level to 0; the slope is not mentioned.
                action = new BlindsAction { Position = 0 };
            }
            else if(this.blindsPositions != null && this.blindsPositions.ContainsKey(affectedDevice.ID))
            {
                var portions = this.blindsPositions[affectedDevice.ID];
                var slopeAction = BlindsAction.SlopeActionType.NoAction;
                double slope = 0;
                var position = portions[0];

                // The slope is restored only when the snapshot holds two values, which happens for
                // Blinds.
                if(portions.Length > 1)
                {
                    slope = portions[1];
                    slopeAction = BlindsAction.SlopeActionType.Set;
                }

                action = new BlindsAction
                {
                    Position = position,
                    SlopeAction = slopeAction,
                    Slope = slope,
                };
            }

            if (action == null)
            {
                return null;
            }

            // The action is addressed to this device alone.
            action.OutputDeviceIDs.Add(affectedDevice.ID);
            return new List<BaseAction>() { action };
        }
    }
}
