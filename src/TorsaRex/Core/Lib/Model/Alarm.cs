/*
 * Alarm device contract: mode, state and active-device count are logged variables, and the setters
 * record the origin of each change.
 */
namespace TorsaRex.Core.Lib.Model
{
	public interface Alarm
	{
		[DeviceVariable("AlarmMode", ValueLogType.AlarmMode)]
		AlarmMode GetAlarmMode();
		[DeviceVariable("AlarmState", ValueLogType.AlarmState)]
		AlarmState GetAlarmState();
		[DeviceVariable("ActiveDevicesCount", ValueLogType.AlarmActiveDeviceCount)]
		int GetActiveDevicesCount();
		void SetAlarmState(AlarmState state, ChangeOrigin origin);
		void SetActiveDevicesCount(int count, ChangeOrigin origin);
	}
}
