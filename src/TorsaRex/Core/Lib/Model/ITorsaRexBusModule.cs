/*
 * Sends commands to a bus module: a configuration string or LED blinking.
 */
namespace TorsaRex.Core.Lib.Model
{
	public interface ITorsaRexBusModule
	{
		void SetConfiguration(string configuration,ChangeOrigin origin);
		/// <summary>
		/// Each command also carries the origin of the change.
		/// </summary>
		void BlinkLedFewTimes(ChangeOrigin origin);
		void StartBlinkingLed(ChangeOrigin origin);
		void StopBlinkingLed(ChangeOrigin origin);		
	}
}
