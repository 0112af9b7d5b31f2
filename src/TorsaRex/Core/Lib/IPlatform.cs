namespace TorsaRex.Core.Lib
{
	/// <summary>
	/// What the core needs from the program it runs in: texts by resource key, formatted with args.
	/// </summary>
	public interface IPlatform
	{
		string GetString(string id, params object[] args);
	}
}
