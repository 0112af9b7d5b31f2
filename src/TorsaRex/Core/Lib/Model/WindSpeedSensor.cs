/*
 * Reports wind speed alone, logged as State rather than as WindSpeed.
 */
namespace TorsaRex.Core.Lib.Model
{
	public interface WindSpeedSensor
	{
		[DeviceVariable("WindSpeed", ValueLogType.State)]
		double GetWindSpeed();
	}
}
