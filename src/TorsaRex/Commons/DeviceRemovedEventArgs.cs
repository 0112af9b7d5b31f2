/*
 * Event data naming an installation and the ids of its removed devices; the array reference is
 * kept as passed, not copied.
 */
using System;

namespace TorsaRex.Commons
{
    public class DeviceRemovedEventArgs : EventArgs
    {
        public readonly long InstallationId;
        public readonly long[] DeviceIds;
     
        public DeviceRemovedEventArgs(long installationId, long[] deviceIds)
        {
            InstallationId = installationId;
            DeviceIds = deviceIds;
        }
    }
}
