/*
 * Connects the app to Google Cloud Messaging through the PushSharp client. PushService.Register
 * starts registration, and the receiver hands GCM broadcasts to PushHandlerService. That service
 * stores the registration id, reports the device to the server and clears the id on
 * unregistration. For each message it dispatches on the type extra to a plain notification, the
 * delayed core-offline notification, the alarm service or a new-devices broadcast. PushService
 * also holds the extra keys and broadcast names shared with CoreStatusReceiver.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Util;
using Com.TorsaRex.Android;
using Newtonsoft.Json;
using PushSharp.Client;
using TorsaRex.Commons;
using TorsaRex.Core.Lib;

namespace Com.TorsaRex.Android.Utils
{
    /// <summary>
    /// Only senders holding the C2DM send permission can deliver here; the three filters cover
    /// messages, registration results and retries.
    /// </summary>
    [BroadcastReceiver(Permission="com.google.android.c2dm.permission.SEND")]
    [IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" }, Categories=new[] { "com.torsarex.android" })]
    [IntentFilter(new[] { "com.google.android.c2dm.intent.REGISTRATION" }, Categories =new []{"com.torsarex.android"})]
    [IntentFilter(new[] { "com.google.android.gcm.intent.RETRY" }, Categories = new[] { "com.torsarex.android" })]
    public class PushHandlerBroadcastReceiver : PushHandlerBroadcastReceiverBase<PushHandlerService>
    {
        // Used both by the service base and by PushService.Register.
        public static string[] SENDER_IDS = new string[] {"YOUR_GCM_SENDER_ID"};
    }

    [Service]
    public class PushHandlerService : PushHandlerServiceBase
    {
        public PushHandlerService () : base (PushHandlerBroadcastReceiver.SENDER_IDS)
        {
        }

        protected override void OnRegistered (Context context, string registrationId)
        {
            // Stored before the server call, so it is kept even if the post fails.
            Storage.PushRegistrationId = registrationId;
            var api = new Api(Api.Command.MobileDevice);
            
            // Posts the device with its push id and platform; a 201 reply carries the server's
            // device id in a header.
            api.PostAsync(App.DeviceId, response =>
            {
                if (response.Code == 201)
                {
                    long id;
                    // NumberStyles.None accepts digits only, so a signed or padded header value
                    // leaves MobileDeviceId unchanged.
                    if (!string.IsNullOrEmpty(response.Headers["X-TorsaRex-MobileDeviceId"]) &&
                        long.TryParse(response.Headers["X-TorsaRex-MobileDeviceId"], NumberStyles.None, 
                            CultureInfo.InvariantCulture, out id))
                    {
                        Storage.MobileDeviceId = id;
                    }
                }
            }, 
                "push-id", Storage.PushRegistrationId, 
                "platform", "Android");
        }

        protected override void OnUnRegistered(Context context, string registrationId)
        {
            // Only the registration id is cleared here; PushService.UnRegister resets
            // MobileDeviceId itself.
            Storage.PushRegistrationId = string.Empty;
        }

        protected override void OnMessage(Context context, Intent  intent)
        {
            // Messages without extras are ignored, and any parse or lookup failure below is caught
            // and logged.
            if (intent != null && intent.Extras != null)
            {
                try 
                {
                    var type = intent.GetStringExtra(PushService.KeyType);

                    if (type == PushService.KeyNotify)
                    {
                        CreateNotification(intent.GetStringExtra(PushService.KeyTitle),
                            intent.GetStringExtra(PushService.KeyDesc));
                        return;
                    }

                    if (type == PushService.KeyCoreStatus)
                    {
                        var title = intent.GetStringExtra(PushService.KeyTitle);
                        // A missing or non-numeric value throws here, skipping both the alarm
                        // change and the broadcast.
                        var value = int.Parse(intent.GetStringExtra(PushService.KeyValue), CultureInfo.InvariantCulture);

                        // A positive value schedules the offline notification two hours on,
                        // replacing any pending one; zero or less cancels it and removes a shown
                        // one.
                        if (value > 0)
                            CoreStatusReceiver.PostponeCoreNotification(context, intent);
                        else
                        {
                            CoreStatusReceiver.CancelCoreNotification(context, intent);
                            // The title is the tag CoreStatusReceiver used when posting, so this
                            // cancel matches that notification.
                            DeleteNotification(CoreStatusReceiver.CoreStatusNotifyId, title);
                        }

                        long id;
                        // Parsed with NumberStyles.None, so an id such as "-3" sends no broadcast,
                        // though CoreStatusReceiver's NumberStyles.Integer still accepts it for
                        // the alarm.
                        if (long.TryParse(intent.GetStringExtra(PushService.KeyId), NumberStyles.None, 
                            CultureInfo.InvariantCulture, out id))
                            App.SendBroadcastCoreStatus(context, id, title, value);

                        return;
                    }

                    if (type == PushService.KeyAlarm)
                    {
                        // A bad id throws here and is caught below.
                        var alarmId = long.Parse(intent.GetStringExtra(PushService.KeyId), CultureInfo.InvariantCulture);
                        var alarmData = intent.GetStringExtra(PushService.KeyData);
                        global::Com.TorsaRex.Android.AlarmService.HandleMessage(context, alarmId, alarmData);
                        return;
                    }

                    if (type == PushService.KeyNewDevices)
                    {
                        // The data must be a JSON object whose "ids" key holds a number array,
                        // e.g. {"ids":[4,7]}; a missing key throws KeyNotFoundException.
                        var ids = JsonConvert.DeserializeObject<Dictionary<string, long[]>>(intent.GetStringExtra(PushService.KeyData))["ids"];

                        long id;
                        if (long.TryParse(intent.GetStringExtra(PushService.KeyId), NumberStyles.None, 
                            CultureInfo.InvariantCulture, out id))
                            App.SendBroadcastNewDevices(context, id, ids);
                    }
                }
                catch (Exception ex)
                {
                    this.GetApp().Log(global::TorsaRex.Core.Lib.Model.LogLevel.Error, "Error receiving GCM message: " + ex.Message);
                }
            }
        }

        protected override bool OnRecoverableError(Context context, string errorId)
        {
            Log.Warn("TorsaRex PushHandlerService", "OnRecoverableError: " + errorId);
            // The base class decides the return value; this only adds a log line.
            return base.OnRecoverableError(context, errorId);
        }

        protected override void OnError(Context context, string errorId)
        {
            Log.Error("TorsaRex PushHandlerService", "OnError: " + errorId);
        }

        void CreateNotification(string title, string desc)
        {
            // Identical title and text hash to the same id and replace each other, while different
            // messages stack.
            var notifyId = (title + desc).GetHashCode();

            CoreStatusReceiver.CreateNotification(this, notifyId, title, title, desc);
        }

        void DeleteNotification(int notifyId, string tag)
        {
			var notificationManager = GetSystemService(NotificationService) as global::Android.App.NotificationManager;

            // A null tag cancels the untagged notification with this id; otherwise both tag and id
            // must match.
            if(tag == null)
                notificationManager.Cancel(notifyId);
            else
                notificationManager.Cancel(tag, notifyId);
        }
    }


    public class PushService
    {
        public const string BroadCastCoreStatus = "torsarex.android.pushbroadcast.coreStatus";
        public const string BroadCastNewDevices = "torsarex.android.pushbroadcast.newDevices";

        public const string KeyType = "type";
        public const string KeyNotify = "notify";
        public const string KeyCoreStatus = "coreStatus";
        public const string KeyAlarm = "alarm";
        public const string KeyNewDevices = "newDevices";
        public const string KeyData = "data";
        public const string KeyId = "id";
        public const string KeyValue = "value";
        public const string KeyTitle = "title";
        public const string KeyDesc = "desc";

        public static void Register()
        {
            // Completes asynchronously through OnRegistered.
            PushClient.Register(global::Android.App.Application.Context, PushHandlerBroadcastReceiver.SENDER_IDS);
        }

        public static void UnRegister()
        {
            // Resets the device id and fires the server delete without checking its response, then
            // starts GCM unregistration.
            Storage.MobileDeviceId = 0;
            new Api(Api.Command.MobileDevice).DeleteAsync(App.DeviceId, response => { });
            PushClient.UnRegister(global::Android.App.Application.Context);
        }
    }
}
