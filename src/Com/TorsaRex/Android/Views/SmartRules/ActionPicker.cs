/*
 * Builds and hosts the edit dialogs for smart-rule actions, choosing a dialog class from the
 * runtime type of the action being edited. The first lookup scans this class's private nested
 * types by reflection and records each one that derives from AbsActionDialog, carries an
 * ActionEditor attribute and has a matching static newInstance factory. The factory stores the
 * action as type-tagged JSON in the fragment arguments; OnCreate reads it back into Action,
 * preferring saved instance state. Each concrete dialog builds its view from Action, and
 * UpdateCustomAction copies the widget values back into Action before OK is raised or state is
 * saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.Model;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using Log = Android.Util.Log;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    /// <summary>
    /// Static entry point for editing an action: callers get an AbsActionDialog, subscribe to its
    /// OK and Remove events, and show it.
    /// </summary>
    public static class ActionPicker
    {
        /// <summary>
        /// Maps an action type to the nested dialog type that edits it; stays null until the first
        /// lookup, which fills it once for the rest of the process.
        /// </summary>
        static Dictionary<Type, Type> editDialogMap;

        /// <summary>
        /// Returns the dialog type registered for the exact action type, or null with a warning. A
        /// subclass of a registered action type finds nothing unless it is registered itself.
        /// </summary>
        static Type GetDialogTypeForAction(Type actionType)
        {
            // The map is built lazily on the first call and then reused; types are never added or
            // removed afterwards.
            if (editDialogMap == null)
            {
                editDialogMap = new Dictionary<Type, Type>();
                // Only non-public nested types are listed, so the public AbsActionDialog base is
                // skipped, while the private concrete dialogs (declared without modifiers) are
                // included.
                var types = typeof(ActionPicker).GetNestedTypes(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                foreach (var type in types)
                {
                    // A nested type that is not an AbsActionDialog is logged and skipped, so
                    // helper classes nested here do not break the scan.
                    if (!type.IsSubclassOf(typeof(ActionPicker.AbsActionDialog)))
                    {
                        Log.Warn("ActionPicker", type.Name + " isn't AbsActionDialog");
                        continue;
                    }
                    // The attribute is read with inherit set to false, so each dialog must declare
                    // its own ActionEditor; a base class's attribute does not count.
                    var attributes = type.GetCustomAttributes(typeof(ActionEditorAttribute), false);
                    if (attributes == null || attributes.Length == 0)
                    {
                        Log.Warn("ActionPicker", type.Name + " don't have ActionEditor attribute");
                        continue;
                    }

                    // Only the first ActionEditor attribute is used if several are present.
                    Type actionEditorType = ((ActionEditorAttribute)attributes[0]).ActionType;
                    // The factory must be public static, named newInstance, and take the action
                    // type named in the attribute plus a bool. This is the same signature that
                    // GetActionEditDialog later invokes by name, so a type without it is left out
                    // of the map rather than failing at invoke time.
                    if (type.GetMethod("newInstance", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static, null, new Type[] { actionEditorType, typeof(bool) }, null) == null)
                    {
                        Log.Warn("ActionPicker", type.Name + " don't have newInstance static method");
                        continue;
                    }

                    // The indexer overwrites, so if two dialogs name the same action type, the one
                    // reflected last wins.
                    editDialogMap[actionEditorType] = type;
                }
            }

            // Reached on every call, including the first, after the map has been filled.
            if (editDialogMap.ContainsKey(actionType))
            {
                return editDialogMap[actionType];
            }
            else
            {
                Log.Warn("ActionPicker", "Can't find dialog for " + actionType.Name);
                return null;
            }
        }

        /// <summary>
        /// Creates a new default action for the interface name, targets it at every given device
        /// ID, and opens it as a new action, which hides the Remove button. Returns null when the
        /// interface has no default action or no dialog is registered for it; deviceIDs must not be
        /// null.
        /// </summary>
        public static ActionPicker.AbsActionDialog GetActionEditDialog(string intrface, long[] deviceIDs)
        {
            // A null result means the interface has no editable action, so no dialog is built.
            BaseAction action = BaseAction.GetDefaultAction(intrface);
            if (action == null)
            {
                return null;
            }

            // IDs are appended in the order given, and duplicates are not filtered out here.
            foreach (long deviceID in deviceIDs)
            {
                action.OutputDeviceIDs.Add(deviceID);
            }

            // true marks the dialog as a creation, so OnCreateThemedDialog adds no Remove button.
            return GetActionEditDialog(action, true);
        }

        /// <summary>
        /// Looks up the dialog type for the runtime type of action and calls its static
        /// newInstance(action, isNewAction) by reflection. Returns null if no dialog is registered.
        /// </summary>
        public static AbsActionDialog GetActionEditDialog(BaseAction action, bool isNewAction)
        {
            Type dialogType = GetDialogTypeForAction(action.GetType());
            if (dialogType == null)
            {
                return null;
            }

            // InvokeMember returns object; the as-cast yields null if the factory returns
            // something that is not an AbsActionDialog.
            AbsActionDialog dialog = dialogType.InvokeMember("newInstance", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public, null, null, new object[] { action, isNewAction }) as AbsActionDialog;

            return dialog;
        }

        /// <summary>
        /// Base fragment for every action editor. It owns the round trip of Action through the
        /// argument and state bundles, builds the themed AlertDialog around the subclass view, and
        /// raises OK or Remove. Subclasses supply GetActionView, which also stores the widgets, and
        /// UpdateCustomAction, which reads those widgets back.
        /// </summary>
        public abstract class AbsActionDialog : ThemedDialog
        {
            /// <summary>
            /// Bundle keys shared by the arguments and the saved state; KeyAction holds the
            /// serialized action JSON and KeyCreation holds the new-action flag.
            /// </summary>
            const string KeyAction = "KeyAction";
            const string KeyCreation = "KeyCreation";
            /// <summary>
            /// TypeNameHandling.Objects writes each object's type name into the JSON, so
            /// deserializing without a target type restores the concrete action subclass that the
            /// editors cast Action to.
            /// </summary>
            private static readonly JsonSerializerSettings SerializeSettings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Objects,
            };

            protected AbsActionDialog()
                : base()
            {
            }

            /// <summary>
            /// True when the dialog edits a new action; read from the arguments in OnCreate and
            /// used to leave out the Remove button.
            /// </summary>
            bool creation;

            /// <summary>
            /// Working copy of the action, deserialized from JSON, so edits affect this copy and
            /// not the object passed to newInstance. Subscribers read the result from here when OK
            /// fires.
            /// </summary>
            public BaseAction Action { get; private set; }

            /// <summary>
            /// Used by each newInstance factory to build the fragment arguments, so the action and
            /// flag survive fragment recreation by the framework.
            /// </summary>
            protected static Bundle CreateArguments(BaseAction action, bool creation)
            {
                Bundle args = new Bundle();
                args.PutBoolean(KeyCreation, creation);
                args.PutString(KeyAction, JsonConvert.SerializeObject(action, Formatting.None, SerializeSettings));
                return args;
            }

            #region framework
            /// <summary>
            /// Restores Action and the creation flag before the dialog is built. Saved state is
            /// checked first so that values edited before a recreation win over the original
            /// arguments.
            /// </summary>
            public override void OnCreate(Bundle savedInstanceState)
            {
                base.OnCreate(savedInstanceState);

                // Missing arguments default to false, so the Remove button would be shown.
                this.creation = this.Arguments.GetBoolean(KeyCreation, false);

                string jsonStr = null;
                if (savedInstanceState != null && savedInstanceState.ContainsKey(KeyAction))
                {
                    jsonStr = savedInstanceState.GetString(KeyAction);
                }

                // Falls back to the arguments on the first creation, or when the saved bundle has
                // no action.
                if (jsonStr == null && this.Arguments.ContainsKey(KeyAction))
                {
                    jsonStr = this.Arguments.GetString(KeyAction);
                }

                // Without JSON there is no action to edit, and every subclass casts Action, so
                // creation fails here with a clear message instead of later.
                if (jsonStr == null)
                {
                    throw new InvalidOperationException("KeyAction must be set");
                }

                // Deserializes with the same settings used for writing, so the embedded type names
                // are honored; the cast throws if the JSON does not describe a BaseAction.
                object obj = JsonConvert.DeserializeObject(jsonStr, SerializeSettings);
                this.Action = (BaseAction)obj;
            }

            /// <summary>
            /// Persists the current editor state so a recreated dialog reopens with the user's
            /// changes instead of the original action.
            /// </summary>
            public override void OnSaveInstanceState(Bundle outState)
            {
                // Copies widget values into Action first; the bool result is ignored here, so a
                // partial update is still saved.
                UpdateCustomAction();
                base.OnSaveInstanceState(outState);
                // Written after base.OnSaveInstanceState and under the same key OnCreate checks
                // first on restore.
                outState.PutString(KeyAction, JsonConvert.SerializeObject(Action, Formatting.None, SerializeSettings));
            }
            #endregion

            #region ThemedDialog abstract methods
            /// <summary>
            /// Sealed so every action dialog shares one dialog theme.
            /// </summary>
            protected sealed override int DialogTheme
            {
                get
                {
                    return Resource.Style.Theme_TorsaRex_Dialog_Alert_Action;
                }
            }

            /// <summary>
            /// Wraps the subclass view in a ScrollView, picks a title from the number of target
            /// devices, and adds OK and, for existing actions only, Remove. Sealed so subclasses
            /// change content only through GetActionView.
            /// </summary>
            protected sealed override Dialog OnCreateThemedDialog(ContextThemeWrapper context, Bundle savedInstanceState)
            {
                ScrollView scrollView = new ScrollView(context);
                // GetActionView runs here, after OnCreate, so Action is already deserialized when
                // subclasses read it to set their widgets.
                scrollView.AddView(GetActionView(context));

                // The count decides the title: exactly one device uses that device's name; zero or
                // several use the plural resource with the count.
                var actionDevicesCount = Action.OutputDeviceIDs.Count;
                string title;
                if (actionDevicesCount == 1)
                {
                    // A device ID that does not resolve yields a null device, and the title then
                    // uses an empty name.
                    var outputDevice = context.GetApp().GetDevice(
                                            Action.OutputDeviceIDs.FirstOrDefault());
                    title = GetString(Resource.String.action_dialog_head_device, outputDevice != null ? outputDevice.Name : string.Empty);
                }
                else
                {
                    // For example, three devices pass 3 both as the plural selector and as the
                    // format argument.
                    title = Activity.Resources.GetQuantityString(Resource.Plurals.action_dialog_head_device_plural, actionDevicesCount, actionDevicesCount);
                }

                var dialogBuilder = new AlertDialog
                                        .Builder(context)
                                        .SetTitle(title)
                                        .SetView(scrollView)
                                        .SetPositiveButton(Resource.String.option_OK, (s, e) =>
                            {
                                // OK is raised only when the subclass reports a successful update;
                                // for example, a switch dialog with no option checked returns
                                // false and no event fires.
                                if (UpdateCustomAction())
                                {
                                    OnOK(EventArgs.Empty);
                                }
                            });

                // Removing only makes sense for an action that already exists, so new actions get
                // no negative button.
                if (!creation)
                {
                    dialogBuilder.SetNegativeButton(Resource.String.remove_action, (s, e) =>
                    {
                        OnRemove(EventArgs.Empty);
                    });
                }

                return dialogBuilder.Create();
            }
            #endregion

            /// <summary>
            /// Inflates and returns the editor content, stores the widgets that UpdateCustomAction
            /// reads, and sets them from Action.
            /// </summary>
            protected abstract View GetActionView(ContextThemeWrapper context);

            /// <summary>
            /// Updates the Action.
            /// </summary>
            /// <returns>true if the action was updated, false otherwise.</returns>
            protected abstract bool UpdateCustomAction();

            /// <summary>
            /// Raised after Action has been updated from the widgets; subscribers read the sender's
            /// Action.
            /// </summary>
            public event EventHandler OK;

            public event EventHandler Remove;

            /// <summary>
            /// Raises OK only when at least one handler is attached; overridable for subclasses.
            /// </summary>
            protected virtual void OnOK(EventArgs e)
            {
                if (OK != null)
                {
                    OK(this, e);
                }
            }

            /// <summary>
            /// Raises Remove only when at least one handler is attached; overridable for
            /// subclasses.
            /// </summary>
            protected virtual void OnRemove(EventArgs e)
            {
                if (Remove != null)
                {
                    Remove(this, e);
                }
            }
        }

        /// <summary>
        /// Editor for SwitchAction: three radio buttons select On, Off or Toggle.
        /// </summary>
        [ActionEditor(typeof(SwitchAction))]
        class SwitchActionDialog : AbsActionDialog
        {
            /// <summary>
            /// Factory found and invoked by reflection; its name and parameter types must stay as
            /// they are for the registration scan to accept it.
            /// </summary>
            public static SwitchActionDialog newInstance(SwitchAction action, bool creation)
            {
                var result = new SwitchActionDialog();
                result.Arguments = CreateArguments(action, creation);
                return result;
            }

            RadioButton optionOn, optionOff, optionToggle;

            /// <summary>
            /// Button1, Button2 and Button3 from the layout are read as On, Off and Toggle; an
            /// action type outside these three leaves every option unchecked.
            /// </summary>
            protected override View GetActionView(ContextThemeWrapper context)
            {
                View view = LayoutInflater.From(context).Inflate(Resource.Layout.txt_smartactiondialog_switch, null);
                optionOn = view.FindViewById<RadioButton>(global::Android.Resource.Id.Button1);
                optionOff = view.FindViewById<RadioButton>(global::Android.Resource.Id.Button2);
                optionToggle = view.FindViewById<RadioButton>(global::Android.Resource.Id.Button3);

                var actType = ((SwitchAction)Action).ActionType;
                if (actType == SwitchAction.SwitchActionType.Off)
                {
                    optionOff.Checked = true;
                }
                else if (actType == SwitchAction.SwitchActionType.Toggle)
                {
                    optionToggle.Checked = true;
                }
                else if (actType == SwitchAction.SwitchActionType.On)
                {
                    optionOn.Checked = true;
                }

                return view;
            }

            /// <summary>
            /// Writes the checked option into Action. Returns false when no option is checked,
            /// which stops OK from firing.
            /// </summary>
            protected override bool UpdateCustomAction()
            {
                var updatedAction = (SwitchAction)Action;

                if (optionOn.Checked)
                {
                    updatedAction.ActionType = SwitchAction.SwitchActionType.On;
                }
                else if (optionOff.Checked)
                {
                    updatedAction.ActionType = SwitchAction.SwitchActionType.Off;
                }
                else if (optionToggle.Checked)
                {
                    updatedAction.ActionType = SwitchAction.SwitchActionType.Toggle;
                }
                else
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Editor for ThermostatAction: a seek bar picks a target temperature in half-degree steps,
        /// within the range shared by all target devices.
        /// </summary>
        [ActionEditor(typeof(ThermostatAction))]
        class ThermostatActionDialog : AbsActionDialog
        {
            /// <summary>
            /// Start at the extreme int values so the first device's limits always replace them;
            /// unchanged extremes later mean no device was found.
            /// </summary>
            private int TempLow = int.MinValue;
            private int TempHigh = int.MaxValue;

            const string KeyTempLow = "KeyTempLow";
            const string KeyTempHigh = "KeyTempHigh";

            /// <summary>
            /// Computes the narrowest temperature range that every resolvable target device
            /// supports and stores it in the arguments, so the range survives recreation without
            /// being computed again.
            /// </summary>
            public static ThermostatActionDialog newInstance(ThermostatAction action, bool creation)
            {
                ThermostatActionDialog result = new ThermostatActionDialog();
                result.Arguments = CreateArguments(action, creation);

                // IDs that do not resolve to a stored device are dropped, so only known devices
                // narrow the range.
                IEnumerable<Device> devices = from id in action.OutputDeviceIDs
                                              select global::TorsaRex.Commons.Storage.GetDevice(global::TorsaRex.Commons.Storage.InstallationID, id)
                                                  into dev
                                                  where dev != null
                                                  select dev;

                foreach (var device in devices)
                {
                    // A device without these properties falls back to 10 and 30.
                    int devMin = device.GetProperty<int>("MinTemperature", 10);
                    int devMax = device.GetProperty<int>("MaxTemperature", 30);

                    // Keeps the highest minimum and the lowest maximum. For example, devices with
                    // ranges 10–30 and 15–28 give 15–28.
                    if (devMin > result.TempLow)
                    {
                        result.TempLow = devMin;
                    }
                    if (devMax < result.TempHigh)
                    {
                        result.TempHigh = devMax;
                    }
                }

                // No device resolved, so neither bound moved; the default 10–30 range is used
                // instead of the int extremes.
                if (result.TempLow == int.MinValue && result.TempHigh == int.MaxValue)
                {
                    result.TempLow = 10;
                    result.TempHigh = 30;
                }
                result.Arguments.PutInt(KeyTempLow, result.TempLow);
                result.Arguments.PutInt(KeyTempHigh, result.TempHigh);

                return result;
            }

            SeekBar seek;
            TextView info;

            /// <summary>
            /// The seek bar has two steps per degree starting at TempLow, and a label shows the
            /// chosen temperature.
            /// </summary>
            protected override View GetActionView(ContextThemeWrapper context)
            {
                View view = LayoutInflater.From(context).Inflate(Resource.Layout.txt_smartactiondialog_thermo, null);

                info = view.FindViewById<TextView>(global::Android.Resource.Id.Text1);

                seek = view.FindViewById<SeekBar>(Resource.Id.seek);
                // Reads the range stored by newInstance; the field values are only fallbacks if
                // the keys are missing.
                TempLow = Arguments.GetInt(KeyTempLow, TempLow);
                TempHigh = Arguments.GetInt(KeyTempHigh, TempHigh);
                // For the range 10–30 this gives Max 40, that is, 41 half-degree positions.
                seek.Max = (TempHigh - TempLow) * 2;
                seek.ProgressChanged += (s, e) =>
                {
                    // Maps the position back to degrees; for example, progress 25 with TempLow 10
                    // shows 22.5.
                    info.Text = GetString(Resource.String.thermo_info_formatter, TempLow + e.Progress / 2.0);
                };
                // ProgressChanged fires only when the value changes, so the bar is first moved to
                // 1 to make sure the label is drawn even if the target equals the current
                // position. For example, DesiredTemperature 21.5 with TempLow 10 gives progress
                // 23.
                seek.Progress = 1; seek.Progress = (int)((((ThermostatAction)Action).DesiredTemperature - (double)TempLow) * 2);
                return view;
            }

            /// <summary>
            /// Turns the position back into degrees with the same formula as the label; always
            /// reports success.
            /// </summary>
            protected override bool UpdateCustomAction()
            {
                ((ThermostatAction)Action).DesiredTemperature = TempLow + seek.Progress / 2.0;
                return true;
            }
        }

        /// <summary>
        /// Editor for DimmerAction: On, Off and Toggle options plus a dim-level seek bar shown in a
        /// sub-layout that follows the checked option.
        /// </summary>
        [ActionEditor(typeof(DimmerAction))]
        class DimmerActionDialog : AbsActionDialog
        {
            ViewGroup layout;

            RadioButton optionOn, optionOff, optionToggle;
            SeekBar seek;
            TextView info;

            /// <summary>
            /// Holds the seek bar and label; moved next to the checked option and hidden for Off.
            /// </summary>
            View dimmerSubitemLayout;

            public static DimmerActionDialog newInstance(DimmerAction action, bool creation)
            {
                var result = new DimmerActionDialog();
                result.Arguments = CreateArguments(action, creation);
                return result;
            }

            /// <summary>
            /// Listeners are attached before the saved option is checked, so checking it places and
            /// shows the sub-layout for the initial state.
            /// </summary>
            protected override View GetActionView(ContextThemeWrapper context)
            {
                layout = (ViewGroup)LayoutInflater.From(context).Inflate(Resource.Layout.txt_smartactiondialog_dimmer, null);

                this.dimmerSubitemLayout = layout.FindViewById(Resource.Id.dimmerSubitemLayout);

                optionOn = layout.FindViewById<RadioButton>(global::Android.Resource.Id.Button1);
                optionOff = layout.FindViewById<RadioButton>(global::Android.Resource.Id.Button2);
                optionToggle = layout.FindViewById<RadioButton>(global::Android.Resource.Id.Button3);

                optionOn.CheckedChange += option_CheckedChange;
                optionOff.CheckedChange += option_CheckedChange;
                optionToggle.CheckedChange += option_CheckedChange;

                info = layout.FindViewById<TextView>(global::Android.Resource.Id.Text1);
                seek = layout.FindViewById<SeekBar>(Resource.Id.seek);
                seek.ProgressChanged += (s, e) =>
                {
                    info.Text = GetString(Resource.String.dimmer_info_formatter, e.Progress);
                };
                // DimLevel is a fraction turned into a percentage position, for example 0.4 to 40;
                // moving the bar to 1 first forces the label to update.
                seek.Progress = 1; seek.Progress = (int)(((DimmerAction)Action).DimLevel * 100);

                var actType = ((DimmerAction)Action).ActionType;
                if (actType == SwitchAction.SwitchActionType.Off)
                {
                    optionOff.Checked = true;
                }
                else if (actType == SwitchAction.SwitchActionType.Toggle)
                {
                    optionToggle.Checked = true;
                }
                else if (actType == SwitchAction.SwitchActionType.On)
                {
                    optionOn.Checked = true;
                }

                return layout;
            }

            /// <summary>
            /// When an option becomes checked, Off hides the dim-level controls, and On or Toggle
            /// moves them to two child slots after that radio button and shows them. Unchecking
            /// events are ignored.
            /// </summary>
            void option_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                if (e.IsChecked)
                {
                    if (sender == this.optionOff)
                    {
                        dimmerSubitemLayout.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        // The desired slot is counted before the sub-layout is removed.
                        int chIndex = layout.IndexOfChild((View)sender) + 2;
                        int targetIndex = layout.IndexOfChild(dimmerSubitemLayout);

                        if (chIndex != targetIndex)
                        {
                            layout.RemoveView(dimmerSubitemLayout);
                            // Removing a child that sits before the slot shifts later children
                            // down by one, so the index is reduced. For example, with the button
                            // at 3 and the sub-layout at 1, the slot 5 becomes 4, which after
                            // removal is again two after the button (now at 2).
                            layout.AddView(dimmerSubitemLayout, chIndex > targetIndex ? chIndex - 1 : chIndex);
                        }

                        dimmerSubitemLayout.Visibility = ViewStates.Visible;
                    }
                }
            }

            /// <summary>
            /// Stores the dim level even when Off is chosen, then the option; returns false when no
            /// option is checked.
            /// </summary>
            protected override bool UpdateCustomAction()
            {
                var updatedAction = (DimmerAction)Action;
                // Reverses the percentage scaling from GetActionView, for example 40 to 0.4.
                updatedAction.DimLevel = seek.Progress / 100.0;
                if (optionOn.Checked)
                {
                    updatedAction.ActionType = SwitchAction.SwitchActionType.On;
                }
                else if (optionOff.Checked)
                {
                    updatedAction.ActionType = SwitchAction.SwitchActionType.Off;
                }
                else if (optionToggle.Checked)
                {
                    updatedAction.ActionType = SwitchAction.SwitchActionType.Toggle;
                }
                else
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Editor for HueAction: On, Off and Toggle options plus hue, saturation and brightness
        /// seek bars, each with a colored swatch beside it.
        /// </summary>
        [ActionEditor(typeof(HueAction))]
        class HueActionDialog : AbsActionDialog
        {
            ViewGroup layout;

            RadioButton optionOn, optionOff, optionToggle;
            SeekBar seekHue, seekSat, seekBri;
            TextView infoSat, infoBri;
            /// <summary>
            /// The swatches are the right-hand compound drawables of their text views, recolored as
            /// the bars move.
            /// </summary>
            GradientDrawable boxHue, boxSat, boxBri;
            View hueSubitemLayout;

            public static HueActionDialog newInstance(HueAction action, bool creation)
            {
                var result = new HueActionDialog();
                result.Arguments = CreateArguments(action, creation);
                return result;
            }

            /// <summary>
            /// Drops any swatch references still held from an earlier view; GetActionView assigns
            /// them again from the newly inflated layout.
            /// </summary>
            public override void OnCreate(Bundle savedInstanceState)
            {
                base.OnCreate(savedInstanceState);
                boxHue = boxSat = boxBri = null;
            }

            /// <summary>
            /// Order matters: each bar's listener is attached before its initial value is set, and
            /// later listeners repaint the swatches that earlier ones painted with bars not yet
            /// set.
            /// </summary>
            protected override View GetActionView(ContextThemeWrapper context)
            {
                layout = (ViewGroup)LayoutInflater.From(context).Inflate(Resource.Layout.txt_smartactiondialog_hue, null);

                this.hueSubitemLayout = layout.FindViewById(Resource.Id.hueSubitemLayout);

                optionOn = layout.FindViewById<RadioButton>(global::Android.Resource.Id.Button1);
                optionOff = layout.FindViewById<RadioButton>(global::Android.Resource.Id.Button2);
                optionToggle = layout.FindViewById<RadioButton>(global::Android.Resource.Id.Button3);

                optionOn.CheckedChange += option_CheckedChange;
                optionOff.CheckedChange += option_CheckedChange;
                optionToggle.CheckedChange += option_CheckedChange;

                seekHue = layout.FindViewById<SeekBar>(Resource.Id.seekHue);
                // GetCompoundDrawables returns left, top, right and bottom, so index 2 is the
                // right drawable; the cast requires it to be a GradientDrawable.
                var drawables = layout.FindViewById<TextView>(Resource.Id.textHue).GetCompoundDrawables();
                boxHue = (GradientDrawable)drawables[2];

                infoSat = layout.FindViewById<TextView>(Resource.Id.infoSat);
                seekSat = layout.FindViewById<SeekBar>(Resource.Id.seekSat);
                drawables = infoSat.GetCompoundDrawables();
                boxSat = (GradientDrawable)drawables[2];

                infoBri = layout.FindViewById<TextView>(Resource.Id.infoBri);
                seekBri = layout.FindViewById<SeekBar>(Resource.Id.seekBri);
                drawables = infoBri.GetCompoundDrawables();
                boxBri = (GradientDrawable)drawables[2];

                // Unpacks the stored Color into the three starting positions for the bars.
                ushort hue; byte sat, bri;
                HueConverter.IntToHsv(((HueAction)Action).Color, out hue, out sat, out bri);

                // The hue swatch shows the pure hue at full values; the saturation swatch uses the
                // current saturation; the brightness swatch also takes the brightness bar's
                // position as its alpha.
                seekHue.ProgressChanged += (s, e) =>
                {
                    boxHue.SetColor((int)HueConverter.ColorFromHue((ushort)e.Progress, 255, 255));

                    var color = HueConverter.ColorFromHue((ushort)e.Progress, (byte)seekSat.Progress, 255);
                    boxSat.SetColor(color);

                    // Brightness is shown as transparency of the same color, not as a darker
                    // shade.
                    color.A = (byte)seekBri.Progress;
                    boxBri.SetColor(color);
                };
                seekHue.Progress = 1; seekHue.Progress = hue;

                seekSat.ProgressChanged += (s, e) =>
                {
                    // Shows saturation as a percentage of the bar's maximum, for example progress
                    // 127 of max 254 shows 50.
                    infoSat.Text = GetString(Resource.String.hue_info_formatter_1, (int)(((double)e.Progress / e.SeekBar.Max) * 100));

                    var color = HueConverter.ColorFromHue((ushort)seekHue.Progress, (byte)e.Progress, 255);
                    boxSat.SetColor(color);

                    color.A = (byte)seekBri.Progress;
                    boxBri.SetColor(color);
                };
                seekSat.Progress = 1; seekSat.Progress = sat;

                // The brightness bar changes only the label and the brightness swatch.
                seekBri.ProgressChanged += (s, e) =>
                {
                    infoBri.Text = GetString(Resource.String.hue_info_formatter_2, (int)(((double)e.Progress / e.SeekBar.Max) * 100));

                    var color = HueConverter.ColorFromHue((ushort)seekHue.Progress, (byte)seekSat.Progress, 255);
                    color.A = (byte)e.Progress;
                    boxBri.SetColor(color);
                };
                // Setting 1 first makes sure each listener runs at least once, even when the
                // stored value equals the bar's current position.
                seekBri.Progress = 1; seekBri.Progress = bri;

                var actType = ((HueAction)(Action)).ActionType;
                if (actType == SwitchAction.SwitchActionType.Off)
                {
                    optionOff.Checked = true;
                }
                else if (actType == SwitchAction.SwitchActionType.Toggle)
                {
                    optionToggle.Checked = true;
                }
                else if (actType == SwitchAction.SwitchActionType.On)
                {
                    optionOn.Checked = true;
                }

                return layout;
            }

            /// <summary>
            /// Same placement logic as the dimmer dialog: Off hides the color controls; On or
            /// Toggle moves them two slots after the checked button and shows them.
            /// </summary>
            void option_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                if (e.IsChecked)
                {
                    if (sender == this.optionOff)
                    {
                        hueSubitemLayout.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        // The slot is counted before removal; a sub-layout that sits before it is
                        // reinserted one index lower.
                        int chIndex = layout.IndexOfChild((View)sender) + 2;
                        int targetIndex = layout.IndexOfChild(hueSubitemLayout);

                        if (chIndex != targetIndex)
                        {
                            layout.RemoveView(hueSubitemLayout);
                            layout.AddView(hueSubitemLayout, chIndex > targetIndex ? chIndex - 1 : chIndex);
                        }

                        hueSubitemLayout.Visibility = ViewStates.Visible;
                    }
                }
            }

            /// <summary>
            /// Packs the three bar positions back into Color even when Off is chosen, then stores
            /// the option; returns false when no option is checked.
            /// </summary>
            protected override bool UpdateCustomAction()
            {
                var updatedAction = (HueAction)Action;

                // The casts to ushort and byte require the saturation and brightness bars to stay
                // within byte range.
                updatedAction.Color = HueConverter.HsvToInt((ushort)seekHue.Progress, (byte)seekSat.Progress, (byte)seekBri.Progress);

                if (optionOn.Checked)
                {
                    updatedAction.ActionType = SwitchAction.SwitchActionType.On;
                }
                else if (optionOff.Checked)
                {
                    updatedAction.ActionType = SwitchAction.SwitchActionType.Off;
                }
                else if (optionToggle.Checked)
                {
                    updatedAction.ActionType = SwitchAction.SwitchActionType.Toggle;
                }
                else
                {
                    return false;
                }

                return true;
            }

        }

        /// <summary>
        /// Editor for BlindsAction: a position choice with a level bar, and an angle choice with a
        /// slope bar that appears only when the action supports slope.
        /// </summary>
        [ActionEditor(typeof(BlindsAction))]
        class BlindsActionDialog : AbsActionDialog
        {
            RadioButton optionLevelNoAction, optionLevelSetPosition;
            TextView positionInfo;
            SeekBar positionSeek;

            RadioButton optionSlopeNoAction, optionSlopeKeepAngle, optionSlopeSetAngle;
            TextView angleInfo;
            SeekBar angleSeek;

            /// <summary>
            /// Containers enabled or disabled as a whole, depending on whether the Set option of
            /// their group is checked.
            /// </summary>
            View layoutPosition, layoutAngle;

            public static BlindsActionDialog newInstance(BlindsAction action, bool creation)
            {
                var result = new BlindsActionDialog();
                result.Arguments = CreateArguments(action, creation);
                return result;
            }

            /// <summary>
            /// Positions are stored as fractions and scaled by each bar's maximum. Slope controls
            /// are wired only when SlopeAction is not NA; otherwise the slope section is hidden.
            /// </summary>
            protected override View GetActionView(ContextThemeWrapper context)
            {
                View view = LayoutInflater.From(context).Inflate(Resource.Layout.txt_smartactiondialog_blinds, null);

                optionLevelNoAction = view.FindViewById<RadioButton>(Resource.Id.levelNoAction);
                optionLevelSetPosition = view.FindViewById<RadioButton>(Resource.Id.levelSetPosition);

                positionInfo = view.FindViewById<TextView>(global::Android.Resource.Id.Text1);
                positionSeek = view.FindViewById<SeekBar>(Resource.Id.seekLevel);

                optionSlopeNoAction = view.FindViewById<RadioButton>(Resource.Id.slopeNoAction);
                optionSlopeKeepAngle = view.FindViewById<RadioButton>(Resource.Id.slopeKeepAngle);
                optionSlopeSetAngle = view.FindViewById<RadioButton>(Resource.Id.slopeSetAngle);

                angleInfo = view.FindViewById<TextView>(global::Android.Resource.Id.Text2);
                angleSeek = view.FindViewById<SeekBar>(Resource.Id.seekSlope);

                layoutPosition = view.FindViewById(Resource.Id.layoutPosition);
                layoutAngle = view.FindViewById(Resource.Id.layoutAngle);

                positionSeek.ProgressChanged += (s, e) =>
                {
                    positionInfo.Text = GetString(Resource.String.blinds_info_formatter_1, e.Progress);
                };
                // For example, Position 0.5 with Max 100 gives progress 50; setting 1 first forces
                // the label to update.
                positionSeek.Progress = 1; positionSeek.Progress = (int)(((BlindsAction)Action).Position * positionSeek.Max);

                // Attached before the saved choice is checked, so the position controls start
                // enabled or disabled to match it.
                optionLevelNoAction.CheckedChange += optionLevel_CheckedChange;
                optionLevelSetPosition.CheckedChange += optionLevel_CheckedChange;

                if (((BlindsAction)Action).LevelAction == BlindsAction.LevelActionType.NoAction)
                {
                    optionLevelNoAction.Checked = true;
                }
                else if (((BlindsAction)Action).LevelAction == BlindsAction.LevelActionType.Set)
                {
                    optionLevelSetPosition.Checked = true;
                }

                // NA marks an action without slope, so its slope widgets get no listeners and
                // UpdateCustomAction leaves the slope values alone.
                if (((BlindsAction)Action).SlopeAction != BlindsAction.SlopeActionType.NA)
                {
                    angleSeek.ProgressChanged += (s, e) =>
                    {
                        angleInfo.Text = GetString(Resource.String.blinds_info_formatter_2, e.Progress);
                    };
                    angleSeek.Progress = 1; angleSeek.Progress = (int)(((BlindsAction)Action).Slope * angleSeek.Max);

                    optionSlopeNoAction.CheckedChange += optionSlope_CheckedChange;
                    optionSlopeKeepAngle.CheckedChange += optionSlope_CheckedChange;
                    optionSlopeSetAngle.CheckedChange += optionSlope_CheckedChange;

                    if (((BlindsAction)Action).SlopeAction == BlindsAction.SlopeActionType.NoAction)
                    {
                        optionSlopeNoAction.Checked = true;
                    }
                    else if (((BlindsAction)Action).SlopeAction == BlindsAction.SlopeActionType.KeepOriginal)
                    {
                        optionSlopeKeepAngle.Checked = true;
                    }
                    else if (((BlindsAction)Action).SlopeAction == BlindsAction.SlopeActionType.Set)
                    {
                        optionSlopeSetAngle.Checked = true;
                    }
                }
                else
                {
                    view.FindViewById(Resource.Id.layoutSlope).Visibility = ViewStates.Gone;
                }

                return view;
            }



            /// <summary>
            /// Only Set angle enables the angle controls; No action and Keep angle disable them.
            /// </summary>
            void optionSlope_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                if (e.IsChecked)
                {
                    EnableGroup(layoutAngle, sender == optionSlopeSetAngle);
                }
            }

            /// <summary>
            /// Only Set position enables the position controls.
            /// </summary>
            void optionLevel_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                if (e.IsChecked)
                {
                    EnableGroup(layoutPosition, sender == optionLevelSetPosition);
                }
            }

            /// <summary>
            /// Sets Enabled on the view and, recursively, on all of its descendants.
            /// </summary>
            private void EnableGroup(View v, bool enable)
            {
                // A view that already has the wanted state is returned early, and its children are
                // not visited either.
                if (v.Enabled == enable)
                {
                    return;
                }

                v.Enabled = enable;
                if (v is ViewGroup)
                {
                    var vg = (ViewGroup)v;
                    for (int c = 0; c < vg.ChildCount; c++)
                    {
                        this.EnableGroup(vg.GetChildAt(c), enable);
                    }
                }
            }

            /// <summary>
            /// Copies both option groups and both bar positions into Action; always reports
            /// success, even when no option in a group is checked.
            /// </summary>
            protected override bool UpdateCustomAction()
            {
                var updatedAction = (BlindsAction)Action;

                if (optionLevelNoAction.Checked)
                {
                    updatedAction.LevelAction = BlindsAction.LevelActionType.NoAction;
                }
                else if (optionLevelSetPosition.Checked)
                {
                    updatedAction.LevelAction = BlindsAction.LevelActionType.Set;
                }
                // Position is stored even when No action is checked; for example, 25 of max 100
                // gives 0.25.
                updatedAction.Position = (double)positionSeek.Progress / positionSeek.Max;

                // Slope values are written only for actions that support slope, matching
                // GetActionView's wiring.
                if (updatedAction.SlopeAction != BlindsAction.SlopeActionType.NA)
                {
                    if (optionSlopeNoAction.Checked)
                    {
                        updatedAction.SlopeAction = BlindsAction.SlopeActionType.NoAction;
                    }
                    else if (optionSlopeKeepAngle.Checked)
                    {
                        updatedAction.SlopeAction = BlindsAction.SlopeActionType.KeepOriginal;
                    }
                    else if (optionSlopeSetAngle.Checked)
                    {
                        updatedAction.SlopeAction = BlindsAction.SlopeActionType.Set;
                    }
                    updatedAction.Slope = (double)angleSeek.Progress / angleSeek.Max;
                }

                return true;
            }
        }

        /// <summary>
        /// Editor for PushButtonAction: two radio buttons select a click or a long click.
        /// </summary>
        [ActionEditor(typeof(PushButtonAction))]
        class PushButtonActionDialog : AbsActionDialog
        {
            public static PushButtonActionDialog newInstance(PushButtonAction action, bool creation)
            {
                var result = new PushButtonActionDialog();
                result.Arguments = CreateArguments(action, creation);
                return result;
            }

            RadioButton optionClick, optionLongClick;

            /// <summary>
            /// Button1 is read as click and Button2 as long click; any other type leaves both
            /// unchecked.
            /// </summary>
            protected override View GetActionView(ContextThemeWrapper context)
            {
                View view = LayoutInflater.From(context).Inflate(Resource.Layout.txt_smartactiondialog_button, null);
                optionClick = view.FindViewById<RadioButton>(global::Android.Resource.Id.Button1);
                optionLongClick = view.FindViewById<RadioButton>(global::Android.Resource.Id.Button2);

                var actionType = ((PushButtonAction)Action).ActionType;
                if (actionType == PushButtonAction.PushButtonActionType.Click)
                {
                    optionClick.Checked = true;
                }
                else if (actionType == PushButtonAction.PushButtonActionType.LongClick)
                {
                    optionLongClick.Checked = true;
                }

                return view;
            }

            /// <summary>
            /// Stores the checked press type, or returns false when neither is checked, which stops
            /// OK from firing.
            /// </summary>
            protected override bool UpdateCustomAction()
            {
                var updatedAction = (PushButtonAction)Action;

                if (optionClick.Checked)
                {
                    updatedAction.ActionType = PushButtonAction.PushButtonActionType.Click;
                }
                else if (optionLongClick.Checked)
                {
                    updatedAction.ActionType = PushButtonAction.PushButtonActionType.LongClick;
                }
                else
                {
                    return false;
                }

                return true;
            }
        }
    }
}
