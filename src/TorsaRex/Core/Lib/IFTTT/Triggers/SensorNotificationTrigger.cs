/*
 * Turns state changes of the listed sensors into a notification action built directly in
 * UpdateTriggerState, with no output devices. Separate flags choose whether on and off states are
 * reported. Each state has its own text, with a fallback built from the device name when that text
 * is blank.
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
    [Trigger]
    [TriggerIODeviceType(Type = typeof(FloodSensor), ValueTypeOnInput = ValueLogType.State, OnInput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(SmokeSensor), ValueTypeOnInput = ValueLogType.State, OnInput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(TiltSensor), ValueTypeOnInput = ValueLogType.State, OnInput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(GenericSensor), ValueTypeOnInput = ValueLogType.State, OnInput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(MotionSensor), ValueTypeOnInput = ValueLogType.State, OnInput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(MotionAndBrightnessSensor), ValueTypeOnInput = ValueLogType.State, OnInput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(WindowSensor), ValueTypeOnInput = ValueLogType.State, OnInput = true, OfferToAdd = true)]
    public class SensorNotificationTrigger : Trigger
    {
        public string TextStateOn { get; set; }
        public string TextStateOff { get; set; }
        public bool DisplayStateOn { get; set; }
        public bool DisplayStateOff { get; set; }

        [JsonIgnore]
        public override ICollection<long> OutputDeviceIDs { get { return emptyList; } }

        [JsonIgnore]
        public override int DefaultPriority
        {
            get { return 0; }
        }

        readonly long[] emptyList = new long[0];

        public SensorNotificationTrigger()
        {
            Icon = DeviceIcon.SensorNotification;
            // By default only the on state is reported, since DisplayStateOff keeps its default of
            // false.
            DisplayStateOn = true;
        }

        private bool GetState(Device device, double value)
        {
            // For flood sensors, any value whose integer part is nonzero counts as on; for
            // example, 2 gives true and 0.5 truncates to 0, giving false. Other sensors are on
            // only at exactly 1.
            if (device is FloodSensor)
                return (int)value != 0;
            else
                return value == 1;
        }

        internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
        {
            // The trigger ignores events from devices outside its inputs and values that are not
            // state changes.
            if (!InputDeviceIDs.Contains(triggerEvent.Device.ID))
                return null;

            if (triggerEvent.ValueLog.Type != ValueLogType.State)
                return null;
            
            bool state = GetState(triggerEvent.Device, triggerEvent.ValueLog.Value);

            if ((state && !DisplayStateOn) || (!state && !DisplayStateOff))
                return null;

            string text = state ? TextStateOn : TextStateOff;
            if (string.IsNullOrWhiteSpace(text))
            {
                // A null or whitespace text falls back to the device name, for example "Kitchen
                // activated".
                text = triggerEvent.Device.Name + (state ? " activated" : " deactivated");
            }

            // The notification title is the trigger's own Name.
            var action = new NotifyAction() { Silent = false, Type = "notify", Message = text, Title = Name };

            return new List<BaseAction>(1) { action };
        }

    }
}
