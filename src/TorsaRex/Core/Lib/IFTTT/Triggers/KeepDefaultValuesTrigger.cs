/*
 * Supplies its configured actions, with no condition and no state, to whichever output device they
 * target. GetAction filters Actions down to those whose OutputDeviceIDs contain the affected
 * device. The set of controlled devices is the distinct union of all the actions' outputs.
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
	[TriggerIODeviceType(Type = typeof(Thermostat), OnInput = false, OnOutput = true, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(AdvancedBlinds), OnInput = false, OnOutput = true, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(Blinds), OnInput = false, OnOutput = true, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(Slide), OnInput = false, OnOutput = true, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(Switch), OnInput = false, OnOutput = true, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(Dimmer), OnInput = false, OnOutput = true, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(HueBulb), OnInput = false, OnOutput = true, OfferToAdd = true)]
	public class KeepDefaultValuesTrigger : Trigger
	{
		public List<BaseAction> Actions { get; set; }


		[JsonIgnore]
		public override ICollection<long> OutputDeviceIDs
		{
			get { return Actions.SelectMany(a => a.OutputDeviceIDs).Distinct().ToList(); }
		}

		/// <summary>
		/// 5 is far below the 92 to 130 that the other triggers here report.
		/// </summary>
		[JsonIgnore]
		public override int DefaultPriority { get { return 5;  } }

		public KeepDefaultValuesTrigger()
		{
			Icon = DeviceIcon.KeepValues;
			Actions = new List<BaseAction>();
		}


		public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
		{
			// A device that no action targets gets null, not an empty list.
			var actions = Actions.Where(a => a.OutputDeviceIDs.Contains(affectedDevice.ID)).ToList();
			if (actions.Count > 0)
				return actions;

			return null;
		}

	}
}
