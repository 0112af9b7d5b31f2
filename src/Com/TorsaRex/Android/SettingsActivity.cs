using System;
using System.Collections.Generic;
using Android.OS;
using Android.Preferences;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.App;
using TorsaRex.Core.Lib;

namespace Com.TorsaRex.Android
{
    /// <summary>
    /// Activity that displays the settings screens.
    /// </summary>
    [Activity(Label = "@string/settings")]
    public class SettingsActivity: Com.TorsaRex.Android.Views.PreferenceActivity
    {
        /// <summary>
        /// Called when the activity is starting.
        /// </summary>
        protected override void OnCreate (Bundle bundle)
        {
            base.OnCreate(bundle);

            if (App.IsTablet(this)) {
                // Hide statusbar
                var window = this.Window;
                window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
            }

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Subtitle = global::TorsaRex.Commons.Storage.InstallationName;

            
        }
        

        /// <summary>
        /// Called to build headers.
        /// </summary>
        public override void OnBuildHeaders(IList<PreferenceActivity.Header> target)
        {
            LoadHeadersFromResource(Resource.Xml.preference_headers, target);
        }

        /// <summary>
        /// Called when a header is clicked.
        /// </summary>
        public override void OnHeaderClick(Header header, int position)
        {
            // Header IDs are long values, but resource IDs are int constants, so a cast is needed
            // for the switch.
            switch ((int)header.Id) {
            case Resource.Id.user_mode_settings:
                // A non-admin must first pass the admin dialog; the base click then runs only on
                // success, through the helper, because base calls cannot be made inside a lambda.
                if (!global::TorsaRex.Commons.Storage.IsAdmin) {
                    LoginActivity.ShowAdminDialog(this, (s, e) => {BaseOnHeaderClick(header, position);});
                    return;
                }
                break;
            case Resource.Id.logout:
                // After Logout starts, the base handler still runs for the logout header.
                Logout();
                break;
            }

            // Just set the preference view
            base.OnHeaderClick(header, position);
        }

        /// <summary>
        /// <see cref="PreferenceActivity.IsValidFragment"/>
        /// </summary>
        protected override bool IsValidFragment(String fragmentName)
        {
            // Only these two registered fragments may be loaded by the header framework; the
            // strings must match the Register names below.
            return "com.torsarex.android.SettingsActivity$UserPreferenceFragment".Equals(fragmentName)
                || "com.torsarex.android.SettingsActivity$DevicePreferenceFragment".Equals(fragmentName);
        }

        /// <summary>
        /// Is called when a menu item has been selected.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId) {
            case global::Android.Resource.Id.Home:
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Unregister push notification, close session, clear user credentials and show <see cref="LoginActivity"/>.
        /// </summary>
        private void Logout()
        {
            Utils.PushService.UnRegister();
            // The local state is cleared at once, before the server is asked to end the session.
            global::TorsaRex.Commons.Storage.ClearCache();
            AppExtensions.GetApp(this).IFTTT.FromJson(null, false); // Clear list of already called smart rules

            // The login screen opens in the response handler, whatever the response code is.
            new Api(Api.Command.Session).DeleteAsync(null, a => {
                global::TorsaRex.Commons.Storage.LastUserTriedLoggingIn = string.Empty;
                global::TorsaRex.Commons.Storage.SessionID = string.Empty;
                Xamarin.Insights.Identify("X-Xamarin-Identify-Guest", null);
                
                var l = new Intent(this, typeof(LoginActivity));
                // ClearTask together with NewTask clears the back stack, so Back cannot return to
                // screens of the logged-out session.
                l.AddFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                StartActivity(l);
                Finish();
            });
        }

        /// <summary>
        /// Displays the preference view of the header, as the base implementation does.
        /// </summary>
        private void BaseOnHeaderClick(Header header, int position)
        {
            base.OnHeaderClick(header, position);
        }
        
        /// <summary>
        /// Fragment handling the root settings screen.
        /// </summary>
        [Register("com/torsarex/android/SettingsActivity$UserPreferenceFragment")]
        public class UserPreferenceFragment: PreferenceFragment
        {
            /// <summary>
            /// Key of admin mode preference.
            /// </summary>
            private const string KEY_ADMIN_MODE = "admin_mode_preference";

            /// <summary>
            /// Called when the fragment is created.
            /// </summary>
            public override void OnCreate (Bundle savedInstanceState)
            {
                base.OnCreate (savedInstanceState);
                
                // Load the preferences from an XML resource
                AddPreferencesFromResource(Resource.Xml.preferences_user);

                var switchPreference = (SwitchPreference)FindPreference(KEY_ADMIN_MODE);
                // The switch follows the stored admin state, not the value the preference saved
                // last time.
                switchPreference.Checked = global::TorsaRex.Commons.Storage.IsAdmin;
            }

            /// <summary>
            /// Called when a preference is clicked.
            /// </summary>
            public override bool OnPreferenceTreeClick (PreferenceScreen preferenceScreen, Preference preference)
            {
                switch (preference.Key) {
                case KEY_ADMIN_MODE:
                    ChangeUserMode((SwitchPreference)preference);
                    break;
                }
                return base.OnPreferenceTreeClick(preferenceScreen, preference);
            }

            /// <summary>
            /// Sets the user mode.
            /// </summary>
            /// <param name="preference">The new user mode.</param>
            private void ChangeUserMode (SwitchPreference preference)
            {
                if (preference.Checked) {
                    if (global::TorsaRex.Commons.Storage.IsAdmin == false) {
                        // Turning admin mode on needs a login: the switch goes back to off right
                        // away and is set to on only from the dialog's success handler.
                        preference.Checked = false;
                        LoginActivity.ShowAdminDialog(Activity, (s1, e1) => { preference.Checked = true;});
                        return;
                    }
                } else {
                    // Turning admin mode off needs no check.
                    global::TorsaRex.Commons.Storage.IsAdmin = false;
                }
            }
        }
        
        /// <summary>
        /// Fragment that handles the "Manage devices" screen.
        /// </summary>
        [Register("com/torsarex/android/SettingsActivity$DevicePreferenceFragment")]
        public class DevicePreferenceFragment: PreferenceFragment
        {
            /// <summary>
            /// Key of Install mode.
            /// </summary>
            private const string KEY_INSTALL_MODE = "install_mode_preference";
            /// <summary>
            /// Toast.
            /// </summary>
            private Toast toast;
            /// <summary>
            /// <see cref="Com.TorsaRex.Android.Views.AddDeviceHelper"/>.
            /// </summary>
            private Com.TorsaRex.Android.Views.AddDeviceHelper addDeviceHelper;

            /// <summary>
            /// Called when the fragment is created.
            /// </summary>
            public override void OnCreate(Bundle savedInstanceState)
            {
                base.OnCreate(savedInstanceState);

                // Load the preferences from an XML resource
                AddPreferencesFromResource(Resource.Xml.preferences_devices);

                toast = Toast.MakeText(Activity, string.Empty, ToastLength.Short);
                addDeviceHelper = new Com.TorsaRex.Android.Views.AddDeviceHelper(Activity, toast);
                addDeviceHelper.DeviceAdded+= addDeviceHelper_DeviceAdded;
            }
            
            /// <summary>
            /// Called when a preference is clicked.
            /// </summary>
            public override bool OnPreferenceTreeClick (PreferenceScreen preferenceScreen, Preference preference)
            {
                switch (preference.Key) {
                    case KEY_INSTALL_MODE:
                        StartInstallMode();
                        break;
                    default:
                        // Every preference apart from install mode is treated as a device type to
                        // add, using its key.
                        addDeviceHelper.OnDeviceClicked(preference.Key);
                        break;
                }
                return base.OnPreferenceTreeClick(preferenceScreen, preference);
            }

            /// <summary>
            /// Sends command to server to start install mode and displays <see cref="InstallModeActivity"/>.
            /// </summary>
            private void StartInstallMode()
            {
                new Api(Api.Command.Installations)
                    .PutAsync(global::TorsaRex.Commons.Storage.InstallationID.ToInvariantString(), r =>                         
                    {
                            // The response can come after the fragment has been detached; with no
                            // activity there is nothing left to start or toast.
                            var context = Activity;
                            if (context == null)
                                return;

                            if (r.Code == 202) {
                                // This duration must be the same 30 seconds that is sent to the
                                // server below, because InstallModeActivity sets its progress from
                                // the extra.
                                StartActivity(new Intent(context, typeof(InstallModeActivity)).PutExtra(InstallModeActivity.ExtraDuration, 30L));
                                return;
                            }
                
                            toast.SetText(r.Code==409 ? context.GetText(Resource.String.installMode_blocked) : r.Content);
                            toast.Show();
                        },
                        "action", "install-mode", "activate", 1, "duration", 30L, "mobile-device-ids",string.Format("[{0}]",global::TorsaRex.Commons.Storage.MobileDeviceId.ToInvariantString()));
            }

            /// <summary>
            /// Called when a new device is added.
            /// </summary>
            private void addDeviceHelper_DeviceAdded (object sender, global::TorsaRex.Core.Lib.Model.Device device)
            {
                var context = Activity;
                if (context == null)
                    return;

                // After a device is added, the task is cleared and the dashboard opens with that
                // device's ID.
                var dash = new Intent(context, typeof(DashboardActivity));
                dash.PutExtra(DashboardActivity.ExtraDeviceID, device.ID);
                dash.AddFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                StartActivity(dash);
                context.Finish();
            }

                    
        }
    }
}
