/*
 * Maps presses of a push button listed in InputDeviceIDs to actions. GetAction uses the pressed
 * value to pick the long-push or short-push group, then returns only that group's child actions
 * that target the device being evaluated. The output devices are the distinct union of both
 * groups' targets.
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
	[TriggerIODeviceType(Type = typeof(PushButton), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(Device), OnInput = false, OnOutput = true)]
	public class PushButtonTrigger : Trigger
	{
		public ActionGroup PushActions { get; set; }
		public ActionGroup LongPushActions { get; set; }

		[JsonIgnore]
		public override ICollection<long> OutputDeviceIDs { get { return PushActions.ChildActions.Concat(LongPushActions.ChildActions).SelectMany(action => action.OutputDeviceIDs).Distinct().ToList(); } }

		[JsonIgnore]
		public override int DefaultPriority { get { return 50; } }

		public PushButtonTrigger()
		{
			Icon = DeviceIcon.PushButton;
			PushActions = new ActionGroup();
			LongPushActions = new ActionGroup();
		}

		public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
		{
			if (!InputDeviceIDs.Contains(triggerDevice.ID))
			{
				return null;
			}
			// A value above 1.5 counts as a long push, so 2 selects LongPushActions and 1 selects
			// PushActions; when no action targets affectedDevice the result is an empty list, not
			// null.
			return (value > 1.5 ? LongPushActions : PushActions).ChildActions.Where(a => a.OutputDeviceIDs.Contains(affectedDevice.ID)).ToList();
		}

		public override bool IsPassingOriginThrough()
		{
			return true;
		}
	}
}
