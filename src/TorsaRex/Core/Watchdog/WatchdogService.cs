/*
 * On each start, broadcasts a start intent and sets a wakeup alarm that starts this same service
 * again five minutes later, so it keeps repeating; binding is not offered.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Java.Util;

namespace TorsaRex.Core.Watchdog
{
    [Service(Label = "@string/app_name")]
    class WatchdogService : Service
    {
		/// <summary>
		/// Sends the older OnStart entry point through the same broadcast-and-reschedule logic.
		/// </summary>
		public override void OnStart (Intent intent, int startId)
		{
			this.OnStartCommand (intent, StartCommandFlags.None, startId);
		}
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // The alarm fires 300000 ms (five minutes) from now and wakes the device.
            SendBroadcast(new Intent("com.torsarex.core.android.TorsaRexService.START"));

            (GetSystemService(AlarmService) as AlarmManager).Set(
                AlarmType.RtcWakeup,
                Calendar.GetInstance(Locale.Default).TimeInMillis + 300000L,
                PendingIntent.GetService(this, 0, new Intent(this, GetType()), 0));

            return StartCommandResult.StickyCompatibility;
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }
    }
}
