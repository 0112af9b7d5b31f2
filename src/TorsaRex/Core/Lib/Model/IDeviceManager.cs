/*
 * Looks up devices: all of them, one by id, or the clock device.
 */
using System.Collections.Generic;

namespace TorsaRex.Core.Lib.Model
{
	public interface IDeviceManager
	{
		IEnumerable<Device> Devices { get; }
		Device GetDevice(long id);
		Device GetClockDevice();
	}
}
