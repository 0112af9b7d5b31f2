/*
 * A log entry whose Time is converted to UTC on every assignment; the owning Installation is left
 * out of JSON.
 */
using Newtonsoft.Json;
using System;

namespace TorsaRex.Core.Lib.Model
{
    public class Log
    {
        private DateTime _time;
        
        public long ID { get; set; }
        public LogLevel Level { get; set; }
        public DateTime Time 
        { 
            get { return _time; } 
            // ToUniversalTime treats a DateTime of unspecified kind as local time.
            set { _time = value.ToUniversalTime(); } 
        }

        public string Message { get; set; }
        
        [JsonIgnore]
        public virtual Installation Installation { get; set; }
    }
}
