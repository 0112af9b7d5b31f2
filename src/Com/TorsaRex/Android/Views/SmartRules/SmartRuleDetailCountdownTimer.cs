/*
 * Edits a CountdownTimerTrigger in place inside an inflated layout. Initialize fills the views
 * from the rule and wires up the seekbars, radio buttons and two device pickers. A seekbar move
 * turns the bar index into a fixed TimeSpan from DurationMap or DelayMap and writes it straight
 * into the rule. Picker results return through OnDeviceListResult, told apart by the KeyInput and
 * KeyTarget tags. Every edit calls SetDirty on the hosting SmartRuleActivity, while the radio
 * choice and the clock input reach the rule only when UpdateSmartRule runs.
 */
using System;
using System.Linq;

using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

using TorsaRex.Core.Lib.IFTTT;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;

using TorsaRex.Commons;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    /// <summary>
    /// Represents a FrameLayout that is filled with lamps and sensors to define functionality of a smart button (timer)
    /// </summary>
    public class SmartRuleDetailCountdownTimer : FrameLayout, SmartRuleActivity.ISmartRuleUpdater
    {
        /// <summary>
        /// Defines all sensors that are supported by SmartRuleDetailCountdownTimer.
        /// </summary>
        private static readonly Type[] SupportedSensorTypes = new[] { typeof(PushButton) };
        /// <summary>
        /// Maps a bar index to a timeout in 29 steps from 1 s to 24 h; index 0 is 1 s, so the bar
        /// cannot set a zero timeout.
        /// </summary>
        private static readonly TimeSpan[] DurationMap = new[]
        {
            TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(3), TimeSpan.FromSeconds(5),
            TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(15), TimeSpan.FromSeconds(20), TimeSpan.FromSeconds(30),
            TimeSpan.FromSeconds(40), TimeSpan.FromSeconds(50), TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(2),
            TimeSpan.FromMinutes(3), TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(10), TimeSpan.FromMinutes(15),
            TimeSpan.FromMinutes(20), TimeSpan.FromMinutes(40), TimeSpan.FromHours(1), TimeSpan.FromHours(2),
            TimeSpan.FromHours(3), TimeSpan.FromHours(4), TimeSpan.FromHours(5), TimeSpan.FromHours(6),
            TimeSpan.FromHours(8), TimeSpan.FromHours(10), TimeSpan.FromHours(14), TimeSpan.FromHours(18),
            TimeSpan.FromHours(24)
        };
        /// <summary>
        /// Maps a bar index to a startup delay in 30 steps; unlike DurationMap it starts at
        /// TimeSpan.Zero, so index 0 means no delay and index 5 is 10 s.
        /// </summary>
        private static readonly TimeSpan[] DelayMap = new[]
        {
            TimeSpan.Zero, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(3),
            TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(15), TimeSpan.FromSeconds(20),
            TimeSpan.FromSeconds(30), TimeSpan.FromSeconds(40), TimeSpan.FromSeconds(50), TimeSpan.FromMinutes(1),
            TimeSpan.FromMinutes(2), TimeSpan.FromMinutes(3), TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(10),
            TimeSpan.FromMinutes(15), TimeSpan.FromMinutes(20), TimeSpan.FromMinutes(40), TimeSpan.FromHours(1),
            TimeSpan.FromHours(2), TimeSpan.FromHours(3), TimeSpan.FromHours(4), TimeSpan.FromHours(5),
            TimeSpan.FromHours(6), TimeSpan.FromHours(8), TimeSpan.FromHours(10), TimeSpan.FromHours(14),
            TimeSpan.FromHours(18), TimeSpan.FromHours(24)
        };

        /// <summary>
        /// Request tags handed to DeviceListActivity and matched in OnDeviceListResult; both
        /// pickers use request code 10000, so the tag alone tells which one returned.
        /// </summary>
        private const string KeyInput = "KeyInput";
        private const string KeyTarget = "KeyTarget";
        /// <summary>
        /// The rule being edited; changes are written into this object directly as they happen.
        /// </summary>
        private CountdownTimerTrigger smartRule;

        private LinearLayout deviceList;
        private TextView durationInfo;
        private TextView delayInfo;
        private TextView targetDeviceInfo;
        private TextView targetDeviceTitle;
        /// <summary>
        /// Its Checked state is read into ActivatedSwitchState only in UpdateSmartRule; toggling it
        /// just marks the rule dirty.
        /// </summary>
        private RadioButton keepOn;

        public SmartRuleDetailCountdownTimer(global::Android.Content.Context c, CountdownTimerTrigger smartRule)
            : base(c)
        {
            this.smartRule = smartRule;
            Initialize();
        }

        private void Initialize()
        {
            // A TargetDeviceID of 0 counts as unset and defaults to the activity's active device;
            // SetDirty flags the rule as changed even if the user edits nothing else.
            if (smartRule.TargetDeviceID == 0)
            {
                Device td = ((SmartRuleActivity)Context).ActiveDevice;
                if (td != null)
                {
                    smartRule.TargetDeviceID = td.ID;
                    SetDirty();
                }
            }

            LayoutInflater inflater = LayoutInflater.From(Context);
            // The layout is attached to this view, so the FindViewById calls below search it.
            inflater.Inflate(Resource.Layout.smart_rule_timer_detail, this, true);

            deviceList = FindViewById<LinearLayout>(Resource.Id.list);
            targetDeviceInfo = FindViewById<TextView>(Resource.Id.txtTargetDevice);
            targetDeviceTitle = FindViewById<TextView>(Resource.Id.txtTargetDeviceTitle);
            keepOn = FindViewById<RadioButton>(Resource.Id.radioKeepOn);

            SeekBar durationBar;
            ViewHelper.SetupSmartRuleSeekbar(this, out durationInfo, out durationBar, Resource.Id.txtTriggerLengthDesc, Resource.String.smart_button_timer_duration_title);
            SeekBar delayBar;
            ViewHelper.SetupSmartRuleSeekbar(this, out delayInfo, out delayBar, Resource.Id.txtTriggerDelayDesc, Resource.String.smart_button_timer_delay_title);

            var addBtn = FindViewById(Resource.Id.addSensorBtn);

            // Only IDs that resolve to a device, are not the target and implement PushButton get a
            // row; the others stay in InputDeviceIDs but are not shown.
            var devices = smartRule
                .InputDeviceIDs
                .Select(id => Storage.GetDevice(Storage.InstallationID, id))
                .Where(d => d != null && d.ID != smartRule.TargetDeviceID && SupportedSensorTypes.Any(t => d.IsInterface(t)));
            foreach (var device in devices)
                AddSensor(inflater, device);

            UpdateDurationInfoText();
            UpdateDelayInfoText();

            UpdateTargetDevice();

            targetDeviceInfo.Click += targetDeviceInfo_Click;

            keepOn.Checked = smartRule.ActivatedSwitchState;
            FindViewById<RadioButton>(Resource.Id.radioTurnOff).Checked = !smartRule.ActivatedSwitchState;

            keepOn.CheckedChange += (s, e) => SetDirty();

            // Snaps the stored timeout to the first entry not below it: 4 s gives index 3 (5 s). A
            // value above 24 h yields -1, which Math.Max turns into index 0 (1 s). The text still
            // shows the unsnapped value until the bar moves.
            int index = Array.FindIndex(DurationMap, t => t >= smartRule.Timeout);
            durationBar.Max = DurationMap.Length -1;
            durationBar.Progress = Math.Max(index, 0);
            // Subscribed after Progress is set, so the initial snap neither overwrites Timeout nor
            // marks the rule dirty.
            durationBar.ProgressChanged += (s, e) =>
            {
                smartRule.Timeout = DurationMap[e.Progress];
                UpdateDurationInfoText();
                SetDirty();
            };

            // Same snapping for the delay: 7 s gives index 5 (10 s), and zero gives index 0.
            index = Array.FindIndex(DelayMap, t => t >= smartRule.StartupDelay);
            delayBar.Max = DelayMap.Length - 1;
            delayBar.Progress = Math.Max(index, 0);
            delayBar.ProgressChanged += (s, e) =>
            {
                smartRule.StartupDelay = DelayMap[e.Progress];
                UpdateDelayInfoText();
                SetDirty();
            };

            addBtn.Click += add_Click;
        }

        /// <summary>
        /// Displays the correct target device.
        /// </summary>
        private void UpdateTargetDevice()
        {
            Device d = Storage.GetDevice(Storage.InstallationID, smartRule.TargetDeviceID);
            // An ID that Storage cannot resolve leaves the views as they were.
            if (d != null)
            {
                // Picks the icon by adding the Icon value to ic_device_0, which needs the drawable
                // IDs to be consecutive in enum order.
                Drawable drawable = Context.Resources.GetDrawable(Resource.Drawable.ic_device_0 + (int)d.Icon);
                // Compound drawables come as left, top, right, bottom; only the left one is
                // replaced.
                Drawable[] compoundDrawables = targetDeviceInfo.GetCompoundDrawables();
                targetDeviceInfo.SetCompoundDrawablesWithIntrinsicBounds(drawable, compoundDrawables[1], compoundDrawables[2], compoundDrawables[3]);
                targetDeviceInfo.Text = d.Name;
                targetDeviceTitle.Text = Context.GetString(Resource.String.smart_timer_normal_onoff_title, d.Name);
            }
        }

        private void targetDeviceInfo_Click(object sender, EventArgs args)
        {
            // Opens a single-device picker tagged KeyTarget that offers the device types the
            // trigger type allows; its result arrives in OnDeviceListResult.
            var intent = DeviceListActivity.NewInstance(
                Context,
                KeyTarget,
                DeviceListActivity.Behaviour.PickSingleDevice,
                null,
                Trigger.GetDeviceTypesOfferingToAdd(smartRule.GetType()).Select(t => t.Name).ToArray());

            ((global::Android.App.Activity)Context).StartActivityForResult(intent, 10000);
        }

        private void add_Click(object sender, EventArgs e)
        {
            // Opens a picker tagged KeyInput that is limited to the PushButton type name and given
            // the current input IDs.
            var intent = DeviceListActivity.NewInstance(
                Context,
                KeyInput,
                DeviceListActivity.Behaviour.None,
                smartRule.InputDeviceIDs,
                SupportedSensorTypes.Select(t => t.Name).ToArray());

            ((global::Android.App.Activity)Context).StartActivityForResult(intent, 10000);
        }

        private void AddSensor(LayoutInflater inflater, Device dev)
        {
            // The row's callback removes the device's ID from the rule and marks it dirty.
            ViewHelper.AddDeviceToLayout(deviceList, inflater, dev, (s, e) =>
            {
                smartRule.InputDeviceIDs.Remove(dev.ID);
                SetDirty();
            });
        }

        private void UpdateDurationInfoText()
        {
            // Uses TotalHours so 24 h reads 24:00:00 rather than 00:00:00; 90 s reads 00:01:30.
            durationInfo.Text = string.Format("{0:00}:{1:00}:{2:00}", (int)smartRule.Timeout.TotalHours, smartRule.Timeout.Minutes, smartRule.Timeout.Seconds);
        }

        private void UpdateDelayInfoText()
        {
            delayInfo.Text = string.Format("{0:00}:{1:00}:{2:00}", (int)smartRule.StartupDelay.TotalHours, smartRule.StartupDelay.Minutes, smartRule.StartupDelay.Seconds);
        }

        /// <summary>
        /// Needs a SmartRuleActivity host: with any other Context the as-cast yields null and this
        /// throws NullReferenceException.
        /// </summary>
        private void SetDirty()
        {
            (Context as SmartRuleActivity).SmartRuleDirty = true;
        }

        /// <summary>
        /// Writes what is not pushed on change: the clock device, if Storage has one, joins the
        /// inputs, and the radio choice becomes ActivatedSwitchState.
        /// </summary>
        public void UpdateSmartRule(Trigger smartR)
        {
            Device clock = Storage.GetTorsaRexClock();
            if (clock != null)
            {
                smartRule.InputDeviceIDs.Add(clock.ID);
            }

            smartRule.ActivatedSwitchState = keepOn.Checked;
        }

        public void OnDeviceListResult(DeviceListActivity.ResultList e)
        {
            string tag = e.RequestTag;

            switch (tag)
            {

                case KeyInput:
                    {
                        // An empty selection returns early, leaving the rule and its dirty flag
                        // untouched.
                        if (e.SelectedDevices.Length == 0)
                            return;
                        
                        LayoutInflater inflater = LayoutInflater.From(Context);

                        // Each picked ID gets a row and is added to the rule, then one SetDirty
                        // covers the whole batch.
                        foreach (var d in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)))
                        {
                            AddSensor(inflater, d);
                            smartRule.InputDeviceIDs.Add(d.ID);
                        }

                        SetDirty();
                    }
                    break;
                case KeyTarget:
                    {
                        // Only the first pick is read, so the result is expected to hold at least
                        // one ID.
                        long didNew = e.SelectedDevices[0];

                        // Choosing the current target again changes nothing and does not mark the
                        // rule dirty.
                        if (didNew != smartRule.TargetDeviceID)
                        {
                            smartRule.TargetDeviceID = didNew;
                            SetDirty();
                            UpdateTargetDevice();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// This view starts no phase request, so the callback has nothing to handle.
        /// </summary>
        public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e)
        {

        }
    }
}
