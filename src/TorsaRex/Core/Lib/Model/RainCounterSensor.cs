namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	/// A single rain reading logged as State.
	/// </summary>
	public interface RainCounterSensor
	{
		/// <summary>
		/// Gets the rain counter.
		/// </summary>
		/// <returns>The rain counter.</returns>
		[DeviceVariable("RainCounter", ValueLogType.State)]
		double GetRainCounter ();
	}
}
