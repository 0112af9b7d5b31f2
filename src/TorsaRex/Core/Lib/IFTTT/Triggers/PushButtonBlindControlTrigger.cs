/*
 * Drives AdvancedBlinds from separate up and down button lists and does nothing unless all three
 * ID lists are non-empty. UpdateTriggerState only refreshes the blindsAreMoving flag, which the
 * next GetAction call then reads. GetAction answers a push with a stop command if that flag is
 * set. Otherwise it answers with a level of 0 or 1, or with a timed force command when the blind
 * already sits at that end.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using TorsaRex.Core.Lib.Astronomy;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib.IFTTT.Triggers
{
    /// <summary>
    /// Allows up/down commands to be sent via a button. Pushing 
    /// when the blind is moving will cause the blind to immediately stop
    /// moving. Pushing up moves the blind fully up, or forces it up for a
    /// while when it is already up. Pushing down moves the blind fully down,
    /// or forces it down for a while when it is already down.
    /// </summary>
    [Trigger]
    [TriggerIODeviceType(Type = typeof(AdvancedBlinds), OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(PushButton), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false, OfferToAdd = true)]

    public class PushButtonBlindControlTrigger : Trigger
    {
        public List<long> DownButtonIDs { get; set; }
        public List<long> UpButtonIDs { get; set; }
        public List<long> BlindIDs { get; set; }

        [JsonIgnore]
        public override int DefaultPriority { get { return 120; } }

        /// <summary>
        /// This flag is shared between the two methods and reflects the most recent
        /// UpdateTriggerState call.
        /// </summary>
        bool blindsAreMoving;
        public PushButtonBlindControlTrigger()
        {
            Icon = DeviceIcon.Blinds;
            DownButtonIDs = new List<long>();
            UpButtonIDs = new List<long>();
            BlindIDs = new List<long>();
        }

        [JsonIgnore]
        public override ICollection<long> OutputDeviceIDs { get { return BlindIDs; } }

        internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
        {
            // This guard matches the one in GetAction, so a half-configured trigger never acts.
            if (!BlindIDs.Any() || !UpButtonIDs.Any() || !DownButtonIDs.Any())
                return null;

            //Check if any blind is moving - in which case we will need to do an emergency stop
            blindsAreMoving = BlindIDs.Select(dn => deviceManager.GetDevice(dn) as AdvancedBlinds).Where(d => d != null).Any(d => d.GetIsMovingDownWithinRange() || d.GetIsMovingUpWithinRange());

            return null;
        }

        public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
        {
            // Only blinds listed in BlindIDs are controlled, even when the button is configured.
            if (!BlindIDs.Any() || !UpButtonIDs.Any() || !DownButtonIDs.Any() || !BlindIDs.Contains(affectedDevice.ID))
                return null;
            if (!UpButtonIDs.Contains(triggerDevice.ID) && !DownButtonIDs.Contains(triggerDevice.ID))
                return null;

            var blinds = affectedDevice as AdvancedBlinds;

            if (blindsAreMoving)
            {
                var actionStop = new BlindsAction();
                actionStop.AdvancedAction = BlindsAction.AdvancedCommand.Stop;
                return new List<BaseAction>() { actionStop };
            }


            // A button listed in both lists acts as an up button, because the up branch is tested
            // first.
            bool toUp = UpButtonIDs.Contains(triggerDevice.ID);
            bool toDown = DownButtonIDs.Contains(triggerDevice.ID);
            
            if (toUp)
            {
                // Level 0 is fully up here. Any higher level moves the blind to 0, while a blind
                // already at 0 gets a forced up command with a duration of 10000.
                if (blinds.GetBlindLevel() > 0)
                {
                    var action = new BlindsAction();
                    action.LevelAction = BlindsAction.LevelActionType.Set;
                    action.Position = 0;
                    return new List<BaseAction>() { action };
                }
                else
                {
                    var action = new BlindsAction();
                    action.AdvancedAction = BlindsAction.AdvancedCommand.ForceUpForTime;
                    action.AdvancedCommandDuration = 10000;
                    return new List<BaseAction>() { action };
                }
            }
            else if (toDown)
            {
                // Level 1 is fully down. Anything below it moves the blind to 1, and a blind
                // already at 1 gets a forced down command with a duration of 10000.
                if (blinds.GetBlindLevel() < 1)
                {
                    var action = new BlindsAction();
                    action.LevelAction = BlindsAction.LevelActionType.Set;
                    action.Position = 1;
                    return new List<BaseAction>() { action };
                }
                else
                {
                    var action = new BlindsAction();
                    action.AdvancedAction = BlindsAction.AdvancedCommand.ForceDownForTime;
                    action.AdvancedCommandDuration = 10000;
                    return new List<BaseAction>() { action };
                }
            }
            return null;
        }

        public override bool IsPassingOriginThrough()
        {
            return true;
        }
    }
}
