/*
 * Protects against overheating using brightness: blinds close when brightness meets
 * BrightnessThreshold for most of a window whose length follows Sensitivity. Optionally, this
 * happens only between the adjusted sunrise and sunset. The attributes declare which device types
 * may be inputs or outputs. The shared base class handles history, activation and restoring
 * positions.
 */
using Newtonsoft.Json;
using System;
using TorsaRex.Core.Lib.Astronomy;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib.IFTTT.Triggers
{
    [Trigger]
    [TriggerIODeviceType(Type = typeof(Clock), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false)]
    [TriggerIODeviceType(Type = typeof(AdvancedBlinds), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(Blinds), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(Slide), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(BrightnessSensor), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false)]
    [TriggerIODeviceType(Type = typeof(MotionAndBrightnessSensor), ValueTypeOnInput = ValueLogType.Brightness, OnInput = true, OnOutput = false)]
    [TriggerIODeviceType(Type = typeof(WeatherSensor), ValueTypeOnInput = ValueLogType.Brightness, OnInput = true, OnOutput = false)]
    public class ProtectFromOverheatTrigger : AbsProtectTrigger
    {
        public double BrightnessThreshold { get; set; }
        public bool IsUsingSunEvents { get; set; }
        public TimeSpan SunriseAdjustment { get; set; }
        public TimeSpan SunsetAdjustment { get; set; }

        [JsonIgnore]
        public override int DefaultPriority { get { return 30; } }

        public ProtectFromOverheatTrigger()
        {
            Icon = DeviceIcon.ProtectFromOverheat;
            BrightnessThreshold = 75;
            IsUsingSunEvents = false;
            SunriseAdjustment = TimeSpan.Zero;
            SunsetAdjustment = TimeSpan.Zero;
            // Position 1 is the level the push-button trigger uses for fully down.
            ActiveAction = new BlindsAction()
            {
                Position = 1, Slope = 1, SlopeAction = BlindsAction.SlopeActionType.Set,
            };
        }

        [JsonIgnore]
        public override double ThresholdValue { get { return BrightnessThreshold; } set { BrightnessThreshold = value; } }

        /// <summary>
        /// The array is indexed by the Sensitivity value: Low is 20 minutes, Medium 10, High 5 and
        /// TestingMode 1.
        /// </summary>
        static readonly int[] sensitivityToTimeMap = new int[]{
            20, 10, 5, 1
        };

        protected override int GetMinuteCheckCount()
        {
            return sensitivityToTimeMap[(int)Sensitivity];
        }

        protected override bool IsSensor(Device d)
        {
            // This list must match GetSensorValue, whose final branch casts to WeatherSensor; the
            // base class reads values only from devices accepted here.
            return d is BrightnessSensor || d is MotionAndBrightnessSensor || d is WeatherSensor;
        }

        protected override double GetSensorValue(Device d)
        {
            if (d is BrightnessSensor)
                return ((BrightnessSensor)d).GetBrightness();
            else if (d is MotionAndBrightnessSensor)
                return ((MotionAndBrightnessSensor)d).GetBrightness();
            else
                return ((WeatherSensor)d).GetBrightness();
        }

        protected override bool CanBeActiveNow(GpsLocation location)
        {
            bool baseCanBeActive = base.CanBeActiveNow(location);
            if (!IsUsingSunEvents)
                return baseCanBeActive;

            DateTime adjustedSunrise;
            DateTime adjustedSunset;
            GetNextAdjustedTimes(location, out adjustedSunrise, out adjustedSunset);

            DateTime now = DateTime.UtcNow;
            // The comparisons are strict, so the trigger is inactive exactly at the adjusted
            // sunrise or sunset.
            return baseCanBeActive && adjustedSunrise < now && now < adjustedSunset;
        }

        public void GetNextAdjustedTimes(GpsLocation location, out DateTime adjustedSunrise, out DateTime adjustedSunset)
        {
            DateTime utcNow = DateTime.UtcNow;
            DateTime compareDate = DateTime.Now; //use local time for comparision
            // The loop advances one day at a time until either the adjusted sunrise or sunset lies
            // after now. Before sunrise both are future, so the trigger is inactive. During the
            // day only sunset is future, so it is active. After sunset it moves to tomorrow's
            // times, so it is inactive.
            do
            {
                var solarInfo = new SolarInfo(compareDate, location);
                adjustedSunrise = solarInfo.Sunrise + SunriseAdjustment;
                // The adjustment is subtracted here but added to sunrise, so positive values
                // shorten the active period at both ends.
                adjustedSunset = solarInfo.Sunset - SunsetAdjustment;
                compareDate = compareDate.AddDays(1);
            } while (adjustedSunrise <= utcNow && adjustedSunset <= utcNow);
        }
    }
}
