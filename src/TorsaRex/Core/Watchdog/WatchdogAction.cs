/*
 * Enum of three actions, Start, Stop and Reset, with default values 0, 1 and 2.
 */
namespace TorsaRex.Core.Watchdog
{
	public enum WatchdogAction
	{
		Start,
		Stop,
		Reset,
	}
}
