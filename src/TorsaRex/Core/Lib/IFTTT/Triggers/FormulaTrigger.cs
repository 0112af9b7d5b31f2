/*
 * Evaluates a user-written formula over device values and sends the numeric result to output
 * devices. UpdateTriggerState computes the formula and stores the result in evalResult. GetAction
 * later reads that stored result and builds one action for the affected device. The kind of action
 * depends on the property named in each output variable and on the device's class. The previous
 * result is passed back into the formula under the name LastState, and SaveState/RestoreState
 * persist it. When evaluation fails, the result stays NaN and GetAction returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

using TorsaRex.Core.Lib.Astronomy;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.Model;

namespace TorsaRex.Core.Lib.IFTTT.Triggers
{
    /// <summary>
    /// Evaluates formula with values of selected variables.
    /// Dispatches an action to selected devices with the value of the formula.
    /// </summary>
    [Trigger]
    [TriggerIODeviceType(Type = typeof(Thermostat), OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(AdvancedBlinds), OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(Blinds), OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(Slide), OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(Switch), OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(Dimmer), OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(HueBulb), OnInput = true, OnOutput = true, OfferToAdd = true)]
    [TriggerIODeviceType(Type = typeof(Device), OnInput = true, OnOutput = false, OfferToAdd = true)]
    public class FormulaTrigger : Trigger
    {
        /// <summary>
        /// Name under which the previous result is handed to the formula, so a formula can refer to
        /// its own last output.
        /// </summary>
        public const string LastStateName = "LastState";

        /// <summary>
        /// Input variables passed to the Formula constructor on every evaluation.
        /// </summary>
        public List<DeviceVariable> Variables { get; set; }

        /// <summary>
        /// Each entry pairs a device ID with a property name. Several entries may name the same
        /// device. GetAction visits all of them for that device, and only the Hue, Saturation and
        /// Brightness branches merge into one shared action; every other branch replaces it.
        /// </summary>
        public List<DeviceVariable> OutputVariables { get; set; }

        /// <summary>
        /// Formula text, empty by default. Any exception while building or evaluating it is
        /// swallowed in UpdateTriggerState.
        /// </summary>
        public string EvaluationFormula { get; set; }

        /// <summary>
        /// Result of the last evaluation, or NaN if it failed. It holds the field default 0 until
        /// the first update or a restore.
        /// </summary>
        private double evalResult; 

        [JsonIgnore]
        public override ICollection<long> OutputDeviceIDs
        {
            get
            {
                // Distinct makes a device with several output variables appear once. A new list is
                // built on each read, so changing the returned collection does not change
                // OutputVariables.
                return this.OutputVariables.Select(a => a.ID).Distinct().ToList();
            }
        }

        [JsonIgnore]
        public override int DefaultPriority { get { return 92; } }

        public FormulaTrigger()
        {
            this.Icon            = DeviceIcon.Formula;
            this.OutputVariables = new List<DeviceVariable>();
            this.Variables       = new List<DeviceVariable>();
            this.EvaluationFormula = string.Empty;
        }

        /// <summary>
        /// Persists the last result, so LastState still has a value after the state is restored.
        /// </summary>
        public override Dictionary<string, object> SaveState()
        {
            return new Dictionary<string, object>
                   {
                       { "evalResult", evalResult }
                   };
        }

        /// <summary>
        /// Expects the entry to unbox as a double, as written by SaveState.
        /// </summary>
        public override void RestoreState(Dictionary<string, object> state)
        {
           evalResult = (double)state["evalResult"];
        }

        /// <summary>
        /// Any nonzero result counts as true, because double.Epsilon is the smallest positive
        /// double. For example, 0.3 gives true and 0 gives false. NaN also gives false, because the
        /// comparison with NaN is false.
        /// </summary>
        private bool IsEvaluatedTrue(double value)
        {
            return Math.Abs(value) > double.Epsilon;
        }

        /// <summary>
        /// NaN is the marker UpdateTriggerState leaves behind when evaluation throws.
        /// </summary>
        private bool IsEvalValid(double value)
        {
            return !double.IsNaN(value);
        }


        internal override List<BaseAction> UpdateTriggerState(GpsLocation location, IDeviceManager deviceManager, IftttManager.EvalEntry triggerEvent)
        {
            // The old result is captured before the reset so it can still be offered to the
            // formula as LastState.
            var lastState = evalResult;
            // Resetting to NaN before evaluating means a throw in the constructor or in EvalDouble
            // leaves NaN, and GetAction treats NaN as "do nothing".
            evalResult = double.NaN;

            // Errors are caught here on purpose, so a bad formula or a missing device only
            // suppresses actions instead of propagating.
            try
            {
                var newEval = new Formula(deviceManager, EvaluationFormula, Variables, new Dictionary<string, object>() { { LastStateName, lastState } });

                this.evalResult = newEval.EvalDouble(deviceManager);
            }
            catch { }

            // No actions are produced here; they come from GetAction using the stored result.
            return null;
        }

        public override List<BaseAction> GetAction(IDeviceManager deviceManager, Device triggerDevice, ValueLogType valueType, double value, Device affectedDevice)
        {
            // Lazy query; it is enumerated twice, once by Any and once by the loop.
            var affectedOutputVars = this.OutputVariables.Where(a => a.ID == affectedDevice.ID);

            // Nothing is sent if the last evaluation failed or if this device is not named in any
            // output variable.
            if (!IsEvalValid(evalResult) || !affectedOutputVars.Any())
            {
                return null;
            }

            // Kept across loop iterations so the colour components of one bulb can be combined
            // into a single HueAction.
            BaseAction actionToPerform = null;

            foreach (var affectedOutput in affectedOutputVars)
            {
                // The property is resolved from the device's interface and the variable name;
                // unknown names are skipped.
                DeviceProperty property = DeviceProperties.GetProperty(affectedDevice.Interface, affectedOutput.Variable);

                if (property == null)
                {
                    continue;
                }

                switch (property.ValueType)
                {
                    // For State, the device's class picks the action type. Dimmer is tested first,
                    // so a device matching several checks takes the first matching branch.
                    case ValueLogType.State:
                        if (affectedDevice is Dimmer)
                        {
                            // The raw result becomes the dim level. For example, a result of 40
                            // sets DimLevel to 40 and switches the dimmer on.
                            actionToPerform = new DimmerAction
                                              {
                                                  DimLevel   = evalResult,
                                                  ActionType = SwitchAction.SwitchActionType.On,
                                                  OneTimeOnly = true
                                              };
                        }
                        else if (affectedDevice is Switch)
                        {
                            // Any nonzero result switches on and zero switches off. For example,
                            // 0.5 gives On.
                            actionToPerform = new SwitchAction
                                              {
                                                  ActionType = IsEvaluatedTrue(evalResult) ? SwitchAction.SwitchActionType.On : SwitchAction.SwitchActionType.Off
                                              };
                        }
                        else if (affectedDevice is HueBulb)
                        {
                            actionToPerform = new HueAction
                                              {
                                                  ActionType = IsEvaluatedTrue(evalResult) ? SwitchAction.SwitchActionType.On : SwitchAction.SwitchActionType.Off
                                              };
                        }
                        else if (affectedDevice is Slide || affectedDevice is Blinds)
                        {
                            // The raw result becomes the blind position.
                            actionToPerform = new BlindsAction
                                              {
                                                  LevelAction = BlindsAction.LevelActionType.Set,
                                                  Position    = evalResult
                                              };
                        }

                        break;
                    // Only thermostats get a desired-temperature action; other devices fall
                    // through with no action.
                    case ValueLogType.DesiredTemperature:
                        if (affectedDevice is Thermostat)
                        {
                            actionToPerform = new ThermostatAction
                                              {
                                                  DesiredTemperature = evalResult
                                              };
                        }

                        break;
                    case ValueLogType.HueValue:
                        if (affectedDevice is HueBulb)
                        {
                            // The cast truncates toward zero, so 12.9 becomes colour 12. This
                            // branch replaces any action built earlier in the loop.
                            actionToPerform = new HueAction
                                              {
                                                  ActionType   = SwitchAction.SwitchActionType.On,
                                                  SetColorMode = HueAction.ColorMode.Always,
                                                  Color        = (int)evalResult
                                              };
                        }

                        break;
                    case ValueLogType.HueDegrees:
                        if (affectedDevice is HueBulb)
                        {
                            // An earlier output variable for the same bulb already created an
                            // action, so the hue is added to it and flagged in ValuesSet. For a
                            // HueBulb, the earlier branches create HueAction instances, so the
                            // cast holds.
                            if (actionToPerform != null)
                            {
                                ((HueAction)actionToPerform).Hue        = evalResult;
                                ((HueAction)actionToPerform).ValuesSet |= HueAction.HueValuesSet.Hue;
                            }
                            else
                            {
                                // ValuesSet records that only the hue component was supplied, so
                                // later Saturation or Brightness entries can add their own flags.
                                actionToPerform = new HueAction
                                                  {
                                                      ActionType   = SwitchAction.SwitchActionType.On,
                                                      SetColorMode = HueAction.ColorMode.Always,
                                                      Hue          = evalResult,
                                                      ValuesSet    = HueAction.HueValuesSet.Hue
                                                  };
                            }
                        }

                        break;
                    case ValueLogType.Saturation:
                        if (affectedDevice is HueBulb)
                        {
                            // Same merge as for hue: the saturation is added to the existing bulb
                            // action.
                            if (actionToPerform != null)
                            {
                                ((HueAction)actionToPerform).Saturation = evalResult;
                                ((HueAction)actionToPerform).ValuesSet |= HueAction.HueValuesSet.Saturation;
                            }
                            else
                            {
                                actionToPerform = new HueAction
                                                  {
                                                      ActionType   = SwitchAction.SwitchActionType.On,
                                                      SetColorMode = HueAction.ColorMode.Always,
                                                      Saturation   = evalResult,
                                                      ValuesSet    = HueAction.HueValuesSet.Saturation
                                                  };
                            }
                        }

                        break;
                    case ValueLogType.Brightness:
                        if (affectedDevice is HueBulb)
                        {
                            // Same merge as for hue: the brightness is added to the existing bulb
                            // action.
                            if (actionToPerform != null)
                            {
                                ((HueAction)actionToPerform).Brightness = evalResult;
                                ((HueAction)actionToPerform).ValuesSet |= HueAction.HueValuesSet.Brightness;
                            }
                            else
                            {
                                actionToPerform = new HueAction
                                                  {
                                                      ActionType   = SwitchAction.SwitchActionType.On,
                                                      SetColorMode = HueAction.ColorMode.Always,
                                                      Brightness   = evalResult,
                                                      ValuesSet    = HueAction.HueValuesSet.Brightness
                                                  };
                            }
                        }

                        break;
                    case ValueLogType.BlindsSlope:
                        if (affectedDevice is Blinds)
                        {
                            // This branch assigns a new action, so a position action built earlier
                            // for the same blinds from a State entry is replaced.
                            actionToPerform = new BlindsAction
                                              {
                                                  SlopeAction = BlindsAction.SlopeActionType.Set,
                                                  Slope       = evalResult
                                              };
                        }

                        break;
                }
            }

            // At most one action is returned per call, and it is addressed only to the affected
            // device.
            if (actionToPerform != null)
            {
                actionToPerform.OutputDeviceIDs.Add(affectedDevice.ID);
                return new List<BaseAction> { actionToPerform };
            }

            return null;
        }
    }
}
