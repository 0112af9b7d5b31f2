/*
 * Sends a notification when an input device's status moves between OK and any non-OK value, and at
 * startup reports each input device whose status differs from the remembered one. devicesWithError
 * records which devices were last seen non-OK. CreateNotification updates that set and builds a
 * message only on a change, so repeated events with the same kind of status produce nothing. The
 * trigger drives no devices and returns its notifications directly from UpdateTriggerState.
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
    [TriggerIODeviceType(Type = typeof(Device), ValueTypeOnInput = ValueLogType.DeviceStatus, OnInput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(Clock), ValueTypeOnInput = ValueLogType.Startup, OnInput = true)]
    public class DeviceStatusNotificationTrigger : Trigger
    {
        /// <summary>
        /// IDs last seen with a non-OK status; persisted so transitions are detected across
        /// restarts.
        /// </summary>
        private HashSet<long> devicesWithError;

        /// <summary>
        /// One shared empty array, so OutputDeviceIDs allocates nothing for a trigger that has no
        /// outputs.
        /// </summary>
        private readonly long[] emptyList = new long[0];
        [JsonIgnore]
        public override ICollection<long> OutputDeviceIDs { get { return emptyList; } }

        public string TextStatusOk { get; set; }
        public string TextStatusError { get; set; }

        /// <summary>
        /// DisplayStatusError starts true and DisplayStatusOk false, so by default only entries
        /// into an error state are announced.
        /// </summary>
        public bool DisplayStatusOk { get; set; }
        public bool DisplayStatusError { get; set; }
        
        [JsonIgnore]
        public override int DefaultPriority { get { return 0; } }

        public DeviceStatusNotificationTrigger()
        {
            Icon = DeviceIcon.DeviceStatusNotification;
            DisplayStatusError = true;
            devicesWithError = new HashSet<long>();
        }

        public override Dictionary<string, object> SaveState()
        {
            return new Dictionary<string, object>()
            {
                {"devicesWithError", devicesWithError},
            };
        }

        public override void RestoreState(Dictionary<string, object> state)
        {
            devicesWithError = (HashSet<long>)state["devicesWithError"];
        }

        private NotifyAction CreateNotification(Device device)
        {
            DeviceStatus status = device.Status;
            // No change means no message: an OK device not in the set, or a non-OK device already
            // in it. Moving from one non-OK status to another is therefore silent.
            if((status == DeviceStatus.OK) && !devicesWithError.Contains(device.ID) || (status != DeviceStatus.OK) && devicesWithError.Contains(device.ID))
                return null;

            // The set is updated before the display check, so a transition whose message is
            // suppressed is still recorded and is not reported later.
            if(status == DeviceStatus.OK)
                devicesWithError.Remove(device.ID);
            else
                devicesWithError.Add(device.ID);

            if(status == DeviceStatus.OK && !DisplayStatusOk || status != DeviceStatus.OK && !DisplayStatusError)
                return null;

            string msg = status == DeviceStatus.OK ? TextStatusOk : TextStatusError;
            // Blank or whitespace text falls back to the device name followed by a generic OK or
            // error status.
            if(string.IsNullOrWhiteSpace(msg))
                msg = device.Name + (status == DeviceStatus.OK ? " status: OK" : " status: error");

            return new NotifyAction()
            {
                Silent = false,
                Type = "notify",
                Message = msg,
                Title = Name,
            };
        }

        internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
        {
            // At startup every input device is compared with the restored set. A device that
            // recovered or failed while the system was down produces its message now; IDs unknown
            // to the device manager are skipped.
            if(triggerEvent.ValueLog.Type == ValueLogType.Startup)
            {
                List<BaseAction> actions = new List<BaseAction>();
                foreach(long deviceID in InputDeviceIDs)
                {
                    Device device = deviceManager.GetDevice(deviceID);
                    if(device == null)
                        continue;

                    NotifyAction action = CreateNotification(device);
                    if(action != null)
                        actions.Add(action);
                }

                // Returns null rather than an empty list when there is nothing to send.
                if(actions.Count == 0)
                    return null;

                return actions;
            }

            // Outside startup, only DeviceStatus events from this trigger's own input devices are
            // considered.
            if(!InputDeviceIDs.Contains(triggerEvent.Device.ID) || triggerEvent.ValueLog.Type != ValueLogType.DeviceStatus)
                return null;

            NotifyAction nAction = CreateNotification(triggerEvent.Device);
            if(nAction == null)
                return null;

            return new List<BaseAction>(1) { nAction };
        }
    }
}
