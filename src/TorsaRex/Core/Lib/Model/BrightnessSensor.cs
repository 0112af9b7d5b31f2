/*
 * Sensor contract with one brightness reading, logged as the device's State.
 */
namespace TorsaRex.Core.Lib.Model
{
	public interface BrightnessSensor
	{
		[DeviceVariable("Brightness", ValueLogType.State)]
		double GetBrightness();
	}
}
