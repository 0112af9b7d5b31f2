/*
 * Controls a colour bulb through a hue/saturation knob and a brightness seek bar, packing hue,
 * saturation and value into one integer with HueConverter. Requests go out only when the knob is
 * released or the bar stops being touched. Which action is sent depends on whether brightness is
 * zero and whether the stored state is off. Each request shows progress and makes both controls
 * unclickable until its reply arrives. Successful replies write State and/or HueValue to Storage
 * and report them through OnDeviceValueChanged, while RefreshUI unpacks the stored HueValue back
 * into the controls.
 */
namespace Com.TorsaRex.Android
{
    using global::Android.Graphics;
    using global::Android.OS;
    using global::Android.Views;
    using global::Android.Widget;
    using global::TorsaRex.Core.Lib;
    using global::TorsaRex.Core.Lib.Model;
    using System;
    using Com.TorsaRex.Android.Views;
    using global::TorsaRex.Commons;

    //--------------------------------------------------------------------------
    public class HueBulbFragment : DetailsFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        //----------------------------------------------------------------------
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = base.OnCreateView(inflater, container, savedInstanceState);

            ContentView = inflater.Inflate(Resource.Layout.ControlHueBulb, Content);

            // ProgressChanged only updates the percent label. The request is sent from
            // StopTrackingTouch, so dragging the bar does not issue a request per step.
            ContentView.FindViewById<SeekBar>(Resource.Id.seekBarBrightness).ProgressChanged += UpdateIntensityInfo;
            ContentView.FindViewById<SeekBar>(Resource.Id.seekBarBrightness).StopTrackingTouch += OnBrightnesChanged;
            ContentView.FindViewById<HueKnobView>(Resource.Id.vHue).OnValueChanged += OnHueChanged;

            return view;
        }

        //----------------------------------------------------------------------
        protected override bool ShowProgress
        {
            set
            {
                base.ShowProgress = value;
                ProgressBar.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
                // Both controls stay unclickable while a request is pending and come back when the
                // reply handler sets this to false.
                ContentView.FindViewById(Resource.Id.vHue).Clickable = !value;
                ContentView.FindViewById(Resource.Id.seekBarBrightness).Clickable = !value;
            }
        }

        //----------------------------------------------------------------------
        protected override void RefreshUI(bool valuesOnly)
        {
            // Any nonzero stored state counts as on.
            bool isOn = Device.GetValue(ValueLogType.State, 0.0) != 0;

            ushort newHue;
            byte newSat;
            byte newVal;
            // The stored HueValue holds hue, saturation and value packed into one int. The value
            // part becomes the bar's brightness.
            HueConverter.IntToHsv((int) Device.GetValue(ValueLogType.HueValue, 0), out newHue, out newSat, out newVal);

            var seekBar = ContentView.FindViewById<SeekBar>(Resource.Id.seekBarBrightness);
            // Stepping through 1 first makes the next assignment a change, unless the target is
            // also 1. That lets the bar's ProgressChanged handler refresh the percent label even
            // when the brightness is unchanged.
            seekBar.Progress = 1;
            // An off bulb is shown at 0 regardless of the stored brightness.
            seekBar.Progress = isOn ? newVal : 0;
            
            var knobView = ContentView.FindViewById<HueKnobView>(Resource.Id.vHue);
            knobView.HueValue = newHue;
            knobView.SatValue = newSat;

            base.RefreshUI(valuesOnly);
        }

        //----------------------------------------------------------------------
        private byte HueValueValue
        {
            get
            {
                ushort newHue;
                byte newSat;
                byte newVal;
                HueConverter.IntToHsv((int) Device.GetValue(ValueLogType.HueValue, 0), out newHue, out newSat, out newVal);
                return newVal;
            }
        }

        //----------------------------------------------------------------------
        private void UpdateIntensityInfo(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            TextView textView = ContentView.FindViewById<TextView>(Resource.Id.txtProgress);
            // Example: Progress 150 on a bar with Max 200 gives 75%, and the label moves to the
            // left. At 50% or below it sits on the right.
            var valueInPercent = (int) Math.Round((100.0 * e.Progress) / e.SeekBar.Max);
            textView.Text = GetString(Resource.String.percent, valueInPercent);
            textView.Gravity = valueInPercent > 50 ? GravityFlags.Left : GravityFlags.Right;
        }

        //----------------------------------------------------------------------
        private void OnBrightnesChanged(object sender, SeekBar.StopTrackingTouchEventArgs e)
        {
            // The knob's current hue and saturation are sent with the new brightness so the packed
            // value stays complete.
            HueKnobView knobView = ContentView.FindViewById<HueKnobView>(Resource.Id.vHue);
            
            // Three cases. A bar dragged to 0 switches the bulb off without touching the colour. A
            // nonzero value on a bulb stored as off switches it on together with the colour.
            // Otherwise only the colour value is sent.
            if (e.SeekBar.Progress == 0)
            {
                SendState(false);
            }
            else if (Device.GetValue(ValueLogType.State, 0.0) == 0)
            {
                SendStateAndValue(true, knobView.HueValue, knobView.SatValue, (byte) e.SeekBar.Progress);
            }
            else
            {
                SendValue(knobView.HueValue, knobView.SatValue, (byte) e.SeekBar.Progress);
            }
        }

        //----------------------------------------------------------------------
        public void OnHueChanged(HueKnobView knob)
        {
            // Requests are sent only once the knob is released.
            if (!knob.IsBeingDragged)
            {
                var seekBar = ContentView.FindViewById<SeekBar>(Resource.Id.seekBarBrightness);
                
                // Picking a colour while the bar is at 0 restores the stored brightness and
                // switches the bulb on in the same request.
                if (seekBar.Progress == 0)
                {
                    seekBar.Progress = HueValueValue;
                    SendStateAndValue(true, knob.HueValue, knob.SatValue, (byte) seekBar.Progress);
                }
                else
                {
                    SendValue(knob.HueValue, knob.SatValue, (byte) seekBar.Progress);
                }
            }
        }

        //----------------------------------------------------------------------
        private void SendStateAndValue(bool on, ushort hue, byte sat, byte val)
        {
            long instId = Storage.InstallationID;
            // The packed int is computed once, so the exact value sent is also the one stored on
            // success.
            int value = HueConverter.HsvToInt(hue, sat, val);
            ShowProgress = true;

            var restClient = new Api(Api.Command.Devices);
            restClient.PutAsync(Device.ID.ToString(), 
                (response) =>
                {
                    bool error = true;

                    // Progress is cleared before the status check, so the controls come back on
                    // success and failure alike.
                    ShowProgress = false;
            
                    if (response.Code / 100 == 2)
                    {
                        error = false;
                        
                        var newVal = on ? 1 : 0;
                        // State is written first and HueValue second. Device takes the result of
                        // the second write, and both changes are then reported in the same order.
                        Storage.PutDeviceValue(instId, Device, ValueLogType.State, newVal);
                        Device = Storage.PutDeviceValue(instId, Device, ValueLogType.HueValue, value);
                        OnDeviceValueChanged(true, Device, ValueLogType.State, newVal);
                        OnDeviceValueChanged(true, Device, ValueLogType.HueValue, value);
                    }
                    
                    HandleApiResponse(instId, response.Code, response.Content, error);
                }, 
                    "action", "hue-value-and-state",
                    "state", on, 
                    "value", value);
        }
        
        //----------------------------------------------------------------------
        private void SendState(bool on)
        {
            long instId = Storage.InstallationID;
            ShowProgress = true;
            
            var restClient = new Api(Api.Command.Devices);
            restClient.PutAsync(Device.ID.ToString(), 
                (response) =>
                {
                    bool error = true;
                    
                    ShowProgress = false;
            
                    if (response.Code / 100 == 2)
                    {
                        error = false;
                        // State is stored as 1 or 0; the colour value stays as it was.
                        Device = Storage.PutDeviceValue(instId, Device, ValueLogType.State, on ? 1 : 0);
                        OnDeviceValueChanged(true, Device, ValueLogType.State, on ? 1 : 0);
                    }

                    HandleApiResponse(instId, response.Code, response.Content, error);
                }, 
                    "action", "switch",
                    "state", on);
        }
        
        //----------------------------------------------------------------------
        private void SendValue(ushort hue, byte sat, byte val)
        {
            long instId = Storage.InstallationID;
            int value = HueConverter.HsvToInt(hue, sat, val);
            ShowProgress = true;

            var restClient = new Api(Api.Command.Devices);
            restClient.PutAsync(Device.ID.ToString(), 
                (response) =>
                {
                    bool error = true;
                    
                    ShowProgress = false;
            
                    if (response.Code / 100 == 2)
                    {
                        error = false;
                        // Only HueValue is stored here and State is left unchanged. Callers take
                        // this path only when the brightness is above 0.
                        Device = Storage.PutDeviceValue(instId, Device, ValueLogType.HueValue, value);
                        OnDeviceValueChanged(true, Device, ValueLogType.HueValue, value);
                    }
                    
                    HandleApiResponse(instId, response.Code, response.Content, error);
                }, 
                    "action", "hue-value",
                    "value", value);
        }
    }
}
