/*
 * Edits one alarm phase that travels into and out of the activity as JSON. Callers build the start
 * intent with one of the NewInstance overloads and read the reply with GetResultFromIntent.
 * OnCreate decodes the phase, taking saved state before the intent, and fills the name, info,
 * duration, beep and notification controls. It also hosts an ActionListView over the phase's
 * actions. UpdatePhase copies the controls back into the phase before confirming and before saving
 * instance state. New actions come through DeviceListActivity, whose result reaches
 * OnActivityResult and opens an action edit dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Views;
using Android.OS;
using Android.Widget;
using Com.TorsaRex.Android.Views;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.IFTTT;
using TorsaRex.Core.Lib.IFTTT.Actions;
using Android.Graphics;
using Android.Content.PM;
using Android.Support.V7.App;
using Newtonsoft.Json;
using Android.Views.InputMethods;
using Android.Util;
using Android.Text;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    [Activity(Label = "@string/smartrule_phasealarm_phase_activity_title")]
    public class PhaseActivity : AbsGoogleAnalyticsActivity
    {
        /// <summary>
        /// Keys shared by the start intent, the result intent and the saved bundle. OnFinish copies
        /// the KeyTag value from the start intent into the result unchanged.
        /// </summary>
        private const string KeyPhase = "KeyPhase";
        private const string KeyCreation = "KeyCreation";
        private const string KeyTag = "KeyTag";
        private const string KeyIsOk = "KeyIsOk";

        /// <summary>
        /// Request code for the device picker started in actionList_AddClick. OnActivityResult acts
        /// only on this code together with an Ok result.
        /// </summary>
        public const int RequestCodeDeviceList = 10000;

        /// <summary>
        /// Decoded reply. Phase is null when the result intent carries no phase, and IsOk is false
        /// only when the cancel button ended the activity.
        /// </summary>
        public struct ResultPhase
        {
            public AlarmPhase Phase;
            public bool IsOk;
            public string Tag;

            public ResultPhase(AlarmPhase phase, bool isOk, string tag)
            {
                this.Phase = phase;
                this.IsOk = isOk;
                this.Tag = tag;
            }
        }

        private AlarmPhase Phase;

        /// <summary>
        /// True when the creation overload of NewInstance started the activity. In that case the
        /// confirm button reads as create and cancel is hidden.
        /// </summary>
        private bool creation = false;
        private TextView textName, textInfo, textDuration;
        private SeekBar seekDuration;
        private CheckBox checkBeep, checkNotify;
        private TextView textMessage;
        private ActionListView actionList;

        /// <summary>
        /// One settings instance serves every serialize and deserialize call here, so both ends of
        /// the intent round trip use the same settings.
        /// </summary>
        private static readonly IftttManager.SerializerSettings serializeSettings = new IftttManager.SerializerSettings(null); 

        /// <summary>
        /// Opens an existing phase for editing. The phase is serialized right away, so later
        /// changes to the passed object do not reach the activity.
        /// </summary>
        public static Intent NewInstance(Context context, AlarmPhase phase, string tag)
        {
            var intent = new Intent(context, typeof(PhaseActivity));
            intent.PutExtra(KeyTag, tag);
            intent.PutExtra(KeyCreation, false);
            intent.PutExtra(
                KeyPhase,
                JsonConvert.SerializeObject(phase, Formatting.None, serializeSettings));

            return intent;
        }

        /// <summary>
        /// Starts creating a new phase with only its name and info text set; every other field
        /// keeps the AlarmPhase defaults.
        /// </summary>
        public static Intent NewInstance(Context context, string newPhaseName, string newInfoText, string tag)
        {
            var intent = new Intent(context, typeof(PhaseActivity));
            intent.PutExtra(KeyTag, tag);
            intent.PutExtra(KeyCreation, true);
            intent.PutExtra(
                KeyPhase,
                JsonConvert.SerializeObject(new AlarmPhase()
                {
                    Name = newPhaseName,
                    InfoText = newInfoText
                }, Formatting.None, serializeSettings));

            return intent;
        }

        public static ResultPhase GetResultFromIntent(Intent intent)
        {
            var phaseSerialized = intent.GetStringExtra(KeyPhase);
            var phase = phaseSerialized == null ? null : JsonConvert.DeserializeObject<AlarmPhase>(phaseSerialized, serializeSettings);
            // Defaults to true when the flag is absent, so an intent without KeyIsOk reads as
            // confirmed.
            var isOk = intent.GetBooleanExtra(KeyIsOk, true);
            var tag = intent.GetStringExtra(KeyTag);
            return new ResultPhase(phase, isOk, tag);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (App.IsTablet(this))
                Window.SetFlags(WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);
            // Back Arrow (Pfeil in der Actionbar zum Zurückgehen)
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            this.creation = this.Intent.GetBooleanExtra(KeyCreation, false);

            // restoring from state takes precedence over intent obviously
            string phaseSerialized = null;
            // The saved bundle wins over the intent, so edits made before the activity was
            // recreated are kept. With neither source the activity cannot start and throws.
            if (bundle != null && bundle.ContainsKey(KeyPhase))
                phaseSerialized = bundle.GetString(KeyPhase, null);
            if (phaseSerialized == null)
                phaseSerialized = this.Intent.GetStringExtra(KeyPhase);
            if (phaseSerialized == null)
                throw new InvalidOperationException("KeyPhase must be set");

            this.Phase = JsonConvert.DeserializeObject<AlarmPhase>(
                    phaseSerialized,
                    serializeSettings);

            SetContentView(Resource.Layout.phasealarm_phase_activity);

            textName = FindViewById<TextView>(Resource.Id.textName);
            textInfo = FindViewById<TextView>(Resource.Id.textInfo);

            textDuration = FindViewById<TextView>(Resource.Id.textDuration);
            this.seekDuration = FindViewById<SeekBar>(Resource.Id.seekDuration);
            this.checkBeep = FindViewById<CheckBox>(Resource.Id.checkBeep);

            this.checkNotify = FindViewById<CheckBox>(Resource.Id.checkNotify);
            this.textMessage = FindViewById<TextView>(Resource.Id.textMessage);

            //name/info
            textName.Text = Phase.Name;
            textInfo.Text = Phase.InfoText;

            //duration
            var max = 90;
            // Fractions of a second are dropped by the cast.
            var currentDuration = (int)Phase.Duration.TotalSeconds;

            // Progress 0 to 89 maps to 10 to 900 seconds in 10-second steps (seconds = progress *
            // 10 + 10), so the bar tops out at 15 minutes.
            seekDuration.Max = max - 1;
            // Inverse mapping with integer division: 60s gives progress 5, and 65s also gives 5,
            // which UpdatePhase later writes back as 60s.
            seekDuration.Progress = (currentDuration / 10) - 1;
            seekDuration.ProgressChanged += (s, e) =>
            {
                textDuration.Text = GetDurationString((e.Progress * 10) + 10);
            };
            // The first label shows the stored duration itself; the ProgressChanged handler only
            // updates it once the bar moves.
            textDuration.Text = GetDurationString(currentDuration);

            //checkbox
            checkBeep.Checked = Phase.Beeps;
            // The box is ticked whenever the phase has a Notification object; the message text is
            // kept separately in NotificationMessage.
            checkNotify.Checked = Phase.Notification != null;
            textMessage.Text = Phase.NotificationMessage;

            //actionlist:
            var anchorView = FindViewById(Resource.Id.anchorActionList);
            var anchorParent = (ViewGroup)anchorView.Parent;

            // Built over the phase's own action list. The add and edit handlers below change
            // actionList.Actions and redraw the list.
            actionList = new ActionListView(this, this.Phase.PhaseActions);
            // Inserted at the anchor's index, so the list takes the anchor's place and pushes the
            // anchor one position down.
            anchorParent.AddView(actionList, anchorParent.IndexOfChild(anchorView), new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
            actionList.ActionClick += actionList_ActionClick;
            actionList.AddClick += actionList_AddClick;

            //edit and editable labels
            this.FindViewById(Resource.Id.layoutEditLabel).Click += (s, e) =>
                {
                    // Both edit rows open a text dialog that changes only the TextView; the phase
                    // picks up the new text in UpdatePhase.
                    ShowEditDialog(textInfo, Resource.String.alarm_phase_info_dialog_title, Resource.String.alarm_phase_info_dialog_message);
                };
            this.FindViewById(Resource.Id.layoutEditNotification).Click += (s, e) =>
                {
                    ShowEditDialog(textMessage, Resource.String.alarm_phase_notify_message_dialog_title, Resource.String.alarm_phase_notify_message_dialog_message);
                };
           
            // cancel confirm buttons
            var buttonConfirm = FindViewById<Button>(global::Android.Resource.Id.Button1);
            var buttonCancel = FindViewById<Button>(global::Android.Resource.Id.Button2);

            // Confirm copies the controls into the phase before sending it back.
            buttonConfirm.Click += (a, b) =>
                {
                    UpdatePhase();
                    OnFinish(true);
                };

            // In creation mode there is no cancel button, and leaving with back sets no result in
            // this class.
            if (creation)
            {
                buttonConfirm.Text = GetString(Resource.String.dialog_create_button_positive);
                buttonCancel.Visibility = ViewStates.Gone;
            }
            else
            {
                // Cancel does not call UpdatePhase, so control edits made since the last
                // UpdatePhase are not copied; the result carries IsOk false.
                buttonCancel.Click += (a, b) =>
                    {
                        OnFinish(false);
                    }; 
            }
        }

        /// <summary>
        /// The result code is Ok for both confirm and cancel, and only the IsOk extra tells them
        /// apart.
        /// </summary>
        private void OnFinish(bool isOk)
        {
            var intent = new Intent();
            intent.PutExtra(
                KeyPhase,
                JsonConvert.SerializeObject(this.Phase, Formatting.None, serializeSettings));
            intent.PutExtra(KeyIsOk, isOk);
            intent.PutExtra(KeyTag, this.Intent.GetStringExtra(KeyTag));
            this.SetResult(global::Android.App.Result.Ok, intent);
            this.Finish();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            // Control values go into the phase first so the saved JSON matches the screen;
            // OnCreate reads it back ahead of the intent.
            UpdatePhase();
            base.OnSaveInstanceState(outState);
            outState.PutString(KeyPhase, JsonConvert.SerializeObject(this.Phase, Formatting.None, serializeSettings));
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Only a successful device pick answers this request, while the base handler runs for
            // every result.
            if (resultCode == Result.Ok && requestCode == RequestCodeDeviceList)
            {
                // post it because of visibility issues
                new Handler(this.MainLooper).Post(() =>
                    {
                        var list = DeviceListActivity.GetResultFromIntent(data);
                        var dlg = ActionPicker.GetActionEditDialog(list.Interface, list.SelectedDevices);
                        if (dlg != null)
                        {
                            // Picking three devices adds three actions, each a clone of the
                            // dialog's action with one more device ID appended; the list is then
                            // redrawn once.
                            dlg.OK += (a, b) =>
                            {
                                // create one action per device:
                                foreach (var device in list.SelectedDevices)
                                {
                                    //give each one a copy:
                                    var action = dlg.Action.CloneAction();
                                    action.OutputDeviceIDs.Add(device);
                                    actionList.Actions.Add(action);
                                }

                                actionList.NotifyDataSetChanged();
                            };
                            dlg.Show(this);
                        }
                    });
                
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }


        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The up arrow acts like back, and the base handler still runs afterwards.
            switch (item.ItemId)
            {
                case global::Android.Resource.Id.Home:
                    this.OnBackPressed();
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void UpdatePhase()
        {
            Phase.Name = textName.Text;
            Phase.InfoText = textInfo.Text;

            // Same mapping as the seek bar label: progress 5 stores 60 seconds.
            Phase.Duration = TimeSpan.FromSeconds((seekDuration.Progress * 10) + 10);
            Phase.Beeps = checkBeep.Checked;

            Phase.NotificationMessage = textMessage.Text;
            // Unticking drops the notification entirely. Ticking updates the message of an
            // existing NotifyAction, or creates a non-silent one titled with the installation
            // name.
            if (!checkNotify.Checked)
                Phase.Notification = null;
            else
            {
                //create notification if needed
                if (checkNotify.Checked && Phase.Notification == null)
                {
                    Phase.Notification = new NotifyAction()
                    {
                        Message = Phase.NotificationMessage,
                        Title = global::TorsaRex.Commons.Storage.InstallationName,
                        Type = "notify",
                        Silent = false
                    };
                }
                else
                    Phase.Notification.Message = Phase.NotificationMessage;
            }
        }

        private void ShowEditDialog(TextView toUpdate, int title, int message)
        {
            // 20 dp of side padding converted to pixels; at density 2 this is 40.
            int margin = (int)Math.Round(TypedValue.ApplyDimension(ComplexUnitType.Dip, 20, this.Resources.DisplayMetrics));
            var container = new FrameLayout(this);
            container.SetPadding(margin, 0, margin, 0);

            var input = new EditText(this);
            input.Text = toUpdate.Text;
            // Input is capped at 150 characters. OK writes the text to the TextView, and cancel
            // leaves it unchanged.
            input.InputType = InputTypes.TextVariationShortMessage | InputTypes.TextFlagCapSentences;
            input.SetFilters(new IInputFilter []{ 
                    new InputFilterLengthFilter(150)
                });

            container.AddView(input);

            new AlertDialog.Builder(this)
                .SetTitle(title)
                .SetMessage(message)
                .SetView(container)
                .SetPositiveButton(Resource.String.dialog_ok_caption, (s2, e2) =>
                {
                    toUpdate.Text = input.Text;
                })
                .SetNegativeButton(Resource.String.dialog_cancel_caption, (EventHandler<DialogClickEventArgs>)null)
                .Show();
        }

        /// <summary>
        /// Formats seconds for the duration label: 45 gives 45s, 120 gives 2m, and 130 gives 2m
        /// 10s.
        /// </summary>
        internal static string GetDurationString(int seconds)
        {
            if (seconds < 60)
                return string.Format("{0}s", seconds);

            if (seconds % 60 == 0)
                return string.Format("{0}m", seconds / 60);

            return string.Format("{0}m {1}s", seconds / 60, seconds % 60);
        }


        /// <summary>
        /// Limits the device picker to one interface and to the action types named in
        /// SmartRuleActivity.SupportedActionTypes. The pick comes back in OnActivityResult under
        /// RequestCodeDeviceList.
        /// </summary>
        private void actionList_AddClick(object sender, EventArgs e)
        {
            //only allowed actions
            var types = SmartRuleActivity.SupportedActionTypes.Select(t => t.Name).ToArray();

            //list of devices
            var intent = DeviceListActivity.NewInstance(this, null, DeviceListActivity.Behaviour.PickSingleInterface, null, types);

            //start results
            this.StartActivityForResult(intent, RequestCodeDeviceList);
        }

        /// <summary>
        /// Edits an action in place. OK swaps in the dialog's action at the same index, so the
        /// order is kept, and Remove deletes it; both redraw the list.
        /// </summary>
        void actionList_ActionClick(object sender, ActionListView.ActionEventArgs e)
        {
            // show the edit dialog edit dialog
            var dlg = ActionPicker.GetActionEditDialog(e.Action, false);
            if (dlg != null)
            {
                dlg.OK += (a, b) =>
                {
                    var list = ((ActionListView)sender).Actions;
                    // The index is read before removal because Remove shifts later items down.
                    var index = list.IndexOf(e.Action);

                    list.Remove(e.Action);
                    list.Insert(index, dlg.Action);

                    ((ActionListView)sender).NotifyDataSetChanged();
                };
                dlg.Remove += (a, b) =>
                {
                    ((ActionListView)sender).Actions.Remove(e.Action);
                    ((ActionListView)sender).NotifyDataSetChanged();
                };

                dlg.Show(this);
            }
        }
        public void OnAlarmPhaseResult(ResultPhase e)
        {

        }
    }
}
