/*
 * Editor panel for a rule that drives blinds from push buttons, with three lists: blinds, up
 * buttons and down buttons. Initialize may seed the blind list from the activity's active device,
 * inflates the layout and builds a row for each stored ID that Storage can still resolve. Each add
 * action opens DeviceListActivity with a request tag, and the hosting activity hands the selection
 * back to OnDeviceListResult, which routes on that tag. Every add and remove changes the trigger's
 * ID lists at once and marks the rule dirty, so UpdateSmartRule has nothing left to copy.
 */
using System;
using System.Linq;

using Android.Content;
using Android.Views;
using Android.Widget;

using Com.TorsaRex.Android.Views;

using TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    public class SmartRuleDetailPushButtonBlindControl : FrameLayout, SmartRuleActivity.ISmartRuleUpdater
    {
        /// <summary>
        /// Request tags sent with the device picker and matched again in OnDeviceListResult to tell
        /// which list a selection belongs to.
        /// </summary>
        private const string KeyAddDownButton = "KeyAddDownButton";
        private const string KeyAddUpButton = "KeyAddUpButton";
        private const string KeyAddBlinds = "KeyAddBlinds";

        private LinearLayout blindsList;

        private LinearLayout upButtonsList;
        private LinearLayout downButtonsList;

        private View addUpButton;
        private View addDownButton;

        /// <summary>
        /// The trigger being edited; all list changes are applied to it directly.
        /// </summary>
        private PushButtonBlindControlTrigger smartRule;

        public SmartRuleDetailPushButtonBlindControl(Context c, PushButtonBlindControlTrigger smartRule)
            : base(c)
        {
            this.smartRule = smartRule;
            Initialize();
        }

        /// <summary>
        /// Requires the Context to be a SmartRuleActivity; otherwise the as-cast yields null and
        /// the assignment throws.
        /// </summary>
        protected void SetDirty()
        {
            (Context as SmartRuleActivity).SmartRuleDirty = true;
        }

        public void UpdateSmartRule(Trigger smartRule)
        {

        }

        protected virtual void Initialize()
        {
            // Seeding only happens for a rule with no blinds. The active device must already be
            // one of the rule's inputs and implement AdvancedBlinds; it is then added as a blind
            // and again to the inputs.
            if (this.smartRule.BlindIDs.Count == 0)
            {
                Device dev = ((SmartRuleActivity)Context).ActiveDevice;

                if (dev != null && this.smartRule.InputDeviceIDs.Contains(dev.ID))
                {
                    if (dev.IsInterface(typeof(AdvancedBlinds)))
                    {
                        this.smartRule.BlindIDs.Add(dev.ID);
                        this.smartRule.InputDeviceIDs.Add(dev.ID);
                        this.SetDirty();
                    }
                }
            }


            var inflater = LayoutInflater.From(Context);
            inflater.Inflate(Resource.Layout.smartrule_push_button_blind_control, this, true);
            this.blindsList = FindViewById<LinearLayout>(Resource.Id.blinds_list);
            this.upButtonsList = FindViewById<LinearLayout>(Resource.Id.up_buttons_list);
            this.downButtonsList = FindViewById<LinearLayout>(Resource.Id.down_buttons_list);
            this.addDownButton = FindViewById<TextView>(Resource.Id.button_down_add);
            this.addUpButton = FindViewById<TextView>(Resource.Id.button_up_add);

            FindViewById(Resource.Id.text_addSensor).Click += this.addBlinds_Click;

            // IDs that Storage no longer resolves get no row. Button IDs are also hidden unless
            // the device implements PushButton, though they stay in the trigger.
            foreach (var dev in smartRule.BlindIDs.Select((long id) => Storage.GetDevice(Storage.InstallationID, id)).Where(d => d != null))
            {
                AddBlinds(inflater, dev);
            }

            foreach (var dev in smartRule.UpButtonIDs.Select((long id) => Storage.GetDevice(Storage.InstallationID, id)).Where(d => d != null && d.IsInterface(typeof(PushButton))))
            {
                AddButton(inflater, dev, upButtonsList);
            }


            foreach (var dev in smartRule.DownButtonIDs.Select((long id) => Storage.GetDevice(Storage.InstallationID, id)).Where(d => d != null && d.IsInterface(typeof(PushButton))))
            {
                AddButton(inflater, dev, downButtonsList);
            }

            // Both add links share one handler, which tells them apart by the sender.
            this.addDownButton.Click += this.addButton_Click;
            this.addUpButton.Click += this.addButton_Click;
        }

        private void addBlinds_Click(object sender, EventArgs e)
        {
            // Passes the current blind IDs and limits the picker to AdvancedBlinds by type name.
            // The result returns through OnDeviceListResult with the KeyAddBlinds tag.
            Intent intent = DeviceListActivity.NewInstance(
                Context,
                KeyAddBlinds,
                DeviceListActivity.Behaviour.None,
                this.smartRule.BlindIDs,
                typeof(AdvancedBlinds).Name);

            ((global::Android.App.Activity)Context).StartActivityForResult(intent, SmartRuleActivity.RequestCodeDeviceList);
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            Intent intent;

            // The clicked view decides the tag. Both pickers receive the rule's input and output
            // IDs and are limited to PushButton.
            if (sender == this.addDownButton)
            {
                intent = DeviceListActivity.NewInstance(
                                    Context,
                                    KeyAddDownButton,
                                    DeviceListActivity.Behaviour.None,
                                    this.smartRule.InputDeviceIDs.Concat(this.smartRule.OutputDeviceIDs),
                                    typeof(PushButton).Name);
            }
            else
            {
                intent = DeviceListActivity.NewInstance(
                    Context,
                    KeyAddUpButton,
                    DeviceListActivity.Behaviour.None,
                    this.smartRule.InputDeviceIDs.Concat(this.smartRule.OutputDeviceIDs),
                    typeof(PushButton).Name);
            }

            ((global::Android.App.Activity)Context).StartActivityForResult(intent, SmartRuleActivity.RequestCodeDeviceList);
        }

        /// <summary>
        /// Shared by up and down rows, so the remove callback clears the ID from both button lists
        /// and from the inputs, whichever list the row sits in.
        /// </summary>
        private void AddButton(LayoutInflater inflater, Device dev, LinearLayout list)
        {
            ViewHelper.AddDeviceToLayout(list, inflater, dev, (s, e) =>
            {
                this.smartRule.UpButtonIDs.Remove(dev.ID);
                this.smartRule.DownButtonIDs.Remove(dev.ID);
                this.smartRule.InputDeviceIDs.Remove(dev.ID);
                this.SetDirty();
            });
        }

        /// <summary>
        /// The remove callback for a blind row drops its ID from both the blind list and the
        /// inputs.
        /// </summary>
        private void AddBlinds(LayoutInflater inflater, Device dev)
        {
            ViewHelper.AddDeviceToLayout(this.blindsList, inflater, dev, (s, e) =>
            {
                this.smartRule.InputDeviceIDs.Remove(dev.ID);
                this.smartRule.BlindIDs.Remove(dev.ID);
                this.SetDirty();
            });
        }

        private void AddUpButton(LayoutInflater inflater, Device dev)
        {
            ViewHelper.AddDeviceToLayout(this.blindsList, inflater, dev, (s, e) =>
            {
                this.smartRule.InputDeviceIDs.Remove(dev.ID);
                this.smartRule.UpButtonIDs.Remove(dev.ID);
                this.SetDirty();
            });
        }

        private void AddDownButton(LayoutInflater inflater, Device dev)
        {
            ViewHelper.AddDeviceToLayout(this.blindsList, inflater, dev, (s, e) =>
            {
                this.smartRule.InputDeviceIDs.Remove(dev.ID);
                this.smartRule.DownButtonIDs.Remove(dev.ID);
                this.SetDirty();
            });
        }

        /// <summary>
        /// Handles picker results for this panel. For each selected ID it adds a row and records
        /// the ID in the matching list and in the inputs. A selection of zero devices returns
        /// without marking the rule dirty, and unknown tags are ignored.
        /// </summary>
        public void OnDeviceListResult(DeviceListActivity.ResultList e)
        {
            switch (e.RequestTag)
            {
                case KeyAddBlinds:

                    if (e.SelectedDevices.Length == 0)
                    {
                        return;
                    }

                    var inflater = LayoutInflater.From(Context);

                    foreach (var id in e.SelectedDevices)
                    {
                        var dev = Storage.GetDevice(Storage.InstallationID, id);
                        this.AddBlinds(inflater, dev);
                        this.smartRule.BlindIDs.Add(dev.ID);
                        // and add it to inputs
                        this.smartRule.InputDeviceIDs.Add(dev.ID);
                    }

                    this.SetDirty();
                    break;

                case KeyAddDownButton:
                case KeyAddUpButton:
                    if (e.SelectedDevices.Length == 0)
                    {
                        return;
                    }

                    var inflater2 = LayoutInflater.From(Context);

                    // IDs that Storage cannot resolve are skipped here.
                    foreach (Device dev in e.SelectedDevices.Select((long id) => Storage.GetDevice(Storage.InstallationID, id)))
                    {
                        if (dev != null)
                        {
                            // Both button tags share this branch; the tag picks the target list.
                            if (e.RequestTag == KeyAddDownButton)
                            {
                                this.AddButton(inflater2, dev, this.downButtonsList);
                                this.smartRule.DownButtonIDs.Add(dev.ID);
                            }
                            else
                            {
                                this.AddButton(inflater2, dev, this.upButtonsList);
                                this.smartRule.UpButtonIDs.Add(dev.ID);
                            }

                            this.smartRule.InputDeviceIDs.Add(dev.ID);
                        }
                    }

                    this.SetDirty();
                    break;
            }
        }

        /// <summary>
        /// Alarm-phase results are ignored by this panel.
        /// </summary>
        public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e) { }
    }
}
