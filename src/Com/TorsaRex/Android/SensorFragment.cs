/*
 * Displays a read-only sensor: no commands are sent, and only stored values are rendered.
 * OnCreateView switches the value texts to a sensor style for numeric sensor types. RefreshUI
 * picks a format string by sensor interface and loads an icon and state text by resource name from
 * the device icon number. It then sets the image level from the reading. Idle motion sensors show
 * the time of their last state change through the "since" text.
 */
namespace Com.TorsaRex.Android
{
    using global::Android.OS;
    using global::Android.Views;
    using global::Android.Widget;
    using global::TorsaRex.Core.Lib;
    using global::TorsaRex.Core.Lib.Model;

    //--------------------------------------------------------------------------
    public class SensorFragment : DetailsFragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        //----------------------------------------------------------------------
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = base.OnCreateView(inflater, container, savedInstanceState);

            ContentView = inflater.Inflate(Resource.Layout.SensorShowing, Content);
            TextViewOperationMode.Visibility = ViewStates.Gone;

            // Styling is skipped when no device is set.
            if (Device != null)
            {
                if (Device.IsInterface(typeof(TemperatureSensor)) || Device.IsInterface(typeof(WeatherSensor)) || Device.IsInterface(typeof(WindSpeedSensor))
                    || Device.IsInterface(typeof(BrightnessSensor)) || Device.IsInterface(typeof(Co2Sensor)) || Device.IsInterface(typeof(RainCounterSensor)))
                {
                    ContentView.FindViewById<TextView>(Resource.Id.sensorValueText).SetTextAppearance(inflater.Context, Resource.Style.textViewSensorShowing);
                    ContentView.FindViewById<TextView>(Resource.Id.sensorHumValueText).SetTextAppearance(inflater.Context, Resource.Style.textViewSensorShowing);
                }
            }

            return view;
        }

        //----------------------------------------------------------------------
        protected override void RefreshUI(bool valuesOnly)
        {
            var valueImageView = ContentView.FindViewById<ImageView>(Resource.Id.switchImage);
            var valueHumImageView = ContentView.FindViewById<ImageView>(Resource.Id.sensorHumValueImage);
            var valueTextView = ContentView.FindViewById<TextView>(Resource.Id.sensorValueText);
            var valueHumTextView = ContentView.FindViewById<TextView>(Resource.Id.sensorHumValueText);

            // State holds the reading used by each branch below; a missing one reads as 0.
            var val = Device.GetValue(ValueLogType.State, 0.0);

            // Resources are looked up by name from the icon number. Icon 5 gives "detail_icon05",
            // and "widget_text05_on" when val is 1, otherwise "widget_text05_off". GetIdentifier
            // returns 0 when no such resource exists, and the checks below rely on that.
            var imgIndex = Resources.GetIdentifier(string.Format("detail_icon{0:00}", (int) Device.Icon), "drawable", Activity.PackageName);
            var txtIndex = Resources.GetIdentifier(string.Format("widget_text{0:00}_{1}", (int) Device.Icon, (val == 1 ? "on" : "off")), "string", Activity.PackageName);

            string customText = null;

            if (Device.IsInterface(typeof(MotionSensor)) || Device.IsInterface(typeof(MotionAndBrightnessSensor)))
            {
                // A time is looked up only when the reading is 0. Otherwise time is null and no
                // custom text is built.
                var time = val == 0 ? Device.GetValueChanged(ValueLogType.State) : null;
                if (time.HasValue)
                {
                    var dt = AppExtensions.ToLocalTimeX(time.Value);
                    // Format "t" shows only the time when the change happened today in local time;
                    // "g" shows date and time otherwise.
                    customText = Resources.GetString(Resource.String.since, dt.ToString(dt.Date == AppExtensions.ToLocalTimeX(System.DateTime.UtcNow).Date ? "t" : "g"));
                }
            }

            if (Device.IsInterface(typeof(TemperatureSensor))||Device.IsInterface(typeof(WeatherSensor)))
            {
                // A reading of -300 hides the icon and leaves the text with its previous content.
                valueImageView.Visibility = (val == -300) ? ViewStates.Gone : ViewStates.Visible;
                if (val != -300)
                    valueTextView.Text = GetString(Resource.String.sensorTemperature, val);

                // Humidity falls back to -300 when absent, which hides both humidity views.
                var humVal = Device.GetValue(ValueLogType.Humidity, -300);
                valueHumImageView.Visibility = valueHumTextView.Visibility = (humVal == -300) ? ViewStates.Gone : ViewStates.Visible;
                if (humVal != -300)
                {
                    valueHumTextView.Text = GetString(Resource.String.sensorHumidity, humVal);

                    // The humidity icon is the fixed resource "detail_icon37", applied only if it
                    // exists.
                    var humImgIndex = Resources.GetIdentifier(string.Format("detail_icon{0:00}", 37), "drawable", Activity.PackageName);
                    if (humImgIndex != 0)
                        valueHumImageView.SetImageResource(humImgIndex);
                }
            }
            else if (Device.IsInterface(typeof(WindSpeedSensor)))
            {
                valueTextView.Text = GetString(Resource.String.sensorWind, val);
            }
            else if (Device.IsInterface(typeof(BrightnessSensor)))
            {
                valueTextView.Text = GetString(Resource.String.sensorBrightness, val);
            }
            else if (Device.IsInterface(typeof(Co2Sensor)))
            {
                valueTextView.Text = GetString(Resource.String.sensorCo2, val);
            }
            else if (Device.IsInterface(typeof(RainCounterSensor)))
            {
                valueTextView.Text = GetString(Resource.String.sensorRain, val);
            }
            else if (Device.IsInterface(typeof(FloodSensor)))
            {
                // Flood and smoke sensors show only the image, whose level carries the state.
                valueTextView.Visibility = ViewStates.Gone;
            }
            else if (Device.IsInterface(typeof(SmokeSensor)))
            {
                valueTextView.Visibility = ViewStates.Gone;
            }
            else if (txtIndex != 0)
            {
                // The custom "since" text from above replaces the on/off text only on this
                // fallback branch.
                valueTextView.Text = customText ?? GetString(txtIndex);
            }

            if (imgIndex != 0)
                valueImageView.SetImageResource(imgIndex);

            // The image level follows the reading, e.g. level 1 for a reading of 1. Fractions are
            // truncated, and readings of -1 or below, such as -300, leave the level unchanged.
            if (val > -1)
                valueImageView.SetImageLevel((int) val);

            base.RefreshUI(valuesOnly);
        }
    }
}
