namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	/// Who asked for a change. Manual and App are a person; SmartRule is a rule's action; ByTime
	/// is a clock tick, which the rule engine does not evaluate as a change.
	/// </summary>
	public enum ChangeOrigin
	{
		Manual = 0,
		App = 1,
		SmartRule = 2,
		ByTime = 3,
	}
}
