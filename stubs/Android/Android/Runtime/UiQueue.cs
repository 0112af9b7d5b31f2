// Stand-in for the Android platform as Xamarin exposes it: the main thread's message queue (what
// Looper.MainLooper runs), on a virtual clock that only `wait` moves, and the UI thread's
// SynchronizationContext that posts onto it and counts outstanding asynchronous operations.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.Runtime
{
    public static class UiQueue
    {
        class Item { public long Due; public long Seq; public Action Action; public object Token; }

        static readonly object gate = new object();
        static readonly List<Item> items = new List<Item>();
        static long seq;
        static int operations;

        /// <summary>Virtual milliseconds since the stand-in started; moved by <see cref="Advance"/>.</summary>
        public static long Now { get; private set; }

        public static Thread UiThread { get; private set; }

        /// <summary>Makes the calling thread the UI thread and installs the UI SynchronizationContext on it.</summary>
        public static void AttachUiThread()
        {
            UiThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext());
        }

        public static bool IsUiThread { get { return Thread.CurrentThread == UiThread; } }

        public static void Post(Action action, long delayMillis = 0, object token = null)
        {
            lock (gate)
            {
                items.Add(new Item { Due = Now + Math.Max(0, delayMillis), Seq = seq++, Action = action, Token = token });
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Drops everything queued except alarms (which outlive the app's process).</summary>
        internal static void Clear()
        {
            lock (gate)
            {
                items.RemoveAll(i => !(i.Token is Android.App.PendingIntent));
                operations = 0;
            }
        }

        public static void Remove(object token)
        {
            lock (gate)
                items.RemoveAll(i => i.Token == token);
        }

        internal static void OperationStarted() { Interlocked.Increment(ref operations); }

        internal static void OperationCompleted()
        {
            Interlocked.Decrement(ref operations);
            lock (gate)
                Monitor.PulseAll(gate);
        }

        static Action TakeDue(long until)
        {
            lock (gate)
            {
                Item next = null;
                foreach (var i in items)
                    if (i.Due <= until && (next == null || i.Due < next.Due || (i.Due == next.Due && i.Seq < next.Seq)))
                        next = i;
                if (next == null)
                    return null;
                items.Remove(next);
                if (next.Due > Now)
                    Now = next.Due;
                return next.Action;
            }
        }

        /// <summary>Runs what is due until nothing is and no operation is outstanding (or the timeout passes).</summary>
        public static void RunUntilIdle(int timeoutMillis = 5000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMillis);
            while (true)
            {
                var a = TakeDue(Now);
                if (a != null)
                {
                    Run(a);
                    continue;
                }
                lock (gate)
                {
                    if (operations <= 0)
                        return;
                    var left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                        return;
                    Monitor.Wait(gate, left);
                }
            }
        }

        /// <summary>Runs the queue until nothing new has come for <paramref name="quietMillis"/> of
        /// real time, for work that background threads post without counting it as an operation.</summary>
        public static void RunUntilQuiet(int quietMillis, int timeoutMillis = 5000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMillis);
            while (true)
            {
                RunUntilIdle(timeoutMillis);
                lock (gate)
                {
                    long before = seq;
                    var wait = TimeSpan.FromMilliseconds(quietMillis);
                    if (DateTime.UtcNow + wait > end)
                        wait = end - DateTime.UtcNow;
                    if (wait > TimeSpan.Zero)
                        Monitor.Wait(gate, wait);
                    if (seq == before || DateTime.UtcNow >= end)
                        return;
                }
            }
        }

        /// <summary>Lets <paramref name="millis"/> of virtual time pass, running what falls due in order.</summary>
        public static void Advance(long millis, int timeoutMillis = 5000)
        {
            long until = Now + millis;
            RunUntilIdle(timeoutMillis);
            Action a;
            while ((a = TakeDue(until)) != null)
            {
                Run(a);
                RunUntilIdle(timeoutMillis);
            }
            Now = until;
        }

        static void Run(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                // Android would end the app here; the stand-in says so and goes on (the trace goes to standard error).
                StandIn.Print("exception: " + e.GetType().FullName + ": " + e.Message);
                Console.Error.WriteLine(e);
            }
        }
    }

    public sealed class UiSynchronizationContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state)
        {
            UiQueue.Post(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (UiQueue.IsUiThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                UiQueue.Post(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }
        }

        public override void OperationStarted() { UiQueue.OperationStarted(); }

        public override void OperationCompleted() { UiQueue.OperationCompleted(); }

        public override SynchronizationContext CreateCopy() { return this; }
    }
}
