namespace TorsaRex.Core.Lib.Model
{
	public enum DeviceStatus
	{
		/// <summary>
		/// Zero is the default value, so an uninitialised status reads as OK.
		/// </summary>
		OK = 0,
		BatteryLow = 1,
		BatteryCritical = 2,
		Damaged = 3,
		CommunicationError = 4,
		UnknownError = 5,
		AuthorizationError = 6,
		ConfigurationError = 7,
		Pending = 8,
		NotPaired = 9,
		/// <summary>
		/// Thresholds, not states: a status below them is a working device.
		/// </summary>
		Error = Damaged,
		NotWorking = Damaged,
	}
}
