// Stand-in for the Android platform as Xamarin exposes it: Android.App.Notification and
// NotificationManager. The notification shade is the device's, so posting or cancelling one prints
// a line (and its sound as a line of its own).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
    /// <summary>
    /// Notifications are kept under their tag and id, so a later Notify with the same pair replaces
    /// the earlier one, as on Android, and Cancel prints only when something was posted under that
    /// pair.
    /// </summary>
    [Flags]
    public enum NotificationFlags
    {
        ShowLights = 1,
        OngoingEvent = 2,
        Insistent = 4,
        OnlyAlertOnce = 8,
        AutoCancel = 16,
        NoClear = 32,
        ForegroundService = 64,
    }

    public sealed class Notification : Java.Lang.Object
    {
        public Notification(int icon, string tickerText)
        {
            Icon = icon;
            TickerText = tickerText;
        }

        public int Icon { get; set; }
        public string TickerText { get; set; }
        public string ContentTitle { get; private set; }
        public string ContentText { get; private set; }
        public PendingIntent ContentIntent { get; set; }
        public NotificationFlags Flags { get; set; }
        public Android.Net.Uri Sound { get; set; }

        public void SetLatestEventInfo(Context context, string contentTitle, string contentText, PendingIntent contentIntent)
        {
            ContentTitle = contentTitle;
            ContentText = contentText;
            ContentIntent = contentIntent;
        }

        internal string Describe()
        {
            var title = ContentTitle ?? TickerText;
            return string.IsNullOrEmpty(ContentText) ? title : title + " - " + ContentText;
        }
    }

    public class NotificationManager : Java.Lang.Object
    {
        internal static readonly NotificationManager Instance = new NotificationManager();

        readonly Dictionary<string, Notification> active = new Dictionary<string, Notification>();

        public virtual void Notify(int id, Notification notification) { Notify(null, id, notification); }

        public virtual void Notify(string tag, int id, Notification notification)
        {
            lock (active)
                active[tag + ":" + id] = notification;
            StandIn.Print("notification: " + notification.Describe());
            if (notification.Sound != null)
                StandIn.Print("sound: " + notification.Sound);
        }

        public virtual void Cancel(int id) { Cancel(null, id); }

        public virtual void Cancel(string tag, int id)
        {
            Notification removed;
            lock (active)
                if (active.TryGetValue(tag + ":" + id, out removed))
                    active.Remove(tag + ":" + id);
            if (removed != null)
                StandIn.Print("notification cancelled: " + removed.Describe());
        }
    }
}
