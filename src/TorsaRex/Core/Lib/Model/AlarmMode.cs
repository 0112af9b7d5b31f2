/*
 * Alarm modes, read through Alarm.GetAlarmMode and logged as AlarmMode values.
 */
namespace TorsaRex.Core.Lib.Model
{
	public enum AlarmMode
	{
		Home = 0,
		Away = 1,
		Night = 2,
	}
}
