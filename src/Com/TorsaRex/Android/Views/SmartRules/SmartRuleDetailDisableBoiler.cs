/*
 * Edits a boiler-disable trigger: one target switch, a list of thermostat sensors held in the
 * rule's input devices, and a valve state percentage. The constructor stores the trigger and calls
 * Initialize, which fills an unset target from the active device, inflates the layout, binds the
 * seek bar and loads the existing sensors and target. Pickers open as separate activities and
 * report back through OnDeviceListResult, keyed by KeyTarget or KeySensor. Each edit writes
 * straight into the trigger and marks the hosting SmartRuleActivity dirty.
 */
using Android.Content;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using System;
using System.Linq;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;
using Activity = Android.App.Activity;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    public class SmartRuleDetailDisableBoiler : FrameLayout, SmartRuleActivity.ISmartRuleUpdater
    {
        /// <summary>
        /// Filters for both the device pickers and the preload: targets must implement Switch,
        /// sensors Thermostat.
        /// </summary>
        private static readonly Type[] SupportedTargetTypes = { typeof(global::TorsaRex.Core.Lib.Model.Switch) };
        private static readonly Type[] SupportedThermostatTypes = { typeof(Thermostat) };

        private const string KeyTarget = "KeyTarget";
        private const string KeySensor = "KeySensor";

        private readonly DisableBoilerTrigger smartRule;
        private LinearLayout deviceList;
        private TextView textTargetItem;
        private TextView textValve;
        private View viewTargetItem;

        public SmartRuleDetailDisableBoiler(Context c, DisableBoilerTrigger smartRule) : base(c)
        {
            this.smartRule = smartRule;
            Initialize();
        }

        private void Initialize()
        {
            // A TargetDeviceID of 0 counts as unset; only then is the active device used, and only
            // if it implements Switch.
            if (smartRule.TargetDeviceID == 0)
            {
                Device activeDevice = (Context as SmartRuleActivity).ActiveDevice;
                if (activeDevice != null && SupportedTargetTypes.Any(activeDevice.IsInterface))
                {
                    smartRule.TargetDeviceID = activeDevice.ID;
                    SetDirty();
                }
            }


            LayoutInflater inflater = LayoutInflater.From(Context);
            inflater.Inflate(Resource.Layout.SmartRuleDetailDisableBoiler, this, true);

            deviceList = FindViewById<LinearLayout>(Resource.Id.deviceList);
            FindViewById(Resource.Id.addSensor).Click += addSensor_Click;
            textTargetItem = FindViewById<TextView>(Resource.Id.empty_field);
            // Tapping the shown target asks what to do: OK opens the target picker again, No
            // clears the target and shows the empty picker row, and Cancel does nothing.
            textTargetItem.Click += (a, b) =>
            {
                new AlertDialog.Builder(Context).SetTitle(Resource.String.confirm).SetMessage(Context.GetString(Resource.String.delete_single_device_prompt))
                    .SetPositiveButton(Resource.String.button_ok, (c, d) =>
                    {
                        setTargetDevice_Click(null, null);
                    })
                    .SetNegativeButton(Resource.String.button_no, (e, g) =>
                    {
                        smartRule.TargetDeviceID = 0;
                        SetDirty();
                        SetTargetDevice(null);
                    })
                    .SetNeutralButton(Resource.String.button_cancel, (EventHandler<DialogClickEventArgs>)null)
                    .Show();
            };
            viewTargetItem = FindViewById(Resource.Id.valve_state_layout);
            viewTargetItem.Click += setTargetDevice_Click;

            SeekBar seek;
            ViewHelper.SetupSmartRuleSeekbar(this, out textValve, out seek, Resource.Id.valveSeekBar, Resource.String.heating_seek_param_format);
            // The valve state is a plain percentage, 0 to 100, shown as e.g. "40%".
            seek.Max = 100;
            seek.Progress = smartRule.ValveState;
            seek.ProgressChanged += (s, e) =>
            {
                smartRule.ValveState = e.Progress;
                UpdateValveText(e.Progress);
                SetDirty();
            };

            UpdateValveText(seek.Progress);
            // Only input devices that still exist and implement Thermostat get rows, so other
            // input IDs stay in the rule without being drawn.
            foreach (Device dev in smartRule.InputDeviceIDs.Select(id => Storage.GetDevice(Storage.InstallationID, id)).Where(d => d != null && SupportedThermostatTypes.Any(d.IsInterface)))
            {
                AddSensor(inflater, dev);
            }

            // An unset or missing target makes SetTargetDevice receive null, which shows the empty
            // picker row.
            Device targetDevice = Storage.GetDevice(Storage.InstallationID, smartRule.TargetDeviceID);
            SetTargetDevice(targetDevice);
        }

        /// <summary>
        /// Exactly one of the two views shows: the device text when a target exists, otherwise the
        /// row that opens the picker.
        /// </summary>
        private void SetTargetDevice(Device dev)
        {
            textTargetItem.Visibility = dev == null ? ViewStates.Gone : ViewStates.Visible;
            viewTargetItem.Visibility = dev == null ? ViewStates.Visible : ViewStates.Gone;
            if (dev != null)
            {
                ViewHelper.SetDeviceToTextView(textTargetItem, dev);
            }
        }

        private void setTargetDevice_Click(object sender, EventArgs e)
        {
            // Unlike the sensor picker, no current selection is passed, so the picker starts
            // empty.
            Intent i = DeviceListActivity.NewInstance(Context, KeyTarget, DeviceListActivity.Behaviour.PickSingleDevice, null, SupportedTargetTypes.Select(t => t.Name).ToArray());
            (Context as Activity).StartActivityForResult(i, SmartRuleActivity.RequestCodeDeviceList);
        }

        private void addSensor_Click(object sender, EventArgs e)
        {
            Intent i = DeviceListActivity.NewInstance(Context, KeySensor, DeviceListActivity.Behaviour.None, smartRule.InputDeviceIDs, SupportedThermostatTypes.Select(t => t.Name).ToArray());
            (Context as Activity).StartActivityForResult(i, SmartRuleActivity.RequestCodeDeviceList);
        }

        private void AddSensor(LayoutInflater inflater, Device dev)
        {
            // Removing a sensor row drops its ID from the input devices and marks the rule dirty.
            ViewHelper.AddDeviceToLayout(deviceList, inflater, dev, new EventHandler((s, e) =>
            {
                smartRule.InputDeviceIDs.Remove(dev.ID);
                SetDirty();
            }));
        }

        private void UpdateValveText(int value)
        {
            textValve.Text = String.Format("{0}%", value);
        }

        /// <summary>
        /// This rule needs no extra inputs added at save time, so the hook does nothing.
        /// </summary>
        public void UpdateSmartRule(global::TorsaRex.Core.Lib.IFTTT.Triggers.Trigger smartRule)
        {
        }

        private void SetDirty()
        {
            (Context as SmartRuleActivity).SmartRuleDirty = true;
        }

        public void OnDeviceListResult(DeviceListActivity.ResultList e)
        {
            var tag = e.RequestTag;
            // For the target only the first selected device is used; it replaces any previous
            // target.
            if (tag == KeyTarget)
            {
                if (e.SelectedDevices.Length == 0) return;
                Device dev = Storage.GetDevice(Storage.InstallationID, e.SelectedDevices[0]);
                smartRule.TargetDeviceID = dev.ID;
                SetDirty();
                SetTargetDevice(dev);
            }
            else if (tag == KeySensor)
            {
                if (e.SelectedDevices.Length == 0) return;
                LayoutInflater inflater = LayoutInflater.From(Context);
                // Devices missing from storage are skipped, so only found sensors are drawn and
                // added to the inputs.
                foreach (Device dev in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)))
                {
                    if (dev != null)
                    {
                        AddSensor(inflater, dev);
                        smartRule.InputDeviceIDs.Add(dev.ID);
                    }
                }
                SetDirty();
            }
        }

        /// <summary>
        /// Part of the updater interface; alarm phase results do not apply to this rule.
        /// </summary>
        public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e)
        {
        }
    }
}
