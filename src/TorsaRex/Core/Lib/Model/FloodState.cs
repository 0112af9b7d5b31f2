/*
 * Flood levels rising with severity, with NoFlood as the zero default.
 */
namespace TorsaRex.Core.Lib.Model
{
	public enum FloodState
	{
		NoFlood = 0,
		Detected = 1,
		Critical = 2,
	}
}
