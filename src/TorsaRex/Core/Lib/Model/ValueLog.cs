using Newtonsoft.Json;
using System;

namespace TorsaRex.Core.Lib.Model
{
    /// <summary>
    /// A single timed numeric reading of one Device. Type says which quantity Value holds.
    /// </summary>
    public class ValueLog
    {
        public long ID { get; set; }
        public ValueLogType Type { get; set; }
        public DateTime Time { get; set; }
        public double Value { get; set; }

        [JsonIgnore]
        public virtual Device Device { get; set; }
    }

    /// <summary>
    /// Event data carries the changed log entry plus where the change came from.
    /// </summary>
    public class ValueLogEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets value log item which was changed
        /// </summary>
        /// <value>The value log.</value>
        public ValueLog ValueLog { get; set; }

        /// <summary>
        /// Gets or sets change origin information which was changed
        /// </summary>
        /// <value>The origin.</value>
        public ChangeOrigin Origin { get; set; }
    }
}
