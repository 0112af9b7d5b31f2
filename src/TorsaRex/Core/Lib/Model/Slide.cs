namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	///  Funkce pro mechanicke ovladani. Na zaluzie je to stoupnu a klouzani. 
	/// </summary>
	public interface Slide
	{
		/// <summary>
		/// Gets the start compensation.
		/// </summary>
		/// <returns>The start compensation.</returns>
		double GetStartCompensation ();
		[DeviceVariable("Level", ValueLogType.State)]
		double GetSlideLevel ();
		/// <summary>
		/// Not logged either; it reports whether the device is moving at the moment.
		/// </summary>
		bool IsWorking ();
		void SetSlideLevel (double level, ChangeOrigin origin);
	}
}
