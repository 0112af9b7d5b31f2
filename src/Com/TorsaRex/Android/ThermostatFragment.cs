/*
 * Shows and edits a thermostat device: a knob sets the desired temperature in half-degree steps,
 * text views show desired and measured temperature and humidity, and toggle buttons pick a fan
 * level when the device is a ConvectorThermostat. OnCreateView wires the knob and fan buttons, and
 * RefreshUI reloads everything from the Device values. Knob changes and fan clicks each send a PUT
 * through Api; a 2xx reply writes the new value to Storage, and every reply goes through
 * HandleApiResponse. The knob works in doubled integer units, so every conversion multiplies or
 * divides by 2.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Com.TorsaRex.Android.Views;
using Java.Interop;
using System.Collections.Generic;
using TorsaRex.Commons;
using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.Model;

namespace Com.TorsaRex.Android
{
	public class ThermostatFragment : DetailsFragment
	{
		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
		}
			
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// With a non-null Content, Inflate attaches the layout to it and returns that root, so
			// ContentView searches everything inside Content.
			var view = base.OnCreateView (inflater, container, savedInstanceState);
			ContentView = inflater.Inflate (Resource.Layout.fragment_thermostat, Content);

			KnobView knob = ContentView.FindViewById<KnobView> (Resource.Id.layout_knob);
			// Looking up the knob's own id on the knob returns the knob itself, so this attaches
			// the handler to the same view.
			knob.FindViewById<KnobView> (Resource.Id.layout_knob).OnValueChanged += onThermostatTempChanged;

			var min = Device.GetProperty("MinTemperature", Device.GetValue (ValueLogType.MinTemperature, 10d));
			var max = Device.GetProperty("MaxTemperature", Device.GetValue (ValueLogType.MaxTemperature, 30d));

			// The cast applies before doubling, so fractions are dropped: a minimum of 10.5 gives
			// (int)10.5 = 10, then 20 knob units.
			knob.MinValue = (int)min * 2;
			knob.MaxValue = (int)max * 2;

			// The fan handlers live on this fragment, which a layout onClick does not reach.
			ContentView.FindViewById (Resource.Id.buttonFanOff).Click += (s, e) => onFanOffClick ((View)s);
			ContentView.FindViewById (Resource.Id.buttonFanLow).Click += (s, e) => onFan1Click ((View)s);
			ContentView.FindViewById (Resource.Id.buttonFanMedium).Click += (s, e) => onFan2Click ((View)s);
			ContentView.FindViewById (Resource.Id.buttonFanHightLow).Click += (s, e) => onFan3Click ((View)s);
			ContentView.FindViewById (Resource.Id.buttonFanAuto).Click += (s, e) => onFanAutoClick ((View)s);

			return view;
		}

		public void onThermostatTempChanged (KnobView v, int value)
		{
			// Knob units are half degrees: value 43 gives 21.5.
			var realValue = (double)value / 2;
			ContentView.FindViewById<TextView> (Resource.Id.textViewDesiredTemperature).Text = GetString (Resource.String.temperature_format, realValue);

			// The label updates on every change, but a request goes out only once the drag ends
			// and only when the value differs from the stored desired temperature, so releasing on
			// the same value sends nothing.
			if (!v.IsBeingDragged && Device != null && Device.GetValue (ValueLogType.DesiredTemperature, 0) != realValue)
				SendTemperatureRequest(realValue);
		}

		protected override bool ShowProgress {
			set {
				// While progress shows, the name, zone, off button, knob and fan areas are
				// disabled; false turns them back on.
				base.ShowProgress = value;
				ProgressBar.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
				TextViewDetailName.Enabled = !value;
				TextViewDetailZone.Enabled = !value;

				ContentView.FindViewById(Resource.Id.buttonOff).Enabled = !value;
				ContentView.FindViewById(Resource.Id.layout_knob).Enabled = !value;
				ContentView.FindViewById(Resource.Id.layout_fan).Enabled = !value;
				ContentView.FindViewById(Resource.Id.layout_fan_buttons).Enabled = !value;
			}
		}

		private bool ShowFanProgress
		{
			set 
			{ 
				// Covers the fan request only, leaving the knob and other controls usable.
				ContentView.FindViewById(Resource.Id.progressBarFan).Visibility = value ? ViewStates.Visible : ViewStates.Gone;

				ContentView.FindViewById (Resource.Id.buttonFanAuto).Enabled = !value;
				ContentView.FindViewById (Resource.Id.buttonFanOff).Enabled = !value;
				ContentView.FindViewById (Resource.Id.buttonFanHightLow).Enabled = !value;
				ContentView.FindViewById (Resource.Id.buttonFanLow).Enabled = !value;
				ContentView.FindViewById (Resource.Id.buttonFanMedium).Enabled = !value;
			}
		}
			
		protected override void RefreshUI (bool valuesOnly)
		{
			// With valuesOnly only the displayed values refresh; a full refresh also recomputes
			// the knob range and shows or hides the fan area.
			if (!valuesOnly) {
				var knob = ContentView.FindViewById<KnobView> (Resource.Id.layout_knob);

				// Like OnCreateView, this falls back to the logged min and max values, then to
				// 10 and 30.
				var min = Device.GetProperty("MinTemperature", Device.GetValue (ValueLogType.MinTemperature, 10d));
				var max = Device.GetProperty("MaxTemperature", Device.GetValue (ValueLogType.MaxTemperature, 30d));

				knob.MinValue = (int)min * 2;
				knob.MaxValue = (int)max * 2;
			}

			double desiredTemperature = Device.GetValue (ValueLogType.DesiredTemperature, 0);
			var realTemperature = Device.GetValue (ValueLogType.RealTemperature, 0);
			var humidity = Device.GetValue (ValueLogType.Humidity, -1);

			var fanLevel = Device.GetValue (ValueLogType.ConvectorThermostatFanLevel, 0);

			_setKnob ((float)desiredTemperature);
			ContentView.FindViewById<TextView>(Resource.Id.textViewDesiredTemperature).Text = GetString(Resource.String.temperature_format, desiredTemperature);
			ContentView.FindViewById<TextView>(Resource.Id.textViewReadTemperature).Text = GetString(Resource.String.temperature_format, realTemperature);

			TextView tv = ContentView.FindViewById<TextView>(Resource.Id.textView_tempHumidity);
			View layoutHumidity = ContentView.FindViewById(Resource.Id.layout_humidity);

			// A humidity of zero or below, including the default -1 when none is logged, hides the
			// row; Invisible keeps its space in the layout.
			if(humidity <= 0)
				layoutHumidity.Visibility = ViewStates.Invisible;
			else
			{
				layoutHumidity.Visibility = ViewStates.Visible;
				tv.Text = humidity.ToString() + "%";
			}

			if (!valuesOnly)
			{
				var fanLayout = ContentView.FindViewById (Resource.Id.layout_fan);
				var fanButtons = ContentView.FindViewById (Resource.Id.layout_fan_buttons);

				// Fan controls appear only for devices that implement ConvectorThermostat, and
				// only then are the toggles synced to the logged fan level.
				if (Device.IsInterface (typeof(ConvectorThermostat))) {
					fanButtons.Visibility = ViewStates.Visible;
					fanLayout.Visibility = ViewStates.Visible;
					_SetFanStates ((int)fanLevel);
				} else {
					fanButtons.Visibility = ViewStates.Gone;
					fanLayout.Visibility = ViewStates.Gone;
				}
			}

			base.RefreshUI (valuesOnly);
		}
			
		private void _setKnob(float temperature)
		{
			KnobView knob = ContentView.FindViewById<KnobView> (Resource.Id.layout_knob);
			// The cast truncates: 21.5 gives 43, and 21.7 gives 43.4, so 43.
			knob.Value = (int)(temperature * 2);
		}

		#region http requests

		private void SendTemperatureRequest(double temperature)
		{
			var parameter = new List<object>();
			parameter.Add ("action");
			parameter.Add ("temperature");
			parameter.Add ("temperature");
			parameter.Add (temperature);

			// Captured before the asynchronous call so the reply is stored under the installation
			// current when the request was sent.
			var id = Storage.InstallationID;

			new Api (Api.Command.Devices).PutAsync (Device.ID.ToString (), response => {

				var showMessage = true;
				// Integer division accepts every 2xx code: 204 / 100 = 2. On success the value is
				// stored and OnDeviceValueChanged is raised, and the message is shown only on
				// failure.
				if(response.Code / 100 == 2)
				{
					showMessage = false;
					Storage.PutDeviceValue(id, Device, ValueLogType.DesiredTemperature, temperature);
					OnDeviceValueChanged(true, Device, ValueLogType.DesiredTemperature, temperature);
				}
				HandleApiResponse(id, response.Code, response.Content, showMessage);
			}, parameter.ToArray());
		}

		private void SendFanRequest(int fanLevel)
		{
			// A click on the level that is already stored sends nothing; its toggle, which the tap
			// unchecked, is checked again.
			var oldLevel = (int)Device.GetValue(ValueLogType.ConvectorThermostatFanLevel, 0);
			if (oldLevel == fanLevel) { _SetFanStates (fanLevel); return; }

			// The chosen toggle is checked before the reply arrives, while the fan buttons are
			// disabled.
			ShowFanProgress = true;
			_SetFanStates (fanLevel);
			var id = Storage.InstallationID;

			new Api (Api.Command.Devices).PutAsync (Device.ID.ToString(), response => {

				ShowFanProgress = false;
				var showMessage = false;
				if (response.Code / 100 == 2)
					Storage.PutDeviceValue (id, Device, ValueLogType.ConvectorThermostatFanLevel, fanLevel);
				else
                {
					// On failure the message is shown; for any code other than 409 the toggles go
					// back to oldLevel, while a 409 leaves the new level checked.
					showMessage = true;
                    if (response.Code != 409)
                        _SetFanStates(oldLevel);
                }

				HandleApiResponse (id, response.Code, response.Content, showMessage);
			}, "action", "fan-level", "level", fanLevel);
		}
		#endregion

		#region ui events
		/// <summary>
		/// Export makes the method callable from Java by its name.
		/// </summary>
		[Export]
		public void onFanOffClick(View v)
		{
			int fanLevel = 0;
			SendFanRequest (fanLevel); 
		}

		[Export]
		public void onFan1Click(View v)
		{
			int fanLevel = 1;
			SendFanRequest (fanLevel); 
		}

		[Export]
		public void onFan2Click(View v)
		{
			int fanLevel = 2;
			SendFanRequest (fanLevel); 
		}

		[Export]
		public void onFan3Click(View v)
		{
			int fanLevel = 3;
			SendFanRequest (fanLevel); 
		}

		[Export]
		public void onFanAutoClick(View v)
		{
			// Auto is sent as level -1, the value _SetFanStates maps to the Auto toggle.
			int fanLevel = -1;
			SendFanRequest (fanLevel); 
		}
		#endregion

		#region helper_methods

		/// <summary>
		/// Checks exactly one toggle for levels -1 to 3; any other level leaves all five unchecked.
		/// </summary>
		private void _SetFanStates(int fanLevel)
		{
			ContentView.FindViewById<ToggleButton> (Resource.Id.buttonFanOff).Checked = fanLevel == 0;
			ContentView.FindViewById<ToggleButton> (Resource.Id.buttonFanLow).Checked = fanLevel == 1;
			ContentView.FindViewById<ToggleButton> (Resource.Id.buttonFanMedium).Checked = fanLevel == 2;
			ContentView.FindViewById<ToggleButton> (Resource.Id.buttonFanHightLow).Checked = fanLevel == 3;
			ContentView.FindViewById<ToggleButton> (Resource.Id.buttonFanAuto).Checked = fanLevel == -1;
		}
		#endregion
	}
}
