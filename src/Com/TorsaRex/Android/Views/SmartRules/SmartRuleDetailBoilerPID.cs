/*
 * Edits a boiler PID rule: three seekbars set the gains, and four lists show the controlling
 * thermostats, the switch outputs with pulse widths, the dimmer/slide outputs, and the thermostat
 * outputs with temperature ranges. Initialize inflates the layout, sets the gains and builds one
 * row per device already referenced by the rule. New devices come from a DeviceListActivity
 * started for result, and the hosting activity hands the selection back through
 * OnDeviceListResult, keyed by request tag. Every handler writes straight into the shared
 * smartRule and then calls SetDirty. Context must be a SmartRuleActivity, because the code casts
 * to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Android.Graphics;
using Android.Views;
using TorsaRex.Core.Lib.Model;
using Enum = System.Enum;
using Switch = TorsaRex.Core.Lib.Model.Switch;
using Android.Content;
using Android.Widget;
using Android.App;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT.Triggers;

namespace Com.TorsaRex.Android.Views.SmartRules
{
   public class SmartRuleDetailBoilerPID : FrameLayout, SmartRuleActivity.ISmartRuleUpdater
    {
        /// <summary>
        /// Request tags that OnDeviceListResult uses to tell the two pick flows apart, since both
        /// pickers use request code 10000.
        /// </summary>
        private const string KeyAddOutput = "KeyAddOutput";
        private const string KeyAddThermostat = "KeyAddThermostat";

        /// <summary>
        /// OnDeviceListResult tests a picked output as Switch, then Thermostat, then Dimmer/Slide,
        /// so a device with several of these interfaces lands in the first matching list only.
        /// </summary>
        private static readonly Type[] SupportedOutputTypes = new[] { typeof(Slide), typeof(Dimmer), typeof(Switch), typeof(Thermostat) };
        private static readonly Type[] SupportedThermostatTypes = new[] { typeof(Thermostat) };
        /// <summary>
        /// Switch seekbar positions index this table, so its 35 entries give a seekbar Max of 34.
        /// Steps are 1 s up to 10 s, 5 s up to 55 s, 1 min up to 5 min, 5 min up to 55 min, then 1
        /// h.
        /// </summary>
        private static readonly TimeSpan[] PulseWidthMap = new[] {
            TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(3), TimeSpan.FromSeconds(4),
            TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(6), TimeSpan.FromSeconds(7), TimeSpan.FromSeconds(8),
            TimeSpan.FromSeconds(9), TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(15), TimeSpan.FromSeconds(20),
            TimeSpan.FromSeconds(25), TimeSpan.FromSeconds(30), TimeSpan.FromSeconds(35), TimeSpan.FromSeconds(40),
            TimeSpan.FromSeconds(45), TimeSpan.FromSeconds(50), TimeSpan.FromSeconds(55), TimeSpan.FromMinutes(1),
            TimeSpan.FromMinutes(2), TimeSpan.FromMinutes(3), TimeSpan.FromMinutes(4), TimeSpan.FromMinutes(5),
            TimeSpan.FromMinutes(10), TimeSpan.FromMinutes(15), TimeSpan.FromMinutes(20), TimeSpan.FromMinutes(25),
            TimeSpan.FromMinutes(30), TimeSpan.FromMinutes(35), TimeSpan.FromMinutes(40), TimeSpan.FromMinutes(45),
            TimeSpan.FromMinutes(50), TimeSpan.FromMinutes(55), TimeSpan.FromHours(1)
        };

        /// <summary>
        /// The rule under edit, changed in place by every handler below.
        /// </summary>
        private BoilerPIDTrigger smartRule;

        private TextView textProportional;
        private TextView textIntegral;
        private TextView textDerivative;
        private SeekBar seekProportional;
        private SeekBar seekIntegral;
        private SeekBar seekDerivative;

        private LinearLayout controllerList;
        private LinearLayout switchList;
        private LinearLayout dimmerList;
        private LinearLayout thermostatList;

        public SmartRuleDetailBoilerPID(Context c, BoilerPIDTrigger smartRule)
            : base(c)
        {
            this.smartRule = smartRule;
            Initialize();
        }

        private void Initialize()
        {
            var inflater = LayoutInflater.From(Context);

            // attachToRoot is true, so the layout's children join this FrameLayout, and the
            // FindViewById calls that follow depend on that.
            inflater.Inflate(Resource.Layout.smartrule_detail_boiler_pid, this, true);

            // somehow the controller got lost
            if (smartRule.InputDeviceIDs.Count == 0)
            {
                // With no input device, the activity's ActiveDevice becomes the controller, but
                // only if it is a thermostat; otherwise the list stays empty.
                var controller = (Context as SmartRuleActivity).ActiveDevice;
                if (controller != null && SupportedThermostatTypes.Any(t => controller.IsInterface(t)))
                {
                    smartRule.InputDeviceIDs.Add(controller.ID);
                    SetDirty();
                }
            }

            controllerList = FindViewById<LinearLayout>(Resource.Id.controllerList);
            switchList = FindViewById<LinearLayout>(Resource.Id.switchList);
            dimmerList = FindViewById<LinearLayout>(Resource.Id.dimmerList);
            thermostatList = FindViewById<LinearLayout>(Resource.Id.thermostatList);

            ViewHelper.SetupSmartRuleSeekbar(this, out textProportional, out seekProportional, Resource.Id.textLayoutProportional, Resource.String.proportional);
            ViewHelper.SetupSmartRuleSeekbar(this, out textIntegral, out seekIntegral, Resource.Id.textLayoutIntegral, Resource.String.integral);
            ViewHelper.SetupSmartRuleSeekbar(this, out textDerivative, out seekDerivative, Resource.Id.textLayoutDerivative, Resource.String.derivative);

            seekProportional.Max = 100;
            // Each Progress is set before its handler is attached, so loading the rule does not
            // mark it dirty. The cast truncates a fractional gain.
            seekProportional.Progress = (int)smartRule.Proportional;
            textProportional.Text = "" + smartRule.Proportional;
            seekProportional.ProgressChanged += (sender, e) =>
            {
                smartRule.Proportional = e.Progress;
                textProportional.Text = "" + smartRule.Proportional;
                SetDirty();
            };

            // The integral is edited in tenths, so Max 50 gives a range of 0.0–5.0. For example, a
            // stored 1.25 shows progress 12 while the label reads 1.25, and a move to 13 stores
            // 1.3.
            seekIntegral.Max = 50;
            seekIntegral.Progress = (int)(smartRule.Integral * 10);
            textIntegral.Text = "" + smartRule.Integral;
            seekIntegral.ProgressChanged += (sender, e) =>
            {
                smartRule.Integral = (double)e.Progress / 10;
                textIntegral.Text = "" + smartRule.Integral;
                SetDirty();
            };

            seekDerivative.Max = 100;
            seekDerivative.Progress = (int)(smartRule.Derivative);
            textDerivative.Text = "" + smartRule.Derivative;
            seekDerivative.ProgressChanged += (sender, e) =>
            {
                smartRule.Derivative = e.Progress;
                textDerivative.Text = "" + smartRule.Derivative;
                SetDirty();
            };

            FindViewById(Resource.Id.addOutput).Click += addOutput_Click;
            FindViewById(Resource.Id.addThermostat).Click += addThermostat_Click;

            // IDs that resolve to no device, or to a non-thermostat, get no row but stay in
            // InputDeviceIDs.
            var inputs = smartRule.InputDeviceIDs.Select(id => Storage.GetDevice(Storage.InstallationID, id))
                .Where(d => d != null && SupportedThermostatTypes.Any(t => d.IsInterface(t)));

            foreach (var input in inputs)
            {
                AddController(inflater, input);
            }
             

            // Switch rows come from SwitchMap keys, and AddSwitch reads each stored pulse width
            // back out of the map.
            var switches = smartRule.SwitchMap.Select(pair => Storage.GetDevice(Storage.InstallationID, pair.Key))
                .Where(d => d != null && d.IsInterface(typeof(Switch)));

            foreach (var switchDev in switches)
            {
                AddSwitch(inflater, switchDev);
            }

            var dimmers = smartRule.DimmerIDs.Select(id => Storage.GetDevice(Storage.InstallationID, id))
                .Where(d => d != null && (d.IsInterface(typeof(Dimmer)) || d.IsInterface(typeof(Slide))));

            foreach (var dimmer in dimmers)
            {
                AddDimmer(inflater, dimmer);
            }

            var thermostats = smartRule.ThermostatMap.Select(pair => Storage.GetDevice(Storage.InstallationID, pair.Key))
                .Where(d => d != null && d.IsInterface(typeof(Thermostat)));

            foreach (var thermostat in thermostats)
            {
                AddThermostat(inflater, thermostat);
            }
        }

        void addOutput_Click(object sender, EventArgs e)
        {
            // The rule's current output and input IDs go to the picker along with the allowed type
            // names.
            var intentLeft = DeviceListActivity.NewInstance(Context, KeyAddOutput, DeviceListActivity.Behaviour.None,
                smartRule.OutputDeviceIDs.Concat(smartRule.InputDeviceIDs).ToList(),
                SupportedOutputTypes.Select(t => t.Name).ToArray());
            (Context as Activity).StartActivityForResult(intentLeft, 10000);
        }

        void addThermostat_Click(object sender, EventArgs e)
        {
            // Same flow as adding outputs, but with PickSingleInterface and only thermostat types
            // allowed.
            var intentLeft = DeviceListActivity.NewInstance(Context, KeyAddThermostat, DeviceListActivity.Behaviour.PickSingleInterface,
                smartRule.OutputDeviceIDs.Concat(smartRule.InputDeviceIDs).ToList(),
                SupportedThermostatTypes.Select(t => t.Name).ToArray());
            (Context as Activity).StartActivityForResult(intentLeft, 10000);
        }

        private void AddSwitch(LayoutInflater inflater, Device dev)
        {
            TextView textValue;
            SeekBar seekBar;
            var v = ViewHelper.CreateSmartRuleSeekbar(inflater, switchList, out textValue, out seekBar, Resource.String.pulse_width);

            var id = dev.ID;

            // A switch with no entry gets the default pulse width written into SwitchMap, so every
            // switch row has a map entry.
            TimeSpan actionTime;
            if (!smartRule.SwitchMap.TryGetValue(id, out actionTime))
            {
                actionTime = TemperaturePIDTrigger.DefaultPulseWidth;
                smartRule.SwitchMap.Add(id, actionTime);
            }

            UpdatePulseWidth(textValue, actionTime);

            // FindIndex takes the first entry at or above the stored time. A stored 12 s therefore
            // sits at index 10 (15 s) while the label still shows 12 s. A time above 1 h returns
            // -1, which Math.Max clamps to position 0.
            var actionPos = Array.FindIndex(PulseWidthMap, (t) => t >= actionTime);
            seekBar.Max = PulseWidthMap.Length - 1;
            seekBar.Progress = Math.Max(actionPos, 0);
            seekBar.ProgressChanged += (s, e) =>
            {
                // Progress stays within 0..Length-1, so this index is always inside the table.
                var time = PulseWidthMap[e.Progress];
                smartRule.SwitchMap[id] = time;
                UpdatePulseWidth(textValue, time);
                SetDirty();
            };

            // The remove callback deletes only the map entry. The row itself is handled by
            // ViewHelper.
            ViewHelper.AddDeviceToLayout(switchList, inflater, dev, v, (s, e) =>
            {
                smartRule.SwitchMap.Remove(id);
                SetDirty();
            });
        }

        private void AddDimmer(LayoutInflater inflater, Device dev)
        {
            // AddDimmer does not add to DimmerIDs, so callers adding a new dimmer must add the ID
            // themselves.
            ViewHelper.AddDeviceToLayout(dimmerList, inflater, dev, (s, e) =>
            {
                smartRule.DimmerIDs.Remove(dev.ID);
                SetDirty();
            });
        }


        private void AddThermostat(LayoutInflater inflater, Device dev)
        {
            TextView textMin;
            TextView textMax;
            RangeSeekBar rangeSeek;
            var v = ViewHelper.CreateSmartRuleRangeSeekbar(inflater, thermostatList, out textMin, out textMax, out rangeSeek, 0);

            // The device's temperature bounds come from its properties, falling back to the logged
            // min/max values, with 10 and 30 as final defaults.
            var min = dev.GetProperty<double>("MinTemperature", dev.GetValue(ValueLogType.MinTemperature, 10));
            var max = dev.GetProperty<double>("MaxTemperature", dev.GetValue(ValueLogType.MaxTemperature, 30));
            var id = dev.ID;

            Tuple<double, double>  range;
            // A new thermostat output starts with its full device range mapped to 0–100%.
            if (!smartRule.ThermostatMap.TryGetValue(id, out range))
            {
                range = Tuple.Create(min, max);
                smartRule.ThermostatMap.Add(id, range);
            }

            UpdateThermostatValue(textMin, textMax, range);

            // The range seekbar counts whole degrees above min. With min 10 and max 30, Max is 20,
            // and a range of (15, 25) sits at 5 and 15. Fractional degrees are truncated.
            rangeSeek.Max = (int)(max - min);
            rangeSeek.SelectedMinValue = (int)(range.Item1 - min);
            rangeSeek.SelectedMaxValue = (int)(range.Item2 - min);
            rangeSeek.RangeChanged += (s, e) =>
                {
                    // Adds min back to the seekbar values, so 5 becomes 15 °C with min 10.
                    var range2 = Tuple.Create(e.MinValue + min, e.MaxValue + min);
                    smartRule.ThermostatMap[id] = range2;
                    UpdateThermostatValue(textMin, textMax, range2);
                    SetDirty();
                };

            ViewHelper.AddDeviceToLayout(thermostatList, inflater, dev, v, (s, e) =>
            {
                smartRule.ThermostatMap.Remove(id);
                SetDirty();
            });
        }

        private void AddController(LayoutInflater inflater, Device dev)
        {
            ViewHelper.AddDeviceToLayout(controllerList, inflater, dev, (s, e3) =>
            {
                smartRule.InputDeviceIDs.Remove(dev.ID);
                SetDirty();
            });
        }

        private void UpdatePulseWidth(TextView textView, TimeSpan time)
        {
            // Uses TotalHours so a full hour shows as 01:00:00. For example, 90 s shows as
            // 00:01:30.
            textView.Text = String.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
        }

        private void UpdateThermostatValue(TextView textMin, TextView textMax, Tuple<double, double> range)
        {
            // The labels show which temperatures the 0% and 100% ends of the output range map to.
            textMin.Text = String.Format("0% = {0}°C", range.Item1);
            textMax.Text = String.Format("100% = {0}°C", range.Item2);
        }

        /// <summary>
        /// Works on the Trigger passed in, not the field, and adds the clock device to its inputs
        /// at most once.
        /// </summary>
        public void UpdateSmartRule(Trigger smartRule)
        {
            var clock = Storage.GetTorsaRexClock();
            if (!smartRule.InputDeviceIDs.Contains(clock.ID))
                smartRule.InputDeviceIDs.Add(clock.ID);
        }

        private void SetDirty()
        {
            (Context as SmartRuleActivity).SmartRuleDirty = true;
        }

        public void OnDeviceListResult(DeviceListActivity.ResultList e)
        {
        	// An empty selection returns early for either tag, so the rule is not marked dirty.
        	switch(e.RequestTag) {
        		case KeyAddOutput:
        			if (e.SelectedDevices.Length == 0) return;
	                var inflater = LayoutInflater.From(Context);
	                foreach (var dev in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)))
	                {
	                    if (dev.IsInterface(typeof(Switch)))
	                    {
	                        // AddSwitch and AddThermostat create their own map entries, but
	                        // dimmers need the explicit DimmerIDs.Add below.
	                        AddSwitch(inflater, dev);
	                    }
	                    else if (dev.IsInterface(typeof(Thermostat)))
	                    {
	                        AddThermostat(inflater, dev);
	                    }
	                    else if (dev.IsInterface(typeof(Dimmer)) || dev.IsInterface(typeof(Slide)))
	                    {
	                        AddDimmer(inflater, dev);
	                        smartRule.DimmerIDs.Add(dev.ID);
	                    }
	                }
	                SetDirty();
        			break;
        		case KeyAddThermostat:
        			if (e.SelectedDevices.Length == 0) return;
	                var inflater2 = LayoutInflater.From(Context);
	                foreach (var dev in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id))
	                    .Where(dev => dev != null))
	                {
	                    // AddController only builds the row, so the ID is added to InputDeviceIDs
	                    // here.
	                    AddController(inflater2, dev);
	                    smartRule.InputDeviceIDs.Add(dev.ID);
	                }
	                SetDirty();
        			break;
        	}
        }

        /// <summary>
        /// Alarm phase results do not apply to this rule and are ignored.
        /// </summary>
        public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e)
        {
            
        }
    }
}
