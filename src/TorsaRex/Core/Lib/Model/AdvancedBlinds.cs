namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	/// Blinds with their own motor commands; durations are in milliseconds.
	/// </summary>
	public interface AdvancedBlinds : Blinds
	{
		bool GetIsMovingUpWithinRange();
		bool GetIsMovingDownWithinRange();
		void Stop(ChangeOrigin origin);
		void ForceUpForTime(ushort duration, ChangeOrigin origin);
		void ForceDownForTime(ushort duration, ChangeOrigin origin);
		void ForceUpIndefinetelyStart(ChangeOrigin origin);
		void ForceUpIndefinetelyStop(ChangeOrigin origin);
		void ForceDownIndefinetelyStart(ChangeOrigin origin);
		void ForceDownIndefinetelyStop(ChangeOrigin origin);
	}
}
