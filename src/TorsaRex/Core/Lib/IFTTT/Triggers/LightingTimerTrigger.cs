/*
 * Turns lights on while motion is seen in darkness and off once a timeout after the motion ended
 * has run out. UpdateTriggerState needs a Clock among the input devices. It combines the motion
 * sensors and the optional brightness sensor into activeActionType. When a sensor reports that
 * motion ended, it arms timeoutTime and schedules a clock update for the moment it expires.
 * GetAction then clones the first TrueAction for the requested device and stamps it with On or
 * Off. Only timeoutTime is saved and restored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TorsaRex.Core.Lib.Astronomy;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib.IFTTT.Triggers
{
	[Trigger]
	[TriggerIODeviceType(Type = typeof(Clock), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false)]
	[TriggerIODeviceType(Type = typeof(Switch), OnInput = false, OnOutput = true, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(HueBulb), OnInput = false, OnOutput = true, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(Dimmer), OnInput = false, OnOutput = true, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(MotionSensor), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(MotionAndBrightnessSensor), ValueTypeOnInput = ValueLogType.NA, OnInput = true, OnOutput = false, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(GenericSensor), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(BrightnessSensor), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false, OfferToAdd = true)]
	public class LightingTimerTrigger : Trigger
	{
		public List<BaseAction> TrueActions { get; set; }
		public List<long> MotionSensorIDs { get; set; }
		public long BrightnessSensorID { get; set; }
		public int Brightness { get; set; }
		public TimeSpan Timeout { get; set; }


		[JsonIgnore]
		public override int DefaultPriority { get { return 95; } }
	
		public LightingTimerTrigger()
		{
			Icon = DeviceIcon.LightingTimer;

			TrueActions = new List<BaseAction>(1);
			MotionSensorIDs = new List<long>(1);

			timeoutTime = DateTime.MinValue;
			Timeout = TimeSpan.FromMinutes(1);
			Brightness = 30;
		}

		public override Dictionary<string, object> SaveState()
		{
			return new Dictionary<string, object>
				{
					{ "timeoutTime", timeoutTime },
				};
		}

		public override void RestoreState(Dictionary<string, object> state)
		{
			timeoutTime = (DateTime)state["timeoutTime"];
		}

		/// <summary>
		/// DateTime.MinValue means no timeout is armed; any other value is the UTC time until which
		/// the lights stay on.
		/// </summary>
		DateTime timeoutTime;


		[JsonIgnore]
		public override ICollection<long> OutputDeviceIDs
		{
			get { return TrueActions.SelectMany(a => a.OutputDeviceIDs).ToList(); }
		}

		private bool GetMotionFromSensor(Device device)
		{
			if (device is MotionSensor)
				return ((MotionSensor)device).GetMotion();

			if (device is MotionAndBrightnessSensor)
				return ((MotionAndBrightnessSensor)device).GetMotion();

			if (device is GenericSensor)
				return ((GenericSensor)device).GetSensorState();
			
			return false;
		}

		/// <summary>
		/// Devices without a brightness reading count as 100, which under the default threshold of
		/// 30 cancels motion.
		/// </summary>
		private double GetBrightnessFromSensor(Device device)
		{
			if (device is BrightnessSensor)
				return ((BrightnessSensor)device).GetBrightness();

			if (device is MotionAndBrightnessSensor)
				return ((MotionAndBrightnessSensor)device).GetBrightness();

			return 100;
		}


		public override int GetActualVersion()
		{
			return 2;
		}

		/// <summary>
		/// Recomputed on every update; None makes GetAction return nothing.
		/// </summary>
		SwitchAction.SwitchActionType activeActionType;

		internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
		{
			activeActionType = SwitchAction.SwitchActionType.None;

			if (TrueActions.Count == 0)
				return null;

			// The clock is required because it schedules the update that fires when the timeout
			// expires.
			var clock = InputDeviceIDs.Select(deviceManager.GetDevice).ToList().OfType<Clock>().FirstOrDefault();
			if (clock == null)
				return null;

			var now = DateTime.UtcNow;
			var motionSensors = MotionSensorIDs.Select(deviceManager.GetDevice).Where(d => d != null).ToList();
			var motion = motionSensors.Any(GetMotionFromSensor);
			var brightness = deviceManager.GetDevice(BrightnessSensorID);

			// Motion counts only in darkness. With Brightness 30, a reading of 20 keeps the motion
			// and 45 cancels it.
			if (brightness != null)
				motion = motion && GetBrightnessFromSensor(brightness) < Brightness;


			// start the timeout when a motion sensor reports that motion has ended
			if (!motion)
			{
				var newTimeout = now.Add(Timeout);
				// The deadline only ever moves later, and only on the event of a listed motion
				// sensor reporting state 0. Other updates without motion leave it unchanged.
				if (timeoutTime < newTimeout)
				{
					if (motionSensors.Any(d => d.ID == triggerEvent.Device.ID) && triggerEvent.ValueLog.Type == ValueLogType.State && triggerEvent.ValueLog.Value == 0)
					{
						timeoutTime = newTimeout;
						// The scheduled SmartRuleUpdate re-runs this rule when the timeout
						// expires, which is what allows the Off below.
						clock.ScheduleUpdateDelay(Timeout, ValueLogType.SmartRuleUpdate, ID);
					}
				}
			}


			// Example with Timeout 1 min: a sensor reports 0 at 12:00, so timeoutTime becomes
			// 12:01 and On holds. The update at 12:01 finds the deadline passed, resets it and
			// yields Off once, and later updates yield None. If no deadline was ever armed, no Off
			// is sent.
			if (motion || timeoutTime > now)
				activeActionType = SwitchAction.SwitchActionType.On;
			else if (timeoutTime != DateTime.MinValue)
			{
				timeoutTime = DateTime.MinValue;
				activeActionType = SwitchAction.SwitchActionType.Off;
			}


			return null;
		}

		public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
		{
			if (activeActionType == SwitchAction.SwitchActionType.None || TrueActions.Count == 0)
				return null;

			// trueActions can have different ways of pushing the correct value
			// however, turning off is just one possibility for the trigger
			var baseAction = TrueActions.FirstOrDefault(arg => arg.OutputDeviceIDs.Contains(affectedDevice.ID));
			if (baseAction != null)
			{
				// The stored action is left untouched; the type is set on the result of
				// CloneAction.
				var actionClone = baseAction.CloneAction();

				// Switch, dimmer and Hue actions receive activeActionType; any other action type
				// yields null even when it targets the device.
				if (baseAction is SwitchAction)
					((SwitchAction)actionClone).ActionType = activeActionType;
				else if (baseAction is DimmerAction)
					((DimmerAction)actionClone).ActionType = activeActionType;
				else if (baseAction is HueAction)
					((HueAction)actionClone).ActionType = activeActionType;
				else
					return null;

				return new List<BaseAction> { actionClone };
			}


			return null;
		}

	}
}
