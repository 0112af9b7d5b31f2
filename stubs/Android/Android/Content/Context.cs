// Stand-in for the Android platform as Xamarin exposes it: Android.Content.Context. Every context
// of the one app shares its resources, preferences, services and receivers (kept by the stand-in).
using System;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Content
{
    /// <summary>
    /// Members hand back one shared set of resources, assets, package manager and system services
    /// for the app, and the start, bind and broadcast calls go to ServiceManager and
    /// BroadcastReceiver. Unlike Android, SetTheme does nothing, and several arguments are ignored:
    /// the file mode, the default styles, and the receiver flags, permission and scheduler.
    /// RegisterReceiver always returns null, never a sticky broadcast.
    /// </summary>
    public abstract class Context : Java.Lang.Object
    {
        public const string AlarmService = "alarm";
        public const string LayoutInflaterService = "layout_inflater";
        public const string NotificationService = "notification";
        public const string PowerService = "power";

        protected Context() { }

        protected Context(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public virtual Context ApplicationContext { get { return StandIn.Application; } }

        public virtual Resources Resources { get { return Resources.App; } }

        public virtual AssetManager Assets { get { return AssetManager.App; } }

        public virtual ContentResolver ContentResolver { get { return ContentResolver.App; } }

        public virtual PackageManager PackageManager { get { return PackageManager.App; } }

        public virtual string PackageName { get { return PackageManager.App.PackageName; } }

        public virtual Looper MainLooper { get { return Looper.MainLooper; } }

        public virtual void SetTheme(int resid) { }

        public string GetString(int resId)
        {
            return Resources.GetString(resId);
        }

        public string GetString(int resId, params Java.Lang.Object[] formatArgs)
        {
            return Resources.GetString(resId, formatArgs);
        }

        public string GetText(int resId)
        {
            return Resources.GetText(resId);
        }

        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes)
        {
            return new TypedArray(Resources, set, attrs);
        }

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case AlarmService: return AlarmManager.Instance;
                case NotificationService: return NotificationManager.Instance;
                case PowerService: return PowerManager.Instance;
                case LayoutInflaterService: return LayoutInflater.From(this);
            }
            return null;
        }

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return SharedPreferences.Get(name);
        }

        public virtual void StartActivity(Intent intent)
        {
            ActivityManager.Start(this as Activity, intent, -1);
        }

        public void StartActivity(System.Type type)
        {
            StartActivity(new Intent(this, type));
        }

        public virtual ComponentName StartService(Intent service)
        {
            return ServiceManager.Start(service);
        }

        public virtual bool BindService(Intent service, IServiceConnection conn, Bind flags)
        {
            return ServiceManager.Bind(service, conn, flags);
        }

        public virtual void UnbindService(IServiceConnection conn)
        {
            ServiceManager.Unbind(conn);
        }

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            BroadcastReceiver.Register(this, receiver, filter);
            return null;
        }

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter, ReceiverFlags flags)
        {
            return RegisterReceiver(receiver, filter);
        }

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter, string broadcastPermission, Handler scheduler)
        {
            return RegisterReceiver(receiver, filter);
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            BroadcastReceiver.Unregister(receiver);
        }

        public virtual void SendBroadcast(Intent intent)
        {
            BroadcastReceiver.Send(this, intent);
        }

        /// <summary>The permission is the app's own, so its receivers all hold it.</summary>
        public virtual void SendBroadcast(Intent intent, string receiverPermission)
        {
            BroadcastReceiver.Send(this, intent);
        }
    }
}
