using System;

namespace TorsaRex.Core.Lib
{
	/// <summary>
	/// The controller's manager of plugins and devices.
	/// </summary>
	public class TorsaRexManager
	{
		/// <summary>
		/// Period of the clock device's State tick.
		/// </summary>
		public static TimeSpan UpdateIntervalClock = TimeSpan.FromMinutes(1);
	}
}
