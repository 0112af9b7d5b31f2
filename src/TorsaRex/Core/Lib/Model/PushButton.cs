namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	/// The held state is logged, while clicks are actions with no stored value.
	/// </summary>
	public interface PushButton
	{
		/// <summary>
		/// Gets the button held.
		/// </summary>
		/// <returns>True if button is currently held by user.</returns>
		[DeviceVariable("HeldState", ValueLogType.ButtonHeldState)]
		bool GetButtonHeld ();
		/// <summary>
		/// Sets the current state of the button as pressed/unpressed.
		/// </summary>
		/// <param name="held">If set to <c>true</c> held.</param>
		void SetButtonHeld (bool held,ChangeOrigin origin);
		/// <summary>
		/// Performs the click action.
		/// </summary>
		/// <param name="kind">Kind.</param>
        /// <param name="origin">Origin.</param>
		void PerformClick (ClickKind kind, ChangeOrigin origin);
	}
}
