/*
 * Carries one device's changed value to event handlers: the device, which kind of logged value
 * changed, and the new reading, all fixed when the event is created.
 */
using System;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Commons
{
    public class DeviceChangedEventArgs : EventArgs
    {
        public readonly Device Device;
        public readonly ValueLogType ValueType;
        public readonly double Value;
        
        public DeviceChangedEventArgs(Device device, ValueLogType valueType, Double value)
        {
            Device = device;
            ValueType = valueType;
            Value = value;
        }
    }
}
