/*
 * Keeps an alarm running for each installation: it beeps and broadcasts a message once a second
 * until the alarm is cancelled, replaced or expires. HandleMessage takes a shared wake lock and
 * starts the service with an installation id and a JSON AlarmMessage. OnStartCommand stops any
 * thread already running for that id, then either broadcasts a cancel or starts a new worker
 * thread. Each worker removes itself from threadPool when it ends, and the last one stops the
 * service. threadPool and lastStartId are shared by the service callbacks and the workers, always
 * under threadPoolLock, and bound clients reach the service through IAlarmService.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Media;
using Android.OS;
using Android.Support.V4.Content;
using Android.Util;
using Newtonsoft.Json;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using Thread = System.Threading.Thread;

namespace Com.TorsaRex.Android
{
    /// <summary>
    /// Exposed through the binder so a bound client can ask whether an installation currently has a
    /// registered alarm thread.
    /// </summary>
    public interface IAlarmService
    {
        bool IsActiveFor (long instId);
    }

    /// <summary>
    /// Returned from OnBind; it only carries the service so the client can cast nothing but use the
    /// IAlarmService view.
    /// </summary>
    public class AlarmSeriveBinder : Binder
    {
        public IAlarmService Service { get; private set; }

        public AlarmSeriveBinder (IAlarmService service)
        {
            Service = service;
        }
    }

    [Service (Exported = false)]
    public class AlarmService : Service, IAlarmService, AudioManager.IOnAudioFocusChangeListener
    {
        const int ForegroundNotificationId = 100;
        /// <summary>
        /// Every broadcast from SendAlarmBroadcast requires receivers to hold this permission.
        /// </summary>
        public const string PermissionAlarm = "com.torsarex.android.permission.ALARM";
        public const string ActionAlarmMessage = "com.torsarex.android.AlarmService/ACTION_ALARM_MESSAGE";
        public const string ActionAlarmCancel = "com.torsarex.android.AlarmService/ACTION_ALARM_CANCEL";
        /// <summary>
        /// Used both on the start intent from HandleMessage and on outgoing broadcasts, for the
        /// installation id and the message text.
        /// </summary>
        public const string ExtraId = "com.torsarex.android.AlarmService/EXTRA_ID";
        public const string ExtraMessage = "com.torsarex.android.AlarmService/EXTRA_MESSAGE";

        /// <summary>
        /// The wake lock is static and created lazily under this lock; it is shared by every start
        /// of the service, and being non-reference-counted, one Release frees it however many times
        /// Acquire ran.
        /// </summary>
        static readonly object wakeLockLock = new object ();
        static PowerManager.WakeLock wakeLock = null;

        MediaPlayer mediaPlayer;
        /// <summary>
        /// Set by the Prepared event; until then workers skip the beep even when the message asks
        /// for it.
        /// </summary>
        bool beepPrepared;
        /// <summary>
        /// Start id of the newest accepted command; the last finishing worker passes it to
        /// StopSelf, and 0 means no stop is pending.
        /// </summary>
        int lastStartId;
        readonly object threadPoolLock = new object ();
        /// <summary>
        /// At most one tracked thread state per installation id; a newer command for the same id
        /// replaces the entry.
        /// </summary>
        Dictionary<long, AlarmThreadState> threadPool = new Dictionary<long, AlarmThreadState> ();

        static void DebugLog (string message)
        {
            Log.Debug ("TorsaRex AlarmService", message);
        }

        /// <summary>
        /// The wake lock is acquired before StartService so the device stays awake until the
        /// service starts; it is released only in OnDestroy.
        /// </summary>
        public static void HandleMessage (Context context, long installationId, string jsonAlarmMessage)
        {
            DebugLog ($"HandleMessage: installationId = {installationId}, jsonAlarmMessage = {jsonAlarmMessage}");
            lock (wakeLockLock)
            {
                if (wakeLock == null)
                {
                    wakeLock = PowerManager.FromContext (context).NewWakeLock (WakeLockFlags.Partial | WakeLockFlags.AcquireCausesWakeup, typeof (AlarmService).FullName);
                    wakeLock.SetReferenceCounted (false);
                }
            }
            wakeLock.Acquire ();
            context.StartService (new Intent (context, typeof (AlarmService)).PutExtra(ExtraId, installationId).PutExtra(ExtraMessage, jsonAlarmMessage));
        }

        /// <summary>
        /// Still true during the five-second wait after a worker's loop ends, because the worker
        /// removes its entry only after that wait.
        /// </summary>
        public bool IsActiveFor (long instId)
        {
            lock (threadPoolLock)
            {
                return threadPool.ContainsKey (instId);
            }
        }

        public override void OnCreate ()
        {
            DebugLog ("OnCreate");
            base.OnCreate ();
            beepPrepared = false;
            using (AssetFileDescriptor fd = Assets.OpenFd("beep.wav"))
            {
                mediaPlayer = new MediaPlayer ();
                mediaPlayer.SetDataSource (fd.FileDescriptor, fd.StartOffset, fd.Length);
            }
            mediaPlayer.SetAudioStreamType (Stream.Alarm);
            mediaPlayer.SetVolume(0.75f, 0.75f);
            mediaPlayer.Prepared += mediaPlayer_Prepared;
            // Preparation is asynchronous, so alarms that start right after creation may run their
            // first ticks silent.
            mediaPlayer.PrepareAsync ();
            // Focus changes are ignored by OnAudioFocusChange, so the beep keeps playing whatever
            // the outcome.
            AudioManager.FromContext (this).RequestAudioFocus (this, Stream.Alarm, AudioFocus.Gain);

            string title = GetString (Resource.String.lifecycle);
            var serviceNotificationIntent = new Intent(this, typeof(LoginActivity));
            var serviceNotification = new Notification(Resource.Drawable.torsarex_logo_no_text, title);
            serviceNotification.SetLatestEventInfo (this, title, String.Empty, PendingIntent.GetActivity(this, 0, serviceNotificationIntent, 0));
            // Runs as a foreground service whose notification opens LoginActivity.
            StartForeground(ForegroundNotificationId, serviceNotification);
        }

        void mediaPlayer_Prepared (object sender, EventArgs e)
        {
            beepPrepared = true;
        }

        /// <summary>
        /// Shared between OnStartCommand and one worker; clearing ShouldRun asks the worker to
        /// leave its loop at the next check.
        /// </summary>
        class AlarmThreadState
        {
            public readonly long installationId;
            public readonly AlarmMessage message;

            public AlarmThreadState (long instId, AlarmMessage msg)
            {
                installationId = instId;
                message = msg;
                ShouldRun = true;
            }

            public bool ShouldRun { get; set; }
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            DebugLog ($"OnStartCommand: intent = {intent}, flags = {flags}, startId = {startId}");
            // A missing id reads as 0, which is treated as invalid along with a null or empty
            // message; such an intent starts nothing.
            var installationId = intent.GetLongExtra (ExtraId, 0);
            var jsonAlarmMessage = intent.GetStringExtra (ExtraMessage);
            if (installationId == 0 || String.IsNullOrEmpty (jsonAlarmMessage))
                return StartCommandResult.RedeliverIntent;

            DebugLog ($"OnStartCommand: intent valid, installationId = {installationId}, jsonAlarmMessage = {jsonAlarmMessage}");

            AlarmMessage alarmMessage = JsonConvert.DeserializeObject<AlarmMessage> (jsonAlarmMessage);

            lock (threadPoolLock)
            {
                AlarmThreadState threadState;
                // The old worker is only flagged; it notices within about a second, and its
                // removal check further down keeps it from deleting the entry that replaces it.
                if (threadPool.TryGetValue (installationId, out threadState))
                {
                    DebugLog ($"OnStartCommand: stopping thread, installationId = {installationId}, threadState.message.Action = {threadState.message.Action}, threadState.message.PhaseName = {threadState.message.PhaseName}");
                    threadState.ShouldRun = false;
                    // Current thread will pull itself off
                    threadPool.Remove (installationId);
                }

                DebugLog ("OnStartCommand: setting lastStartId to " + startId);
                // Recorded for every valid command, so a later StopSelf(lastStartId) refers to the
                // newest start the service has seen.
                lastStartId = startId;

                // A cancel broadcasts ActionAlarmCancel and starts no thread, so it ends the alarm
                // already stopped above.
                if (alarmMessage.Action == AlarmMessageAction.Cancel) {
                         
                    DebugLog ("OnStartCommand: sending cancel broadcast for installationId = " + installationId);
                    SendAlarmBroadcast (ActionAlarmCancel, installationId);

                    // Stop self if no more threads exist
                    if (threadPool.Count == 0)
                    {
                        DebugLog ("OnStartCommand: threadPool.Count = 0, calling StopSelf()");      
                        StopSelf ();
                    }
                }
                else
                {
                    DebugLog ($"OnStartCommand: creating new thread for installationId = {installationId}, Action = {alarmMessage.Action}, PhaseName = {alarmMessage.PhaseName}");
                    AlarmThreadState newThreadState = new AlarmThreadState (installationId, alarmMessage);
                    // The indexer is used because any older entry for this id was removed just
                    // above.
                    threadPool [installationId] = newThreadState;
                    new Thread (AlarmThread)
                    {
                        Name = String.Format("Alarm thread for installation: {0}, action: {1}, phase: {2}", installationId, alarmMessage.Action, alarmMessage.PhaseName ?? String.Empty)
                    }.Start (newThreadState);
                }
            }

            // With RedeliverIntent the system restarts the service with the last intent if the
            // process is killed before the service stops.
            return StartCommandResult.RedeliverIntent;
        }

        /// <summary>
        /// Clearing lastStartId makes workers that finish after this point skip StopSelf, since the
        /// service is already going away.
        /// </summary>
        public override void OnDestroy ()
        {
            DebugLog ("OnDestroy");
            base.OnDestroy ();
            lock (threadPoolLock)
            {
                foreach (var item in threadPool.Values)
                {
                    item.ShouldRun = false;
                }
                threadPool.Clear ();
                lastStartId = 0;
            }

            mediaPlayer.Prepared -= mediaPlayer_Prepared;
            mediaPlayer.Release ();
            AudioManager.FromContext (this).AbandonAudioFocus (this);
            // A service the system restarts with its redelivered intent never went through
            // HandleMessage, so no wake lock was made.
            wakeLock?.Release ();
        }

        public override IBinder OnBind(Intent intent)
        {
            DebugLog ("OnBind");
            return new AlarmSeriveBinder (this);
        }

        void AlarmThread (object stateObj)
        {
            AlarmThreadState state = (AlarmThreadState)stateObj;
            DebugLog($"AlarmThread enter: installationId = {state.installationId}, Action = {state.message.Action}, PhaseName = {state.message.PhaseName}");
            // Runs until stopped or until Expires passes; Expires is compared with UtcNow, so a
            // message already expired on arrival skips the loop.
            while (state.ShouldRun && state.message.Expires >= DateTime.UtcNow)
            {
                try
                {
                    // Beeps and broadcasts happen only while the stored installation matches this
                    // thread's; otherwise the thread keeps ticking silently until it stops or
                    // expires.
                    if (Storage.InstallationID == state.installationId)
                    {
                        if (beepPrepared && state.message.Beep)
                        {
                            // Rewinding each second restarts the beep from the start on every
                            // tick.
                            mediaPlayer.SeekTo (0);
                            mediaPlayer.Start ();
                        }
                        if (!String.IsNullOrEmpty (state.message.Message))
                        {
                            // "{countdown}" becomes a format slot filled with the whole seconds
                            // left, clamped at 0. For example, 12.6 s left shows as "13". Any
                            // other braces in Message are also read as format syntax, and the
                            // exception this can raise is caught below; the loop still waits a second.
                            string message = String.Format(state.message.Message.Replace("{countdown}","{0:0}"), Math.Round (Math.Max ((state.message.Expires - DateTime.UtcNow).TotalSeconds, 0)));
                            SendAlarmBroadcast(ActionAlarmMessage, state.installationId, message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error ("TorsaRex AlarmService", ex.ToString ());
                }
                // One tick per second; this also bounds how long a stop request waits to take
                // effect.
                Thread.Sleep (1000);
            }

            DebugLog($"AlarmThread: loop ended for installationId = {state.installationId}, Action = {state.message.Action}, PhaseName = {state.message.PhaseName}");
            // Five-second wait before the thread leaves the pool, during which IsActiveFor still
            // reports it.
            Thread.Sleep (5000);
            DebugLog ($"AlarmThread: after loop wait complete for installationId = {state.installationId}, Action = {state.message.Action}, PhaseName = {state.message.PhaseName}");

            lock (threadPoolLock)
            {
                // Remove own thread from pool
                AlarmThreadState threadPoolState;
                // The reference comparison keeps a thread that was replaced from removing the
                // newer thread's state for the same id.
                if (threadPool.TryGetValue (state.installationId, out threadPoolState) && state == threadPoolState)
                {
                    DebugLog ("AlarmThread: removing self from thread pool, installationId = " + state.installationId);
                    threadPool.Remove (state.installationId);
                }
                // Stops only when no thread is left and a start id is pending; StopSelf with an id
                // stops nothing if a newer start command has arrived.
                if (threadPool.Count == 0 && lastStartId != 0)
                {
                    DebugLog ($"AlarmThread: stopping service with startId = {lastStartId}, installationId = {state.installationId}");
                    StopSelf (lastStartId);
                    lastStartId = 0;
                }
            }
            DebugLog ($"AlarmThread exit: installationId = {state.installationId}, Action = {state.message.Action}, PhaseName = {state.message.PhaseName}");
        }

        /// <summary>
        /// A null message is sent as an empty string, so receivers always find the message extra.
        /// </summary>
        void SendAlarmBroadcast (string action, long id, string message = null)
        {
            SendBroadcast (
                new Intent (action)
                    .PutExtra (ExtraId, id)
                    .PutExtra (ExtraMessage, message ?? String.Empty),
                PermissionAlarm
            );
        }

        #region IOnAudioFocusChangeListener implementation

        /// <summary>
        /// Audio focus changes do not pause or stop the beep.
        /// </summary>
        public void OnAudioFocusChange (AudioFocus focusChange)
        {
            // Do nothing
        }

        #endregion
    }
}
