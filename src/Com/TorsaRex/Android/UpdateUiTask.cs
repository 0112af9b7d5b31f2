using System;
using System.Collections.Generic;
using System.Threading;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.Model;

namespace Com.TorsaRex.Android
{
    /// <summary>
    /// Collects the value changes of the device on a details screen and raises Update on the UI
    /// thread. A pushed change is shown at once, except within the timeout after the user's own
    /// change: pushes then wait for the timeout, so the screen does not jump back to values the
    /// device reported before it got the user's command.
    /// </summary>
    public class UpdateUiTask
    {
        public event EventHandler Update;

        private readonly SafeUiDispatcher dispatcher;
        private readonly long timeout;
        private readonly Dictionary<ValueLogType, double> values = new Dictionary<ValueLogType, double>();
        private DateTime holdUntil = DateTime.MinValue;
        private Timer timer;

        public UpdateUiTask(SafeUiDispatcher dispatcher, long timeoutMs)
        {
            this.dispatcher = dispatcher;
            this.timeout = timeoutMs;
        }

        public void SetValue(bool byUser, ValueLogType type, double value)
        {
            lock (values)
            {
                values[type] = value;
                var now = DateTime.UtcNow;
                if (byUser)
                    holdUntil = now.AddMilliseconds(timeout);
                var delay = holdUntil > now ? (long)(holdUntil - now).TotalMilliseconds : 0;
                if (timer != null)
                    timer.Dispose();
                timer = new Timer(state => dispatcher.Dispatch(OnUpdate), null, delay, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Drops the pending changes.
        /// </summary>
        public void Cancel()
        {
            lock (values)
            {
                if (timer != null)
                    timer.Dispose();
                timer = null;
                values.Clear();
            }
        }

        /// <summary>
        /// Writes the collected values into the device; true when one of them differed, so the
        /// screen must show them.
        /// </summary>
        public bool UpdateDevice(Device device)
        {
            bool changed = false;
            lock (values)
            {
                foreach (var pair in values)
                {
                    if (device.GetValue(pair.Key, double.NaN) != pair.Value)
                    {
                        device.SetValue(pair.Key, pair.Value);
                        changed = true;
                    }
                }
                values.Clear();
            }
            return changed;
        }

        private void OnUpdate()
        {
            if (Update != null)
                Update(this, EventArgs.Empty);
        }
    }
}
