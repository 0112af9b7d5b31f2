/*
 * Reports which data version of each trigger type the app can handle. Instance lazily builds one
 * TriggerSupport around a TriggerSupportInfo. Its GetSupportedVersion looks the type up in a fixed
 * table and returns 0 for any type not listed.
 */
using System;
using System.Collections.Generic;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT.Triggers;

namespace Com.TorsaRex.Android.Utils
{
    public class TriggerSupportInfo : ITriggerSupport
    {
        private static TriggerSupport instance = null;

        public static TriggerSupport Instance
        {
            // Built on first access; the private constructor leaves this as the way to obtain one.
            get { return instance ?? (instance = new TriggerSupport(new TriggerSupportInfo())); }
        }

        /// <summary>
        /// Keys must match exactly, so a subclass of a listed type gets 0; listing a type twice
        /// makes the initializer throw when the instance is built.
        /// </summary>
        readonly Dictionary<Type, int> versionMap = new Dictionary<Type, int>()
        {
            {typeof(AlarmTrigger), 1},
            {typeof(LightSceneSequenceTrigger), 2},
            {typeof(PresenceSimulationTrigger), 1},
            {typeof(ProtectBlindsFromWindTrigger), 2},
            {typeof(ProtectFromOverheatTrigger), 2},
            {typeof(PushButtonTrigger), 1},
            {typeof(SimpleAlarmTrigger), 1},
            {typeof(SunEventTrigger), 1},
            {typeof(SwitchTrigger), 1},
            {typeof(TimerTrigger), 1},
            {typeof(WatchdogTrigger), 1},
            {typeof(WeekScheduleTrigger), 2},
            {typeof (EvaluationTrigger), 2},
            {typeof (KeepDefaultValuesTrigger), 1},
            {typeof (LightingTimerTrigger), 2}, 
            {typeof (ReduceHeatingTrigger), 1 },
            {typeof (LimitFloorTemperatureTrigger), 1},
            {typeof (TemperaturePIDTrigger), 3},
            {typeof (EquithermicRegulationTrigger), 1},
            {typeof (CountdownTimerTrigger), 1},
            {typeof (DelayedAirVentTrigger), 1},
            {typeof (DisableBoilerTrigger), 1},
            {typeof (SensorNotificationTrigger), 1},
            {typeof (LinkTrigger), 1},
            {typeof (DeviceStatusNotificationTrigger), 1},
            {typeof (BoilerPIDTrigger), 2 },
            {typeof (FormulaTrigger), 1 },
            {typeof (AlarmStateTrigger), 1 },
            {typeof (OpenBlindsOnSensorTrigger), 1 },
            {typeof (HysteresisControlTrigger), 1 },
            {typeof (PushButtonBlindControlTrigger), 1 },
            {typeof (OnePushButtonBlindControlTrigger), 1 },
            {typeof (BlindsAccordingToSunTrigger), 1 },
        };

        private TriggerSupportInfo()
        {
        }
        
        /// <summary>
        /// Returns supported trigger version on current mobile app version.
        /// </summary>
        public int GetSupportedVersion(Type triggerType)
        {
            int dataVersion;
            // E.g. typeof(TemperaturePIDTrigger) yields 3.
            if(versionMap.TryGetValue(triggerType, out dataVersion))
                return dataVersion;

            // 0 marks a type absent from the table.
            return 0;
        }
    }
}
