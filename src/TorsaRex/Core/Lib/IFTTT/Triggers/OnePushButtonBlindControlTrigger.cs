/*
 * Drives one AdvancedBlinds device from a single push button. UpdateTriggerState records whether
 * the blind is currently moving, and GetAction reads that record together with the blind's current
 * level and slope, so UpdateTriggerState must run first for each event. A long press starts a full
 * move up or down, or reverses the direction of the last long-press move. A short press stops a
 * moving blind, optionally nudges it away from an end position, or otherwise steps the slope in
 * 0.2 increments, bouncing between 0 and 1. The direction of long moves and the direction of slope
 * steps are kept in fields across presses.
 */
namespace TorsaRex.Core.Lib.IFTTT.Triggers
{
    using System;
    using System.Collections.Generic;
    using TorsaRex.Core.Lib.Astronomy;
    using TorsaRex.Core.Lib.Model;
    using TorsaRex.Core.Lib.IFTTT.Actions;
    using Newtonsoft.Json;

    [Trigger]
    [TriggerIODeviceType(typeof(AdvancedBlinds), OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(typeof(PushButton), ValueLogType.State, OnInput = true, OnOutput = false, OfferToAdd = true)]
    public class OnePushButtonBlindControlTrigger : Trigger
    {
        public OnePushButtonBlindControlTrigger()
        {
            Icon = DeviceIcon.Blinds;
        }

        public long? PushButtonId { get; set; }
        public long? BlindId { get; set; }
        /// <summary>
        /// Cached by UpdateTriggerState from the blind's moving-up or moving-down state.
        /// </summary>
        private bool blindsAreMoving = false;
        /// <summary>
        /// Remembers the direction of the last long-press move so that the next long press can
        /// reverse it; level 1 counts as down and 0 as up.
        /// </summary>
        private bool LastPositionMovementWasDown = false;
        /// <summary>
        /// Direction of the next slope step: true raises the slope toward 1, false lowers it toward
        /// 0.
        /// </summary>
        private bool AngleGoingDown = false;


        /// <summary>
        /// When set, a short press while the blind is at level 0 nudges it up for a fixed time
        /// instead of changing the slope.
        /// </summary>
        public bool ShortPressGoesSlightlyUpWhenOnTop { get; set; }
        public bool ShortPressGoesSlightlyDownWhenOnBottom { get; set; }

        [JsonIgnore]
        public override ICollection<long> OutputDeviceIDs
        {
            get
            {
                if (BlindId.HasValue)
                {
                    return new long[] { BlindId.Value };
                }
                return new long[0];
            }
        }

        [JsonIgnore]
        public override int DefaultPriority { get { return 120; } }

        internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
        {
            // Without both ids configured, the cached moving flag is left unchanged.
            if(!BlindId.HasValue || !PushButtonId.HasValue)
            {
                return null;
            }

            // The device is cast to AdvancedBlinds with as, so BlindId is expected to name an
            // AdvancedBlinds device.
            var blind = deviceManager.GetDevice(BlindId.Value) as AdvancedBlinds;
            this.blindsAreMoving = blind.GetIsMovingDownWithinRange() || blind.GetIsMovingUpWithinRange();
            return null;
        }

        public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
        {
            // Only the configured button acting on the configured blind produces an action.
            if(!BlindId.HasValue || !PushButtonId.HasValue || affectedDevice.ID != BlindId || triggerDevice.ID != PushButtonId.Value)
            {
                return null;
            }

            // The event value is truncated to an integer and read as a ClickKind.
            var pushButtonChangeKind = (ClickKind)(int)value;
            AdvancedBlinds blinds = affectedDevice as AdvancedBlinds;

            // Long Actions
            if(pushButtonChangeKind == ClickKind.Long)
            {
                // Starting to roll down
                if (!this.blindsAreMoving && blinds.GetBlindLevel() == 0)
                {
                    this.LastPositionMovementWasDown = true;
                    var action = new BlindsAction
                    {
                        LevelAction = BlindsAction.LevelActionType.Set,
                        Position = 1,
                    };
                    return new List<BaseAction>() { action };
                }
                // Starting to roll up
                if (!this.blindsAreMoving && blinds.GetBlindLevel() == 1)
                {
                    this.LastPositionMovementWasDown = false;
                    var action = new BlindsAction
                    {
                        LevelAction = BlindsAction.LevelActionType.Set,
                        Position = 0,
                    };
                    return new List<BaseAction>() { action };
                }
                // The blind is moving or sits between the ends, so the last long-press direction
                // is reversed: after a move down the blind is sent to 0, otherwise it is sent to
                // 1.
                if (this.LastPositionMovementWasDown)
                {
                    this.LastPositionMovementWasDown = false;
                    var action = new BlindsAction
                    {
                        LevelAction = BlindsAction.LevelActionType.Set,
                        Position = 0,
                    };
                    return new List<BaseAction>() { action };
                }
                else
                {
                    this.LastPositionMovementWasDown = true;
                    var action = new BlindsAction
                    {
                        LevelAction = BlindsAction.LevelActionType.Set,
                        Position = 1,
                    };
                    return new List<BaseAction>() { action };
                }
            }

            // Short Action
            if (pushButtonChangeKind == ClickKind.Normal)
            {
                // Stop what we are doing
                if (this.blindsAreMoving)
                {
                    var action = new BlindsAction
                    {
                        AdvancedAction = BlindsAction.AdvancedCommand.Stop
                    };
                    return new List<BaseAction>() { action };
                }

                // Going slightly up since we are at the top
                if(this.ShortPressGoesSlightlyUpWhenOnTop && blinds.GetBlindLevel() == 0)
                {
                    var action = new BlindsAction
                    {
                        AdvancedAction = BlindsAction.AdvancedCommand.ForceUpForTime,
                        AdvancedCommandDuration = 800,
                    };
                    return new List<BaseAction>() { action };
                }

                // Going slightly down since we are at the bottom
                if (this.ShortPressGoesSlightlyDownWhenOnBottom && blinds.GetBlindLevel() == 1)
                {
                    var action = new BlindsAction
                    {
                        AdvancedAction = BlindsAction.AdvancedCommand.ForceDownForTime,
                        AdvancedCommandDuration = 800,
                    };
                    return new List<BaseAction>() { action };
                }

                // Adjust Slope
                var slopeLevel = blinds.GetSlopeLevel();
                // The direction flips first if the slope already sits at the end it is heading
                // toward, for example 1.0 while raising gives 0.8 on this press.
                if (AngleGoingDown)
                {
                    if (slopeLevel >= 0.99)
                    {
                        AngleGoingDown = false;
                    }
                }
                else
                {
                    if(slopeLevel <= 0.01)
                    {
                        AngleGoingDown = true;
                    }
                }

                if (AngleGoingDown)
                {
                    slopeLevel += 0.2;
                    if(slopeLevel >= 0.99)
                    {
                        slopeLevel = 1;
                        AngleGoingDown = false;
                    }
                }
                else
                {
                    slopeLevel -= 0.2;
                    if (slopeLevel <= 0.01)
                    {
                        slopeLevel = 0;
                        AngleGoingDown = true;
                    }
                }

                var action2 = new BlindsAction
                {
                    LevelAction = BlindsAction.LevelActionType.NoAction,
                    SlopeAction = BlindsAction.SlopeActionType.Set,
                    Slope = slopeLevel,
                };
                return new List<BaseAction>() { action2 };
            }

            // No Action
            return null;
        }

        public override bool IsPassingOriginThrough()
        {
            return true;
        }
    }
}
