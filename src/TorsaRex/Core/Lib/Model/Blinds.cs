/*
 * Level and slope are logged device variables, and SetLevels sets both in one call. Slope range
 * and start compensation can be read but not set through this contract.
 */
namespace TorsaRex.Core.Lib.Model
{
	/// <summary>
	/// Levels run from 0 (up, open) to 1 (down).
	/// </summary>
	public interface Blinds
	{
		[DeviceVariable("Level", ValueLogType.State)]
		double GetBlindLevel();
		[DeviceVariable("SlopeLevel", ValueLogType.BlindsSlope)]
		double GetSlopeLevel();
		double GetSlopeRange();
		double GetStartCompensation();
		void SetBlindLevel(double level, ChangeOrigin origin);
		void SetSlopeLevel(double slope, ChangeOrigin origin);
		void SetLevels(double level, double slope, ChangeOrigin origin);
	}
}
