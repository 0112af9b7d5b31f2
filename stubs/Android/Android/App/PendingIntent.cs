// Stand-in for the Android platform as Xamarin exposes it: Android.App.PendingIntent, AlarmManager
// and the AlarmType. Alarms are kept on the UI queue's virtual clock, so they fire when `wait`
// lets their time pass.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    /// <summary>
    /// A PendingIntent is shared per kind, request code, action and component, and Send replays its
    /// kept intent through the app. AlarmManager posts that Send to the UI queue, keyed by the
    /// PendingIntent, so a later Set or Cancel replaces the alarm.
    /// </summary>
    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
        NoCreate = 0x20000000,
        CancelCurrent = 0x10000000,
        UpdateCurrent = 0x8000000,
    }

    public enum AlarmType
    {
        RtcWakeup = 0,
        Rtc = 1,
        ElapsedRealtimeWakeup = 2,
        ElapsedRealtime = 3,
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        enum Kind { Activity, Broadcast, Service }

        static readonly List<PendingIntent> all = new List<PendingIntent>();

        Kind kind;
        int requestCode;
        Intent intent;

        static PendingIntent Get(Kind kind, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            lock (all)
            {
                // Android matches on kind, request code, action and component (not extras).
                var p = all.FirstOrDefault(x => x.kind == kind && x.requestCode == requestCode && x.intent.Action == intent.Action && x.intent.Component == intent.Component);
                // This stub ignores NoCreate and OneShot: Android returns null under NoCreate when
                // nothing matches, but this stub creates one. CancelCurrent updates the kept
                // intent in place, whereas Android returns a new object.
                if (p == null)
                    all.Add(p = new PendingIntent { kind = kind, requestCode = requestCode, intent = new Intent(intent) });
                else if ((flags & (PendingIntentFlags.UpdateCurrent | PendingIntentFlags.CancelCurrent)) != 0)
                    p.intent = new Intent(intent);
                return p;
            }
        }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) { return Get(Kind.Activity, requestCode, intent, flags); }

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) { return Get(Kind.Broadcast, requestCode, intent, flags); }

        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) { return Get(Kind.Service, requestCode, intent, flags); }

        public void Send()
        {
            var app = StandIn.Application;
            switch (kind)
            {
                case Kind.Activity: app.StartActivity(new Intent(intent).AddFlags(ActivityFlags.NewTask)); break;
                case Kind.Broadcast: app.SendBroadcast(intent); break;
                case Kind.Service: app.StartService(intent); break;
            }
        }

        public void Cancel()
        {
            lock (all)
                all.Remove(this);
        }

        public override string ToString()
        {
            return kind.ToString().ToLowerInvariant() + " " + (intent.Component != null ? intent.Component.Name : intent.Action);
        }
    }

    public class AlarmManager : Java.Lang.Object
    {
        internal static readonly AlarmManager Instance = new AlarmManager();

        public static AlarmManager FromContext(Context context) { return Instance; }

        public virtual void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            Cancel(operation);
            long now = type == AlarmType.Rtc || type == AlarmType.RtcWakeup ? SystemClock.CurrentTimeMillis() : SystemClock.ElapsedRealtime();
            long delay = Math.Max(0, triggerAtMillis - now);
            StandIn.Print("alarm set: " + operation + " in " + (delay / 1000.0).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + " s");
            UiQueue.Post(() =>
            {
                StandIn.Print("alarm: " + operation);
                operation.Send();
            }, delay, operation);
        }

        public virtual void Cancel(PendingIntent operation)
        {
            UiQueue.Remove(operation);
        }
    }
}
