/*
 * Weather conditions with numeric values, where Unknown is zero.
 */
namespace TorsaRex.Core.Lib.Model
{
	public enum WeatherCondition
	{
		Unknown = 0,
		Clear = 1,
		Cloudy = 2,
		Rain = 3,
		Snow = 4,
		Storm = 5,
		Fog = 6,
	}
}
