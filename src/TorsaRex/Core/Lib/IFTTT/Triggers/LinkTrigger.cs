/*
 * Mirrors a change made on a linked device onto the other linked devices, so that several
 * thermostats, blinds, slides, switches, dimmers or Hue bulbs move together. UpdateTriggerState
 * checks each event and, if it is a desired-temperature or state change made from the app or by
 * hand on one of the input devices, stores its value as the master value and marks it as changed.
 * GetAction then turns that stored value into one action for each affected device, based on the
 * kinds of the source and target devices. ShouldEvaluate uses the same checks to skip events that
 * would not change the master value.
 */
namespace TorsaRex.Core.Lib.IFTTT.Triggers
{
    using TorsaRex.Core.Lib.IFTTT.Actions;
    using TorsaRex.Core.Lib.Model;
    using TorsaRex.Core.Lib.Astronomy;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [Trigger]
    [TriggerIODeviceType(typeof(Thermostat), ValueLogType.DesiredTemperature, OnInput = true, OnOutput = false, OfferToAdd = true)]
    [TriggerIODeviceType(typeof(Slide), ValueLogType.State, OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(typeof(AdvancedBlinds), ValueLogType.State, OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(typeof (Blinds), ValueLogType.State, OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(typeof(Switch), ValueLogType.State, OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(typeof (Dimmer), ValueLogType.State, OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(typeof(HueBulb), ValueLogType.State, OnInput = true, OnOutput = true, OfferToAdd = true)]
    public class LinkTrigger : Trigger
    {
        /// <summary>
        /// Starts as NaN, and NaN compares unequal to every value, so the first qualifying event
        /// always counts as a change.
        /// </summary>
        private double masterValue = Double.NaN;
        /// <summary>
        /// Set by UpdateTriggerState and read by GetAction, so for each event UpdateTriggerState
        /// must run before GetAction.
        /// </summary>
        private bool masterChanged;

        /// <summary>
        /// Devices that only follow the master value; their own changes are never relayed because
        /// only InputDeviceIDs are accepted as senders.
        /// </summary>
        public List<long> SlaveIds { get; set; }

        public LinkTrigger()
        {
            Icon = DeviceIcon.Link;
            SlaveIds = new List<long>();
        }

        [JsonIgnore]
        public override ICollection<long> OutputDeviceIDs
        {
            get
            {
                // Inputs are outputs too, so changing one master also updates the other masters;
                // the HashSet keeps an id listed in both collections only once.
                return new HashSet<long>(InputDeviceIDs.Concat(SlaveIds));
            }
        }

        [JsonIgnore]
        public override int DefaultPriority { get { return 105; } }

        /// <summary>
        /// Determine whether ShouldEvaluate should be called, based on given entry to the event queue.
        /// </summary>
        /// <param name="triggerEvent">event to evaluate</param>
        /// <returns>true if trigger and action have to be evaluated</returns>
        internal override bool ShouldEvaluate(IftttManager.EvalEntry triggerEvent)
        {
            var senderDevice = triggerEvent.Device;
            // Changes from any origin other than the app or a manual one are ignored. Thermostats
            // only count desired-temperature changes, and every other device only counts state
            // changes.
            if ((triggerEvent.Origin != ChangeOrigin.App && triggerEvent.Origin != ChangeOrigin.Manual) ||
                (!InputDeviceIDs.Contains(senderDevice.ID)) ||
                (senderDevice is Thermostat && triggerEvent.ValueLog.Type != ValueLogType.DesiredTemperature) ||
                (!(senderDevice is Thermostat) && triggerEvent.ValueLog.Type != ValueLogType.State))
            {
                return false;
            }
            // A value equal to the stored master value is not evaluated again; for example, after
            // 0.6 has been mirrored, another 0.6 from an input is skipped.
            return !(this.masterValue == triggerEvent.ValueLog.Value);
        }

        /// <summary>
        /// executes the trigger and updates the internal state of the trigger if necessary
        /// does not update the data, i.e. does not update the target temperature for a thermostat that is linked
        /// </summary>
        /// <param name="location"></param>
        /// <param name="deviceManager"></param>
        /// <param name="triggerEvent"></param>
        /// <returns>always null, only the internal state is updated</returns>
        internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
        { 
            // Reset first, so an event rejected below leaves GetAction returning null for every
            // device.
            this.masterChanged = false;
            var senderDevice = triggerEvent.Device;
            if ((triggerEvent.Origin != ChangeOrigin.App && triggerEvent.Origin != ChangeOrigin.Manual) ||
                (!InputDeviceIDs.Contains(senderDevice.ID)) ||
                (senderDevice is Thermostat && triggerEvent.ValueLog.Type != ValueLogType.DesiredTemperature) ||
                (!(senderDevice is Thermostat) && triggerEvent.ValueLog.Type != ValueLogType.State))
            {
                return null;
            }
            // For example, a stored 0.4 followed by an event of 0.7 sets masterChanged to true and
            // stores 0.7; a second 0.7 sets it to false.
            this.masterChanged = !(this.masterValue == triggerEvent.ValueLog.Value);
            this.masterValue = triggerEvent.ValueLog.Value;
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
        public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
        {
            // Nothing is produced unless the last event changed the master value and the target is
            // one of the linked devices.
            if (!masterChanged || !OutputDeviceIDs.Contains(affectedDevice.ID))
            {
                return null;
            }

            BaseAction action = null;
            // Thermostats: simple copy of temperature
            if (triggerDevice is Thermostat && affectedDevice is Thermostat)
            {
                action = new ThermostatAction
                        {
                            DesiredTemperature = masterValue
                        };
            }
            // Blinds/Slides
            else if ((triggerDevice is Slide || triggerDevice is Blinds) && (affectedDevice is Slide || affectedDevice is Blinds))
            {
                action = new BlindsAction
                {
                    LevelAction = BlindsAction.LevelActionType.Set,
                    Position = masterValue
                };
            }
            // DimmerActors/Switches/HueBulbs
            else if (triggerDevice is HueBulb || triggerDevice is Dimmer || triggerDevice is Switch)
            {
                SwitchAction.SwitchActionType switchAction;
                // Any positive value means on: for example, a dimmer master at 0.6 gives On, and 0
                // gives Off.
                if (masterValue > 0)
                {
                    switchAction = SwitchAction.SwitchActionType.On;
                }
                else
                {
                    switchAction = SwitchAction.SwitchActionType.Off;
                }
                // A device that is both a Switch and a Dimmer is handled by the DimmerAction
                // branch, so it receives the dim level.
                if (affectedDevice is Switch && !(affectedDevice is Dimmer))
                {
                    action = new SwitchAction
                    {
                        ActionType = switchAction
                    };
                }
                else if (affectedDevice is Dimmer)
                {
                    // The level is copied unchanged, so a master dimmer at 0.6 sets the linked
                    // dimmer to On with DimLevel 0.6.
                    action = new DimmerAction
                    {
                        ActionType = switchAction,
                        DimLevel = masterValue
                    };
                }
                else if (affectedDevice is HueBulb)
                {
                    // Only on or off is copied to Hue bulbs; their colour is left as it is.
                    action = new HueAction()
                    {
                        ActionType = switchAction,
                        SetColorMode = HueAction.ColorMode.Never
                    };
                }
            }

            return action != null ? new List<BaseAction>(1) { action } : null;
        }
    }
}
