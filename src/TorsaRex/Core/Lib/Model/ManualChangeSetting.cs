/*
 * Manual change modes use 0 or negatives, so positive values match no name.
 */
namespace TorsaRex.Core.Lib.Model
{
	public enum ManualChangeSetting
	{
		Disabled = 0,
		Forever = -1,
		TillNextChange = -2,
		ValueSet = -3,
	}
}
