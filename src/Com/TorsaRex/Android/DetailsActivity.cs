/*
 * Hosts a device's details fragment on phones, while ShowDetailsFragment picks between this
 * activity and a drawer pane on tablets. The device is found by the ID passed in the intent. The
 * activity closes when that device is gone or removed, or when its installation's hub reports a
 * status other than Ok. Back and the Up button both go to the fragment first, and device value
 * changes not made by the user are passed on to it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Views;
using System;
using System.Linq;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.Model;
using Fragment = Android.Support.V4.App.Fragment;

namespace Com.TorsaRex.Android
{
    [Activity(Label = "DetailsActivity", WindowSoftInputMode = SoftInput.AdjustNothing)]
    public class DetailsActivity : AbsPushReceiverActivity
    {
        private const string FragmentName = "torsarex.android.DetailsActivity.FRAGMENT_NAME";
        private Device device;


        /// <summary>
        /// The context must be an AppCompatActivity. A layout with both a drawer and a content pane
        /// puts the fragment in that pane and opens the right-hand drawer; otherwise the device ID
        /// and fragment class name go into an intent that OnCreate reads back.
        /// </summary>
        public static void ShowDetailsFragment(Context context, Device device, Type fragmentType)
        {
            var activity = (AppCompatActivity) context;
            var drawer = activity.FindViewById<DrawerLayout>(Resource.Id.fragment_drawer);
            var content = activity.FindViewById(Resource.Id.fragment_content);

            // Tablet
            if (drawer != null && content != null)
            {
                var f = Fragment.Instantiate(context, Java.Lang.Class.FromType(fragmentType).Name, DetailsFragment.CreateArguments(device));
                activity.SupportFragmentManager.BeginTransaction().Replace(Resource.Id.fragment_content, f).Commit();
                drawer.OpenDrawer((int)GravityFlags.Right);
            }
            // Phone
            else
            {
                var i = new Intent(context, typeof(DetailsActivity));
                i.PutExtra("torsarex.android.DetailsFragment.EXTRA_DEVICEID", device.ID);
                i.PutExtra(FragmentName, Java.Lang.Class.FromType(fragmentType).Name);
                context.StartActivity(i);
            }
        }



        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            device = Storage.GetDevice(Storage.InstallationID, Intent.GetLongExtra("torsarex.android.DetailsFragment.EXTRA_DEVICEID", 0));
            if (device == null)
            {
                Finish();
            }

            SetContentView(Resource.Layout.activity_details);

            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // On recreation the fragment manager restores the fragment itself, so it is added only
            // on a first start.
            if (bundle == null)
            {
                var f = Fragment.Instantiate(this, Intent.GetStringExtra(FragmentName), DetailsFragment.CreateArguments(device));
                SupportFragmentManager.BeginTransaction().Add(Resource.Id.container, f).Commit();
            }
        }
        protected override void OnResume()
        {
            base.OnResume();

            // Reloaded on every resume so that a device deleted while the activity was paused
            // closes it.
            device = Storage.GetDevice(Storage.InstallationID, Intent.GetLongExtra("torsarex.android.DetailsFragment.EXTRA_DEVICEID", 0));
            if (device == null)
            {
                Finish();
                return;
            }
        }


        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch ((int)item.ItemId)
            {
                // The Up arrow is treated as Back so the fragment can handle it first.
                case global::Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }
        public override void OnBackPressed()
        {
            var basefragment = SupportFragmentManager.FindFragmentById(Resource.Id.container) as DetailsFragment;
            // The fragment returns true when it has consumed Back; only otherwise does the
            // activity close.
            if (!basefragment.OnBackPressed())
            {
                base.OnBackPressed();
            }
        }
        public override void OnDeviceValueChanged(bool byUser, Device device, ValueLogType type, double value)
        {
            // Only changes with byUser false reach the fragment; user-made changes are dropped
            // here.
            if (!byUser)
            {
                var basefragment = SupportFragmentManager.FindFragmentById(Resource.Id.container) as DetailsFragment;
                basefragment.OnDeviceValueChanged(byUser, device, type, value);
            }
        }
        public override void OnDeviceRemoved(long instId, long[] deviceIds)
        {
            if (deviceIds.Contains(device.ID))
            {
                Finish();
            }
        }
        public override void OnDevicesUpdated(bool devicesAdded) { }
        /// <summary>
        /// Only a non-Ok status for the current installation closes the screen, after a toast
        /// saying the hub is offline.
        /// </summary>
        public override void OnCoreStatusChanged(long instId, string instName, CoreStatus status)
        {
            if (instId == Storage.InstallationID && status != CoreStatus.Ok)
            {
                global::Android.Widget.Toast.MakeText(this, GetText(Resource.String.main_hub_offline), global::Android.Widget.ToastLength.Long).Show();
                Finish();
            }
        }
    }
}
