/*
 * On/off band controller driving switches from a thermostat's temperature. UpdateTriggerState
 * flips desiredSwitchState only when the current temperature leaves a band of plus or minus
 * Hysteresis around the desired temperature. GetAction then sends On or Off to each switch in
 * DeviceIDs. In heating mode, a TemperatureSensor input reaching MaxTemperature sets
 * isOverheating, which forces Off. Only desiredSwitchState is persisted; isOverheating is
 * recomputed on each accepted update.
 */
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

using TorsaRex.Core.Lib.Astronomy;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib.IFTTT.Triggers
{
    [Trigger]
    [TriggerIODeviceType(Type = typeof(Thermostat), ValueTypeOnInput = ValueLogType.DesiredTemperature, OnInput = true, OnOutput = false, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(Thermostat), ValueTypeOnInput = ValueLogType.RealTemperature,    OnInput = true, OnOutput = false, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(Switch), OnInput = false, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(TemperatureSensor), ValueTypeOnInput = ValueLogType.State, OnInput = true, OnOutput = false)]
    public class HysteresisControlTrigger : Trigger
    {
        public const int TempLow           = 10;
        public const int TempHigh          = 45;
        public const int                    HysteresisHigh = 10;

        /// <summary>
        /// True means the output switches should be on, in both heating and cooling mode.
        /// </summary>
        private bool desiredSwitchState;

        /// <summary>
        /// Set only by UpdateTriggerState. Early returns leave it at its previous value.
        /// </summary>
        private bool isOverheating;

        public double MaxTemperature { get; set; }

        public HashSet<long> DeviceIDs { get; set; }

        public double Hysteresis { get; set; }

        public bool DoubleHysteresisWhenAway { get; set; }

        public bool CoolingMode { get; set; }

        /// <summary>
        /// Default initialization.
        /// </summary>
        public HysteresisControlTrigger()
        {
            this.Icon              = DeviceIcon.PidController;
            this.MaxTemperature    = 32;
            this.Hysteresis        = 0.5;
            this.DeviceIDs         = new HashSet<long>();
        }

        [JsonIgnore]
        public override ICollection<long> OutputDeviceIDs
        {
            get
            {
                return this.DeviceIDs;
            }
        }

        [JsonIgnore]
        public override int DefaultPriority { get { return 107; } }

        public override Dictionary<string, object> SaveState()
        {
            return new Dictionary<string, object>()
                   {
                       { "desiredSwitchState", desiredSwitchState }
                   };
        }

        public override void RestoreState(Dictionary<string, object> state)
        {
            this.desiredSwitchState = (bool)state["desiredSwitchState"];
        }

        internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
        {
            //Retrieve input device
            var thermostat = InputDeviceIDs.Select((id) => deviceManager.GetDevice(id) as Thermostat).Where((dev) => dev != null).FirstOrDefault();

            // The update is skipped when there are no outputs, when there is no Thermostat among
            // the inputs, or when the event's device is not an input.
            if (this.DeviceIDs.Count == 0 || thermostat == null || !InputDeviceIDs.Contains(triggerEvent.Device.ID))
            {
                return null; //no input or output
            }

            // True when any TemperatureSensor input reads at or above MaxTemperature (default 32).
            // It is always false in cooling mode.
            this.isOverheating = !this.CoolingMode && //Do not check when cooling mode
                InputDeviceIDs
                    .Select(id => deviceManager.GetDevice(id) as TemperatureSensor)
                    .Where((dev) => dev != null)
                    .Any((dev) => dev.GetTemperature() >= this.MaxTemperature);

            // While overheating, the band state is frozen and GetAction sends Off.
            if (this.isOverheating)
            {
                return null;
            }

            double currentValue = thermostat.GetTemperature(), targetValue = thermostat.GetDesiredTemperature();
            var    hysteresis   = this.Hysteresis;

            if (this.DoubleHysteresisWhenAway)
            {
                // The first device whose Model is "AwayMode" is used, provided it is a Switch.
                // When it is on, the band doubles, for example from 0.5 to 1.0.
                var awayMode = deviceManager.Devices.FirstOrDefault((d) => d.Model == "AwayMode") as Switch;

                if (awayMode != null && awayMode.GetSwitchState())
                {
                    hysteresis *= 2;
                }
            }

            // In heating mode with target 21 and hysteresis 0.5, the switch turns on below 20.5
            // and off above 21.5. With CoolingMode the comparisons swap roles, so the switch turns
            // on above 21.5 and off below 20.5.
            if ((this.desiredSwitchState == this.CoolingMode && currentValue < targetValue - hysteresis) ||
                (this.desiredSwitchState != this.CoolingMode && currentValue > targetValue + hysteresis))
            {
                this.desiredSwitchState = !this.desiredSwitchState;
            }

            return null;
        }

        public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
        {
            if (!this.DeviceIDs.Contains(affectedDevice.ID) || !(affectedDevice is Switch))
            {
                return null;
            }

            // Off when overheating or when the band logic wants off; otherwise On.
            var action = new SwitchAction { ActionType = this.isOverheating || (this.desiredSwitchState == false) ? SwitchAction.SwitchActionType.Off : SwitchAction.SwitchActionType.On };

            action.OutputDeviceIDs.Add(affectedDevice.ID);

            return new List<BaseAction> { action };
        }
    }
}
