/*
 * Edits a sun-driven blinds trigger: picking blinds and an optional thermostat, an active hour
 * range, a change interval, and temperature offset and hysteresis, with a heating or cooling mode.
 * The constructor stores the trigger and calls Initialize, which inflates the layout, loads the
 * rule into the widgets, writes normalised values back and attaches handlers that update the rule
 * as the user edits. Device pickers run as separate activities whose results come back through
 * OnDeviceListResult, told apart by request tag. Every change marks the hosting SmartRuleActivity
 * dirty, so the Context must be that activity.
 */
#region Using

using Android.Content;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using System;
using System.Linq;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;
using Activity = Android.App.Activity;

#endregion

namespace Com.TorsaRex.Android.Views.SmartRules
{
	/// <summary>
	/// Views and handlers share the one trigger instance passed to the constructor, and edits are
	/// written straight into it.
	/// </summary>
	public class SmartRuleDetailBlindsAccordingToSun : FrameLayout, SmartRuleActivity.ISmartRuleUpdater
	{
		/// <summary>
		/// Throws if the view's Context is not a SmartRuleActivity, because the cast yields null.
		/// </summary>
		protected void SetDirty()
		{
			(Context as SmartRuleActivity).SmartRuleDirty = true;
		}

		/// <summary>
		/// Request tags that OnDeviceListResult compares to decide whether a picker result holds
		/// blinds or a thermostat.
		/// </summary>
		private const string BlindSelectTag = "Blinds";
		private const string ThermostatSelectTag = "Thermostat";
        /// <summary>
        /// Holds 0 for heating or 1 for cooling, as cast from CoolingMode; the offset label's sign
        /// and the mode dialog's selection both read it.
        /// </summary>
        private int modeType;
        private BlindsAccordingToSunTrigger smartRule;
        private RangeSeekBar rangeSeekTimeInterval;
		private SeekBar seekChangeFrequency;
		private SeekBar seekHysteresisControl;
		private SeekBar seekTemperatureOffsetControl;
        private TextView rangeSeekMin;
        private TextView rangeSeekMax;
		private TextView seekChangeFrequencyTime;
		private TextView seekHysteresisValue;
		private TextView seekTemperatureOffsetValue;
		private TextView selectThermostat;
        private TextView addBlind;
        private TextView mode;
        private TextView temperatureOffsetDescription;
		private LinearLayout blindsList;
		private LinearLayout thermostat;
		private LinearLayout hysteresisControl;
        private LinearLayout selectMode;
		private CheckBox checkDoubleHysteresis;

		public SmartRuleDetailBlindsAccordingToSun(Context c, BlindsAccordingToSunTrigger smartRule) : base(c)
		{
			this.smartRule = smartRule;
			Initialize();
		}

		/// <summary>
		/// Adds the installation clock to the rule's input devices once; a missing clock or an ID
		/// already in the list leaves the rule unchanged.
		/// </summary>
		public virtual void UpdateSmartRule(global::TorsaRex.Core.Lib.IFTTT.Triggers.Trigger smartRule)
		{
			Device clock = Storage.GetTorsaRexClock();
			if (clock != null && !smartRule.InputDeviceIDs.Contains(clock.ID))
			{
				smartRule.InputDeviceIDs.Add(clock.ID);
			}
		}

        /// <summary>
        /// With a thermostat chosen, the "select thermostat" prompt hides and the hysteresis
        /// controls appear; with none, the reverse.
        /// </summary>
        private void UpdateView()
		{
			selectThermostat.Visibility = smartRule.ThermostatId != null ? ViewStates.Gone : ViewStates.Visible;
			hysteresisControl.Visibility = smartRule.ThermostatId.HasValue ? ViewStates.Visible : ViewStates.Gone;
		}

		/// <summary>
		/// Order matters: the rule is pre-filled before inflation, views are bound before any data
		/// is loaded, and handlers attach after the initial values are set.
		/// </summary>
		protected virtual void Initialize()
		{
			Device activeDevice = (Context as SmartRuleActivity).ActiveDevice;
			// An empty blinds list is seeded with the device the activity was opened for, but only
			// if it implements Blinds or AdvancedBlinds.
			if (activeDevice != null && smartRule.BlindIDs.Count == 0)
			{
				if (activeDevice.IsInterface(typeof(Blinds)) || activeDevice.IsInterface(typeof(AdvancedBlinds)))
				{
					smartRule.BlindIDs.Add(activeDevice.ID);
					SetDirty();
				}
			}

            LayoutInflater inflater = LayoutInflater.From(Context);
            inflater.Inflate(Resource.Layout.SmartRuleDetailBlindsAccordingToSun, this, true);

            blindsList = FindViewById<LinearLayout>(Resource.Id.BlindsList);
            hysteresisControl = FindViewById<LinearLayout>(Resource.Id.hysteresisControl);
            selectMode = FindViewById<LinearLayout>(Resource.Id.selectMode);
            thermostat = FindViewById<LinearLayout>(Resource.Id.Thermostat);
            seekChangeFrequencyTime = FindViewById<TextView>(Resource.Id.seekChangeFrequencyTime);
            rangeSeekMin = FindViewById<TextView>(Resource.Id.weekday_from_label);
            rangeSeekMax = FindViewById<TextView>(Resource.Id.weekday_to_label);
            seekHysteresisValue = FindViewById<TextView>(Resource.Id.seekHysteresisValue);
            selectThermostat = FindViewById<TextView>(Resource.Id.selectThermostat);
            addBlind = FindViewById<TextView>(Resource.Id.addBlind);
            mode = FindViewById<TextView>(Resource.Id.mode);
            seekTemperatureOffsetValue = FindViewById<TextView>(Resource.Id.seekTemperatureOffsetValue);
            temperatureOffsetDescription = FindViewById<TextView>(Resource.Id.temperature_offset_description);
            seekChangeFrequency = FindViewById<SeekBar>(Resource.Id.seekChangeFrequency);
            seekHysteresisControl = FindViewById<SeekBar>(Resource.Id.seekHysteresisControl);
            rangeSeekTimeInterval = FindViewById<RangeSeekBar>(Resource.Id.rangeSeek);
            seekTemperatureOffsetControl = FindViewById<SeekBar>(Resource.Id.seekTemperatureOffsetControl);
            checkDoubleHysteresis = FindViewById<CheckBox>(Resource.Id.checkBoxDoubleHysteresis);

            // IDs whose device is no longer in storage are skipped, so no row is drawn for them,
            // though they stay in BlindIDs.
            foreach (Device dev in smartRule.BlindIDs.Select(id => Storage.GetDevice(Storage.InstallationID, id)).Where(d => d != null))
            {
                AddBlinds(inflater, dev);
            }
			if (smartRule.ThermostatId != null)
			{
				AddThermostat(inflater, Storage.GetDevice(Storage.InstallationID, smartRule.ThermostatId.Value));
				UpdateView();
			}

			// The range covers whole hours 0 to 23; a stored TimeEnd of 0 is shown as 23, so a
			// fresh rule spans the full day.
			rangeSeekTimeInterval.Max = 23;
			rangeSeekTimeInterval.SelectedMinValue = smartRule.TimeBegin;
            rangeSeekTimeInterval.SelectedMaxValue = (smartRule.TimeEnd == 0 ? 23 : smartRule.TimeEnd);
            rangeSeekTimeInterval.Enabled = true;
            // Writes the normalised range back, so a rule read with TimeEnd 0 holds 23 from here
            // on.
            smartRule.TimeBegin = rangeSeekTimeInterval.SelectedMinValue;
            smartRule.TimeEnd = rangeSeekTimeInterval.SelectedMaxValue;
            SetDirty();

            checkDoubleHysteresis.Checked = smartRule.DoubleHysteresis;
			checkDoubleHysteresis.Click += checkDoubleHysteresis_Click;
            
            rangeSeekTimeInterval.RangeChanged += rangeSeek_RangeChanged;
            UpdateTimeInterval(rangeSeekTimeInterval.SelectedMinValue, rangeSeekTimeInterval.SelectedMaxValue);

			seekChangeFrequency.Max = 23;
			seekChangeFrequency.Enabled = true;
			// The bar steps in 10-minute units: progress p means p*10+10 minutes, so 0..23 gives
			// 10 minutes up to 240 minutes ("4h").
			if (smartRule.ChangeInterval == 0)
			{
				seekChangeFrequency.Progress = 0;
				seekChangeFrequencyTime.Text = GetDurationString(seekChangeFrequency.Progress * 10 + 10);
				smartRule.ChangeInterval = seekChangeFrequency.Progress * 10 + 10;
				SetDirty();
			}
			else
			{
				// Maps a stored interval back to a step, then rounds the rule to that step: 35
				// minutes gives step 2, stored as 30 and shown as "30m".
				seekChangeFrequency.Progress = (int)((smartRule.ChangeInterval - 10) / 10);
				seekChangeFrequencyTime.Text = GetDurationString(smartRule.ChangeInterval);
				smartRule.ChangeInterval = seekChangeFrequency.Progress * 10 + 10;
				SetDirty();
			}
            seekChangeFrequency.ProgressChanged += (s, e) =>
            {
                seekChangeFrequencyTime.Text = GetDurationString(e.Progress * 10 + 10);
                smartRule.ChangeInterval = e.Progress * 10 + 10;
                SetDirty();
            };

            seekHysteresisControl.Max = 100;
			seekHysteresisControl.Enabled = true;
			// Hysteresis is stored in degrees and the bar works in tenths: 1.5 becomes progress 15
			// and the label "±1.5°C".
			seekHysteresisControl.Progress = (int)(smartRule.Hysteresis * 10);
			seekHysteresisValue.Text = GetHysteresisValueString(smartRule.Hysteresis * 10);
            seekHysteresisControl.ProgressChanged += (s, e) =>
            {
                // Keeps hysteresis from exceeding the temperature offset by clamping the bar to
                // the offset bar's progress before it is saved.
                if (seekHysteresisControl.Progress > seekTemperatureOffsetControl.Progress)
                {
                    seekHysteresisControl.Progress = seekTemperatureOffsetControl.Progress;
                }
                seekHysteresisValue.Text = GetHysteresisValueString(seekHysteresisControl.Progress);
                smartRule.Hysteresis = seekHysteresisControl.Progress;
                smartRule.Hysteresis /= 10;
                SetDirty();
            };

            seekTemperatureOffsetControl.Max = 100;
			seekTemperatureOffsetControl.Enabled = true;
			seekTemperatureOffsetControl.Progress = (int)(smartRule.TemperatureOffset * 10);
			// modeType is loaded from CoolingMode here so the sign shown matches the saved mode.
			modeType = (int)smartRule.CoolingMode;
			seekTemperatureOffsetValue.Text = GetTemperatureOffsetValueString(smartRule.TemperatureOffset * 10, modeType);

			seekTemperatureOffsetControl.ProgressChanged += (s, e) =>
            {
                // Lowering the offset below the current hysteresis pulls the hysteresis bar down
                // with it, so the hysteresis rule holds from both sides.
                if (seekTemperatureOffsetControl.Progress < seekHysteresisControl.Progress)
                {
                    seekHysteresisControl.Progress = e.Progress;
                }
				// The description reads the offset bar's current progress, so it reflects the new
				// value at once.
				UpdateTemperatureOffsetDesciption();
                seekHysteresisValue.Text = GetHysteresisValueString(seekHysteresisControl.Progress);
                smartRule.Hysteresis = seekHysteresisControl.Progress;
                smartRule.Hysteresis /= 10;
                seekTemperatureOffsetValue.Text = GetTemperatureOffsetValueString(e.Progress, modeType);
                smartRule.TemperatureOffset = e.Progress;
                smartRule.TemperatureOffset /= 10;
                SetDirty();
            };

            selectThermostat.Click += selectThermostat_Click;
            addBlind.Click += addBlind_Click;
            selectMode.Click += selectMode_Click;
            // Reloads modeType from the rule before filling the mode label, so the label and the
            // dialog's initial selection agree with the saved mode.
            modeType = (int)smartRule.CoolingMode;
            UpdateModeInfo(modeType);
			UpdateTemperatureOffsetDesciption();
		}

		/// <summary>
		/// Computes the target temperatures from the thermostat's desired temperature (0 if it has
		/// none) and the offset in tenths: desired 22 with progress 15 gives 20.5°C for cooling and
		/// 23.5°C for heating. Does nothing without a thermostat or when its device is not in
		/// storage.
		/// </summary>
		private void UpdateTemperatureOffsetDesciption()
		{
			if (smartRule.ThermostatId != null)
			{
				Device thermostatDevice = Storage.GetDevice(Storage.InstallationID, smartRule.ThermostatId.Value);
				if (thermostatDevice == null)
				{
					return;
				}
				double actualValue = thermostatDevice.GetValue(ValueLogType.DesiredTemperature, 0);
				double nextValue = seekTemperatureOffsetControl.Progress / 10.0d;
				temperatureOffsetDescription.Text = "Desired temperature set on selected thermostat is " + actualValue + "°C. " + "When cooling mode is active, this smartrule will try to keep temperature at " + String.Format("{0:F1}°C", (actualValue - nextValue)) + ". " + "When heating mode is active, this smartrule will try to keep temperature at " + String.Format("{0:F1}°C", (actualValue + nextValue));
			}
		}

		private void checkDoubleHysteresis_Click(object sender, EventArgs e)
		{
			smartRule.DoubleHysteresis = checkDoubleHysteresis.Checked;
			SetDirty();
		}

        private void selectThermostat_Click(object sender, EventArgs e)
        {
            // Opens a single-device picker limited to Thermostat devices; the current input device
            // IDs go along as the existing selection.
            Intent i = DeviceListActivity.NewInstance(Context, ThermostatSelectTag, DeviceListActivity.Behaviour.PickSingleDevice, smartRule.InputDeviceIDs, new[] { typeof(Thermostat).Name });
            (Context as Activity).StartActivityForResult(i, SmartRuleActivity.RequestCodeDeviceList);
        }
        
        /// <summary>
        /// Sets the label only for 0 (heating) and 1 (cooling); any other value leaves the text
        /// unchanged.
        /// </summary>
        private void UpdateModeInfo(int type)
		{
            switch (type)
			{
				case 0:
                    mode.Text = Resources.GetString(Resource.String.mode_heating);
                    break;
				case 1:
                    mode.Text = Resources.GetString(Resource.String.mode_cooling);
                    break;
			}
        }

		protected void selectMode_Click(object sender, EventArgs args)
		{
			new AlertDialog.Builder(Context)
                                        .SetTitle(Resource.String.hvac_status_title)
                                        .SetSingleChoiceItems(Resource.Array.hvac_modes, modeType, (s, e) => modeType = e.Which)
			                            .SetPositiveButton(Resource.String.button_ok, (sender2, args2) =>
				{
					UpdateModeInfo(modeType);
					seekTemperatureOffsetValue.Text = GetTemperatureOffsetValueString(seekTemperatureOffsetControl.Progress, modeType);
					smartRule.CoolingMode = (BlindsAccordingToSunTrigger.Mode)modeType;
					SetDirty();
				})
				.SetNegativeButton(Resource.String.button_cancel, (EventHandler<DialogClickEventArgs>)null)
                .Show();
		}

		private void addBlind_Click(object sender, EventArgs e)
		{
            // Multi-pick limited to AdvancedBlinds and Blinds, passing the current blind IDs as
            // the existing selection.
            Intent i = DeviceListActivity.NewInstance(Context, BlindSelectTag, DeviceListActivity.Behaviour.None, smartRule.BlindIDs, new String[] { typeof(AdvancedBlinds).Name, typeof(Blinds).Name });
            (Context as Activity).StartActivityForResult(i, SmartRuleActivity.RequestCodeDeviceList);
        }

        /// <summary>
        /// Labels show whole hours, e.g. min 6 and max 20 display as "6:00" and "20:00".
        /// </summary>
        void UpdateTimeInterval(int min, int max)
        {
			rangeSeekMin.Text = string.Format("{0}:00", min);
			rangeSeekMax.Text = string.Format("{0}:00", max);
        }

		void rangeSeek_RangeChanged(object sender, RangeSeekBar.RangeChangedEventArgs e)
        {
            UpdateTimeInterval(e.MinValue, e.MaxValue);
            smartRule.TimeBegin = e.MinValue;
			smartRule.TimeEnd = e.MaxValue;
            SetDirty();
        }

		/// <summary>
		/// Formats minutes as "45m", "2h" or "1h 30m" for 45, 120 and 90.
		/// </summary>
		internal static string GetDurationString(int minutes)
		{
			if (minutes < 60)
			{
				return string.Format("{0}m", minutes);
			}
			if (minutes % 60 == 0)
			{
				return string.Format("{0}h", minutes / 60);
			}
			return string.Format("{0}h {1}m", minutes / 60, minutes % 60);
		}

		/// <summary>
		/// Takes tenths of a degree: 0 gives "±0°C" with no decimal, 15 gives "±1.5°C".
		/// </summary>
		internal static string GetHysteresisValueString(double hysteresisValue)
		{
			if (hysteresisValue == 0)
			{
				return string.Format("±{0}°C", hysteresisValue / 10);
			}
			else
			{
				return String.Format("±{0:F1}°C", hysteresisValue / 10);
			}
		}

		/// <summary>
		/// Takes tenths of a degree; mode 0 (heating) prefixes "+" and any other mode "-", so 20
		/// gives "+2.0°C" or "-2.0°C", and 0 gives "0°C" with no sign.
		/// </summary>
		internal static string GetTemperatureOffsetValueString(double temperatureOffsetValue, int modeType)
		{
			if (temperatureOffsetValue == 0)
			{
				return string.Format("{0}°C", temperatureOffsetValue / 10);
			}
			else
			{
				if (modeType == 0) {
					return String.Format("+{0:F1}°C", temperatureOffsetValue / 10);
				}
				else
				{
					return String.Format("-{0:F1}°C", temperatureOffsetValue / 10);
				}
			}
		}

		public void OnDeviceListResult(DeviceListActivity.ResultList e)
        {
            var tag = e.RequestTag;
            // Every returned blind is drawn and appended to BlindIDs; no lookup result is checked
            // for null here.
            if (tag == BlindSelectTag)
            {
                if (e.SelectedDevices.Length == 0) return;
                LayoutInflater inflater = LayoutInflater.From(Context);
                foreach (Device dev in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)))
                {
                    AddBlinds(inflater, dev);
                    smartRule.BlindIDs.Add(dev.ID);
                }
                SetDirty();
            }
            else if (tag == ThermostatSelectTag)
            {
                if (e.SelectedDevices.Length == 0) return;
                LayoutInflater inflater = LayoutInflater.From(Context);
                // Only the first selected device is used as the thermostat; it becomes
                // ThermostatId and is also added to the input devices.
                Device dev = Storage.GetDevice(Storage.InstallationID, e.SelectedDevices[0]);

                smartRule.ThermostatId = dev.ID;
                smartRule.InputDeviceIDs.Add(dev.ID);

				AddThermostat(inflater, dev);

				SetDirty();
				UpdateView();
            }
        }

		/// <summary>
		/// The row's remove callback drops the blind's ID from the rule and marks it dirty.
		/// </summary>
		private void AddBlinds(LayoutInflater inflater, Device dev)
        {
            ViewHelper.AddDeviceToLayout(blindsList, inflater, dev, new EventHandler((s, e) =>
            {
                smartRule.BlindIDs.Remove(dev.ID);
                SetDirty();
            }));
        }

		private void AddThermostat(LayoutInflater inflater, Device dev)
		{
			// Removing the thermostat clears ThermostatId, drops it from the inputs and shows the
			// selector again via UpdateView.
			ViewHelper.AddDeviceToLayout(thermostat, inflater, dev, new EventHandler((s, e) =>
			{
				smartRule.ThermostatId = null;
				smartRule.InputDeviceIDs.Remove(dev.ID);
				SetDirty();
				UpdateView();
			}));
		}

		/// <summary>
		/// Part of the updater interface; this rule uses no alarm phases, so the result is ignored.
		/// </summary>
		public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e)
		{
		}
    }
}
