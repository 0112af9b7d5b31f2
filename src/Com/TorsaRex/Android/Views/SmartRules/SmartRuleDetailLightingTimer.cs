/*
 * Lets the user edit a lighting-timer rule: which motion sensors turn the light on, an optional
 * brightness sensor, how long the light stays on, a brightness percentage and the switch-on
 * actions. Initialize builds the views and fills empty sensor slots from the hosting activity's
 * active device. Device choices go out to DeviceListActivity and come back through
 * OnDeviceListResult, where the request tag says which picker answered. Every handler writes
 * straight into the shared LightingTimerTrigger and then sets the activity's SmartRuleDirty flag.
 * UpdateSmartRule then rebuilds the rule's InputDeviceIDs from the chosen sensors plus the clock
 * device.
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
    using global::TorsaRex.Core.Lib;
    using global::TorsaRex.Core.Lib.Model;
    using global::TorsaRex.Core.Lib.IFTTT.Triggers;
    using global::TorsaRex.Core.Lib.IFTTT.Actions;
    using Toolbar = global::Android.Support.V7.Widget.Toolbar;

    public class SmartRuleDetailLightingTimer : FrameLayout, SmartRuleActivity.ISmartRuleUpdater
    {
        /// <summary>
        /// Device interfaces accepted as motion inputs. They are used to seed from the active
        /// device, to filter the rows built at start-up and, as type names, to limit the device
        /// picker.
        /// </summary>
        static readonly Type[] SupportedSensorTypes = new[]
        {
            typeof(MotionSensor),
            typeof(MotionAndBrightnessSensor),
            typeof(GenericSensor)
        };

        /// <summary>
        /// MotionAndBrightnessSensor is also listed as a motion input, so one such device can fill
        /// both roles.
        /// </summary>
        static readonly Type[] SupportedBrightnessTypes = new[]
        {
            typeof(BrightnessSensor),
            typeof(MotionAndBrightnessSensor)
        };

        /// <summary>
        /// Output device types offered by the picker when an action is added.
        /// </summary>
        static readonly Type[] SupportedTargetTypes = new[]
        {
            typeof(global::TorsaRex.Core.Lib.Model.Switch),
            typeof(HueBulb),
            typeof(Dimmer)
        };

        /// <summary>
        /// The duration slider's position is an index into this ascending table. The slider
        /// therefore has ten steps from 30 seconds to one hour rather than a continuous range.
        /// </summary>
        static readonly TimeSpan[] DurationMap = new[]
        {
            TimeSpan.FromSeconds(30),
            TimeSpan.FromMinutes(1),
            TimeSpan.FromMinutes(2),
            TimeSpan.FromMinutes(3),
            TimeSpan.FromMinutes(5),
            TimeSpan.FromMinutes(10),
            TimeSpan.FromMinutes(15),
            TimeSpan.FromMinutes(20),
            TimeSpan.FromMinutes(40),
            TimeSpan.FromHours(1)
        };

        /// <summary>
        /// These tags go out with each picker launch. OnDeviceListResult switches on them because
        /// every launch uses the same request code, 10000.
        /// </summary>
        const string KeyActions = "KeyActions";
        const string KeyBrightness = "KeyBrightness";
        const string KeyInput = "KeyInput";

        /// <summary>
        /// The rule is edited in place. No copy is made, so every change shows up in the caller's
        /// trigger object at once.
        /// </summary>
        LightingTimerTrigger smartRule;

        LinearLayout inputList;
        ActionListView actionsList;
        TextView durationInfo;
        TextView textBrightness;
        TextView textBrightnessItem;
        TextView textBrightnessValue;
        View viewBrightness;
        SeekBar seekBrightness;
        SeekBar seekDuration;

        public SmartRuleDetailLightingTimer(Context c, LightingTimerTrigger smartRule)
            : base(c)
        {
            this.smartRule = smartRule;
            Initialize();
        }

        private void Initialize()
        {
            var inflater = LayoutInflater.From(Context);
            inflater.Inflate(Resource.Layout.smart_rule_lighting_timer, this, true);

            // Context is cast to SmartRuleActivity, so this view only works when that activity is
            // its context.
            var device = ((SmartRuleActivity)Context).ActiveDevice;
            if (device != null)
            {
                // Seeding only happens while no motion sensor is set, so reopening a saved rule
                // keeps its sensors.
                if (smartRule.MotionSensorIDs.Count == 0 &&
                    SupportedSensorTypes.Any(arg => device.IsInterface(arg)))
                {
                    smartRule.MotionSensorIDs.Add(device.ID);
                    SetDirty();
                }

                // The brightness slot counts as empty when its ID is 0, the same value the Remove
                // button in the dialog writes back.
                if (smartRule.BrightnessSensorID == 0 && 
                    SupportedBrightnessTypes.Any(arg => device.IsInterface(arg)))
                {
                    smartRule.BrightnessSensorID = device.ID;
                    SetDirty();
                }
            }

            inputList = FindViewById<LinearLayout>(Resource.Id.inputList);
            textBrightnessItem = FindViewById<TextView>(Resource.Id.textBrightnessItem);
            textBrightnessValue = FindViewById<TextView>(Resource.Id.textBrightnessValue);

            // Returns the label and slider for brightness and duration through out parameters. The
            // ranges and handlers are set further down.
            ViewHelper.SetupSmartRuleSeekbar(this, out textBrightness, out seekBrightness,
                Resource.Id.progressBrightness, Resource.String.smartRuleLightingTimerBrightness);
            ViewHelper.SetupSmartRuleSeekbar(this, out durationInfo, out seekDuration,
                Resource.Id.progressDuration, Resource.String.smartRuleLightingTimerDuration);

            FindViewById(Resource.Id.butAddInput).Click += addInput_Click;

            // The list is bound to the rule's TrueActions, so adding, replacing or removing
            // entries through actionsList.Actions changes the rule itself.
            actionsList = new ActionListView(Context, smartRule.TrueActions);
            actionsList.ActionClick += actionsList_ActionClick;
            actionsList.AddClick += actionsList_AddClick;
            var labelParent = FindViewById(Resource.Id.labelActions);
            var setupRulesParent = (ViewGroup)labelParent.Parent;
            // The list is placed directly after the actions label inside that label's parent, at
            // full width.
            setupRulesParent.AddView(actionsList, setupRulesParent.IndexOfChild(labelParent) + 1,
                new LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.WrapContent));

            viewBrightness = FindViewById(Resource.Id.viewBrightness);
            viewBrightness.Click += setBrightness_Click;

            // IDs that no longer resolve to a device, or whose device lacks a supported interface,
            // get no row but stay in MotionSensorIDs.
            foreach (var d in smartRule.MotionSensorIDs
                .Select(id => Storage.GetDevice(Storage.InstallationID, id))
                .Where(d => d != null && SupportedSensorTypes.Any(t => d.IsInterface(t))))
            {
                AddSensor(inflater, d);
            }

            var brightnessSensor = Storage.GetDevice(Storage.InstallationID, smartRule.BrightnessSensorID);
            // When the lookup gives null, SetSensor shows the setup placeholder instead of the
            // sensor row.
            SetSensor(brightnessSensor);

            UpdateDurationInfoText();

            // set seekbar for duration with duration map
            var ix = Array.FindIndex(DurationMap, t => t >= smartRule.Timeout);
            seekDuration.Max = DurationMap.Length - 1;
            seekDuration.Progress = Math.Max(ix, 0);
            // The handler is attached only after Progress is set, so placing the slider does not
            // overwrite Timeout or mark the rule dirty. A stored 4-minute timeout stays 4 minutes
            // until the user moves the slider.
            seekDuration.ProgressChanged += (s, e) =>
            {
                this.smartRule.Timeout = DurationMap[e.Progress];
                UpdateDurationInfoText();
                SetDirty();
            };

            // The brightness slider maps one to one onto a 0–100 percent value.
            seekBrightness.Max = 100;
            seekBrightness.Progress = this.smartRule.Brightness;
            textBrightness.Text = $"{this.smartRule.Brightness}%";
            seekBrightness.ProgressChanged += (sender, e) =>
            {
                this.smartRule.Brightness = e.Progress;
                textBrightness.Text = $"{this.smartRule.Brightness}%";
                SetDirty();
            };

            // Tapping the chosen brightness sensor offers to replace it (the same picker as the
            // placeholder), remove it (ID back to 0 and placeholder shown) or cancel with no
            // change.
            textBrightnessItem.Click += (a, b) =>
            {
                new global::Android.Support.V7.App.AlertDialog.Builder(Context)
                    .SetTitle(Resource.String.smartRuleLightingTimerSetBrightnessSensor)
                    .SetMessage(Context.GetString(Resource.String.smartRuleLightingTimerSetBrightnessReplace))
                    .SetPositiveButton(Resource.String.TextOk,
                        (c, d) => setBrightness_Click(null, null))
                    .SetNegativeButton(Resource.String.TextRemove, (e, g) =>
                    {
                        smartRule.BrightnessSensorID = 0;
                        SetDirty();
                        SetSensor(null);
                    })
                    .SetNeutralButton(Resource.String.TextCancel, (EventHandler<DialogClickEventArgs>)null)
                    .Show();
            };
        }

        private void addInput_Click(object sender, EventArgs e)
        {
            // The rule's current motion sensor IDs go along with the request. The answer comes
            // back in OnDeviceListResult under KeyInput.
            var i = DeviceListActivity.NewInstance(Context, KeyInput, DeviceListActivity.Behaviour.None,
                smartRule.MotionSensorIDs, SupportedSensorTypes.Select(t => t.Name).ToArray());
            ((Activity)Context).StartActivityForResult(i, 10000);
        }

        private void actionsList_AddClick(object sender, EventArgs e)
        {
            // A single interface is picked here, and OnDeviceListResult uses it to build one
            // action dialog for all the selected devices.
            var i = DeviceListActivity.NewInstance(Context, KeyActions, DeviceListActivity.Behaviour.PickSingleInterface,
                smartRule.OutputDeviceIDs, SupportedTargetTypes.Select(t => t.Name).ToArray());
            ((Activity)Context).StartActivityForResult(i, 10000);
        }

        private void actionsList_ActionClick(object sender, ActionListView.ActionEventArgs e)
        {
            var dlg = ActionPicker.GetActionEditDialog(e.Action, false);
            if (dlg != null)
            {
                dlg.OK += (a, b) =>
                {
                    // Edits that do not switch the target on are dropped, and the list keeps the
                    // old action.
                    if (!IsValidSwitchActionType(dlg.Action))
                        return;
                    
                    var target = (ActionListView)sender;

                    // Removing and then inserting at the old index keeps the edited action in its
                    // original position.
                    var index = target.Actions.IndexOf(e.Action);
                    target.Actions.Remove(e.Action);
                    target.Actions.Insert(index, dlg.Action);

                    target.NotifyDataSetChanged();
                    SetDirty();
                };

                dlg.Remove += (a, b) =>
                {
                    ((ActionListView)sender).Actions.Remove(e.Action);
                    ((ActionListView)sender).NotifyDataSetChanged();
                    SetDirty();
                };

                dlg.Show((Activity)Context);
            }
        }

        /// <summary>
        /// Only "on" actions make sense for this trigger. Each of the three supported action kinds
        /// passes only when its ActionType is On, and any other action kind is rejected.
        /// </summary>
        bool IsValidSwitchActionType(BaseAction action)
        {
            if (action is SwitchAction)
                return ((SwitchAction)action).ActionType == SwitchAction.SwitchActionType.On;
            
            if (action is DimmerAction)
                return ((DimmerAction)action).ActionType == SwitchAction.SwitchActionType.On;
            
            if (action is HueAction)
                return ((HueAction)action).ActionType == SwitchAction.SwitchActionType.On;
            
            return false;
        }

        private void setBrightness_Click(object sender, EventArgs e)
        {
            var i = DeviceListActivity.NewInstance(Context, KeyBrightness,
                DeviceListActivity.Behaviour.PickSingleDevice, null,
                SupportedBrightnessTypes.Select(t => t.Name).ToArray());
            ((Activity)Context).StartActivityForResult(i, 10000);
        }

        private void AddSensor(LayoutInflater inflater, Device dev)
        {
            ViewHelper.AddDeviceToLayout(inputList, inflater, dev, (s, e) =>
            {
                smartRule.MotionSensorIDs.Remove(dev.ID);
                SetDirty();
            });
        }

        private void SetSensor(Device dev)
        {
            // With a sensor, the device row shows and the placeholder hides. Without one it is the
            // reverse, and the brightness slider is disabled.
            textBrightnessItem.Visibility = dev == null ? ViewStates.Gone : ViewStates.Visible;
            viewBrightness.Visibility = dev == null ? ViewStates.Visible : ViewStates.Gone;
            seekBrightness.Enabled = dev != null;

            if (dev != null)
            {
                double value = 0;

                // BrightnessSensor is checked first, so a device matching both interfaces reports
                // its State value. A device matching neither shows 0.
                if (dev.IsInterface(typeof(BrightnessSensor)))
                {
                    value = dev.GetValue(ValueLogType.State, 0);
                }
                else if (dev.IsInterface(typeof(MotionAndBrightnessSensor)))
                {
                    value = dev.GetValue(ValueLogType.Brightness, 0);
                }

                textBrightnessValue.Text = Context.GetString(Resource.String.smartRuleInfoBrightnessAvailable, value);
                ViewHelper.SetDeviceToTextView(textBrightnessItem, dev);
            }
            else
                textBrightnessValue.Text = Context.GetString(Resource.String.smartRuleInfoBrightnessAwaitSetup);

        }

        private void UpdateDurationInfoText()
        {
            // TotalHours is truncated rather than wrapped, so durations of 24 hours or more still
            // show full hours. For example, 90 seconds gives "00:01:30" and one hour gives
            // "01:00:00".
            durationInfo.Text = string.Format("{0:00}:{1:00}:{2:00}",
                (int)smartRule.Timeout.TotalHours, smartRule.Timeout.Minutes, smartRule.Timeout.Seconds);
        }

        private void SetDirty()
        {
            ((SmartRuleActivity)Context).SmartRuleDirty = true;
        }

        /// <summary>
        /// Rebuilds InputDeviceIDs from scratch in this order: motion sensors, then the brightness
        /// sensor, then the clock. A stale entry therefore cannot survive an edit.
        /// </summary>
        public void UpdateSmartRule(Trigger smartR)
        {
            this.smartRule.InputDeviceIDs.Clear();
            this.smartRule.InputDeviceIDs.AddRange(smartRule.MotionSensorIDs);

            // The brightness sensor is added only if it is set and not already a motion input.
            // This keeps a combined motion-and-brightness device from being listed twice.
            if (this.smartRule.BrightnessSensorID != 0 && 
                !smartRule.MotionSensorIDs.Contains(smartRule.BrightnessSensorID))
            {
                this.smartRule.InputDeviceIDs.Add(smartRule.BrightnessSensorID);
            }

            // The clock device is always appended, so the rule's inputs include it whatever
            // sensors are chosen.
            var clock = Storage.GetTorsaRexClock();
            this.smartRule.InputDeviceIDs.Add(clock.ID);
        }

        public void OnDeviceListResult(DeviceListActivity.ResultList e)
        {
            switch (e.RequestTag)
            {
                case KeyInput:
                    // An empty selection returns early, without changes and without marking the
                    // rule dirty.
                    if (e.SelectedDevices.Length == 0)
                        return;

                    var inflater = LayoutInflater.From(Context);
                    foreach (var d in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)))
                    {
                        AddSensor(inflater, d);
                        smartRule.MotionSensorIDs.Add(d.ID);
                    }
                    SetDirty();
                    break;

                case KeyBrightness:
                    if (e.SelectedDevices.Length == 0)
                        return;

                    // Only the first selected device is used, because this picker was opened in
                    // single-device mode.
                    var dev = Storage.GetDevice(Storage.InstallationID, e.SelectedDevices[0]);
                    smartRule.BrightnessSensorID = dev.ID;
                    SetDirty();
                    SetSensor(dev);
                    break;

                case KeyActions:
                    var dlg = ActionPicker.GetActionEditDialog(e.Interface, e.SelectedDevices);
                    if (dlg != null)
                    {
                        dlg.OK += (a, b) =>
                        {
                            if (!IsValidSwitchActionType(dlg.Action))
                                return;
                            
                            // Each selected device gets its own clone of the edited action with
                            // that device as output. Choosing three lamps therefore appends three
                            // actions.
                            foreach (var id in e.SelectedDevices)
                            {
                                var a2 = dlg.Action.CloneAction();
                                a2.OutputDeviceIDs.Add(id);
                                actionsList.Actions.Add(a2);
                            }

                            actionsList.NotifyDataSetChanged();
                            SetDirty();
                        };

                        dlg.Show((Activity)Context);
                    }
                    break;
            }
        }

        /// <summary>
        /// This view has no alarm phases, so the callback does nothing.
        /// </summary>
        public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e) { }

    }
}
