/*
 * Action that drives Switch devices, declared through ActionAttribute to affect the State value.
 * It sets a switch on, off or to the opposite state, and produces debug and localized
 * descriptions. Equality and hash look only at ActionType.
 */
using System.Linq;
using TorsaRex.Core.Lib.Model;
namespace TorsaRex.Core.Lib.IFTTT.Actions
{
    [Action(OutputDeviceTypes = new[] {typeof(Switch)}, AffectedValueLogTypes = new[] {ValueLogType.State})]
    public class SwitchAction : BaseAction
    {
        // Defaults to None (0) until set, and None makes Invoke do nothing, so the plain instance
        // from GetDefaultAction changes no state.
        public SwitchActionType ActionType { get; set; }
        public override string ToString()
        {
            return string.Format("SwitchAction {0}{1} {2}", ActionType, OneTimeOnly ? " once" : string.Empty,string.Join(",",OutputDeviceIDs));
        }
        public override string ToString(IPlatform platform, IDeviceManager deviceManager, string format)
        {
            if (format == FormatInfo)
            {
                // Info text names the device only when there is exactly one target and it still
                // resolves; otherwise it shows the target count.
                if (OutputDeviceIDs.Count == 1)
                {
                    var device = deviceManager.GetDevice(OutputDeviceIDs.FirstOrDefault());
                    if (device != null)
                    {
                        return device.Name;
                    }
                }

                return platform.GetString("smartrule_actiontext_device_count", OutputDeviceIDs.Count);
            }

            if (string.IsNullOrEmpty(format) || format == FormatMain)
            {
                if (ActionType == SwitchActionType.On)
                {
                    return platform.GetString("smartrule_actiontext_switch_on");
                }

                if (ActionType == SwitchActionType.Off)
                {
                    return platform.GetString("smartrule_actiontext_switch_off");
                }

                if (ActionType == SwitchActionType.Toggle)
                {
                    return platform.GetString("smartrule_actiontext_switch_toggle");
                }

                // None, or any value outside the enum, falls back to the plain name.
                return "SwitchAction";
            }

            return string.Empty;
        }

        protected override DeviceIcon GetDefaultIcon()
        {
            return DeviceIcon.PushButton;
        }

        public override void Invoke(Device device, ValueLogType[] allowedValueTypeChanges, ChangeOrigin origin)
        {
            // A null list allows every change; a list without State blocks this action.
            if (allowedValueTypeChanges != null && !allowedValueTypeChanges.Contains(ValueLogType.State))
            {
                return;
            }

            var sw = device as Switch;
            // Devices that are not switches, and null, are ignored because the as cast yields
            // null.
            if (sw != null)
            {
                // On and Off write only when the current state differs, so no redundant set is
                // issued; Toggle always writes the inverse.
                if (ActionType == SwitchActionType.On && !sw.GetSwitchState())
                {
                    sw.SetSwitchState(true, origin);
                }
                else if (ActionType == SwitchActionType.Off && sw.GetSwitchState())
                {
                    sw.SetSwitchState(false, origin);
                }
                else if (ActionType == SwitchActionType.Toggle)
                {
                    sw.SetSwitchState(!sw.GetSwitchState(), origin);
                }
            }
        }

        public override BaseAction CloneAction()
        {
            return new SwitchAction()
            {
                OneTimeOnly = OneTimeOnly,
                ActionType = ActionType
            };
        }

        public override bool ActionEquals(BaseAction other)
        {
            var otherSa = other as SwitchAction;
            if (otherSa == null)
            {
                return false;
            }

            // OneTimeOnly and the target IDs are not compared, matching the hash below.
            return this.ActionType == otherSa.ActionType;
        }

        public override int ActionGetHashCode()
        {
            return ActionType.GetHashCode();
        }

        public enum SwitchActionType
        {
            None = 0,
            On = 1,
            Off = 2,
            Toggle = 3,
        }
    }
}
