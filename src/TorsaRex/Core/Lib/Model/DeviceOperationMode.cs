namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	/// Kept as the device's OperationMode value; a device with no such value reads Automatic.
	/// </summary>
	public enum DeviceOperationMode
	{
		Automatic = 0,
		Manual = 1,
		ManualOnly = 2,
	}
}
