/*
 * Editor panel for an overheat-protection rule built on the shared protect-rule screen. It adds a
 * sunrise/sunset offset range and replaces several labels with temperature wording. Initialize
 * loads the trigger's sun-event flag and offsets into a check box and a range seek bar, then
 * attaches the handlers. Moving the range writes the offsets straight into the trigger held by the
 * panel, so UpdateSunEventInfos can preview the next adjusted sunrise and sunset from it.
 * UpdateSmartRule later writes the flag and offsets into whichever trigger it is given.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Views;
using Android.Widget;

using TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    public class SmartRuleDetailProtectFromOverheat : AbsSmartRuleDetailProtect
    {
        private static readonly Type[] sensorTypes = new[] { typeof(BrightnessSensor), typeof(MotionAndBrightnessSensor), typeof(WeatherSensor) };
        private CheckBox sunEventCheck;
        private TextView sunEventInfo;
        private RangeSeekBar rangeSeek;
        private TextView seekMinInfo;
        private TextView seekMaxInfo;

        public SmartRuleDetailProtectFromOverheat(Context c, ProtectFromOverheatTrigger smartRule)
            : base(c, smartRule)
        {
            this.Initialize();
        }

        protected override void Initialize()
        {
            base.Initialize();
            this.FindViewById(Resource.Id.smartrule_day_night).Visibility = ViewStates.Visible;
            this.sunEventCheck = this.FindViewById<CheckBox>(Resource.Id.smartrule_dayNightCheck);
            this.rangeSeek = this.FindViewById<RangeSeekBar>(Resource.Id.smartrule_sun_event_offsets);
            this.seekMinInfo = this.FindViewById<TextView>(Resource.Id.smartrule_dayStart);
            this.seekMaxInfo = this.FindViewById<TextView>(Resource.Id.smartrule_dayEnd);
            this.sunEventInfo = this.FindViewById<TextView>(Resource.Id.smartrule_sun_event_info);

            var protectTrigger = (ProtectFromOverheatTrigger)this.smartRule;

            // The left thumb is the sunrise offset in hours. The right thumb counts back from Max,
            // so the sunset offset is Max minus its position: with a Max of 12, a sunset offset of
            // 3 h puts the right thumb at 9.
            this.rangeSeek.SelectedMinValue = protectTrigger.SunriseAdjustment.Hours;
            this.rangeSeek.SelectedMaxValue = this.rangeSeek.Max - protectTrigger.SunsetAdjustment.Hours;

            this.sunEventCheck.Checked = protectTrigger.IsUsingSunEvents;
            this.rangeSeek.Enabled = this.sunEventCheck.Checked;
            // The preview reads the offsets from the trigger, not from the seek bar, so it is
            // valid here because the trigger already holds the loaded values.
            this.UpdateSunEventInfos();

            // Attaching the handlers after the initial values keeps loading from marking the rule
            // dirty.
            this.rangeSeek.NotifyWhileDragging = true;
            this.rangeSeek.RangeChanged += this.rangeSeek_RangeChanged;
            this.sunEventCheck.CheckedChange += this.sunEventCheck_CheckedChange;
        }

        protected override IEnumerable<Type> SensorTypes => sensorTypes;

        protected override int ThresholdMinSeekValue => 0;

        protected override int ThresholdMaxSeekValue => 100;

        protected override int ThresholdValueInfoResId => Resource.String.smartrule_protect_from_overheat_threshold_value_info;

        protected override int RemoveDeviceTitleResId => Resource.String.smartrule_protect_from_overheat_remove_device_title;

        protected override int RemoveDeviceContentResId => Resource.String.smartrule_protect_from_overheat_remove_device_content;

        protected override void UpdateText()
        {
            // overrule texts to adjust to overheat context
            var thresholdForeWarning = this.FindViewById(Resource.Id.smartrule_threshold_foreWarning);
            // The threshold caption sits inside the fore-warning block, so it is looked up within
            // that view rather than from the panel root.
            var txtThreshold = thresholdForeWarning.FindViewById<TextView>(Resource.Id.smartrulegroup_txtthreshold);
            txtThreshold.Text = this.Context.GetString(Resource.String.smartrule_protect_from_overheat_threshold);

            this.FindViewById<TextView>(Resource.Id.smartrule_threshold_title).Text = this.Context.GetString(Resource.String.smartrule_protect_from_overheat_threshold_temperature);

            this.FindViewById<TextView>(Resource.Id.smartrule_threshold_value_info).Text = this.Context.GetString(Resource.String.smartrule_protect_from_overheat_threshold_value);

            this.FindViewById<TextView>(Resource.Id.smartrule_day_night_title).Text = this.Context.GetString(Resource.String.smartrule_protect_from_overheat_day_night);
        }

        protected override string GetSensorInfoCurrent(Device sensor)
        {
            var currentValue = double.NaN;
            if (sensor != null)
            {
                // Brightness sensors log their brightness as State; the other supported types
                // (motion and weather sensors) as Brightness.
                var type = sensor.IsInterface(typeof(BrightnessSensor)) ? ValueLogType.State : ValueLogType.Brightness;
                currentValue = sensor.GetValue(type, double.NaN);
            }

            // Falls back to the brightness title when there is no sensor or it has no logged
            // value.
            if (double.IsNaN(currentValue))
            {
                return this.Context.GetString(Resource.String.smartrule_protectoverheat_brightnessTitle);
            }
            return this.Context.GetString(Resource.String.smartrule_protect_from_overheat_current_value_info, currentValue);
        }

        private void sunEventCheck_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            this.rangeSeek.Enabled = this.sunEventCheck.Checked;
            this.SetDirty();
        }

        private void rangeSeek_RangeChanged(object sender, RangeSeekBar.RangeChangedEventArgs e)
        {
            var protectTrigger = (ProtectFromOverheatTrigger)this.smartRule;
            // Written to the live trigger at once so the preview follows the drag; with Max 12, a
            // right thumb at 9 stores a 3 h sunset offset.
            protectTrigger.SunriseAdjustment = TimeSpan.FromHours(e.MinValue);
            protectTrigger.SunsetAdjustment = TimeSpan.FromHours(this.rangeSeek.Max - e.MaxValue);

            this.SetDirty();
            this.UpdateSunEventInfos();
        }

        /// <summary>
        /// Refreshes the two offset labels from the trigger's current offsets. It also sets a
        /// sentence stating when the next adjusted sunrise and sunset fall, as computed by the
        /// trigger for the installation location.
        /// </summary>
        private void UpdateSunEventInfos()
        {
            var protectTrigger = (ProtectFromOverheatTrigger)this.smartRule;
            this.seekMinInfo.Text = this.Context.GetString(Resource.String.smartrule_protect_from_overheat_day_night_seek_min_info, protectTrigger.SunriseAdjustment.Hours);
            this.seekMaxInfo.Text = this.Context.GetString(Resource.String.smartrule_protect_from_overheat_day_night_seek_max_info, protectTrigger.SunsetAdjustment.Hours);

            var now = DateTime.Now;
            // Only the day of month is kept for the "today" test below.
            var nightDay = now.Day;

            protectTrigger.GetNextAdjustedTimes(Storage.InstallationLocation, out var nextSunrise, out var nextSunset);
            // Converted with ToLocalTime so they are compared against, and shown in, the local
            // clock.
            var sunriseLocal = nextSunrise.ToLocalTime();
            var sunsetLocal = nextSunset.ToLocalTime();

            // A time is labelled "today" when its day of month matches now and "tomorrow" when its
            // date is the next calendar day. Otherwise it is printed with the short date pattern
            // "d"; the times themselves use the short time pattern "t".
            var sunriseDayString = sunriseLocal.Day == nightDay
                                       ? this.Context.GetString(Resource.String.smartrule_protect_from_overheat_day_night_today)
                                       : (sunriseLocal.Date == now.Date.AddDays(1)
                                              ? this.Context.GetString(Resource.String.smartrule_protect_from_overheat_day_night_tomorrow)
                                              : sunriseLocal.ToString("d"));

            var sunsetDayString = sunsetLocal.Day == nightDay
                                      ? this.Context.GetString(Resource.String.smartrule_protect_from_overheat_day_night_today)
                                      : (sunsetLocal.Date == now.Date.AddDays(1)
                                             ? this.Context.GetString(Resource.String.smartrule_protect_from_overheat_day_night_tomorrow)
                                             : sunsetLocal.ToString("d"));

            var info = this.Context.GetString(
                Resource.String.smartrule_protect_from_overheat_day_night_seek_info,
                sunriseDayString,
                sunriseLocal.ToString("t"),
                sunsetDayString,
                sunsetLocal.ToString("t"));
            this.sunEventInfo.Text = info;
        }

        public override void UpdateSmartRule(Trigger smartRule)
        {
            base.UpdateSmartRule(smartRule);
            var protectTrigger = (ProtectFromOverheatTrigger)smartRule;
            // Rewrites the offsets from the seek bar so the given trigger matches the panel,
            // whichever instance the drag handler edited.
            protectTrigger.IsUsingSunEvents = this.sunEventCheck.Checked;
            protectTrigger.SunriseAdjustment = TimeSpan.FromHours(this.rangeSeek.SelectedMinValue);
            protectTrigger.SunsetAdjustment = TimeSpan.FromHours(this.rangeSeek.Max - this.rangeSeek.SelectedMaxValue);
        }
    }
}
