/*
 * Event data for an update of the device list, with one flag saying whether devices were added.
 */
using System;

namespace TorsaRex.Commons
{
    public class DevicesUpdatedEventArgs : EventArgs
    {
        public readonly bool DevicesAdded;
        
        public DevicesUpdatedEventArgs(bool devicesAdded)
        {
            DevicesAdded = devicesAdded;
        }
    }
}
