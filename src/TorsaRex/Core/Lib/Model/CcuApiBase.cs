/*
 * Runs a background sender thread that takes request entries one at a time from a lock-protected
 * queue and passes each to the subclass's DoRequest. If that call throws, it calls the entry's
 * OnFailed. EnqueRequest adds an entry under the lock and signals the interrupt event so the
 * thread wakes at once instead of waiting out its 10-second idle wait. Start creates a fresh
 * ThreadRunState and thread unless a live, undisposed state exists. Stop clears ShouldRun, signals
 * terminate and interrupt, then drops its reference. The thread itself disposes the state when its
 * loop ends.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace TorsaRex.Core.Lib.Model
{
    public abstract class CcuApiBase<TRequestEntry>:IDisposable where TRequestEntry:BaseRequestEntry
    {
        /// <summary>
        /// Guards requestQueue; it is passed into MakeOneLoop so overrides dequeue under the same
        /// lock that EnqueRequest uses.
        /// </summary>
        private readonly object LockQueue = new object();
        private ThreadRunState threadRunState;
        private Queue<TRequestEntry> requestQueue;

        public ILogger Logger
        {
            get;
            private set;
        }

        public CcuApiBase(ILogger logger)
        {
            Logger = logger;
            requestQueue = new Queue<TRequestEntry>();
        }
        
        #region abstract methods

        protected abstract string ApiName { get; }
        protected abstract void DoRequest(TRequestEntry entry);

        #endregion

        public virtual void Start()
        {
            // A Start while the current state exists and is not disposed is ignored.
            if (threadRunState != null && !threadRunState.IsDisposed)
                return;

            threadRunState = new ThreadRunState(ThreadRunState.Mode.Both);
            threadRunState.ShouldRun = true;

            var thread = new Thread(SenderThread);
            thread.Name = ApiName + " Thread";
            // The state object goes to the thread, which disposes it through its using block on
            // exit.
            thread.Start(threadRunState);
        }

        public virtual void Stop()
        {
            try
            {
                if (threadRunState == null || threadRunState.IsDisposed)
                    return;

                // ShouldRun ends the loop on its next check, and the interrupt signal cuts short
                // an idle wait so that check happens promptly.
                threadRunState.ShouldRun = false;
                threadRunState.SetTerminate();
                threadRunState.SetInterrupt();
            }
            catch
            {
            }
            finally
            {
                // The reference is cleared even if signalling threw, so a later Start always
                // builds a new state and thread.
                threadRunState = null;
            }
        }

        #region helpers

        public void LogError(string error)
        {
            Logger.Log(LogLevel.Error, string.Format("{0} Error: {1}", ApiName, error));
        }

        protected void EnqueRequest(TRequestEntry entry)
        {
            if (entry != null)
            {
                lock (LockQueue)
                {
                    requestQueue.Enqueue(entry);
                }
            }

            // The interrupt is signalled even for a null entry, which only wakes the thread for an
            // extra pass over the queue.
            if (threadRunState != null)
                threadRunState.SetInterrupt();
        }

        #endregion

        #region thread

        private void SenderThread(object stateObj)
        {
            Logger.Log(LogLevel.Verbose, string.Format("{0} enter", Thread.CurrentThread.Name));

            using (var state = (ThreadRunState)stateObj)
            {
                OnEnter(state);

                while (state.ShouldRun)
                {
                    try
                    {
                        // True means an entry was handled, so the loop goes straight back for the
                        // next one and drains a backlog with no pause. False waits up to 10
                        // seconds or until interrupted.
                        if (MakeOneLoop(LockQueue, requestQueue, state.Interrupt))
                            continue;

                        state.Interrupt.WaitOne(10000);
                    }
                    catch (Exception ex)
                    {
                        LogError(ex.ToString());
                        // After an exception the wait is on Terminate, not Interrupt, so new
                        // enqueues do not shorten this 10-second back-off but Stop does.
                        state.Terminate.WaitOne(10000);
                    }
                }
            }

            // OnExit runs after the state has already been disposed.
            OnExit();
            Logger.Log(LogLevel.Verbose, string.Format("{0} exit", Thread.CurrentThread.Name));
        }

        protected virtual void OnEnter(ThreadRunState state) { }
        protected virtual void OnExit() { }

        #endregion

        /// <summary>
        /// Takes at most one entry under the lock and runs it after releasing the lock, so callers
        /// of EnqueRequest are not blocked during a request; the return value says whether an entry
        /// was handled.
        /// </summary>
        protected virtual bool MakeOneLoop(object queueLock, Queue<TRequestEntry> queue, AutoResetEvent interrupt)
        {
            TRequestEntry entry = null;

            lock (queueLock)
            {
                if (queue.Count > 0)
                    entry = queue.Dequeue();
            }

            if (entry == null)
                return false;

            TryDoRequest(entry);
            return true;
        }

        /// <summary>
        /// Exceptions from DoRequest are swallowed once the entry is notified, so a failing request
        /// does not reach the sender loop's error handler.
        /// </summary>
        protected void TryDoRequest(TRequestEntry entry)
        {
            try
            {
                DoRequest(entry);
            }
            catch
            {
                entry.OnFailed();
            }
        }

        #region auto dispose

        /// <summary>
        /// The finalizer passes false, which in this base class stops nothing.
        /// </summary>
        ~CcuApiBase()
        {
            OnDispose(false);
        }

        /// <summary>
        /// Explicit Dispose calls Stop directly rather than through OnDispose, then suppresses the
        /// finalizer.
        /// </summary>
        void IDisposable.Dispose()
        {
            Stop();
            GC.SuppressFinalize(this);
        }

        public virtual void OnDispose(bool disposing)
        {
            if (disposing)
            {
                Stop();
            }
        }

        #endregion
    }


}
