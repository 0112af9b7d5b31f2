namespace TorsaRex.Core.Lib.Model
{
	//Temperature sensor. Has humidity too.
	public interface TemperatureSensor
	{
		/// <summary>
		/// Gets the temperature.
		/// </summary>
		/// <returns>The temperature.</returns>
		[DeviceVariable("Temperature", ValueLogType.State)]
		double GetTemperature();
		/// <summary>
		/// Gets the humidity.
		/// </summary>
		/// <returns>The humidity.</returns>
		[DeviceVariable("Humidity", ValueLogType.Humidity)]
		int GetHumidity();
	}
}
