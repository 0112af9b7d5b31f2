/*
 * Toggles a target switch once each time the clock's minute of the week changes and otherwise
 * hands it a no-op action. UpdateTriggerState must run before GetAction for each event: it sets
 * toggle only when the minute differs from lastMinuteToggle. GetAction then returns a toggle
 * SwitchAction or a VoidAction for the target device. lastMinuteToggle is saved and restored, so a
 * reload within the same minute does not toggle again.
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
	[TriggerIODeviceType(Type = typeof(Clock), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false)]
	[TriggerIODeviceType(Type = typeof(Switch), OnInput = false, OnOutput = true, OfferToAdd = true)]
	public class WatchdogTrigger : Trigger
	{
		/// <summary>
		/// The target is kept as a one-element set so it can serve as OutputDeviceIDs; setting it
		/// replaces any earlier target, and with none the getter returns 0.
		/// </summary>
		public long TargetDeviceID
		{
			get { return targetDeviceIds.FirstOrDefault(); }
			set
			{
				targetDeviceIds.Clear();
				targetDeviceIds.Add(value);
			}
		}

		private HashSet<long> targetDeviceIds;
		[JsonIgnore]
		public override ICollection<long> OutputDeviceIDs { get { return targetDeviceIds; } }

		private bool toggle;

		private int lastMinuteToggle;

		[JsonIgnore]
		public override int DefaultPriority { get { return 7; } }

		public WatchdogTrigger()
		{
			Icon = DeviceIcon.Watchdog;
			targetDeviceIds = new HashSet<long>();

			toggle = false;
			lastMinuteToggle = -1;
		}

		internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
		{
			toggle = false;
			var clockDevice = deviceManager.GetClockDevice() as Clock;
			if (clockDevice == null)
			{
				return null;
			}
			var minuteOfWeek = clockDevice.GetMinuteInWeek();
			if (lastMinuteToggle != minuteOfWeek)
			{
				toggle = true;
				lastMinuteToggle = minuteOfWeek;
			}

			return null;
		}

		public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
		{
			if (affectedDevice.ID != TargetDeviceID)
			{
				return null;
			}
			var result = new List<BaseAction>();
			if (!toggle)
			{
				result.Add(new VoidAction());
			}
			else
			{
				result.Add(new SwitchAction { ActionType = SwitchAction.SwitchActionType.Toggle });
			}
			// Whichever action was chosen is addressed to the target so it applies to that device
			// only.
			result[0].OutputDeviceIDs.Add(TargetDeviceID);
			return result;
		}

		public override Dictionary<string, object> SaveState()
		{
			return new Dictionary<string, object> { { "lastMinuteToggle", (long)lastMinuteToggle }, };
		}

		public override void RestoreState(Dictionary<string, object> state)
		{
			// The value was boxed as a long, so it must be unboxed as long before narrowing to
			// int.
			lastMinuteToggle = (int)(long)state["lastMinuteToggle"];
		}
	}
}
