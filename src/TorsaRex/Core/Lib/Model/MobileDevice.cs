/*
 * Records a mobile device's ID, push ID and platform for a user; the User link is left out of
 * JSON.
 */
using Newtonsoft.Json;

namespace TorsaRex.Core.Lib.Model
{
    public class MobileDevice
    {
        public long ID { get; set; }
        public string DeviceId { get; set; }
        public string PushId { get; set; }
        public string Platform { get; set; }

        [JsonIgnore]
        public virtual User User { get; set; }
    }
}
