/*
 * Edits an equithermic regulation rule. It inflates the form and binds seek bars for slope, shift,
 * temperature limits, ratio and dew point straight to the rule's properties. It lists the rule's
 * thermostats, temperature sensors and humidity sensors, plus a single controller. Add and change
 * actions launch a device picker with a request tag, and the hosting activity must pass the result
 * back to OnDeviceListResult, which records the picked IDs according to that tag. Edits mark the
 * activity's rule dirty, and UpdateSmartRule rebuilds the rule's input device IDs from the clock
 * and the device lists.
 */
using System;
using Android.Content;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Com.TorsaRex.Android.Views;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;
using System.Collections.Generic;
using System.Linq;
using Activity = Android.App.Activity;

namespace Com.TorsaRex.Android.Views.SmartRules
{
	public class SmartRuleDetailEquithermicRegulation : FrameLayout, SmartRuleActivity.ISmartRuleUpdater
	{
		/// <summary>
		/// These type filters are used twice: their names restrict each picker, and on load they
		/// hide listed devices of any other type.
		/// </summary>
		private static readonly Type[] SupportedControllerTypes =
		{
			typeof (Thermostat)
		};
		private static readonly Type[] SupportedTemperatureSensorTypes =
		{
			typeof (TemperatureSensor),
			typeof (WeatherForecast),
			typeof (WeatherSensor)
		};
		private static readonly Type[] SupportedThermostatTypes = 
		{
			typeof (Thermostat)
		};
		private static readonly Type[] SupportedHumiditySensorTypes =
		{
			typeof (Thermostat),
			typeof (TemperatureSensor)
		};
		/// <summary>
		/// Request tags come back in ResultList.RequestTag. Every picker shares request code 10000,
		/// so only the tag tells the results apart.
		/// </summary>
		private const string KeyTemperature = "KeyTemperature";
		private const string KeyHumidity = "KeyHumidity";
		private const string KeyController = "KeyController";
		private const string KeyThermostat = "KeyThermostat";
		private readonly EquithermicRegulationTrigger smartRule;
		private View viewController;
		private TextView textControllerItem;
		private TextView textControllerValue;
		private TextView textModeInfo;
		private LinearLayout thermostatList;
		private LinearLayout temperatureSensorList;
		private LinearLayout humidityList;

		public SmartRuleDetailEquithermicRegulation(Context c, EquithermicRegulationTrigger smartRule)
			: base(c)
		{
			this.smartRule = smartRule;
			Initialize();
		}

		private void Initialize()
		{
			// A rule with no controller takes the active device as its controller when that device
			// is a Thermostat, and is marked dirty as a change.
			if (smartRule.ControllerID == 0)
			{
				var device = ((SmartRuleActivity)Context).ActiveDevice;
				if (device != null && SupportedControllerTypes.Any(arg => device.IsInterface(arg)))
				{
					smartRule.ControllerID = device.ID;
					SetDirty();
				}
			}
			var i = LayoutInflater.From(Context);
			// Inflating into this FrameLayout must come before every FindViewById below.
			i.Inflate(Resource.Layout.smartRuleDetailEquithermicRegulation, this, true);
			thermostatList = FindViewById<LinearLayout>(Resource.Id.smartRuleDetailEquithermicRegulation_thermostatsList);
			temperatureSensorList = FindViewById<LinearLayout>(Resource.Id.smartRuleDetailEquithermicRegulation_temperaturesList);
			humidityList = FindViewById<LinearLayout>(Resource.Id.smartRuleDetailEquithermicRegulation_humiditiesList);
			textControllerItem = FindViewById<TextView>(Resource.Id.smartRuleDetailEquithermicRegulation_controllerItemText);
			// Tapping the chosen controller offers to replace it (Change opens the picker) or to
			// clear it (Remove sets ControllerID to 0 and shows the empty form again).
			textControllerItem.Click += (a, b) => new AlertDialog.Builder(Context).SetTitle(Resource.String.common_warning).
				SetMessage(Context.GetString(Resource.String.smartRuleDetailEquithermicRegulation_controllerDeleteMessage)).
				SetPositiveButton(Resource.String.ButtonChange, (c, d) =>
				{
					setController_Click(null, null);
				}).
				SetNegativeButton(Resource.String.ButtonRemove, (e, g) =>
				{
					smartRule.ControllerID = 0;
					SetDirty();
					SetController(null);
				}).
				SetNeutralButton(Resource.String.common_cancel, (EventHandler<DialogClickEventArgs>)null).
				Show();
			viewController = FindViewById(Resource.Id.smartRuleDetailEquithermicRegulation_controllerForm);
			// The empty controller form opens the same single-device picker as Change in the
			// dialog above.
			viewController.Click += setController_Click;
			FindViewById(Resource.Id.smartRuleDetailEquithermicRegulation_addThermostatBtn).Click += addThermostat_Click;
			FindViewById(Resource.Id.smartRuleDetailEquithermicRegulation_addTemperatureBtn).Click += addTemperature_Click;
			FindViewById(Resource.Id.smartRuleDetailEquithermicRegulation_addHumidityBtn).Click += addHumidity_Click;
			TextView textSlopeValue;
			SeekBar sbSlope;
			ViewHelper.SetupSmartRuleSeekbar(this, out textSlopeValue, out sbSlope, Resource.Id.smartRuleDetailEquithermicRegulation_slopeSb, Resource.String.controls_slopeLabel);
			TextView textShiftValue;
			SeekBar sbShift;
			ViewHelper.SetupSmartRuleSeekbar(this, out textShiftValue, out sbShift, Resource.Id.smartRuleDetailEquithermicRegulation_shiftSb, Resource.String.controls_shiftLabel);
			TextView textLimitMin;
			TextView textLimitMax;
			RangeSeekBar sbLimits;
			ViewHelper.SetupSmartRuleRangeSeekbar(this, out textLimitMin, out textLimitMax, out sbLimits, Resource.Id.smartRuleDetailEquithermicRegulation_limitSb, Resource.String.smartRuleDetailEquithermicRegulation_limitLabel);
			TextView textRatioValue;
			SeekBar sbRatio;
			ViewHelper.SetupSmartRuleSeekbar(this, out textRatioValue, out sbRatio, Resource.Id.smartRuleDetailEquithermicRegulation_ratioSb, Resource.String.smartRuleDetailEquithermicRegulation_ratioLabel);
			TextView textDewPoint;
			SeekBar sbDewPoint;
			ViewHelper.SetupSmartRuleSeekbar(this, out textDewPoint, out sbDewPoint, Resource.Id.smartRuleDetailEquithermicRegulation_dewPointSb, Resource.String.smartRuleDetailEquithermicRegulation_dewPointLabel);

			// Slope
			sbSlope.Max = 30;
			// Progress 0–30 is slope 0.0–3.0 in 0.1 steps. The cast truncates, so a slope of 1.45
			// shows progress 14.
			sbSlope.Progress = (int) (smartRule.Slope*10);
			textSlopeValue.Text = smartRule.Slope.ToString();
			sbSlope.ProgressChanged += (s, e) =>
			{
				smartRule.Slope = e.Progress/10d;
				textSlopeValue.Text = smartRule.Slope.ToString();
				SetDirty();
			};

			// Shift
			sbShift.Max = 40;
			// Progress 0–40 is a shift of −20…+20 °C. A shift of 5 sits at 25, and moving the bar
			// stores whole degrees only.
			sbShift.Progress = (int) smartRule.Shift + 20;
			textShiftValue.Text = Resources.GetString(Resource.String.common_degree_celsius, smartRule.Shift);
			sbShift.ProgressChanged += (s, e) =>
			{
				smartRule.Shift = e.Progress - 20;
				textShiftValue.Text = Resources.GetString(Resource.String.common_degree_celsius, smartRule.Shift);
				SetDirty();
			};

			// TemperatureLimits
			sbLimits.Max = 100;
			// Limits are shown as whole degrees on a 0–100 range. The stored values change only
			// when the user moves the range.
			sbLimits.SelectedMinValue = (int) smartRule.TemperatureLimitMin;
			sbLimits.SelectedMaxValue = (int) smartRule.TemperatureLimitMax;
			textLimitMin.Text = Resources.GetString(Resource.String.common_degree_celsius, smartRule.TemperatureLimitMin);
			textLimitMax.Text = Resources.GetString(Resource.String.common_degree_celsius, smartRule.TemperatureLimitMax);
			sbLimits.RangeChanged += (s, e) =>
			{
				smartRule.TemperatureLimitMin = e.MinValue;
				smartRule.TemperatureLimitMax = e.MaxValue;
				textLimitMin.Text = Resources.GetString(Resource.String.common_degree_celsius, smartRule.TemperatureLimitMin);
				textLimitMax.Text = Resources.GetString(Resource.String.common_degree_celsius, smartRule.TemperatureLimitMax);

				SetDirty();
			};
			// Ratio
			sbRatio.Max = 20;
			// Progress 0–20 is ratio 1.0–3.0. Ratio 1.5 gives Math.Round(0.5*10) = 5, and progress
			// 5 writes back 5/10+1 = 1.5.
			sbRatio.Progress = (int) Math.Round((smartRule.Ratio - 1)*10);
			textRatioValue.Text = smartRule.Ratio.ToString();
			sbRatio.ProgressChanged += (s, e) =>
			{
				smartRule.Ratio = e.Progress/10d + 1;
				textRatioValue.Text = smartRule.Ratio.ToString();

				SetDirty();
			};

			// Dew Point
			sbDewPoint.Max = 200;
			// Progress 0–200 is a dew point of −100…+100. A dew point of −5 maps to 95, and the
			// label shows the whole-number value.
			sbDewPoint.Progress = (int) (smartRule.DewPoint) + 100;
			textDewPoint.Text = Resources.GetString(Resource.String.smartRuleDetailEquithermicRegulation_dewPointValue, (int) smartRule.DewPoint);
			sbDewPoint.ProgressChanged += (s, e) =>
			{
				smartRule.DewPoint = e.Progress - 100;
				textDewPoint.Text = Resources.GetString(Resource.String.smartRuleDetailEquithermicRegulation_dewPointValue, (int) smartRule.DewPoint);
				SetDirty();
			};

			// IDs that Storage does not resolve, or that resolve to an unsupported type, get no
			// row but stay in the rule's list.
			foreach (var dev in smartRule.Thermostats.Select(id => Storage.GetDevice(Storage.InstallationID, id)).Where(dev => dev != null))
			{
				if (SupportedThermostatTypes.Any(t => dev.IsInterface(t)))
					AddThermostat(i, dev);
			}

			foreach (var dev in smartRule.TemperatureSensors.Select(id => Storage.GetDevice(Storage.InstallationID, id)).Where(dev => dev != null))
			{
				if (SupportedTemperatureSensorTypes.Any(t => dev.IsInterface(t)))
					AddTemperatureSensor(i, dev);
			}

			foreach (var dev in smartRule.HumiditySensors.Select(id => Storage.GetDevice(Storage.InstallationID, id)).Where(dev => dev != null))
			{
				if (SupportedHumiditySensorTypes.Any(t => dev.IsInterface(t)))
					AddHumiditySensor(i, dev);
			}

			// When no controller resolves, SetController(null) shows the empty controller form
			// instead of the device item.
			var device1 = Storage.GetDevice(Storage.InstallationID, smartRule.ControllerID);
			SetController(device1);

			FindViewById(Resource.Id.smartRuleDetailEquithermicRegulation_modeForm).Click += mode_Click;
			textModeInfo = FindViewById<TextView>(Resource.Id.smartRuleDetailEquithermicRegulation_modeText);
			// Runs after textModeInfo is found, since UpdateModeInfo writes to it.
			UpdateModeInfo();
		}


		private void setController_Click(object sender, EventArgs e)
		{
			// Thermostats already in the rule are passed as exclusions, so the controller cannot
			// also be one of the listed thermostats.
			var intent = DeviceListActivity.NewInstance(
				Context,
				KeyController, 
				DeviceListActivity.Behaviour.PickSingleDevice, 
				smartRule.Thermostats, 
				SupportedControllerTypes.Select(t => t.Name).ToArray());
			((Activity) Context).StartActivityForResult(intent, 10000);
		}


		private void addThermostat_Click(object sender, EventArgs e)
		{
			// Excludes both the listed thermostats and the controller, hence the Count + 1
			// capacity. A ControllerID of 0 is added as well.
			var excludes =new List<long>(smartRule.Thermostats.Count + 1);
			excludes.AddRange(smartRule.Thermostats);
			excludes.Add(smartRule.ControllerID);
			var intent = DeviceListActivity.NewInstance(
				Context, 
				KeyThermostat,
				DeviceListActivity.Behaviour.None,
				excludes,
				SupportedThermostatTypes.Select(t => t.Name).ToArray());
			((Activity) Context).StartActivityForResult(intent, 10000);
		}

		private void addTemperature_Click(object sender, EventArgs e)
		{
			// Only sensors already in this list are excluded, so a TemperatureSensor may appear
			// both here and among the humidity sensors.
			var intent = DeviceListActivity.NewInstance(
				Context, 
				KeyTemperature, 
				DeviceListActivity.Behaviour.None,
				smartRule.TemperatureSensors,
				SupportedTemperatureSensorTypes.Select(t => t.Name).ToArray());
			((Activity) Context).StartActivityForResult(intent, 10000);
		}
		private void addHumidity_Click(object sender, EventArgs e)
		{
			var intent = DeviceListActivity.NewInstance(
				Context, 
				KeyHumidity, 
				DeviceListActivity.Behaviour.None,
				smartRule.HumiditySensors,
				SupportedHumiditySensorTypes.Select(t => t.Name).ToArray());
			((Activity)Context).StartActivityForResult(intent, 10000);
		}


		private void SetController(Device dev)
		{
			// Exactly one of the two views is visible: the device item when a controller is set,
			// otherwise the form that opens the picker.
			textControllerItem.Visibility = dev == null ? ViewStates.Gone : ViewStates.Visible;
			viewController.Visibility = dev == null ? ViewStates.Visible : ViewStates.Gone;
			if (dev != null)
				ViewHelper.SetDeviceToTextView(textControllerItem, dev);
		}

		private void AddThermostat(LayoutInflater inflater, Device dev)
		{
			ViewHelper.AddDeviceToLayout(thermostatList, inflater, dev,
				(s, e) =>
				{
					// Removing a row drops only this device's ID from the rule's thermostat list.
					// AddTemperatureSensor and AddHumiditySensor do the same for their own lists.
					smartRule.Thermostats.Remove(dev.ID);
					SetDirty();
				});
		}

		private void AddTemperatureSensor(LayoutInflater inflater, Device dev)
		{
			ViewHelper.AddDeviceToLayout(temperatureSensorList, inflater, dev,
				(s, e) =>
				{
					smartRule.TemperatureSensors.Remove(dev.ID);
					SetDirty();
				});
		}
		private void AddHumiditySensor(LayoutInflater inflater, Device dev)
		{
			ViewHelper.AddDeviceToLayout(humidityList, inflater, dev,
				(s, e) =>
				{
					smartRule.HumiditySensors.Remove(dev.ID);
					SetDirty();
				});
		}

		private void UpdateModeInfo()
		{
			// The add-button row is visible only in Cooling mode.
			FindViewById(Resource.Id.smartRuleDetailEquithermicRegulation_addFormBtns).Visibility = smartRule.Mode == EquithermicRegulationTrigger.ModeKind.Cooling
				? ViewStates.Visible
				: ViewStates.Gone;
			// The label indexes the modes string array by the enum's int value, so the array order
			// must match ModeKind.
			textModeInfo.Text = Context.Resources.GetStringArray(Resource.Array.modes)[(int) smartRule.Mode];
		}

		private void mode_Click(object sender, EventArgs args)
		{
			var dialog = new AlertDialog.Builder(Context).
				SetTitle(Resource.String.smartRuleDetailEquithermicRegulation_modeLabel).
				SetItems(Resource.Array.modes, (s, e) =>
				{
					// The tapped item's position becomes the mode, which relies on the same
					// array-to-enum order.
					smartRule.Mode = (EquithermicRegulationTrigger.ModeKind) e.Which;
					UpdateModeInfo();
					SetDirty();
				}).
				Show();
		}

		public void UpdateSmartRule(Trigger smartRule)
		{
			// Cleared first so that repeated calls don't pile up duplicates. The clock device goes
			// first, then thermostats, temperature sensors and humidity sensors. The controller ID
			// is not added.
			smartRule.InputDeviceIDs.Clear();
			smartRule.InputDeviceIDs.Add(Storage.GetTorsaRexClock().ID);
			// The parameter shadows the smartRule field and is cast, so it must be an
			// EquithermicRegulationTrigger.
			var t = (EquithermicRegulationTrigger) smartRule;
			foreach (var item in t.Thermostats)
			{
				t.InputDeviceIDs.Add(item);
			}
			foreach (var item in t.TemperatureSensors)
			{
				t.InputDeviceIDs.Add(item);
			}
			foreach (var item in t.HumiditySensors)
			{
				t.InputDeviceIDs.Add(item);
			}
		}

		/// <summary>
		/// Needs the view's Context to be a SmartRuleActivity. The edit handlers above call this
		/// after each change.
		/// </summary>
		private void SetDirty()
		{
			(Context as SmartRuleActivity).SmartRuleDirty = true;
		}

		public void OnDeviceListResult(DeviceListActivity.ResultList e)
		{
			switch (e.RequestTag)
			{
				case KeyThermostat:
				{
					// An empty selection returns without adding rows or marking the rule dirty.
					if (e.SelectedDevices.Length == 0)
						return;
					var inflate = LayoutInflater.From(Context);
					// Each picked device gets a row and has its ID appended, so a thermostat list
					// [4] plus picks 7 and 9 becomes [4,7,9].
					foreach (var dev in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)))
					{
						AddThermostat(inflate, dev);
						smartRule.Thermostats.Add(dev.ID);
					}
					SetDirty();
					break;
				}
				case KeyTemperature:
				{
					if (e.SelectedDevices.Length == 0)
						return;
					var inflate = LayoutInflater.From(Context);
					foreach (var dev in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)))
					{
						AddTemperatureSensor(inflate, dev);
						smartRule.TemperatureSensors.Add(dev.ID);
					}
					SetDirty();
					break;
				}
				case KeyController:
				{
					if (e.SelectedDevices.Length == 0)
						return;
					// Only the first selected ID is used, and the picker was opened in
					// PickSingleDevice mode.
					var dev = Storage.GetDevice(Storage.InstallationID, e.SelectedDevices[0]);
					smartRule.ControllerID = dev.ID;
					SetDirty();
					SetController(dev);
					break;
				}
				case KeyHumidity:
				{
					if (e.SelectedDevices.Length == 0)
						return;
					var inflate = LayoutInflater.From(Context);
					foreach (var dev in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)))
					{
						AddHumiditySensor(inflate, dev);
						smartRule.HumiditySensors.Add(dev.ID);
					}
					SetDirty();
					break;
				}
			}
		}

		/// <summary>
		/// Required by ISmartRuleUpdater. This view launches no phase picker, so the method does
		/// nothing.
		/// </summary>
		public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e)
		{
		}
	}
}
