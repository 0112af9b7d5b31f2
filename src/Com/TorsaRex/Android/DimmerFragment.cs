/*
 * Shows a dimmer device as a knob with a percent label and sends the chosen level to the devices
 * API. The knob reports integer values. Only a released knob triggers a request, and the level is
 * sent as a fraction of the knob's maximum. After a 2xx reply the level is written to Storage and
 * announced through OnDeviceValueChanged. RefreshUI pushes the stored state back into the knob and
 * label.
 */
namespace Com.TorsaRex.Android
{
    using global::Android.OS;
    using global::Android.Views;
    using global::Android.Widget;
    using global::TorsaRex.Core.Lib;
    using global::TorsaRex.Core.Lib.Model;
    using global::TorsaRex.Commons;
    using System;
    using Com.TorsaRex.Android.Views;

    //--------------------------------------------------------------------------
    public class DimmerFragment : DetailsFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        //----------------------------------------------------------------------
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = base.OnCreateView(inflater, container, savedInstanceState);

            ContentView = inflater.Inflate(Resource.Layout.ControlDimmer, Content);
            // OnDimLevelChanged checks IsBeingDragged itself, so the label can follow a drag while
            // the request waits for the knob's release.
            ContentView.FindViewById<KnobView>(Resource.Id.knobView).OnValueChanged += OnDimLevelChanged;

            return view;
        }

        //----------------------------------------------------------------------
        public void OnDimLevelChanged(KnobView v, int value)
        {
            ContentView.FindViewById<TextView>(Resource.Id.textViewPercent).Text = value + "%";

            if (!v.IsBeingDragged)
            {
                // Example: value 37 with MaxValue 100 gives 0.37. Rounding to two places keeps the
                // fraction comparable with the stored state.
                var newVal = Math.Round((double) (value) / (double) v.MaxValue, 2);
                
                // NaN as the fallback makes the inequality below true when no state is stored, so
                // a first release always sends.
                var oldState = Device.GetValue(ValueLogType.State, double.NaN);
                
                if (oldState != newVal)
                {
                    SetDimLevel(newVal);
                }
            }
        }
        
        //----------------------------------------------------------------------
        protected override void RefreshUI(bool valuesOnly)
        {
            // The stored state is a fraction, so 0.42 becomes 42 for both label and knob. A
            // missing state reads as 0%.
            var perc = (int) Math.Round(Device.GetValue(ValueLogType.State, 0.0) * 100.0);

            ContentView.FindViewById<TextView>(Resource.Id.textViewPercent).Text = perc + "%";
            ContentView.FindViewById<KnobView>(Resource.Id.knobView).Value = perc;

            base.RefreshUI(valuesOnly);
        }

        //----------------------------------------------------------------------
        private void SetDimLevel(double dimLevel)
        {
            // The installation ID is captured before the async call, so the reply is stored under
            // the installation that was current when the request was made.
            long instId = Storage.InstallationID;
            var restClient = new Api(Api.Command.Devices);
            restClient.PutAsync(Device.ID.ToString(), (response) =>
            {
                bool error = true;
                // Integer division accepts any 2xx code, e.g. 204 / 100 == 2.
                if (response.Code / 100 == 2)
                {
                    error = false;
                    Device = Storage.PutDeviceValue(instId, Device, ValueLogType.State, dimLevel);
                    OnDeviceValueChanged(true, Device, ValueLogType.State, dimLevel);
                }

                HandleApiResponse(instId, response.Code, response.Content, error);
            },
                "action", "dim-level",
                "level", dimLevel);
        }
    }
}
