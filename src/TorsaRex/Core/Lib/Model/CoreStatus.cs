namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	/// Ordered: anything above IsReady means the controller is down. Ok and IsReady are 0, as the raw
	/// status values the app sends (0 online, 1 offline, DeviceConnectionStatus) expect.
	/// </summary>
	public enum CoreStatus
	{
		Ok = 0,
		IsReady = 0,
		NeverInitialized = 2,
	}
}
