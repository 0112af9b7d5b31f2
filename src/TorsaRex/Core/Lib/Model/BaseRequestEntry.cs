/*
 * Marks the device as UnknownError when a request fails. It raises a DeviceStatus value change
 * only if the status was not already UnknownError, so repeated failures report once.
 */
using System;

namespace TorsaRex.Core.Lib.Model
{
    public class BaseRequestEntry
    {
        private Device device;

        public BaseRequestEntry(Device device)
        {
            this.device = device;
        }

        public void OnFailed()
        {
            if (device.Status != DeviceStatus.UnknownError)
            {
                device.Status = DeviceStatus.UnknownError;
                device.OnValueChanged(ValueLogType.DeviceStatus, Convert.ToInt32(device.Status), ChangeOrigin.Manual);
            }
        }
    }
}
