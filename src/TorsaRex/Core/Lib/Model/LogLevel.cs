/*
 * Severities rise with the number, from Verbose at 0 to Error at 3.
 */
namespace TorsaRex.Core.Lib.Model
{
	public enum LogLevel
	{
		Verbose = 0,
		Info = 1,
		Warning = 2,
		Error = 3,
	}
}
