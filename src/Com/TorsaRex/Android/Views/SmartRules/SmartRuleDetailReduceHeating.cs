/*
 * Lets the user edit a reduce-heating rule: window sensors as inputs, thermostats as outputs and a
 * target temperature. Initialize inflates the layout, may pre-fill one list from the hosting
 * activity's active device, draws a row for each known device and sets up the temperature slider.
 * Adding devices goes through DeviceListActivity, and the picked IDs return through
 * OnDeviceListResult keyed by request tag. Every change is written straight into the shared
 * ReduceHeatingTrigger and marks the activity's rule as dirty.
 */
namespace Com.TorsaRex.Android.Views.SmartRules
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::Android.App;
    using global::Android.Content;
    using global::Android.Content.PM;
    using global::Android.Media;
    using global::Android.OS;
    using global::Android.Runtime;
    using global::Android.Support.Design.Widget;
    using global::Android.Support.V4.Widget;
    using global::Android.Support.V7.App;
    using global::Android.Support.V7.Widget;
    using global::Android.Util;
    using global::Android.Views;
    using global::Android.Widget;
    using global::TorsaRex.Commons;
    using global::TorsaRex.Core.Lib.Model;
    using global::TorsaRex.Core.Lib.IFTTT.Triggers;
    using global::TorsaRex.Core.Lib.IFTTT.Actions;
    using Toolbar = global::Android.Support.V7.Widget.Toolbar;

    public class SmartRuleDetailReduceHeating : FrameLayout, SmartRuleActivity.ISmartRuleUpdater
    {
        /// <summary>
        /// Window-capable input types. They filter the input rows and limit the window picker by
        /// type name.
        /// </summary>
        static readonly Type[] SupportedWindowTypes = new[]
        {
            typeof(WindowSensor),
            typeof(GenericSensor)
        };

        static readonly Type[] SupportedThermostatTypes = new[]
        {
            typeof(Thermostat)
        };

        /// <summary>
        /// These tags tell the two picker results apart in OnDeviceListResult, because both
        /// launches use request code 10000.
        /// </summary>
        const string KeyAddWindow = "KeyAddWindow";
        const string KeyAddThermostat = "KeyAddThermostat";

        /// <summary>
        /// These bound the temperature slider: 10 plus the slider maximum of 40 halved gives 30.
        /// </summary>
        const int TempLow = 10;
        const int TempHigh = 30;

        ReduceHeatingTrigger smartRule;

        LinearLayout windowsList;
        LinearLayout thermostatsList;
        TextView textTemperature;
        SeekBar seekTemperature;

        public SmartRuleDetailReduceHeating(Context c, ReduceHeatingTrigger smartRule)
            : base(c)
        {
            this.smartRule = smartRule;
            Initialize();
        }

        private void Initialize()
        {
            var inflater = LayoutInflater.From(Context);
            inflater.Inflate(Resource.Layout.smart_rule_reduce_heating, this, true);

            windowsList = FindViewById<LinearLayout>(Resource.Id.windowsList);
            thermostatsList = FindViewById<LinearLayout>(Resource.Id.thermostatsList);

            FindViewById(Resource.Id.butAddWindow).Click += addWindow_Click;
            FindViewById(Resource.Id.butAddThermostat).Click += addThermostat_Click;

            // The active device is used only when no input is set yet. A window-capable device
            // becomes an input. Otherwise, a thermostat is added to OutputDeviceIDs unless that list
            // already holds it.
            if (smartRule.InputDeviceIDs.Count == 0)
            {
                var device = ((SmartRuleActivity)Context).ActiveDevice;
                if (device != null)
                {
                    if (SupportedWindowTypes.Any(arg => device.IsInterface(arg)))
                    {   // activate device directly for input
                        smartRule.InputDeviceIDs.Add(device.ID);
                        SetDirty();
                    }
                    else if (SupportedThermostatTypes.Any(arg => device.IsInterface(arg)) &&
                        !smartRule.OutputDeviceIDs.Contains(device.ID))
                    {   // activate device directly for output
                        smartRule.OutputDeviceIDs.Add(device.ID);
                        SetDirty();
                    }
                }
            }

            // Inputs that no longer resolve to a device, or that are not window-capable, get no
            // row but stay in InputDeviceIDs. The same applies to outputs below.
            foreach (var d in smartRule.InputDeviceIDs
                .Select(id => Storage.GetDevice(Storage.InstallationID, id))
                .Where(d => d != null && SupportedWindowTypes.Any(t => d.IsInterface(t))))
            {
                AddWindow(inflater, d);
            }

            foreach (var d in smartRule.OutputDeviceIDs
                .Select(id => Storage.GetDevice(Storage.InstallationID, id))
                .Where(d => d != null && SupportedThermostatTypes.Any(t => d.IsInterface(t))))
            {
                AddThermostat(inflater, d);
            }

            ViewHelper.SetupSmartRuleSeekbar(this, out textTemperature, out seekTemperature,
                Resource.Id.progressTemp, Resource.String.smartRuleReduceHeatingTemp);

            // The slider works in half-degree steps, so 40 steps span 10 to 30 degrees.
            seekTemperature.Max = 40;
            // The cast truncates before doubling. For example, 21.5 gives (int)11.5 = 11, times 2
            // = 22, so the slider starts at 21.0 while the label shows the stored 21.5.
            seekTemperature.Progress = (int)(smartRule.DesiredTemperature - TempLow) * 2;
            textTemperature.Text = Context.GetString(Resource.String.TemperatureValueString, smartRule.DesiredTemperature);
            // The handler is attached after the initial Progress, so placing the slider neither
            // changes DesiredTemperature nor marks the rule dirty.
            seekTemperature.ProgressChanged += (sender, e) =>
            {
                // Converts the step back to degrees. For example, progress 23 gives 10 + 11.5 =
                // 21.5.
                this.smartRule.DesiredTemperature = TempLow + e.Progress / 2.0;
                textTemperature.Text = Context.GetString(Resource.String.TemperatureValueString, this.smartRule.DesiredTemperature);
                SetDirty();
            };
        }

        private void addWindow_Click(object sender, EventArgs e)
        {
            // The current input IDs go along with the request, and the answer comes back under
            // KeyAddWindow.
            var i = DeviceListActivity.NewInstance(Context, KeyAddWindow, DeviceListActivity.Behaviour.None,
                smartRule.InputDeviceIDs, SupportedWindowTypes.Select(t => t.Name).ToArray());
            ((Activity)Context).StartActivityForResult(i, 10000);
        }

        private void addThermostat_Click(object sender, EventArgs e)
        {
            var i = DeviceListActivity.NewInstance(Context, KeyAddThermostat, DeviceListActivity.Behaviour.None,
                smartRule.OutputDeviceIDs, SupportedThermostatTypes.Select(t => t.Name).ToArray());
            ((Activity)Context).StartActivityForResult(i, 10000);
        }

        private void AddWindow(LayoutInflater inflater, Device dev)
        {
            // The removal callback only drops the ID from the rule and marks it dirty.
            ViewHelper.AddDeviceToLayout(windowsList, inflater, dev, (s, e) =>
            {
                smartRule.InputDeviceIDs.Remove(dev.ID);
                SetDirty();
            });
        }

        private void AddThermostat(LayoutInflater inflater, Device dev)
        {
            ViewHelper.AddDeviceToLayout(thermostatsList, inflater, dev, (s, e) =>
            {
                smartRule.OutputDeviceIDs.Remove(dev.ID);
                SetDirty();
            });
        }

        private void SetDirty()
        {
            ((SmartRuleActivity)Context).SmartRuleDirty = true;
        }

        public void UpdateSmartRule(Trigger smartRule)
        {
            // nothing special to do
        }

        public void OnDeviceListResult(DeviceListActivity.ResultList e)
        {
            // Both cases return early on an empty selection, so the dirty flag is set only when
            // devices were actually added.
            switch (e.RequestTag)
            {
                case KeyAddWindow:
                    if (e.SelectedDevices.Length == 0)
                        return;

                    var inflater = LayoutInflater.From(Context);
                    foreach (var d in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)))
                    {
                        AddWindow(inflater, d);
                        smartRule.InputDeviceIDs.Add(d.ID);
                    }
                    SetDirty();
                    break;

                // This section has its own braces and a differently named inflater, because all
                // switch sections share one scope and a second "inflater" would clash with the one
                // above.
                case KeyAddThermostat:
                {
                    if (e.SelectedDevices.Length == 0)
                        return;

                    var inflater2 = LayoutInflater.From(Context);
                    foreach (var d in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)))
                    {
                        AddThermostat(inflater2, d);
                        smartRule.OutputDeviceIDs.Add(d.ID);
                    }
                    SetDirty();
                    break;
                }
            }
        }

        public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e) { }

    }
}
