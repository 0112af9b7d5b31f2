/*
 * Sets the listed thermostats to DesiredTemperature while any input window or generic sensor
 * reports open or active. UpdateTriggerState recomputes isActive from all input sensors. GetAction
 * builds a fresh ThermostatAction for each listed thermostat while that flag holds.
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
	[TriggerIODeviceType(Type = typeof(WindowSensor), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(GenericSensor), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(Thermostat), OnInput = false, OnOutput = true, OfferToAdd = true)]
	public class ReduceHeatingTrigger : Trigger
	{
		public double DesiredTemperature { get; set; }
		public List<long> ThermostatIDs { get; set; }


		[JsonIgnore]
		public override int DefaultPriority
		{
			get { return 110; }
		}

		public ReduceHeatingTrigger()
		{
			Icon = DeviceIcon.ReduceHeating;
			ThermostatIDs = new List<long>();
			DesiredTemperature = 15;
		}

		[JsonIgnore]
		public override ICollection<long> OutputDeviceIDs
		{
			get { return ThermostatIDs; }
		}


		/// <summary>
		/// Missing devices and device types other than these two count as closed.
		/// </summary>
		private bool GetSensorState(Device dev)
		{
			if (dev == null)
				return false;

			// true when any window is open
			if (dev is WindowSensor)
				return ((WindowSensor)dev).GetWindowState();

			return dev is GenericSensor && ((GenericSensor)dev).GetSensorState();
		}

		bool isActive;

		internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
		{
			// Reset first so a rule without thermostats never stays active from an earlier update.
			isActive = false;

			if (ThermostatIDs.Count == 0)
				return null;

			isActive = InputDeviceIDs.Any(id => GetSensorState(deviceManager.GetDevice(id)));
			return null;
		}

		public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
		{
			if (!isActive || !ThermostatIDs.Contains(affectedDevice.ID))
				return null;

			// One new action per call, aimed only at the affected thermostat; with the default, it
			// requests 15.
			var action = new ThermostatAction();
			action.DesiredTemperature = DesiredTemperature;
			action.OutputDeviceIDs.Add(affectedDevice.ID);

			return new List<BaseAction> { action };
		}
	}
}
