namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	/// Not a Thermostat: ThermostatAction tells the two apart.
	/// </summary>
	public interface ConvectorThermostat
	{
		[DeviceVariable("DesiredTemperature", ValueLogType.DesiredTemperature)]
		double GetDesiredTemperature();
		void SetTemperature(double temperature, ChangeOrigin origin);
	}
}
