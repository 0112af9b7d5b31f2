/*
 * Shows the current installation's devices in a searchable check list and returns the chosen
 * device IDs, one interface name and the caller's request tag as an activity result. Callers build
 * the launch intent with NewInstance and read the answer with GetResultFromIntent. OnCreate
 * unpacks the extras into fields that the nested adapter reads through its activity reference. The
 * adapter keeps the full device list, a filtered copy produced by its Filter from the search text,
 * and the IDs that the current selection disables. A menu switches a monitor mode that lists only
 * devices whose values changed after a stored time, newest first, and push callbacks add such
 * devices as they change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using TorsaRex.Core.Lib.Model;
using Android.Content;
using Android.Support.V7.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using ActionBar = Android.Support.V7.App.ActionBar;
using TorsaRex.Commons;
using Com.TorsaRex.Android.Utils;
using Android.Util;
using Debug = System.Diagnostics.Debug;

namespace Com.TorsaRex.Android.Views
{
	[Activity(
		Label = "@string/device_list_activity_title",
		WindowSoftInputMode = SoftInput.StateUnchanged)]
	public class DeviceListActivity : AbsPushReceiverActivity
	{
		/// <summary>
		/// These keys are shared by the launch intent, the result intent and the saved state.
		/// KeyInterfaces holds a string array on launch but a single string in the result, and
		/// KeySelectedArray is used both in the result and in the saved bundle.
		/// </summary>
		private const string KeyInterfaces = "KeyInterfaces";
		private const string KeyInterfaceGroupsKeys = "KeyInterfaceGroupsKeys";
		private const string KeyInterfaceGroupsValues = "KeyInterfaceGroupsValues";
		private const string KeyBehaviour = "KeyBehaviour";
		private const string KeyDisabledArray = "KeyDisabledArray";
		private const string KeyMonitorTime = "KeyMonitorTime";
		private const string KeySelectedArray = "KeySelectedArray";
		private const string KeyRequestTag = "KeyRequestTag";
		/// <summary>
		/// Shared with the adapter, which adds and removes IDs as check boxes change; it is saved
		/// across recreation in OnSaveInstanceState.
		/// </summary>
		private ISet<long> selectedIds;
		/// <summary>
		/// IDs passed in by the caller. The adapter's IsEnabled keeps these rows disabled, and with
		/// CheckDisabledIds the first of them in the list becomes the reference device for
		/// UpdateDisabledList.
		/// </summary>
		private ISet<long> disabledIds;
		/// <summary>
		/// Null means no interface filter, so every interface is accepted.
		/// </summary>
		private ISet<string> interfaces;
		/// <summary>
		/// Maps an interface name to a group number; under DisableOtherInterfaces, two interfaces
		/// with the same number do not disable each other.
		/// </summary>
		private Dictionary<string, int> interfaceGroups;
		private DevicesAdapter adapter;
		private SearchView searchView;
		private bool isMonitorChecked;
		/// <summary>
		/// Start of monitoring as DateTime.ToOADate, days as a double, compared against each
		/// device's CurrentValuesChanged2.
		/// </summary>
		private double timeMonitor;
		private View nextButtonLayout;
		private Button nextButton;

		/// <summary>
		/// Optional extras are only written when non-empty, so OnCreate's null checks treat empty
		/// input as absent. The groups dictionary is split into parallel key and value arrays,
		/// which line up because a Dictionary enumerates Keys and Values in matching order.
		/// </summary>
		public static Intent NewInstance(Context context, string requestTag, Behaviour behaviour,
			IEnumerable<long> disableIds, Dictionary<string, int> interfaceGroups, params string[] interfaces)
		{
			var intent = new Intent(context, typeof(DeviceListActivity));
			intent.PutExtra(KeyRequestTag, requestTag);
			intent.PutExtra(KeyBehaviour, (int)behaviour);
			if (disableIds != null && disableIds.Any())
			{
				intent.PutExtra(KeyDisabledArray, disableIds.ToArray());
			}
			if (interfaces != null && interfaces.Length > 0)
			{
				intent.PutExtra(KeyInterfaces, interfaces);
			}

			if (interfaceGroups != null)
			{
				intent.PutExtra(KeyInterfaceGroupsKeys, interfaceGroups.Keys.ToArray());
				intent.PutExtra(KeyInterfaceGroupsValues, interfaceGroups.Values.ToArray());
			}
			return intent;
		}

		public static Intent NewInstance(Context context, string requestTag, Behaviour behaviour,
			IEnumerable<long> disableIds, params string[] interfaces)
		{
			// Passing null groups means no two different interfaces are ever treated as one group.
			return NewInstance(context, requestTag, behaviour, disableIds, null, interfaces);
		}

		public static ResultList GetResultFromIntent(Intent intent)
		{
			// Reads the intent built by OnSelect, where KeyInterfaces holds the single interface
			// of the selection.
			return new ResultList(intent.GetStringExtra(KeyRequestTag), intent.GetLongArrayExtra(KeySelectedArray), intent.GetStringExtra(KeyInterfaces));
		}

		/// <summary>
		/// Flags combine. PickMultiple equals None, so nothing is disabled and no tap closes the
		/// screen. When both disable flags are set, the adapter applies DisableOthers.
		/// </summary>
		[Flags]
		public enum Behaviour
		{
			None = 0,
			DisableOtherInterfaces = 0x1,
			DisableOthers = 0x2,
			CloseOnFirstClick = 0x4,
			CheckDisabledIds = 0x8,

			/// <summary>
			/// The first tap returns its device at once; once a box is checked, every other row is
			/// disabled, so at most one stays checked.
			/// </summary>
			PickSingleDevice = DisableOthers | CloseOnFirstClick,
			PickSingleInterface = DisableOtherInterfaces | CloseOnFirstClick,
			PickMultiple = 0
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			if (App.IsTablet(this))
			{
				Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
			}
			SupportActionBar.SetDisplayShowHomeEnabled (true);
			SupportActionBar.SetDisplayHomeAsUpEnabled (true);
			// With no interfaces extra, interfaces stays null and both RefreshDevices and
			// OnDeviceValueChanged accept any interface.
			var intrfcs = Intent.GetStringArrayExtra(KeyInterfaces);
			// A model interface that extends a named one (a convector thermostat is a thermostat) is offered with it.
			interfaces = intrfcs == null ? null : new HashSet<string>(intrfcs.Concat(typeof(Thermostat).Assembly.GetTypes()
				.Where(t => t.IsInterface && t.Namespace == typeof(Thermostat).Namespace && t.GetInterfaces().Any(i => intrfcs.Contains(i.Name))).Select(t => t.Name)));
			long[] disbled = Intent.GetLongArrayExtra(KeyDisabledArray);
			disabledIds = disbled == null ? new HashSet<long>() : new HashSet<long>(disbled);
			var keys = Intent.GetStringArrayExtra(KeyInterfaceGroupsKeys);
			var values = Intent.GetIntArrayExtra(KeyInterfaceGroupsValues);
			// Pairs index i of both arrays written by NewInstance: keys {"A","B"} with values
			// {1,1} put both interfaces in group 1.
			interfaceGroups = keys == null || values == null ? new Dictionary<string, int>(0) : new Dictionary<string, int>(keys.Length);
			if (keys != null && values != null)
			{
				for (int i = 0; i < keys.Length; i++)
				{
					interfaceGroups.Add(keys[i], values[i]);
				}
			}
			// The selection comes only from saved state, so a fresh launch starts with nothing
			// checked.
			selectedIds = savedInstanceState != null && savedInstanceState.ContainsKey(KeySelectedArray) ?
				new HashSet<long>(savedInstanceState.GetLongArray(KeySelectedArray)) : 
				new HashSet<long>();
			// OnSaveInstanceState writes the time only while monitoring, so the key's presence
			// restores the mode.
			if (savedInstanceState != null && savedInstanceState.ContainsKey(KeyMonitorTime))
			{
				isMonitorChecked = true;
				timeMonitor = savedInstanceState.GetDouble(KeyMonitorTime);
			}

			// The adapter's constructor assigns Devices, which runs FilterAll while searchView is
			// still null; FilterAll checks for that case.
			adapter = new DevicesAdapter(this, (Behaviour)Intent.GetIntExtra(KeyBehaviour, 0));

			SetContentView(Resource.Layout.list);

			FindViewById<ListView>(global::Android.Resource.Id.List).Adapter = adapter;
			FindViewById (Resource.Id.dummyBottomMarginFrame).Visibility = isMonitorChecked ? ViewStates.Visible : ViewStates.Gone;
			searchView = new SearchView(new ContextThemeWrapper(this, Resource.Style.Design));
			searchView.QueryTextChange += (object sender, SearchView.QueryTextChangeEventArgs e) =>
			{
				// Every change to the search text re-runs the adapter's filter.
				adapter.Filter.InvokeFilter(e.NewText);
			};
			searchView.SetImeOptions((ImeAction)ImeFlags.NoExtractUi);
			SupportActionBar.SetCustomView (searchView, new ActionBar.LayoutParams((int)GravityFlags.Right));
			SupportActionBar.SetDisplayShowCustomEnabled(true);

			// The query saved on pause or on a mode switch is restored and submitted, which raises
			// QueryTextChange and filters the list again.
			var qry = Storage.DeviceSearchString;
			if (!string.IsNullOrEmpty(qry))
			{
				searchView.Iconified = false;
				searchView.SetQuery(qry, true);
			}
			nextButtonLayout = FindViewById (Resource.Id.nextButtonLayout);
			nextButton = FindViewById<Button>(global::Android.Resource.Id.Button1);
			nextButton.Click += (object sender, EventArgs e) => {
				OnNextButtonClicked();
			};

			adapter.ItemCheckedChange += (object s, EventArgs e) =>
			{
				UpdateNextButton();
			};
			// Raised only with CloseOnFirstClick while nothing is checked, and returns that single
			// device.
			adapter.FirstSingleClick += (s, e) =>
			{
				OnSelect(new long[]{ e.Device.ID }, e.Device.Interface);
			};
		}

		/// <summary>
		/// The count covers only selected IDs present in the adapter's full list: with {1,2}
		/// selected and only device 1 listed, the label reads one selection. At zero the bar is
		/// hidden.
		/// </summary>
		private void UpdateNextButton()
		{
			int checkedCount = adapter.CheckedItemCount;
			nextButtonLayout.FindViewById<TextView>(global::Android.Resource.Id.Text1).Text = checkedCount > 0 ? this.Resources.GetQuantityString(Resource.Plurals.number_of_selections, checkedCount, checkedCount) : string.Empty;
			nextButtonLayout.Visibility = checkedCount > 0 ? ViewStates.Visible : ViewStates.Gone;
		}

		protected override void OnSaveInstanceState(Bundle outState)
		{
			base.OnSaveInstanceState(outState);
			outState.PutLongArray(KeySelectedArray, selectedIds.ToArray());
			if (isMonitorChecked)
			{
				outState.PutDouble(KeyMonitorTime, timeMonitor);
			}
		}

		/// <summary>
		/// The interface reported is that of the first ID the HashSet yields, in no defined order.
		/// When Storage returns null for it, no result is set and the screen stays open.
		/// </summary>
		private void OnNextButtonClicked()
		{
			Device device = Storage.GetDevice(Storage.InstallationID, selectedIds.FirstOrDefault());
			if (device != null)
			{
				OnSelect(selectedIds.ToArray(), device.Interface);
			}
		}

		public struct ResultList
		{
			public readonly long[] SelectedDevices;
			public readonly string Interface;
			public readonly string RequestTag;

			public ResultList(string requestTag, long[] selectedDevices, string intrface)
			{
				RequestTag = requestTag;
				SelectedDevices = selectedDevices;
				Interface = intrface;
			}
		}


		/// <summary>
		/// The request tag is copied from the launching intent so the caller can match the answer
		/// to its request.
		/// </summary>
		private void OnSelect(long[] selectedDevices, string intrface)
		{
			Intent data = new Intent();
			data.PutExtra(KeySelectedArray, selectedDevices);
			data.PutExtra(KeyInterfaces, intrface);
			data.PutExtra(KeyRequestTag, Intent.GetStringExtra(KeyRequestTag));
			SetResult(Result.Ok, data);
			Finish();
		}

		#region Menu
		/// <summary>
		/// Only the item that switches to the other mode is shown; InvalidateOptionsMenu in
		/// OnOptionsItemSelected re-runs this.
		/// </summary>
		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.device_list, menu);
			menu.FindItem(Resource.Id.menu_bar).SetVisible(!isMonitorChecked);
			menu.FindItem(Resource.Id.menu_bar2).SetVisible(isMonitorChecked);
			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				// Entering monitor mode stores the query, records now as the start time and
				// empties the list, so only devices changing afterwards appear through
				// OnDeviceValueChanged or RefreshDevices.
				case Resource.Id.menu_bar:
					isMonitorChecked = true;
					if (searchView != null)
					{
						Storage.DeviceSearchString = searchView.Query;
					}
					InvalidateOptionsMenu();
					FindViewById (Resource.Id.dummyBottomMarginFrame).Visibility = ViewStates.Visible;
					timeMonitor = DateTime.UtcNow.ToOADate();
					adapter.Devices = null;
					return true;
				// Leaving monitor mode reloads the full list sorted by name.
				case Resource.Id.menu_bar2:
					isMonitorChecked = false;
					if (searchView != null)
					{
						Storage.DeviceSearchString = searchView.Query;
					}
					InvalidateOptionsMenu();
					FindViewById (Resource.Id.dummyBottomMarginFrame).Visibility = ViewStates.Gone;
					RefreshDevices();
					return true;
				// Home behaves like Back and then still reaches the base handler.
				case global::Android.Resource.Id.Home:
					OnBackPressed();
					break;
			}
			return base.OnOptionsItemSelected(item);
		}
		#endregion Menu

		#region implemented abstract members of AbsPushReceiverActivity

		/// <summary>
		/// The list is rebuilt because devices may have changed while paused, then the selection
		/// bar is updated against that list.
		/// </summary>
		protected override void OnResume()
		{
			base.OnResume();
			RefreshDevices();
			UpdateNextButton();
		}

		protected override void OnPause()
		{
			base.OnPause();
			Storage.DeviceSearchString = searchView.Query;
		}

		/// <summary>
		/// Holds Storage.DevicesLock while reading the devices. Both modes keep devices whose
		/// Visibility has the Unimportant flag set, that match the interface set, and that are not
		/// admin-only unless the user is admin. Monitor mode also requires a change after
		/// timeMonitor and sorts newest first; otherwise the sort is by name.
		/// </summary>
		void RefreshDevices()
		{
			lock (Storage.DevicesLock)
			{
				if (isMonitorChecked)
				{
					adapter.Devices = Storage.GetDevicesById (Storage.InstallationID).Values.Where (
						d => (d.Visibility & DeviceVisibility.Unimportant) != 0 && d.CurrentValuesChanged2 > timeMonitor
						&& (interfaces == null || interfaces.Contains (d.Interface))
						&& (Storage.IsAdmin || (d.Visibility & DeviceVisibility.Admin) == 0)
						).OrderByDescending (d => d.CurrentValuesChanged2).ToList ();
				} else {
					adapter.Devices = Storage.GetDevicesById(Storage.InstallationID).Values.Where(
						d => (d.Visibility & DeviceVisibility.Unimportant) != 0 && (interfaces == null || interfaces.Contains(d.Interface))
						&& (Storage.IsAdmin || (d.Visibility & DeviceVisibility.Admin) == 0))
						.OrderBy(d => d.Name).ToList();
				}
			}
		}

		public override void OnDeviceValueChanged(bool byUser, Device device, ValueLogType type, double value)
		{
			// Applies the same visibility, interface and admin tests as RefreshDevices, but not
			// the time test, and does nothing outside monitor mode.
			if (!isMonitorChecked || (device.Visibility & DeviceVisibility.Unimportant) == 0 || (interfaces != null && !interfaces.Contains(device.Interface)) ||
				(!Storage.IsAdmin && (device.Visibility & DeviceVisibility.Admin) != 0))
			{
				return;
			}
			adapter.AddDevice(device);
		}

		public override void OnDeviceRemoved(long instId, long[] deviceId)
		{
			RefreshDevices();
		}

		public override void OnCoreStatusChanged(long instId, string instName, CoreStatus status)
		{
		}

		public override void OnDevicesUpdated(bool devicesAdded)
		{
			// Only additions reload here; removals come through OnDeviceRemoved.
			if (devicesAdded)
			{
				RefreshDevices();
			}
		}
		#endregion implemented abstract members of AbsPushReceiverActivity

		/// <summary>
		/// Rows are device names. deviceList holds everything and filteredList what the ListView
		/// shows; Android's Filter copies deviceList on a worker thread, so deviceListLock guards
		/// it there and in the setters.
		/// </summary>
		private sealed class DevicesAdapter : BaseAdapter<string>, IFilterable
		{
			public event EventHandler<DeviceEventArgs> FirstSingleClick;
			public event EventHandler ItemCheckedChange;

			DeviceFitler filter;
			private readonly Behaviour behaviour;
			/// <summary>
			/// IDs disabled by the current selection, rebuilt by UpdateDisabledList; the activity's
			/// own disabledIds are checked separately.
			/// </summary>
			private readonly ISet<long> disabledIds = new HashSet<long> ();
			/// <summary>
			/// Called with the reference device and another device; true disables the other. It
			/// stays null unless a disable flag is set.
			/// </summary>
			private Func<Device, Device, bool> disabledFunc;
			private readonly DeviceListActivity activity;
			private List<Device> deviceList, filteredList;
			private object deviceListLock = new object();

			public List<Device> Devices {
				set {
					lock (deviceListLock)
					{
						// A null value becomes an empty list. filteredList shows the whole list
						// until the filter publishes its result.
						deviceList = value ?? new List<Device>(0);
						filteredList = deviceList;
						UpdateDisabledList ();
					}
					FilterAll ();
				}
			}

			public DevicesAdapter(DeviceListActivity activity, Behaviour behaviour)
			{
				this.behaviour = behaviour;
				this.activity = activity;
				Devices = null;
				if ((behaviour & Behaviour.DisableOthers) != 0)
				{
					disabledFunc = (devSelected, devOther) => devSelected.ID != devOther.ID;
				} else if ((behaviour & Behaviour.DisableOtherInterfaces) != 0)
				{
					// A selected "A" disables a "B" row unless both names map to the same group
					// number.
					disabledFunc = (devSelected, devOther) => devSelected.Interface != devOther.Interface && !IsSameGroup(devSelected.Interface, devOther.Interface);
				}
			}

			/// <summary>
			/// Re-applies the current search text, or the empty string, which lets every device
			/// through.
			/// </summary>
			private void FilterAll()
			{
				NotifyDataSetChanged ();
				string qry = string.Empty;
				if (activity.searchView != null && activity.searchView.Query != null)
				{
					qry = activity.searchView.Query;
				}
				Filter.InvokeFilter (qry);
			}

			/// <summary>
			/// Removes any entry with the same ID, then puts the device at the top, keeping monitor
			/// mode newest first without duplicates.
			/// </summary>
			public void AddDevice(Device device)
			{
				lock (deviceListLock)
				{
					var index = deviceList.FindIndex (d => d.ID == device.ID);
					if (index != -1)
					{
						deviceList.RemoveAt (index);
					}
					deviceList.Insert (0, device);
					UpdateDisabledList ();
				}
				FilterAll ();
			}

			public int CheckedItemCount
			{
				get
				{
					// Counts over deviceList, so checked devices hidden by the search still count.
					return deviceList.Count (d => activity.selectedIds.Contains (d.ID));
				}
			}

			private void OnFirstSingleClick(DeviceEventArgs e)
			{
				if (FirstSingleClick != null)
				{
					FirstSingleClick(this, e);
				}

			}
			private void OnItemCheckedChange(EventArgs e)
			{
				if (ItemCheckedChange != null)
				{
					ItemCheckedChange(this, e);
				}
			}

			#region implemented abstract members of BaseAdapter

			public override string this[int position] {
				get { return filteredList[position].Name; }
			}

			public override int Count {
				get { return filteredList.Count; }
			}

			public override long GetItemId(int position)
			{
				return position;
			}

			/// <summary>
			/// False makes the ListView ask IsEnabled for each row.
			/// </summary>
			public override bool AreAllItemsEnabled()
			{
				return false;
			}

			public override bool IsEnabled(int position)
			{
				Device dev = filteredList [position];
				return !disabledIds.Contains (dev.ID) && !activity.disabledIds.Contains (dev.ID);
			}

			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				if (convertView == null)
				{
					convertView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.device_list_item_multiple, parent, false);
				}

				var check = convertView.FindViewById<CheckBox>(global::Android.Resource.Id.Checkbox);
				check.Text = this[position];
				check.Tag = position;

				var dev = filteredList[position];

				var drw = check.GetCompoundDrawables ();
				// Assumes the icon drawables have consecutive resource IDs in enum order: an Icon
				// value of 3 picks icon0 plus 3.
				int iconRes = Resource.Drawable.icon0 + (int)dev.Icon;
				// Replaces only the left drawable and keeps the top, right and bottom ones.
				check.SetCompoundDrawablesWithIntrinsicBounds(parent.Resources.GetDrawable(iconRes), drw[1], drw[2], drw[3]);

				// Handlers are removed before being added again so a recycled row never carries
				// them twice; disabled rows end up with none.
				check.CheckedChange -= check_CheckedChange;
				var dummy = convertView.FindViewById (Resource.Id.dummyDeviceView);
				// Both views carry the row position, which the click handlers read back.
				dummy.Tag = position;
				dummy.Click -= dummy_Click;
				dummy.LongClick -= dummy_LongClick;

				bool enabled = IsEnabled(position);
				if (enabled)
				{
					check.CheckedChange += check_CheckedChange;
					dummy.LongClick += dummy_LongClick;
					dummy.Click += dummy_Click;
				}
				check.Checked = activity.selectedIds.Contains(dev.ID);
				convertView.Enabled = convertView.Clickable = enabled;
				check.Enabled = check.Clickable = enabled;
				dummy.Clickable = enabled;
				return convertView;
			}
			void dummy_LongClick(object sender, View.LongClickEventArgs e)
			{
				((View)((View)sender).Parent).FindViewById<CheckBox>(global::Android.Resource.Id.Checkbox).Toggle();
			}

			/// <summary>
			/// Updates the shared selection, tells the activity, then recomputes disabled rows and
			/// redraws them.
			/// </summary>
			void check_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
			{
				int position = (int)((View)sender).Tag;
				if (e.IsChecked)
				{
					activity.selectedIds.Add(filteredList[position].ID);
				} else
				{
					activity.selectedIds.Remove(filteredList[position].ID);
				}
				OnItemCheckedChange (EventArgs.Empty);
				UpdateDisabledList();
				NotifyDataSetChanged();
			}

			void dummy_Click(object sender, EventArgs e)
			{
				int position = (int)((View)sender).Tag;
				// With CloseOnFirstClick and nothing checked, the tap returns the device at once;
				// otherwise it toggles the row's box, as a long click does.
				if (CheckedItemCount == 0 && behaviour.HasFlag(Behaviour.CloseOnFirstClick))
				{
					OnFirstSingleClick (new DeviceEventArgs (filteredList [position]));
				} else
				{
					((View)((View)sender).Parent).FindViewById<CheckBox> (global::Android.Resource.Id.Checkbox).Toggle ();
				}
			}

			#endregion implemented abstract members of BaseAdapter

			/// <summary>
			/// The reference device is the first caller-disabled one when CheckDisabledIds is set,
			/// otherwise the first selected one in the list. Every device for which disabledFunc
			/// returns true is disabled: with DisableOthers and device 5 selected among 3, 5 and 7,
			/// IDs 3 and 7 are disabled. Without a reference, nothing is.
			/// </summary>
			private void UpdateDisabledList()
			{
				disabledIds.Clear();
				if (disabledFunc == null || !deviceList.Any())
				{
					return;
				}
				Device dev = null;
				if ((behaviour & Behaviour.CheckDisabledIds) != 0)
				{
					dev = deviceList.FirstOrDefault (d => activity.disabledIds.Contains (d.ID));
				}

				if (dev == null)
					dev = deviceList.FirstOrDefault(d => activity.selectedIds.Contains(d.ID));

				disabledIds.Clear();
				if (dev != null)
					foreach (var d in deviceList.Where(d =>disabledFunc(dev, d)))
				{
					disabledIds.Add(d.ID);
				}
			}

			private bool IsSameGroup(string interface1, string interface2)
			{
				int group1, group2;
				// False when either interface is missing from the map.
				return activity.interfaceGroups.TryGetValue(interface1, out group1) && activity.interfaceGroups.TryGetValue(interface2, out group2) &&
					group1 == group2;
			}

			#region IFilterable implementation

			public Filter Filter {
				get {
					return filter ?? (filter = new DeviceFitler(this));
				}
			}

			#endregion

			public class DeviceEventArgs : EventArgs
			{
				public readonly Device Device;
				public DeviceEventArgs(Device device)
				{
					Device = device;
				}
			}

			#region Filter
			/// <summary>
			/// PerformFiltering runs off the UI thread on a copy of the list. A device matches when
			/// its name starts with the query or contains a space followed by it, ignoring case:
			/// "lamp" matches "Lamp hall" and "Hall lamp" but not "Floorlamp". A null constraint
			/// leaves qry null, which returns every device.
			/// </summary>
			private class DeviceFitler : Filter
			{
				readonly DevicesAdapter adapter;

				public DeviceFitler(DevicesAdapter adapter)
				{
					this.adapter = adapter;
				}

				#region implemented abstract members of Filter

				protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
				{
					string qry = null;
					try
					{
						qry = constraint.ToString();
					} catch { }
					List<Device> devices;
					lock (adapter.deviceListLock)
					{
						devices = new List<Device>(adapter.deviceList);
					}
					var results = new FilterResults();
					if (string.IsNullOrWhiteSpace(qry))
					{
						// Results are wrapped because FilterResults.Values must hold a Java
						// object.
						results.Values = new Com.TorsaRex.Android.Utils.JavaObjectWrapper<List<Device>>(devices);
						results.Count = devices.Count;
					}
					else
					{
						var query = qry;
						var queryEmptyBefore = " " + qry;
						var found = devices.Where(d => d.Name.StartsWith(query, StringComparison.CurrentCultureIgnoreCase)
							|| d.Name.IndexOf(queryEmptyBefore, StringComparison.CurrentCultureIgnoreCase) >= 0).ToList();
						
						results.Values = new Com.TorsaRex.Android.Utils.JavaObjectWrapper<List<Device>>(found);
						results.Count = found.Count;
					}
					return results;
				}

				protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
				{
					// Runs on the UI thread and unwraps the same wrapper type that
					// PerformFiltering stored.
					adapter.filteredList = ((JavaObjectWrapper<List<Device>>)results.Values).Value;
					adapter.NotifyDataSetChanged();
				}
				#endregion
			}
			#endregion Filter
		}
	}
}
