// Stand-in for the PushSharp.Client binding (GCM push registration and delivery). There is no
// push service: registering makes a registration id locally (a GUID) and hands it, as GCM would,
// to the app's PushHandlerBroadcastReceiverBase<T> receiver, which starts its PushHandlerServiceBase
// service; the host's `push key=value ...` command calls PushClient.DeliverMessage, which hands
// the message the same way (a RECEIVE intent whose extras are the pairs).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace PushSharp.Client
{
    public static class PushClient
    {
        internal const string ActionRegistration = "com.google.android.c2dm.intent.REGISTRATION";
        internal const string ActionReceive = "com.google.android.c2dm.intent.RECEIVE";

        // The id this installation is registered under, or null.
        public static string RegistrationId { get; private set; }

        public static void Register(Context context, params string[] senderIds)
        {
            if (RegistrationId == null)
                RegistrationId = Guid.NewGuid().ToString("N");
            var intent = new Intent(ActionRegistration);
            intent.PutExtra("registration_id", RegistrationId);
            Broadcast(context, intent);
        }

        public static void UnRegister(Context context)
        {
            if (RegistrationId == null)
                return;
            var intent = new Intent(ActionRegistration);
            intent.PutExtra("unregistered", RegistrationId);
            RegistrationId = null;
            Broadcast(context, intent);
        }

        // The host's hook for `push key=value ...`: delivers a message with these extras, as GCM
        // would. False when the app is not registered (GCM would not deliver it).
        public static bool DeliverMessage(Context context, IDictionary<string, string> data)
        {
            if (RegistrationId == null)
                return false;
            var intent = new Intent(ActionReceive);
            foreach (var pair in data)
                intent.PutExtra(pair.Key, pair.Value);
            Broadcast(context, intent);
            return true;
        }

        // GCM's broadcast reaches the app's receiver declared for it in the manifest, i.e. the
        // subclass of PushHandlerBroadcastReceiverBase<T>.
        static void Broadcast(Context context, Intent intent)
        {
            var receivers = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .Where(t => !t.IsAbstract && IsPushReceiver(t));
            foreach (var type in receivers)
                ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(context, intent);
        }

        static bool IsPushReceiver(Type t)
        {
            for (var b = t.BaseType; b != null; b = b.BaseType)
                if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(PushHandlerBroadcastReceiverBase<>))
                    return true;
            return false;
        }
    }

    public abstract class PushHandlerBroadcastReceiverBase<TIntentService> : BroadcastReceiver
        where TIntentService : PushHandlerServiceBase
    {
        // Passes the GCM intent on to the handler service, as the real receiver does.
        public override void OnReceive(Context context, Intent intent)
        {
            var service = new Intent(context, typeof(TIntentService));
            service.SetAction(intent.Action);
            service.PutExtras(intent);
            context.StartService(service);
        }
    }

    public abstract class PushHandlerServiceBase : IntentService
    {
        protected PushHandlerServiceBase(params string[] senderIds)
        {
        }

        protected override void OnHandleIntent(Intent intent)
        {
            if (intent.Action == PushClient.ActionReceive)
            {
                OnMessage(this, intent);
                return;
            }
            if (intent.GetStringExtra("unregistered") != null)
                OnUnRegistered(this, intent.GetStringExtra("unregistered"));
            else
                OnRegistered(this, intent.GetStringExtra("registration_id"));
        }

        protected abstract void OnRegistered(Context context, string registrationId);

        protected abstract void OnUnRegistered(Context context, string registrationId);

        protected abstract void OnMessage(Context context, Intent intent);

        protected abstract void OnError(Context context, string errorId);

        protected virtual bool OnRecoverableError(Context context, string errorId)
        {
            return true;
        }
    }
}
