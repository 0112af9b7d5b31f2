/*
 * Turns floor heating outputs off while a temperature sensor reads at or above MaxTemperature.
 * UpdateTriggerState sets isOverheating from the first temperature sensor among the inputs.
 * GetAction turns that flag into an Off action for each listed switch or dimmer.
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
	[TriggerIODeviceType(Type = typeof(Switch), OnInput = false, OnOutput = true, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(Dimmer), OnInput = false, OnOutput = true, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(TemperatureSensor), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false, OfferToAdd = true)]
	public class LimitFloorTemperatureTrigger : Trigger
	{
		public double MaxTemperature { get; set; }
		public HashSet<long> DeviceIDs { get; set; }

		[JsonIgnore]
		public override int DefaultPriority
		{
			get { return 130; }
		}

		public LimitFloorTemperatureTrigger()
		{
			Icon = DeviceIcon.LimitFloorTemperature;
			MaxTemperature = 28;
			DeviceIDs = new HashSet<long>();

			isOverheating = null;
		}

		[JsonIgnore]
		public override ICollection<long> OutputDeviceIDs
		{
			get { return DeviceIDs; }
		}

		/// <summary>
		/// Null until the first reading.
		/// </summary>
		bool? isOverheating;

		public const int TempLow = 10;
		public const int TempHigh = 45;


		internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
		{
			// Skipped when no outputs are listed. Once a reading exists, it is also skipped for
			// any event that is not from a temperature sensor among the inputs, so other events
			// cannot change the flag.
			if (DeviceIDs.Count == 0 || (isOverheating.HasValue && (!(triggerEvent.Device is TemperatureSensor) || !InputDeviceIDs.Contains(triggerEvent.Device.ID))))
				return null;

			var sensor = InputDeviceIDs.Select(id => deviceManager.GetDevice(id)).FirstOrDefault(d => d is TemperatureSensor) as TemperatureSensor;
			if (sensor != null)
			{
				// At the default 28, a reading of exactly 28 already counts as overheating. If no
				// sensor is found, the previous value stays.
				isOverheating = sensor.GetTemperature() >= MaxTemperature;
			}

			return null;
		}

		public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
		{
			// When not overheating, or for an unlisted device, nothing is returned.
			if (isOverheating != true || !DeviceIDs.Contains(affectedDevice.ID))
				return null;

			BaseAction action = null;

			// Dimmer is tested first, so a dimmer also gets DimLevel 0; device types other than
			// these two get nothing.
			if (affectedDevice is Dimmer)
				action = new DimmerAction { DimLevel = 0, ActionType = SwitchAction.SwitchActionType.Off };
			else if (affectedDevice is Switch)
				action = new SwitchAction { ActionType = SwitchAction.SwitchActionType.Off };

			if (action == null)
				return null;

			action.OutputDeviceIDs.Add(affectedDevice.ID);
			return new List<BaseAction> { action };
		}
	}
}
