/*
 * Hosts the editor for a hysteresis-control trigger. The trigger's InputDeviceIDs hold one
 * thermostat controller plus floor temperature sensors, and its DeviceIDs hold the switches. The
 * editor also has seekbars for hysteresis and maximum temperature, a heating/cooling mode choice
 * and an away-mode checkbox. Initialize inflates the layout, may seed a new rule with the
 * activity's active thermostat, binds the controls and rebuilds device rows from the stored IDs.
 * Picker activities tagged KeyController, KeyDevice or KeyFloor report back through
 * OnDeviceListResult. Most edits are written straight into the rule and mark the activity dirty,
 * while the away-mode flag is only copied in UpdateSmartRule.
 */
using System;
using Android.Content;
using Android.Views;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;
using System.Linq;
using Android.Widget;
using Android.Support.V7.App;
using Commons = TorsaRex.Commons;

namespace Com.TorsaRex.Android.Views.SmartRules
{
	public class SmartRuleDetailHysteresisControl : FrameLayout, SmartRuleActivity.ISmartRuleUpdater
	{
		/// <summary>
		/// These type lists filter stored devices into controller, floor sensor and switch roles.
		/// They are also passed by name to the device picker.
		/// </summary>
		static readonly Type[] SupportedControllerTypes = new Type[]{typeof(Thermostat)};
		static readonly Type[] SupportedTemperatureTypes = new Type[]{typeof(TemperatureSensor)};
		static readonly Type[] SupportedDeviceTypes = new Type[]{typeof(global::TorsaRex.Core.Lib.Model.Switch)};

		const string KeyDevice = "KeyDevice";
		const string KeyFloor = "KeyFloor";
		const string KeyController = "KeyController";

		HysteresisControlTrigger smartRule;
		View viewController;
		TextView textControllerItem, textHysteresis, textModeInfo, textTemperature, textTemperatureValue;
		SeekBar seekHysteresis, seekTemperature;
		LinearLayout switchList;
		LinearLayout floorSensorList;
		CheckBox checkAwayMode;

		public SmartRuleDetailHysteresisControl(Context c, HysteresisControlTrigger smartRule) : base(c)
		{
			this.smartRule = smartRule;

			Initialize ();
		}

		void Initialize()
		{
			var inflater = LayoutInflater.From (Context);
			inflater.Inflate (Resource.Layout.SmartRuleDetailHysteresisControl, this, true);

			// Only a rule with no input devices yet is seeded, and only when the active device is
			// a thermostat.
			if (smartRule.InputDeviceIDs.Count == 0) { // fills new rules

				var dev = ((SmartRuleActivity)Context).ActiveDevice;

				if (dev != null && SupportedControllerTypes.Any (t => dev.IsInterface (t))) {

					smartRule.InputDeviceIDs.Add (dev.ID);
					SetDirty ();
				}
			}

			floorSensorList = FindViewById<LinearLayout> (Resource.Id.layout_floor);
			switchList = FindViewById<LinearLayout> (Resource.Id.layout_switches);

			ViewHelper.SetupSmartRuleSeekbar (this, out textHysteresis, out seekHysteresis, Resource.Id.textHysteresis, Resource.String.SmartRule_Description_HysteresisDiff);
			ViewHelper.SetupSmartRuleSeekbar (this, out textTemperature, out seekTemperature, Resource.Id.textNotEnabledBelow, Resource.String.SmartRule_Description_NotEnabledBelow);
			
			seekHysteresis.Max = 100;
			// The bar counts tenths of a degree, so 0 to 100 maps to 0.0 to 10.0 °C. For example,
			// a hysteresis of 1.5 gives progress 15.
			seekHysteresis.Progress = (int)Math.Round (smartRule.Hysteresis * 10);
			textHysteresis.Text = Context.GetString (Resource.String.Celsius, smartRule.Hysteresis);
			
			seekHysteresis.ProgressChanged += (sender, e) => {
				smartRule.Hysteresis = e.Progress / 10D;
				textHysteresis.Text = Context.GetString (Resource.String.Celsius, smartRule.Hysteresis);
				SetDirty();
			};

			seekTemperature.Max = 70;
			// The bar counts half degrees above 10 °C, so 0 to 70 maps to 10 to 45 °C. For
			// example, 21 °C gives (21-10)*2 = 22, and progress 23 reads back as 10 + 11.5 = 21.5.
			seekTemperature.Progress = (int)Math.Round ((smartRule.MaxTemperature - 10) * 2);
			textTemperature.Text = Context.GetString (Resource.String.Celsius, smartRule.MaxTemperature);
			
			seekTemperature.ProgressChanged += (sender, e) => {
				smartRule.MaxTemperature = 10D + e.Progress / 2D;
				textTemperature.Text = Context.GetString (Resource.String.Celsius, smartRule.MaxTemperature);
				SetDirty();
			};

			// This item shows the chosen controller. SetController keeps it and the empty
			// controller row mutually exclusive.
			textControllerItem = FindViewById<TextView>(Resource.Id.textViewControllerItem);
			// Change opens the controller picker, Remove drops the thermostat from the input
			// devices, keeping the floor sensors, and hides the controller item; Cancel only
			// dismisses.
			textControllerItem.Click += (a, b) => new AlertDialog.Builder(Context).SetTitle(Resource.String.SmartRule_Header_HysteresisController).SetMessage(Context.GetString(Resource.String.SmartRule_Description_HysteresisController)).SetPositiveButton(Resource.String.ButtonChange,(c, d) => setController_Click(null, null)).SetNegativeButton(Resource.String.ButtonRemove, (e,g) => {
					RemoveThermostats ();
					SetDirty();
					SetController(null);
			}).SetNeutralButton(Resource.String.Cancel,(IDialogInterfaceOnClickListener)null).Show();

			viewController = FindViewById (Resource.Id.layoutController);
			viewController.Click += setController_Click;


			FindViewById(Resource.Id.layoutItemDevice).Click += addDevice_Click;
			FindViewById(Resource.Id.layoutItemFloor).Click += addFloorSensor_Click;
			textTemperatureValue = FindViewById<TextView> (Resource.Id.textFloorTemperature);

			var awayMode = Commons.Storage.GetAwayMode ();
			checkAwayMode = FindViewById<CheckBox> (Resource.Id.checkHysteresisAway);
			// The stored away mode's name is inserted into the label, or an empty string when none
			// is stored.
			checkAwayMode.Text = Resources.GetString (Resource.String.SmartRule_Description_HysteresisAwayMode, awayMode == null ? string.Empty : awayMode.Name);
			checkAwayMode.Checked = smartRule.DoubleHysteresisWhenAway;
			// Toggling only marks the rule dirty; the checked state reaches the rule in
			// UpdateSmartRule.
			checkAwayMode.CheckedChange += (s, e) => SetDirty ();

			// init devies
			foreach (var dev in smartRule.DeviceIDs.Select(id => Commons.Storage.GetDevice(Commons.Storage.InstallationID, id)).Where(d => d != null && SupportedDeviceTypes.Any(type => d.IsInterface(type))))
			{
				// Only stored IDs that resolve to switch devices get a row.
				AddSwitch(inflater, dev);
			}

			// Controller and floor sensors share InputDeviceIDs, so the temperature-sensor type
			// filter is what separates the sensor rows from the thermostat.
			foreach (var dev in smartRule.InputDeviceIDs.Select(id => Commons.Storage.GetDevice(Commons.Storage.InstallationID, id)).Where(d => d != null && SupportedTemperatureTypes.Any(type => d.IsInterface(type))))
			{
				AddFloorSensor(inflater, dev);
			}

			// This picks the first input that is a thermostat. With none found, null makes
			// SetController show the row for picking one.
			var controller = smartRule.InputDeviceIDs.Select (id => Commons.Storage.GetDevice (Commons.Storage.InstallationID, id)).FirstOrDefault (d => d != null && SupportedControllerTypes.Any (t => d.IsInterface (t)));
			SetController (controller);

			FindViewById(Resource.Id.layoutModeView).Click += mode_Click;
			textModeInfo = FindViewById<TextView> (Resource.Id.textViewMode);
			UpdateModeInfo ();
			
			UpdateFloorTemperature ();
		}

		void setController_Click (object sender, EventArgs e)
		{
			Intent intent = DeviceListActivity.NewInstance (Context,KeyController, DeviceListActivity.Behaviour.PickSingleDevice, smartRule.InputDeviceIDs.ToList(), SupportedControllerTypes.Select(t => t.Name).ToArray());

			((global::Android.App.Activity)Context).StartActivityForResult (intent, 10000);
		}

		void addDevice_Click (object sender, EventArgs e)
		{
			// Both output and input IDs are handed to the picker alongside the switch type names.
			Intent intent = DeviceListActivity.NewInstance (Context,KeyDevice, DeviceListActivity.Behaviour.None, smartRule.OutputDeviceIDs.Concat(smartRule.InputDeviceIDs).ToList(), SupportedDeviceTypes.Select(t => t.Name).ToArray());

			((global::Android.App.Activity)Context).StartActivityForResult (intent, 10000);
		}

		void addFloorSensor_Click (object sender, EventArgs e)
		{
			Intent intent = DeviceListActivity.NewInstance (Context,KeyFloor, DeviceListActivity.Behaviour.None, smartRule.InputDeviceIDs, SupportedTemperatureTypes.Select(t => t.Name).ToArray());

			((global::Android.App.Activity)Context).StartActivityForResult (intent, 10000);
		}

		void UpdateFloorTemperature()
		{
			var floorSensors = smartRule.InputDeviceIDs.Select (id => Commons.Storage.GetDevice (Commons.Storage.InstallationID, id)).Where (d => d != null && SupportedTemperatureTypes.Any (type => d.IsInterface (type)));

			if (floorSensors.Any ()) {
				// The display shows the highest State reading among the floor sensors, e.g.
				// sensors at 22.5 and 24 show 24.
				var max = floorSensors.Max (dev => dev.GetValue (ValueLogType.State, 0));
				textTemperatureValue.Text = Context.GetString (Resource.String.FloorTemperature, max);
			} else {
				textTemperatureValue.Text = Context.GetString(Resource.String.FloorTemperatureGeneric);
			}
		}

		void SetController(Device dev)
		{
			textControllerItem.Visibility = dev == null ? ViewStates.Gone : ViewStates.Visible;
			viewController.Visibility = dev == null ? ViewStates.Visible : ViewStates.Gone;

			if (dev != null) {
				ViewHelper.SetDeviceToTextView (textControllerItem, dev);
			}
		}

		void AddSwitch(LayoutInflater inflater, Device dev)
		{
			// The remove callback edits DeviceIDs, where switches are added in
			// OnDeviceListResult.
			ViewHelper.AddDeviceToLayout (switchList, inflater, dev, (s,e) => {
				smartRule.DeviceIDs.Remove(dev.ID);
				SetDirty();
			});
		}

		void AddFloorSensor(LayoutInflater inflater, Device dev)
		{
			ViewHelper.AddDeviceToLayout (floorSensorList, inflater, dev, (s,e) => {
				smartRule.InputDeviceIDs.Remove(dev.ID);
				SetDirty();
				UpdateFloorTemperature();
			});
		}

		void UpdateModeInfo()
		{
			// Index 1 of HysteresisModes is shown in cooling mode, index 0 otherwise. The
			// not-enabled-below temperature row is hidden while cooling.
			textModeInfo.Text = Context.Resources.GetStringArray (Resource.Array.HysteresisModes) [smartRule.CoolingMode ? 1 : 0];
			FindViewById (Resource.Id.layoutMinTemperature).Visibility = smartRule.CoolingMode ? ViewStates.Gone : ViewStates.Visible;
		}

		void mode_Click (object sender, EventArgs args)
		{
			new AlertDialog.Builder (Context).SetTitle (Resource.String.SmartRule_Header_HysteresisMode).SetItems (Resource.Array.HysteresisModes, (s, e) => {
				// Choosing item 1 sets cooling mode, and any other item clears it.
				smartRule.CoolingMode = e.Which == 1;
				UpdateModeInfo();
				SetDirty();
			}).Show ();
		}

		public void UpdateSmartRule (global::TorsaRex.Core.Lib.IFTTT.Triggers.Trigger smartRule)
		{
			((HysteresisControlTrigger)smartRule).DoubleHysteresisWhenAway = checkAwayMode.Checked;
		}

		void SetDirty()
		{
			((SmartRuleActivity)Context).SmartRuleDirty = true;
		}

		// Drops every thermostat (the controller) from the input devices; the floor sensors stay.
		void RemoveThermostats ()
		{
			// IDs whose device cannot be found in storage are kept.
			smartRule.InputDeviceIDs.RemoveWhere (id => { var d = Commons.Storage.GetDevice (Commons.Storage.InstallationID, id); return d != null && d.IsInterface (typeof(Thermostat)); });
		}

		public void OnDeviceListResult (DeviceListActivity.ResultList e)
		{
			switch (e.RequestTag) {
				case KeyController:
				{
					// An empty selection returns without touching the rule or marking it dirty.
					if (e.SelectedDevices.Length == 0) {
						return;
					}
					// Only the first selection is used. Old thermostats are removed first, so the
					// rule keeps a single controller.
					var dev = Commons.Storage.GetDevice (Commons.Storage.InstallationID, e.SelectedDevices [0]);
					RemoveThermostats ();
					smartRule.InputDeviceIDs.Add (dev.ID);
					SetDirty();
					SetController(dev);
					break;
				}
				case KeyDevice:
				{
					if (e.SelectedDevices.Length == 0) {
						return;
					}
					var inflater = LayoutInflater.From (Context);

					// Each chosen device gets a row and its ID is added to DeviceIDs, where the
					// row's remove callback will look for it.
					foreach(var dev in e.SelectedDevices.Select(id => Commons.Storage.GetDevice(Commons.Storage.InstallationID, id)))
					{
						AddSwitch(inflater, dev);
						
						smartRule.DeviceIDs.Add(dev.ID);
					}
					SetDirty ();
					break;
				}
				
				case KeyFloor:
				{
					if (e.SelectedDevices.Length == 0) {
						return;
					}
					var inflater = LayoutInflater.From (Context);
					
					foreach(var dev in e.SelectedDevices.Select(id => Commons.Storage.GetDevice(Commons.Storage.InstallationID, id)))
					{
						AddFloorSensor(inflater, dev);
						smartRule.InputDeviceIDs.Add (dev.ID);
					}
					// The floor reading is recomputed once after all new sensors are in
					// InputDeviceIDs.
					UpdateFloorTemperature();
					SetDirty ();
					break;
				}
			}
		}

		/// <summary>
		/// This editor has no alarm phases to receive.
		/// </summary>
		public void OnAlarmPhaseResult (PhaseActivity.ResultPhase e)
		{
		}
	}
}
