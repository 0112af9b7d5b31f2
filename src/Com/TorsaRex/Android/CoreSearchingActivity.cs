/*
 * Waits for the user's installation core to show up, using a server check plus live core-status
 * broadcasts. On resume, the receiver is registered and CheckCore runs. Both paths store the
 * status and set CoreFinded to whether the status differs from NeverInitialized; CoreFinded
 * switches the panels and the finish button. The receiver is unregistered on pause. OnFinish
 * returns Ok to the caller.
 */
using System;

using Android.App;
using Android.Content;
using Android.Widget;
using Android.Views;
using Android.OS;
using Java.Interop;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.Model;

namespace Com.TorsaRex.Android
{
	[Activity(Label = "@string/core_searching_header")]
    public class CoreSearchingActivity : AbsSignOutActivity
	{
        /// <summary>
        /// Acts only on broadcasts whose id equals the installation id held in Storage; all other
        /// broadcasts are ignored.
        /// </summary>
        class PushReceiver : BroadcastReceiver
        {
            CoreSearchingActivity searchActivity;

            public PushReceiver(CoreSearchingActivity searchActivity)
            {
                this.searchActivity = searchActivity;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                if (intent.Action == "torsarex.android.pushbroadcast.coreStatus")
                {
                    long id = intent.GetLongExtra ("id", 0);
                    CoreStatus status = (CoreStatus)intent.GetIntExtra ("value", 0);
                    if (id == global::TorsaRex.Commons.Storage.InstallationID)
                    {
                        Storage.SetCoreStatus (id, status);
                        searchActivity.CoreFinded = status != CoreStatus.NeverInitialized;
                    }
                }
            }
        }

        CoreSearchingActivity.PushReceiver pushReceiver;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate (bundle);

			SetContentView (Resource.Layout.core_searching);
			SupportActionBar.SetDisplayHomeAsUpEnabled (true);

			CoreFinded = false;

            pushReceiver = new CoreSearchingActivity.PushReceiver (this);
		}

        protected override void OnResume()
        {
            base.OnResume ();

            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
                RegisterReceiver (pushReceiver, new IntentFilter ("torsarex.android.pushbroadcast.coreStatus"), ReceiverFlags.NotExported);
            else
                RegisterReceiver (pushReceiver, new IntentFilter ("torsarex.android.pushbroadcast.coreStatus"));
            CheckCore ();
        }

        protected override void OnPause()
        {
            base.OnPause ();

            UnregisterReceiver (pushReceiver);
        }

        /// <summary>
        /// The setter ignores its value, so signing out from this screen changes no progress views.
        /// </summary>
        protected override bool ShowProgress
        {
            set {}
        }

		void CheckCore()
		{
			long instId = global::TorsaRex.Commons.Storage.InstallationID;
            new global::TorsaRex.Core.Lib.Api (global::TorsaRex.Core.Lib.Api.Command.Installations).GetAsync (instId.ToString(), response => 
                {
                    // Integer division accepts any 2xx code: 204 / 100 is 2. A 404 gives 4, so the
                    // response text is shown instead.
                    if (response.Code / 100 == 2)
                    {
                        Storage.PutDevices (response.Content);
                        // The status is read back from Storage after storing the response, not
                        // taken from the response directly.
                        CoreFinded = Storage.GetCoreStatus(instId) != CoreStatus.NeverInitialized;
                    }
                    else
                    {
                        Toast.MakeText (this, response.Content, ToastLength.Long).Show ();
                    }
                });
		}

		/// <summary>
		/// Write-only. True shows the not-registered panel and the try-again progress, hides the
		/// search panel and the try-again text, and enables finish. False does the reverse.
		/// </summary>
		bool CoreFinded
		{
			set {
				FindViewById (Resource.Id.panel_core_not_registered).Visibility = value ? ViewStates.Visible : ViewStates.Gone;
				FindViewById (Resource.Id.panel_search).Visibility = value ? ViewStates.Gone : ViewStates.Visible;
				FindViewById (Resource.Id.text_try_again).Visibility = value ? ViewStates.Gone : ViewStates.Visible;
				FindViewById (Resource.Id.try_again_progress).Visibility = value ? ViewStates.Visible : ViewStates.Gone;
				FindViewById (Resource.Id.btn_finish).Enabled = value;
			}
		}

		[Export]
		public void OnFinish(View v)
		{
			SetResult (global::Android.App.Result.Ok);
			Finish ();
		}

		/// <summary>
		/// The home arrow enabled in OnCreate behaves like Back.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
			case global::Android.Resource.Id.Home:
				OnBackPressed();
				return true;
			}
			return base.OnOptionsItemSelected(item);
		}
	}
}
