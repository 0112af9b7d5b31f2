namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	/// Reports smoke as a boolean logged as State.
	/// </summary>
	public interface SmokeSensor
	{
		/// <summary>
		/// Gets the state of the smoke.
		/// </summary>
		/// <returns>The smoke state.</returns>
		[DeviceVariable("IsSmoke", ValueLogType.State)]
		bool GetSmokeState ();
	}
}
