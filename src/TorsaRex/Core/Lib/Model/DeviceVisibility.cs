/*
 * Visibility bits that combine; the named sets are unions of the single flags.
 */
using System;
namespace TorsaRex.Core.Lib.Model
{
	[Flags]
	public enum DeviceVisibility
	{
		Hidden = 0,
		FlagAllDevices = 1,
		FlagInsertToDashboard = 2,
		Unimportant = 4,
		Admin = 8,
		/// <summary>
		/// Standard is 5, which is FlagAllDevices (1) plus Unimportant (4).
		/// </summary>
		Standard = 5,
		DashboardDefault = 7,
		AdminOnly = 13,
	}
}
