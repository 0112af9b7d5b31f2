/*
 * Sensor contract with one CO2 reading, logged under ValueLogType.Co2.
 */
namespace TorsaRex.Core.Lib.Model
{
	public interface Co2Sensor
	{
		[DeviceVariable("Co2", ValueLogType.Co2)]
		double GetCo2();
	}
}
