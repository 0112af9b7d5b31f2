/*
 * Clicks a PushButton with a normal or long click and renders the action as localized rule text.
 * The constructor makes the action one-time by default. ActionType None leaves the button
 * untouched in Invoke and gets the generic fallback text. Equality and hashing look only at
 * ActionType.
 */
using System.Linq;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib.IFTTT.Actions
{
	[Action(OutputDeviceTypes = new [] { typeof(PushButton) },
		AffectedValueLogTypes = new[] { ValueLogType.State })]
	public class PushButtonAction : BaseAction
	{
		public enum PushButtonActionType
		{
			None, // this is default - in case, that button is used for launching the rule
			Click,
			LongClick
		}
		public PushButtonActionType ActionType { get; set; }

		public PushButtonAction()
		{
			OneTimeOnly = true; // push buttons are not saved in iftt rules, but in scenarios; there isn't any situation, when pushbutton can be part of rule and taken persistent
		}

		public override string ToString()
		{
			return string.Format("PushButtonAction {0}{1} {2}",
				ActionType, OneTimeOnly ? " once" : string.Empty,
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
			
			if (string.IsNullOrEmpty(format) || format == BaseAction.FormatMain)
			{
				// None matches neither check and gets the "PushButtonAction" fallback.
				if (ActionType == PushButtonActionType.Click)
					return platform.GetString("smartrule_actiontext_pushbutton_click");
				if (ActionType == PushButtonActionType.LongClick)
					return platform.GetString("smartrule_actiontext_pushbutton_longclick");

				return "PushButtonAction";
			}

			return string.Empty;
		}

		protected override DeviceIcon GetDefaultIcon()
		{
			return DeviceIcon.PushButton;
		}

		public override void Invoke(Device device, ValueLogType[] allowedValueTypeChanges, ChangeOrigin origin)
		{
			// A null filter allows the click; a filter without State blocks it.
			if (allowedValueTypeChanges != null && !allowedValueTypeChanges.Contains(ValueLogType.State))
				return;

			var button = device as PushButton;

			if (button != null)
			{
				// None performs no click.
				if (ActionType == PushButtonActionType.Click)
					button.PerformClick(ClickKind.Normal, origin);
				else
					if (ActionType == PushButtonActionType.LongClick)
						button.PerformClick(ClickKind.Long, origin);
			}
		}

		public override BaseAction CloneAction()
		{
			return new PushButtonAction
			{
				OneTimeOnly = OneTimeOnly,
				ActionType = ActionType
			};
		}

		public override bool ActionEquals(BaseAction other)
		{
			var action = other as PushButtonAction;

			if (action == null)
				return false;

			return ActionType == action.ActionType;
		}

		public override int ActionGetHashCode()
		{
			// Uses only ActionType, the one field ActionEquals compares.
			return ActionType.GetHashCode();
		}
	}
}
