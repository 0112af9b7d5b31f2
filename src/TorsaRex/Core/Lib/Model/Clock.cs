using System;
namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	/// The controller's clock: ticks State every UpdateIntervalClock, Startup once, and wakes rules up.
	/// </summary>
	public interface Clock
	{
		/// <summary>
		/// Minute counted from Monday 00:00 (0-10079).
		/// </summary>
		int GetMinuteInWeek();
		/// <summary>
		/// After the delay, raises a change of the given type whose value is the rule id's bits
		/// (BitConverter.Int64BitsToDouble).
		/// </summary>
		void ScheduleUpdateDelay(TimeSpan delay, ValueLogType type, long smartRuleId);
	}
}
