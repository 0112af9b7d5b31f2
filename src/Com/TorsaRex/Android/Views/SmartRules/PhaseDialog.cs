/*
 * Edits a single alarm phase in a full-screen dialog. The phase travels into the fragment as JSON
 * in its Arguments bundle and is deserialized in OnCreate. OnCreateThemedView shows it in widgets,
 * and UpdatePhase copies the widget values back before the OK event fires or the state is saved.
 * The creation flag set by the factory method chooses an OK-only layout for a new phase or an
 * OK/Delete layout for an existing one. Existing actions are edited through action edit dialogs,
 * and new ones come from a device picker activity whose result is taken in through
 * OnDeviceListResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Newtonsoft.Json;

using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.IFTTT.Triggers;

using Math = System.Math;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    /// <summary>
    /// Callers subscribe to OK or Remove and then read Phase, which UpdatePhase mutates in place.
    /// </summary>
    public class PhaseDialog : ThemedDialog
    {
        /// <summary>
        /// These are bundle keys shared by the Arguments bundle and the saved-instance bundle.
        /// KeyPhase holds the phase as JSON, KeyCreation holds the new-or-existing flag, and KeyTag
        /// holds the tag forwarded to the device picker.
        /// </summary>
        const string KeyPhase = "KeyPhase";
        const string KeyCreation = "KeyCreation";
        const string KeyTag = "KeyTag";

        /// <summary>
        /// A single settings instance serves every serialize and deserialize call here, so the JSON
        /// put into a bundle is read back with the same settings it was written with.
        /// </summary>
        static readonly global::TorsaRex.Core.Lib.IFTTT.IftttManager.SerializerSettings serializeSettings = new global::TorsaRex.Core.Lib.IFTTT.IftttManager.SerializerSettings(null);
        
        /// <summary>
        /// This is true when the dialog came from the name/info factory. It hides the Delete button
        /// and relabels the positive button.
        /// </summary>
        bool creation;
        TextView textName;
        TextView textInfo;
        TextView textDuration;
        SeekBar seekDuration;
        CheckBox checkBeep;
        CheckBox checkNotify;
        TextView textNotification;
        ActionListView actionList;

        /// <summary>
        /// The phase is serialized at once, so the dialog's Phase is a separate deserialized
        /// object, and later changes to the passed instance do not reach the dialog.
        /// </summary>
        public static PhaseDialog NewInstance(AlarmPhase phase, string tag)
        {
            var d = new PhaseDialog

                        {
                            Arguments = new Bundle()
                        };

            d.Arguments.PutString(KeyTag, tag);
            d.Arguments.PutBoolean(KeyCreation, false);
            d.Arguments.PutString(KeyPhase, JsonConvert.SerializeObject(phase, Formatting.None, serializeSettings));

            return d;
        }

        /// <summary>
        /// Builds a fresh AlarmPhase with only the name and info text set, and marks the dialog as
        /// creating a new phase.
        /// </summary>
        public static PhaseDialog NewInstance(string newPhaseName, string newInfoText, string tag)
        {
            var a = new PhaseDialog
                        {
                            Arguments = new Bundle()
                        };

            var newPhase = new AlarmPhase { Name = newPhaseName, InfoText = newInfoText, };

            a.Arguments.PutString(KeyTag, tag);
            a.Arguments.PutBoolean(KeyCreation, true);
            a.Arguments.PutString(KeyPhase, JsonConvert.SerializeObject(newPhase, Formatting.None, serializeSettings));

            return a;
        }

        public event EventHandler OK;
        public event EventHandler Remove;
        public AlarmPhase Phase { get; private set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Creation is always read from Arguments, which outlive recreation, so it is not
            // written to the saved state.
            this.creation = this.Arguments.GetBoolean(KeyCreation, false);

            string t = null;

            // Saved state is checked first, so edits made before the dialog was recreated take
            // precedence over the original phase in Arguments.
            if (savedInstanceState != null && savedInstanceState.ContainsKey(KeyPhase))
                t = savedInstanceState.GetString(KeyPhase, null);

            if (t == null && this.Arguments.ContainsKey(KeyPhase))
                t = this.Arguments.GetString(KeyPhase);

            // This is reached only when neither bundle holds the phase JSON.
            if (t == null)
                throw new InvalidOperationException("KeyPhase must be set");

            Phase = JsonConvert.DeserializeObject<AlarmPhase>(t, serializeSettings);
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            // Widget values are copied into Phase first, otherwise unsaved edits would be lost on
            // recreation. This needs the views from OnCreateThemedView to exist.
            this.UpdatePhase();

            base.OnSaveInstanceState(outState);

            outState.PutString(KeyPhase, JsonConvert.SerializeObject(this.Phase, Formatting.None, serializeSettings));
        }

        protected virtual void OnOK(EventArgs e)
        {
            if (this.OK != null)
                this.OK(this, e);
        }

        protected virtual void OnRemove(EventArgs e)
        {
            if (this.Remove != null)
                this.Remove(this, e);
        }

        /// <summary>
        /// Copies the editable widgets into Phase. The notify checkbox decides three cases.
        /// Unchecked clears Notification. Checked with none yet creates a NotifyAction titled with
        /// the installation name. Checked with an existing one keeps it and only replaces its
        /// message.
        /// </summary>
        private void UpdatePhase()
        {
            this.Phase.Name = this.textName.Text;
            this.Phase.InfoText = this.textInfo.Text;
            // This is the inverse of the seek mapping: progress p gives 10p + 10 seconds. For
            // example, progress 8 gives 90 s, and progress 89 gives 900 s.
            this.Phase.Duration = TimeSpan.FromSeconds((this.seekDuration.Progress * 10) + 10);
            this.Phase.Beeps = this.checkBeep.Checked;
            this.Phase.NotificationMessage = this.textNotification.Text;

            if (!this.checkNotify.Checked)
                this.Phase.Notification = null;
            else if (this.checkNotify.Checked && this.Phase.Notification == null)
            {
                this.Phase.Notification = new NotifyAction
                {
                    Message = this.Phase.NotificationMessage,
                    Title = global::TorsaRex.Commons.Storage.InstallationName,
                    Type = "notify",
                    Silent = false
                };
            }
            else
                this.Phase.Notification.Message = this.Phase.NotificationMessage;
        }

        protected override bool IsFullScreen { get { return true; } }

        protected override int DialogTheme { get { return Resource.Style.PlainTheme; } }

        protected override View OnCreateThemedView(LayoutInflater themedInflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = themedInflater.Inflate(Resource.Layout.AlarmPhaseEdit, container, false);

            this.textName = view.FindViewById<TextView>(Resource.Id.phaseEditName);
            this.textInfo = view.FindViewById<TextView>(Resource.Id.phaseEditInfo);
            this.textDuration = view.FindViewById<TextView>(Resource.Id.phaseEditDuration);
            this.seekDuration = view.FindViewById<SeekBar>(Resource.Id.phaseEditSeekBar);
            this.checkBeep = view.FindViewById<CheckBox>(Resource.Id.phaseEditBeep);
            this.checkNotify = view.FindViewById<CheckBox>(Resource.Id.phaseEditNotify);
            this.textNotification = view.FindViewById<TextView>(Resource.Id.phaseEditMessage);

            this.textName.Text = this.Phase.Name;
            this.textInfo.Text = this.Phase.InfoText;

            // Fractional seconds are dropped before the 10-second mapping.
            var durationSeconds = (int)this.Phase.Duration.TotalSeconds;

            // Max 89 gives 90 steps from 10 s to 900 s. Progress is (seconds / 10) - 1, so 90 s
            // becomes 8, and 95 s is also truncated to 8.
            this.seekDuration.Max = 89;
            this.seekDuration.Progress = (durationSeconds / 10) - 1;
            // The label follows the bar live, but Phase.Duration changes only when UpdatePhase
            // runs.
            this.seekDuration.ProgressChanged += (s, e) => { this.textDuration.Text = GetDurationString((e.Progress * 10) + 10); };
            // The first label uses the stored seconds directly rather than the bar position.
            this.textDuration.Text = GetDurationString(durationSeconds);

            this.checkBeep.Checked = this.Phase.Beeps;
            this.checkNotify.Checked = this.Phase.Notification != null;
            this.textNotification.Text = this.Phase.NotificationMessage;

            // phaseEditActions only marks a position. The ActionListView goes into the same parent
            // at that view's index, just before it, with match-parent width and wrap-content
            // height (-1, -2).
            var actionListRoot = view.FindViewById(Resource.Id.phaseEditActions);
            var parentActionList = (ViewGroup)actionListRoot.Parent;

            // The list starts from Phase.PhaseActions, and added or edited actions are applied to
            // actionList.Actions.
            this.actionList = new ActionListView(themedInflater.Context, this.Phase.PhaseActions);
            parentActionList.AddView(this.actionList, parentActionList.IndexOfChild(actionListRoot), new LinearLayout.LayoutParams(-1, -2));
            
            this.actionList.ActionClick += this.actionList_ActionClick;
            this.actionList.AddClick += this.actionList_AddClick;

            var vButtonNameShow = view.FindViewById(Resource.Id.buttonPhaseName);
            vButtonNameShow.Click += (s, e) => this.ShowEditDialog(this.textInfo, Resource.String.alarm_phase_info, Resource.String.alarm_phase_info_hint);

            var vButtonMessageShow = view.FindViewById(Resource.Id.phaseEditNotifyMessageButton);
            vButtonMessageShow.Click += (s, e) => this.ShowEditDialog(this.textNotification, Resource.String.alarm_phase_notify_message, Resource.String.alarm_phase_notify_message_hint);

            var positiveButton = view.FindViewById<Button>(global::Android.Resource.Id.Button1);
            var negativeButton = view.FindViewById<Button>(global::Android.Resource.Id.Button2);

            // UpdatePhase runs before Dismiss and OnOK, so OK handlers read the final widget
            // values from Phase.
            positiveButton.Click += (a, b) =>
            {
                this.UpdatePhase();

                this.Dismiss();
                this.OnOK(EventArgs.Empty);
            };

            // Negative button is "Delete" for original phase
            // and hidden for newly created

            if (this.creation)
            {
                positiveButton.Text = GetString(Resource.String.alarm_ok);
                negativeButton.Visibility = ViewStates.Gone;
            }
            else
            {
                // For an existing phase, the negative button closes the dialog and raises Remove
                // without copying the widgets into Phase.
                negativeButton.Click += (a, b) =>
                {
                    this.Dismiss();
                    this.OnRemove(EventArgs.Empty);
                };
            }
            
            return view;
        }

        /// <summary>
        /// Opens a small text prompt for one field and, on OK, writes only to the given TextView.
        /// The phase picks the text up later in UpdatePhase. Cancel has a null handler, so it just
        /// closes the prompt.
        /// </summary>
        private void ShowEditDialog(TextView toUpdate, int title, int message)
        {
            // 20 dp is converted to pixels for the current display density and used as horizontal
            // padding around the input.
            var dp = (int)Math.Round(TypedValue.ApplyDimension(ComplexUnitType.Dip, 20, this.Resources.DisplayMetrics));

            var frame = new FrameLayout(this.Activity);
            frame.SetPadding(dp, 0, dp, 0);

            var input = new EditText(this.Activity);
            input.Text = toUpdate.Text;
            input.InputType = global::Android.Text.InputTypes.TextFlagCapSentences | global::Android.Text.InputTypes.TextVariationShortMessage;
            // Caps the input at 150 characters.
            input.SetFilters(new global::Android.Text.IInputFilter[] { new global::Android.Text.InputFilterLengthFilter(150) });
            frame.AddView(input);

            var dlg = new global::Android.Support.V7.App.AlertDialog.Builder(this.Activity)
                .SetTitle(title)
                .SetMessage(message)
                .SetView(frame)
                .SetPositiveButton(global::Android.Resource.String.Ok,
                    (s2, e2) => { toUpdate.Text = input.Text; })
                .SetNegativeButton(global::Android.Resource.String.Cancel, (EventHandler<DialogClickEventArgs>)null)
                .Show();
        }

        /// <summary>
        /// Formats seconds as seconds below a minute, as whole minutes when they divide evenly, and
        /// as both otherwise. For example, 45 gives "45s", 120 gives "2m" and 90 gives "1m 30s".
        /// </summary>
        internal static string GetDurationString(int seconds)
        {
            if (seconds < 60)
                return string.Format("{0}s", seconds);

            return seconds % 60 == 0
                ? string.Format("{0}m", seconds / 60)
                : string.Format("{0}m {1}s", seconds / 60, seconds % 60);
        }

        /// <summary>
        /// Starts the device picker for a single interface, limited to the names of the supported
        /// action types and carrying this dialog's tag. The activity receives the result under
        /// request code 10000.
        /// </summary>
        private void actionList_AddClick(object sender, EventArgs e)
        {
            var intent = DeviceListActivity.NewInstance(
                this.Activity,
                this.Arguments.GetString(PhaseDialog.KeyTag),
                DeviceListActivity.Behaviour.PickSingleInterface,
                null,
                SmartRuleActivity.SupportedActionTypes.Select(t => t.Name).ToArray());

            ((Activity)this.Activity).StartActivityForResult(intent, 10000);
        }

        /// <summary>
        /// Opens an edit dialog for the picked interface and devices. On OK it adds one clone of
        /// the edited action per selected device, each with that device's ID added to
        /// OutputDeviceIDs, so three devices give three actions with the same settings. If
        /// GetActionEditDialog returns null, nothing is added.
        /// </summary>
        public void OnDeviceListResult(DeviceListActivity.ResultList e)
        {
            var dlg2 = ActionPicker.GetActionEditDialog(e.Interface, e.SelectedDevices);
            if (dlg2 != null)
            {
                dlg2.OK += (a, b) =>
                {
                    foreach (var id in e.SelectedDevices)
                    {
                        var action = dlg2.Action.CloneAction();
                        action.OutputDeviceIDs.Add(id);

                        this.actionList.Actions.Add(action);
                    }

                    this.actionList.NotifyDataSetChanged();
                };

                dlg2.Show(this.Activity);
            }
        }

        /// <summary>
        /// On OK, the edited action replaces the old one at the same index, so list order is kept.
        /// Remove deletes it instead. The list is taken from sender rather than the field.
        /// </summary>
        private void actionList_ActionClick(object sender, ActionListView.ActionEventArgs e)
        {
            var dlg = ActionPicker.GetActionEditDialog(e.Action, false);
            if (dlg != null)
            {
                dlg.OK += (a, b) =>
                {
                    var actions = ((ActionListView)sender).Actions;
                    var i = actions.IndexOf(e.Action);
                    actions.Remove(e.Action);
                    actions.Insert(i, dlg.Action);
                    ((ActionListView)sender).NotifyDataSetChanged();
                };

                dlg.Remove += (a, b) =>
                {
                    ((ActionListView)sender).Actions.Remove(e.Action);
                    ((ActionListView)sender).NotifyDataSetChanged();
                };

                dlg.Show(this.Activity);
            }
        }
    }
}
