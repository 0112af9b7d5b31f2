/*
 * Shows a blind or slide device's level in a BlindView and, for blinds only, a slope seek bar, and
 * sends changes made with either to the server. Levels are stored as fractions from 0 to 1 and
 * shown as 0–100 on the view. The slope is a 0–1 fraction mapped onto the seek bar's range. The
 * blinds flag, set in RefreshUI, gates every slope method and picks the level action name. Each
 * send stores and reports the new values only on a 2xx reply.
 */
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using TorsaRex.Commons;
using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;
using Com.TorsaRex.Android.Views;

using Math = System.Math;

namespace Com.TorsaRex.Android
{
    public class BlindFragment : Com.TorsaRex.Android.DetailsFragment
    {
        /// <summary>
        /// Starts true and is recomputed on every full refresh; while false, all slope handling
        /// returns early.
        /// </summary>
        private bool blinds = true;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var basecontent = base.OnCreateView(inflater, container, savedInstanceState);

            ContentView = inflater.Inflate(Resource.Layout.fragment_detail_blind, Content);

            var blindView = ContentView.FindViewById<BlindView>(Resource.Id.blinddetails_blindview);
            blindView.OnValueChanged += OnValueChanged;

            var blindSlope = ContentView.FindViewById<SeekBar>(Resource.Id.blinddetails_slope);
            blindSlope.ProgressChanged += UpdateSlopeInfo;
            blindSlope.StopTrackingTouch += OnSlopeChanged;
            blindSlope.Progress = 1;

            return basecontent;
        }

        private void UpdateSlopeInfo(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            if (!blinds) return;

            var info = ContentView.FindViewById<TextView>(Resource.Id.blinddetails_slope_info);
            int progress = e.Progress;

            // The label moves to the left once the bar is past 50, e.g. progress 70 puts it left
            // and 30 puts it right.
            info.Text = GetString(Resource.String.blind_details_slope_angle, progress);
            ((LinearLayout.LayoutParams)info.LayoutParameters).Gravity = progress > 50 ? GravityFlags.Left : GravityFlags.Right;
        }
        private void OnSlopeChanged(object sender, SeekBar.StopTrackingTouchEventArgs e)
        {
            // Sends the slope as a fraction of the bar's range only when a touch ends, e.g.
            // progress 30 of Max 100 sends 0.3.
            SendSlopeValue(((double)e.SeekBar.Progress) / e.SeekBar.Max);
        }

        protected override void RefreshUI(bool valuesOnly)
        {
            if (!valuesOnly)
            {
                // Only blinds have slope
                blinds = Device.IsInterface(typeof(Blinds)) || Device.IsInterface(typeof(AdvancedBlinds));

                ContentView.FindViewById(Resource.Id.blinddetails_slope_area).Visibility = blinds ? ViewStates.Visible : ViewStates.Gone;
            }

            // State is a 0–1 fraction, e.g. 0.45 shows as 45 on the view.
            var value = (int)(Device.GetValue(ValueLogType.State, 0) * 100);

            ContentView.FindViewById<BlindView>(Resource.Id.blinddetails_blindview).Value = value;
            SetSlopeStateUI(Device.GetValue(ValueLogType.BlindsSlope, 0));

            base.RefreshUI(valuesOnly);
        }

        public void OnValueChanged(BlindView v, int value, int oldValue)
        {
            // Nothing is sent while the user is still dragging or when the value did not change;
            // view values are divided by 100 back into fractions.
            if (!v.IsBeingDragged && value != oldValue)
            {
                SendBlindValue(value / 100.0, oldValue / 100.0);
            }
        }
        private void SendBlindValue(double value, double oldValue)
        {
            var instId = Storage.InstallationID;

            // If blind slider is move up, slope will be max otherwise slope will zero.
            double newSlopeLevel = oldValue < value ? 1 : 0;
            // The slope bar moves before the request; storage gets the new level and slope only on
            // success.
            SetSlopeStateUI(newSlopeLevel);

            // Non-blind devices use the "slide-level" action; the level sent is the 0–1 fraction.
            new Api(Api.Command.Devices).PutAsync(Device.ID.ToString(), delegate (Api.Response response)
            {
                var replyError = true;

                if (response.Code/100 == 2)
                {
                    replyError = false;
                    Storage.PutDeviceValue(instId, this.Device, ValueLogType.State, value);
                    Storage.PutDeviceValue(instId, this.Device, ValueLogType.BlindsSlope, newSlopeLevel);

                    OnDeviceValueChanged(true, Device, ValueLogType.State, value);
                    OnDeviceValueChanged(true, Device, ValueLogType.BlindsSlope, newSlopeLevel);
                }

                HandleApiResponse(instId, response.Code, response.Content, replyError);
            }, "action", blinds ? "blind-level" : "slide-level", "level", value);
        }
        private void SendSlopeValue(double value)
        {
            if (!blinds) return;

            var instId = Storage.InstallationID;
            new Api(Api.Command.Devices).PutAsync(Device.ID.ToString(), delegate (Api.Response response)
            {
                var replyError = true;

                if (response.Code/100 == 2)
                {
                    replyError = false;
                    Storage.PutDeviceValue(instId, this.Device, ValueLogType.BlindsSlope, value);
                    OnDeviceValueChanged(true, Device, ValueLogType.BlindsSlope, value);
                }

                HandleApiResponse(instId, response.Code, response.Content, replyError);
            }, "action", "blind-slope", "level", value);
        }


        private void SetSlopeStateUI(double val)
        {
            if (!blinds) return;

            var slopeSeek = ContentView.FindViewById<SeekBar>(Resource.Id.blinddetails_slope);
            // Scales the fraction onto the bar's range, e.g. 0.5 with Max 100 gives 50; rounding
            // keeps small float errors from dropping a step.
            slopeSeek.Progress = (int)Math.Round(val * slopeSeek.Max);
        }
    }
}
