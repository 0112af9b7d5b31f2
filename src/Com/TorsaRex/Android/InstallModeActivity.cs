using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.Model;
using Newtonsoft.Json;
using Android.Support.V7.App;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Com.TorsaRex.Android
{
    /// <summary>
    /// Activity displaying the Install mode.
    /// </summary>
    [Activity(Label = "@string/installMode_title")]
    public class InstallModeActivity: AbsGoogleAnalyticsActivity
    {
        /// <summary>
        /// The name of the Extra containing the duration of the install mode in seconds.
        /// </summary>
        public const string ExtraDuration = "com.torsarex.android.EXTRA_DURATION";

        /// <summary>
        /// Name of the extra storing the start time of this install mode.
        /// </summary>
        private const string KeyStartTime = "startTime";
        /// <summary>
        /// Name of the extra storing the list of found devices.
        /// </summary>
        private const string KeyList = "list";
        /// <summary>
        /// Name of the extra storing <see cref="addToDashboardDialogShown"/>.
        /// </summary>
        private const string KeyAddToDashboardDialog = "addToDashboardDialogShown";

        /// <summary>
        /// <see cref="BroadcastReceiver"/> handling new-devices push message.
        /// </summary>
        private NewDevicesReceiver pushReceiver;

        /// <summary>
        /// List of new devices.
        /// </summary>
        private List<Device> devices;

        /// <summary>
        /// <see cref="ListAdapter"/> for <see cref="devices"/>.
        /// </summary>
        private NewDevicesAdapter adapter;

        /// <summary>
        /// Time when the install mode has been activated.
        /// </summary>
        private DateTime startTime;

        /// <summary>
        /// <see cref="CountDownTimer"/> for displaying the progress dialog.
        /// </summary>
        private CountDownTimer timer;

        /// <summary>
        /// <see cref="ProgressBar"/> displaying the progressbar.
        /// </summary>
        private ProgressBar progressBar;

        /// <summary>
        /// True when the add-devices-to-dashboard dialog has already been shown.
        /// </summary>
        private bool addToDashboardDialogShown;

        /// <summary>
        /// Called when the activity is starting.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (App.IsTablet(this)) {
                // Hide statusbar
                var window = this.Window;
                window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
            }

            SetContentView(Resource.Layout.install_mode);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            pushReceiver = new NewDevicesReceiver(this);
            devices = new List<Device>();
            // After recreation the devices found so far are rebuilt from their saved IDs; any ID
            // that no longer maps to a stored device is dropped.
            if (bundle!=null && bundle.ContainsKey(KeyList))
                devices.AddRange(
                    from id in bundle.GetLongArray(KeyList)
                    select global::TorsaRex.Commons.Storage.GetDevice(global::TorsaRex.Commons.Storage.InstallationID, id)
                    into d where d!=null select d);
            // The flag is restored so that the add-to-dashboard question is not asked a second
            // time after rotation.
            if (bundle!=null) {
                addToDashboardDialogShown = bundle.GetBoolean(KeyAddToDashboardDialog);
            }
            adapter = new NewDevicesAdapter(devices);
            var list = FindViewById<ListView>(global::Android.Resource.Id.List);
            list.ItemClick += list_ItemClick;
            list.Adapter = adapter;

            // The original start time is restored so the progress keeps counting from activation
            // and does not start over on recreation.
            if (bundle!=null && bundle.ContainsKey(KeyStartTime))
                startTime = global::TorsaRex.Core.Lib.Utils.UtcFromOADate(bundle.GetDouble(KeyStartTime));
            else
                startTime = DateTime.UtcNow;
            SetupTimer();
        }

        /// <summary>
        /// Called to retrieve any needed state from this <see cref="Activity"/>.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // DateTime cannot be put in a Bundle directly, so it is stored as an OLE Automation
            // date double and read back in OnCreate.
            outState.PutDouble(KeyStartTime, startTime.ToOADate());
            // Only the device IDs are saved; OnCreate reloads the full devices from storage.
            outState.PutLongArray(KeyList, (from d in devices select d.ID).ToArray());
            outState.PutBoolean(KeyAddToDashboardDialog, addToDashboardDialogShown);
        }

        /// <summary>
        /// Called when the activity is starting.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();

            // The receiver is active only between OnStart and OnStop, so devices pushed while the
            // activity is not visible are not added to the list.
            RegisterReceiver(pushReceiver,
                new IntentFilter("torsarex.android.pushbroadcast.newDevices"));
        }

        /// <summary>
        /// Called when the activity is finished.
        /// </summary>
        protected override void OnStop()
        {
            base.OnStop();

            UnregisterReceiver(pushReceiver);
        }

        /// <summary>
        /// Called when the activity is finished.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (timer != null)
                timer.Cancel();

            // The server is told to turn install mode off only when the activity is really
            // closing; a configuration change also destroys the activity, and in that case install
            // mode must keep running.
            if (IsFinishing)
                new Api(Api.Command.Installations, null)
                    .PutAsync(global::TorsaRex.Commons.Storage.InstallationID.ToInvariantString(), DummyNoContextResponseHandler,
                        "action", "install-mode", "activate", 0, "duration", 0, "mobile-device-ids", "[]");
            
        }
        
        
        /// <summary>
        /// Called when the back button has been pressed.
        /// </summary>
        public override void OnBackPressed()
        {
            // When the add-to-dashboard dialog is shown, the activity closes from the dialog's
            // buttons, so the default back handling is skipped.
            if (!ShowAddToDashboardDialog(true))
                base.OnBackPressed();
        }

        /// <summary>
        /// Handler not doing anything.
        /// </summary>
        private static void DummyNoContextResponseHandler(Api.Response unused)
        {
        }
        
        /// <summary>
        /// Called when an options menu is to be displayed.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.install_mode, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Called when an options item is clicked.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The Up button goes through OnBackPressed so that it also triggers the
            // add-to-dashboard dialog. It does not return here, so the call then falls through to
            // the checks below.
            if (item.ItemId == global::Android.Resource.Id.Home) {
                OnBackPressed();
            }

            if (item.ItemId == Resource.Id.action_again) {
               // Install mode is started again for the same duration this activity was opened
               // with.
               long duration = Intent.GetLongExtra(ExtraDuration,0);
                new Api(Api.Command.Installations)
                    .PutAsync(global::TorsaRex.Commons.Storage.InstallationID.ToInvariantString(), r => 
                        {
                            // 202 means the server accepted the request; only then do the progress
                            // and the timer start again from now.
                            if (r.Code == 202) {
                                startTime = DateTime.UtcNow;
                                SetupTimer();
                                return;
                            }
                
                            // 409 is shown as the localized blocked message; any other failure
                            // shows the raw response body.
                            Toast.MakeText(this, r.Code==409 ? Application.Context.Resources.GetText(Resource.String.installMode_blocked) : r.Content,
                                ToastLength.Long).Show();
                        }, 
                        "action", "install-mode", "activate", 1, "duration", duration, "mobile-device-ids",string.Format("[{0}]",global::TorsaRex.Commons.Storage.MobileDeviceId.ToInvariantString()));

                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Starts the refresh timer.
        /// </summary>
        private void SetupTimer()
        {
            // Without a duration extra the duration is zero, so the progress bar stays hidden and
            // no timer starts.
            var duration = TimeSpan.FromSeconds(Intent.GetLongExtra(ExtraDuration, 0));
            var passed = DateTime.UtcNow - startTime;


            if (passed<duration) {
                progressBar.Visibility = ViewStates.Visible;
                // The progress is in ten-thousandths, which assumes a ProgressBar maximum of
                // 10000. For example, 15 s passed of 30 s gives 5000.
                progressBar.Progress = (int)((DateTime.UtcNow-startTime).TotalSeconds * 10000 / duration.TotalSeconds);

                // A running timer is cancelled first so that two timers never update the bar at
                // the same time.
                if (timer != null)
                    timer.Cancel();
                // The timer counts down only the time that remains, but it also gets the time
                // already passed so its percentage matches the one set above.
                timer = new NewDevicesTimer(this, passed, duration - passed);
                timer.Start();
            }
            else {
                progressBar.Visibility = ViewStates.Invisible;
            }
        }

        /// <summary>
        /// <see cref="ListView.ItemClick"/> handler. Let the user to rename devices.
        /// </summary>
        private void list_ItemClick (object sender, AdapterView.ItemClickEventArgs e)
        {
            // The device is read again from storage by the row ID, which is the device ID because
            // the adapter reports stable IDs.
            var dev = global::TorsaRex.Commons.Storage.GetDevice(global::TorsaRex.Commons.Storage.InstallationID, e.Id);
            if (dev == null)
                return;
            
            var dialogView = LayoutInflater.From(this).Inflate(Resource.Layout.add_device_dialog, null);
            var edit = dialogView.FindViewById<EditText>(global::Android.Resource.Id.Text1);
            edit.Text = dev.Name;
            new AlertDialog.Builder(this)
                .SetTitle(Resource.String.installMode_deviceRename)
                .SetView(dialogView)
                .SetPositiveButton(Resource.String.rename, (EventHandler<DialogClickEventArgs>)((s, args)  => {
                        dev.Name = edit.Text;
                        // The name is saved locally and shown in the row before the server
                        // answers, and it is not undone if the PATCH fails.
                        global::TorsaRex.Commons.Storage.PutDeviceName(global::TorsaRex.Commons.Storage.InstallationID, dev.ID, dev.Name);
                        e.View.FindViewById<TextView>(Resource.Id.name).Text = dev.Name;
                        new Api(Api.Command.Devices).PatchAsync(null, r => {
                            if (r.Code != 204)
                                Toast.MakeText(this, r.Code==409 ? Application.Context.Resources.GetText(Resource.String.installMode_blocked) : r.Content,
                                    ToastLength.Long).Show();
                        }, dev);
                }))
                .SetNeutralButton(Resource.String.dlg_cancel, (IDialogInterfaceOnClickListener)null)
                .Show();
        }
        
        /// <summary>
        /// Called when new devices are found. Display new devices in the list.
        /// </summary>
        internal void OnNewDevices(long[] deviceIds)
        {
            // The pushed IDs are sent as a JSON array, and the server returns an installation that
            // contains only those devices.
            var param = JsonConvert.SerializeObject(deviceIds);
            new Api(Api.Command.Installations)
                .GetAsync(global::TorsaRex.Commons.Storage.InstallationID.ToInvariantString(), r => {
                    if (r.Code == 200) {
                        try {
                            var newValues = JsonConvert.DeserializeObject<global::TorsaRex.Core.Lib.Model.Installation>(
                                                r.Content);
                            // The installation in the response is merged into storage; it does not
                            // replace what is stored.
                            global::TorsaRex.Commons.Storage.PutDevicesIncrementally(newValues);
                            // Devices are appended without a duplicate check, so the same ID
                            // pushed twice appears twice in the list.
                            devices.AddRange(newValues.Devices);
                            adapter.NotifyDataSetChanged();
                        }
                        catch {
                        }
                    }
                }, "deviceIds", param);
        }

        /// <summary>
        /// Adapter for the list of newly (added in installation mode) devices.
        /// </summary>
        private class NewDevicesAdapter: BaseAdapter<Device> 
        {
            /// <summary>
            /// Resource ID of the first icon drawable; the icons follow in the order of the icon enumeration.
            /// </summary>
            private const int FirstIconDrawable = Resource.Drawable.icon_small_smartrule00;

            /// <summary>
            /// List of new devices.
            /// </summary>
            private List<Device> devices;
            /// <summary>
            /// Initializes a new instance of the <see cref="NewDevicesAdapter"/> class.
            /// </summary>
            /// <param name="devices">List of new devices.</param>
            public NewDevicesAdapter(List<Device> devices)
            {
                this.devices = devices;
            }

            /// <summary>
            /// Gets the <see cref="Device"/> at the specified position.
            /// </summary>
            public override Device this[int position] {
                get { return devices[position];}
            }

            /// <summary>
            /// Gets the number of devices in the adapter.
            /// </summary>
            public override int Count {
                get { return devices.Count; }
            }

            /// <summary>
            /// Gets the ID of the device at the specified position.
            /// </summary>
            public override long GetItemId(int position)
            {
                // HasStableIds is true, so the device ID must identify the row; it is also used as
                // e.Id in list_ItemClick.
                return devices[position].ID;
            }

            /// <summary>
            /// If <c>GetItemId</c> returns for two items the same value, then this getter return <c>true</c>, else <c>false</c>.
            /// </summary>
            public override bool HasStableIds {
                get {
                    return true;
                }
            }

            /// <summary>
            /// Gets the view of an item.
            /// </summary>
            public override View GetView (int position, View convertView, ViewGroup parent)
            {
                if (convertView==null)
                    convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.newdevice, parent, false);

                Device device = devices[position];
                // The icon resource uses the same offset scheme as in AllSmartRulesActivity: the
                // first icon ID plus the Icon value.
                convertView.FindViewById<ImageView>(Resource.Id.icon).SetImageResource(FirstIconDrawable + (int)device.Icon);
                convertView.FindViewById<TextView>(Resource.Id.name).Text = device.Name;
                convertView.FindViewById<TextView>(Resource.Id.zone).Text = device.ZoneName;
                convertView.FindViewById<TextView>(Resource.Id.serialnumber).Text = device.SerialNumber;
                
                return convertView;
            }
        }
        

        /// <summary>
        /// <see cref="BroadcastReceiver"/> that is called when new devices are pushed.
        /// </summary>
        private class NewDevicesReceiver: BroadcastReceiver
        {
            /// <summary>
            /// The <see cref="InstallModeActivity"/>.
            /// </summary>
            private InstallModeActivity act;

            /// <summary>
            /// Initializes a new instance of the <see cref="Com.TorsaRex.Android.InstallModeActivity.NewDevicesReceiver"/> class.
            /// </summary>
            public NewDevicesReceiver(InstallModeActivity act)
            {
                this.act = act;
            }

            /// <summary>
            /// Passes the new devices of the current installation to the activity.
            /// </summary>
            public override void OnReceive (Context context, Intent intent)
            {
                // An intent of any other action is ignored, even though the receiver is registered
                // for this one only.
                if (intent.Action == "torsarex.android.pushbroadcast.newDevices") {
                    var id = intent.GetLongExtra("id", 0);
                    var value = intent.GetLongArrayExtra("value");
                    // Pushes for any other installation are ignored.
                    if (id == global::TorsaRex.Commons.Storage.InstallationID) {
                        act.OnNewDevices(value);
                    }
                }
            }
        }
        
        /// <summary>
        /// <see cref="CountDownTimer"/> handling updating the progress.
        /// </summary>
        private class NewDevicesTimer: CountDownTimer {
            /// <summary>
            /// Time since activation.
            /// </summary>
            private long passedMillis;
            /// <summary>
            /// Duration of activation.
            /// </summary>
            private long durationMillis;
            /// <summary>
            /// Activity.
            /// </summary>
            private InstallModeActivity act;

            /// <summary>
            /// The timer fires every 100 ms for the remaining time only.
            /// </summary>
            public NewDevicesTimer(InstallModeActivity act, TimeSpan passed, TimeSpan duration): base((long)duration.TotalMilliseconds, 100) {
                durationMillis = (long)duration.TotalMilliseconds;
                passedMillis = (long)passed.TotalMilliseconds;

                this.act = act;
            }

            public override void OnTick(long millisUntilFinished)
            {
                // The progress is measured over the whole span, not just the remaining part. For
                // example, 10000 ms passed and 20000 ms remaining with 5000 ms still to go gives
                // 25000 * 10000 / 30000 = 8333.
                long percentage = (passedMillis + durationMillis - millisUntilFinished) * 10000 / (passedMillis + durationMillis);
                act.progressBar.Progress = (int)percentage;
            }

            public override void OnFinish()
            {
                act.progressBar.Visibility = ViewStates.Invisible;
                // When the time runs out the dialog is offered, but the activity is not finished.
                act.ShowAddToDashboardDialog(false);
            }
        }

        /// <summary>
        /// Displays the dialog asking the user whether to add discovered devices to the dashboard.
        /// </summary>
        /// <returns><c>true</c> if the dialog is displayed and <c>false</c> if not</returns>
        public bool ShowAddToDashboardDialog(bool finishActivity)
        {
            // The dialog appears at most once, and only when at least one device was found; in
            // every other case the caller goes on as usual.
            if (!addToDashboardDialogShown && devices.Any()) {
                var dlg = new AlertDialog.Builder(this)
                    .SetTitle(Resource.String.installMode_addToDashboardTitle)
                    .SetMessage(Resources.GetString(Resource.String.installMode_addToDashboardMessage, devices.Count))
                    .SetPositiveButton(global::Android.Resource.String.Yes, (s, args) => {
                        // The new device IDs are added to the list returned by the storage; the
                        // save call receives only the installation ID.
                        var dashboardIds = global::TorsaRex.Commons.Storage.GetDashboardDevices(global::TorsaRex.Commons.Storage.InstallationID);
                        foreach (var dev in devices) {
                            dashboardIds.Add(dev.ID);
                        }
                        global::TorsaRex.Commons.Storage.PutDashboardDevices(global::TorsaRex.Commons.Storage.InstallationID);
                        addToDashboardDialogShown = true;

                        if (finishActivity)
                            Finish();
                    })
                    .SetNegativeButton(global::Android.Resource.String.No, (s, args) => {
                        addToDashboardDialogShown = true;

                        if (finishActivity)
                            Finish();
                    })
                    .SetCancelable(false)
                    .Create();
                dlg.SetCanceledOnTouchOutside(false);
                dlg.Show();
                return true;
            }

            return false;
        }
    }
}
