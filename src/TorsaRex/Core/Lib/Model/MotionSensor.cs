namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	/// A single boolean reading logged as State.
	/// </summary>
	public interface MotionSensor
	{
		/// <summary>
		/// Gets the motion state.
		/// </summary>
		/// <returns>The motion state.</returns>
		[DeviceVariable("IsMotion", ValueLogType.State)]
		bool GetMotion ();
	}
}
