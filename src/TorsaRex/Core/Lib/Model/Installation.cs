/*
 * Describes an installation and the collections of users, zones, sessions and devices attached to
 * it. Its fields include an access token, name, location, UTC offset and online status, plus
 * configuration and smart-rule text, each paired with an update time. The constructor gives every
 * collection an empty HashSet, so a new object has no null collection unless one is assigned. The
 * text fields, their times and every collection except Devices carry JsonIgnore, so JSON output
 * includes the devices but not the others.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TorsaRex.Core.Lib.Model
{
    public class Installation
    {
        [JsonIgnore]
        public const int AccessTokenMinLength = 16;

        public long ID { get; set; }
        public string AccessToken { get; set; }

        public string Name { get; set; }

        [JsonIgnore]
        public string Config { get; set; }

        [JsonIgnore]
        public DateTime? ConfigUpdated { get; set; }

        public double UtcOffset { get; set; }

        public DateTime? LastTimeOnline { get; set; }
        public CoreStatus CoreStatus { get; set; }

        [JsonIgnore]
        public string SmartRules { get; set; }

        [JsonIgnore]				
        public DateTime? SmartRulesUpdated { get; set; }

		[JsonIgnore]
		public string SmartRules2 { get; set; }
		
		[JsonIgnore]
		public DateTime? SmartRules2Updated { get; set; }
		
        public double Latitude { get; set; }

        public double Longitude { get; set; }


        [JsonIgnore]
        public string SmartRulesState { get; set; }

        [JsonIgnore]
        public DateTime? SmartRulesStateUpdated { get; set; }

        private ICollection<User> _involvedUsers;
        [JsonIgnore]
        public virtual ICollection<User> InvolvedUsers
        {
            get { return _involvedUsers; }
            set { _involvedUsers = value; }
        }

        private ICollection<Zone> _zones;
        [JsonIgnore]
        public virtual ICollection<Zone> Zones
        {
            get { return _zones; }
            set { _zones = value; }
        }

        private ICollection<Session> _sessions;
        [JsonIgnore]
        public virtual ICollection<Session> Sessions
        {
            get { return _sessions; }
            set { _sessions = value; }
        }

        private ICollection<Device> _devices;
        /// <summary>
        /// The only collection without JsonIgnore, so devices are written with the installation in
        /// JSON.
        /// </summary>
        public virtual ICollection<Device> Devices
        {
            get { return _devices; }
            set { _devices = value; }
        }

        public Installation()
        {
            // None of the shown entity classes override Equals, so these sets tell items apart by
            // reference, not by ID.
            _involvedUsers = new HashSet<User>();
            _zones = new HashSet<Zone>();
            _sessions = new HashSet<Session>();
            _devices = new HashSet<Device>();
        }
    }
}
