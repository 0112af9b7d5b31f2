namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	/// Open is true, logged as State.
	/// </summary>
	public interface WindowSensor
	{
		/// <summary>
		/// Gets the state of the window sensor (open / close).
		/// </summary>
		/// <returns>The window state.</returns>
		[DeviceVariable("IsOpen", ValueLogType.State)]
		bool GetWindowState ();
	}
}
