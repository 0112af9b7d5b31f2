namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	/// In this order in the app's alarm_state texts.
	/// </summary>
	public enum AlarmState
	{
		Disarmed = 0,
		Arming = 1,
		Armed = 2,
		Active = 3,
	}
}
