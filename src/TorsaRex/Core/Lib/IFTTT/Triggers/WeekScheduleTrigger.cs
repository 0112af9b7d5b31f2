/*
 * Runs, for each output device, the action scheduled at the most recent entry of a weekly
 * timetable. Minutes maps a minute of the week, counted from Monday 00:00, to an index into
 * Actions.ChildActions. UpdateTriggerState must run first for each event: it reads the current
 * minute from the input clock into minuteIndex, and GetAction searches backward from there.
 * One-time firings are remembered per device in lastOneTimeInfo, which SaveState and RestoreState
 * carry across reloads.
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
	[TriggerIODeviceType(Type = typeof(PushButton), OnInput = false, OnOutput = true, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(Switch), OnInput = false, OnOutput = true, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(Dimmer), OnInput = false, OnOutput = true, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(HueBulb), OnInput = false, OnOutput = true, OfferToAdd = true)]
	public class WeekScheduleTrigger : Trigger
	{
		private const int MinutesInWeek = 7 * 24 * 60;

		public Dictionary<int, int> Minutes { get; set; }
		public ActionGroup Actions { get; set; }

		public event EventHandler InputModeChanged;
		private WeekScheduleInputMode inputMode;

		public WeekScheduleInputMode InputMode
		{
			get { return inputMode; }
			set
			{
				if (inputMode != value)
				{
					inputMode = value;
					if (InputModeChanged != null)
					{
						InputModeChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		public event EventHandler InputZoomChanged;
		private WeekScheduleInputZoom inputZoom;

		public WeekScheduleInputZoom InputZoom
		{
			get { return inputZoom; }
			set
			{
				if (inputZoom != value)
				{
					inputZoom = value;
					if (InputZoomChanged != null)
					{
						InputZoomChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		[JsonIgnore]
		public override ICollection<long> OutputDeviceIDs { get { return Actions.OutputDeviceIDs; } }

		[JsonIgnore]
		public override int DefaultPriority { get { return 20; } }

		public WeekScheduleTrigger()
		{
			Icon = DeviceIcon.WeekSchedule;
			Minutes = new Dictionary<int, int>();
			Actions = new ActionGroup();
			InputMode = WeekScheduleInputMode.WorkdaysWeekends;
			InputZoom = WeekScheduleInputZoom.Medium;

			minuteIndex = -1;
			lastOneTimeInfo = new Dictionary<long, Tuple<int, DateTime>>();
			dummyActionList = new List<BaseAction>(1) { null };
		}

		public void SetAction(DayOfWeek day, int hour, int minute, int actionIndex)
		{
			// Shifting the day by six makes Monday 0 and Sunday 6, and only the hour is clamped;
			// Sunday 07:30 gives (6*24+7)*60+30 = 9090.
			var minute2 = (((int)day + 6) % 7 * 24 + Math.Max(0, Math.Min(23, hour))) * 60 + minute;
			// The stored index is clamped into the action list; with no actions it becomes 0.
			Minutes[minute2] = Math.Max(0, Math.Min(Actions.ChildActions.Count - 1, actionIndex));
		}

		public override int GetActualVersion()
		{
			// Reports version 2 once the first action targets more than one device.
			if (Actions.ChildActions.Count == 0 || Actions.ChildActions[0].OutputDeviceIDs.Count <= 1)
			{
				return 1;
			}
			return 2;
		}

		private int minuteIndex;
		private Dictionary<long, Tuple<int, DateTime>> lastOneTimeInfo;
		/// <summary>
		/// One reusable slot, so GetAction returns a list without allocating; each call overwrites
		/// it, so a caller must not hold the list across calls.
		/// </summary>
		private readonly List<BaseAction> dummyActionList;

		internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
		{
			// Reset first, so GetAction returns nothing when no clock input is configured or
			// found; an empty InputDeviceIDs yields ID 0.
			minuteIndex = -1;
			var deviceId = InputDeviceIDs.FirstOrDefault();
			if (deviceId == 0)
			{
				return null;
			}

			var clockDevice = deviceManager.GetDevice(deviceId) as Clock;
			if (clockDevice == null)
			{
				return null;
			}

			minuteIndex = clockDevice.GetMinuteInWeek();
			return null;
		}

		public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
		{
			if (minuteIndex < 0)
			{
				return null;
			}
			BaseAction singleAction = null;
			int singleActionMinute = -1;
			// Walks back one minute at a time with wraparound (before minute 0 comes 10079) for at
			// most one week, stopping at the first entry whose action targets affectedDevice;
			// entries of -1 or past the action list are skipped.
			for (int index = minuteIndex, steps = 0; singleAction == null && steps < MinutesInWeek; index = (index - 1 + MinutesInWeek) % MinutesInWeek, steps++)
			{
				singleAction = Minutes.ContainsKey(index) && Minutes[index] != -1 && Minutes[index] < Actions.ChildActions.Count ? Actions.ChildActions[Minutes[index]] : null;
				if (singleAction != null && !singleAction.OutputDeviceIDs.Contains(affectedDevice.ID))
				{
					singleAction = null;
				}
				singleActionMinute = index;
			}
			// A one-time action fires once per scheduled minute: a repeat for the same device and
			// minute within a week of the last firing is suppressed, and any other firing is
			// recorded.
			if (singleAction != null && singleAction.OneTimeOnly)
			{
				var utcNow = DateTime.UtcNow;
				Tuple<int, DateTime> timeTuple;
				if (lastOneTimeInfo.TryGetValue(affectedDevice.ID, out timeTuple) && timeTuple.Item1 == singleActionMinute)
				{
					if ((utcNow - timeTuple.Item2).TotalMinutes < MinutesInWeek)
					{
						return null;
					}
				}
				lastOneTimeInfo[affectedDevice.ID] = new Tuple<int, DateTime>(singleActionMinute, utcNow);
			}
			if (singleAction == null)
			{
				return null;
			}
			dummyActionList[0] = singleAction;
			return dummyActionList;
		}

		public override Dictionary<string, object> SaveState()
		{
			// Stores the live dictionary itself, which RestoreState casts back to the same type.
			return new Dictionary<string, object> { { "lastOneTimeInfo", lastOneTimeInfo }, };
		}

		public override void RestoreState(Dictionary<string, object> state)
		{
			lastOneTimeInfo = (Dictionary<long, Tuple<int, DateTime>>)state["lastOneTimeInfo"];
		}
	}
}
