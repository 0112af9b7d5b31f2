/*
 * Edits a SimpleAlarmTrigger in place, covering sensor inputs, a start delay in whole minutes, an
 * away-mode option and an option to ignore initial devices. Initialize fills the widgets and wires
 * the handlers, and edits call SetDirty to flag the hosting SmartRuleActivity. Sensors are added
 * through the device picker, whose result is handled in OnDeviceListResult under KeyAddDevice. The
 * away checkbox is applied only in UpdateSmartRule, which also adds the clock device ID and a
 * default notification when none exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.Model;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.IFTTT.Actions;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    public class SmartRuleDetailSimpleAlarm : FrameLayout, SmartRuleActivity.ISmartRuleUpdater
    {
        private const string KeyAddDevice = "KeyAddDevice";
        
        /// <summary>
        /// This interface filter decides which inputs get rows, and its type names are also passed
        /// to the picker.
        /// </summary>
        private static readonly Type[] SupportedSensorTypes = new []
        { 
            typeof(MotionSensor),
            typeof(MotionAndBrightnessSensor),
            typeof(WindowSensor),
            typeof(TiltSensor),
            typeof(GenericSensor),
            typeof(PushButton)
        };

        SimpleAlarmTrigger smartRule;
        LinearLayout deviceList;
        TextView delayInfo;
        /// <summary>
        /// This box reflects whether the away-mode device is one of the inputs, and it is written
        /// back only in UpdateSmartRule.
        /// </summary>
        CheckBox checkAway;

        public SmartRuleDetailSimpleAlarm(Context c, SimpleAlarmTrigger smartRule) : base(c)
        {
            this.smartRule = smartRule;
            Initialize();
        }

        private void Initialize()
        {
            var inflater = LayoutInflater.From(Context);
            inflater.Inflate(Resource.Layout.SmartRuleDetailSimpleAlarm, this, true);

            deviceList = FindViewById<LinearLayout>(Resource.Id.SmartRuleDetailAlarm_SensorList);
            delayInfo = FindViewById<TextView>(Resource.Id.SmartRuleDetailAlarm_TextView_DelayInfo);
            checkAway = FindViewById<CheckBox>(Resource.Id.SRDSA_Check_GlobalAway);

            var addButton = FindViewById(Resource.Id.SmartRuleDetailAlarm_ButtonAddSensor);
            var delayConfigButton = FindViewById(Resource.Id.SmartRuleDetailAlarm_Button_DelayConfig);

            // IDs that resolve to no device, or to an unsupported type, stay in InputDeviceIDs
            // without a row.
            foreach (var dev in smartRule.InputDeviceIDs.Select(id => Storage.GetDevice(Storage.InstallationID, id)).Where(d => d != null && SupportedSensorTypes.Any(t => d.IsInterface(t))))
            {
                AddSensor(inflater, dev);
            }

            UpdateDelayInfoText();

            addButton.Click += add_Click;
            delayConfigButton.Click += btnDelay_Click;

            var aDev = Storage.GetAwayMode();
            // When there is no away-mode device, the box keeps its layout default and
            // UpdateSmartRule ignores it.
            if (aDev != null)
            {
                checkAway.Checked = smartRule.InputDeviceIDs.Contains(aDev.ID);
            }
            checkAway.CheckedChange += (s, e) => SetDirty();

            var checkIgnoreInitial = FindViewById<CheckBox>(Resource.Id.SRDSA_Check_IgnoreInitial);
            checkIgnoreInitial.Checked = smartRule.IgnoreInitialDevices;
            // Unlike the away box, this option is written to the trigger immediately.
            checkIgnoreInitial.CheckedChange += (s, e) => { smartRule.IgnoreInitialDevices = e.IsChecked; SetDirty(); }; 
        }

        private void btnDelay_Click(object sender, EventArgs e)
        {
            var layout = LayoutInflater.From(Context).Inflate(Resource.Layout.DurationDialog, null);
            var seek = layout.FindViewById<SeekBar>(Resource.Id.DurationDialog_SeekBar);
            var info = layout.FindViewById<TextView>(global::Android.Resource.Id.Text1);

            // The bar moves in one-minute steps from 0 to 10.
            seek.Max = 10 /* minutes */;
            seek.ProgressChanged += (s, e2) => 
            { 
                if (e2.Progress == 0) info.Text = Context.GetString(Resource.String.NoStartDelay);
                else info.Text = Context.Resources.GetQuantityString(Resource.Plurals.Minutes, e2.Progress, e2.Progress); 
            };

            new AlertDialog.Builder(Context).SetTitle(Resource.String.AlarmStartDelay_Title).SetView(layout)
            .SetPositiveButton(Resource.String.OK, (a,b) => 
            {
                // Only whole minutes are stored, and Cancel leaves StartDelay unchanged.
                smartRule.StartDelay = TimeSpan.FromMinutes(seek.Progress);
                UpdateDelayInfoText();
                SetDirty();
            })
            .SetNeutralButton(Resource.String.Cancel, (System.EventHandler<DialogClickEventArgs>)null)
            .Show();

            // Setting 1 first and then the real value guarantees a change event, so the label is
            // filled. The stored delay is rounded and clamped: 90 seconds is 1.5 minutes and
            // rounds to 2, while 25 minutes clamps to 10.
            seek.Progress = 1;
            seek.Progress = Math.Max(0, Math.Min(10, (int)Math.Round(smartRule.StartDelay.TotalMinutes)));
        }
            
        private void add_Click(object sender, EventArgs e)
        {
            var intent = DeviceListActivity.NewInstance(Context, KeyAddDevice, DeviceListActivity.Behaviour.None, smartRule.InputDeviceIDs, SupportedSensorTypes.Select(t => t.Name).ToArray());
            ((global::Android.App.Activity)Context).StartActivityForResult(intent, SmartRuleActivity.RequestCodeDeviceList);
        }

        private void AddSensor(LayoutInflater inflater, Device dev)
        {
            ViewHelper.AddDeviceToLayout(deviceList, inflater, dev, (s, e) =>
            {
                smartRule.InputDeviceIDs.Remove(dev.ID);
                SetDirty();
            });
        }

        private void UpdateDelayInfoText()
        {
            // The delay is rounded to whole minutes, so 20 seconds, for example, rounds to 0 and
            // shows the no-delay text.
            int minutes = (int)Math.Round(smartRule.StartDelay.TotalMinutes);
            
            if (minutes == 0)
                delayInfo.Text = Context.GetString(Resource.String.NoStartDelay);
            else
                delayInfo.Text = Context.Resources.GetQuantityString(Resource.Plurals.Minutes, minutes, minutes);
        }

        /// <summary>
        /// The hosting context must be a SmartRuleActivity for the cast to succeed.
        /// </summary>
        void SetDirty()
        {
            (Context as SmartRuleActivity).SmartRuleDirty = true;
        }

        /// <summary>
        /// The smartR argument is not used. The away ID is added or removed only when its presence
        /// differs from the checkbox, so it is never duplicated.
        /// </summary>
        public void UpdateSmartRule(Trigger smartR)
        {
            var aDev = Storage.GetAwayMode();
            if (aDev != null)
            {
                bool hadAway = smartRule.InputDeviceIDs.Contains(aDev.ID);

                if (checkAway.Checked && !hadAway)
                    smartRule.InputDeviceIDs.Add(aDev.ID);
                else if (!checkAway.Checked && hadAway)
                    smartRule.InputDeviceIDs.Remove(aDev.ID);
            }

            var id = Storage.GetTorsaRexClock().ID;
            if (!smartRule.InputDeviceIDs.Contains(id))
                smartRule.InputDeviceIDs.Add(id);

            // This ensures the trigger has at least one notification action.
            if (smartRule.Notifications.Count == 0)
                smartRule.Notifications.Add(new NotifyAction());
        }

        public void OnDeviceListResult(DeviceListActivity.ResultList e)
        {
            switch (e.RequestTag)
            {
            case KeyAddDevice:
                // An empty selection returns early and leaves the rule unmarked.
                if (e.SelectedDevices.Length == 0)
                    return;

                var inflater = LayoutInflater.From(Context);

                foreach (var sensor in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)))
                {
                    AddSensor(inflater, sensor);
                    smartRule.InputDeviceIDs.Add(sensor.ID);
                }

                SetDirty();
                break;
            }
        }

        /// <summary>
        /// This editor starts no phase activity, so phase results are ignored.
        /// </summary>
        public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e)
        {
        }   
    }
}
