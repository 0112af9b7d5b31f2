/*
 * Takes one message at a time, tagged with a LogLevel severity.
 */
namespace TorsaRex.Core.Lib.Model
{
	public interface ILogger
	{
		void Log(LogLevel level, string msg);
	}
}
