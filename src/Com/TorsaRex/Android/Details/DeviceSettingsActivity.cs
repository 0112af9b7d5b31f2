/*
 * Lets the user edit a stored device's settings across tabs and sends any changes to the server
 * when the screen is left with back or up. OnCreate loads the device by the id passed in the
 * intent. It then builds two string dictionaries, general fields and device-specific properties,
 * either from the saved instance state or from the device. It adds a tab for each dictionary, and
 * selecting a tab swaps in the fragment type stored in that tab's tag. OnSaveInstanceState stores
 * both dictionaries as JSON so they survive recreation. OnBackPressed applies the dictionaries and
 * any rename to Device, and only if something changed does it start an asynchronous Api request
 * carrying the device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Graphics.Drawable;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Com.TorsaRex.Android.Views;
using Com.TorsaRex.Android.Utils;
using Newtonsoft.Json;
using TorsaRex.Commons;
using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.Model;
using Fragment = Android.Support.V4.App.Fragment;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using AlertDialog = Android.Support.V7.App.AlertDialog;


namespace Com.TorsaRex.Android.Details
{
	[Activity(Label = "DeviceSettingsActivity", Theme = "@style/TorsaRexTheme.NoActionBar")]
	public class DeviceSettingsActivity : AppCompatActivity
	{
		/// <summary>
		/// Intent extra holding the device id as a long; OnCreate reads it with 0 as the default
		/// when the extra is absent.
		/// </summary>
		public const string ExtraDeviceID = "torsarex.android.DeviceSettingsActivity.EXTRA_DEVICEID";

		/// <summary>
		/// Bundle keys under which OnSaveInstanceState stores each dictionary as JSON and OnCreate
		/// reads it back.
		/// </summary>
		const string KeyGeneralProperties = "GeneralProperties";
		const string KeyDeviceProperties = "DeviceProperties";

		/// <summary>
		/// Request code that OnActivityResult checks before handing a device-list result to the
		/// settings fragment on screen.
		/// </summary>
		public const int RequestCodeDeviceList = 10000;

		public Device Device { get; set; }
		public Dictionary<string, string> GeneralProperties { get; set; }
		public Dictionary<string, string> DeviceProperties { get; set; }
		Toast toast;
		/// <summary>
		/// Set by the rename dialog when the name differs, so OnBackPressed still sends the device
		/// if no property changed.
		/// </summary>
		bool nameChanged;

		TabLayout menu;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			if (App.IsTablet(this)) 
				Window.SetFlags (WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);

            RequestedOrientation = this.GetScreenOrientation();

            Device = Storage.GetDevice(Storage.InstallationID, Intent.GetLongExtra(ExtraDeviceID, 0));
			// With no matching device there is nothing to edit, so the activity closes before any
			// view is built.
			if (Device == null) {
				Finish();
				return;
			}

			toast = Toast.MakeText(this, string.Empty, ToastLength.Short);

			try
			{
				// On a fresh start bundle is null, so this call throws; the empty catch swallows
				// it and the finally block builds the defaults.
				DeviceProperties = JsonConvert.DeserializeObject<Dictionary<string, string>>(bundle.GetString(KeyDeviceProperties));
			}
			catch { }
			finally
			{
				// The fallback copies the device's properties into a new dictionary, so edits stay
				// local until OnBackPressed applies them.
				if (DeviceProperties == null)
					DeviceProperties = new Dictionary<string, string>(Device.GetProperties());
			}

			try
			{
				GeneralProperties = JsonConvert.DeserializeObject<Dictionary<string, string>>(bundle.GetString(KeyGeneralProperties));
			}
			catch { }
			finally
			{
				if (GeneralProperties == null)
				{
					// Every value is kept as a string; SetGeneralProperties parses Visibility back
					// with ToEnum.
					GeneralProperties = new Dictionary<string, string>();
					GeneralProperties.Add("Visibility", Device.Visibility.ToInvariantString());
					GeneralProperties.Add("Model", Device.Model);
				}

				var logValues = false;
				string val;
				// LogValues moves from the device properties to the general tab; an unparsable
				// value leaves logValues false.
				if (DeviceProperties.TryGetValue("LogValues", out val))
				{
					bool.TryParse(val, out logValues);
					DeviceProperties.Remove("LogValues");
				}

				// After a restore the saved general dictionary already holds LogValues, so the
				// restored choice is not overwritten.
				if (!GeneralProperties.ContainsKey("LogValues"))
					GeneralProperties.Add("LogValues", logValues.ToInvariantString());
			}



            SetContentView (Resource.Layout.DeviceSettingsContent);

            SetSupportActionBar (FindViewById<Toolbar>(Resource.Id.Toolbar));

            menu = FindViewById<TabLayout>(Resource.Id.Menu);
            menu.TabSelected += menu_TabSelected;

			// The drawable is picked by adding the icon's enum value to ic_device_0, so the icon
			// resources need consecutive ids in enum order.
			var image = this.Resources.GetDrawable(Resource.Drawable.ic_device_0 + (int)Device.Icon);
			// Mutate gives this drawable its own state, so the white tint does not change other
			// uses of the same icon.
			image = DrawableCompat.Wrap(image.Mutate());
            DrawableCompat.SetTint(image, this.Resources.GetColor(global::Android.Resource.Color.White));

			SupportActionBar.Title = Device.Name;
            SupportActionBar.SetIcon (image);

            SupportActionBar.SetDisplayShowHomeEnabled (true);
            SupportActionBar.SetDisplayHomeAsUpEnabled (true);
            
            AddSubMenu (Resource.String.DeviceSettingsMenuGeneral, typeof(DeviceSettingsFragmentGeneral));
            // The device tab appears only if properties remain once LogValues is moved out; a
            // device whose only property is LogValues gets just the general tab.
            if (DeviceProperties.Any())
				AddSubMenu(Resource.String.DeviceSettingsMenuDevice, typeof(DeviceSettingsFragmentDevice));
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.DeviceSettingsOptions, menu);

            return base.OnCreateOptionsMenu(menu);
        }

        void menu_TabSelected (object sender, TabLayout.TabSelectedEventArgs e)
        {
            var wrapper = e.Tab.Tag as JavaObjectWrapper<Type>;
            if (wrapper != null)
            {
                // The fragment is created by its Java class name and replaces whatever fragment
                // FrameContent holds.
                var instance = Fragment.Instantiate (this, Java.Lang.Class.FromType (wrapper.Value).Name);
                SupportFragmentManager.BeginTransaction ().Replace (Resource.Id.FrameContent, instance).Commit ();
            }
        }

        protected override void OnSaveInstanceState (Bundle outState)
        {
            base.OnSaveInstanceState (outState);

            outState.PutString(KeyGeneralProperties, JsonConvert.SerializeObject(GeneralProperties));
            outState.PutString(KeyDeviceProperties, JsonConvert.SerializeObject(DeviceProperties));
        }

        /// <summary>
        /// Writes the general fields back onto Device and reports whether Visibility or Model
        /// changed; LogValues is copied back into DeviceProperties, where OnCreate took it from.
        /// </summary>
        bool SetGeneralProperties()
        {
            var changed = false;

            var visibility = GeneralProperties["Visibility"].ToEnum<DeviceVisibility>();
            changed |= visibility != Device.Visibility;
            Device.Visibility = visibility;

            var model = GeneralProperties["Model"];
            changed |= Device.Model != model;
            Device.Model = model;

            DeviceProperties["LogValues"] = GeneralProperties["LogValues"];

            return changed;
        }

        public override bool OnOptionsItemSelected (IMenuItem item)
        {
            switch (item.ItemId) {
				// The up arrow goes through OnBackPressed, so it saves changes the same way back
				// does.
				case global::Android.Resource.Id.Home:
						OnBackPressed ();
						break;
				case Resource.Id.MenuRename:
						ShowRenameDialog ();
						break;
			}

            return base.OnOptionsItemSelected(item);
        }

		public override void OnBackPressed ()
        {
            // The non-short-circuit | makes both property writes run even when nameChanged is
            // already true.
            if (nameChanged | SetGeneralProperties() |
                Device.SetProperties(DeviceProperties))
            {
                // The callback shows a toast for a failed save (204 is success); a 409 conflict
                // and any other code get different texts.
                new Api(Api.Command.Devices).PatchAsync(null, r => {
                        if (r.Code == 204)
                            return;
                        toast.SetText(r.Code == (int)System.Net.HttpStatusCode.Conflict ? Resource.String.StorageConflict : Resource.String.ServerError);
                        toast.Show();
                    }, Device);
            }

            base.OnBackPressed();
        }

        void ShowRenameDialog ()
        {
            var view = LayoutInflater.From (this).Inflate (Resource.Layout.GenericDialogRenameId, null);
            var editText = view.FindViewById<EditText> (global::Android.Resource.Id.Text1);
            editText.Text = Device.Name;
            new AlertDialog.Builder (this)
				.SetTitle (Resource.String.DialogTitleRename)
				.SetView (view)
				.SetPositiveButton (global::Android.Resource.String.Ok, delegate {
						SupportActionBar.Title = editText.Text;
						// A changed name is recorded so OnBackPressed sends it too.
						nameChanged |= Device.Name != editText.Text;
						Device.Name = editText.Text;
					})
				.SetNegativeButton (global::Android.Resource.String.Cancel, (IDialogInterfaceOnClickListener)null).Show ();
        }

        void AddSubMenu(int textRes, Type fragmentType)
        {
			// The fragment type is wrapped because a tab tag must be a Java object;
			// menu_TabSelected unwraps it.
			menu.AddTab(menu.NewTab().SetText(textRes).SetTag(new JavaObjectWrapper<Type>(fragmentType)));
        }

        protected override void OnActivityResult (int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok && requestCode == RequestCodeDeviceList)
            {
                // The result goes only to a fragment derived from DeviceSettingsFragment; any
                // other content ignores it.
                var fragment = SupportFragmentManager.FindFragmentById(Resource.Id.FrameContent) as DeviceSettingsFragment;
                if (fragment != null)
                    fragment.OnDeviceListResult(DeviceListActivity.GetResultFromIntent(data));
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
