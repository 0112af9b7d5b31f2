/*
 * Reacts to state changes of an input alarm and returns actions for a given affected device. The
 * actions come from the armed group or the disarmed group, chosen by the alarm's current state.
 * `UpdateTriggerState` records whether the event being evaluated is this alarm's state change, and
 * `GetAction` reads that flag. The flag decides whether actions marked one-time-only may run, so
 * the update must come before the action query.
 */
using TorsaRex.Core.Lib.Astronomy;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace TorsaRex.Core.Lib.IFTTT.Triggers
{
  [Trigger]
  [TriggerIODeviceType(Type = typeof(Alarm), ValueTypeOnInput = ValueLogType.AlarmState, OnInput = true, OnOutput = false, OfferToAdd = true)]
  [TriggerIODeviceType(Type = typeof(Device), OnInput = false, OnOutput = true)]
  public class AlarmStateTrigger : Trigger
  {
    /// <summary>
    /// Holds the result for the latest evaluated event only; it stays false until the first event.
    /// </summary>
    private bool alarmToggledNow = false;

    /// <summary>
    /// Recomputed on each access as the distinct outputs of both groups, and left out of JSON
    /// because it is derived.
    /// </summary>
    [JsonIgnore]
    public override ICollection<long> OutputDeviceIDs 
    { get { return new ActionGroup[] { ArmedActions, DisarmedActions }.SelectMany(group => group.ChildActions).SelectMany(action => action.OutputDeviceIDs).Distinct().ToList(); } }

    public ActionGroup ArmedActions { get; set; }
    public ActionGroup DisarmedActions { get; set; }

    [JsonIgnore]
    public override int DefaultPriority { get { return 40; } }

    public AlarmStateTrigger()
    {
      this.Icon = DeviceIcon.Alarm;
      this.ArmedActions = new ActionGroup();
      this.DisarmedActions = new ActionGroup();
    }

    internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
    {
      // Any other event, such as a different device or value type, resets the flag to false.
      // Returning null means the update itself yields no actions.
      alarmToggledNow = triggerEvent.Device is Alarm && triggerEvent.ValueLog.Type == ValueLogType.AlarmState && InputDeviceIDs.Contains(triggerEvent.Device.ID);
      return null;
    }

    public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
    {
      // Uses the first input ID that resolves to an `Alarm`.
      Alarm alarm = InputDeviceIDs.Select(id => deviceManager.GetDevice(id)).OfType<Alarm>().FirstOrDefault();
      if (alarm == null)
        return null;

      IEnumerable<BaseAction> validActions;
      AlarmState state = alarm.GetAlarmState();
      // Both `Active` and `Armed` count as armed; every other state selects the disarmed group.
      if (state == AlarmState.Active || state == AlarmState.Armed)
        validActions = ArmedActions.ChildActions.Where(a => a.OutputDeviceIDs.Contains(affectedDevice.ID));
      else
        validActions = DisarmedActions.ChildActions.Where(a => a.OutputDeviceIDs.Contains(affectedDevice.ID));

      // A one-time-only action is dropped when the flag is false, for example on a re-evaluation
      // after some other event reset it.
      validActions = validActions.Where(a => !a.OneTimeOnly || alarmToggledNow);

      // Returns null rather than an empty list when nothing matches.
      if (!validActions.Any())
        return null;

      return validActions.ToList();
    }
  }
}
