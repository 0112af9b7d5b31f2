/*
 * Runs the dashboard screen for the current installation: a grid of device tiles, a left
 * navigation drawer and a right details drawer. Device lists and smart rules come from Storage and
 * are refreshed from the Api in the background, then shown through DevicesAdapter. Results from
 * background callbacks go back to the UI thread. Push events (value changes, removals, core
 * status) update single tiles or rebuild the grid. While the screen is started, it registers an
 * alarm broadcast receiver and binds to AlarmService, and it unregisters and unbinds both when
 * stopped.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Media;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.TorsaRex.Android;
using Com.TorsaRex.Android.Details;
using Com.TorsaRex.Android.Utils;
using Com.TorsaRex.Android.Views;
using Com.TorsaRex.Android.Widgets;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.Model;
using TorsaRex.Commons;

namespace Com.TorsaRex.Android {
	[Activity(Label = "@string/dashboard", Theme = "@style/TorsaRexTheme.NoActionBar")]
    public class DashboardActivity : AbsPushReceiverActivity, IServiceConnection, SwipeRefreshLayout.IOnRefreshListener {
		/// <summary>
		/// Created in OnCreate, then registered in OnStart and unregistered in OnStop, so it only
		/// receives alarm broadcasts while the screen is started.
		/// </summary>
		private AlarmBroadcastReceiver alarmReceiver;

		private SwipeRefreshLayout refreshLayout;
        private GridView layout;
        private DrawerLayout drawer;
        private DevicesAdapter adapter;
        private NavigationView navigation;
        private bool isAdmin;
		private Toast toast;
        /// <summary>
        /// Maps the item ids of the installation submenu items to installation ids. It stays null
        /// until RefreshNavigationDrawer finds more than one installation, so lookups must check
        /// for null.
        /// </summary>
        private Dictionary<int, long> installationMap;
        /// <summary>
        /// Static, so the notice about arranging tiles shows only once per process and not once per
        /// activity instance.
        /// </summary>
        private static bool dndDialogShown;

		/// <summary>
		/// Intent extra holding the id of a device that has just been added. OnCreate uses it to
		/// start the wait dialog.
		/// </summary>
		public const string ExtraDeviceID = "torsarex.android.DashboardActivity.EXTRA_DEVICEID";

        protected override void OnCreate(Bundle bundle) {
            base.OnCreate(bundle);

			toast = Toast.MakeText(this, string.Empty, ToastLength.Short);

			VolumeControlStream = Stream.Alarm;
            SetContentView(Resource.Layout.DashboardLayout);
    
            if (App.IsTablet(this)) {
                Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
            }

            // A newly added device goes onto the dashboard list, and the list is saved right away.
            // The dialog stays open until OnDeviceValueChanged sees a value for this device ID.
            if (Intent != null && Intent.HasExtra(ExtraDeviceID)) {
				var deviceID = Intent.GetLongExtra(ExtraDeviceID, 0l);
                Intent.RemoveExtra(ExtraDeviceID);

				var dialog = new AddDeviceWaitingDialog { DeviceID = deviceID };
				dialog.Show(this);

                Storage.GetDashboardDevices(Storage.InstallationID).Add(deviceID);
                Storage.PutDashboardDevices(Storage.InstallationID);
            }

            SetSupportActionBar(FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar));
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_drawer);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Subtitle = Storage.InstallationName;

            alarmReceiver = new AlarmBroadcastReceiver(this);

            //***** Navigation Drawer ************************
            drawer = FindViewById<DrawerLayout>(Resource.Id.drawer);
            // By default the right (details) drawer is locked shut, and only the left navigation
            // drawer can be swiped open.
            drawer.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed, (int)GravityFlags.Right);
            drawer.DrawerOpened += HandleDrawerOpened;
            drawer.DrawerClosed += HandleDrawerClosed;

            navigation = FindViewById<NavigationView>(Resource.Id.navigation);
            navigation.Menu.FindItem(Resource.Id.navigation_item_dashboard).SetChecked(true);
            navigation.NavigationItemSelected += NavigationItemSelected;

            navigation.FindViewById<TextView>(Resource.Id.drawerInstallationName).Text = Storage.InstallationName;
            navigation.FindViewById<TextView>(Resource.Id.drawerUsername).Text = Storage.LastUserTriedLoggingIn;

            //***** Admin warning ************************
            isAdmin = Storage.IsAdmin;
            if (isAdmin && !Storage.IsAdminMsgHidden) {
                FindViewById(Resource.Id.AdminNoticeContainer).Visibility = ViewStates.Visible;
            }

            FindViewById<Button>(Resource.Id.admin_notice_button).Click += delegate {
                FindViewById(Resource.Id.AdminNoticeContainer).Visibility = ViewStates.Gone;
                Storage.IsAdminMsgHidden = true;
            };

            //***** List of devices ************************
            refreshLayout = FindViewById<SwipeRefreshLayout>(Resource.Id.RefreshLayoutTiles);
            refreshLayout.SetOnRefreshListener(this);

            layout = FindViewById<GridView>(Resource.Id.DashboardGrid);
            adapter = new DevicesAdapter(this);
            // The adapter starts with an empty device array. Real data arrives from RefreshDevices
            // in OnResume.
            adapter.NotifyDataSetInvalidated();
            layout.Adapter = adapter;

            // Loads the cached smart rules for this installation before any network refresh, so
            // rules are available at once.
            this.GetApp().IFTTT.FromJson(Storage.GetSmartRulesJson(Storage.InstallationID), false);
            // Any status ordered after IsReady counts as down. Setting this shows the warning text
            // and redraws the tiles.
            CoreIsDown = Storage.GetCoreStatus(Storage.InstallationID) > CoreStatus.IsReady;
        }

        protected override void OnRestoreInstanceState(Bundle bundle) {
            base.OnRestoreInstanceState(bundle);

            // If the right drawer is already open on restore, this applies the same lock modes
            // that HandleDrawerOpened sets.
            if (drawer.IsDrawerOpen((int)GravityFlags.Right)) {
                HandleDrawerOpened(this, null);
            }
        }

        private void HandleDrawerOpened(object sender, DrawerLayout.DrawerOpenedEventArgs e) {
            // Whichever drawer is open stays unlocked so it can be swiped shut, and the other one
            // is locked closed. For example, with the right drawer visible, right becomes unlocked
            // and left becomes locked closed.
            drawer.SetDrawerLockMode(DrawerLayout.LockModeUnlocked, drawer.IsDrawerVisible((int)GravityFlags.Right) ? (int)GravityFlags.Right : (int)GravityFlags.Left);
            drawer.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed, drawer.IsDrawerVisible((int)GravityFlags.Right) ? (int)GravityFlags.Left : (int)GravityFlags.Right);
        }

        private void HandleDrawerClosed(object sender, DrawerLayout.DrawerClosedEventArgs e) {
            // Restores the default locks from OnCreate. It then refreshes data and removes the
            // details fragment, so a closed drawer holds no stale details.
            drawer.SetDrawerLockMode(DrawerLayout.LockModeLockedClosed, (int)GravityFlags.Right);
            drawer.SetDrawerLockMode(DrawerLayout.LockModeUnlocked, (int)GravityFlags.Left);

            RefreshDevices(); 
            CoreIsDown = Storage.GetCoreStatus(Storage.InstallationID) > CoreStatus.IsReady;

			var detailsFragment = SupportFragmentManager.FindFragmentById(Resource.Id.details);
			if (detailsFragment != null) {
				SupportFragmentManager.BeginTransaction().Remove(detailsFragment).Commit();
			}
		}

        void NavigationItemSelected(object sender, NavigationView.NavigationItemSelectedEventArgs e) {
            int id = e.MenuItem.ItemId;
            switch (id) {
                case Resource.Id.navigation_item_all:
                    // Each target activity starts 220 ms later. By then CloseDrawers, at the end
                    // of this method, has already begun closing the drawer.
                    new Handler().PostDelayed(() => {
                        StartActivity(new Intent(this, typeof(AllDevicesActivity)));
                    }, 220);
                    break;
                case Resource.Id.navigation_item_rules:
                    new Handler().PostDelayed(() =>
                    {
                        StartActivity(new Intent(this, typeof(AllSmartRulesActivity)));
                    },    220);
                    break;
                case Resource.Id.navigation_item_settings:
                    new Handler().PostDelayed(() => {
                        StartActivity(new Intent(this, typeof(SettingsActivity)));
                    }, 220);
                    break;
                default:
                    long other;
                    // Any other item may be one of the installation entries added by
                    // RefreshNavigationDrawer. Item ids not found in the map are ignored.
                    if (installationMap != null && installationMap.TryGetValue(e.MenuItem.ItemId, out other)) {
                        ChangeInstallations(other);
                    }
                    break;
            }

            drawer.CloseDrawers();
        }

        private void RefreshDevices() {
            // With no cached devices, or no dashboard created yet, the method fetches from the
            // server. Otherwise it only rebuilds the grid from storage on a background task, which
            // then posts to the UI thread.
            if (Storage.GetDevicesById(Storage.InstallationID).Count == 0 || !Storage.IsDashboardCreated()) {
                ReloadDevices();
            } else {
                Task.Factory.StartNew(() => {
                    UpdateDataSet(true);
                });
            }
        }

        override public void OnBackPressed() {
            if (drawer.IsDrawerVisible((int)GravityFlags.Right)) {
				var fragment = SupportFragmentManager.FindFragmentById(Resource.Id.details) as DetailsFragment;
				// The details fragment gets first chance at Back. The drawer closes only when
				// there is no fragment or the fragment did not handle Back.
				if (fragment == null || !fragment.OnBackPressed()) {
					drawer.CloseDrawer((int)GravityFlags.Right);
				}
			}else{
                base.OnBackPressed();
            }
        }

        public void OnRefresh() {
            this.GetDeviceSync().SyncNow();
            ReloadSmartRules();

            // The spinner is cleared right away. The sync and the rules fetch carry on without it.
            refreshLayout.Refreshing = false;
        }

        protected override void OnStart() {
            base.OnStart();
            
            IntentFilter iFilter = new IntentFilter("com.torsarex.android.AlarmService/ACTION_ALARM_MESSAGE");
            iFilter.AddAction("com.torsarex.android.AlarmService/ACTION_ALARM_CANCEL");
            // Only senders holding this permission can deliver alarm broadcasts here. The same two
            // actions are handled in AlarmBroadcastReceiver.
            RegisterReceiver(alarmReceiver, iFilter, "com.torsarex.android.permission.ALARM", null);

            // With Bind.None the service is not created by this call. If binding fails, the alarm
            // banner is hidden.
            if (!BindService(new Intent(this, typeof(AlarmService)), this, Bind.None)) {
                ShowAlarmMessage(false);
            }
        }

        protected override void OnResume() {
            base.OnResume();

            RefreshNavigationDrawer();
            
            // If admin rights changed while the screen was away, RefreshUserMode redoes the
            // notice, menu and grid. It refreshes devices itself, so the else branch is not needed
            // then.
            if (isAdmin != Storage.IsAdmin) {
                RefreshUserMode();
            }else{
                RefreshDevices();
            }

            CoreIsDown = Storage.GetCoreStatus(Storage.InstallationID) > CoreStatus.IsReady;

            // Rules are fetched again once the last successful check is more than five minutes
            // old. For example, with a check at 12:00 UTC, a resume at 12:04 skips the fetch and
            // one at 12:06 reloads.
            if (Storage.GetSmartRulesLastUpdatedTime(Storage.InstallationID) + TimeSpan.FromMinutes(5) < DateTime.UtcNow) {
                ReloadSmartRules();
            }

            // The tile-arranging notice is shown once a run, not on every return to the dashboard.
            if (!dndDialogShown) {
                dndDialogShown = true;
                new global::Android.Support.V7.App.AlertDialog.Builder(this)
                    .SetTitle(Resource.String.dnd_dialog_title)
                    .SetMessage(Resource.String.dnd_dialog_message)
                    .SetPositiveButton(Resource.String.ok, delegate {})
                    .Show();
            }
        }

        protected override void OnStop() {
            base.OnStop();

            UnregisterReceiver(alarmReceiver);
            // Pairs with BindService in OnStart. Every start binds and every stop unbinds.
            UnbindService(this);
        }

        protected override void OnDestroy() {
            base.OnDestroy();

            alarmReceiver = null;
        }

        public void OnServiceConnected(ComponentName name, global::Android.OS.IBinder service) {
            // Once connected, the banner is hidden when the alarm service is not active for the
            // current installation.
            if (!((AlarmSeriveBinder)service).Service.IsActiveFor(Storage.InstallationID)) {
                ShowAlarmMessage(false);
            }
        }

        public void OnServiceDisconnected(ComponentName name) {}

        public override bool OnCreateOptionsMenu(IMenu menu) {
            MenuInflater.Inflate(Resource.Menu.DashboardOptions, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        void ShowAlarmMessage(bool show, string message= null) {
			// The banner shows the text given, or an empty text when message is null. A false show
			// hides it and leaves the text as it is.
			var txtAlarmMessage = FindViewById<TextView>(Resource.Id.txt_alarm_message);
			if (show) {
				txtAlarmMessage.Text = message ?? string.Empty;
				txtAlarmMessage.Visibility = ViewStates.Visible;
			} else {
				txtAlarmMessage.Visibility = ViewStates.Gone;
			}
		}

        public override bool OnOptionsItemSelected(IMenuItem item) {
            switch (item.ItemId) {
                // The toolbar home button opens the left navigation drawer. The search button
                // opens the all-devices screen with a flag asking it to open search.
                case global::Android.Resource.Id.Home:
                    drawer.OpenDrawer((int)GravityFlags.Left);
                    break;
                case Resource.Id.search:
                    var searchIntent = new Intent(this, typeof(AllDevicesActivity));
                    searchIntent.PutExtra("FlagOpenSearch", true);
                    StartActivity(searchIntent);
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void RefreshUserMode() {            
            isAdmin = Storage.IsAdmin;
            // The admin notice only shows for admins who have not dismissed it.
            FindViewById(Resource.Id.AdminNoticeContainer).Visibility = isAdmin && !Storage.IsAdminMsgHidden ? ViewStates.Visible : ViewStates.Gone;

            InvalidateOptionsMenu();
            RefreshDevices();

            if (drawer.IsDrawerVisible((int)GravityFlags.Right)) {
                // The details drawer is closed because the device list has just been rebuilt for
                // the new user mode.
                drawer.CloseDrawer((int)GravityFlags.Right);
            }
        }

        private void ChangeInstallations(long instId) {
            // Selecting the current installation, or an id that is no longer stored, changes
            // nothing.
            if (instId == Storage.InstallationID) {
                return;
            }

            var inst = Storage.Installations.FirstOrDefault(i => i.ID == instId);
            if (inst == null) {
                return;
            }

            Storage.InstallationID = instId;
            Storage.InstallationName = inst.Name;
            // Switches to the cached rules and names at once. The grid is cleared, and devices and
            // rules are then fetched again from the server.
            this.GetApp().IFTTT.FromJson(Storage.GetSmartRulesJson(Storage.InstallationID), false);
            navigation.FindViewById<TextView>(Resource.Id.drawerInstallationName).Text = Storage.InstallationName;

            RefreshNavigationDrawer();

            SupportActionBar.Subtitle = Storage.InstallationName;
            adapter.NotifyDataSetInvalidated();

            ReloadDevices();
            ReloadSmartRules();
        }

        private void RefreshNavigationDrawer() {
            var choseInstMenu = navigation.Menu.FindItem(Resource.Id.navigation_item_sub_installations);

            // With one installation or none, the switch submenu is hidden and installationMap is
            // left as it was.
            if (Storage.Installations.Length <= 1) {
                choseInstMenu.SetVisible(false);
                return;
            }

            // Clears the items added by an earlier call, so repeated calls from OnResume and
            // ChangeInstallations do not add duplicates.
            choseInstMenu.SubMenu.RemoveGroup(0);

            installationMap = new Dictionary<int, long>(Storage.Installations.Length);

            var count = 0;
            foreach (var inst in Storage.Installations.OrderBy(inst => inst.Name)) {
                count++;
                // Item ids start at 2 in name order. For example, installations B (id 7) and A (id
                // 3) become A = item 2 and B = item 3, so the map is {2→3, 3→7}.
                var menuItem = choseInstMenu.SubMenu.Add(0, 1 + count, 0, inst.Name); 

                menuItem.SetIcon(Resource.Drawable.ic_changeinst);
                if (inst.ID == Storage.InstallationID) {
                    // The current installation is listed but cannot be selected.
                    menuItem.SetEnabled(false);
                } 
                installationMap.Add(menuItem.ItemId, inst.ID);
            }


            navigation.UpdateMenuView();
        }

        void ShowMessage(bool bShow, int messageId) {
            var txtMessage = FindViewById<TextView>(Resource.Id.txt_message);
            txtMessage.Text = GetString(messageId);
            txtMessage.Visibility = bShow ? ViewStates.Visible: ViewStates.Gone;
        }

        public override void OnDeviceValueChanged(bool byUser, Device device, ValueLogType type, double value) {
			// Updates the tile on screen at once if it is found by its device ID tag. The adapter
			// copy is updated as well, so a redraw shows the same value.
			var view = layout.FindViewWithTag(new JavaObjectWrapper<long>(device.ID)) as DeviceWidget;
            if (view != null) {
                view.Device = device;
            }
            adapter.PutDevice(device);

			var detailsFragment = SupportFragmentManager.FindFragmentById(Resource.Id.details) as DetailsFragment;
            // Values reach the details fragment only while the right drawer is visible, and only
            // for changes not made by the user.
            if (drawer.IsDrawerVisible((int)GravityFlags.Right) && detailsFragment != null && !byUser) {
                detailsFragment.OnDeviceValueChanged(false, device, type, value);
            }

            var f = SupportFragmentManager.FindFragmentByTag(typeof(AddDeviceWaitingDialog).Name) as AddDeviceWaitingDialog;
            // Completes the add-device flow from OnCreate. The first value from the awaited device
            // closes the wait dialog and opens that device's settings.
            if (f != null && f.DeviceID == device.ID && f.Dialog != null && f.Dialog.IsShowing) {
                f.Dismiss();
                var intent = new Intent(this, typeof(DeviceSettingsActivity));
                intent.PutExtra("torsarex.android.DeviceSettingsActivity.EXTRA_DEVICEID", device.ID);
                StartActivity(intent);
            }
		}

        public override void OnDeviceRemoved(long instId, Int64[] deviceId) {
            // Both handlers rebuild the grid from storage on the calling thread.
            UpdateDataSet(false);
        }

        public override void OnCoreStatusChanged(long instId, string instName, CoreStatus status) {
            // Core status events for other installations are ignored.
            if (Storage.InstallationID == instId) {
                CoreIsDown = status > CoreStatus.IsReady;
            }
        }

        public override void OnDevicesUpdated(bool devicesAdded) {
            UpdateDataSet(false);
        }

        /// <summary>
        /// Write-only: setting true shows the core warning and setting false hides it. Either way,
        /// all tiles redraw, because IsEnabled reads the core status.
        /// </summary>
        bool CoreIsDown {
            set {
                ShowMessage(value, Resource.String.core_not_working);
                RefreshUI(true);
            }
        }

        void ReloadDevices() {
            // Installation id 0 means no installation is selected, so nothing is fetched.
            if (Storage.InstallationID == 0) {
                return;
            }

            // The id is captured so the status check reads the installation that was asked for,
            // even if the user switches installations before the response.
            var instId = Storage.InstallationID;
            this.GetApp().Log(LogLevel.Info, "DASHBOARD: Reloading devices for installation "+ Storage.InstallationName +" ("+ instId +")");

            new Api(Api.Command.Installations).GetAsync(instId.ToInvariantString(), response => {
                // Any code other than 200 leaves the stored devices as they are. The callback may
                // run off the UI thread, so the grid and warning updates are posted to it.
                if (response.Code == 200) {
                    Storage.PutDevices(response.Content);
                    UpdateDataSet(true);
                    
                    RunOnUiThread(() => {
                        CoreIsDown = Storage.GetCoreStatus(instId) > CoreStatus.IsReady;
                    });
                }
            });
        }

        void ReloadSmartRules() {
            var instId = Storage.InstallationID;
            if (instId == 0) {
                return;
            }

            this.GetApp().Log(LogLevel.Info, "DASHBOARD: Reloading smart rules for installation "+ Storage.InstallationName +" ("+ instId +")");

            // Sends the stored last-updated value in the request header. A 304 means the rules are
            // unchanged, yet the check time is still refreshed for the five-minute rule in
            // OnResume.
            new Api(Api.Command.SmartRules2).AddHeader("X-TorsaRex-LastTimeUpdated", Storage.GetSmartRulesLastUpdated(instId)).GetAsync(instId.ToInvariantString(), response => {
                if (response.Code == 200 || response.Code == 304) {
                    Storage.SetSmartRulesLastUpdatedTime(instId, DateTime.UtcNow);
                }
                if (response.Code == 200) {
                    Storage.SetSmartRulesJson(instId, response.Content);
                    // Stores the server's new last-updated header for the next request. The rules
                    // are applied only if this installation is still the current one.
                    Storage.SetSmartRulesLastUpdated(instId, response.Headers["X-TorsaRex-LastTimeUpdated"]);
                    if (Storage.InstallationID == instId) {
                        this.GetApp().IFTTT.FromJson(response.Content, false);
                    }
                }
            });
        }

        protected void RefreshUI(bool valuesOnly) {
            adapter.NotifyDataSetChanged();
        }


        void UpdateDataSet(bool invokeOnUiThread) {
			var instId = Storage.InstallationID;
            // Drops dashboard ids with no stored device, devices whose widget group is -1, and
            // devices marked admin-only when the user is not an admin.
            var devs = Storage.GetDashboardDevices(instId).Select(did => Storage.GetDevice(instId, did)).Where(d => d != null && d.GetWidgetLayoutGroupId() != -1 && (Storage.IsAdmin || !d.Visibility.HasFlag(DeviceVisibility.Admin))).ToArray();

            // Pass true when called off the UI thread, so the adapter is only changed on the UI
            // thread.
            if (invokeOnUiThread) {
                RunOnUiThread(() => {
                    adapter.Devices = devs;
                    adapter.NotifyDataSetChanged();
                });
            } else {
                adapter.Devices = devs;
                adapter.NotifyDataSetChanged();
            }
        }
        
        private class AlarmBroadcastReceiver : BroadcastReceiver {
            private readonly DashboardActivity activity;

            public AlarmBroadcastReceiver(DashboardActivity activity) { 
                this.activity = activity;
            }

            public override void OnReceive(Context context, Intent intent) {
                // Broadcasts for other installations are ignored. A cancel marks the user active
                // and hides the banner, and a message with empty text is ignored.
                var instId = intent.GetLongExtra("com.torsarex.android.AlarmService/EXTRA_ID", 0);
                if (instId == Storage.InstallationID) {
                    if (intent.Action == "com.torsarex.android.AlarmService/ACTION_ALARM_CANCEL") {
                        activity.GetDeviceSync().NotifyUserActive();
                        activity.ShowAlarmMessage(false);
                    } else if (intent.Action == "com.torsarex.android.AlarmService/ACTION_ALARM_MESSAGE") {	
					    var message = intent.GetStringExtra("com.torsarex.android.AlarmService/EXTRA_MESSAGE");
                        if (!string.IsNullOrEmpty(message)) {
                            activity.ShowAlarmMessage(true, message);
                        }
				    }
                }
            }
        }

        private class DevicesAdapter : BaseAdapter<Device> {
            /// <summary>
            /// Maps each device ID to its position in _devices. It is rebuilt each time Devices is
            /// set, so PutDevice can replace an entry in place.
            /// </summary>
            private readonly Dictionary<long, int> idIndexMap;

            private Context context;
            private Device[] _devices;
            private readonly object devicesLock = new object();

            public DevicesAdapter(Context context) {
                idIndexMap = new Dictionary<long, int>();
                Devices = new Device[0];
                this.context = context;
            }

            public Device[] Devices {
                private get { return _devices; }
                set {
                    // Setting the array and rebuilding the index happen under the same lock as
                    // PutDevice, so a replacement never uses an index from another array.
                    lock (devicesLock) {
                        _devices = value;

                        var index = 0;
                        idIndexMap.Clear();
                        foreach (var d in _devices) {
                            idIndexMap[d.ID] = index++;
                        }
                    }
                }
            }

            public void PutDevice(Device device) {
                lock (devicesLock) {
                    // Devices not on the dashboard are ignored, so push updates cannot add tiles.
                    if (!idIndexMap.ContainsKey(device.ID)) {
                        return;
                    }
                    _devices[idIndexMap[device.ID]] = device;
                }
            }

            public override Device this[int position] { get { return Devices[position]; } }
            public override int Count { get { return Devices.Length; }                  }

            public override long GetItemId(int position) {
                return Devices[position].ID;
            }

            /// <summary>
            /// Item ids are device IDs, so they stay stable across rebuilds.
            /// </summary>
            public override bool HasStableIds { get { return true; } }

            public override bool AreAllItemsEnabled() {
                return false;
            }

            public override bool IsEnabled(int position) {
                // A tile can be tapped only when its device status is below NotWorking and the
                // core is at IsReady or earlier.
                return Devices[position].Status < DeviceStatus.NotWorking && Storage.GetCoreStatus(Storage.InstallationID) <= CoreStatus.IsReady;
            }

            public override int ViewTypeCount { get { return AppExtensions.GetWidgetLayoutCount(null); } }

            public override int GetItemViewType(int position) {
                // The widget group id serves as the view type, so it must fall within 0 to
                // ViewTypeCount - 1 for view recycling to work.
                return Devices[position].GetWidgetLayoutGroupId();
            }

            public override View GetView(int position, View convertView, ViewGroup parent) {
                var device = Devices[position];

                var view = (DeviceWidget)convertView;
                // A recycled view already matches this view type and is reused. A new one is
                // inflated from the device's layout, and a layout of 0 throws.
                if (view == null) {
                    var layout = device.GetWidgetLayout();
                    if (layout == 0) {
                        throw new System.Exception("Invalid view group: " + device.GetWidgetLayoutGroupId());
                    }
                    view = (DeviceWidget)LayoutInflater.From(parent.Context).Inflate(layout, parent, false);
                    view.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                }

                // The device ID tag lets OnDeviceValueChanged find this tile in the grid.
                view.Tag = new JavaObjectWrapper<long>(device.ID);
                view.Device = device;

                return view;
            }
        }
    }
}
