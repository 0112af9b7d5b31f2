/*
 * Shows a "core offline" notification two hours later through AlarmManager.
 * PostponeCoreNotification replaces any pending alarm for the same id, and CancelCoreNotification
 * drops it. When the alarm fires, OnReceive posts the notification tagged with the intent's title.
 */
using System;
using Android.Content;
using Android.App;
using System.Globalization;
using Android.OS;
using Android.Media;
using Com.TorsaRex.Android;

namespace Com.TorsaRex.Android.Utils
{
    [BroadcastReceiver]
    public class CoreStatusReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Also used by PushHandlerService, which cancels with this id and the title as tag.
        /// </summary>
        public const int CoreStatusNotifyId = 1;
        const long PostponeMillis = 7200000; // 2h

        public override void OnReceive(Context context, Intent intent)
        {            
            var title = intent.GetStringExtra(PushService.KeyTitle);

            CreateNotification(context, CoreStatusNotifyId, title, title, context.GetString(Resource.String.message_core_offline));
        }

        public static void PostponeCoreNotification(Context context, Intent intent)
        {
            var pendingIntent = CreatePostponeIntent(context, intent);
            var alarmManager = AlarmManager.FromContext(context);

            // Clears an alarm already set for the same pending intent before the new one is
            // scheduled.
            alarmManager.Cancel(pendingIntent);

            // Elapsed real time keeps counting during sleep, and the wakeup type wakes the device
            // to deliver the broadcast.
            alarmManager.Set(AlarmType.ElapsedRealtimeWakeup, SystemClock.ElapsedRealtime() + PostponeMillis, pendingIntent);
        }

        public static void CancelCoreNotification(Context context, Intent intent)
        {
            var pendingIntent = CreatePostponeIntent(context, intent);

            AlarmManager.FromContext(context).Cancel(pendingIntent);
        }

        static PendingIntent CreatePostponeIntent(Context context, Intent intent)
        {
            // A missing or unparsable id leaves 0, so all such intents share one request code.
            long id = 0;
            long.TryParse(intent.GetStringExtra(PushService.KeyId), NumberStyles.Integer, 
                CultureInfo.InvariantCulture, out id);

            // Request codes separate alarms per id; a long's hash folds its high and low 32 bits,
            // so different ids can still share a code.
            var requestCode = id.GetHashCode();

            // Retargets the caller's intent to this receiver, so Postpone and Cancel build
            // matching pending intents.
            intent.SetClass(context, typeof(CoreStatusReceiver));           

            // UpdateCurrent refreshes the extras of an existing matching pending intent.
            return PendingIntent.GetBroadcast(context, requestCode, intent, PendingIntentFlags.UpdateCurrent);
        }

        public static void CreateNotification(Context context, int notifyId, string tag, string title, string desc)
        {
            var notificationManager = context.GetSystemService(Context.NotificationService) as NotificationManager;

            var uiIntent = new Intent(context, typeof(LoginActivity));
            // AutoCancel dismisses the notification on tap, which opens LoginActivity.
            var notification = new Notification(Resource.Drawable.Icon, title)
            {
                Flags = NotificationFlags.AutoCancel,
                Sound = RingtoneManager.GetDefaultUri(RingtoneType.Notification)
            };

            notification.SetLatestEventInfo(context, title, desc, PendingIntent.GetActivity(context, 0, uiIntent, 0));

            notificationManager.Notify(tag, notifyId, notification);
        }
    }
}
