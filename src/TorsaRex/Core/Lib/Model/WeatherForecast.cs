using System;
namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	/// Only readings marked with DeviceVariable are logged; the time offset and the icon are not.
	/// </summary>
	public interface WeatherForecast
	{
		/// <summary>
		/// Gets the forecast time offset.
		/// </summary>
		/// <returns>The forecast time offset in hours</returns>
		int GetForecastTimeOffset ();
		/// <summary>
		/// Gets the weather icon.
		/// </summary>
		/// <returns>The weather icon.</returns>
		string GetWeatherIcon ();
		/// <summary>
		/// Gets the weather condition.
		/// </summary>
		/// <returns>The weather condition.</returns>
		[DeviceVariable("WeatherCondition", ValueLogType.WeatherCondition)]
		WeatherCondition GetWeatherCondition ();
		/// <summary>
		/// Gets the temperature.
		/// </summary>
		/// <returns>The temperature.</returns>
		[DeviceVariable("Temperature", ValueLogType.RealTemperature)]
		double GetTemperature ();
		/// <summary>
		/// Gets the pressure.
		/// </summary>
		/// <returns>The pressure.</returns>
		[DeviceVariable("Pressure", ValueLogType.Pressure)]
		double GetPressure ();
		/// <summary>
		/// Gets the humidity.
		/// </summary>
		/// <returns>The humidity.</returns>
		[DeviceVariable("Humidity", ValueLogType.Humidity)]
		double GetHumidity ();
		/// <summary>
		/// Gets the wind speed.
		/// </summary>
		/// <returns>The wind speed in KMh</returns>
		[DeviceVariable("WindSpeed", ValueLogType.WindSpeed)]
		double GetWindSpeed ();
		/// <summary>
		/// Gets the wind gust.
		/// </summary>
		/// <returns>The wind gust in kMh</returns>
		[DeviceVariable("WindGust", ValueLogType.WindGust)]
		double GetWindGust ();
		/// <summary>
		/// Gets the wind direction.
		/// </summary>
		/// <returns>The wind direction.</returns>
		[DeviceVariable("WindDirection", ValueLogType.WindDirection)]
		double GetWindDirection ();
		/// <summary>
		/// Gets the rain counter.
		/// </summary>
		/// <returns>The rain counter.</returns>
		[DeviceVariable("RainCounter", ValueLogType.RainCounter)]
		double GetRainCounter ();
		/// <summary>
		/// Gets the snow counter.
		/// </summary>
		/// <returns>The snow counter.</returns>
		[DeviceVariable("SnowCounter", ValueLogType.SnowCounter)]
		double GetSnowCounter ();
		/// <summary>
		/// Gets the cloudiness.
		/// </summary>
		/// <returns>The cloudiness.</returns>
		[DeviceVariable("Cloudiness", ValueLogType.Cloudiness)]
		double GetCloudiness ();
		/// <summary>
		/// Gets the forecast target time.
		/// </summary>
		/// <returns>The forecast target time.</returns>
		[DeviceVariable("ForecastTargetTime", ValueLogType.ForecastTargetTime)]
		DateTime GetForecastTargetTime ();
	}
}
