/*
 * Cycles through a list of light-scene actions using push buttons. A press with value 1 on a Next
 * button moves currentIndex forward, and a press on a Prev button moves it back, wrapping at both
 * ends. GetAction then returns the current scene's action when it targets the affected device. The
 * index is persisted through SaveState and RestoreState.
 */
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

using TorsaRex.Core.Lib.Astronomy;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib.IFTTT.Triggers
{
    /// <summary>
    /// Evaluates light scene sequence.
    /// </summary>
    [Trigger]
    [TriggerIODeviceType(Type = typeof(PushButton), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = true, OfferToAdd = true)]
    public class LightSceneSequenceTrigger : Trigger
    {
        /// <summary>
        /// Write-only. Each assignment appends the ID to NextButtonIds if it is not already there.
        /// </summary>
        public long NextButtonId
        {
            set
            {
                if (!this.NextButtonIds.Contains(value))
                {
                    this.NextButtonIds.Add(value);
                }
            }
        }

        /// <summary>
        /// Write-only. Each assignment appends the ID to PrevButtonIds if it is not already there.
        /// </summary>
        public long PrevButtonId
        {
            set
            {
                if (!this.PrevButtonIds.Contains(value))
                {
                    this.PrevButtonIds.Add(value);
                }
            }

        }

        /// <summary>
        /// Collection of device IDs of push buttons.
        /// </summary>
        public List<long> NextButtonIds { get; set; }

        public List<long> PrevButtonIds { get; set; }

        /// <summary>
        /// Collection of actions defining the light scenes.
        /// </summary>
        public List<BaseAction> LightSceneActions { get; set; }

        /// <summary>
        /// Index of the current scene in LightSceneActions, kept in range by the wrap in
        /// UpdateTriggerState.
        /// </summary>
        private int currentIndex;

        [JsonIgnore]
        public override ICollection<long> OutputDeviceIDs
        {
            get
            {
                // The union of every scene's output devices, without duplicates.
                return this.LightSceneActions.SelectMany((a) => a.OutputDeviceIDs).Distinct().ToList();
            }
        }

        [JsonIgnore]
        public override int DefaultPriority { get { return 85; } }

        /// <summary>
        /// A single-slot list reused for every GetAction result. Each call overwrites the slot, so
        /// a list returned earlier then shows the newer action.
        /// </summary>
        private readonly List<BaseAction> dummyActionList;

        /// <summary>
        /// Default initialization.
        /// </summary>
        public LightSceneSequenceTrigger()
        {
            this.Icon               = DeviceIcon.LightSceneSequence;
            this.NextButtonIds      = new List<long>(0);
            this.PrevButtonIds      = new List<long>(0);
            this.LightSceneActions  = new List<BaseAction>();
            this.currentIndex       = 0;
            this.dummyActionList    = new List<BaseAction>(1) { null };

        }

        /// <summary>
        /// Version 2 when either button list holds two or more IDs.
        /// </summary>
        public override int GetActualVersion()
        {
            if (NextButtonIds.Count < 2 && PrevButtonIds.Count < 2)
            {
                return 1;
            }

            return 2;
        }

        public override Dictionary<string, object> SaveState()
        {
            // Stored as a long, which is the type RestoreState unboxes.
            return new Dictionary<string, object>
                   {
                       { "currentIndex", (long)this.currentIndex }
                   };
        }

        public override void RestoreState(Dictionary<string, object> state)
        {
            // Clamped so a shorter scene list cannot leave the index past the end. For example, a
            // saved 4 with 3 scenes becomes 2.
            this.currentIndex = System.Math.Min((int)(long)state["currentIndex"], this.LightSceneActions.Count - 1);
        }

        internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
        {
            // Only a value of 1 counts as a press. A button listed as both Next and Prev counts as
            // Next.
            if (this.LightSceneActions.Count > 0 && (int)triggerEvent.ValueLog.Value == 1)
            {
                if (this.NextButtonIds.Contains(triggerEvent.Device.ID))
                {
                    this.currentIndex++;
                }
                else if (this.PrevButtonIds.Contains(triggerEvent.Device.ID))
                {
                    this.currentIndex--;
                }

                // Wraps around. With 3 scenes, Next from index 2 gives 0 and Prev from index 0
                // gives 2.
                if (this.currentIndex >= this.LightSceneActions.Count)
                {
                    this.currentIndex = 0;
                }
                else if (this.currentIndex < 0)
                {
                    this.currentIndex = this.LightSceneActions.Count - 1;
                }
            }

            return null;
        }

        public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
        {
            // A value of 0 is ignored, and the event must come from one of the input devices.
            if (this.LightSceneActions.Count == 0 || value == 0 || !this.InputDeviceIDs.Contains(triggerDevice.ID))
            {
                return null;
            }

            // Uses the index chosen by the most recent UpdateTriggerState.
            var action = this.LightSceneActions[this.currentIndex];

            if (!action.OutputDeviceIDs.Contains(affectedDevice.ID))
            {
                return null;
            }

            dummyActionList[0] = action;
            return this.dummyActionList;
        }

        public override bool IsPassingOriginThrough()
        {
            return true;
        }
    }
}
