/*
 * Hosts the editor for one smart rule: it creates a new rule or loads an existing one from the
 * app's rule list, then builds a tab per settings view with an Info tab last. On create, a method
 * named "Init" plus the rule's type name is found by reflection and invoked to add the tabs that
 * type needs. Edits mark the rule dirty. On back press or state save, each tab that implements
 * ISmartRuleUpdater writes its values into the rule before the rule is added, updated or deleted
 * through a SmartRuleUpdater. Finishing after a back press waits for the updater's Success event,
 * and its Error event opens a RetryDialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.Graphics.Drawable;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Com.TorsaRex.Android.Utils;
using Com.TorsaRex.Android.Views;
using Com.TorsaRex.Android.Views.SmartRules;
using Java.Interop;
using TorsaRex.Commons;
using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.IFTTT;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using Switch = TorsaRex.Core.Lib.Model.Switch;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace Com.TorsaRex.Android
{
    /// <summary>
    /// Full-sensor orientation means the activity can be recreated on rotation, so the dirty flag
    /// and the new rule's identity are carried through OnSaveInstanceState.
    /// </summary>
    [Activity(Theme = "@style/TorsaRexTheme.SmartRule", ScreenOrientation = ScreenOrientation.FullSensor)]
    public class SmartRuleActivity : AbsGoogleAnalyticsActivity
    {
        public static readonly Type[] SupportedActionTypes = {typeof(PushButton), typeof(Switch), typeof(Dimmer), typeof(Thermostat), typeof(Blinds), typeof(AdvancedBlinds), typeof(Slide), typeof(HueBulb)};
        /// <summary>
        /// Intent extra holding the device the rule is opened from; read with a default of 0, so
        /// ActiveDevice can be null.
        /// </summary>
        public const string ExtraDeviceID = "torsarex.android.SmartRuleActivity.EXTRA_DEVICE_ID";
        /// <summary>
        /// Intent extra holding the ID of an existing rule. OnCreate checks it before ExtraType, so
        /// it takes precedence.
        /// </summary>
        public const string ExtraID = "torsarex.android.SmartRuleActivity.EXTRA_ID";
        /// <summary>
        /// Intent extra holding the full type name of a trigger to create as a new rule.
        /// </summary>
        public const string ExtraType = "torsarex.android.SmartRuleActivity.EXTRA_TYPE";

        /// <summary>
        /// Unsaved-changes flag. SaveSmartRule does nothing while it is false. This class sets it
        /// on rename, enable toggle, uninstall, rule creation and watchdog fixes.
        /// </summary>
        public bool SmartRuleDirty { get; set; }
        public Device ActiveDevice { get; private set; }

        /// <summary>
        /// Set while the rule's type is unsupported. Back press then bypasses saving, and state
        /// save skips persisting.
        /// </summary>
        private bool ruleNotSupported;
        private Trigger smartRule;
        
        private const string KeyDirty = "keyDirty";

        /// <summary>
        /// Request codes that OnActivityResult uses to tell device-list results from alarm-phase
        /// results.
        /// </summary>
        public const int RequestCodeDeviceList = 10000;
        public const int RequestCodeAlarmPhase = 20000;

        private TabLayout menu;
        private ViewGroup detailsContainer;
        private ViewGroup info;
        /// <summary>
        /// Marks the rule for deletion. SaveSmartRule then deletes it if it already exists, or
        /// saves nothing if it is new.
        /// </summary>
        private bool smartRuleUninstalled;
        private SmartRuleUpdater updater;
        /// <summary>
        /// Set when a back press started a save, so updater_Success can finish the activity once
        /// the save completes.
        /// </summary>
        private bool backPressScheduled;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (App.IsTablet(this))
            {
                Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
            }
            SetContentView(Resource.Layout.activity_smart_rule);            
            SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.toolbar_actionbar));
            // Looks up the device under the current installation. If the extra is missing, id 0 is
            // used and the result may be null.
            ActiveDevice = Storage.GetDevice(Storage.InstallationID, Intent.GetLongExtra(ExtraDeviceID, 0));
            updater = new SmartRuleUpdater(this.GetApp().IFTTT);
            updater.Error += updater_Error;
            updater.Success += updater_Success;

            if (Intent.HasExtra(ExtraID)) {
                try {
                    var id = Intent.GetLongExtra(ExtraID, 0);
                    // Finds the rule by ID in the in-memory rule list. A missing rule, or any
                    // failure in the lookup, ends in a toast and Finish.
                    smartRule = this.GetApp().IFTTT.Rules.FirstOrDefault(t => t.ID == id);
                    if (smartRule == null) {
                        throw new Exception("Can't find smart rule with id = " + id);
                    }
                } catch {
                    Toast.MakeText(this, "SmartRule not found", ToastLength.Short).Show();
                    Finish();
                    return;
                }
            } else if (Intent.HasExtra(ExtraType)) {
                // Creating a rule needs a device, because it is used for the default name and as
                // the input device.
                if (ActiveDevice == null) {
                    throw new Exception("SmartRuleActivity was started without ExtraID and ExtraDeviceID extras");
                }
                // ExtraType must hold the full name of a trigger type in the core assembly, and that
                // type must have a public parameterless constructor deriving from Trigger. Otherwise
                // creation throws.
                smartRule = (Trigger)Activator.CreateInstance(typeof(Trigger).Assembly.GetType(Intent.GetStringExtra(ExtraType)));
                smartRule.Name = Trigger.GetName(smartRule.GetType(), this.GetApp(), ActiveDevice);                
                // Resolves the device's model type from its Interface string in the Switch
                // namespace, for example "Dimmer" gives the Dimmer class in that namespace.
                var type = typeof (Switch).Assembly.GetType(typeof (Switch).Namespace + "." + ActiveDevice.Interface);
                // Adds the device as an input only if this trigger type accepts that device's
                // value type.
                if (Trigger.IsDeviceValueTypeSupported(smartRule.GetType(), type, ValueLogType.Unknown, true, false)) {
                    smartRule.InputDeviceIDs.Add(ActiveDevice.ID);
                }
                // A new rule starts dirty, so leaving the screen saves it even when nothing was
                // edited.
                SmartRuleDirty = true;                
            } else {
                throw new Exception("SmartRuleActivity was started without required extras");
            }

            // A restored dirty flag overrides the flag computed above. The bundle only stores it
            // when it was true.
            if (bundle != null)
            {
                SmartRuleDirty = bundle.GetBoolean(KeyDirty);
            }

            // Picks the icon by offset from the placeholder drawable ID: an Icon value of 3 gives
            // the placeholder ID plus 3. This relies on the icon drawables having consecutive
            // resource IDs in enum order.
            Drawable iconDrawable = Resources.GetDrawable(Resource.Drawable.action_holder_image_placeholder + (int)smartRule.Icon);
            // Mutate keeps the white tint from changing other users of the same drawable.
            iconDrawable = DrawableCompat.Wrap(iconDrawable.Mutate());            
            DrawableCompat.SetTint(iconDrawable, (int)(Resources.GetColor(global::Android.Resource.Color.White)));

            SupportActionBar.Title = smartRule.Name;
            SupportActionBar.SetIcon(iconDrawable);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            menu = FindViewById<TabLayout>(Resource.Id.tml_smart_rule_menu);
            menu.TabSelected += menu_TabSelected;            
            ruleNotSupported = false;

            // Unsupported rules get no tabs, only a dialog that cannot be cancelled. OK finishes
            // the activity. Delete is offered only for existing rules, since a new rule has
            // nothing to delete.
            if (!TriggerSupportInfo.Instance.IsTriggerSupported(smartRule)) {
                ruleNotSupported = true;
                var builder = new AlertDialog.Builder(this)
                    .SetTitle(Resource.String.smartRuleErrorNotSupported)
                    .SetMessage(Resource.String.smartRuleErrorMessageNotSupported)
                    .SetNeutralButton(Resource.String.ok, (s, e) => Finish())
                    .SetCancelable(false);
                if (!Intent.HasExtra(ExtraType))
                {
                    builder.SetNegativeButton(Resource.String.deleteSmartRuleButton, (s, e) => {
                        // Clears the unsupported flag so OnBackPressed goes through SaveSmartRule,
                        // which takes the delete branch.
                        ruleNotSupported = false;
                        smartRuleUninstalled = true;
                        SmartRuleDirty = true;
                        OnBackPressed();
                    });
                }
                builder.Show();
            } else {
                detailsContainer = FindViewById<ViewGroup>(Resource.Id.ll_smart_rule_details);
                info = (ViewGroup)LayoutInflater.Inflate(Resource.Layout.widget_text_radiobutton, detailsContainer, false);
                info.FindViewById<TextView>(Resource.Id.txt_SmartRule_DetailInfo).Text = Trigger.GetDesc(smartRule.GetType(), this.GetApp());
                // Preselects the On or Off button to match the rule's current Enabled state.
                info.FindViewById<ButtonGroup>(Resource.Id.btn_SmartRule_DetailInfoStatus).ButtonClicked(info.FindViewById(smartRule.Enabled ? Resource.Id.txt_SmartRule_DetailInfoStatusOn : Resource.Id.txt_SmartRule_DetailInfoStatusOff), EventArgs.Empty);

                // For example, a WeekScheduleTrigger rule calls InitWeekScheduleTrigger. If no
                // such public method exists, only the Info tab is shown.
                var updateMethod = GetType().GetMethod("Init" + smartRule.GetType().Name);
                try
                {
                    if (updateMethod != null)
                    {
                        updateMethod.Invoke(this, null);
                    }
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    // Reflection wraps exceptions from the Init method. The inner exception is
                    // rethrown so callers see the real error.
                    if (e.InnerException == null)
                    {
                        throw;
                    }
                    throw e.InnerException;
                }

                // Added after the type-specific tabs, so Info is always the last tab.
                AddSubMenu(Resource.String.smartRuleTabInfo, info);
            }
        }

        /// <summary>
        /// Each tab's Tag holds its content view, and only the selected tab's view is kept in the
        /// details container.
        /// </summary>
        private void menu_TabSelected(object sender, TabLayout.TabSelectedEventArgs e)
        {
            detailsContainer.RemoveAllViews();
            if (e.Tab.Tag != null)
            {                
                detailsContainer.AddView((View)e.Tab.Tag);
            }
        }

        void updater_Success(object sender, EventArgs e)
        {
            // Saves started from OnSaveInstanceState do not close the activity; only a deferred
            // back press does.
            if (backPressScheduled)
            {
                base.OnBackPressed();
            }
        }

        void updater_Error(object sender, EventArgs e)
        {        
            // The message includes the server response content and code from the failed request.
            new RetryDialog(GetString(Resource.String.saveSmartRulesErrorMessage, updater.Response.Content, updater.Response.Code)).Show(this);
        }            

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.activity_smart_rule, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item) {
            var id = item.ItemId;
            switch (id)
            {
			    // The Up arrow goes through OnBackPressed, so it saves the same way as the back
			    // key.
			    case global::Android.Resource.Id.Home:
				    OnBackPressed();
				    break;
			    case Resource.Id.action_smart_rule_rename:
				    ShowRenameDialog();
				    break;
		    }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Saving here means a rotation or backgrounding also sends pending changes to the server.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            if (!ruleNotSupported) {
                if (SmartRuleDirty)
                {
                    // Stored only when true. GetBoolean defaults to false, so leaving it out
                    // restores the same value.
                    outState.PutBoolean(KeyDirty, SmartRuleDirty);
                }
                if (SaveSmartRule())
                {
                    // After a new rule is saved it exists in the rule list. Removing ExtraType and
                    // storing ExtraID makes a recreated activity reload it by ID instead of
                    // creating another one.
                    Intent.RemoveExtra(ExtraType);
                }
                Intent.PutExtra(ExtraID, smartRule.ID);
            }
        }            

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unsubscribes so the updater, which outlives nothing here but may still raise events,
            // does not call back into a destroyed activity.
            updater.Success -= updater_Success;
            updater.Error -= updater_Error;
            if (menu != null)
            {
                menu.TabSelected -= menu_TabSelected;
            }
        }

        /// <summary>
        /// Returns true only when an update or delete request was started, meaning the caller must
        /// wait for the updater's events. It returns false when the rule is not dirty or a fragment
        /// is on the back stack, so a back press then pops that fragment first.
        /// </summary>
        private bool SaveSmartRule()
        {
            var save = false;
            if (SmartRuleDirty && SupportFragmentManager.BackStackEntryCount == 0) {
                // The result is set before the branches. A new rule that was uninstalled falls
                // through both branches, returning false with Ok set.
                SetResult(Result.Ok);                
                var installationId = Storage.InstallationID;
                var create = Intent.HasExtra(ExtraType);
                if (smartRuleUninstalled && !create)
                {
                    // Removes the rule locally and records the update time before sending the
                    // delete, so the local list changes first.
                    this.GetApp().IFTTT.RemoveRule(smartRule);                    
                    Storage.SetSmartRulesLastUpdatedTime(installationId, DateTime.UtcNow);
                    updater.DeleteRule(installationId, smartRule.ID);
                    save = true;
                }
                else if (!smartRuleUninstalled)
                {
                    // Each tab view that implements ISmartRuleUpdater writes its pending edits
                    // into the rule before it is sent.
                    for (int i = 0; i < menu.TabCount; i++)
                    {
                        var obj = menu.GetTabAt(i).Tag;
                        if (obj is ISmartRuleUpdater)
                        {
                            (obj as ISmartRuleUpdater).UpdateSmartRule(smartRule);
                        }
                    }
                    if (create) {
                        this.GetApp().IFTTT.AddRule(smartRule);
                    }                    
                    // EnsureDefaultPriorities fills this set with the triggers whose data changed.
                    // The HashSet keeps each one once, and their IDs are what the update sends.
                    var updatedTriggers = new HashSet<Trigger>();
                    smartRule.EnsureDefaultPriorities(this.GetApp().IFTTT, updatedTriggers);
                    Storage.SetSmartRulesLastUpdatedTime(installationId, DateTime.UtcNow);
                    updater.UpdateRule(installationId, updatedTriggers.Select(t => t.ID));
                    save = true;
                }            
            } 
            return save;
        }

        public override void OnBackPressed()
        {
            // Unsupported rules are never saved, except after the delete choice clears this flag.
            if (ruleNotSupported) {
                base.OnBackPressed();
                return;
            }
            // A started save defers closing until updater_Success. On error the RetryDialog
            // decides, and the screen stays open meanwhile.
            if (SaveSmartRule()) {
                backPressScheduled = true;       
            } else {
                base.OnBackPressed();
            }            
        }

        private void ShowRenameDialog()
        {
            // The dialog layout must contain an EditText with the platform text1 ID.
            var view = LayoutInflater.From(this).Inflate(Resource.Layout.dialog_txt_edit, null);
            var editText = view.FindViewById<EditText>(global::Android.Resource.Id.Text1);
            editText.Text = smartRule.Name;
            new AlertDialog.Builder(this).SetTitle(Resource.String.oldSmartRuleDoneButton).SetView(view).SetPositiveButton(global::Android.Resource.String.Ok, (sender2, args2) =>
            {
                // The new name is applied only on OK and only marks the rule dirty. It reaches the
                // server on the next save.
                SupportActionBar.Title = editText.Text;
                smartRule.Name = editText.Text;
                SmartRuleDirty = true;
            }).SetNegativeButton(global::Android.Resource.String.Cancel, (IDialogInterfaceOnClickListener)null).Show();
        }

        private void SetLinkedToDevice(Device linkedToDevice)
        {            
            // This view is looked up inside the Info tab, so info must already be inflated;
            // OnCreate does that before the Init methods run.
            var txtLinkedToDevice = info.FindViewById<TextView>(Resource.Id.txt_smart_rule_detail_linked_device);
            if (linkedToDevice != null)
            {
                txtLinkedToDevice.Text = GetString(Resource.String.smartRuleBoundToDevice, linkedToDevice.Name);
                txtLinkedToDevice.Visibility = ViewStates.Visible;
            }
            else
            {
                txtLinkedToDevice.Visibility = ViewStates.Gone;
            }
        }

        private void AddSubMenu(int textRes, ViewGroup ui)
        {
            // The tab's Tag carries the view that menu_TabSelected shows and that SaveSmartRule
            // and OnActivityResult query.
            menu.AddTab(menu.NewTab().SetText(textRes).SetTag(ui));
        }

        public void InitWeekScheduleTrigger()
        {
            // Both tabs get the same copy of the output device list, made by ToList, so changes
            // made in one tab are visible in the other.
            var trigger = (WeekScheduleTrigger)smartRule;
            var changes = trigger.OutputDeviceIDs.ToList();
            AddSubMenu(Resource.String.smartRuleTabEvents, new SmartRuleDetailSchedule(this, trigger, changes));
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailScheduleSettings(this, trigger, changes));
        }

        public void InitSwitchTrigger()
        {            
            var awayMode = Storage.GetAwayMode();
            // A switch rule whose first input device is the away-mode device gets the away editor
            // instead of the plain switch editor.
            if (awayMode != null && smartRule.InputDeviceIDs.Count > 0 && smartRule.InputDeviceIDs.FirstOrDefault() == awayMode.ID) {
                AddSubMenu(Resource.String.smartRuleTab, new SmartRuleDetailAway(this, (SwitchTrigger)smartRule));
            } else {
                AddSubMenu(Resource.String.smartRuleTab, new SmartRuleDetailSwitch(this, (SwitchTrigger)smartRule));   
            }            
        }

        public void InitPushButtonTrigger()
        {
            // Only a first input device whose icon is LightScene gets the light-scene editor. A
            // missing or other device falls back to the push editor.
            if (smartRule.InputDeviceIDs.Count > 0) {
                var device = Storage.GetDevice(Storage.InstallationID, smartRule.InputDeviceIDs.FirstOrDefault());
                if (device != null && device.Icon == DeviceIcon.LightScene) {
                    AddSubMenu(Resource.String.smartRuleTab, new SmartRuleDetailLightScene(this, (PushButtonTrigger)smartRule));   
                    return;
                }    
            } 
            AddSubMenu(Resource.String.smartRuleTab, new SmartRuleDetailPush(this, (PushButtonTrigger)smartRule));           
        }

        public void InitSimpleAlarmTrigger()
        {
            var trigger = (SimpleAlarmTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailSimpleAlarm(this, trigger));
        }

        public void InitAlarmTrigger()
        {
            var trigger = (AlarmTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailAlarm(this, trigger));
        }

        public void InitAlarmStateTrigger()
        {
            var trigger = (AlarmStateTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailAlarmState(this, trigger));
        }

        public void InitSunEventTrigger()
        {
            var trigger = (SunEventTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailSunEvent(this, trigger));
        }        

        public void InitTimerTrigger()
        {
            var trigger = (TimerTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailTimer(this, trigger));
        }

        public void InitLightSceneSequenceTrigger()
        {
            var trigger = (LightSceneSequenceTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailLightSceneSequence(this, trigger));
        }

        public void InitProtectBlindsFromWindTrigger()
        {
            var trigger = (ProtectBlindsFromWindTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailProtectBlindsFromWind(this, trigger));
        }        

        public void InitProtectFromOverheatTrigger()
        {
            var trigger = (ProtectFromOverheatTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailProtectFromOverheat(this, trigger));
        }        

        public void InitPresenceSimulationTrigger()
        {
            var trigger = (PresenceSimulationTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailPresenceSimulation(this, trigger));
        }

        public void InitEvaluationTrigger()
        {
            var trigger = (EvaluationTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailEvaluation(this, trigger));
        }

        public void InitKeepDefaultValuesTrigger()
        {
            var trigger = (KeepDefaultValuesTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailKeepDefaultValues(this, trigger));
        }

        public void InitLightingTimerTrigger()
        {
            var trigger = (LightingTimerTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailLightingTimer(this, trigger));
        }

        public void InitReduceHeatingTrigger()
        {
            var trigger = (ReduceHeatingTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailReduceHeating(this, trigger));
        }

        public void InitLimitFloorTemperatureTrigger()
        {
            var trigger = (LimitFloorTemperatureTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailLimitFloorTemperature(this, trigger));
        }

        public void InitTemperaturePIDTrigger()
        {
            var trigger = (TemperaturePIDTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailTemperaturePID(this, trigger));
        }

        public void InitEquithermicRegulationTrigger()
        {
            var trigger = (EquithermicRegulationTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailEquithermicRegulation(this, trigger));
        }
        
        public void InitCountdownTimerTrigger()
        {
            var trigger = (CountdownTimerTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailCountdownTimer(this, trigger));
        }

        public void InitDelayedAirVentTrigger()
        {
            var trigger = (DelayedAirVentTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailDelayedAirVent(this, trigger));
        }

        public void InitDisableBoilerTrigger()
        {
            var trigger = (DisableBoilerTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailDisableBoiler(this, trigger));
        }

        public void InitSensorNotificationTrigger()
        {
            var trigger = (SensorNotificationTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailSensorNotification(this, trigger));
        }

        public void InitLinkTrigger()
        {
            var trigger = (LinkTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailLink(this, trigger));
        }        

        public void InitOpenBlindsOnSensorTrigger()
        {
            var trigger = (OpenBlindsOnSensorTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailOpenBlindsOnSensor(this, trigger));
        }

        public void InitPushButtonBlindControlTrigger()
        {
            var trigger = (PushButtonBlindControlTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailPushButtonBlindControl(this, trigger));
        }

        public void InitOnePushButtonBlindControlTrigger()
        {
            var trigger = (OnePushButtonBlindControlTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailOnePushButtonBlindControl(this, trigger));
        }

        public void InitBlindsAccordingToSunTrigger()
        {
            var trigger = (BlindsAccordingToSunTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailBlindsAccordingToSun(this, trigger));
        }

        /// <summary>
        /// Adds no tab of its own, so this rule is edited only through the Info tab.
        /// </summary>
        public void InitWatchdogTrigger()
        {
            var trigger = (WatchdogTrigger)smartRule;
            // A target of 0 is taken as unset and filled from the device the screen was opened
            // from.
            if (trigger.TargetDeviceID == 0 && ActiveDevice != null) {
                trigger.TargetDeviceID = ActiveDevice.ID;
                SmartRuleDirty = true;
            }
            var clock = Storage.GetTorsaRexClock();
            // Makes the clock device the only input device, and marks the rule dirty so the
            // correction is saved.
            if (clock != null && !trigger.InputDeviceIDs.Contains(clock.ID))
            {
                trigger.InputDeviceIDs.Clear();
                trigger.InputDeviceIDs.Add(clock.ID);
                SmartRuleDirty = true;
            }
            // Shows the target device in the Info tab, or hides the line when the device is not
            // found.
            SetLinkedToDevice(Storage.GetDevice(Storage.InstallationID, trigger.TargetDeviceID));            
        }

        public void InitDeviceStatusNotificationTrigger()
        {
            var trigger = (DeviceStatusNotificationTrigger)smartRule;            
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailDeviceStatusNotification(this, trigger));
        }

        public void InitBoilerPIDTrigger()
        {
            var trigger = (BoilerPIDTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailBoilerPID(this, trigger));
        }

        public void InitFormulaTrigger()
        {
            var trigger = (FormulaTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailFormula(this, trigger));
        }
        
        public void InitHysteresisControlTrigger()
        {
            var trigger = (HysteresisControlTrigger)smartRule;
            AddSubMenu(Resource.String.smartRuleTabSettings, new SmartRuleDetailHysteresisControl(this, trigger));
        }

        /// <summary>
        /// Export exposes this method to Java by name so the Java side can invoke it with the
        /// clicked button.
        /// </summary>
        [Export]
        public void OnButtonInfoState(ButtonGroupButton v)
        {
            if (v.Id == Resource.Id.txt_SmartRule_DetailInfoStatusUninstall) {                
                // Choosing No reselects the On or Off button that matches Enabled, so Uninstall
                // does not stay selected.
                new AlertDialog.Builder(this).SetTitle(Resource.String.deleteSmartRuleButton).SetNegativeButton(global::Android.Resource.String.No, (s, e) => {
                    FindViewById<ButtonGroup>(Resource.Id.btn_SmartRule_DetailInfoStatus).ButtonClicked(FindViewById(smartRule.Enabled ? Resource.Id.txt_SmartRule_DetailInfoStatusOn : Resource.Id.txt_SmartRule_DetailInfoStatusOff), EventArgs.Empty);
                }).SetPositiveButton(global::Android.Resource.String.Yes, (s, e) => {
                    // Yes marks the rule for deletion and runs the normal back-press save, which
                    // starts the delete for an existing rule.
                    SmartRuleDirty = true;
                    smartRuleUninstalled = true;
                    OnBackPressed();
                }).Show();
            } else {
                // Marks the rule dirty only when the chosen state differs from Enabled, so
                // reselecting the current state saves nothing.
                if (smartRule.Enabled != (v.Id == Resource.Id.txt_SmartRule_DetailInfoStatusOn))
                {
                    smartRule.Enabled = v.Id == Resource.Id.txt_SmartRule_DetailInfoStatusOn;
                    SmartRuleDirty = true;
                }
            }            
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok) {
                if (requestCode == RequestCodeDeviceList || requestCode == RequestCodeAlarmPhase) {
                    // Posting to the main looper runs the dispatch after this callback returns,
                    // not during it.
                    new Handler(MainLooper).Post(() =>
                    {
                        // Every tab implementing ISmartRuleUpdater receives the result, and the
                        // request code picks which callback and which parser are used.
                        for (int i = 0; i < menu.TabCount; i++)
                        {
                            var obj = menu.GetTabAt(i).Tag;
                            if (obj is ISmartRuleUpdater)
                            {
                                if (requestCode == RequestCodeDeviceList) {
                                    (obj as ISmartRuleUpdater).OnDeviceListResult(DeviceListActivity.GetResultFromIntent(data));
                                } else {
                                    (obj as ISmartRuleUpdater).OnAlarmPhaseResult(PhaseActivity.GetResultFromIntent(data));
                                }
                                
                            }
                        }
                    });
                }
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Contract for tab views that hold rule settings. UpdateSmartRule writes edits into the
        /// rule on save, and the other two methods receive results of activities started with the
        /// request codes above.
        /// </summary>
        public interface ISmartRuleUpdater
        {
            void UpdateSmartRule(Trigger smartRule);
            void OnDeviceListResult(DeviceListActivity.ResultList e);
            void OnAlarmPhaseResult(PhaseActivity.ResultPhase e);
        }

        /// <summary>
        /// Error dialog for failed saves. Retry repeats the updater's last action, and Cancel
        /// restores the previous rules. It is not cancellable, so one of the two must be chosen.
        /// </summary>
        class RetryDialog : ThemedDialog
        {
            private const string TextKey = "TextKey";
            private const string UpdaterKey = "UpdaterKey";
            private string text;

            /// <summary>
            /// Parameterless constructor used when the dialog is recreated from saved state. The
            /// text then comes from the bundle.
            /// </summary>
            public RetryDialog()
            {
            }

            public RetryDialog(string text)
            {
                this.text = text;
            }

            protected override Dialog OnCreateThemedDialog(ContextThemeWrapper context, Bundle savedInstanceState)
            {
                // After recreation this restores the updater's last action and sets
                // backPressScheduled, so a successful retry finishes the activity.
                if (savedInstanceState != null)
                {
                    ((SmartRuleActivity)Activity).updater.RestoreLastState(savedInstanceState.GetString(UpdaterKey));
                    ((SmartRuleActivity)Activity).backPressScheduled = true;
                    text = savedInstanceState.GetString(TextKey);
                }                                                
                return new AlertDialog.Builder(context).SetTitle(Resource.String.saveSmartRulesErrorTitle).SetMessage(text).SetCancelable(false).SetPositiveButton(Resource.String.dialogRetry, (sender, e) =>
                {
                    ((SmartRuleActivity)Activity).updater.RetryLastAction();
                }).SetNegativeButton(global::Android.Resource.String.Cancel, (sender, e) =>
                {
                    ((SmartRuleActivity)Activity).updater.RestorePreviousRules();                    
                }).Create();
            }               

            protected override int DialogTheme
            {
                get { return Resource.Style.TorsaRexTheme_TH_Dialog_Confirm; }
            }

            protected override bool IsFullScreen
            {
                get { return false; }
            } 

            public override void OnSaveInstanceState(Bundle outState)
            {
                base.OnSaveInstanceState(outState);
                outState.PutString(TextKey, text);
                // Saves the updater's last action with the message, so Retry still works after the
                // dialog is recreated.
                outState.PutString(UpdaterKey, ((SmartRuleActivity)Activity).updater.SaveLastState());
            }
        }        
    }    
}
