/*
 * Routes live updates into abstract callbacks that concrete screens implement. A nested receiver
 * turns core-status broadcasts into a Storage update plus OnCoreStatusChanged. Device sync events
 * for changed, removed and updated devices go to the matching abstract methods. Receiver and sync
 * subscriptions are set up in OnStart and undone in OnStop, so updates arrive only while the
 * screen is visible. Touches, keys and resuming report user activity to the device sync.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using TorsaRex.Core.Lib.Model;
using TorsaRex.Commons;

namespace Com.TorsaRex.Android
{
    public abstract class AbsPushReceiverActivity : AbsGoogleAnalyticsActivity
    {
        /// <summary>
        /// Keeps the owning activity so each accepted broadcast can be handed back to it.
        /// </summary>
        class PushReceiver : BroadcastReceiver
        {
            AbsPushReceiverActivity activity;

            public PushReceiver(AbsPushReceiverActivity activity)
            {
                this.activity = activity;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                if (intent.Action == "torsarex.android.pushbroadcast.coreStatus")
                {
                    // A missing id reads as 0, and the check below drops such broadcasts. A
                    // missing value reads as 0 and is cast to whichever CoreStatus has that
                    // number.
                    long id = intent.GetLongExtra ("id", 0);
                    string title = intent.GetStringExtra ("title");
                    CoreStatus status = (CoreStatus)intent.GetIntExtra ("value", 0);
                    if(id != 0)
                    {
                        // Storage is written before the callback runs, so the callback can read
                        // the new status back.
                        global::TorsaRex.Commons.Storage.SetCoreStatus (id, status);
                        activity.OnCoreStatusChanged (id, title, status);
                    }
                }
            }
        }

        PushReceiver pushReceiver;

        public abstract void OnDeviceValueChanged(bool byUser, Device device, ValueLogType type, double value);

        public abstract void OnDeviceRemoved(long instId, long[] deviceId);

        public abstract void OnCoreStatusChanged(long instId, string instName, CoreStatus status);

        public abstract void OnDevicesUpdated(bool devicesAdded);

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate (bundle);

            pushReceiver = new PushReceiver (this);
            Window.SetFormat (Format.Rgba8888);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy ();
            pushReceiver = null;
        }

        protected override void OnStart ()
        {
            base.OnStart ();

            // From Tiramisu on, the receiver is registered as not exported, so broadcasts from
            // other apps do not reach it. Older versions take no flag.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
                RegisterReceiver (pushReceiver, new IntentFilter("torsarex.android.pushbroadcast.coreStatus"), ReceiverFlags.NotExported);
            else
                RegisterReceiver (pushReceiver, new IntentFilter("torsarex.android.pushbroadcast.coreStatus"));

            this.GetDeviceSync().DeviceChanged += deviceSync_DeviceChanged;
            this.GetDeviceSync().DeviceRemoved += deviceSync_DeviceRemoved;
            this.GetDeviceSync().DevicesUpdated += deviceSync_DevicesUpdated;
            this.GetDeviceSync().Start ();
        }

        protected override void OnResume()
        {
            base.OnResume();

            UserActivity ();
        }

        protected override void OnPause()
        {
            base.OnPause ();
        }

        protected override void OnStop ()
        {
            base.OnStop ();

            // This must pair with the registration in OnStart. Android throws when unregistering a
            // receiver that is not registered.
            UnregisterReceiver (pushReceiver);

            // The same handler methods added in OnStart are removed here. Otherwise the sync
            // events would keep calling this activity after it stops.
            this.GetDeviceSync().DeviceChanged -= deviceSync_DeviceChanged;
            this.GetDeviceSync().DeviceRemoved -= deviceSync_DeviceRemoved;
            this.GetDeviceSync().DevicesUpdated -= deviceSync_DevicesUpdated;
            this.GetDeviceSync().Stop ();
        }

        void deviceSync_DeviceChanged(object sender, DeviceChangedEventArgs e)
        {
            // Changes coming from sync are always reported with byUser false.
            OnDeviceValueChanged (false, e.Device, e.ValueType, e.Value);
        }

        void deviceSync_DeviceRemoved(object sender, DeviceRemovedEventArgs e)
        {
            OnDeviceRemoved (e.InstallationId, e.DeviceIds);
        }

        void deviceSync_DevicesUpdated(object sender, DevicesUpdatedEventArgs e)
        {
            OnDevicesUpdated (e.DevicesAdded);
        }

        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            // Every touch counts as user activity, and then the base result is returned unchanged.
            UserActivity ();
            return base.DispatchTouchEvent (ev);
        }

        public override bool DispatchKeyEvent(KeyEvent e)
        {
            UserActivity ();
            return base.DispatchKeyEvent (e);
        }

        void UserActivity()
        {
            this.GetDeviceSync().NotifyUserActive ();
        }
    }
}
