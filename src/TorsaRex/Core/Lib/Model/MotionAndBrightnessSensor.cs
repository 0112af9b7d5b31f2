/*
 * Pairs a motion flag with a brightness reading, each under its own log type.
 */
namespace TorsaRex.Core.Lib.Model
{
	public interface MotionAndBrightnessSensor
	{
		[DeviceVariable("IsMotion", ValueLogType.State)]
		bool GetMotion ();
		[DeviceVariable("Brightness", ValueLogType.Brightness)]
		double GetBrightness ();
	}
}
