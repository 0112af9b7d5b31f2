/*
 * Edits an AlarmTrigger in place through an inflated form covering sensor inputs, alarm phases,
 * start-delay actions, a start delay, and beep and passcode options. Initialize fills the widgets
 * from the trigger and wires the handlers. Most edits write straight into the trigger and call
 * SetDirty, which flags the hosting SmartRuleActivity. Adding sensors, phases or delay actions
 * launches another activity with a string tag; OnDeviceListResult and OnAlarmPhaseResult take
 * those results and switch on the tag. UpdateSmartRule copies the checkbox states into the
 * trigger, renumbers the phase names, and adds the clock device and the beep target.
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
    public class SmartRuleDetailAlarm : FrameLayout, SmartRuleActivity.ISmartRuleUpdater
    {
        /// <summary>
        /// These tags go to the launched activities and are matched again in the result handlers,
        /// so one request code can serve two purposes: KeyAddSensor and KeyDelayList share
        /// RequestCodeDeviceList, and KeyPhaseAdd and KeyPhaseAction share RequestCodeAlarmPhase.
        /// </summary>
        private const string KeyAddSensor = "KeyAddSensor";
        private const string KeyDelayList = "KeyDelayList";
        private const string KeyPhaseAdd = "KeyPhaseAdd";
        private const string KeyPhaseAction = "KeyPhaseAction";

        /// <summary>
        /// A device must implement one of these interfaces to be shown as an alarm input, and the
        /// type names also form the filter passed to the device picker.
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

        /// <summary>
        /// This is the trigger being edited; the widgets read from and write to this object
        /// directly.
        /// </summary>
        AlarmTrigger smartRule;
        LinearLayout sensorList;
        AlarmPhaseListView phaseList;
        ActionListView delayList;
        TextView delayInfo;
        CheckBox checkDelayBeep, checkSecurityArming, checkSecurityDisarming;

        public SmartRuleDetailAlarm(Context c, AlarmTrigger smartRule) : base(c)
        {
            // The trigger is stored before Initialize runs, because Initialize reads it.
            this.smartRule = smartRule;
            Initialize();
        }

        private void Initialize()
        {
            var inflater = LayoutInflater.From(Context);
            inflater.Inflate(Resource.Layout.SmartRuleDetailAlarm, this, true);

            sensorList = FindViewById<LinearLayout>(Resource.Id.SmartRuleDetailAlarm_SensorList);
            delayInfo = FindViewById<TextView>(Resource.Id.SmartRuleDetailAlarm_TextView_DelayInfo);
            checkDelayBeep = FindViewById<CheckBox>(Resource.Id.SmartRuleDetailAlarm_Check_DelayBeep);
            checkSecurityArming = FindViewById<CheckBox>(Resource.Id.SmartRuleDetailAlarm_Check_SecurityArming);
            checkSecurityDisarming = FindViewById<CheckBox>(Resource.Id.SmartRuleDetailAlarm_Check_SecurityDisarming);
            var textPasscode = FindViewById<TextView>(Resource.Id.SmartRuleDetailAlarm_Text_GlobalPasscodeHint);

            // When the rule has no passcode yet, this dialog hides the current-code row and the OK
            // handler skips the current-code check.
            FindViewById(Resource.Id.SmartRuleDetailAlarm_Button_SecurityChangeCode).Click += (s,e) => 
            {
                var layout = LayoutInflater.From(Context).Inflate(Resource.Layout.SmartRuleDetailAlarm_PasscodeDialog, null);
                if(string.IsNullOrEmpty(smartRule.Passcode))
                {
                    layout.FindViewById<TextView>(Resource.Id.SmartRuleDetailAlarm_PasscodeDialog_TextOcurrentCode).Visibility = ViewStates.Gone;
                    layout.FindViewById<EditText>(Resource.Id.SmartRuleDetailAlarm_PasscodeDialog_EditCurrentCode).Visibility = ViewStates.Gone;
                }

                new AlertDialog.Builder(Context).SetTitle(smartRule.Name).SetView(layout)
                .SetPositiveButton(Resource.String.OK, (s2, e2) => {
                    var curPC = ((TextView)layout.FindViewById<EditText>(Resource.Id.SmartRuleDetailAlarm_PasscodeDialog_EditCurrentCode)).Text;
                    var newPC = ((TextView)layout.FindViewById<EditText>(Resource.Id.SmartRuleDetailAlarm_PasscodeDialog_EditCode)).Text;
                    var newPC2 = ((TextView)layout.FindViewById<EditText>(Resource.Id.SmartRuleDetailAlarm_PasscodeDialog_EditCode2)).Text;
                    // A new code is accepted only if both new entries match and differ from the
                    // entered current code. For example, with current "12", entering "34" twice
                    // sets the code and the hint to "34", while "34" and "35" shows the mismatch
                    // toast and changes nothing.
                    if ((string.IsNullOrEmpty(smartRule.Passcode)) || (curPC == smartRule.Passcode))
                    {
                        if (newPC != newPC2)
                            Toast.MakeText(Context, Resource.String.AlarmPasscode_Mismatch, ToastLength.Long).Show();
                        else if (curPC != newPC)
                        {
                            textPasscode.Text = newPC;
                            smartRule.Passcode = newPC;
                            SetDirty();
                        }
                    }
                    else
                    {
                        Toast.MakeText(Context, Resource.String.AlarmPasscode_CodeIncorrect, ToastLength.Long).Show();
                    }
                })
                .SetNeutralButton(Resource.String.Cancel, (System.EventHandler<DialogClickEventArgs>)null)
                .Show();
                
                
            };
            var addSensorButton = FindViewById(Resource.Id.SmartRuleDetailAlarm_ButtonAddSensor);
            var delayConfigButton = FindViewById(Resource.Id.SmartRuleDetailAlarm_Button_DelayConfig);

            // Each stored input ID is resolved to a device. IDs with no device, or with an
            // unsupported interface, stay in InputDeviceIDs but get no row.
            foreach (var sensor in smartRule.InputDeviceIDs.Select(id => Storage.GetDevice(Storage.InstallationID, id)).Where(d => d != null && SupportedSensorTypes.Any(t => d.IsInterface(t))))
            {
                AddSensor(inflater, sensor);
            }

            addSensorButton.Click += addSensor_Click;

            // The phase and delay lists are built in code and inserted at their placeholders'
            // positions, which moves each placeholder one slot later in its parent.
            var alarmPhaseListPlaceHolder = FindViewById(Resource.Id.SmartRuleDetailAlarm_AlarmPhaseListPlaceHolder);
            {
                var p = (ViewGroup)alarmPhaseListPlaceHolder.Parent;
                phaseList = new AlarmPhaseListView(Context, smartRule.AlarmPhases);
                p.AddView(phaseList, p.IndexOfChild(alarmPhaseListPlaceHolder), new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent));
                phaseList.ActionClick += phaseList_ActionClick;
                phaseList.AddClick += phaseList_AddClick;

                var delayActionListPlaceHolder = FindViewById(Resource.Id.SmartRuleDetailAlarm_ActionListPlaceHolderDelay);
                {
                    p = (ViewGroup)delayActionListPlaceHolder.Parent;
                    delayList = new ActionListView(Context, smartRule.DelayActions);
                    p.AddView(delayList, p.IndexOfChild(delayActionListPlaceHolder), new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent));
                    delayList.ActionClick += delayList_ActionClick;
                    delayList.AddClick += delayList_AddClick;
                }

                // Checkbox values are set before the change handlers are attached, so filling the
                // form does not mark the rule dirty.
                UpdateDelayInfoText();
                delayConfigButton.Click += btnDelay_Click;
                checkDelayBeep.Checked = smartRule.BeepsOnDelay;
                checkSecurityArming.Checked = smartRule.PasswordOnArm;
                checkSecurityDisarming.Checked = smartRule.PasswordOnDisarm;
                textPasscode.Text = smartRule.Passcode;

                checkDelayBeep.CheckedChange += (s, e) => SetDirty();
                checkSecurityArming.CheckedChange += (s, e) => SetDirty();
                checkSecurityDisarming.CheckedChange += (s, e) => SetDirty();
            }

        }

        private void addSensor_Click(object sender, EventArgs e)
        {
            // The picker receives the current input IDs and the supported type names. The
            // KeyAddSensor tag routes its result to the sensor branch of OnDeviceListResult.
            var intent = DeviceListActivity.NewInstance(Context, KeyAddSensor, DeviceListActivity.Behaviour.None, smartRule.InputDeviceIDs, SupportedSensorTypes.Select(t => t.Name).ToArray());
            ((global::Android.App.Activity)Context).StartActivityForResult(intent, SmartRuleActivity.RequestCodeDeviceList);
        }

        private void phaseList_AddClick(object sender, EventArgs e)
        {
            // The new phase gets a provisional numbered name one past the current count; with two
            // phases, for example, the format receives 3.
            var intent = PhaseActivity.NewInstance(Context, Context.GetString(Resource.String.AlarmPhase_NewName_Format, smartRule.AlarmPhases.Count + 1), Context.GetString(Resource.String.AlarmPhase_DefaultDescription), KeyPhaseAdd);
            ((global::Android.App.Activity)Context).StartActivityForResult(intent, SmartRuleActivity.RequestCodeAlarmPhase);
        }

        void phaseList_ActionClick(object sender, AlarmPhaseListView.AlarmPhaseEventArgs e)
        {
            // The tapped phase is sent for editing, and OnAlarmPhaseResult later finds it again by
            // name.
            var intent = PhaseActivity.NewInstance(Context, e.Phase, KeyPhaseAction);
            ((global::Android.App.Activity)Context).StartActivityForResult(intent, SmartRuleActivity.RequestCodeAlarmPhase);
        }

        void delayList_AddClick(object sender, EventArgs e)
        {
            // The user picks a single interface among devices supporting any action type, and no
            // current selection is passed.
            var intent = DeviceListActivity.NewInstance(Context, KeyDelayList, DeviceListActivity.Behaviour.PickSingleInterface, null, SmartRuleActivity.SupportedActionTypes.Select(t => t.Name).ToArray());
            ((global::Android.App.Activity)Context).StartActivityForResult(intent, SmartRuleActivity.RequestCodeDeviceList);
        }

        void delayList_ActionClick(object sender, ActionListView.ActionEventArgs e)
        {
            // The dialog is null when no editor exists for the action, and in that case the tap
            // does nothing.
            var dlg = ActionPicker.GetActionEditDialog(e.Action, false);

            if (dlg != null)
            {
                dlg.OK += (a, b) => 
                { 
                    // The edited action replaces the original at the same index, so the list keeps
                    // its order.
                    var list = delayList.Actions;
                    var i = list.IndexOf(e.Action);
                    list.Remove(e.Action);
                    list.Insert(i, dlg.Action);
                    delayList.NotifyDataSetChanged();
                    SetDirty();
                };
                dlg.Remove += (a, b) => { delayList.Actions.Remove(e.Action); delayList.NotifyDataSetChanged(); SetDirty(); };
                dlg.Show((global::Android.App.Activity)Context);
            }
        }

        private void btnDelay_Click(object sender, EventArgs e)
        {
            var layout = LayoutInflater.From(Context).Inflate(Resource.Layout.DurationDialog, null);
            var seek = layout.FindViewById<SeekBar>(Resource.Id.DurationDialog_SeekBar);
            var info = layout.FindViewById<TextView>(global::Android.Resource.Id.Text1);

            // The seek bar counts ten-second steps, so Max 30 means 300 seconds.
            seek.Max = 30;
            seek.ProgressChanged += (s, e2) => UpdateDelayInfoText(info, e2.Progress * 10 /* seconds */);

            new AlertDialog.Builder(Context).SetTitle(Resource.String.AlarmStartDelay_Title).SetView(layout)
            .SetPositiveButton(Resource.String.OK, (a,b) => 
            {
                // Nothing is written to the trigger until OK is pressed, so Cancel leaves
                // StartDelay unchanged.
                smartRule.StartDelay = TimeSpan.FromSeconds(seek.Progress * 10);
                UpdateDelayInfoText();
                SetDirty();
            })
            .SetNeutralButton(Resource.String.Cancel, (System.EventHandler<DialogClickEventArgs>)null)
            .Show();

            // Setting the progress to 1 first guarantees a real change event, so the info text is
            // filled even when the target equals the bar's starting value. For example, a
            // StartDelay of 45 seconds casts to 45, divides to 4, and is shown as 40 seconds.
            seek.Progress = 1;
            seek.Progress = (int)smartRule.StartDelay.TotalSeconds / 10;
        }

        /// <summary>
        /// Called with no arguments, this refreshes the main delay label from StartDelay. The
        /// dialog instead passes its own label and the previewed seconds, and zero seconds shows
        /// the no-delay text.
        /// </summary>
        private void UpdateDelayInfoText(TextView update = null, int? seconds = null)
        {
            update = update ?? delayInfo;
            int secs = seconds ?? (int)smartRule.StartDelay.TotalSeconds;
            
            if (secs == 0)
                update.Text = Context.GetString(Resource.String.NoStartDelay);
            else
                update.Text = PhaseDialog.GetDurationString(secs);
        }
            
        private void AddSensor(LayoutInflater inflater, Device dev)
        {
            // The row's remove callback drops the device ID from the trigger and marks the rule
            // dirty.
            ViewHelper.AddDeviceToLayout(sensorList, inflater, dev, (s, e) =>
            {
                smartRule.InputDeviceIDs.Remove(dev.ID);
                SetDirty();
            });
        }

        /// <summary>
        /// The hosting context must be a SmartRuleActivity; any other context makes the cast null,
        /// and the assignment then throws.
        /// </summary>
        void SetDirty()
        {
            (Context as SmartRuleActivity).SmartRuleDirty = true;
        }

        /// <summary>
        /// Renames the phases 1..n in list order, overwriting earlier names. After the second of
        /// three phases is removed, for example, the last one becomes number 2.
        /// </summary>
        void UpdatePhaseNames()
        {
            var phaseCount = 1;
            
            foreach (var phaseItem in smartRule.AlarmPhases)
                phaseItem.Name = Context.GetString(Resource.String.AlarmPhase_NewName_Format, phaseCount++);
        }

        /// <summary>
        /// The sr argument is not used; the stored trigger is updated instead. The clock device ID
        /// is added only when it is absent, so it never appears twice.
        /// </summary>
        public void UpdateSmartRule(Trigger sr)
        {
            var id = Storage.GetTorsaRexClock().ID;
            if (!smartRule.InputDeviceIDs.Contains(id))
                smartRule.InputDeviceIDs.Add(id);

            UpdatePhaseNames();

            smartRule.BeepsOnDelay = checkDelayBeep.Checked;
            smartRule.PasswordOnArm = checkSecurityArming.Checked;
            smartRule.PasswordOnDisarm = checkSecurityDisarming.Checked;

            // use this mobile device as the beep target
            if (smartRule.BeepMobileDeviceId == 0)
                smartRule.BeepMobileDeviceId = Storage.MobileDeviceId;
        }

        /// <summary>
        /// KeyPhaseAction results replace or delete the phase whose name matches, because phases
        /// are identified by name here.
        /// </summary>
        public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e)
        {
            switch (e.Tag)
            {
            case KeyPhaseAdd:
                if (e.IsOk)
                {
                    phaseList.Phases.Add(e.Phase);
                    phaseList.NotifyDataSetChanged();
                    SetDirty();
                }
                break;
            case KeyPhaseAction:
                if (e.IsOk)
                {
                    var phases = phaseList.Phases;
                    // The index is taken before removal so that the edited phase goes back where
                    // it was.
                    var index = phases.FindIndex(item => item.Name == e.Phase.Name);
                    phases.RemoveAll(item => item.Name == e.Phase.Name);
                    phases.Insert(index, e.Phase);
                    phaseList.NotifyDataSetChanged();
                    SetDirty();
                }
                else
                {
                    // A non-OK result removes the phase and renumbers the rest, so the names stay
                    // consecutive.
                    phaseList.Phases.RemoveAll(item => item.Name == e.Phase.Name);
                    UpdatePhaseNames();
                    phaseList.NotifyDataSetChanged();
                    SetDirty();
                }
                break;
            }
        }

        public void OnDeviceListResult(DeviceListActivity.ResultList e)
        {
            switch (e.RequestTag)
            {
            case KeyAddSensor:
                // Each selected device gets a row and its ID is appended to the inputs; an empty
                // selection leaves the rule unchanged.
                if (e.SelectedDevices.Length > 0)
                {
                    var inflater = LayoutInflater.From(Context);

                    foreach (var sensor in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)))
                    {
                        AddSensor(inflater, sensor);
                        smartRule.InputDeviceIDs.Add(sensor.ID);
                    }

                    SetDirty();
                }
                break;

            case KeyDelayList:
                // One action is configured and then cloned once per selected device, each clone
                // targeting that device, so selecting three devices adds three actions.
                var dlg = ActionPicker.GetActionEditDialog(e.Interface, e.SelectedDevices);
                if (dlg != null)
                {
                    dlg.OK += (a, b) => 
                    {
                        foreach (var device in e.SelectedDevices)
                        {
                            var action = dlg.Action.CloneAction();
                            action.OutputDeviceIDs.Add(device);
                            delayList.Actions.Add(action);
                        }
                        delayList.NotifyDataSetChanged();
                        SetDirty();
                    };
                    dlg.Show((global::Android.App.Activity)Context);
                }
                break;
            }
        }
    }
}
