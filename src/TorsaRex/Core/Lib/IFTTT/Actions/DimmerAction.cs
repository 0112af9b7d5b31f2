/*
 * Sets, clears or toggles a Dimmer's level and renders the action as localized rule text. It
 * reuses SwitchAction's On/Off/Toggle types, with DimLevel as a 0–1 fraction that is the On target
 * and the level Toggle restores from 0. Invoke does nothing unless State changes are allowed or
 * the filter is null.
 */
using System.Linq;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib.IFTTT.Actions
{
	[Action(OutputDeviceTypes = new[] { typeof(Dimmer) },
		AffectedValueLogTypes = new[] { ValueLogType.State })]
	public class DimmerAction : BaseAction
	{
		public SwitchAction.SwitchActionType ActionType { get; set; }
		public double DimLevel { get; set; }

		public DimmerAction()
		{
			// The default level 1 is shown as 100 in the rule text.
			DimLevel = 1;
		}

		public override string ToString()
		{
			return string.Format("DimmerAction {0}{1} {2:P} {3}",
				ActionType, OneTimeOnly ? " once" : string.Empty, DimLevel,
				string.Join(",", OutputDeviceIDs));
		}

		public override string ToString(IPlatform platform, IDeviceManager deviceManager, string format)
		{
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
				// The cast truncates rather than rounds: 0.297 gives 29.7 and then 29.
				int iLevel = (int)(DimLevel * 100);

				if (ActionType == SwitchAction.SwitchActionType.On)
					return platform.GetString("smartrule_actiontext_dimmer_set", iLevel);
				if (ActionType == SwitchAction.SwitchActionType.Off)
					return platform.GetString("smartrule_actiontext_dimmer_off");
				if (ActionType == SwitchAction.SwitchActionType.Toggle)
					return platform.GetString("smartrule_actiontext_dimmer_toggle", iLevel);

				return "DimmerAction";
			}
			
			return string.Empty;
		}

		protected override DeviceIcon GetDefaultIcon()
		{
			return DeviceIcon.Dimmer;
		}

		public override void Invoke(Device device, ValueLogType[] allowedValueTypeChanges, ChangeOrigin origin)
		{
			if(allowedValueTypeChanges != null && !allowedValueTypeChanges.Contains(ValueLogType.State))
				return;

			var dimmer = device as Dimmer;

			if (dimmer != null)
			{
				// On and Off write only when the exact level differs, while Toggle always writes;
				// a dimmer at 0.4 goes to 0, and one at 0 goes to DimLevel.
				if (ActionType == SwitchAction.SwitchActionType.On && dimmer.GetDimLevel() != DimLevel)
					dimmer.SetDimLevel(DimLevel, origin);
				else
					if (ActionType == SwitchAction.SwitchActionType.Off && dimmer.GetDimLevel() != 0)
						dimmer.SetDimLevel(0, origin);
					else
						if (ActionType == SwitchAction.SwitchActionType.Toggle)
							dimmer.SetDimLevel(dimmer.GetDimLevel() != 0 ? 0 : DimLevel, origin);
			}
		}

		public override BaseAction CloneAction()
		{
			return new DimmerAction
			{
				OneTimeOnly = OneTimeOnly,
				DimLevel = DimLevel,
				ActionType = ActionType
			};
		}

		public override bool ActionEquals(BaseAction other)
		{
			var action = other as DimmerAction;

			if (action == null)
				return false;

			return ActionType == action.ActionType
			       && DimLevel == action.DimLevel;
		}

		public override int ActionGetHashCode()
		{
			// Hashes the same two fields ActionEquals compares.
			return HashHelper.GetHashCode(ActionType, DimLevel);
		}
	}
}
