/*
 * Shows an alarm device's mode with two toggle switches, its active zone count and an icon, and
 * sends mode changes to the server. A switch tap first looks up the first alarm trigger among the
 * smart rules for the device. If that trigger asks for a PIN, or warns about active zones when
 * arming, a dialog stands between the tap and the request. SendAlarmModeRequest moves the switches
 * at once and shows progress. On a 2xx reply it stores the new mode and a derived alarm state; on
 * any other reply it restores the old mode. SetUIState is the single place that maps a mode onto
 * both switches and status images, and the dialog's dismiss listener uses it to undo a flipped
 * switch.
 */
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using System;
using System.Linq;
using TorsaRex.Commons;
using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;

namespace Com.TorsaRex.Android
{
    public class AlarmFragment : Com.TorsaRex.Android.DetailsFragment
    {
        /// <summary>
        /// Holds the mode to restore if the PIN dialog closes without sending; fragment is public
        /// so the Continue handler can null it and stop the restore.
        /// </summary>
        private class PinDismissListener : Java.Lang.Object, IDialogInterfaceOnDismissListener
        {
            public AlarmFragment fragment;
            private AlarmMode mode;

            public PinDismissListener(AlarmFragment fragment, AlarmMode modeToSet)
            {
                this.fragment = fragment;
                this.mode = modeToSet;
            }

            public void OnDismiss(IDialogInterface dialog)
            {
                // Cleared after the first use, and when Continue sends the request, which then
                // leaves the new mode in place.
                if (fragment != null)
                {
                    fragment.SetUIState(mode); // Undo optimistic changes
                    fragment = null;
                }
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var basecontent = base.OnCreateView(inflater, container, savedInstanceState);

            ContentView = inflater.Inflate(Resource.Layout.fragment_detail_alarm, Content);
            ContentView.FindViewById(Resource.Id.alarmdetails_awayswitch).Click += OnSwitchButtonLeft;
            ContentView.FindViewById(Resource.Id.alarmdetails_homeswitch).Click += OnSwitchButtonRight;

            return basecontent;
        }

        /// <summary>
        /// Setter only: beyond the base behaviour, it shows the progress bar and disables the name,
        /// zone and status views and both switches while a request runs, so switch taps are ignored
        /// until this is set false again.
        /// </summary>
        protected override bool ShowProgress
        {
            set
            {
                base.ShowProgress = value;
                ProgressBar.Visibility = value ? ViewStates.Visible : ViewStates.Gone;

                // Disabled when Loading..
                TextViewDetailName.Enabled = TextViewDetailZone.Enabled = !value;
                ContentView.FindViewById(Resource.Id.alarmdetails_status).Enabled = !value;
                ContentView.FindViewById(Resource.Id.alarmdetails_awayswitch).Clickable = !value;
                ContentView.FindViewById(Resource.Id.alarmdetails_homeswitch).Clickable = !value;
            }
        }

        protected override void RefreshUI(bool valuesOnly)
        {
            if (!valuesOnly)
            {
                // Builds a two-digit drawable name from the icon number, e.g. icon 7 gives
                // "detail_icon07"; GetIdentifier returns 0 when no such drawable exists, and then
                // the current image is kept.
                var iconres = Resources.GetIdentifier(string.Format("detail_icon{0:00}", (int)Device.Icon), "drawable", Activity.PackageName);
                if (iconres != 0)
                {
                    ContentView.FindViewById<ImageView>(Resource.Id.detailicon_icon).SetImageResource(iconres);
                }
            }

            // Both values fall back to 0 when the device has none logged, so a device with no mode
            // yet is treated as mode 0.
            var mode = (AlarmMode)Device.GetValue(ValueLogType.AlarmMode, 0);
            var count = (int)Device.GetValue(ValueLogType.AlarmActiveDeviceCount, 0);

            SetUIState(mode);

            var text = ContentView.FindViewById<TextView>(Resource.Id.alarmdetails_activezonecount);
            // Zero active zones shows the OK text instead of "0"; the background drawable's level
            // follows the raw count, so its look can vary with how many zones are active.
            text.Text = count == 0 ? GetString(Resource.String.alarm_details_zone_ok) : count.ToString();
            text.Background.SetLevel(count);

            base.RefreshUI(valuesOnly);
        }

        /// <summary>
        /// Home disarms: only a trigger with PasswordOnDisarm gets the PIN dialog, with no message;
        /// otherwise the request goes out directly.
        /// </summary>
        public void OnSwitchButtonRight(object sender, EventArgs e)
        {
            var trigger = Activity.GetApp().IFTTT.GetSmartRulesAffectedByDevice(this.Device.ID).OfType<AlarmTrigger>().FirstOrDefault();
            if (trigger != null && trigger.PasswordOnDisarm)
            {
                ShowPinDialog(trigger.Name, null, trigger.Passcode, AlarmMode.Home);
            }
            else
            {
                SendAlarmModeRequest(AlarmMode.Home);
            }
        }
        /// <summary>
        /// Away arms: a dialog is needed when the trigger is enabled and zones are active (a delay
        /// warning) or when arming needs a PIN; either part may be null, and the dialog shows
        /// whichever is set.
        /// </summary>
        public void OnSwitchButtonLeft(object sender, EventArgs e)
        {
            var trigger = Activity.GetApp().IFTTT.GetSmartRulesAffectedByDevice(this.Device.ID).OfType<AlarmTrigger>().FirstOrDefault();
            var count = (int)Device.GetValue(ValueLogType.AlarmActiveDeviceCount, 0);
            if (trigger != null && ((trigger.Enabled && count > 0) || trigger.PasswordOnArm))
            {
                // Example: with 3 active zones and a 30 s start delay, the plural form for 3 is
                // chosen and formatted with 3 and 30.
                var delayText = (trigger.Enabled && count > 0) ? Resources.GetQuantityString(Resource.Plurals.alarmctive_dialog_message, count, count, trigger.StartDelay.TotalSeconds) : null;
                var passcode = trigger.PasswordOnArm ? trigger.Passcode : null;
                ShowPinDialog(trigger.Name, delayText, passcode, AlarmMode.Away);
            }
            else
            {
                SendAlarmModeRequest(AlarmMode.Away);
            }
        }

        /// <summary>
        /// A null pin means no input layout. The dismiss listener gets the opposite of the target
        /// mode, because the tapped ToggleButton has already flipped itself and must flip back if
        /// nothing is sent, e.g. target Away restores Home.
        /// </summary>
        private void ShowPinDialog(string title, string message, string pin, AlarmMode alarmModeToSend)
        {
            var dismissListener = new PinDismissListener(this, alarmModeToSend == AlarmMode.Home ? AlarmMode.Away : AlarmMode.Home);
            var layout = pin == null ? null : LayoutInflater.From(Activity).Inflate(Resource.Layout.dialog_alarm, null);

            new global::Android.Support.V7.App.AlertDialog.Builder(Activity)
                  .SetTitle(title)
                  .SetMessage(message)
                  .SetView(layout)
                  .SetPositiveButton(Resource.String.general_continue, (object s, DialogClickEventArgs e) =>
                  {
                      // With no PIN the dialog only warns, so Continue always sends. A wrong PIN
                      // shows a toast and the dismiss listener reverts the toggles; only a sent
                      // request clears it.
                      if (pin == null || layout.FindViewById<TextView>(Resource.Id.dialog_alarm_digits).Text == pin)
                      {
                          dismissListener.fragment = null;
                          SendAlarmModeRequest(alarmModeToSend);
                      }
                      else if (pin != null)
                      {
                          global::Android.Widget.Toast.MakeText(Activity, Resource.String.alarm_dialog_pincode_error, global::Android.Widget.ToastLength.Long).Show();
                      }
                  })
                  .SetNegativeButton(Resource.String.general_cancel, (IDialogInterfaceOnClickListener)null)
                  .SetOnDismissListener(dismissListener)
                  .Show();
        }


        public void OnDismiss(IDialogInterface dialog)
        {
            RefreshUI(true);
        }

        /// <summary>
        /// Derives the alarm state stored with the mode: leaving Home gives Arming, entering Home
        /// gives Disarmed, and a change between two non-Home modes keeps the stored state. E.g.
        /// Home to Away stores Arming.
        /// </summary>
        private void SendAlarmModeRequest(AlarmMode mode)
        {
            var oldMode = (AlarmMode)Device.GetValue(ValueLogType.AlarmMode, 0);
            var state = (AlarmState)Device.GetValue(ValueLogType.AlarmState, 0);

            if (oldMode == AlarmMode.Home && mode != AlarmMode.Home)
            {
                state = AlarmState.Arming;
            }
            else if (oldMode != AlarmMode.Home && mode == AlarmMode.Home)
            {
                state = AlarmState.Disarmed;
            }

            // Read before the call so the reply is stored under the installation that was active
            // when the request was sent.
            var instId = Storage.InstallationID;
            // Switches show the new mode before the reply; the failure branch puts back oldMode.
            SetUIState(mode);
            ShowProgress = true;

            new Api(Api.Command.Devices).PutAsync(global::TorsaRex.Core.Lib.Utils.ToInvariantString(Device.ID), delegate (Api.Response response)
            {
                ShowProgress = false;

                var replyError = false;

                // Integer division by 100 accepts any 2xx status, e.g. 204 / 100 = 2.
                if (response.Code/100 == 2)
                {
                    // Mode is written and announced before state; each value is stored first and
                    // then reported as a user change.
                    Storage.PutDeviceValue(instId, this.Device, ValueLogType.AlarmMode, (int)mode);
                    OnDeviceValueChanged(true, Device, ValueLogType.AlarmMode, (int)mode);

                    Storage.PutDeviceValue(instId, this.Device, ValueLogType.AlarmState, (int)state);
                    OnDeviceValueChanged(true, Device, ValueLogType.AlarmState, (int)state);
                }
                else
                {
                    SetUIState(oldMode);
                    replyError = true;
                }

                // Every reply reaches the base handler, with replyError true only when the
                // switches were rolled back.
                HandleApiResponse(instId, response.Code, response.Content, replyError);
            }, "action", "alarm", "mode", (int)mode);
        }

        /// <summary>
        /// Any mode other than Home counts as armed ("hot"): Away switch checked and disabled, Home
        /// switch unchecked and enabled, both images at level 1; Home gives the reverse. Disabling
        /// the checked switch leaves only the other one tappable.
        /// </summary>
        private void SetUIState(AlarmMode mode)
        {
            var rightswitch = ContentView.FindViewById<ToggleButton>(Resource.Id.alarmdetails_homeswitch);
            var leftswitch = ContentView.FindViewById<ToggleButton>(Resource.Id.alarmdetails_awayswitch);
            var rightimg = ContentView.FindViewById<ImageView>(Resource.Id.alarmdetails_status);
            var leftimg = ContentView.FindViewById<ImageView>(Resource.Id.alarmdetails_homeimg);
            bool isHot = mode != AlarmMode.Home;

            rightimg.SetImageLevel(isHot ? 1 : 0);
            leftimg.SetImageLevel(isHot ? 1 : 0);
            leftswitch.Checked = isHot;
            leftswitch.Enabled = !isHot;
            rightswitch.Checked = !isHot;
            rightswitch.Enabled = isHot;
        }
    }
}
