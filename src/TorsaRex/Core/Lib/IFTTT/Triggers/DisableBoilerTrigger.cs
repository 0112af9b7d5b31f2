using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

using TorsaRex.Core.Lib.Astronomy;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib.IFTTT.Triggers
{
    /// <summary>
    /// Trigger that sends an action to turn off boiler when there is no heating demand.
    /// </summary>
    [Trigger]
    [TriggerIODeviceType(Type = typeof(Thermostat), ValueTypeOnInput = ValueLogType.ValveState, OnInput = true, OnOutput = false, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(Switch), OnInput = false, OnOutput = true, OfferToAdd = true)]
    public class DisableBoilerTrigger : Trigger
    {
        #region Parameters

        /// <summary>
        /// Reads and writes the single slot of targetIdList, which the constructor seeds with 0, so
        /// the list always holds exactly one ID.
        /// </summary>
        public long TargetDeviceID
        {
            get
            {
                return this.targetIdList[0];
            }

            set
            {
                this.targetIdList[0] = value;
            }
        }

        /// <summary>
        /// Thermostat valve state reference. If all observed thermostat's valve state are bellow or equal to ValveState, then the action will be generated.
        /// </summary>
        public int ValveState { get; set; }
        #endregion

        /// <summary>
        /// Computed in UpdateTriggerState and consumed in GetAction, so the update must run before
        /// actions are requested.
        /// </summary>
        private bool turnOff;

        /// <summary>
        /// The list holding the target device ID.
        /// </summary>
        private readonly List<long> targetIdList;

        /// <summary>
        /// Default initialization.
        /// </summary>
        public DisableBoilerTrigger()
        {
            this.Icon         = DeviceIcon.DisableBoiler;
            this.targetIdList = new List<long>(1) { 0 };
            this.ValveState   = 10;
        }


        /// <summary>
        /// Returns the backing list itself, so the exposed collection always matches
        /// TargetDeviceID.
        /// </summary>
        [JsonIgnore]
        public override ICollection<long> OutputDeviceIDs
        {
            get
            {
                return this.targetIdList;
            }
        }

        [JsonIgnore]
        public override int DefaultPriority { get { return 125; } }

        /// <summary>
        /// Retrieves all observed thermostat from device manager and checks the valve state. If all values are equal or bellow ValveState, then the action to turn off
        /// boiler can be generated.
        /// </summary>
        internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
        {
            // Thermostats reporting -1 are skipped, and so are missing or non-thermostat IDs. If
            // none remain, All returns true on the empty set and the boiler is turned off.
            turnOff = InputDeviceIDs
                .Select(id => deviceManager.GetDevice(id) as Thermostat)
                .Where(d => d != null && d.GetValveState() != -1)
                .All(d => d.GetValveState() <= ValveState);

            return null;
        }
        
        /// <summary>
        /// Provides a switch off action when there is no heating demand.
        /// </summary>
        /// 
        /// <param name="affectedDevice">Device contained inside output device IDs array.</param>
        /// 
        /// <returns>List containing one action that can turn off boiler.</returns>
        public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
        {
            // All three conditions must hold; otherwise no action is produced and the boiler is
            // left as it is.
            if (this.turnOff && affectedDevice.ID == this.TargetDeviceID && affectedDevice is Switch)
            {
                var action = new SwitchAction { ActionType = SwitchAction.SwitchActionType.Off };

                action.OutputDeviceIDs.Add(this.TargetDeviceID);
                return new List<BaseAction>(1) { action };
            }
             
            return null;
        }
    }
}
