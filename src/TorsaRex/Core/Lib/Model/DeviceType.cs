/*
 * Classifies devices by kind, with Unknown as the zero default.
 */
namespace TorsaRex.Core.Lib.Model
{
	public enum DeviceType
	{
		Unknown = 0,
		Regular = 1,
		Group = 2,
		SmartRule = 3,
		Invisible = 4,
		Ignore = 5,
	}
}
