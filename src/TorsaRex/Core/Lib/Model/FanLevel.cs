/*
 * Fan speeds from Off to Level3, plus Automatic as a separate mode.
 */
namespace TorsaRex.Core.Lib.Model
{
	public enum FanLevel
	{
		/// <summary>
		/// Automatic is -1, below Off, so a test such as level &gt; Off excludes it.
		/// </summary>
		Automatic = -1,
		Off = 0,
		Level1 = 1,
		Level2 = 2,
		Level3 = 3,
	}
}
