/*
 * Presents an on/off output with paired On and Off toggle buttons and a state image, and sends
 * switch commands to the devices API. Button texts and the image are looked up by name from the
 * device icon, and the layout's defaults stay when no resource exists. A tap updates the UI at
 * once, shows progress and disables the controls. A 2xx reply stores the new State and reports it,
 * while any other reply puts the UI in the opposite state. RefreshUI and SendSwitchRequest both go
 * through SetUIState, so buttons and images are set together.
 */
namespace Com.TorsaRex.Android
{
    using global::Android.Graphics;
    using global::Android.OS;
    using global::Android.Views;
    using global::Android.Views.Animations;
    using global::Android.Widget;
    using global::TorsaRex.Core.Lib;
    using global::TorsaRex.Core.Lib.Model;
    using global::TorsaRex.Commons;

    //--------------------------------------------------------------------------
    public class SwitchFragment : DetailsFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        //----------------------------------------------------------------------
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = base.OnCreateView(inflater, container, savedInstanceState);

            ContentView = inflater.Inflate(Resource.Layout.ControlBinaryOutputs, Content);

            (ContentView.FindViewById(Resource.Id.buttonOnCmd)).Click += delegate
            {
                SendSwitchRequest(true);
            };

            (ContentView.FindViewById(Resource.Id.buttonOffCmd)).Click += delegate
            {
                SendSwitchRequest(false);
            };

            // Names are built from the icon's string form, e.g. "detail_switch_on_" followed by
            // it. GetIdentifier returns 0 when absent, which leaves the layout's text.
            var textIndex2 = Resources.GetIdentifier(string.Format("detail_switch_off_{0}", Device.Icon.ToString()), "string", Activity.PackageName);
            var textIndex1 = Resources.GetIdentifier(string.Format("detail_switch_on_{0}", Device.Icon.ToString()), "string", Activity.PackageName);

            if (textIndex2 != 0)
            {
                // Setting both TextOff and TextOn keeps the label fixed whether or not the toggle
                // is checked.
                ContentView.FindViewById<ToggleButton>(Resource.Id.buttonOffCmd).TextOff = GetString(textIndex2);
                ContentView.FindViewById<ToggleButton>(Resource.Id.buttonOffCmd).TextOn = GetString(textIndex2);
            }
            if (textIndex1 != 0)
            {
                ContentView.FindViewById<ToggleButton>(Resource.Id.buttonOnCmd).TextOff = GetString(textIndex1);
                ContentView.FindViewById<ToggleButton>(Resource.Id.buttonOnCmd).TextOn = GetString(textIndex1);
            }

            return view;
        }

        //----------------------------------------------------------------------
        protected override bool ShowProgress
        {
            set
            {
                base.ShowProgress = value;
                ProgressBar.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
                // Everything tappable is disabled while a request is pending and re-enabled when
                // the reply handler sets this to false.
                TextViewDetailName.Enabled = !value;
                TextViewDetailZone.Enabled = !value;
                ContentView.FindViewById(Resource.Id.switchImage).Enabled = !value;
                ContentView.FindViewById(Resource.Id.buttonOnCmd).Clickable = !value;
                ContentView.FindViewById(Resource.Id.buttonOffCmd).Clickable = !value;
            }
        }
        
        //----------------------------------------------------------------------
        protected override void RefreshUI(bool valuesOnly)
        {
            // The icon image changes only on full refreshes. Value-only refreshes just update the
            // on/off state.
            if (!valuesOnly)
            {
                var imageIndex = Resources.GetIdentifier(string.Format("detail_icon{0:00}", (int) Device.Icon), "drawable", Activity.PackageName);
                if (imageIndex != 0)
                    ContentView.FindViewById<ImageView>(Resource.Id.switchImage).SetImageResource(imageIndex);
            }

            // Only a stored state of exactly 1 counts as on. A value of 0, a missing value or any
            // other number shows off.
            SetUIState(Device.GetValue(ValueLogType.State, 0.0) == 1);
            base.RefreshUI(valuesOnly);
        }

        //----------------------------------------------------------------------
        private void SendSwitchRequest(bool bState)
        {
            long instId = Storage.InstallationID;
            // The UI switches before the request is sent, so the tap shows immediately.
            SetUIState(bState);
            ShowProgress = true;

            var restClient = new Api(Api.Command.Devices);
            restClient.PutAsync(Device.ID.ToString(), 
                (response) =>
                {
                    ShowProgress = false;

                    bool error = true;
                    if (response.Code / 100 == 2)
                    {
                        error = false;
                        // On success the state is stored as 1 or 0 and announced; the UI already
                        // shows it.
                        Storage.PutDeviceValue(instId, Device, ValueLogType.State, bState ? 1 : 0);
                        OnDeviceValueChanged(true, Device, ValueLogType.State, bState ? 1 : 0);
                    }
                    else
                    {
                        // On failure the UI returns to the opposite of the requested state.
                        SetUIState(!bState);
                    }

                    HandleApiResponse(instId, response.Code, response.Content, error);
                }, 
                    "action", "switch",
                    "state", bState);
        }

        //----------------------------------------------------------------------
        private void SetUIState(bool on)
        {
            var BtnOff = ContentView.FindViewById<ToggleButton>(Resource.Id.buttonOffCmd);
            var BtnOn = ContentView.FindViewById<ToggleButton>(Resource.Id.buttonOnCmd);
            var switchImg = ContentView.FindViewById<ImageView>(Resource.Id.switchImage);
            var switchTopImg = ContentView.FindViewById<ImageView>(Resource.Id.switchTopImage);

            // Image level 1 means on and 0 means off, for both state images.
            switchImg.SetImageLevel((on) ? 1 : 0);
            switchTopImg.SetImageLevel((on) ? 1 : 0);
            
            // The button for the current state is checked and disabled and the other is enabled,
            // so only the opposite command can be tapped.
            BtnOn.Checked = on;
            BtnOn.Enabled = !on;
            BtnOff.Checked = !on;
            BtnOff.Enabled = on;
        }
    }
}
