// Stand-in for the Android platform as Xamarin exposes it: Android.Content.BroadcastReceiver and the
// system side of broadcasts: a broadcast reaches, on the UI thread, the receivers registered for its
// action and the receivers the app declares with [BroadcastReceiver] + [IntentFilter] (or names).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Runtime;

namespace Android.Content
{
    /// <summary>
    /// Register and Unregister keep one shared list of receiver and filter pairs. Send copies the
    /// intent and posts Deliver. When the intent names a component, Deliver targets that receiver
    /// type; otherwise it takes every registered receiver whose filter has the action, plus a new
    /// instance of each declared receiver that matches.
    /// </summary>
    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        static readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> registered = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();

        protected BroadcastReceiver() { }

        protected BroadcastReceiver(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract void OnReceive(Context context, Intent intent);

        internal static void Reset()
        {
            lock (registered)
                registered.Clear();
        }

        internal static void Register(Context context, BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (registered)
                registered.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
        }

        internal static void Unregister(BroadcastReceiver receiver)
        {
            lock (registered)
            {
                if (registered.RemoveAll(r => r.Key == receiver) == 0)
                    throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
            }
        }

        internal static void Send(Context context, Intent intent)
        {
            var copy = new Intent(intent);
            UiQueue.Post(() => Deliver(copy));
        }

        /// <summary>Delivers a broadcast now (the host and alarms use it on the UI thread).</summary>
        public static void Deliver(Intent intent)
        {
            var app = StandIn.Application;
            var targets = new List<BroadcastReceiver>();
            if (intent.Component != null)
            {
                if (typeof(BroadcastReceiver).IsAssignableFrom(intent.Component))
                    targets.Add((BroadcastReceiver)Activator.CreateInstance(intent.Component, true));
            }
            else
            {
                lock (registered)
                    targets.AddRange(registered.Where(r => r.Value.HasAction(intent.Action)).Select(r => r.Key));
                foreach (var t in StandIn.AppTypes(StandIn.AppAssembly))
                {
                    if (!t.IsAbstract && typeof(BroadcastReceiver).IsAssignableFrom(t) && t.IsDefined(typeof(BroadcastReceiverAttribute), false)
                        && t.GetCustomAttributes(typeof(IntentFilterAttribute), false).Cast<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)))
                        targets.Add((BroadcastReceiver)Activator.CreateInstance(t, true));
                }
            }
            // Every receiver gets the application as its context, whereas Android hands a
            // registered receiver the context it was registered with.
            foreach (var r in targets)
                r.OnReceive(app, intent);
        }
    }

    public interface IServiceConnection : IJavaObject
    {
        void OnServiceConnected(ComponentName name, Android.OS.IBinder service);
        void OnServiceDisconnected(ComponentName name);
    }

    [Flags]
    public enum Bind
    {
        None = 0,
        AutoCreate = 1,
    }

    [Flags]
    public enum ReceiverFlags
    {
        NotExported = 4,
    }

    public enum FileCreationMode
    {
        Private = 0,
        WorldReadable = 1,
        WorldWriteable = 2,
        Append = 32768,
    }

    /// <summary>Stands in for the content resolver (only handed on to Settings here).</summary>
    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver App = new ContentResolver();
    }
}
