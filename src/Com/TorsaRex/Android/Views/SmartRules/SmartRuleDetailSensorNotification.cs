/*
 * Editor panel for a sensor-notification rule: it lists the rule's sensors, lets the user add or
 * remove them, and edits the texts and display switches for the on and off states. Initialize
 * inflates the layout, seeds an empty rule with the activity's active device and loads the stored
 * texts and flags. It attaches handlers only afterwards, so loading does not mark the rule dirty.
 * Check boxes, list removals and picker results are written to the trigger as they happen, while
 * the two texts are copied only in UpdateSmartRule.
 */
using System;
using System.Linq;

using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;

using TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    public class SmartRuleDetailSensorNotification : LinearLayout, SmartRuleActivity.ISmartRuleUpdater
    {
        private const string KeyAddSensor = "KeyAddSensor";
        /// <summary>
        /// Interfaces accepted as notification sources; used both to filter the rows shown and to
        /// limit the device picker by type name.
        /// </summary>
        private static readonly System.Type[] SupportedSensorTypes = new[] { typeof(FloodSensor), typeof(GenericSensor), typeof(WindowSensor), typeof(TiltSensor), typeof(SmokeSensor), typeof(MotionSensor), typeof(MotionAndBrightnessSensor) };
        private readonly SensorNotificationTrigger smartRule;

        private EditText editStatusOk;
        private EditText editStatusError;
        private LinearLayout deviceList;

        public SmartRuleDetailSensorNotification(Context context, SensorNotificationTrigger smartRule)
            : base(context)
        {
            this.smartRule = smartRule;
            Initialize();
        }

        private void Initialize()
        {
            var inflater = LayoutInflater.From(Context);
            inflater.Inflate(Resource.Layout.smartrule_sensor_notification, this, true);

            // An empty rule gets the active device as its first input with no type check. It only
            // gets a row if it implements one of the supported types.
            if (!smartRule.InputDeviceIDs.Any())
            {
                var dev = ((SmartRuleActivity)Context).ActiveDevice;
                if (dev != null)
                {
                    this.smartRule.InputDeviceIDs.Add(dev.ID);
                    this.SetDirty();
                }
            }

            this.deviceList = FindViewById<LinearLayout>(Resource.Id.device_list);
			this.editStatusOk = FindViewById<EditText>(Resource.Id.edit_display_state_on);
			this.editStatusError = FindViewById<EditText>(Resource.Id.edit_display_state_off);
			this.editStatusOk.Text = this.smartRule.TextStateOn;
			this.editStatusError.Text = this.smartRule.TextStateOff;
            this.editStatusOk.TextChanged += (sender, args) => { this.SetDirty(); };
            this.editStatusError.TextChanged += (sender, args) => { this.SetDirty(); };

            var displayStateOkCheck = FindViewById<CheckBox>(Resource.Id.check_display_state_on);
            // Chained assignment: the stored flag sets both the check box and whether its text
            // field can be edited.
            displayStateOkCheck.Checked = this.editStatusOk.Enabled = this.smartRule.DisplayStateOn;
            displayStateOkCheck.CheckedChange += (sender, args) =>
            {
                this.editStatusOk.Enabled = args.IsChecked;
                this.smartRule.DisplayStateOn = args.IsChecked;
                this.SetDirty();
            };

            var displayStateErrorCheck = FindViewById<CheckBox>(Resource.Id.check_display_state_off);
            displayStateErrorCheck.Checked = this.editStatusError.Enabled = this.smartRule.DisplayStateOff;
            displayStateErrorCheck.CheckedChange += (sender, args) =>
            {
                this.editStatusError.Enabled = args.IsChecked;
                this.smartRule.DisplayStateOff = args.IsChecked;
                this.SetDirty();
            };

            FindViewById(Resource.Id.text_addSensor).Click += this.addSensor_Click;

            // IDs that Storage cannot resolve, or that are not a supported sensor type, stay in
            // the trigger but get no row.
            foreach (Device dev in smartRule.InputDeviceIDs.Select((long id) => Storage.GetDevice(Storage.InstallationID, id)).Where((Device d) => d != null && SupportedSensorTypes.Any(d.IsInterface)))
            {
                AddSensor(inflater, dev);
            }
        }

        private void addSensor_Click(object sender, EventArgs e)
        {
            // Sends a copy of the current input IDs and the supported type names. The selection
            // comes back through OnDeviceListResult tagged KeyAddSensor.
            Intent intent = DeviceListActivity.NewInstance(
                Context,
                KeyAddSensor,
                DeviceListActivity.Behaviour.None,
                this.smartRule.InputDeviceIDs.ToList(),
                    SupportedSensorTypes.Select(t => t.Name).ToArray());

            ((global::Android.App.Activity)Context).StartActivityForResult(intent, SmartRuleActivity.RequestCodeDeviceList);
        }

        private void AddSensor(LayoutInflater inflater, Device dev)
        {
            ViewHelper.AddDeviceToLayout(this.deviceList, inflater, dev, (s, e) =>
            {
                this.smartRule.InputDeviceIDs.Remove(dev.ID);
                this.SetDirty();
            });
        }

        protected void SetDirty()
        {
            (Context as SmartRuleActivity).SmartRuleDirty = true;
        }

        /// <summary>
        /// Only the texts are copied here; the flags and inputs were already written to the trigger
        /// by the handlers.
        /// </summary>
        public void UpdateSmartRule(Trigger smartRule)
        {
            var trigger = (SensorNotificationTrigger)smartRule;
			trigger.TextStateOn = this.editStatusOk.Text;
			trigger.TextStateOff = this.editStatusError.Text;
        }

        public void OnDeviceListResult(DeviceListActivity.ResultList e)
        {
            switch (e.RequestTag)
            {
                case KeyAddSensor:

                    // An empty selection returns before SetDirty, leaving the rule unchanged.
                    if (e.SelectedDevices.Length == 0)
                    {
                        return;
                    }

                    var inflater = LayoutInflater.From(Context);
                    foreach (Device dev in e.SelectedDevices.Select((long id) => Storage.GetDevice(Storage.InstallationID, id)).Where((Device dev) => dev != null))
                    {
                        AddSensor(inflater, dev);
                        this.smartRule.InputDeviceIDs.Add(dev.ID);
                    }
                    this.SetDirty();
                    break;
            }
        }

        /// <summary>
        /// Alarm-phase results are ignored by this panel.
        /// </summary>
        public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e) { }
    }
}
