/*
 * Editor panel for a wind-protection rule that reuses the shared protect-rule screen and adds a
 * quiet-at-night hour range. The constructor runs Initialize, which reads NightStart, NightEnd and
 * QuietDuringNight from the trigger into a check box and a range seek bar, and only then attaches
 * the change handlers. Those handlers just mark the rule dirty and refresh the hour labels. Edits
 * reach the trigger only when UpdateSmartRule copies the controls back, turning seek positions
 * into clock hours through NightRangeStart.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Views;
using Android.Widget;

using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    public class SmartRuleDetailProtectBlindsFromWind : AbsSmartRuleDetailProtect
    {
        /// <summary>
        /// Clock hour that seek position 0 stands for; positions count hours from here and wrap
        /// past midnight modulo 24.
        /// </summary>
        private const int NightRangeStart = 20;

        private static readonly Type[] sensorTypes = new[] { typeof(WindSpeedSensor), typeof(WeatherSensor), typeof(WeatherForecast) };
        private CheckBox nightCheck;
        private RangeSeekBar rangeSeek;
        private TextView seekMinInfo;
        private TextView seekMaxInfo;

        public SmartRuleDetailProtectBlindsFromWind(Context c, ProtectBlindsFromWindTrigger smartRule)
            : base(c, smartRule)
        {
            this.Initialize();
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.FindViewById(Resource.Id.smartrule_quiet_at_night).Visibility = ViewStates.Visible;
            this.nightCheck = this.FindViewById<CheckBox>(Resource.Id.smartrule_quiteAtNightCheck);
            this.rangeSeek = this.FindViewById<RangeSeekBar>(Resource.Id.smartrule_quiteAtNightSeek);
            this.seekMinInfo = this.FindViewById<TextView>(Resource.Id.smartrule_quiteAtNightMin);
            this.seekMaxInfo = this.FindViewById<TextView>(Resource.Id.smartrule_quiteAtNightMax);

            var protectTrigger = (ProtectBlindsFromWindTrigger)this.smartRule;

            // Turns clock hours into seek positions: a NightStart of 22:00 gives (22 + 24 - 20) %
            // 24 = 2, and a NightEnd of 06:00 gives 10. Adding 24 keeps the result non-negative
            // for hours before 20. Only the Hours part is read, so minutes are dropped.
            this.rangeSeek.SelectedMinValue = (protectTrigger.NightStart.Hours + 24 - NightRangeStart) % 24;
            this.rangeSeek.SelectedMaxValue = (protectTrigger.NightEnd.Hours + 24 - NightRangeStart) % 24;

            this.nightCheck.Checked = protectTrigger.QuietDuringNight;
            this.rangeSeek.Enabled = this.nightCheck.Checked;
            this.UpdateNightInfos(this.rangeSeek.SelectedMinValue, this.rangeSeek.SelectedMaxValue);

            // Handlers are attached after the initial values are set, so loading the rule does not
            // mark it dirty.
            this.rangeSeek.NotifyWhileDragging = true;
            this.rangeSeek.RangeChanged += this.rangeSeek_RangeChanged;
            this.nightCheck.CheckedChange += this.nightCheck_CheckedChange;
        }

        protected override IEnumerable<Type> SensorTypes => sensorTypes;

        protected override int ThresholdMinSeekValue => 0;

        protected override int ThresholdMaxSeekValue => 80;

        protected override int ThresholdValueInfoResId => Resource.String.smartrule_protect_from_wind_threshold_value;

        protected override int RemoveDeviceTitleResId => Resource.String.smartrule_protect_from_wind_remove_device_title;

        protected override int RemoveDeviceContentResId => Resource.String.smartrule_protect_from_wind_remove_device_content;

        protected override string GetSensorInfoCurrent(Device sensor)
        {
            var currentValue = double.NaN;
            if (sensor != null)
            {
                // Dedicated wind sensors log their speed as State; weather sources as WindSpeed.
                var type = sensor.IsInterface(typeof(WindSpeedSensor)) ? ValueLogType.State : ValueLogType.WindSpeed;
                currentValue = sensor.GetValue(type, double.NaN);
            }

            // NaN means there is no sensor or no logged value, so the plain title is shown instead
            // of a number.
            if (double.IsNaN(currentValue))
            {
                return this.Context.GetString(Resource.String.smartrule_protectwind_windSpeedTitle);
            }
            return this.Context.GetString(Resource.String.smartrule_protect_from_wind_current_value_info, currentValue);
        }

        private void nightCheck_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            this.rangeSeek.Enabled = this.nightCheck.Checked;
            this.SetDirty();
        }

        private void rangeSeek_RangeChanged(object sender, RangeSeekBar.RangeChangedEventArgs e)
        {
            this.SetDirty();
            this.UpdateNightInfos(e.MinValue, e.MaxValue);
        }

        private void UpdateNightInfos(int min, int max)
        {
            // Reverses the shift used in Initialize: position 10 shows (10 + 20) % 24 = 6,
            // displayed as "6:00".
            this.seekMinInfo.Text = $"{(min + NightRangeStart) % 24}:00";
            this.seekMaxInfo.Text = $"{(max + NightRangeStart) % 24}:00";
        }

        public override void UpdateSmartRule(Trigger smartRule)
        {
            base.UpdateSmartRule(smartRule);
            var protectTrigger = (ProtectBlindsFromWindTrigger)smartRule;
            protectTrigger.QuietDuringNight = this.nightCheck.Checked;
            // Uses the same mapping as the labels, so position 2 is stored as 22 h. Both times are
            // written even when the check box is off.
            protectTrigger.NightStart = TimeSpan.FromHours((this.rangeSeek.SelectedMinValue + NightRangeStart) % 24);
            protectTrigger.NightEnd = TimeSpan.FromHours((this.rangeSeek.SelectedMaxValue + NightRangeStart) % 24);
        }
    }
}
