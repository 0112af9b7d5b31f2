namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	/// Ordered: anything above IsReady means the controller is down. Ok is 0, as the raw status
	/// values the app sends (0 online, 1 offline) expect.
	/// </summary>
	public enum CoreStatus
	{
		Ok = 0,
		IsReady = 1,
		NeverInitialized = 2,
	}
}
