/*
 * A named group of devices in an installation. The constructor starts Devices as an empty HashSet,
 * and both Installation and Devices are left out of JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorsaRex.Core.Lib.Model
{
    public class Zone
    {
        public long ID { get; set; }
        public string Name { get; set; }

        [JsonIgnore]
        public virtual Installation Installation { get; set; }

        private ICollection<Device> _devices;
        [JsonIgnore]
        public virtual ICollection<Device> Devices
        {
            get { return _devices; }
            set { _devices = value; }
        }

        public Zone()
        {
            _devices = new HashSet<Device>();
        }
    }
}
