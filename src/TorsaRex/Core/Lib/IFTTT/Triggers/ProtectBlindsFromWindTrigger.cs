/*
 * Raises blinds and slides while the wind is too strong, supplying the wind-specific parts to
 * AbsProtectTrigger. It reads wind speed from wind speed sensors, weather sensors and weather
 * forecasts, compares it against WindSpeedThreshold through ThresholdValue, and uses an action
 * that sets the position to 0 and leaves the slope alone. Sensitivity selects a minute count from
 * a fixed table, and an optional night window blocks restoring values.
 */
namespace TorsaRex.Core.Lib.IFTTT.Triggers
{
    using TorsaRex.Core.Lib.Astronomy;
    using TorsaRex.Core.Lib.IFTTT.Actions;
    using TorsaRex.Core.Lib.Model;
    using System;
    using Newtonsoft.Json;

    [Trigger]
    [TriggerIODeviceType(typeof(AdvancedBlinds), ValueLogType.State, OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(typeof(Blinds), ValueLogType.State, OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(typeof(Slide), ValueLogType.State, OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(typeof(Clock), ValueLogType.State, OnInput = true, OnOutput = false)]
    [TriggerIODeviceType(typeof(WindSpeedSensor), ValueLogType.State, OnInput = true, OnOutput = false)]
    [TriggerIODeviceType(typeof(WeatherSensor), ValueLogType.WindSpeed, OnInput = true, OnOutput = false)]
    [TriggerIODeviceType(typeof(WeatherForecast), ValueLogType.WindSpeed, OnInput = true, OnOutput = false)]
    public class ProtectBlindsFromWindTrigger : AbsProtectTrigger
    {
        /// <summary>
        /// Indexed by the Sensitivity value, so that value must cast to 0–3; a higher Sensitivity
        /// picks a smaller count.
        /// </summary>
        private static readonly int[] sensitivityToTimeMap = new [] { 10, 5, 2, 1 };

        public double WindSpeedThreshold { get; set; }
        public bool QuietDuringNight { get; set; }
        public TimeSpan NightStart { get; set; }
        public TimeSpan NightEnd { get; set; }

        [JsonIgnore]
        public override int DefaultPriority { get { return 120; } }

        public ProtectBlindsFromWindTrigger():
            base()
        {
            Icon = DeviceIcon.ProtectBlindsFromWind;
            WindSpeedThreshold = 55;
            QuietDuringNight = false;
            NightStart = TimeSpan.FromHours(22); // 10pm
            NightEnd = TimeSpan.FromHours(7); // 7am
            ActiveAction = new BlindsAction()
            {
                Position = 0, // make sure blinds are up
                SlopeAction = BlindsAction.SlopeActionType.NoAction,
            };
        }

        /// <summary>
        /// Exposes the threshold to the base class without serializing it twice; only
        /// WindSpeedThreshold is written to JSON.
        /// </summary>
        [JsonIgnore]
        public override double ThresholdValue
        {
            get
            {
                return WindSpeedThreshold;
            }
            set
            {
                WindSpeedThreshold = value;
            }
        }

        protected override int GetMinuteCheckCount()
        {
            // For example, Sensitivity cast to 1 returns 5.
            return sensitivityToTimeMap[(int)Sensitivity];
        }

        protected override bool IsSensor(Device d)
        {
            return d is WindSpeedSensor || d is WeatherSensor || d is WeatherForecast;
        }

        protected override double GetSensorValue(Device d)
        {
            if(d is WindSpeedSensor)
            {
                return ((WindSpeedSensor)d).GetWindSpeed();
            }
            else if(d is WeatherSensor)
            {
                return ((WeatherSensor)d).GetWindSpeed();
            }
            else if(d is WeatherForecast)
            {
                return ((WeatherForecast)d).GetWindSpeed();
            }
            // Devices that are not wind sources read as 0.
            return 0;
        }

        protected override bool CanRestoreValuesNow()
        {

            if(!QuietDuringNight)
            {
                return true;
            }

            // Local time of day. With 22:00 and 07:00, noon returns true, while 23:00 and exactly
            // 07:00 return false. The test is only true when NightEnd is earlier than NightStart.
            var now = DateTime.Now.TimeOfDay;
            return now < NightStart && now > NightEnd;
        }
    }
}
