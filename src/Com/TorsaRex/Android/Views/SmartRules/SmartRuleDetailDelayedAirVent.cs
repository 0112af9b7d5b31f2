/*
 * Edits a DelayedAirVentTrigger in place, using the same layout, seekbar maps and picker flow as
 * the countdown timer editor but with Switch or GenericSensor inputs. Initialize fills the views
 * from the rule and wires up the controls. Seekbar moves write a TimeSpan from DurationMap or
 * DelayMap into the rule, and picker results return through OnDeviceListResult, keyed by KeyInput
 * or KeyTarget. The target is handled apart from the inputs: both pickers are given the input IDs,
 * the input picker also gets the target ID, and UpdateSmartRule removes the target ID from the
 * inputs.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;

using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.IFTTT;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;

using TorsaRex.Commons;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    /// <summary>
    /// Represents a FrameLayout that is filled with lamps and sensors to define functionality of a delayed air vent
    /// </summary>
    public class SmartRuleDetailDelayedAirVent : FrameLayout, SmartRuleActivity.ISmartRuleUpdater
    {
        /// <summary>
        /// Defines all sensors that are supported by SmartRuleDetailDelayedAirVent.
        /// </summary>
        private static readonly Type[] SupportedSensorTypes = new[] { typeof(global::TorsaRex.Core.Lib.Model.Switch), typeof(GenericSensor) };
        /// <summary>
        /// Maps a bar index to the vent timeout in 29 steps; index 0 is 1 s and index 28 is 24 h.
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
        /// Maps a bar index to the startup delay in 30 steps beginning at TimeSpan.Zero, so the
        /// delay may be zero while the timeout may not.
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
        /// These tags tell the two pickers apart in OnDeviceListResult, since both share request
        /// code 10000.
        /// </summary>
        private const string KeyInput = "KeyInput";
        private const string KeyTarget = "KeyTarget";
        /// <summary>
        /// Edited in place; every control writes straight into this trigger and flags the activity
        /// through SetDirty.
        /// </summary>
        private DelayedAirVentTrigger smartRule;

        private LinearLayout deviceList;
        private TextView durationInfo;
        private TextView delayInfo;
        private TextView targetDeviceInfo;
        private TextView targetDeviceTitle;
        /// <summary>
        /// Its Checked state reaches the rule only in UpdateSmartRule.
        /// </summary>
        private RadioButton keepOn;

        public SmartRuleDetailDelayedAirVent(global::Android.Content.Context c, DelayedAirVentTrigger smartRule)
            : base(c)
        {
            this.smartRule = smartRule;
            Initialize();
        }

        private void Initialize()
        {
            // 0 means no target yet, so the activity's active device is taken and the rule is
            // flagged dirty; with no active device the ID stays 0.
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
            // The layout is inflated and attached to this view, so the lookups below search it.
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

            // Rows are shown only for IDs that resolve, are not the target, and are a Switch or
            // GenericSensor; hidden IDs remain in InputDeviceIDs.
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

            // The pair of radio buttons mirrors ActivatedSwitchState, and only keepOn gets a
            // change handler.
            keepOn.Checked = smartRule.ActivatedSwitchState;
            FindViewById<RadioButton>(Resource.Id.radioTurnOff).Checked = !smartRule.ActivatedSwitchState;

            keepOn.CheckedChange += (s, e) => SetDirty();

            // Takes the first entry at or above the stored timeout: 12 s gives index 5 (15 s).
            // Above 24 h FindIndex returns -1, so the bar starts at index 0.
            int index = Array.FindIndex(DurationMap, t => t >= smartRule.Timeout);
            durationBar.Max = DurationMap.Length -1;
            durationBar.Progress = Math.Max(index, 0);
            // Hooked after Progress is set, so loading the view does not rewrite Timeout or flag
            // the rule.
            durationBar.ProgressChanged += (s, e) =>
            {
                smartRule.Timeout = DurationMap[e.Progress];
                UpdateDurationInfoText();
                SetDirty();
            };

            // The delay snaps the same way: 0 gives index 0, and 45 s gives index 10 (50 s).
            index = Array.FindIndex(DelayMap, t => t >= smartRule.StartupDelay);
            delayBar.Max = DelayMap.Length - 1;
            delayBar.Progress = Math.Max(index, 0);
            delayBar.ProgressChanged += (s, e) =>
            {
                // A move stores the exact map entry, replacing any unsnapped value the rule held.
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
            if (d != null)
            {
                // The icon resource is ic_device_0 plus the Icon value, so the drawable IDs must
                // follow enum order without gaps.
                Drawable drawable = Context.Resources.GetDrawable(Resource.Drawable.ic_device_0 + (int)d.Icon);
                Drawable[] compoundDrawables = targetDeviceInfo.GetCompoundDrawables();
                // Keeps the top, right and bottom drawables (indices 1 to 3) and swaps only the
                // left one.
                targetDeviceInfo.SetCompoundDrawablesWithIntrinsicBounds(drawable, compoundDrawables[1], compoundDrawables[2], compoundDrawables[3]);
                targetDeviceInfo.Text = d.Name;
                targetDeviceTitle.Text = Context.GetString(Resource.String.smart_timer_normal_onoff_title, d.Name);
            }
        }

        private void targetDeviceInfo_Click(object sender, EventArgs args)
        {
            // The target picker is given the current input IDs here, where the countdown editor
            // passes null; the offered types come from the trigger type.
            var intent = DeviceListActivity.NewInstance(
                Context,
                KeyTarget,
                DeviceListActivity.Behaviour.PickSingleDevice,
                smartRule.InputDeviceIDs,
                Trigger.GetDeviceTypesOfferingToAdd(smartRule.GetType()).Select(t => t.Name).ToArray());

            ((global::Android.App.Activity)Context).StartActivityForResult(intent, 10000);
        }

        private void add_Click(object sender, EventArgs e)
        {
            // ConcatItem appends the target ID to the input IDs, so the list handed to the input
            // picker includes every device the rule already uses.
            var intent = DeviceListActivity.NewInstance(
                Context,
                KeyInput,
                DeviceListActivity.Behaviour.None,
                smartRule.InputDeviceIDs.ConcatItem(smartRule.TargetDeviceID),
                SupportedSensorTypes.Select(t => t.Name).ToArray());

            ((global::Android.App.Activity)Context).StartActivityForResult(intent, 10000);
        }

        private void AddSensor(LayoutInflater inflater, Device dev)
        {
            // Removing a row drops its ID from the rule and flags the rule dirty.
            ViewHelper.AddDeviceToLayout(deviceList, inflater, dev, (s, e) =>
            {
                smartRule.InputDeviceIDs.Remove(dev.ID);
                SetDirty();
            });
        }

        private void UpdateDurationInfoText()
        {
            // Hours come from TotalHours, so a 24 h timeout shows 24:00:00 and 2 min 5 s shows
            // 00:02:05.
            durationInfo.Text = string.Format("{0:00}:{1:00}:{2:00}", (int)smartRule.Timeout.TotalHours, smartRule.Timeout.Minutes, smartRule.Timeout.Seconds);
        }

        private void UpdateDelayInfoText()
        {
            delayInfo.Text = string.Format("{0:00}:{1:00}:{2:00}", (int)smartRule.StartupDelay.TotalHours, smartRule.StartupDelay.Minutes, smartRule.StartupDelay.Seconds);
        }

        /// <summary>
        /// Throws NullReferenceException unless the Context is a SmartRuleActivity.
        /// </summary>
        private void SetDirty()
        {
            (Context as SmartRuleActivity).SmartRuleDirty = true;
        }

        public void UpdateSmartRule(Trigger smartR)
        {
            // Applies the values that are not written on change, starting with the clock device if
            // Storage returns one.
            Device clock = Storage.GetTorsaRexClock();
            if (clock != null)
            {
                smartRule.InputDeviceIDs.Add(clock.ID);
            }

            // Runs after the clock is added, so the target ID is gone from the inputs even when
            // the target is the clock.
            smartRule.InputDeviceIDs.Remove(smartRule.TargetDeviceID);
            smartRule.ActivatedSwitchState = keepOn.Checked;
        }

        public void OnDeviceListResult(DeviceListActivity.ResultList e)
        {
            string tag = e.RequestTag;

            switch (tag)
            {
                case KeyTarget:
                    // Only index 0 is read, so the single-device picker is expected to return at
                    // least one ID. This section has no braces, so didNew is in scope for the
                    // whole switch block.
                    long didNew = e.SelectedDevices[0];

                    // Re-picking the current target neither changes nor flags the rule.
                    if (didNew != smartRule.TargetDeviceID)
                    {
                        smartRule.TargetDeviceID = didNew;
                        SetDirty();
                        UpdateTargetDevice();
                    }

                    break;

                case KeyInput:
                    {
                        // With nothing picked the method returns before SetDirty.
                        if (e.SelectedDevices.Length == 0)
                            return;

                        LayoutInflater inflater = LayoutInflater.From(Context);

                        // Each ID gets a row and joins InputDeviceIDs, and a single SetDirty
                        // follows the loop.
                        foreach (var d in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)))
                        {
                            AddSensor(inflater, d);
                            smartRule.InputDeviceIDs.Add(d.ID);
                        }

                        SetDirty();
                    }
                    break;
            }
        }

        /// <summary>
        /// This view starts no phase request, so the interface callback is left empty.
        /// </summary>
        public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e)
        {

        }
    }
}
