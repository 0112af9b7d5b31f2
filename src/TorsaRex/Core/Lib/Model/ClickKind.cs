namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	/// A push button's State value is the click kind: 0 no click, 1 a click, 2 a long push.
	/// </summary>
	public enum ClickKind
	{
		None = 0,
		Normal = 1,
		Long = 2,
	}
}
