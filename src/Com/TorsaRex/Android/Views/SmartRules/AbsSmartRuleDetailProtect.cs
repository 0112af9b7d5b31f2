/*
 * Builds the Android editor for a protect-style trigger. It inflates a layout that shows the
 * active action, a list of blinds, one sensor device, a threshold seek bar and a sensitivity
 * choice, and it writes each edit straight into the shared trigger object. Subclasses supply the
 * accepted sensor types, the seek bar range, the text resources and the current-reading text.
 * Device pickers start with request code 10000 and a tag, and OnDeviceListResult uses that tag to
 * tell blinds results from sensor results. The constructor does not call Initialize, so the view
 * stays empty until Initialize runs.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using System.Linq;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;

namespace Com.TorsaRex.Android.Views.SmartRules
{
	public abstract class AbsSmartRuleDetailProtect : global::Android.Widget.FrameLayout, SmartRuleActivity.ISmartRuleUpdater
	{
		/// <summary>
		/// OnDeviceListResult compares the returned request tag against these keys to decide which
		/// picker a result came from.
		/// </summary>
		const string KeyAddSensor = "KeyAddSensor";
		const string KeyAddBlinds = "KeyAddBlinds";

		protected AbsProtectTrigger smartRule;

		LinearLayout blindsList;
		TextView sensorInfo;
		SeekBar seek;
		TextView seekInfo, sensitivityInfo, thresholdValueInfo;
		TextView actionInfo;
		/// <summary>
		/// This holds zero, the FirstOrDefault default, when none of the rule's input devices is a
		/// stored device of a sensor type.
		/// </summary>
		long sensorDeviceId;

		protected abstract IEnumerable<Type> SensorTypes { get; }
		/// <summary>
		/// The threshold equals seek progress plus ThresholdMinSeekValue, and ThresholdMaxSeekValue
		/// becomes seek.Max, so the threshold runs from min to min + max.
		/// </summary>
		protected abstract int ThresholdMinSeekValue { get; }
		protected abstract int ThresholdMaxSeekValue { get; }
		protected abstract int ThresholdValueInfoResId { get; }
		protected abstract int RemoveDeviceTitleResId { get; }
		protected abstract int RemoveDeviceContentResId { get; }

		public AbsSmartRuleDetailProtect (global::Android.Content.Context c, AbsProtectTrigger smartRule) : base (c)
		{
			this.smartRule = smartRule;
		}

		protected virtual void UpdateText()
		{
		}

		protected virtual void Initialize()
		{
			// On a rule with no blinds, the activity's active device is pre-added as a blind, but
			// only if it is already an input and is a blinds, slide or advanced blinds device.
			if (smartRule.BlindIDs.Count == 0)
			{
				var d = ((SmartRuleActivity)Context).ActiveDevice;
				if (d != null && smartRule.InputDeviceIDs.Contains(d.ID))
				{
					if (d.IsInterface(typeof(Blinds)) || d.IsInterface(typeof(Slide)) || d.IsInterface(typeof(AdvancedBlinds)))
					{
						smartRule.BlindIDs.Add (d.ID);
						SetDirty();
					}
				}
			}

			LayoutInflater inflater = LayoutInflater.From(Context);
			inflater.Inflate(Resource.Layout.detail_protect, this, true);
			actionInfo = FindViewById<TextView>(Resource.Id.action_type_info);
			blindsList = FindViewById<LinearLayout>(Resource.Id.blinds_list);
			sensorInfo = FindViewById<TextView>(Resource.Id.sensor_info);
			sensitivityInfo = FindViewById<TextView>(Resource.Id.sensitivity_info);
			thresholdValueInfo = FindViewById<TextView>(Resource.Id.threshold_value_info);
			ViewHelper.SetupSmartRuleSeekbar (this, out seekInfo, out seek, Resource.Id.key_value, Resource.String.key_value);

			// Takes the first input ID that resolves to a stored device implementing any of
			// SensorTypes, so the clock and blinds among the inputs are skipped.
			sensorDeviceId = smartRule.InputDeviceIDs.Select(id => Storage.GetDevice(Storage.InstallationID, id)).Where(d => d != null && SensorTypes.Any(s => d.IsInterface(s))).Select(d => d.ID).FirstOrDefault();
			
			actionInfo.Click += actionInfo_Click;
			UpdateText();
			UpdateActionText();

			FindViewById(Resource.Id.addBlinds).Click += addBlinds_Click;
			foreach (var blind in smartRule.BlindIDs.Select(id => Storage.GetDevice(Storage.InstallationID, id)).Where(d => d != null)) 
				AddBlinds(inflater, blind);

			sensorInfo.Click += sensorInfo_Click;
			UpdateSensorDevice();
			
			seek.Max = this.ThresholdMaxSeekValue;
			// Rounds the threshold and offsets it by the minimum; for example, 22.6 with a minimum
			// of 10 gives progress 13.
			seek.Progress = ((int)System.Math.Round(smartRule.ThresholdValue)) - this.ThresholdMinSeekValue;
			seek.ProgressChanged += (s, e) => { smartRule.ThresholdValue = e.Progress + this.ThresholdMinSeekValue; UpdateThresholdValueInfo(); SetDirty(); };

			UpdateThresholdValueInfo();
			FindViewById(Resource.Id.sensitivity).Click += sensitivity_Click;
			UpdateSensitivityInfo();
		}


		void actionInfo_Click(object sender, EventArgs e)
		{
			// When no edit dialog exists for the action, the click does nothing.
			var dlg = ActionPicker.GetActionEditDialog(smartRule.ActiveAction, true);
			if (dlg != null)
			{
				dlg.OK += (a, b) =>
				{
					smartRule.ActiveAction = dlg.Action;
					SetDirty();
					UpdateActionText();
				};
				dlg.Show((global::Android.App.Activity)Context);
			}
		}

		private void UpdateActionText()
		{
			var app = this.GetApp();
			actionInfo.Text = smartRule.ActiveAction.ToString(app, app, "main");
		}

		void UpdateSensorDevice()
		{
			var dev = Storage.GetDevice(Storage.InstallationID, sensorDeviceId);
			if (dev != null)
			{
				// The icon resource id is found by offsetting from device_icon000 by
				// the device's icon value, so icon values must line up with that drawable range.
				var icon = Context.Resources.GetDrawable(Resource.Drawable.device_icon000 + (int)dev.Icon);
				var compoundDrawables = sensorInfo.GetCompoundDrawables();
				sensorInfo.SetCompoundDrawablesWithIntrinsicBounds(icon, compoundDrawables[1],
					compoundDrawables[2], compoundDrawables[3]);
				sensorInfo.Text = dev.Name;
			}
			// This still runs when the sensor is not found, so GetSensorInfoCurrent receives null
			// and overrides must accept it.
			thresholdValueInfo.Text = GetSensorInfoCurrent(dev);
		}

		protected abstract string GetSensorInfoCurrent(Device sensor);
		
		void UpdateThresholdValueInfo()
		{
			seekInfo.Text = Context.GetString(this.ThresholdValueInfoResId, smartRule.ThresholdValue);
		}

		void UpdateSensitivityInfo()
		{
			// The Sensitivity enum value is used as an index into the string array, so the enum
			// order must match the array order.
			sensitivityInfo.Text = Context.Resources.GetStringArray(Resource.Array.trigger_sensitivity)[(int)smartRule.Sensitivity];
		}

		void sensitivity_Click (object sender, EventArgs args)
		{
			// The tapped item's index is cast back to SensitivityKind, which is the reverse of the
			// mapping in UpdateSensitivityInfo.
			new AlertDialog.Builder (Context).SetTitle (Resource.String.sensitivity).SetItems (Resource.Array.trigger_sensitivity, 
				(s, e) => { smartRule.Sensitivity = (AbsProtectTrigger.SensitivityKind)e.Which; UpdateSensitivityInfo(); SetDirty(); }).Show ();
		}
		
		void sensorInfo_Click (object sender, EventArgs args)
		{
			// The single-device picker is limited to the class names of SensorTypes, and its
			// result comes back under KeyAddSensor.
			var i = DeviceListActivity.NewInstance(Context, KeyAddSensor, DeviceListActivity.Behaviour.PickSingleDevice, null, SensorTypes.Select(s => s.Name).ToArray());
			((global::Android.App.Activity)Context).StartActivityForResult(i, 10000);
		}

		void addBlinds_Click (object sender, EventArgs e)
		{
			var i = DeviceListActivity.NewInstance(Context, KeyAddBlinds, DeviceListActivity.Behaviour.None, this.smartRule.BlindIDs, 
				typeof(Blinds).Name, typeof(AdvancedBlinds).Name, typeof(Slide).Name);
			((global::Android.App.Activity)Context).StartActivityForResult(i, 10000);
		}

		void AddBlinds (LayoutInflater inflater, Device dev)
		{
			// Tapping remove takes the device out of both InputDeviceIDs and BlindIDs, because
			// blinds are also stored as inputs.
			ViewHelper.AddDeviceToLayout(blindsList, inflater, dev, (s, e) =>
			{
				this.smartRule.InputDeviceIDs.Remove(dev.ID);
				this.smartRule.BlindIDs.Remove(dev.ID);
				this.SetDirty();
			});
		}

		protected void SetDirty()
		{
			((SmartRuleActivity)Context).SmartRuleDirty = true;
		}

		/// <summary>
		/// Adds the clock device to the inputs if it is missing, then replaces the active action's
		/// outputs with the trigger's OutputDeviceIDs. The parameter is cast to AbsProtectTrigger,
		/// so a trigger of another type throws.
		/// </summary>
		public virtual void UpdateSmartRule(global::TorsaRex.Core.Lib.IFTTT.Triggers.Trigger smartRule)
		{
			var clock = Storage.GetTorsaRexClock();
			if (!smartRule.InputDeviceIDs.Contains(clock.ID)) 
				smartRule.InputDeviceIDs.Add (clock.ID);
			var rules = ((AbsProtectTrigger)smartRule).ActiveAction;
			rules.OutputDeviceIDs.Clear();
			foreach (var b in ((AbsProtectTrigger)smartRule).OutputDeviceIDs)
				rules.OutputDeviceIDs.Add(b);
		}

		public void OnDeviceListResult(DeviceListActivity.ResultList e)
		{
			var tag = e.RequestTag;
			if (tag == KeyAddBlinds)
			{
				// An empty selection returns without marking the rule dirty.
				if (e.SelectedDevices.Length == 0)
					return;

				var inflater = LayoutInflater.From(Context);
				foreach (var d in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)))
				{
					AddBlinds(inflater, d);
					smartRule.BlindIDs.Add(d.ID);
					smartRule.InputDeviceIDs.Add(d.ID);
				}
				SetDirty();
			}
			else if (tag == KeyAddSensor)
			{
				// Only the first ID is read, because the sensor picker uses PickSingleDevice;
				// picking the same sensor again changes nothing.
				var device = e.SelectedDevices[0];
				if (sensorDeviceId != device)
				{
					// The old sensor is removed from the inputs first, so the rule never holds two
					// sensors.
					smartRule.InputDeviceIDs.Remove(sensorDeviceId);
					sensorDeviceId = device;
					if (!smartRule.InputDeviceIDs.Contains(device)) 
						smartRule.InputDeviceIDs.Add(device);
					SetDirty();
					UpdateSensorDevice();
				}
			}
		}

		/// <summary>
		/// This editor ignores alarm phase results.
		/// </summary>
		public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e)
		{
		}
	}
}
