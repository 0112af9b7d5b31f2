/*
 * Runs actions for the state of a switch among InputDeviceIDs. UpdateTriggerState must run first
 * for each event, because it records in switchToggledNow whether that event is a state change of
 * an input switch. GetAction then reads the switch's current state to choose OnActions or
 * OffActions, adds ToggleActions only on such a change, and keeps one-time actions only then too.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TorsaRex.Core.Lib.Astronomy;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib.IFTTT.Triggers
{
	[Trigger]
	[TriggerIODeviceType(Type = typeof(Switch), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(Device), OnInput = false, OnOutput = true)]
	public class SwitchTrigger : Trigger
	{
		public ActionGroup OnActions { get; set; }
		public ActionGroup OffActions { get; set; }
		public ActionGroup ToggleActions { get; set; }

		/// <summary>
		/// Set per event by UpdateTriggerState and read by GetAction for that same event.
		/// </summary>
		private bool switchToggledNow;

		[JsonIgnore]
		public override ICollection<long> OutputDeviceIDs { get { return new[] {OnActions, OffActions, ToggleActions}.SelectMany(group => group.ChildActions).SelectMany(action => action.OutputDeviceIDs).Distinct().ToList(); } }

		[JsonIgnore]
		public override int DefaultPriority { get { return 40; } }

		public SwitchTrigger()
		{
			Icon = DeviceIcon.SwitchTrigger;
			OnActions = new ActionGroup();
			OffActions = new ActionGroup();
			ToggleActions = new ActionGroup();
		}

		internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
		{
			switchToggledNow = triggerEvent.Device is Switch && triggerEvent.ValueLog.Type == ValueLogType.State && InputDeviceIDs.Contains(triggerEvent.Device.ID);
			return null;
		}

		public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
		{
			// Only the first input device that resolves to a Switch decides the state; with none,
			// no actions are returned.
			var mainSwitch = InputDeviceIDs.Select(id => deviceManager.GetDevice(id)).OfType<Switch>().FirstOrDefault();
			if (mainSwitch == null)
			{
				return null;
			}

			IEnumerable<BaseAction> results;
			if (mainSwitch.GetSwitchState())
			{
				results = OnActions.ChildActions.Where(a => a.OutputDeviceIDs.Contains(affectedDevice.ID));
			}
			else
			{
				results = OffActions.ChildActions.Where(a => a.OutputDeviceIDs.Contains(affectedDevice.ID));
			}
			if (switchToggledNow)
			{
				results = results.Concat(ToggleActions.ChildActions.Where(a => a.OutputDeviceIDs.Contains(affectedDevice.ID)));
			}
			// A one-time action from any group passes only when the current event toggled the
			// switch, and an empty result becomes null rather than an empty list.
			results = results.Where(a => !a.OneTimeOnly || switchToggledNow);
			if (!results.Any())
			{
				return null;
			}
			return results.ToList();
		}
	}
}
