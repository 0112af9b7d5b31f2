/*
 * Edits a timer trigger inside SmartRuleActivity. It shows the sensor devices that start the
 * timer, one target device, a duration and a start delay chosen from fixed steps, and a keep-on or
 * keep-off switch state. Seek bar moves and device row removals write straight into the trigger
 * and flag the activity as dirty. Device choices come back through OnDeviceListResult after
 * DeviceListActivity returns, and a request tag tells the two kinds of pick apart. UpdateSmartRule
 * completes the trigger by adding the clock device to the inputs and copying the radio state.
 */
using Android.Content;
using Android.Widget;
using System;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;
using Android.Views;
using Android.Graphics;
using System.Linq;
using TorsaRex.Commons;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    public class SmartRuleDetailTimer : FrameLayout, SmartRuleActivity.ISmartRuleUpdater
    {
        private  TimerTrigger smartRule;

        LinearLayout deviceList;
        TextView durationInfo;
        TextView delayInfo;
        TextView targetDeviceInfo;
        TextView targetDeviceTitle;

        /// <summary>
        /// Request tags: both pickers use one request code, so OnDeviceListResult tells them apart
        /// by these strings.
        /// </summary>
        private const string KeyAddSensor = "KeyAddSensor";
        private const string KeyAddTarget = "KeyAddTarget";

        /// <summary>
        /// Device interfaces accepted as sensors; the sensor picker is given their names, and
        /// AddSensors skips any input that matches none of them.
        /// </summary>
        private static readonly Type[] SupportedSensorTypes = { typeof(global::TorsaRex.Core.Lib.Model.Switch), typeof(GenericSensor), typeof (PushButton) };

        private RadioButton keepOn;

        /// <summary>
        /// Timeout steps for the seek bar: progress n selects entry n, so the bar moves in uneven
        /// steps from 1 s up to 24 h.
        /// </summary>
        private static readonly TimeSpan[] DurationMap = {
                TimeSpan.FromSeconds(1),
                TimeSpan.FromSeconds(2),
                TimeSpan.FromSeconds(3),
                TimeSpan.FromSeconds(5),
                TimeSpan.FromSeconds(10),
                TimeSpan.FromSeconds(15),
                TimeSpan.FromSeconds(20),
                TimeSpan.FromSeconds(30),
                TimeSpan.FromSeconds(40),
                TimeSpan.FromSeconds(50),
                TimeSpan.FromMinutes(1),
                TimeSpan.FromMinutes(2),
                TimeSpan.FromMinutes(3),
                TimeSpan.FromMinutes(5),
                TimeSpan.FromMinutes(10),
                TimeSpan.FromMinutes(15),
                TimeSpan.FromMinutes(20),
                TimeSpan.FromMinutes(40),
                TimeSpan.FromHours(1),
                TimeSpan.FromHours(2),
                TimeSpan.FromHours(3),
                TimeSpan.FromHours(4),
                TimeSpan.FromHours(5),
                TimeSpan.FromHours(6),
                TimeSpan.FromHours(8),
                TimeSpan.FromHours(10),
                TimeSpan.FromHours(14),
                TimeSpan.FromHours(18),
                TimeSpan.FromHours(24),
            };

        /// <summary>
        /// The same steps as DurationMap with zero added in front, so the start delay can be set to
        /// none.
        /// </summary>
        private static readonly TimeSpan[] DelayMap = {
                TimeSpan.Zero,
                TimeSpan.FromSeconds(1),
                TimeSpan.FromSeconds(2),
                TimeSpan.FromSeconds(3),
                TimeSpan.FromSeconds(5),
                TimeSpan.FromSeconds(10),
                TimeSpan.FromSeconds(15),
                TimeSpan.FromSeconds(20),
                TimeSpan.FromSeconds(30),
                TimeSpan.FromSeconds(40),
                TimeSpan.FromSeconds(50),
                TimeSpan.FromMinutes(1),
                TimeSpan.FromMinutes(2),
                TimeSpan.FromMinutes(3),
                TimeSpan.FromMinutes(5),
                TimeSpan.FromMinutes(10),
                TimeSpan.FromMinutes(15),
                TimeSpan.FromMinutes(20),
                TimeSpan.FromMinutes(40),
                TimeSpan.FromHours(1),
                TimeSpan.FromHours(2),
                TimeSpan.FromHours(3),
                TimeSpan.FromHours(4),
                TimeSpan.FromHours(5),
                TimeSpan.FromHours(6),
                TimeSpan.FromHours(8),
                TimeSpan.FromHours(10),
                TimeSpan.FromHours(14),
                TimeSpan.FromHours(18),
                TimeSpan.FromHours(24),
            };

        public SmartRuleDetailTimer(Context c, TimerTrigger smartRule)
            : base(c)
        {
            this.smartRule = smartRule;
            Initialize();
        }

        void Initialize()
        {
            // A target ID of 0 counts as unset. The active device becomes the target only when it
            // is already one of the trigger's inputs, and that choice counts as an edit.
            if (smartRule.TargetDeviceID == 0)
            {
                var device = ((SmartRuleActivity)Context).ActiveDevice;
                if (device != null && smartRule.InputDeviceIDs.Contains(device.ID))
                {
                    smartRule.TargetDeviceID = device.ID;
                    SetDirty();
                }
            }

            var inflater = LayoutInflater.From(Context);

            inflater.Inflate(Resource.Layout.LayoutSmartRuleDetailTimer, this);

            deviceList = FindViewById<LinearLayout>(Resource.Id.LayoutSmartRuleDetailDeviceList);

            SeekBar durartionSeekBar;
            ViewHelper.SetupSmartRuleSeekbar(this, out durationInfo, out durartionSeekBar, Resource.Id.LayoutSmartRuleDetailTimerDurationSeek, Resource.String.SmartRuleDetailTimerDurationInfo);

            SeekBar delaySeekBar;
            ViewHelper.SetupSmartRuleSeekbar(this, out delayInfo, out delaySeekBar, Resource.Id.LayoutSmartRuleDetailTimerDelaySeek, Resource.String.SmartRuleDetailTimerDelayInfo);

            var add = FindViewById(Resource.Id.LayoutSmartRuleDetailTimerAddSensor);

            targetDeviceInfo = FindViewById<TextView>(Resource.Id.LayoutSmartRuleDetailTimerTargetText);
            targetDeviceTitle = FindViewById<TextView>(Resource.Id.LayoutSmartRuleDetailTimerTargetTitle);

            keepOn = FindViewById<RadioButton>(Resource.Id.LayoutSmartRuleDetailTimerKeepOn);
               
            // Add Control devices
            AddSensors(inflater);

            // The info texts and the target row are filled from the stored trigger before any
            // listener is attached.
            UpdateDurationInfoText();
            UpdateDelayInfoText();
            UpdateTargetDevice();

            targetDeviceInfo.Click += targetDeviceInfo_Click;

            // The radio buttons are set before CheckedChange is attached, so showing the stored
            // state does not flag an edit. The handler only flags the rule as changed; the state
            // itself is read back in UpdateSmartRule.
            keepOn.Checked = smartRule.ActivatedSwitchState;
            FindViewById<RadioButton>(Resource.Id.LayoutSmartRuleDetailTimerKeepOff).Checked = !smartRule.ActivatedSwitchState;

            keepOn.CheckedChange += (s, e) =>
            {
                SetDirty();
            };

            // The bar shows the first step at or above the stored timeout: 4 s gives index 3 (5
            // s), and the trigger keeps 4 s until the bar is moved. A value above 24 h gives -1,
            // which is clamped to 0, so the bar shows 1 s.
            int idx = Array.FindIndex(DurationMap, t => t >= smartRule.Timeout);

            durartionSeekBar.Max = DurationMap.Length - 1;
            durartionSeekBar.Progress = Math.Max(idx, 0);

            durartionSeekBar.ProgressChanged += (s, e) =>
            {
                smartRule.Timeout = DurationMap[e.Progress];
                UpdateDurationInfoText();
                SetDirty();
            };

            // Same lookup for the delay; a zero delay lands on index 0.
            idx = Array.FindIndex(DelayMap, t => t >= smartRule.StartupDelay);

            delaySeekBar.Max = DelayMap.Length - 1;
            delaySeekBar.Progress = Math.Max(idx, 0);

            delaySeekBar.ProgressChanged += (s, e) =>
            {
                smartRule.StartupDelay = DelayMap[e.Progress];
                UpdateDelayInfoText();
                SetDirty();
            };

            add.Click += add_Click;
        }

        void UpdateTargetDevice()
        {
            var device = Storage.GetDevice(Storage.InstallationID, smartRule.TargetDeviceID);
            // When no stored device matches, for example while the target ID is still 0, the row
            // keeps what the layout or the last update gave it.
            if (device != null)
            {
                // Picks the drawable by adding the icon's enum value to devtype_0, which relies on
                // the devtype drawables having consecutive resource ids in icon order.
                var deviceImg = Context.Resources.GetDrawable(Resource.Drawable.devtype_0 + (int)device.Icon);

                // Only the left compound drawable is replaced; top, right and bottom (indices 1 to
                // 3) are kept as they are.
                var drawables = targetDeviceInfo.GetCompoundDrawables();
                targetDeviceInfo.SetCompoundDrawablesWithIntrinsicBounds(deviceImg, drawables[1], drawables[2], drawables[3]);

                targetDeviceInfo.Text = device.Name;
                targetDeviceTitle.Text = Context.GetString(Resource.String.SmartRuleDetailTimertTargetTitle, device.Name);
            }
        }

        void targetDeviceInfo_Click(object sender, EventArgs args)
        {
            // Opens a single-device pick. The picker is given the current inputs without the
            // target, and the names of the device types the trigger offers to add.
            var intent = DeviceListActivity.NewInstance(Context, KeyAddTarget,
                DeviceListActivity.Behaviour.PickSingleDevice, smartRule.InputDeviceIDs.Except(new[] { smartRule.TargetDeviceID }).ToList(),
                    Trigger.GetDeviceTypesOfferingToAdd(smartRule.GetType()).Select(t => t.Name).ToArray());

            ((global::Android.App.Activity)Context).StartActivityForResult(intent, SmartRuleActivity.RequestCodeDeviceList);
        }

        void add_Click(object sender, EventArgs e)
        {
            // Opens a multi-device pick with the current inputs and the sensor type names; the
            // result arrives in OnDeviceListResult under KeyAddSensor.
            var intent = DeviceListActivity.NewInstance(Context, KeyAddSensor, DeviceListActivity.Behaviour.None, smartRule.InputDeviceIDs,
                SupportedSensorTypes.Select(t => t.Name).ToArray());

            ((global::Android.App.Activity)Context).StartActivityForResult(intent, SmartRuleActivity.RequestCodeDeviceList);
        }

        /// <summary>
        /// One row for each input that is a supported sensor, the target left out.
        /// </summary>
        void AddSensors(LayoutInflater inflater)
        {
            // Input IDs with no stored device are skipped, and so is the target, which has its own
            // row.
            foreach (var inputDevice in smartRule.InputDeviceIDs
                .Select(id => Storage.GetDevice(Storage.InstallationID, id))
                .Where(d => d != null
                    && d.ID != smartRule.TargetDeviceID
                    && SupportedSensorTypes.Any(t => d.IsInterface(t)))
                )
            {
                AddSensor(inflater, inputDevice);
            }
        }

        void AddSensor(LayoutInflater inflater, Device dev)
        {
            // The row's remove callback drops the ID from the trigger's inputs and flags the rule
            // as dirty.
            ViewHelper.AddDeviceToLayout(deviceList, inflater, dev, (s, e) =>
           {
               smartRule.InputDeviceIDs.Remove(dev.ID);
               SetDirty();
           });
        }

        void UpdateDurationInfoText()
        {
            // Total hours keep the hour field from wrapping: 24 h shows 24:00:00 and 90 min shows
            // 01:30:00.
            durationInfo.Text = string.Format("{0:00}:{1:00}:{2:00}", (int)smartRule.Timeout.TotalHours, smartRule.Timeout.Minutes, smartRule.Timeout.Seconds);
        }

        void UpdateDelayInfoText()
        {
            delayInfo.Text = string.Format("{0:00}:{1:00}:{2:00}", (int)smartRule.StartupDelay.TotalHours, smartRule.StartupDelay.Minutes, smartRule.StartupDelay.Seconds);
        }

        /// <summary>
        /// Context must be a SmartRuleActivity; this only marks the rule as changed.
        /// </summary>
        private void SetDirty()
        {
            (Context as SmartRuleActivity).SmartRuleDirty = true;
        }

        #region ISmartRuleUpdater
        public void UpdateSmartRule(Trigger smartR)
        {
            // The clock device is added to the inputs only when it is not already there.
            var tapClock = Storage.GetTorsaRexClock();
            if (!smartRule.InputDeviceIDs.Contains(tapClock.ID))
            {
                smartRule.InputDeviceIDs.Add(tapClock.ID);
            }

            // This is the only place where the radio choice is written into the trigger.
            smartRule.ActivatedSwitchState = keepOn.Checked;          
        }

        public void OnDeviceListResult(DeviceListActivity.ResultList e)
        {
            string requestTag = e.RequestTag;
            // An empty pick returns without flagging a change.
            if (requestTag == KeyAddSensor)
            {
                if (e.SelectedDevices.Length == 0)
                    return;

                var inflater = LayoutInflater.From(Context);

                // Each picked device gets a row, and its ID is appended to the inputs.
                foreach (var addedDevice in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)))
                {
                    AddSensor(inflater, addedDevice);
                    smartRule.InputDeviceIDs.Add(addedDevice.ID);
                }
                SetDirty();
            }
            else if (requestTag == KeyAddTarget)
            {
                var newTargetId = e.SelectedDevices[0];
                if (newTargetId != smartRule.TargetDeviceID)
                {
                    // The old target stops being an input, and the new target is added only if it
                    // is not already listed, so the target always stays among the inputs.
                    smartRule.InputDeviceIDs.Remove(smartRule.TargetDeviceID);
                    smartRule.TargetDeviceID = newTargetId;
                    if (!smartRule.InputDeviceIDs.Contains(newTargetId))
                    {
                        smartRule.InputDeviceIDs.Add(newTargetId);
                    }
                    SetDirty();
                    UpdateTargetDevice();

                    // The sensor rows are rebuilt so the new target is no longer listed as a sensor.
                    deviceList.RemoveAllViews();
                    AddSensors(LayoutInflater.From(Context));
                }
            }
        }

        /// <summary>
        /// Phase results have no effect on a timer trigger; the empty body only meets the
        /// interface.
        /// </summary>
        public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e)
        {
        }

        #endregion ISmartRuleUpdater


    }
}
