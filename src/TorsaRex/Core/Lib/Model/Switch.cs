namespace TorsaRex.Core.Lib.Model
{
	//Switch electrical functionality
	public interface Switch
	{
		/// <summary>
		/// Gets the switch state. The state means Off (0) /On(1).
		/// </summary>
		/// <returns>The switch state.</returns>
		[DeviceVariable("State", ValueLogType.State)]
		bool GetSwitchState();
		/// <summary>
		/// Sets the switch state.
		/// </summary>
		/// <param name="state">State of a switch - True is On, False is OFF.</param>
		void SetSwitchState(bool state,ChangeOrigin origin);
	}
}
