/*
 * Reads a weather station's values: temperature, humidity, rain, wind, sunshine and brightness.
 * Each attribute gives the variable's name and its log type.
 */
namespace TorsaRex.Core.Lib.Model
{
	public interface WeatherSensor
	{
		/// <summary>
		/// Temperature is logged as State, while the other readings use dedicated log types.
		/// </summary>
		[DeviceVariable("Temperature", ValueLogType.State)]
		double GetTemperature();
		[DeviceVariable("Humidity", ValueLogType.Humidity)]
		int GetHumidity();
		[DeviceVariable("IsRaining", ValueLogType.Raining)]
		bool GetRaining();
		[DeviceVariable("RainCounter", ValueLogType.RainCounter)]
		double GetRainCounter();
		[DeviceVariable("WindSpeed", ValueLogType.WindSpeed)]
		double GetWindSpeed();
		/// <summary>
		/// Wind direction and its range come back as whole numbers here.
		/// </summary>
		[DeviceVariable("WindDirection", ValueLogType.WindDirection)]
		int GetWindDirection();
		[DeviceVariable("WindDirectionRange", ValueLogType.WindDirectionRange)]
		int GetWindDirectionRange();
		[DeviceVariable("SunshineDuration", ValueLogType.SunshineDuration)]
		int GetSunshineDuration();
		[DeviceVariable("Brightness", ValueLogType.Brightness)]
		double GetBrightness();
	}
}
