/*
 * Base of the rule actions. It holds the target device IDs and the OneTimeOnly flag, derives an
 * icon from the targets, and reads affected value types from each subclass's ActionAttribute. It
 * also maps a device interface name to a default action. Subclasses supply Invoke, localized text,
 * cloning and a content equality with a matching hash.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TorsaRex.Core.Lib.Model;
namespace TorsaRex.Core.Lib.IFTTT.Actions
{
    public abstract class BaseAction
    {
        public static readonly string AllDevices = "all";
        /// <summary>
        /// Format keys for ToString(platform, deviceManager, format); the switch and thermostat
        /// actions return an empty string for any other non-empty format.
        /// </summary>
        public const string FormatMain = "main";
        public const string FormatInfo = "info";

        /// <summary>
        /// IDs of the devices the action targets. The set starts empty, and ActionGroup overrides
        /// it with the union of its children's IDs.
        /// </summary>
        public virtual HashSet<long> OutputDeviceIDs { get; private set; }

        /// <summary>
        /// True iff the requested action should not be retriggered (if value is still the same).
        /// </summary>
        public bool OneTimeOnly { get; set; }

        public BaseAction()
        {
            OutputDeviceIDs = new HashSet<long>();
            OneTimeOnly = false;
        }

        public DeviceIcon GetIcon(IDeviceManager deviceManager)
        {
            if (OutputDeviceIDs.Count == 0)
            {
                return GetDefaultIcon();
            }

            // isValid records whether any ID still resolves to a device; IDs that resolve to
            // nothing are skipped.
            bool isValid = false;
            DeviceIcon result = DeviceIcon.Unknown;
            foreach (var id in OutputDeviceIDs)
            {
                var device = deviceManager.GetDevice(id);
                if (device != null)
                {
                    isValid = true;

                    // Unknown acts as "not set yet", so a device whose icon is Unknown is
                    // effectively skipped. Icons Unknown then Thermostat yield Thermostat, while
                    // PushButton then Thermostat fall back to the default.
                    if (result == DeviceIcon.Unknown)
                    {
                        result = device.Icon;
                    }
                    else
                    {
                        if (result != device.Icon)
                        {
                            return GetDefaultIcon();
                        }
                    }
                }
            }

            if (!isValid)
            {
                return GetDefaultIcon();
            }

            return result;
        }

        protected virtual DeviceIcon GetDefaultIcon()
        {
            return DeviceIcon.Unknown;
        }

        public virtual void Invoke(Device device, ValueLogType[] allowedValueTypeChanges, ChangeOrigin origin)
        {
        }

        public virtual IEnumerable<ValueLogType> GetAffectedValueLogTypes()
        {
            // Reads the ActionAttribute declared on the concrete type itself (inherit false). A
            // type without one gets null here; ActionGroup, which has none, overrides this method.
            return GetActionAttribute().AffectedValueLogTypes;
        }

        private ActionAttribute GetActionAttribute()
        {
            return (ActionAttribute)GetType().GetCustomAttributes(typeof(ActionAttribute), false).FirstOrDefault();
        }

        public static BaseAction GetDefaultAction(string intrface)
        {
            // Matching uses the short type name, so intrface must be "Switch" rather than a
            // namespaced name; any name not listed returns null.
            if (intrface == typeof(HueBulb).Name)
            {
                return new HueAction();
            }
            if (intrface == typeof(Dimmer).Name)
            {
                return new DimmerAction();
            }
            if (intrface == typeof(Switch).Name)
            {
                return new SwitchAction();
            }
            if (intrface == typeof(Thermostat).Name || intrface == typeof(ConvectorThermostat).Name)
            {
                return new ThermostatAction();
            }
            if (intrface == typeof(Blinds).Name || intrface == typeof(AdvancedBlinds).Name)
            {
                return new BlindsAction()
                {
                    LevelAction = BlindsAction.LevelActionType.NoAction,
                };
            }
            // Slide reuses BlindsAction, with the slope also set to NA.
            if (intrface == typeof(Slide).Name)
            {
                return new BlindsAction()
                {
                    LevelAction = BlindsAction.LevelActionType.NoAction,
                    SlopeAction = BlindsAction.SlopeActionType.NA,
                };
            }
            if (intrface == typeof(PushButton).Name)
            {
                return new PushButtonAction();
            }
            return null;
        }

        public abstract string ToString(IPlatform platform, IDeviceManager deviceManager, string format);

        public abstract BaseAction CloneAction();

        /// <summary>
        /// ActionEquals and ActionGetHashCode compare action content and must agree. Actions that
        /// are ActionEquals must return the same ActionGetHashCode, which ActionGroup relies on
        /// when combining child hashes.
        /// </summary>
        public abstract bool ActionEquals(BaseAction other);
        public abstract int ActionGetHashCode();
    }
}
