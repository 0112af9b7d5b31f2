/*
 * Shows the devices of the current installation in an expandable list. Normally they are grouped
 * by zone and sorted by name. While monitoring is on, they form one group holding only devices
 * whose values changed after monitoring started, newest first. Device lists are read from Storage
 * under its devices lock and given to the nested adapter, which rebuilds its full group map and
 * then re-runs the search filter; the list draws the filtered copy that the filter publishes. Push
 * callbacks either rebuild the list or, while monitoring, move one device to the top. The search
 * text survives pauses through Storage, and the monitoring start time survives recreation through
 * the saved-state bundle.
 */
using Android.App;
using Android.OS;
using System.Linq;
using System.Collections.Generic;
using TorsaRex.Commons;			// Storage.
using TorsaRex.Core.Lib.Model;		// CoreStatus.
using Com.TorsaRex.Android.Utils;	// JavaObjectWrapper.
using Android.Support.V4.Widget;	// DrawerLayout.
using Android.Views;			// Gravity.
using Android.Content;			// Intent.
using Android.Support.V4.App;		// Fragment.
using Android.Widget;			// Toast.
using System;
using Android.Runtime;			// Allow creating child classes from Java.
using TorsaRex.Core.Lib;
using Switch = TorsaRex.Core.Lib.Model.Switch;

namespace Com.TorsaRex.Android {
	
	[Activity(
		Label = "@string/dashboard_allDevices",
		Theme = "@style/TorsaRexTheme.NoActionBar",
		WindowSoftInputMode = SoftInput.AdjustResize
	)]
	public class AllDevicesActivity : AbsPushReceiverActivity {
		
		/// <summary>
		/// Intent extra that, when true on a first creation (no saved state), opens the search
		/// field expanded even if no query is stored.
		/// </summary>
		public const string FlagOpenSearch = "FlagOpenSearch";
		
		/// <summary>
		/// Bundle key for the monitoring start time; OnCreate treats the key's presence as meaning
		/// monitoring was on.
		/// </summary>
		private const string KEY_MONITOR_TIME = "KeyMonitorTime";
		
		private DrawerLayout drawer;
		private DeviceAdapter adapter;
		private SearchView searchView;
		private ExpandableListView listView;
		
		private bool isMonitorChecked;
		/// <summary>
		/// Monitoring start as a UTC OLE Automation date, compared against each device's
		/// CurrentValuesChanged2.
		/// </summary>
		private double timeMonitor;
		
		protected override void OnCreate (Bundle bundle) {
			
			base.OnCreate (bundle);
			
			// On tablets the activity runs fullscreen, hiding the status bar.
			if (App.IsTablet (this))
				Window.SetFlags (WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
			
			SetContentView (Resource.Layout.AllDevices);
			SetSupportActionBar (FindViewById<global::Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar));
			
			SupportActionBar.SetDisplayHomeAsUpEnabled (true);
			SupportActionBar.Subtitle = Storage.InstallationName;
			
			listView = FindViewById<ExpandableListView> (Resource.Id.AllDevicesActivity_ListView);
			listView.SetAdapter (adapter = new DeviceAdapter(this));
			
			drawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
			// The layout may have no drawer, so every drawer use is null-checked. The drawer stays
			// locked closed until something opens it, and is unlocked only while open so the user
			// can swipe it shut.
			if (drawer != null) {
				drawer.SetDrawerLockMode (DrawerLayout.LockModeLockedClosed);
				drawer.DrawerOpened += HandleDrawerOpened;
				drawer.DrawerClosed += HandleDrawerClosed;
			}
			
			// Every text change re-runs the adapter's filter. A null text becomes the empty
			// string, which the filter treats as show everything.
			searchView = new SearchView (new ContextThemeWrapper(this, Resource.Style.ActionBar));
			searchView.QueryTextChange += (sender, e) => adapter.Filter.InvokeFilter (e.NewText ?? string.Empty);
			searchView.SetImeOptions (global::Android.Views.InputMethods.ImeAction.ImeFlagNoExtractUi);
			SupportActionBar.SetCustomView (searchView, new global::Android.Support.V7.App.ActionBar.LayoutParams ((int)GravityFlags.Right));
			SupportActionBar.SetDisplayShowCustomEnabled (true);
			
			// A saved start time restores monitoring mode after recreation.
			if (bundle != null && bundle.ContainsKey(KEY_MONITOR_TIME)) {
				isMonitorChecked = true;
				timeMonitor = bundle.GetDouble (KEY_MONITOR_TIME);
			}
			
			FindViewById(Resource.Id.AllDevicesActivity_Monitoring).Visibility = isMonitorChecked ? ViewStates.Visible : ViewStates.Gone;
			
			string searchText = Storage.AllDevicesSearchString;
			// Because && binds tighter than ||, search opens if a query is stored, or on a first
			// creation when FlagOpenSearch is set. The true argument submits the query, which also
			// filters the list.
			if (!string.IsNullOrEmpty (searchText) || bundle == null && Intent.GetBooleanExtra (FlagOpenSearch, false)) {
				searchView.Iconified = false;
				searchView.SetQuery (searchText ?? string.Empty, true);
			}
		}

		/// <summary>
		/// Both modes keep only devices with the FlagAllDevices bit, and hide Admin-flagged devices
		/// from non-admins. Monitoring additionally keeps devices changed after timeMonitor, newest
		/// first; otherwise the order is by name, which the adapter keeps inside each zone group.
		/// The Storage lock is held while its device map is enumerated.
		/// </summary>
		private void RefreshDevices() {
			lock (Storage.DevicesLock) {
				if (isMonitorChecked) {
					adapter.Devices = Storage.GetDevicesById(Storage.InstallationID)
						.Values.Where(d => (d.Visibility & DeviceVisibility.FlagAllDevices) != 0 && d.CurrentValuesChanged2 > timeMonitor && (Storage.IsAdmin || (d.Visibility & DeviceVisibility.Admin) == 0))
						.Select(d => new JavaObjectWrapper<Device>(d))
						.OrderByDescending(d => d.Value.CurrentValuesChanged2)
						.ToList();
				} else {
					adapter.Devices = Storage.GetDevicesById(Storage.InstallationID)
						.Values.Where(d => (d.Visibility & DeviceVisibility.FlagAllDevices) != 0 && (Storage.IsAdmin || (d.Visibility & DeviceVisibility.Admin) == 0))
						.Select(d => new JavaObjectWrapper<Device>(d))
						.OrderBy(d => d.Value.Name)
						.ToList();
				}
			}
		}
		
		
		protected override void OnResume() {
			base.OnResume ();
			// Rebuilds on every resume so changes made while the activity was paused show up.
			RefreshDevices ();
		}

		
		protected override void OnRestoreInstanceState (Bundle bundle) {
			base.OnRestoreInstanceState (bundle);
			// A drawer restored in the open state does not raise DrawerOpened, so the unlock is
			// applied here by hand.
			if (drawer != null && drawer.IsDrawerOpen ((int)GravityFlags.Right))
				HandleDrawerOpened (this, null);
		}
		
		
		void HandleDrawerOpened (object sender, DrawerLayout.DrawerOpenedEventArgs e) {
			drawer.SetDrawerLockMode (DrawerLayout.LockModeUnlocked);
		}

		/// <summary>
		/// Relocks the drawer and rebuilds the list, since details may have changed a device. It
		/// then removes the details fragment so the next opening starts fresh.
		/// </summary>
		void HandleDrawerClosed (object sender, DrawerLayout.DrawerClosedEventArgs e) {
			drawer.SetDrawerLockMode (DrawerLayout.LockModeLockedClosed);
			RefreshDevices ();
			global::Android.Support.V4.App.Fragment frag = SupportFragmentManager.FindFragmentById (Resource.Id.drawer_content);
			SupportFragmentManager.BeginTransaction().Remove(frag).Commit();
		}

		
		public override void OnBackPressed () {
			if (drawer != null && drawer.IsDrawerVisible ((int)GravityFlags.Right)) {
				// The details fragment gets first chance at the back press; only if it does not
				// consume it is the drawer closed.
				if (!((DetailsFragment)SupportFragmentManager.FindFragmentById (Resource.Id.drawer_content)).OnBackPressed ())
					drawer.CloseDrawer ((int)GravityFlags.Right);
			} else
				base.OnBackPressed ();
		}

		public override bool OnCreateOptionsMenu(IMenu menu) {
			MenuInflater.Inflate(Resource.Menu.all_devices, menu);

			// Exactly one of start and stop is visible, matching the current mode;
			// InvalidateOptionsMenu re-runs this method after a switch.
			menu.FindItem(Resource.Id.AllDevices_monitoring_start).SetVisible(!isMonitorChecked);
			menu.FindItem(Resource.Id.AllDevices_monitoring_stop).SetVisible(isMonitorChecked);

			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item) {
			switch (item.ItemId) {

			case Resource.Id.AllDevices_monitoring_start:
				isMonitorChecked = true;
				// The query is stored so it survives the mode change and later recreation.
				if (searchView != null)
					Storage.AllDevicesSearchString = searchView.Query;
				InvalidateOptionsMenu();
				FindViewById(Resource.Id.AllDevicesActivity_Monitoring).Visibility = ViewStates.Visible;
				// Only changes after this instant count. The list is cleared, and
				// OnDeviceValueChanged refills it one device at a time.
				timeMonitor = DateTime.Now.ToUniversalTime().ToOADate();
				adapter.Devices = null;
				return true;
			case Resource.Id.AllDevices_monitoring_stop:
				isMonitorChecked = false;
				if (searchView != null)
					Storage.AllDevicesSearchString = searchView.Query;
				InvalidateOptionsMenu();
				FindViewById(Resource.Id.AllDevicesActivity_Monitoring).Visibility = ViewStates.Gone;
				// Rebuilds the zone-grouped list sorted by name.
				RefreshDevices();
				return true;
			case global::Android.Resource.Id.Home:
				// The toolbar's up arrow acts like back, so it closes an open drawer before
				// leaving.
				OnBackPressed ();
				return true;
			default:
				return base.OnOptionsItemSelected(item);
			}
		}
		
		protected override void OnPause() {
			base.OnPause ();
			if (searchView != null)
				Storage.AllDevicesSearchString = searchView.Query;
		}
		
		protected override void OnSaveInstanceState (Bundle outState) {
			base.OnSaveInstanceState (outState);
			// The key is written only while monitoring, because OnCreate reads its presence as the
			// mode flag.
			if (isMonitorChecked)
				outState.PutDouble (KEY_MONITOR_TIME, timeMonitor);
		}
		
		public override void OnDeviceValueChanged (bool byUser, Device device, ValueLogType type, double value) {
			// Applies the same visibility and time checks as RefreshDevices, for a single device.
			// Outside monitoring mode, value changes do not alter the list.
			if (isMonitorChecked && device.CurrentValuesChanged2 > timeMonitor && (device.Visibility & DeviceVisibility.FlagAllDevices) != 0)
				if (Storage.IsAdmin || (device.Visibility & DeviceVisibility.Admin) == 0)
					adapter.AddDevice (device);
		}

		/// <summary>
		/// Any removal rebuilds the whole list, whatever the installation ID.
		/// </summary>
		public override void OnDeviceRemoved (long instId, long[] deviceId) {
			RefreshDevices ();
		}
		
		public override void OnCoreStatusChanged (long instId, string instName, CoreStatus status) {}
		
		public override void OnDevicesUpdated (bool devicesAdded) {
			// Only additions trigger a rebuild; other device updates leave the list as it is.
			if (devicesAdded)
				RefreshDevices ();
		}
		
		/// <summary>
		/// Keeps two views of the data: allGroups/allGroupIds hold every device, and
		/// filteredGroups/filteredGroupIds are what the list shows. Group keys are the zone ID, -1
		/// for devices without a zone, and 0 for the single monitoring group. Because
		/// SortedDictionary is used, groups appear in key order.
		/// </summary>
		private class DeviceAdapter : BaseExpandableListAdapter, IFilterable, IJavaObject, IDisposable {
			
			private readonly Toast toast;
			private readonly AllDevicesActivity activity;
			
			private DeviceFitler filter;
			
			private List<long> allGroupIds, filteredGroupIds;
			
			private SortedDictionary<long, Group> allGroups, filteredGroups;
			
			private readonly string noZoneName;
			
			/// <summary>
			/// Guards allGroups and allGroupIds between the UI thread and the filter's
			/// worker-thread snapshot.
			/// </summary>
			private object allGroupsLock = new object ();
			
			/// <summary>
			/// Assigns the same new objects to both the full and filtered fields, so the filtered
			/// view equals the full one until the filter publishes. In monitoring mode the given
			/// list becomes group 0 as it is. Otherwise, for example, A (zone 5), B (no zone), C
			/// (zone 5) become {-1:[B], 5:[A,C]} with ids [-1, 5], keeping input order within each
			/// group.
			/// </summary>
			public List<JavaObjectWrapper<Device>> Devices {
				set {
					lock (allGroupsLock) {
						allGroups = filteredGroups = new SortedDictionary<long, Group> ();
						
						if (value == null || value.Count == 0) {
							allGroupIds = filteredGroupIds = new List<long>(0);
							FilterAll();
							return;
						}
						
						if (activity.isMonitorChecked)
							allGroups.Add (0L, new Group (activity.GetString (Resource.String.dashboard_allDevices_lastActivity), value));
						else {
							foreach (JavaObjectWrapper<Device> d in value) {
								long key = d.Value.Zone == null ? -1 : d.Value.Zone.ID;
								Group group;
								if (!allGroups.TryGetValue (key, out group)) {
									group = new Group (d.Value.Zone == null ? noZoneName : d.Value.Zone.Name);
									allGroups.Add (key, group);
								}
								group.devices.Add (d);
							}
						}
						
						allGroupIds = filteredGroupIds = new List<long> (allGroups.Count);
						foreach (long groupId in allGroups.Keys) {
							allGroupIds.Add (groupId);
						}
					}
					FilterAll ();
				}
			}
			
			/// <summary>
			/// Redraws at once, then re-runs the filter with the current query; the filtered result
			/// replaces the view asynchronously. The constructor reaches here before the search
			/// view exists, hence the null check.
			/// </summary>
			private void FilterAll () {
				NotifyDataSetChanged ();
				
				string query = string.Empty;
				if (activity.searchView != null && activity.searchView.Query != null)
					query = activity.searchView.Query;
				Filter.InvokeFilter (query);
			}
			
			/// <summary>
			/// Devices = null runs before noZoneName is set; the null path never needs it.
			/// </summary>
			public DeviceAdapter (AllDevicesActivity activity) {
				this.activity = activity;
				Devices = null;
				toast = Toast.MakeText (activity, string.Empty, ToastLength.Long);
				noZoneName = activity.GetString (Resource.String.device_noZone);
			}

			/// <summary>
			/// Creates the monitoring group on first use, then moves the device to the front. It
			/// removes any entry with the same ID, so a device appears only once. Example: [B, A]
			/// becomes [A, B] when A changes again.
			/// </summary>
			public void AddDevice (Device device) {
				lock (allGroupsLock) {
					Group group;
					if (!allGroups.TryGetValue (0L, out group)) {
						group = new Group (activity.GetString (Resource.String.dashboard_allDevices_lastActivity));
						allGroups.Add (0L, group);
						allGroupIds.Add (0L);
					}
					
					JavaObjectWrapper<Device> w = new JavaObjectWrapper<Device> (device);
					int idx = group.devices.FindIndex (d => d.Value.ID == device.ID);
					if (idx != -1)
						group.devices.RemoveAt (idx);
					group.devices.Insert (0, w);
				}
				FilterAll ();
			}
			
			/// <summary>
			/// The tapped row's Tag carries its device. Bus modules open their config screen for
			/// admins. For non-admins, the admin dialog is shown and the method continues to the
			/// fragment lookup.
			/// </summary>
			private void OpenDetail (object sender, EventArgs e) {
				Device device = ((JavaObjectWrapper<Device>)((View)sender).Tag).Value;
				
				if (device.IsInterface(typeof(ITorsaRexBusModule))) {
					
					if (!Storage.IsAdmin)
						LoginActivity.ShowAdminDialog (activity, null);
					else {
						Intent i = new Intent(activity, typeof(TorsaRexBusModuleConfigActivity));
						i.PutExtra(TorsaRexBusModuleConfigActivity.DeviceIdExtraKey, device.ID);

						activity.StartActivity(i);
						return;
					}
				}

				// The first matching interface wins, so order matters: a device that is both
				// Dimmer and Switch gets DimmerFragment. A device matching none opens nothing.
				Type fragmentType = null;
				if (device.IsInterface (typeof(HueBulb)))
					fragmentType = typeof(HueBulbFragment);
				else if (device.IsInterface(typeof(Dimmer)))
					fragmentType = typeof(DimmerFragment);
				else if (device.IsInterface(typeof(Switch)))
					fragmentType = typeof(SwitchFragment);
				else if (device.IsInterface(typeof(PushButton)))
					fragmentType = typeof(PushButtonFragment);
				else if (device.IsInterface(typeof(Thermostat)))
					fragmentType = typeof(ThermostatFragment);
				else if (device.IsInterface(typeof(WindowSensor), typeof(MotionSensor), typeof(MotionAndBrightnessSensor),
					typeof(GenericSensor), typeof(FloodSensor), typeof(SmokeSensor), typeof(TiltSensor),
					typeof(TemperatureSensor), typeof(BrightnessSensor), typeof(WindSpeedSensor), typeof(WeatherSensor), typeof(Co2Sensor), typeof(RainCounterSensor))
				) fragmentType = typeof(SensorFragment);
				else if (device.IsInterface(typeof(Blinds), typeof(Slide), typeof(AdvancedBlinds)))
					fragmentType = typeof(BlindFragment);
				else if (device.IsInterface(typeof(Alarm)))
					fragmentType = typeof(AlarmFragment);

				if (fragmentType != null) {
					DetailsActivity.ShowDetailsFragment (activity, device, fragmentType);
				}
			}
			
			/// <summary>
			/// Edits the collection returned by Storage, then persists it with PutDashboardDevices.
			/// Reusing one toast means quick taps replace its text rather than stack messages.
			/// NotifyDataSetChanged redraws the star.
			/// </summary>
			private void ToggleDashboard (object sender, EventArgs e) {
				long installationId = Storage.InstallationID;
				Device device = ((JavaObjectWrapper<Device>)((View)sender).Tag).Value;
				ICollection<long> dashboardSensorIds = Storage.GetDashboardDevices (installationId);
				if (dashboardSensorIds.Contains (device.ID)) {
					dashboardSensorIds.Remove (device.ID);
					toast.SetText (activity.GetString (Resource.String.dashboardDeviceRemoved, device.Name));
					toast.Show ();
				} else {
					dashboardSensorIds.Add (device.ID);
					toast.SetText (activity.GetString (Resource.String.dashboardDeviceAdded, device.Name));
					toast.Show ();
				}
				Storage.PutDashboardDevices (installationId);
				NotifyDataSetChanged ();
			}
			
			/// <summary>
			/// Called after each published filter result so groups never show collapsed.
			/// </summary>
			public void ExpandAllGroups () {
				for (int i = 0; i < GroupCount; i++) {
					activity.listView.ExpandGroup (i);
				}
			}
			
			public override Java.Lang.Object GetChild (int groupPosition, int childPosition) {
					// Positions index the filtered ids, which then select the filtered group.
					return filteredGroups [filteredGroupIds[groupPosition]].devices [childPosition];
			}

			public override long GetChildId (int groupPosition, int childPosition) {
				// The device ID is the child ID, which HasStableIds promises stays tied to the
				// same device.
				return filteredGroups[filteredGroupIds[groupPosition]].devices [childPosition].Value.ID;
			}

			public override int GetChildrenCount (int groupPosition) {
				return ((Group)GetGroup (groupPosition)).devices.Count;
			}

			/// <summary>
			/// Rows are recycled through convertView, so every field, tag, listener and layout rule
			/// is reset on each call. Removing a handler before adding it keeps a reused row from
			/// firing OpenDetail or ToggleDashboard twice.
			/// </summary>
			public override View GetChildView (int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent) {
				
				Device device = ((JavaObjectWrapper<Device>)GetChild (groupPosition, childPosition)).Value;
				
				View rowView = convertView ?? LayoutInflater.From (activity).Inflate (Resource.Layout.DeviceListRow, parent, false);
				
				// The drawable is picked by adding the device's Icon value to icon_switch's
				// resource ID; for example, Icon value 2 picks the ID two past icon_switch.
				rowView.FindViewById<ImageView> (Resource.Id.DeviceListRow_Icon).SetImageResource ((int)Resource.Drawable.icon_switch + (int) device.Icon);
				rowView.FindViewById<TextView> (Resource.Id.DeviceListRow_Name).Text = device.Name;
				rowView.FindViewById<TextView> (Resource.Id.DeviceListRow_Zone).Text = device.ZoneName;
				
				string serial = device.SerialNumber;
				// Serials starting with GEN or VIRT are hidden by showing an empty text.
				if (serial.StartsWith("GEN") || serial.StartsWith("VIRT"))
					rowView.FindViewById<TextView>(Resource.Id.DeviceListRow_LastActivityDeviceName).Text = "";
				else
					rowView.FindViewById<TextView>(Resource.Id.DeviceListRow_LastActivityDeviceName).Text = device.SerialNumber;
				
				
				// The last change is stored as a UTC OLE Automation date. It is shown in local
				// time in the short "g" date-and-time pattern.
				rowView.FindViewById<TextView>(Resource.Id.DeviceListRow_LastActivity).Text = device.CurrentValuesChanged2.UtcFromOADate().ToLocalTimeX().ToString("g");
				ImageButton dashboardIcon = rowView.FindViewById<ImageButton> (Resource.Id.DeviceListRow_DashboardIcon);
				dashboardIcon.SetImageResource (Storage.GetDashboardDevices (Storage.InstallationID).Contains (device.ID) ? Resource.Drawable.star_red : Resource.Drawable.star_gray);
				
				rowView.Tag = new JavaObjectWrapper<Device> (device);
				rowView.Click -= OpenDetail;
				rowView.Click += OpenDetail;
				
				dashboardIcon.Tag = new JavaObjectWrapper<Device> (device);
				dashboardIcon.Click -= ToggleDashboard;
				dashboardIcon.Click += ToggleDashboard;
				
				TextView v1 = rowView.FindViewById<TextView>(Resource.Id.DeviceListRow_LastActivityDeviceName);
				TextView v2 = rowView.FindViewById<TextView>(Resource.Id.DeviceListRow_LastActivity);
				
				// Resets the default layout first: star visible, AlignParentRight cleared (a 0
				// subject removes the rule), and no padding. This matters because a recycled row
				// may still carry a bus module's layout.
				dashboardIcon.Visibility = ViewStates.Visible;
				
				RelativeLayout.LayoutParams p1 = (RelativeLayout.LayoutParams) v1.LayoutParameters;
				RelativeLayout.LayoutParams p2 = (RelativeLayout.LayoutParams) v2.LayoutParameters;
				
				p1.AddRule (LayoutRules.AlignParentRight, 0);
				p2.AddRule (LayoutRules.AlignParentRight, 0);
				v1.SetPadding (0, 0, 0, 0);
				v2.SetPadding (0, 0, 0, 0);
				
				// Bus modules cannot be starred, so the star is hidden and both texts move to the
				// right edge with 20 pixels of right padding.
				if (device.IsInterface (typeof(ITorsaRexBusModule))) {
					dashboardIcon.Visibility = ViewStates.Gone;
					v1.SetPadding (0, 0, 20, 0);
					v2.SetPadding (0, 0, 20, 0);
					p1 = (RelativeLayout.LayoutParams) v1.LayoutParameters;
					p1.AddRule (LayoutRules.AlignParentRight);
					p2 = (RelativeLayout.LayoutParams) v2.LayoutParameters;
					p2.AddRule (LayoutRules.AlignParentRight);
				}
				
				v1.LayoutParameters = p1;
				v2.LayoutParameters = p2;
				
				return rowView;
			}

			public override Java.Lang.Object GetGroup (int groupPosition) {
				// GetChildrenCount and GetGroupView also go through here, so any out-of-range
				// group position throws.
				if (groupPosition >= filteredGroupIds.Count) {
					throw new ArgumentOutOfRangeException ("The group no. " + groupPosition + " doesn't exist! Group count is: " + filteredGroupIds.Count);
				}
					
				return filteredGroups[filteredGroupIds[groupPosition]];
			}

			public override long GetGroupId (int groupPosition) {
				// The group ID is the position, not the zone key.
				return groupPosition;
			}

			public override View GetGroupView (int groupPosition, bool isExpanded, View convertView, ViewGroup parent) {
				Group group = (Group)GetGroup(groupPosition);
				TextView textView = (TextView)convertView ?? (TextView)LayoutInflater.From(activity).Inflate(Resource.Layout.exp_list_group, parent, false);
				textView.Text = group.name;
				return textView;
			}

			public override bool IsChildSelectable (int groupPosition, int childPosition) {
				// Rows are not selectable; taps are handled by the Click handlers set in
				// GetChildView.
				return false;
			}

			public override int GroupCount {
				get {
					return filteredGroupIds.Count;
				}
			}
			
			public override bool HasStableIds {
				get {
					return true;
				}
			}
			
			public global::Android.Widget.Filter Filter {
				get {
					// Created once on first use and reused for every query.
					return filter ?? (filter = new DeviceFitler(this));
				}
			}
			
			/// <summary>
			/// Extends Java.Lang.Object so GetGroup can return it. The two-argument constructor
			/// keeps the given list rather than copying it.
			/// </summary>
			private class Group : Java.Lang.Object {
				public readonly List<JavaObjectWrapper<Device>> devices;
				public readonly string name;
				public Group (string name) {
					this.devices = new List<JavaObjectWrapper<Device>> ();
					this.name = name;
				}
				public Group(string name, List<JavaObjectWrapper<Device>> devices) {
					this.name = name;
					this.devices = devices;
				}
			}
			
			/// <summary>
			/// Android's Filter runs PerformFiltering on a worker thread and PublishResults on the
			/// UI thread.
			/// </summary>
			private class DeviceFitler : global::Android.Widget.Filter {
				
				private readonly DeviceAdapter adapter;
				
				public DeviceFitler(DeviceAdapter adapter) {
					this.adapter = adapter;
				}
				
				/// <summary>
				/// Carries the group map and id list together through FilterResults.Values.
				/// </summary>
				private class Result : Java.Lang.Object {
					public readonly SortedDictionary<long, Group> groups;
					public readonly List<long> groupIds;
					public Result(SortedDictionary<long, Group> groups, List<long> groupIds) {
						this.groups = groups;
						this.groupIds = groupIds;
					}					
				}
				
				protected override FilterResults PerformFiltering (Java.Lang.ICharSequence constraint) {
					
					// A null constraint leaves query null, which the whitespace check below treats
					// as show everything.
					string query = null; // Null constraint = get all devices.
					try {query = constraint.ToString ();} catch {}
					
					SortedDictionary<long, Group> allGroups;
					List<long> allGroupIds;
					// Copies the map and each group's device list under the lock. Filtering then
					// works on a snapshot that later Devices assignments or AddDevice calls cannot
					// change.
					lock (adapter.allGroupsLock) {
						allGroups = new SortedDictionary<long, Group> (adapter.allGroups);
						foreach (KeyValuePair<long,Group> i in adapter.allGroups) {
							allGroups [i.Key] = new Group (i.Value.name, new List<JavaObjectWrapper<Device>> (i.Value.devices));
						}
						allGroupIds = new List<long> (adapter.allGroupIds);
					}
					
					FilterResults ret = new FilterResults ();
					
					// An empty or whitespace query publishes the whole snapshot.
					if (string.IsNullOrWhiteSpace (query)) {
						ret.Values = new Result (allGroups, allGroupIds);
						ret.Count = allGroupIds.Count;
						
						return ret;
					}
					
					SortedDictionary<long, Group> filteredGroups = new SortedDictionary<long, Group> ();
					List<long> filteredGroupIds;
					
					// A name matches if it starts with the query or has a word starting with it,
					// ignoring case. For "lamp", "Lamp hall" and "Hall lamp" match but "Floorlamp"
					// does not.
					string queryWord = " " + query;
					
					Func<JavaObjectWrapper<Device>, bool> func = obj =>
						obj.Value.Name.StartsWith (query, StringComparison.OrdinalIgnoreCase) || obj.Value.Name.IndexOf (queryWord, StringComparison.OrdinalIgnoreCase) >= 0;
					
					foreach (KeyValuePair<long, Group> kv in allGroups) {
						// A group whose name matches is kept whole. Otherwise only its matching
						// devices are kept, and a group with no matches is dropped.
						if (kv.Value.name.StartsWith (query, StringComparison.OrdinalIgnoreCase) || kv.Value.name.IndexOf (queryWord, StringComparison.OrdinalIgnoreCase) >= 0)
							filteredGroups.Add (kv.Key, new Group (kv.Value.name, kv.Value.devices));
						else {
							List<JavaObjectWrapper<Device>> filteredDevices = kv.Value.devices.Where (func).ToList ();
							if (filteredDevices.Any ())
								filteredGroups.Add (kv.Key, new Group (kv.Value.name, filteredDevices));
						}
					}
					
					filteredGroupIds = new List<long> (filteredGroups.Count);
					filteredGroupIds.AddRange (filteredGroups.Keys);
					
					ret.Values = new Result (filteredGroups, filteredGroupIds);
					ret.Count = filteredGroupIds.Count;
					
					return ret;
				}

				/// <summary>
				/// Swaps in the new filtered references on the UI thread, then redraws and expands
				/// every group.
				/// </summary>
				protected override void PublishResults (Java.Lang.ICharSequence constraint, FilterResults results) {
					Result r = (Result)results.Values;
					
					adapter.filteredGroupIds = r.groupIds;
					adapter.filteredGroups = r.groups;
					
					adapter.NotifyDataSetChanged ();
					adapter.ExpandAllGroups ();
				}
			}
		}
	}
}
