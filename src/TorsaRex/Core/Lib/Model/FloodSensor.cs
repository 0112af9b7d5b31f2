/*
 * Exposes one flood reading as a FloodState, logged as a state variable.
 */
namespace TorsaRex.Core.Lib.Model
{
	public interface FloodSensor
	{
		[DeviceVariable("FloodState", ValueLogType.State)]
		FloodState GetFloodState();
	}
}
