namespace TorsaRex.Core.Lib.IFTTT.Triggers
{
	/// <summary>
	/// Sent as an int in AlarmMessage ("a"); Cancel stops the alarm on the phone.
	/// </summary>
	public enum AlarmMessageAction
	{
		Cancel = 0,
		Arming = 1,
		PhaseActivated = 2,
	}

	public enum PidMode
	{
		Heating = 0,
		Cooling = 1,
	}

	/// <summary>
	/// How the app's editor shows a week schedule; stored in rules JSON.
	/// </summary>
	public enum WeekScheduleInputMode
	{
		Full = 0,
		Simple = 1,
		WorkdaysWeekends = 2,
		// The schedule editor's names for one day and every day.
		SingleDay = Simple,
		Hourly = Full,
	}

	public enum WeekScheduleInputZoom
	{
		Condensed = 1,
		Easy = Condensed,
		Medium = 2,
		Detailed = 3,
	}
}
