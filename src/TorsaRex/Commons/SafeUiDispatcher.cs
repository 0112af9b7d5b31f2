using System;
using System.Threading;

namespace TorsaRex.Commons
{
    /// <summary>
    /// Hands callbacks to the thread that created it (the UI thread), through the
    /// SynchronizationContext current at creation; with none, they run inline.
    /// </summary>
    public class SafeUiDispatcher
    {
        public SynchronizationContext Context { get; private set; }

        public SafeUiDispatcher()
        {
            Context = SynchronizationContext.Current;
        }

        public void Dispatch(Action action)
        {
            if (Context != null)
            {
                Context.Post(state => action(), null);
                return;
            }
            // Inline on a worker thread: a throwing callback must not kill the worker.
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("SafeUiDispatcher: callback failed: " + ex);
            }
        }
    }
}
