// Stand-in for the Android platform as Xamarin exposes it: Android.App.Service and IntentService,
// and the system side that creates, starts, binds and stops services (on the UI thread, as Android
// calls them on the main thread).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    /// <summary>
    /// Start and Bind resolve the service type at once, but creating, starting and binding happen
    /// on the UI queue. ServiceManager keeps one instance per type and counts its start ids. It
    /// destroys the service once it is neither started nor bound. Bindings without AutoCreate wait
    /// until their service is created.
    /// </summary>
    [Flags]
    public enum StartCommandFlags
    {
        None = 0,
        Redelivery = 1,
        Retry = 2,
    }

    public enum StartCommandResult
    {
        StickyCompatibility = 0,
        Sticky = 1,
        NotSticky = 2,
        RedeliverIntent = 3,
    }

    public abstract class Service : ContextWrapper
    {
        internal int LastStartId;
        internal bool Started;
        internal readonly List<IServiceConnection> Connections = new List<IServiceConnection>();

        protected Service() : base(StandIn.Application) { }

        protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual Application Application { get { return StandIn.Application; } }

        public virtual void OnCreate() { }

        public virtual void OnStart(Intent intent, int startId) { }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            OnStart(intent, startId);
            return StartCommandResult.StickyCompatibility;
        }

        public abstract IBinder OnBind(Intent intent);

        public virtual bool OnUnbind(Intent intent) { return false; }

        public virtual void OnDestroy() { }

        public void StartForeground(int id, Notification notification)
        {
            StandIn.Print("foreground service " + GetType().Name + ": " + notification.Describe());
        }

        // A stop request from any thread is carried out on the UI thread, as Android does.
        public void StopSelf() { UiQueue.Post(() => ServiceManager.Stop(GetType())); }

        public void StopSelf(int startId)
        {
            UiQueue.Post(() =>
            {
                if (startId == LastStartId)
                    ServiceManager.Stop(GetType());
            });
        }
    }

    public abstract class IntentService : Service
    {
        protected IntentService() { }

        protected IntentService(string name) { }

        protected IntentService(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected abstract void OnHandleIntent(Intent intent);

        public override IBinder OnBind(Intent intent) { return null; }

        /// <summary>Handles each intent off the UI thread, one at a time, then stops when none is left.</summary>
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            var ctx = SynchronizationContext.Current;
            ctx?.OperationStarted();
            // Each intent gets its own thread-pool work item, and lock(this) only keeps handlers
            // from overlapping; Android's IntentService runs them on one worker thread in arrival
            // order, which this stub does not promise.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    lock (this)
                        OnHandleIntent(intent);
                }
                catch (Exception e)
                {
                    StandIn.Print("exception: " + e.GetType().FullName + ": " + e.Message);
                    Console.Error.WriteLine(e);
                }
                finally
                {
                    UiQueue.Post(() => StopSelf(startId));
                    ctx?.OperationCompleted();
                }
            });
            return StartCommandResult.NotSticky;
        }
    }

    internal static class ServiceManager
    {
        static readonly Dictionary<Type, Service> running = new Dictionary<Type, Service>();
        // Bindings made without Bind.AutoCreate wait for their service to be started.
        static readonly List<KeyValuePair<Intent, IServiceConnection>> waiting = new List<KeyValuePair<Intent, IServiceConnection>>();

        static Type ServiceType(Intent intent)
        {
            var t = intent.Component;
            if (t == null && intent.Action != null)
                t = StandIn.AppTypes(StandIn.AppAssembly).FirstOrDefault(x => typeof(Service).IsAssignableFrom(x)
                    && x.GetCustomAttributes(typeof(IntentFilterAttribute), false).Cast<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)));
            if (t == null || !typeof(Service).IsAssignableFrom(t))
                throw new Java.Lang.IllegalArgumentException("Service Intent must be explicit: " + intent);
            return t;
        }

        static Service Get(Type t)
        {
            Service s;
            if (!running.TryGetValue(t, out s))
            {
                s = (Service)Activator.CreateInstance(t, true);
                running[t] = s;
                s.OnCreate();
                foreach (var w in waiting.Where(w => w.Key.Component == t).ToArray())
                {
                    waiting.Remove(w);
                    Connect(s, w.Key, w.Value);
                }
            }
            return s;
        }

        static void Connect(Service s, Intent intent, IServiceConnection conn)
        {
            s.Connections.Add(conn);
            // OnBind runs here for every connection, whereas Android calls it once per distinct
            // intent and hands later clients the same binder.
            var binder = s.OnBind(intent);
            if (binder != null)
                conn.OnServiceConnected(new ComponentName(null, s.GetType()), binder);
        }

        public static void Reset()
        {
            running.Clear();
            waiting.Clear();
        }

        public static ComponentName Start(Intent intent)
        {
            var t = ServiceType(intent);
            var copy = new Intent(intent);
            UiQueue.Post(() =>
            {
                var s = Get(t);
                s.Started = true;
                s.OnStartCommand(copy, StartCommandFlags.None, ++s.LastStartId);
            });
            return new ComponentName(null, t);
        }

        public static bool Stop(Type t)
        {
            Service s;
            if (!running.TryGetValue(t, out s))
                return false;
            s.Started = false;
            if (s.Connections.Count == 0)
                Destroy(t, s);
            return true;
        }

        static void Destroy(Type t, Service s)
        {
            running.Remove(t);
            s.OnDestroy();
        }

        public static bool Bind(Intent intent, IServiceConnection conn, Bind flags)
        {
            var copy = new Intent(intent) { Component = ServiceType(intent) };
            UiQueue.Post(() =>
            {
                if ((flags & Android.Content.Bind.AutoCreate) != 0 || running.ContainsKey(copy.Component))
                    Connect(Get(copy.Component), copy, conn);
                else
                    waiting.Add(new KeyValuePair<Intent, IServiceConnection>(copy, conn));
            });
            return true;
        }

        public static void Unbind(IServiceConnection conn)
        {
            waiting.RemoveAll(w => w.Value == conn);
            foreach (var kv in running.ToArray())
            {
                if (!kv.Value.Connections.Remove(conn))
                    continue;
                if (kv.Value.Connections.Count == 0)
                {
                    // OnUnbind gets null here, whereas Android passes the intent the service was
                    // bound with.
                    kv.Value.OnUnbind(null);
                    if (!kv.Value.Started)
                        Destroy(kv.Key, kv.Value);
                }
            }
        }
    }
}
