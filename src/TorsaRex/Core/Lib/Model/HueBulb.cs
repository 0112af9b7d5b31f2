namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	/// Each getter's attribute gives its log name and value category; Color and HueDegrees are
	/// logged under different categories.
	/// </summary>
	public interface HueBulb
	{
		/// <summary>
		/// Gets the state of the bulb switch. False is no light.
		/// </summary>
		/// <returns>True state if light is not off.</returns>
		[DeviceVariable("State", ValueLogType.State)]
		bool GetSwitchState ();
		/// <summary>
		/// Sets the state of the bulb switch. False is no light.
		/// </summary>
		/// <param name="state">If set to <c>true</c> state.</param>
		void SetSwitchState (bool state, ChangeOrigin origin);
		/// <summary>
		/// Gets the hue value.
		/// </summary>
		/// <returns>The hue value. 0xRRGGBB</returns>
		[DeviceVariable("Color", ValueLogType.HueValue)]
		int GetHueValue ();
		/// <summary>
		/// Sets the hue value.
		/// </summary>
		/// <param name="hueState">Hue state. 0xRRGGBB</param>
		void SetHueValue (int hueState, ChangeOrigin origin);
        /// <summary>
        /// Sets the hue value and the state at once.
        /// </summary>
        /// <param name="hueState">Hue state.</param>
        /// <param name="bulbState">Bulb state.</param>
        /// <param name="origin">Origin of change.</param>
        void SetHueValueAndState (int hueState, bool bulbState, ChangeOrigin origin);
        /// <summary>
		/// Gets the hue degrees.
		/// </summary>
		/// <returns>The hue degrees.</returns>
		[DeviceVariable("HueDegrees", ValueLogType.HueDegrees)]
		double GetHueDegrees ();
		/// <summary>
		/// Gets the saturation.
		/// </summary>
		/// <returns>The saturation. (0-1)</returns>
		[DeviceVariable("Saturation", ValueLogType.Saturation)]
		double GetSaturation ();
		/// <summary>
		/// Gets the brightness.
		/// </summary>
		/// <returns>The brightness.</returns>
		[DeviceVariable("Brightness", ValueLogType.Brightness)]
		double GetBrightness ();
	}
}
