namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	/// A plain on/off reading logged as State.
	/// </summary>
	public interface GenericSensor
	{
		/// <summary>
		/// Gets the state of the simple sensor.
		/// </summary>
		/// <returns>The sensor state.</returns>
		[DeviceVariable("SensorState", ValueLogType.State)]
		bool GetSensorState();
	}
}
