/*
 * Edits a device-status notification trigger: it inflates its layout, fills two text fields and
 * two checkboxes from the trigger, and shows one row per input device. Checkbox changes and device
 * removals are written straight into the trigger. The text fields only mark the rule dirty, and
 * their text is copied into the trigger when UpdateSmartRule runs. New devices are picked in a
 * device-list activity, and the result comes back through OnDeviceListResult tagged with
 * KeyAddDevice. Every edit sets SmartRuleDirty on the hosting SmartRuleActivity, so Context must
 * be that activity.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    public class SmartRuleDetailDeviceStatusNotification : LinearLayout, SmartRuleActivity.ISmartRuleUpdater
    {
        /// <summary>
        /// The trigger is edited in place; handlers below change its lists and flags directly.
        /// </summary>
        private readonly DeviceStatusNotificationTrigger smartRule;
        /// <summary>
        /// Request tag sent to the picker and matched again in OnDeviceListResult to recognise its
        /// answer.
        /// </summary>
        private const string KeyAddDevice = "KeyAddDevice";
        private EditText editStatusOk;
        private EditText editStatusError;
        private LinearLayout deviceList;

        public SmartRuleDetailDeviceStatusNotification(Context context, DeviceStatusNotificationTrigger smartRule)
            : base(context)
        {
            this.smartRule = smartRule;
            Initialize();
        }

        private void Initialize()
        {
            var inflater = LayoutInflater.From(Context);
            inflater.Inflate(Resource.Layout.smart_rule_detail_device_status_notification, this, true);

            // add self as notification device
            if (!smartRule.InputDeviceIDs.Any())
            {
                // A trigger with no input devices is seeded with the activity's current device and
                // marked dirty. If ActiveDevice is null, the list stays empty.
                var dev = ((SmartRuleActivity)Context).ActiveDevice;
                if (dev != null)
                {
                    smartRule.InputDeviceIDs.Add(dev.ID);
                    SetDirty();
                }
            }


            // These lookups only work after the Inflate call above has added the layout to this
            // view.
            deviceList = FindViewById<LinearLayout>(Resource.Id.statusDeviceIds);
            editStatusOk = FindViewById<EditText>(Resource.Id.smart_rule_device_status_notification_ok);
            editStatusError = FindViewById<EditText>(Resource.Id.smart_rule_device_status_notification_error);

            editStatusOk.Text = smartRule.TextStatusOk;
            editStatusError.Text = smartRule.TextStatusError;

            // The initial text is assigned before these handlers are attached, so loading stored
            // values does not mark the rule dirty.
            editStatusOk.TextChanged += (o, args) =>
            {
                SetDirty();
                
            };

            editStatusError.TextChanged += (o, args) =>
            {
                SetDirty();
            };

            var statusOkChecker = FindViewById<CheckBox>(Resource.Id.smart_rule_device_status_notification_ok_check);
            // The chained assignment gives both the checkbox and its field the stored flag; an
            // unchecked box also disables its text field.
            statusOkChecker.Checked = editStatusOk.Enabled = smartRule.DisplayStatusOk;
            statusOkChecker.CheckedChange += (sender, args) =>
            {
                editStatusOk.Enabled = args.IsChecked;
                smartRule.DisplayStatusOk = args.IsChecked;                
                SetDirty();
            };

            var statusErrorChecker = FindViewById<CheckBox>(Resource.Id.smart_rule_device_status_notification_error_check);
            statusErrorChecker.Checked = editStatusError.Enabled = smartRule.DisplayStatusError;
            statusErrorChecker.CheckedChange += (sender, args) =>
            {
                editStatusError.Enabled = args.IsChecked;
                smartRule.DisplayStatusError = args.IsChecked;
                SetDirty();
            };

            FindViewById(Resource.Id.statusDeviceAdd).Click += addDevice_Click;

            // Clock devices are left out of the list because UpdateSmartRule adds the clock
            // itself. IDs that resolve to no device are not shown, but they stay in
            // InputDeviceIDs.
            foreach (var d in smartRule.InputDeviceIDs.Select(id => Storage.GetDevice(Storage.InstallationID, id)).Where(d => d != null && !d.IsInterface(typeof (Clock))))
            {
                AddDevice(inflater, d);
            }
        }

        private void addDevice_Click(object sender, EventArgs e)
        {
            // Hands the picker a snapshot (ToList) of the current input IDs along with the request
            // tag.
            var i = DeviceListActivity.NewInstance(Context, KeyAddDevice, DeviceListActivity.Behaviour.None,
                smartRule.InputDeviceIDs.ToList());                
            ((Activity)Context).StartActivityForResult(i, 10000);
        }

        private void AddDevice(LayoutInflater inflater, Device dev)
        {
            ViewHelper.AddDeviceToLayout(deviceList, inflater, dev, (s, e) =>
                {
                    // The removal callback only drops the ID from the trigger; ViewHelper owns the
                    // row itself.
                    smartRule.InputDeviceIDs.Remove(dev.ID);
                    SetDirty();
                });

        }

        /// <summary>
        /// Requires Context to be a SmartRuleActivity; otherwise the as-cast yields null and the
        /// assignment throws.
        /// </summary>
        protected void SetDirty()
        {
            (Context as SmartRuleActivity).SmartRuleDirty = true;
        }
        
        public void UpdateSmartRule(Trigger smartRule)
        {
            var trigger = (DeviceStatusNotificationTrigger) smartRule;
            
            // The text is read from the fields only here, not in the TextChanged handlers.
            trigger.TextStatusOk = editStatusOk.Text;
            trigger.TextStatusError = editStatusError.Text;

            // add clock, so we are going to save its properties, too
            var clock = Storage.GetTorsaRexClock();
            // Appends the clock ID on each call; for example, input IDs [5] become [5, clock ID].
            smartRule.InputDeviceIDs.Add(clock.ID);
        }

        public void OnDeviceListResult(DeviceListActivity.ResultList e)
        {
            switch (e.RequestTag)
            {
                case KeyAddDevice:
                {
                    // An empty selection returns without marking the rule dirty.
                    if (e.SelectedDevices.Length == 0)
                    {
                        return;
                    }

                    var inflater = LayoutInflater.From(Context);

                    // Each selected ID that resolves to a device gets a row and is appended to the
                    // input IDs.
                    foreach (var dev in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)).Where(dev => dev != null))
                    {
                        AddDevice(inflater, dev);
                        smartRule.InputDeviceIDs.Add(dev.ID);
                    }

                    SetDirty();
                    break;
                }
            }
        }

        /// <summary>
        /// This view has no phase selection, so the result is ignored.
        /// </summary>
        public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e)
        {
        }
    }
}
