/*
 * A session belongs to either a user or an installation. Each typed constructor sets one side's
 * object and ID, leaves the other null, stamps Created in UTC and sets no expiry. IsUserSession
 * and IsInstallationSession test the ID fields, not the objects, so a session that has only an ID
 * set still answers correctly. The parameterless constructor leaves every field at its default.
 */
using Newtonsoft.Json;
using System;

namespace TorsaRex.Core.Lib.Model
{
    public class Session
    {
        public Guid ID { get; set; }
        public DateTime Created { get; set; }
        public DateTime ValidUntil { get; set; }
        public DateTime? LastAccess { get; set; }

        private User _user;
        /// <summary>
        /// Gets or sets the user owning this session.
        /// </summary>
        [JsonIgnore]
        public virtual User User { get { return _user; } set { _user = value; } }

        private Installation _installation;
        /// <summary>
        /// Unlike User, Installation has no JsonIgnore, so it is included in JSON.
        /// </summary>
        public virtual Installation Installation { get { return _installation; } set { _installation = value; } }

        private long? _user_id;
        public virtual long? User_ID
        {
            get { return _user_id; }
            set { _user_id = value; }
        }

        private long? _installation_id;
        public virtual long? Installation_ID
        {
            get { return _installation_id; }
            set { _installation_id = value; }
        }


        public Session()
        {
        }

        public Session(User user)
        {
            ID = Guid.NewGuid();
            _user = user;
            // Reads user.ID, so user must not be null.
            _user_id = user.ID;
            _installation = null;
            _installation_id = null;
            Created = DateTime.UtcNow;
            // DateTime.MaxValue means no expiry has been set.
            ValidUntil = DateTime.MaxValue;
            LastAccess = null;
        }

        public Session(Installation installation)
        {
            ID = Guid.NewGuid();
            _user = null;
            _user_id = null;
            _installation = installation;
            _installation_id = installation.ID;
            Created = DateTime.UtcNow;
            ValidUntil = DateTime.MaxValue;
            LastAccess = null;
        }

        /// <summary>
        /// Checks if the created session is a session created by a user.
        /// </summary>
        [JsonIgnore]
        public bool IsUserSession
        {
            get
            {
                return User_ID.HasValue;
            }
        }

        /// <summary>
        /// Checks if the created session is a session created by an installation.
        /// </summary>
        [JsonIgnore]
        public bool IsInstallationSession
        {
            get
            {
                return Installation_ID.HasValue;
            }
        }        
    }
}
