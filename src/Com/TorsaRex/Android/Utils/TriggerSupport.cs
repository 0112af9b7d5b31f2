using System;
using TorsaRex.Core.Lib.IFTTT.Triggers;

namespace Com.TorsaRex.Android.Utils
{
    public interface ITriggerSupport
    {
        /// <summary>
        /// The highest data version of the trigger type this app handles; 0 for an unknown type.
        /// </summary>
        int GetSupportedVersion(Type triggerType);
    }

    /// <summary>
    /// Tells whether this app can show and edit a rule: its data version must not be newer than
    /// the version the app handles for its type.
    /// </summary>
    public class TriggerSupport
    {
        private readonly ITriggerSupport support;

        public TriggerSupport(ITriggerSupport support)
        {
            this.support = support;
        }

        public bool IsTriggerSupported(Trigger trigger)
        {
            return trigger.Version <= support.GetSupportedVersion(trigger.GetType());
        }
    }
}
