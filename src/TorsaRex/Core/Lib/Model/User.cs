/*
 * A login account with a password hash and salt, and collections of installations, sessions and
 * mobile devices. The constructor starts each collection as an empty HashSet, and all three are
 * left out of JSON. The ID, Login, Name, hash and salt are plain public properties and are
 * serialized.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TorsaRex.Core.Lib.Model
{
    public class User
    {
        public long ID { get; set; }
        public string Login { get; set; }
        /// <summary>
        /// Only stores the hash; nothing here computes or checks it.
        /// </summary>
        public string PasswordHash { get; set; }
        public string PasswordSalt { get; set; }
        public string Name { get; set; }

        private ICollection<Installation> _installations;
        [JsonIgnore]
        public virtual ICollection<Installation> Installations
        {
            get { return _installations; }
            set { _installations = value; }
        }

        private ICollection<Session> _sessions;
        [JsonIgnore]
        public virtual ICollection<Session> Sessions
        {
            get { return _sessions; }
            set { _sessions = value; }
        }

        private ICollection<MobileDevice> _mobileDevices;
        [JsonIgnore]
        public virtual ICollection<MobileDevice> MobileDevices
        {
            get { return _mobileDevices; }
            set { _mobileDevices = value; }
        }

        public User()
        {
            _installations = new HashSet<Installation>();
            _sessions = new HashSet<Session>();
            _mobileDevices = new HashSet<MobileDevice>();
        }
    }
}
