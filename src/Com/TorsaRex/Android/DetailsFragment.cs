/*
 * Abstract support-library fragment that shows one device: a header with name, zone, icon,
 * operation-mode toggle and manual-timeout label sits above a drag-sortable list of rules.
 * OnCreate loads the device from Storage using the ID in the fragment arguments and creates an
 * UpdateUiTask, whose Update event redraws only the values. OnResume reloads the device and
 * redraws everything, and OnPause cancels the task. When the host is DetailsActivity, the mode and
 * timeout labels move into the action bar, which also shows the name, zone and icon. Mode toggle,
 * rename and settings require admin rights; changes go through Api and Storage, and each response
 * status is passed to HandleApiResponse.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.TorsaRex.Android.Details;
using Com.TorsaRex.Android.Views;
using Xamarin.DSLV;
using TorsaRex.Commons;
using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.Model;
using Android.Support.V4.Graphics.Drawable;
using Android.Support.V7.App;
using Log = Android.Util.Log;


namespace Com.TorsaRex.Android
{
    public abstract class DetailsFragment : global::Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Argument key for the device ID, stored as a long. CreateArguments writes it, and
        /// OnCreate and OnResume read it with a default of 0.
        /// </summary>
        public const string ExtraDeviceID = "torsarex.android.DetailsFragment.EXTRA_DEVICEID";

        #region Properties

        public Device Device { get; set; }

        #endregion

        #region Fields

        /// <summary>
        /// Created in OnCreate with the UpdateTimeout value of that moment, so a subclass must set
        /// UpdateTimeout in its constructor for the value to take effect.
        /// </summary>
        private UpdateUiTask updateTask;
        /// <summary>
        /// Set to 10 * 1000 by the constructor and passed to the UpdateUiTask.
        /// </summary>
        protected long UpdateTimeout { get; set; }

        protected Toast Toast { get; private set; }

        protected ViewGroup Content { get; private set; }

        protected View ContentView { get; set; }

        protected ProgressBar ProgressBar { get; private set; }

        protected TextView TextViewDetailName { get; private set; }

        protected TextView TextViewDetailZone { get; private set; }

        protected TextView TextViewManualTimeout { get; private set; }

        protected OperationModeTextView TextViewOperationMode { get; private set; }

        protected DragSortListView ListViewRules { get; private set; }

        protected AbsPushReceiverActivity PushReceiverActivity { get; private set; }

        /// <summary>
        /// Starts at DateTime.MinValue, so the first mode click is never held back. It is set when
        /// a mode request is sent, and clicks within the next 5 seconds are refused.
        /// </summary>
        protected DateTime manualChangeTime;

        /// <summary>
        /// Built in OnCreateView around the rules list and header. It receives Device on each full
        /// refresh and refreshes admin mode after a login dialog.
        /// </summary>
        private DetailsSmartRules smartRules;

        #endregion

        protected DetailsFragment()
        {
            UpdateTimeout = 10 * 1000;
        }

        /// <summary>
        /// Only the ID is stored. The fragment always reloads the device from Storage rather than
        /// carrying the object.
        /// </summary>
        public static Bundle CreateArguments(Device device)
        {
            var bundle = new Bundle();
            bundle.PutLong(ExtraDeviceID, device.ID);
            return bundle;
        }

        #region Android methods

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated without a parent so it can become a list header and scroll together with
            // the rules.
            var header = inflater.Inflate(Resource.Layout.DetailsHeader, null);
            Content = header.FindViewById<ViewGroup>(Resource.Id.details);
            ProgressBar = header.FindViewById<ProgressBar>(Resource.Id.progressBar);
            TextViewDetailName = header.FindViewById<TextView>(Resource.Id.textViewDetailName);
            TextViewDetailZone = header.FindViewById<TextView>(Resource.Id.textViewDetailZone);
            TextViewManualTimeout = header.FindViewById<TextView>(Resource.Id.textViewManualTimeout);
            TextViewOperationMode = header.FindViewById<OperationModeTextView>(Resource.Id.textViewOperationMode);

            var view = inflater.Inflate(Resource.Layout.Details, null);

            ListViewRules = view.FindViewById<DragSortListView>(Resource.Id.rules);

            // Wrapper given AbsListView.LayoutParams, which a list header needs. The same wrapper
            // is handed to DetailsSmartRules.
            var headerView = new LinearLayout(inflater.Context);
            headerView.LayoutParameters = (new AbsListView.LayoutParams(AbsListView.LayoutParams.MatchParent, AbsListView.LayoutParams.WrapContent));
            headerView.Orientation = Orientation.Vertical;
            headerView.AddView(header);

            // The false argument makes the header row non-selectable.
            ListViewRules.AddHeaderView(headerView, null, false);
            ListViewRules.SetHeaderDividersEnabled(false);
            ListViewRules.SetFooterDividersEnabled(false);


            smartRules = new DetailsSmartRules(ListViewRules, headerView, inflater.Context, this);

            // Inside DetailsActivity the mode and timeout labels are removed from their
            // RelativeLayout before being added to a new layout, because a view can have only one
            // parent. The name, zone and icon are hidden, and RefreshUI checks whether the name
            // label is visible to decide whether to write to the action bar instead.
            if (Activity is DetailsActivity)
            {
                var ab = ((AppCompatActivity)Activity).SupportActionBar;
                ab.SetDisplayShowCustomEnabled(true);
                ((RelativeLayout)TextViewOperationMode.Parent).RemoveView(TextViewOperationMode);
                ((RelativeLayout)TextViewManualTimeout.Parent).RemoveView(TextViewManualTimeout);
                TextViewDetailName.Visibility = ViewStates.Gone;
                TextViewDetailZone.Visibility = ViewStates.Gone;
                header.FindViewById(Resource.Id.imageViewDetailIcon).Visibility = ViewStates.Gone;

                // White text so the timeout label stays readable on the action bar.
                TextViewManualTimeout.SetTextColor(Color.White);

                var layout = new LinearLayout(Activity);
                layout.SetGravity(GravityFlags.Right);
                layout.Orientation = Orientation.Vertical;
                layout.AddView(TextViewOperationMode);
                layout.AddView(TextViewManualTimeout);
                ab.SetCustomView(layout, new global::Android.Support.V7.App.ActionBar.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, (int)GravityFlags.Right));
            }
            return view;
        }

        public override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // The device is loaded here and again in OnResume, so changes stored elsewhere, such
            // as in the settings screen, are picked up on return.
            Device = Storage.GetDevice(Storage.InstallationID, Arguments.GetLong(ExtraDeviceID, 0));
            updateTask = new UpdateUiTask(new SafeUiDispatcher(), UpdateTimeout);
            updateTask.Update += updateTask_Update;
        }

        public override void OnStart()
        {
            base.OnStart();
            if (TextViewOperationMode != null)
            {
                // Subscribing in OnStart and unsubscribing in OnStop keeps exactly one handler
                // attached while the fragment is started.
                TextViewOperationMode.Click += operationModeView_Click;
            }
        }

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);
            // Null when the host is not an AbsPushReceiverActivity. OnDeviceValueChanged then
            // skips forwarding.
            PushReceiverActivity = activity as AbsPushReceiverActivity;
            // One toast is reused, so a new message replaces the text of the current one.
            Toast = Toast.MakeText(activity, string.Empty, ToastLength.Short);
        }

        public override void OnDetach()
        {
            base.OnDetach();
            PushReceiverActivity = null;
            // Undoes the action-bar custom view installed in OnCreateView.
            if (Activity is DetailsActivity)
            {
                var ab = ((AppCompatActivity)Activity).SupportActionBar;
                ab.SetDisplayShowCustomEnabled(false);
                ab.CustomView = null;
            }
        }

        // called after page is visible
        public override void OnResume()
        {
            base.OnResume();
            Device = Storage.GetDevice(Storage.InstallationID, Arguments.GetLong(ExtraDeviceID, 0));
            // Full refresh, which also passes the reloaded device to the rules.
            RefreshUI(false);
        }

        public override void OnPause()
        {
            base.OnPause();
            // Stops pending value updates while the fragment is not in the foreground.
            updateTask.Cancel();
        }

        public override void OnStop()
        {
            base.OnStop();

            if (TextViewOperationMode != null)
            {
                TextViewOperationMode.Click -= operationModeView_Click;
            }

        }
        #endregion

        /// <summary>
        /// The setter does nothing here. Subclasses can override it to show a busy state; it is set
        /// to true before the mode request and to false in its callback.
        /// </summary>
        protected virtual bool ShowProgress
        {
            set
            {
            }
        }

        #region UI event methods

        private void operationModeView_Click(object sender, EventArgs e)
        {
            // Non-admins get the login dialog, and after it the rules refresh their admin mode.
            // The click itself is not repeated.
            if (!Storage.IsAdmin)
            {
                LoginActivity.ShowAdminDialog(Activity, (s, args) => smartRules.RefreshAdminMode());
                return;
            }

            // Throttles mode changes: a second tap within 5 seconds of the last request only shows
            // a waiting toast.
            if ((DateTime.UtcNow - manualChangeTime).TotalSeconds < 5)
            {
                Toast.SetText(Resource.String.manual_change_waiting);
                Toast.Show();
                return;
            }

            var modeView = (OperationModeTextView)sender;
            // activate is true (go Manual) when the label shows Automatic and ManualChangeTimeout
            // is nonzero, and false (go Automatic) when it shows Manual. For Automatic with a
            // timeout of 0 it stays null and no request is sent.
            bool? activate = null;
            if (modeView.OperationMode == DeviceOperationMode.Automatic && Device.ManualChangeTimeout != 0)
            {
                activate = true;
            }
            else if (modeView.OperationMode == DeviceOperationMode.Manual)
            {
                activate = false;
            }
            if (activate != null)
            {
                manualChangeTime = DateTime.UtcNow;
                ShowProgress = true;
                // The installation ID is read once and used both for the request and for the
                // Storage write in the callback.
                var instId = Storage.InstallationID;
                new Api(Api.Command.Installations).PutAsync(
                    instId.ToInvariantString(),
                    r =>
                    {
                        ShowProgress = false;
                        // Only 202 updates local state. For example, activate true stores Manual
                        // in Storage, reports it with byUser true so the host activity is told,
                        // then redraws the mode label.
                        if (r.Code == 202)
                        {
                            var opMode = activate.Value ? DeviceOperationMode.Manual : DeviceOperationMode.Automatic;
                            Device = Storage.PutDeviceValue(instId, this.Device, ValueLogType.OperationMode, (int)opMode);
                            OnDeviceValueChanged(true, Device, ValueLogType.OperationMode, (int)opMode);
                            RefreshOperationModeUI();
                        }
                        else
                        {
                            Log.Error("TorsaRex", "Error setting manual action: " + r.Content);
                        }
                        // Called for every status code with showMessage false, so only the core
                        // status broadcast happens.
                        HandleApiResponse(Storage.InstallationID, r.Code, string.Empty, false);
                    },
                    "action",
                    "manual-action",
                    "device-id",
                    Device.ID,
                    "activate",
                    activate.Value ? 1 : 0);
            }
        }

        /// <summary>
        /// Values for other devices are ignored. Changes reach the host activity only when byUser
        /// is true, which avoids sending device-originated values back.
        /// </summary>
        public void OnDeviceValueChanged(bool byUser, Device device, ValueLogType type, double value)
        {
            if (Device.ID != device.ID)
            {
                return;
            }

            UpdateTask(byUser, type, value);

            if (PushReceiverActivity != null && byUser)
            {
                PushReceiverActivity.OnDeviceValueChanged(byUser, device, type, value);
            }
        }

        #endregion

        public bool OnBackPressed()
        {
            // Always returns false.
            return false;
        }

        public void OnDeviceRename(object sender, EventArgs e)
        {
            if (!Storage.IsAdmin)
            {
                LoginActivity.ShowAdminDialog(Activity, (s, args) => smartRules.RefreshAdminMode());
                return;
            }

            var dialog = LayoutInflater.From(ContentView.Context).Inflate(Resource.Layout.EditTextDialog, null);
            var textEditName = dialog.FindViewById<EditText>(global::Android.Resource.Id.Text1);
            textEditName.Text = Device.Name;
            new global::Android.Support.V7.App.AlertDialog.Builder(ContentView.Context).SetTitle(Resource.String.edit_name).SetView(dialog).SetPositiveButton(global::Android.Resource.String.Ok,
                (sender2, args2) =>
                {
                    // The name is changed locally and in Storage before PatchAsync. The response
                    // only goes to HandleApiResponse, so a failed request does not restore the old
                    // name.
                    Device.Name = textEditName.Text;
                    Storage.PutDeviceName(Storage.InstallationID, Device.ID, textEditName.Text);

                    new Api(Api.Command.Devices, (SafeUiDispatcher)null).PatchAsync(null, r => HandleApiResponse(Storage.InstallationID, r.Code, string.Empty, false), Device);

                    // Writes the name wherever OnCreateView placed it: the header label, or the
                    // action-bar title inside DetailsActivity.
                    if (TextViewDetailName.Visibility == ViewStates.Visible)
                    {
                        TextViewDetailName.Text = Device.Name;
                    }
                    else
                    {
                        ((AppCompatActivity)Activity).SupportActionBar.Title = Device.Name;
                    }
                }
            ).SetNegativeButton(global::Android.Resource.String.Cancel, (IDialogInterfaceOnClickListener)null).Show();
        }

        public void OnDisplaySettings(object sender, EventArgs e)
        {
            if (!Storage.IsAdmin)
            {
                LoginActivity.ShowAdminDialog(Activity, (s, args) => smartRules.RefreshAdminMode());
                return;
            }

            var intent = new Intent(Activity, typeof(DeviceSettingsActivity));
            // Passes the device ID to the settings screen; OnResume reloads the device when this
            // fragment comes back.
            intent.PutExtra("torsarex.android.DeviceSettingsActivity.EXTRA_DEVICEID", Device.ID);
            StartActivity(intent);
        }

        #region UI methods

        /// <summary>
        /// Refresh UI according to current device state.
        /// </summary>
        /// <param name="valuesOnly">if true, only the values are updated, otherwise the whole UI including UI of all rules</param>
        protected virtual void RefreshUI(bool valuesOnly)
        {
            // valuesOnly true, as used by updateTask_Update, skips the name, zone, icon and rules
            // and only redraws the mode and timeout labels.
            if (!valuesOnly)
            {
                if (TextViewDetailName.Visibility == ViewStates.Visible)
                {
                    TextViewDetailName.Text = Device.Name;
                    // The icon resource is the ID of device_icon000 plus Device.Icon, so icon 3
                    // resolves to the third resource ID after device_icon000.
                    TextViewDetailName.SetCompoundDrawablesWithIntrinsicBounds(Resource.Drawable.device_icon000 + (int)Device.Icon, 0, 0, 0);
                    TextViewDetailZone.Text = Device.ZoneName;
                }
                else
                {
                    var draw = Resources.GetDrawable(Resource.Drawable.device_icon000 + (int)Device.Icon);
                    // Mutate before tinting so the white tint does not change the shared drawable
                    // used elsewhere.
                    draw = DrawableCompat.Wrap(draw.Mutate());
                    DrawableCompat.SetTint(draw, Resources.GetColor(global::Android.Resource.Color.White));
                    var ab = ((AppCompatActivity)Activity).SupportActionBar;
                    ab.Title = Device.Name;
                    ab.Subtitle = Device.ZoneName;
                    ab.SetIcon(draw);
                }

                // Rules get the new device only on a full refresh.
                smartRules.Device = Device;
            }
            RefreshOperationModeUI();
        }

        protected void RefreshOperationModeUI()
        {
            // Defaults to Automatic when the device has no stored mode value.
            var opMode = (DeviceOperationMode)(int)Device.GetValue(ValueLogType.OperationMode, (int)DeviceOperationMode.Automatic);
            if (TextViewOperationMode != null)
            {
                TextViewOperationMode.OperationMode = opMode;
                TextViewOperationMode.Text = (opMode == DeviceOperationMode.Manual) ? "M" : "A";

                // Only tablets color the label background by mode.
                if (App.IsTablet(global::Android.App.Application.Context))
                {
                    if (opMode == DeviceOperationMode.Manual)
                    {
                        TextViewOperationMode.SetBackgroundColor(Resources.GetColor(Resource.Color.WOManualDetails));
                    }
                    else
                    {
                        TextViewOperationMode.SetBackgroundColor(Resources.GetColor(Resource.Color.WOAutoDetails));
                    }
                }
            }
            if (TextViewManualTimeout != null)
            {
                // The ManualTimeout value is converted as an OLE Automation date, with 0 when no
                // value is stored.
                var autoTime = global::TorsaRex.Core.Lib.Utils.UtcFromOADate(Device.GetValue(ValueLogType.ManualTimeout, 0d));
                // Manual mode with a positive timeout and a future end time shows "until HH:mm" in
                // local time. Manual mode with a timeout equal to TimeoutUntilNextEvent shows
                // "until next event". In every other case the label is hidden.
                if (opMode == DeviceOperationMode.Manual && Device.ManualChangeTimeout > 0 && autoTime > DateTime.UtcNow)
                {

                    TextViewManualTimeout.Text = GetString(Resource.String.until_x, autoTime.ToLocalTime().ToString("HH:mm"));
                    TextViewManualTimeout.Visibility = ViewStates.Visible;
                }
                else if (opMode == DeviceOperationMode.Manual && Device.ManualChangeTimeout == Device.TimeoutUntilNextEvent)
                {
                    TextViewManualTimeout.Text = GetString(Resource.String.until_next_event);
                    TextViewManualTimeout.Visibility = ViewStates.Visible;
                }
                else
                {
                    TextViewManualTimeout.Visibility = ViewStates.Gone;
                }
            }
        }

        #endregion

        public void UpdateTask(bool byUser, ValueLogType type, double value)
        {
            // Only hands the value to the task. The UI is redrawn later when the task raises
            // Update.
            updateTask.SetValue(byUser, type, value);
        }

        protected virtual void HandleApiResponse(long instId, int statusCode, string content, bool showMessage)
        {
            if (showMessage)
            {
                // A 409 shows the conflict warning text instead of content.
                Toast.SetText(statusCode == 409 ? global::Android.App.Application.Context.Resources.GetText(Resource.String.server_conflict_warning) : content);
                Toast.Show();
            }
            // A 409 conflict broadcasts core status 1, and any other code broadcasts 0, including
            // success.
            if (statusCode == 409)
            {
                App.SendBroadcastCoreStatus(global::Android.App.Application.Context, Storage.InstallationID, string.Empty, 1);
            }
            else
            {
                App.SendBroadcastCoreStatus(global::Android.App.Application.Context, Storage.InstallationID, string.Empty, 0);
            }
        }

        private void updateTask_Update(object sender, EventArgs e)
        {
            // The values collected by the task are applied to Device. The values are redrawn only
            // when UpdateDevice returns true.
            if (updateTask.UpdateDevice(Device))
            {
                RefreshUI(true);
            }
        }
    }
}
