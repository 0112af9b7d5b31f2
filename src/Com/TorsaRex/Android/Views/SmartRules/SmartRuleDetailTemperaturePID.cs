/*
 * An Android view that edits a temperature PID trigger in place. It inflates its layout and binds
 * four seekbars to the rule's Proportional, Integral, Derivative and MaxTemperature values. It
 * also rebuilds one row per saved switch, dimmer, thermostat and floor sensor from Storage. Device
 * pickers are started through DeviceListActivity with a request tag, and OnDeviceListResult
 * dispatches on that tag when the selection comes back. Edits are written straight into the shared
 * smartRule, and SetDirty flags the host SmartRuleActivity. The away checkbox is the exception:
 * its state is only copied in UpdateSmartRule, which also makes the clock device an input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;
using Android.Support.V7.App;
using TorsaRex.Commons;

using Android.Animation;
using Android.Graphics;
using Android.Graphics.Drawables;

using AlertDialog = Android.Support.V7.App.AlertDialog;
using Switch = TorsaRex.Core.Lib.Model.Switch;


namespace Com.TorsaRex.Android.Views.SmartRules
{
	public class SmartRuleDetailTemperaturePID : FrameLayout, SmartRuleActivity.ISmartRuleUpdater
	{
		/// <summary>
		/// Request tags sent with each picker intent; OnDeviceListResult compares against them to
		/// tell the three pickers apart.
		/// </summary>
		private const string KeyAddDevice = "KeyAddDevice";
		private const string KeyAddFloorSensor = "KeyAddFloorSensor";
		private const string KeySetController = "KeySetController";

		/// <summary>
		/// All three pickers share this request code, so only the tag distinguishes their results.
		/// </summary>
		private const int RequestListDevice = 10000;

		private readonly TemperaturePIDTrigger smartRule;

		private View viewController;
		private TextView textControllerItem;
		private TextView textProportional;
		private TextView textIntegral;
		private TextView textDerivative;
		private TextView textModeInfo;
		private TextView textTemperature;
		private TextView textTemperatureValue;
		private SeekBar seekProportional;
		private SeekBar seekIntegral;
		private SeekBar seekDerivative;
		private SeekBar seekTemperature;

		private LinearLayout switchList;
		private LinearLayout dimmerList;
		private LinearLayout thermostatList;
		private LinearLayout floorSensorList;

		private CheckBox checkAwayMode;

		/// <summary>
		/// Controller types are used to auto-select the active device, to filter the controller
		/// picker, and to find the controller among the input IDs.
		/// </summary>
		private static readonly Type[] SupportedControllerTypes = {
			typeof(Thermostat),
		};

		private static readonly Type[] SupportedTemperatureTypes = {
			typeof(TemperatureSensor),
		};

		/// <summary>
		/// Types offered by the add-device picker; OnDeviceListResult routes each chosen device to
		/// the switch, thermostat or dimmer rows.
		/// </summary>
		private static readonly Type[] SupportedDeviceTypes = new[]
			{
				typeof(Slide), typeof(Dimmer), typeof(Switch), typeof(Thermostat)
			};

		/// <summary>
		/// Maps a switch seekbar index to a pulse width. The 35 entries step by 1 s up to 10 s, by
		/// 5 s up to 1 min, by 1 min up to 5 min, then by 5 min up to 1 h.
		/// </summary>
		private static readonly TimeSpan[] PulseWidthMap = new[]
			{
					TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(3), TimeSpan.FromSeconds(4),
					TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(6), TimeSpan.FromSeconds(7), TimeSpan.FromSeconds(8),
					TimeSpan.FromSeconds(9), TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(15), TimeSpan.FromSeconds(20),
					TimeSpan.FromSeconds(25), TimeSpan.FromSeconds(30), TimeSpan.FromSeconds(35), TimeSpan.FromSeconds(40),
					TimeSpan.FromSeconds(45), TimeSpan.FromSeconds(50), TimeSpan.FromSeconds(55), TimeSpan.FromMinutes(1),
					TimeSpan.FromMinutes(2), TimeSpan.FromMinutes(3), TimeSpan.FromMinutes(4), TimeSpan.FromMinutes(5),
					TimeSpan.FromMinutes(10), TimeSpan.FromMinutes(15), TimeSpan.FromMinutes(20), TimeSpan.FromMinutes(25),
					TimeSpan.FromMinutes(30), TimeSpan.FromMinutes(35), TimeSpan.FromMinutes(40), TimeSpan.FromMinutes(45),
					TimeSpan.FromMinutes(50), TimeSpan.FromMinutes(55), TimeSpan.FromHours(1),
			};


		public SmartRuleDetailTemperaturePID(Context c, TemperaturePIDTrigger smartRule)
			: base(c)
		{
			this.smartRule = smartRule;

			Initialize();
		}

		private void Initialize()
		{
			var inflater = LayoutInflater.From(Context);
			inflater.Inflate(Resource.Layout.SmartRuleTemperaturePID, this, true);

			// A rule with no inputs yet gets the activity's active device as controller, but only
			// if that device is a supported controller type. Because this changes the rule, it is
			// marked dirty.
			if (smartRule.InputDeviceIDs.Count == 0)
			{
				var device = ((SmartRuleActivity)Context).ActiveDevice;
				if (device != null && SupportedControllerTypes.Any(arg => device.IsInterface(arg)))
				{
					smartRule.InputDeviceIDs.Add(device.ID);
					SetDirty();
				}
			}

			floorSensorList = FindViewById<LinearLayout>(Resource.Id.floorSensorList);
			switchList = FindViewById<LinearLayout>(Resource.Id.switchList);
			dimmerList = FindViewById<LinearLayout>(Resource.Id.dimmerList);
			thermostatList = FindViewById<LinearLayout>(Resource.Id.thermoStatList);

			ViewHelper.SetupSmartRuleSeekbar(this, out textProportional, out seekProportional,
				Resource.Id.row_proportional, Resource.String.TempPID_Proportional);
			ViewHelper.SetupSmartRuleSeekbar(this, out textIntegral, out seekIntegral,
				Resource.Id.row_integral, Resource.String.TempPID_Integfral);
			ViewHelper.SetupSmartRuleSeekbar(this, out textDerivative, out seekDerivative,
				Resource.Id.row_derivative, Resource.String.TempPID_Derivative);
			ViewHelper.SetupSmartRuleSeekbar(this, out textTemperature, out seekTemperature,
				Resource.Id.row_temperature, Resource.String.TempPID_MaxTemperature);

			seekProportional.Max = 100;
			// Proportional uses whole steps from 0 to 100; the cast drops any fractional part when
			// the bar is positioned.
			seekProportional.Progress = (int)smartRule.Proportional;
			textProportional.Text = smartRule.Proportional.ToString();
			seekProportional.ProgressChanged += (sender, e) =>
				{
					smartRule.Proportional = e.Progress;
					textProportional.Text = smartRule.Proportional.ToString();
					SetDirty();
				};

			seekIntegral.Max = 50;
			// Integral is shown in tenths: progress 0–50 maps to 0.0–5.0. For example, progress 13
			// stores 1.3.
			seekIntegral.Progress = (int)(smartRule.Integral * 10);
			textIntegral.Text = smartRule.Integral.ToString();
			seekIntegral.ProgressChanged += (sender, e) =>
				{
					smartRule.Integral = e.Progress / 10.0;
					textIntegral.Text = smartRule.Integral.ToString();
					SetDirty();
				};

			seekDerivative.Max = 100;
			seekDerivative.Progress = (int)smartRule.Derivative;
			textDerivative.Text = smartRule.Derivative.ToString();
			seekDerivative.ProgressChanged += (sender, e) =>
				{
					smartRule.Derivative = e.Progress;
					textDerivative.Text = smartRule.Derivative.ToString();
					SetDirty();
				};

			seekTemperature.Max = 70;
			// MaxTemperature uses half-degree steps from 10 °C: progress 0–70 covers 10–45 °C. For
			// example, 22.5 °C gives (22.5−10)×2 = 25, and progress 25 gives back 10 + 12.5.
			seekTemperature.Progress = (int)((smartRule.MaxTemperature - 10) * 2);
			textTemperature.Text = Context.GetString(Resource.String.Format_C_degree, smartRule.MaxTemperature);

			seekTemperature.ProgressChanged += (sender, e) =>
				{
					smartRule.MaxTemperature = 10 + e.Progress / 2.0;
					textTemperature.Text = Context.GetString(Resource.String.Format_C_degree, smartRule.MaxTemperature);
					SetDirty();
				};

			textControllerItem = FindViewById<TextView>(Resource.Id.text_controller_item);
			textControllerItem.Click += (a, b) =>
				{
					new AlertDialog.Builder(Context)
						.SetTitle(Resource.String.TempPID_ChaneController_Title)
						.SetMessage(Context.GetString(Resource.String.TempPID_ChaneController))
						.SetPositiveButton(Resource.String.ButtonChange, (c, d) => { setController_Click(null, null); })
						.SetNegativeButton(Resource.String.ButtonRemove, (e, g) =>
							{
								// Removing the controller drops every input that is not a floor
								// sensor, so floor sensor inputs survive. SetSensor(null) then
								// shows the pick-controller row again.
								smartRule.InputDeviceIDs.RemoveWhere(id => !smartRule.FloorSensorIDs.Contains(id));
								SetDirty();
								SetSensor(null);
							})
						.SetNeutralButton(Resource.String.ButtonClose, (EventHandler<DialogClickEventArgs>)null)
						.Show();
				};

			viewController = FindViewById(Resource.Id.view_controller);
			viewController.Click += setController_Click;

			FindViewById(Resource.Id.addDevice).Click += addDevice_Click;
			FindViewById(Resource.Id.addFloorSensor).Click += addFloorSensor_Click;
			textTemperatureValue = FindViewById<TextView>(Resource.Id.text_floorTemperature);

			// The away-mode device's name is inserted into the checkbox label; an empty name is
			// used when there is none.
			var awayModeDevice = Storage.GetAwayMode();
			checkAwayMode = FindViewById<CheckBox>(Resource.Id.check_awayMode);
			checkAwayMode.Text = Resources.GetString(Resource.String.SmartRule_Temperature_Away_Info,
				awayModeDevice == null ? string.Empty : awayModeDevice.Name);
			checkAwayMode.Checked = smartRule.LongerIntervalWhenAway;
			checkAwayMode.CheckedChange += (s, e) => { SetDirty(); };

			// Rows are rebuilt from the saved rule. IDs whose device is missing or of the wrong
			// type get no row but stay in the rule.
			foreach (var device in smartRule.SwitchMap.Select(pair => Storage.GetDevice(Storage.InstallationID, pair.Key))
				.Where(d => d != null && d.IsInterface(typeof(Switch))))
			{
				AddSwitch(inflater, device);
			}

			foreach (var device in smartRule.DimmerIDs.Select(id => Storage.GetDevice(Storage.InstallationID, id))
				.Where(d => d != null && (d.IsInterface(typeof(Dimmer)) || d.IsInterface(typeof(Slide)))))
			{
				AddDimmer(inflater, device);
			}

			foreach (var device in smartRule.ThermostatMap.Select(pair => Storage.GetDevice(Storage.InstallationID, pair.Key))
				.Where(d => d != null && d.IsInterface(typeof(Thermostat))))
			{
				AddThermostat(inflater, device);
			}

			foreach (var device in smartRule.FloorSensorIDs.Select(id => Storage.GetDevice(Storage.InstallationID, id))
				.Where(d => d != null && SupportedTemperatureTypes.Any(type => d.IsInterface(type))))
			{
				AddFloorSensor(inflater, device);
			}

			// Floor sensors also live in InputDeviceIDs, so the controller is the first input
			// whose device is of a controller type.
			var controller = smartRule.InputDeviceIDs.Select(id => Storage.GetDevice(Storage.InstallationID, id))
				.FirstOrDefault(d => d != null && SupportedControllerTypes.Any(t => d.IsInterface(t)));
			SetSensor(controller);

			FindViewById(Resource.Id.text_mode_info).Click += mode_Click;
			textModeInfo = FindViewById<TextView>(Resource.Id.text_mode);
			UpdateModeInfo();

			UpdateFloorTemperature();
		}

		void setController_Click(object sender, EventArgs e)
		{
			// The result arrives in the KeySetController branch of OnDeviceListResult, which uses
			// only the first selected ID.
			var intent = DeviceListActivity.NewInstance(Context, KeySetController, DeviceListActivity.Behaviour.PickSingleDevice,
				smartRule.ThermostatMap.Keys, SupportedControllerTypes.Select(t => t.Name).ToArray());
			((Activity)Context).StartActivityForResult(intent, RequestListDevice);
		}

		void addDevice_Click(object sender, EventArgs e)
		{
			// The current output and input IDs are passed to the picker together with the allowed
			// type names.
			var intent = DeviceListActivity.NewInstance(Context, KeyAddDevice, DeviceListActivity.Behaviour.None,
				 smartRule.OutputDeviceIDs.Concat(smartRule.InputDeviceIDs).ToList(),
				SupportedDeviceTypes.Select(t => t.Name).ToArray());
			((Activity)Context).StartActivityForResult(intent, RequestListDevice);
		}

		void addFloorSensor_Click(object sender, EventArgs e)
		{
			var intent = DeviceListActivity.NewInstance(Context, KeyAddFloorSensor, DeviceListActivity.Behaviour.None,
				smartRule.FloorSensorIDs, SupportedTemperatureTypes.Select(t => t.Name).ToArray());
			((Activity)Context).StartActivityForResult(intent, RequestListDevice);
		}

		private void UpdateFloorTemperature()
		{
			// The query is deferred, so Any and Max each re-read the devices from Storage.
			var floorSensors = smartRule.FloorSensorIDs.Select(id => Storage.GetDevice(Storage.InstallationID, id))
				.Where(d => d != null && SupportedTemperatureTypes.Any(type => d.IsInterface(type)));
			if (floorSensors.Any())
			{
				// The highest sensor state is shown, with 0.0 used when a sensor has no value. For
				// example, readings of 21.5 and 23 display 23.
				var temperature = floorSensors.Max(dev => dev.GetValue(ValueLogType.State, 0.0));
				textTemperatureValue.Text = Context.GetString(Resource.String.Format_Temperature, temperature);
			}
			else
			{
				textTemperatureValue.Text = Context.GetString(Resource.String.No_Sensor);
			}
		}

		private void SetSensor(Device dev)
		{
			// Exactly one of the two views is visible: the controller's name when one is set,
			// otherwise the row that opens the picker.
			textControllerItem.Visibility = dev == null ? ViewStates.Gone : ViewStates.Visible;
			viewController.Visibility = dev == null ? ViewStates.Visible : ViewStates.Gone;

			if (dev != null)
			{
				ViewHelper.SetDeviceToTextView(textControllerItem, dev);
			}
		}

		private void AddSwitch(LayoutInflater inflater, Device dev)
		{
			TextView textValue;
			SeekBar seek;
			var layout = ViewHelper.CreateSmartRuleSeekbar(inflater, switchList, out textValue, out seek, Resource.String.Max_Pulse_Width);

			var devId = dev.ID;
			TimeSpan time;
			// A new switch is stored with the default pulse width right away, so the rule has an
			// entry even if the slider is never moved.
			if (!smartRule.SwitchMap.TryGetValue(devId, out time))
			{
				time = TemperaturePIDTrigger.DefaultPulseWidth;
				smartRule.SwitchMap.Add(devId, time);
			}
			UpdatePulseWidth(textValue, time);

			// The bar snaps to the first map entry at or above the stored width. For example, 12 s
			// selects 15 s (index 10). A width above 1 h gives −1, which is clamped to 0. The
			// stored value only changes once the slider moves.
			var index = Array.FindIndex(PulseWidthMap, t => t >= time);
			seek.Max = PulseWidthMap.Length - 1;
			seek.Progress = Math.Max(index, 0);
			seek.ProgressChanged += (s, e) =>
			{
				var width = PulseWidthMap[e.Progress];
				smartRule.SwitchMap[devId] = width;
				UpdatePulseWidth(textValue, width);
				SetDirty();
			};

			ViewHelper.AddDeviceToLayout(switchList, inflater, dev, layout, (s, e) =>
				{
					smartRule.SwitchMap.Remove(devId);
					SetDirty();
					// The away checkbox stays enabled only while at least one switch remains;
					// AddSwitch re-enables it below.
					checkAwayMode.Enabled = smartRule.SwitchMap.Any();
				});

			checkAwayMode.Enabled = true;
		}

		private void AddDimmer(LayoutInflater inflater, Device dev)
		{
			ViewHelper.AddDeviceToLayout(dimmerList, inflater, dev, (s, e) =>
			{
				smartRule.DimmerIDs.Remove(dev.ID);
				SetDirty();
			});
		}

		private void AddThermostat(LayoutInflater inflater, Device dev)
		{
			TextView textMin;
			TextView textMax;
			RangeSeekBar rangeSeek;

			var layout = ViewHelper.CreateSmartRuleRangeSeekbar(inflater, thermostatList, out textMin, out textMax, out rangeSeek, 0);

			// Bounds come from the device property, then from the logged value, and finally
			// default to 10 and 30 °C.
			var min = dev.GetProperty("MinTemperature", dev.GetValue(ValueLogType.MinTemperature, 10.0));
			var max = dev.GetProperty("MaxTemperature", dev.GetValue(ValueLogType.MaxTemperature, 30.0));

			var devId = dev.ID;
			Tuple<double, double> range;
			if (!smartRule.ThermostatMap.TryGetValue(devId, out range))
			{
				range = Tuple.Create(min, max);
				smartRule.ThermostatMap.Add(devId, range);
			}

			UpdateThermostatValue(textMin, textMax, range);
			// The range bar counts whole degrees above min. For example, min 5 and max 30 give Max
			// 25, and a saved range of 18–22 sits at 13–17. RangeChanged adds min back, and the
			// int casts drop fractional degrees.
			rangeSeek.Max = (int)(max - min);
			rangeSeek.SelectedMinValue = (int)(range.Item1 - min);
			rangeSeek.SelectedMaxValue = (int)(range.Item2 - min);
			rangeSeek.RangeChanged += (s, e) =>
			{
				var ran = Tuple.Create(e.MinValue + min, e.MaxValue + min);
				smartRule.ThermostatMap[devId] = ran;
				UpdateThermostatValue(textMin, textMax, ran);
				SetDirty();
			};

			ViewHelper.AddDeviceToLayout(thermostatList, inflater, dev, layout, (s, e) =>
				{
					smartRule.ThermostatMap.Remove(devId);
					SetDirty();
				});
		}

		private void AddFloorSensor(LayoutInflater inflater, Device dev)
		{
			ViewHelper.AddDeviceToLayout(floorSensorList, inflater, dev, (s, e) =>
			{
				smartRule.FloorSensorIDs.Remove(dev.ID);
				smartRule.InputDeviceIDs.Remove(dev.ID);
				SetDirty();
				UpdateFloorTemperature();
			});
		}

		private void UpdatePulseWidth(TextView textView, TimeSpan time)
		{
			// Total hours are used so widths are not wrapped at one day. For example, 90 s shows
			// 00:01:30 and 1 h shows 01:00:00.
			textView.Text = string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
		}

		private void UpdateThermostatValue(TextView textMin, TextView textMax, Tuple<double, double> range)
		{
			textMin.Text = string.Format("0% = {0}°C", range.Item1);
			textMax.Text = string.Format("100% = {0}°C", range.Item2);
		}

		private void UpdateModeInfo()
		{
			// Index 1 of the TemperatureModes array marks cooling mode and index 0 the other mode.
			// The mode row is hidden while cooling mode is on.
			textModeInfo.Text = Context.Resources.GetStringArray(Resource.Array.TemperatureModes)[smartRule.CoolingMode ? 1 : 0];
			FindViewById(Resource.Id.mode_row).Visibility = smartRule.CoolingMode ? ViewStates.Gone : ViewStates.Visible;
		}

		private void mode_Click(Object sender, EventArgs args)
		{
			new AlertDialog.Builder(Context)
				.SetTitle(Resource.String.TemperatureModeTitle)
				.SetItems(Resource.Array.TemperatureModes, (s, e) =>
					{
						// Only the second list item sets cooling mode; any other choice clears it.
						smartRule.CoolingMode = e.Which == 1;
						UpdateModeInfo();
						SetDirty();
					}).Show();
		}
	
		/// <summary>
		/// This works on the trigger it is passed, not on the field. It copies the away checkbox
		/// state and adds the clock device ID as an input once.
		/// </summary>
		public void UpdateSmartRule(Trigger smartRule)
		{
			var trigger = (TemperaturePIDTrigger)smartRule;
			trigger.LongerIntervalWhenAway = checkAwayMode.Checked;

			var torsaRexClock = global::TorsaRex.Commons.Storage.GetTorsaRexClock();
			if (!smartRule.InputDeviceIDs.Contains(torsaRexClock.ID))
			{
				smartRule.InputDeviceIDs.Add(torsaRexClock.ID);
			}

		}

		/// <summary>
		/// Context must be a SmartRuleActivity; the cast with as gives null otherwise.
		/// </summary>
		private void SetDirty()
		{
			(Context as SmartRuleActivity).SmartRuleDirty = true;
		}

	    public void OnDeviceListResult(DeviceListActivity.ResultList e)
	    {
			// Tags are compared against the constants above; an unknown tag does nothing.
			var tag = e.RequestTag;
			if (tag == KeySetController)
			{
				if (e.SelectedDevices.Length == 0)
				{
					return;
				}

				// Only the first selected ID is used.
				var dev = global::TorsaRex.Commons.Storage.GetDevice(global::TorsaRex.Commons.Storage.InstallationID, e.SelectedDevices[0]);
				// The rule keeps a single controller, so any previous controller input is replaced;
				// floor sensor inputs are kept.
				smartRule.InputDeviceIDs.RemoveWhere(id => !smartRule.FloorSensorIDs.Contains(id));
				smartRule.InputDeviceIDs.Add(dev.ID);
				SetDirty();
				SetSensor(dev);
			}
			else if (tag == KeyAddDevice)
			{
				if (e.SelectedDevices.Length == 0)
				{
					return;
				}

				var inflater = LayoutInflater.From(Context);
				// Switch is checked first, so a device that is both a switch and a thermostat gets
				// a switch row. Devices matching none of the branches are ignored. Switch and
				// thermostat rows add their own rule entries, but dimmer IDs are added here.
				foreach (var device in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)))
				{
					if (device.IsInterface(typeof(Switch)))
					{
						AddSwitch(inflater, device);
					}
					else if (device.IsInterface(typeof(Thermostat)))
					{
						AddThermostat(inflater, device);
					}
					else if (device.IsInterface(typeof(Dimmer)) || device.IsInterface(typeof(Slide)))
					{
						AddDimmer(inflater, device);
						smartRule.DimmerIDs.Add(device.ID);
					}
				}

				SetDirty();
			}
			else if (tag == KeyAddFloorSensor)
			{
				if (e.SelectedDevices.Length == 0)
				{
					return;
				}
				var inflater = LayoutInflater.From(Context);
				foreach (var device in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)))
				{
					// Each floor sensor is recorded both as a floor sensor and as an input. The
					// row's remove handler in AddFloorSensor takes it out of both.
					AddFloorSensor(inflater, device);
					smartRule.FloorSensorIDs.Add(device.ID);
					smartRule.InputDeviceIDs.Add(device.ID);
				}

				// The displayed temperature is refreshed once, after all new sensors are recorded.
				UpdateFloorTemperature();
				SetDirty();
			}
	    }


		/// <summary>
		/// Phase picker results have no effect on this view.
		/// </summary>
		public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e)
		{
		}
	}
}
