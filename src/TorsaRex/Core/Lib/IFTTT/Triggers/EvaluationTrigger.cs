/*
 * Evaluates a user formula over device variables and gives each affected output device either the
 * true or the false action list, depending on the result. UpdateTriggerState does the evaluation
 * and keeps evalResult, startTime and endTime. GetAction only reads the evalResult left by the
 * last update. Minimum and maximum durations can hold or cut a true phase, and a grace period
 * holds the result after a true phase ends. SaveState and RestoreState carry all three fields
 * across restarts.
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
	[TriggerIODeviceType(Type = typeof(Thermostat), OnInput = true, OnOutput = true, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(AdvancedBlinds), OnInput = true, OnOutput = true, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(Blinds), OnInput = true, OnOutput = true, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(Slide), OnInput = true, OnOutput = true, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(PushButton), OnInput = true, OnOutput = true, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(Switch), OnInput = true, OnOutput = true, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(Dimmer), OnInput = true, OnOutput = true, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(HueBulb), OnInput = true, OnOutput = true, OfferToAdd = true)]
	[TriggerIODeviceType(Type = typeof(Device), OnInput = true, OnOutput = false, OfferToAdd = true)]
	public class EvaluationTrigger : Trigger
	{
		/// <summary>
		/// Key under which the previous result is handed to the formula as an extra variable.
		/// </summary>
		public const string LastStateName = "LastState";

		public List<DeviceVariable> Variables { get; set; }
		public List<BaseAction> TrueActions { get; set; }
		public List<BaseAction> FalseActions { get; set; }
		public string EvaluationFormula { get; set; }

		public bool HasDurationMin { get; set; }
		public bool HasDurationMax { get; set; }
		public bool HasGracePeriod { get; set; }
		public TimeSpan DurationMin { get; set; }
		public TimeSpan DurationMax { get; set; }
		public TimeSpan GracePeriod { get; set; }


		/// <summary>
		/// Reports version 2 only when false actions exist, so rules without them stay at version
		/// 1.
		/// </summary>
		public override int GetActualVersion()
		{
			if(FalseActions.Any())
				return 2;

			return 1;
		}


		/// <summary>
		/// Null until the first evaluation and whenever the formula throws; GetAction then returns
		/// no actions from either list.
		/// </summary>
		bool? evalResult;
		DateTime startTime;
		DateTime endTime;

		[JsonIgnore]
		public override ICollection<long> OutputDeviceIDs
		{
			get { return TrueActions.SelectMany(a => a.OutputDeviceIDs)
					.Concat(FalseActions.SelectMany(a => a.OutputDeviceIDs))
					.Distinct().ToList();
			}
		}

		[JsonIgnore]
		public override int DefaultPriority { get { return 92; } }


		public EvaluationTrigger()
		{
			Icon = DeviceIcon.Evaluation;
			TrueActions = new List<BaseAction>();
			FalseActions = new List<BaseAction>();
			Variables = new List<DeviceVariable>();
			EvaluationFormula = string.Empty;

			HasDurationMin = false;
			HasDurationMax = false;
			HasGracePeriod = false;

			DurationMin = TimeSpan.FromMinutes(15);
			DurationMax = TimeSpan.FromHours(1);
			GracePeriod = TimeSpan.FromHours(2);
		}

		public override Dictionary<string, object> SaveState()
		{
			return new Dictionary<string, object>
				{
					{ "startTime", startTime },
					{ "endTime", endTime },
					{ "evalResult", evalResult },
				};
		}

		/// <summary>
		/// Expects the three keys written by SaveState; a missing key makes the dictionary lookup
		/// throw.
		/// </summary>
		public override void RestoreState(Dictionary<string, object> state)
		{
			startTime = (DateTime)state["startTime"];
			endTime = (DateTime)state["endTime"];
			evalResult = (bool?)state["evalResult"];
		}

		internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
		{
			// While the result is not true, re-evaluation is skipped until GracePeriod has passed
			// since endTime. With the default 2 h, a phase that ended 30 min ago keeps its result.
			// An endTime still at DateTime.MinValue gives a huge span, so nothing is held.
			if (evalResult != true && HasGracePeriod)
			{
				var sinceFalse = DateTime.UtcNow.Subtract(endTime);
				if (sinceFalse < GracePeriod)
					return null;
			}

			if (evalResult == true)
			{
				var sinceTrue = DateTime.UtcNow.Subtract(startTime);
				// A true phase younger than DurationMin is kept without re-evaluating, e.g. at 10
				// min into the default 15 min minimum.
				if (HasDurationMin && sinceTrue < DurationMin)
					return null;

				// Past DurationMax the phase is cut off without evaluating. Setting endTime here
				// also starts the grace period on the next update.
				if (HasDurationMax && sinceTrue > DurationMax)
				{
					evalResult = false;
					endTime = DateTime.UtcNow;
					return null;
				}
			}

			var lastState = evalResult;
			// Cleared before evaluating so a throwing formula leaves null rather than the previous
			// value.
			evalResult = null;

			try
			{
				var f = new Formula(deviceManager, EvaluationFormula, Variables, new Dictionary<string, object> { { LastStateName, lastState } });
				evalResult = f.Eval(deviceManager);
			}
			catch
			{ }

			// Stamps transitions. Entering true sets startTime, and leaving true, to false or to
			// null after an error, sets endTime.
			if (lastState != true && evalResult == true)
				startTime = DateTime.UtcNow;
			if (lastState == true && evalResult != true)
				endTime = DateTime.UtcNow;

			return null;
		}


		public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
		{
			if (evalResult.HasValue)
			{
				// Only actions that target the requested device are returned; no match gives null
				// rather than an empty list.
				var actions = (evalResult == true ? TrueActions : FalseActions).Where(a => a.OutputDeviceIDs.Contains(affectedDevice.ID)).ToList();
				if (actions.Count > 0)
					return actions;
			}

			return null;
		}

	}
}
