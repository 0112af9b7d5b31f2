/*
 * Action that sets the temperature on Thermostat and ConvectorThermostat devices and affects the
 * DesiredTemperature value. It writes its target temperature when the device's value differs and
 * describes itself for the UI. It compares and hashes by temperature only.
 */
using System.Linq;
using TorsaRex.Core.Lib.Model;
namespace TorsaRex.Core.Lib.IFTTT.Actions
{
    [Action(OutputDeviceTypes = new[] {typeof(Thermostat), typeof(ConvectorThermostat)}, AffectedValueLogTypes = new[] {ValueLogType.DesiredTemperature})]
    public class ThermostatAction : BaseAction
    {
        public double DesiredTemperature { get; set; }

        public ThermostatAction()
        {
            // New instances, including those from GetDefaultAction, start at 21, which ToString
            // shows in °C.
            DesiredTemperature = 21;
        }

        protected override DeviceIcon GetDefaultIcon()
        {
            return DeviceIcon.Thermostat;
        }

        public override void Invoke(Device device, ValueLogType[] allowedValueTypeChanges, ChangeOrigin origin)
        {
            // A null list allows every change; a non-null list lacking DesiredTemperature blocks
            // the action.
            if (allowedValueTypeChanges != null && !allowedValueTypeChanges.Contains(ValueLogType.DesiredTemperature))
            {
                return;
            }

            // The two thermostat types go through separate branches with the same logic; any other
            // or null device is left untouched.
            if (device != null && device is Thermostat)
            {
                var thermostat = (Thermostat)device;

                // Exact double comparison: 21.0 against 21.5 calls the setter, while 21.0 against
                // 21.0 does not.
                if (thermostat.GetDesiredTemperature() != DesiredTemperature)
                {
                    thermostat.SetTemperature(DesiredTemperature, origin);
                }
            }
            else if (device != null && device is ConvectorThermostat)
            {
                var thermostat = (ConvectorThermostat)device;

                if (thermostat.GetDesiredTemperature() != DesiredTemperature)
                {
                    thermostat.SetTemperature(DesiredTemperature, origin);
                }
            }
        }

        public override string ToString()
        {
            return string.Format("ThermostatAction {0}°C{1} {2}", DesiredTemperature, OneTimeOnly ? " once" : string.Empty, string.Join(",", OutputDeviceIDs));
        }

        public override string ToString(IPlatform platform, IDeviceManager deviceManager, string format)
        {
            if (format == FormatInfo)
            {
                if (OutputDeviceIDs.Count == 1)
                {
                    var device = deviceManager.GetDevice(OutputDeviceIDs.FirstOrDefault());
                    if (device != null)
                    {
                        return device.Name;
                    }
                }

                // Same info rule as SwitchAction: one resolvable device gives its name, otherwise
                // a count.
                return platform.GetString("smartrule_actiontext_device_count", OutputDeviceIDs.Count);
            }

            if (string.IsNullOrEmpty(format) || format == FormatMain)
            {
                // The temperature is passed as an argument to the localized template.
                return platform.GetString("smartrule_actiontext_thermostat_set", DesiredTemperature);
            }

            return string.Empty;
        }

        public override BaseAction CloneAction()
        {
            return new ThermostatAction()
            {
                OneTimeOnly = this.OneTimeOnly,
                DesiredTemperature = this.DesiredTemperature
            };
        }

        public override bool ActionEquals(BaseAction other)
        {
            var otherHa = other as ThermostatAction;
            if (otherHa == null)
            {
                return false;
            }

            // Exact equality on the temperature, matched by DesiredTemperature.GetHashCode below;
            // OneTimeOnly and the targets are ignored.
            return DesiredTemperature == otherHa.DesiredTemperature;
        }

        public override int ActionGetHashCode()
        {
            return DesiredTemperature.GetHashCode();
        }
    }
}
