namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	/// The app's own reach of the cloud, sent where a CoreStatus is read: ApiOk is CoreStatus.Ok.
	/// </summary>
	public enum DeviceConnectionStatus
	{
		ApiOk = 0,
		ApiNetworkError = 1,
	}
}
