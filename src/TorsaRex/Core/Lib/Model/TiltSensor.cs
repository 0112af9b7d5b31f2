/*
 * Reports whether the device is tilted, logged as a boolean state.
 */
namespace TorsaRex.Core.Lib.Model
{
	public interface TiltSensor
	{
		[DeviceVariable("IsTilted", ValueLogType.State)]
		bool GetTiltState();
	}
}
