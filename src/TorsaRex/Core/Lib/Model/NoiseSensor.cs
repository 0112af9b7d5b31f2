namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	/// An integer percentage from 0 to 100.
	/// </summary>
	public interface NoiseSensor
	{
		/// <summary>
		/// Gets the noise level.
		/// </summary>
		/// <returns>The noise level in percent (0-100).</returns>
		[DeviceVariable("Noise", ValueLogType.State)]
		int GetNoise ();
	}
}
