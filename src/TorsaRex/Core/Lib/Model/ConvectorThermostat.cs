namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	/// A thermostat with a fan: the thermostat screen shows its fan controls.
	/// </summary>
	public interface ConvectorThermostat : Thermostat
	{
		[DeviceVariable("DesiredTemperature", ValueLogType.DesiredTemperature)]
		new double GetDesiredTemperature();
		new void SetTemperature(double temperature, ChangeOrigin origin);
	}
}
