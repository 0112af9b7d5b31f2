/*
 * Blinds, slides and advanced blinds are driven toward a target level and slat slope, and the
 * action is rendered as localized rule text. Invoke first works out from allowedValueTypeChanges
 * whether it may change state, slope or both. An AdvancedBlinds with an advanced command gets only
 * that command. A Blinds or Slide is moved only when its current value is further from the target
 * than a tolerance. GetAffectedValueLogTypes narrows the base result to what the configured modes
 * change, and CloneAction, ActionEquals and ActionGetHashCode carry the same six settings.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib.IFTTT.Actions
{
	[Action(OutputDeviceTypes = new[] { typeof(Blinds), typeof(Slide), typeof(AdvancedBlinds) },
		AffectedValueLogTypes = new[] { ValueLogType.State, ValueLogType.BlindsSlope })]
	public class BlindsAction : BaseAction
	{
		public enum LevelActionType
		{
			Set,
			NoAction
		}

		public enum SlopeActionType
		{
			KeepOriginal,
			Set,
			NoAction,
			/// <summary>
			/// NA drops BlindsSlope from GetAffectedValueLogTypes; in Invoke and in the rule text
			/// it behaves like NoAction.
			/// </summary>
			NA
		}

		public enum AdvancedCommand
		{
			NA,
			ForceUpForTime,
			ForceDownForTime,
			ForceUpIndefinetelyStart,
			ForceUpIndefinetelyStop,
			ForceDownIndefinetelyStart,
			ForceDownIndefinetelyStop,
			Stop
		}

		public AdvancedCommand AdvancedAction { get; set; }
		// Used only by ForceUpForTime and ForceDownForTime; the other advanced commands ignore it.
		public ushort AdvancedCommandDuration { get; set; }

		public LevelActionType LevelAction { get; set; }
		// Fraction of the full range: 0.35 is shown as 35 % by ToString and as iPos 35 in the
		// localized text.
		public double Position { get; set; }

		public SlopeActionType SlopeAction { get; set; }
		public double Slope { get; set; }

		// By default only the level moves and the slope is left alone; AdvancedAction keeps its
		// default NA, its first member, so the ordinary level path is used.
		public BlindsAction()
		{
			LevelAction = LevelActionType.Set;
			SlopeAction = SlopeActionType.NoAction;
		}

		public override string ToString()
		{
			return string.Format("BlindsAction {0} {1:P} {2} {3:P}{4} {5} {6}",
				LevelAction, Position, SlopeAction, Slope, OneTimeOnly ? " once" : string.Empty, AdvancedAction,
				string.Join(",", OutputDeviceIDs));
		}

		public override string ToString(IPlatform platform, IDeviceManager deviceManager, string format)
		{
			// The device name is used only when exactly one ID resolves to a device; an unresolved
			// single ID also falls back to the count text.
			if (format == BaseAction.FormatInfo)
			{
				// Single device
				if (OutputDeviceIDs.Count == 1)
				{
					Device device = deviceManager.GetDevice(OutputDeviceIDs.FirstOrDefault());
					if (device != null)
						return device.Name;
				}

				// Multiple devices
				return platform.GetString("smartrule_actiontext_device_count", OutputDeviceIDs.Count);
			}
			
			if(string.IsNullOrEmpty(format) || format == BaseAction.FormatMain)
			{
				// Math.Round rounds halves to even: a Position of 0.125 gives 12.5 and then iPos
				// 12.
				int iPos = (int)System.Math.Round(Position * 100);
				int iSlope = (int)System.Math.Round(Slope * 100);

				// Every LevelAction/SlopeAction pair is matched below, so the "BlindsAction"
				// fallback is reached only for values outside the declared enum members.
				if(LevelAction == LevelActionType.NoAction && SlopeAction == SlopeActionType.KeepOriginal)
					return platform.GetString("smartrule_actiontext_blinds_nopos_keepangle");

				if (LevelAction == LevelActionType.NoAction && SlopeAction == SlopeActionType.Set)
					return platform.GetString("smartrule_actiontext_blinds_nopos_setangle", iSlope);

				if (LevelAction == LevelActionType.NoAction)
				{
					if (SlopeAction == SlopeActionType.NoAction || SlopeAction == SlopeActionType.NA)
						return platform.GetString("smartrule_actiontext_blinds_nopos_noangle");
				}

				// -----------------------------------
				// Position changes or no action

				if (LevelAction == LevelActionType.Set && SlopeAction == SlopeActionType.KeepOriginal)
					return platform.GetString("smartrule_actiontext_blinds_keepangle", iPos);

				if (LevelAction == LevelActionType.Set && SlopeAction == SlopeActionType.Set)
					return platform.GetString("smartrule_actiontext_blinds_setangle", iPos, iSlope);

				if (LevelAction == LevelActionType.Set)
				{
					if (SlopeAction == SlopeActionType.NoAction || SlopeAction == SlopeActionType.NA)
						return platform.GetString("smartrule_actiontext_blinds_noangle", iPos);
				}

				return "BlindsAction";
			}
 
			return string.Empty;
		}

		protected override DeviceIcon GetDefaultIcon()
		{
			return DeviceIcon.Blinds;
		}

		// For PC: there would be a precision problem in comparison, so there is some epsilon
		public const double SlopeEpsilon = 0.05;
		// The Blinds level tolerance is (slope range + start compensation) × 1.12; with range 0.05
		// and compensation 0.02 it is 0.0784, so moving from 0.50 to 0.55 is not treated as a
		// level change.
		public const double LevelEpsilonRatio = 1.12;

		public override void Invoke(Device device, ValueLogType[] allowedValueTypeChanges, ChangeOrigin origin)
		{
			// A null filter allows every value type.
			bool isState = allowedValueTypeChanges == null || allowedValueTypeChanges.Contains(ValueLogType.State);
			bool isSlope = allowedValueTypeChanges == null || allowedValueTypeChanges.Contains(ValueLogType.BlindsSlope);

			if(!isState && !isSlope)
				return;

			if (device is AdvancedBlinds && AdvancedAction != AdvancedCommand.NA)
			{
				// An advanced command runs only when both State and BlindsSlope may change;
				// otherwise the method returns without falling back to the level path.
				if (!isState || !isSlope)
					return;

				var advancedBlinds = device as AdvancedBlinds;
				switch (AdvancedAction)
				{
					case AdvancedCommand.Stop:
						advancedBlinds.Stop(origin);
						return;

					case AdvancedCommand.ForceDownForTime:
						advancedBlinds.ForceDownForTime(AdvancedCommandDuration, origin);
						return;

					case AdvancedCommand.ForceUpForTime:
						advancedBlinds.ForceUpForTime(AdvancedCommandDuration, origin);
						return;

					case AdvancedCommand.ForceDownIndefinetelyStart:
						advancedBlinds.ForceDownIndefinetelyStart(origin);
						return;

					case AdvancedCommand.ForceDownIndefinetelyStop:
						advancedBlinds.ForceDownIndefinetelyStop(origin);
						return;

					case AdvancedCommand.ForceUpIndefinetelyStart:
						advancedBlinds.ForceUpIndefinetelyStart(origin);
						return;

					case AdvancedCommand.ForceUpIndefinetelyStop:
						advancedBlinds.ForceUpIndefinetelyStop(origin);
						return;
				}
			}
			
			// Beyond the tolerance the level is set and the slope is handled as follows: the
			// current slope is kept for KeepOriginal or when slope is not allowed, Slope is used
			// for Set, and only the level is set otherwise. Within the tolerance, or with no level
			// change allowed, only the slope may change, and only when it differs by more than
			// SlopeEpsilon (current 0.40, target 0.43 does nothing).
			if (device is Blinds)
			{
				var blinds = (Blinds) device;

				// Check if actions come from "pos and angle" or "pos only" action
				// If the blinds can have angle, "pos and angle" action is used
				if (isState && LevelAction == LevelActionType.Set && System.Math.Abs(blinds.GetBlindLevel() - Position) > (blinds.GetSlopeRange() + blinds.GetStartCompensation()) * LevelEpsilonRatio)
				{
					// Set level
					if (SlopeAction == SlopeActionType.KeepOriginal || !isSlope)
						blinds.SetLevels(Position, blinds.GetSlopeLevel(), origin);
					else
						if (SlopeAction == SlopeActionType.Set)
							blinds.SetLevels(Position, Slope, origin);
						else
							blinds.SetBlindLevel(Position, origin);
				}
				else
				{
					// Set slope
					if (isSlope && SlopeAction == SlopeActionType.Set && System.Math.Abs(blinds.GetSlopeLevel() - Slope) > SlopeEpsilon)
						blinds.SetSlopeLevel(Slope, origin);
				}
			}
			else
				if (device is Slide)
				{
					// A slide has no slope, so only the level is compared, against start
					// compensation × 1.12.
					var slide = (Slide)device;

					// Set slide level
					if (isState && LevelAction == LevelActionType.Set && System.Math.Abs(slide.GetSlideLevel() - Position) > slide.GetStartCompensation() * LevelEpsilonRatio)
						slide.SetSlideLevel(Position, origin);
				}
		}

		// With an advanced command the base set is kept whole. Otherwise NA removes BlindsSlope,
		// and a NoAction level with any slope mode but Set removes both State and BlindsSlope.
		public override IEnumerable<ValueLogType> GetAffectedValueLogTypes()
		{
			IEnumerable<ValueLogType> affectedValueLogTypes = base.GetAffectedValueLogTypes();

			if (AdvancedAction != AdvancedCommand.NA)
				return affectedValueLogTypes;

			if (SlopeAction == SlopeActionType.NA)
				affectedValueLogTypes = affectedValueLogTypes.Except(new[] { ValueLogType.BlindsSlope });

			if (LevelAction == LevelActionType.NoAction && (SlopeAction == SlopeActionType.NA || SlopeAction == SlopeActionType.NoAction || SlopeAction == SlopeActionType.KeepOriginal))
				affectedValueLogTypes = affectedValueLogTypes.Except(new[] { ValueLogType.State, ValueLogType.BlindsSlope });

			return affectedValueLogTypes;
		}

		public override BaseAction CloneAction()
		{
			return new BlindsAction
			{
				OneTimeOnly = OneTimeOnly,
				LevelAction = LevelAction,
				Position = Position,
				SlopeAction = SlopeAction,
				Slope = Slope,
				AdvancedAction = AdvancedAction,
				AdvancedCommandDuration = AdvancedCommandDuration
			};
		}

		public override bool ActionEquals(BaseAction other)
		{
			var action = other as BlindsAction;

			if (action == null)
				return false;

			// Doubles are compared exactly; the same six fields feed ActionGetHashCode, so equal
			// actions hash alike.
			return LevelAction == action.LevelAction
			       && Position == action.Position
			       && SlopeAction == action.SlopeAction
			       && Slope == action.Slope
                   && AdvancedAction == action.AdvancedAction
				   && AdvancedCommandDuration == action.AdvancedCommandDuration;
		}

		public override int ActionGetHashCode()
		{
			return HashHelper.GetHashCode(
				LevelAction
				, Position
				, SlopeAction
				, Slope
                , AdvancedAction
				, AdvancedCommandDuration
			);
		}
	}
}
