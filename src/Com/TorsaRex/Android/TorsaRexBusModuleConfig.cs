using System.Collections.Generic;

namespace TorsaRex
{
    /// <summary>
    /// Configuration of a TorsaRex bus module, sent as JSON to its SetConfiguration: one entry per
    /// configured output or input, by 1-based index and device type.
    /// </summary>
    public class TorsaRexBusModuleConfig
    {
        public List<BusDeviceInfo> Devices { get; set; }

        public class BusDeviceInfo
        {
            public int Index { get; set; }
            public string Type { get; set; }
            public Dictionary<string, string> ExtraAttributes { get; set; }
        }
    }
}
