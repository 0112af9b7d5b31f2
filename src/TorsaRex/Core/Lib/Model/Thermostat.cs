namespace TorsaRex.Core.Lib.Model
{
	//Thermostat. Reads temperature and desired temperature.
	public interface Thermostat
	{
		//Read temperature in Celsius.
		[DeviceVariable("Temperature", ValueLogType.RealTemperature)]
		double GetTemperature();
		//Desired temperature. Can be manual.
		[DeviceVariable("DesiredTemperature", ValueLogType.DesiredTemperature)]
		double GetDesiredTemperature();
		//Humidity in percent
		[DeviceVariable("Humidity", ValueLogType.Humidity)]
		int GetHumidity();
		//How many times the valve is opened in percent
		[DeviceVariable("ValveState", ValueLogType.ValveState)]
		int GetValveState();
		//Sets the desired temperature.
		void SetTemperature(double temperature, ChangeOrigin origin);
	}
}
