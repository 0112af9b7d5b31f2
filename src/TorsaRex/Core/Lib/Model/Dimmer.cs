namespace TorsaRex.Core.Lib.Model
{
	//Dimm functionality.
	public interface Dimmer
	{
		/// <summary>
		/// Gets the level of dimmed light.
		/// </summary>
		/// <returns>The dim level.</returns>
		[DeviceVariable("Level", ValueLogType.State)]
		double GetDimLevel();
		/// <summary>
		/// Sets the level of diming the light.
		/// </summary>
		/// <param name="dim">Level from 0-1.</param>
		/// <param name="origin">Requested by</param>
		void SetDimLevel(double dim,ChangeOrigin origin);
	}
}
