/*
 * Sensor contract with one pressure reading, logged under ValueLogType.Pressure.
 */
namespace TorsaRex.Core.Lib.Model
{
	public interface AtmosphericPressureSensor
	{
		[DeviceVariable("Pressure", ValueLogType.Pressure)]
		double GetPressure();
	}
}
