namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	/// Wind meter with brightness sensor.
	/// </summary>
	public interface WindSpeedAndBrightnessSensor
	{
		/// <summary>
		/// Gets the wind speed.
		/// </summary>
		/// <returns>The wind speed.</returns>
		[DeviceVariable("WindSpeed", ValueLogType.WindSpeed)]
		double GetWindSpeed();
		/// <summary>
		/// Shares the Brightness log name with other sensor interfaces.
		/// </summary>
		[DeviceVariable("Brightness", ValueLogType.Brightness)]
		double GetBrightness();
	}
}
