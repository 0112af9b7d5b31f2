/*
 * Edits a trigger that ties one push button to one blind. The trigger holds at most one BlindId
 * and one PushButtonId, each also placed in InputDeviceIDs, plus two short-press flags. Initialize
 * may seed a slot from the activity's current device, then inflates the layout, loads the flags
 * and existing selections, and wires the add actions. UpdateView hides each add control while its
 * slot is filled, so the single-device picker can only be opened for an empty slot. Removing a row
 * clears the slot and shows its add control again. Edits go straight into the trigger and mark the
 * hosting SmartRuleActivity dirty, so UpdateSmartRule does nothing.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    public class SmartRuleDetailOnePushButtonBlindControl : FrameLayout, SmartRuleActivity.ISmartRuleUpdater
    {
        private LinearLayout blindsList;
        private LinearLayout buttonsList;
        private View addButton;
        /// <summary>
        /// Assigned only in the constructor; handlers change its fields in place.
        /// </summary>
        private OnePushButtonBlindControlTrigger smartRule;
        private CheckBox shortPressUpOnTop;
        private CheckBox shortPressDownOnBottom;
        /// <summary>
        /// Request tags that let OnDeviceListResult tell the blind picker from the button picker.
        /// </summary>
        private const string BlindSelectTag = "Blinds";
        private const string ButtonSelectTag = "Buttons";

        public SmartRuleDetailOnePushButtonBlindControl(Context c, OnePushButtonBlindControlTrigger smartRule)
          : base(c)
        {
            this.smartRule = smartRule;
            Initialize();
        }

        /// <summary>
        /// Requires Context to be a SmartRuleActivity; otherwise the as-cast yields null and the
        /// assignment throws.
        /// </summary>
        protected void SetDirty()
        {
            (Context as SmartRuleActivity).SmartRuleDirty = true;
        }


        public void UpdateSmartRule(Trigger smartRule)
        {
        }

        /// <summary>
        /// Depends on addButton being set by Initialize. For example, with BlindId 7 and no
        /// PushButtonId, the add-blind control is gone and the add-button control is visible.
        /// </summary>
        private void UpdateView()
        {
            FindViewById(Resource.Id.smart_rule_one_push_button_blind_add_blind).Visibility = smartRule.BlindId.HasValue 
                ? ViewStates.Gone 
                : ViewStates.Visible;
			addButton.Visibility = smartRule.PushButtonId.HasValue
				? ViewStates.Gone 
				: ViewStates.Visible;
        }

        protected virtual void Initialize()
        {
            // Seeding happens only when no blind is set and the active device's ID is already an
            // input. An AdvancedBlinds device fills BlindId and a PushButton device fills
            // PushButtonId; both checks run independently. This runs before the layout is
            // inflated, so SetDirty here only touches the activity.
            if (!smartRule.BlindId.HasValue)
            {
                var dev = ((SmartRuleActivity)Context).ActiveDevice;
                if (dev != null 
                    && smartRule.InputDeviceIDs.Contains(dev.ID) 
                    && dev.IsInterface(typeof(AdvancedBlinds)))
                {
                    smartRule.BlindId = dev.ID;
                    smartRule.InputDeviceIDs.Add(dev.ID);
                    SetDirty();
                }

                if (dev != null 
                    && smartRule.InputDeviceIDs.Contains(dev.ID) 
                    && dev.IsInterface(typeof(PushButton)))
                {
                    smartRule.PushButtonId = dev.ID;
                    smartRule.InputDeviceIDs.Add(dev.ID);
                    SetDirty();
                }

            }

            var inflater = LayoutInflater.From(Context);
			// Every FindViewById below depends on this inflation into this view.
			inflater.Inflate(Resource.Layout.smart_rule_detail_one_push_button_blind_control, this, true);


			blindsList = FindViewById<LinearLayout>(Resource.Id.smart_rule_one_push_button_blind_blind_ids);
			buttonsList = FindViewById<LinearLayout>(Resource.Id.smart_rule_one_push_button_blind_push_buttons_ids);
			addButton =  FindViewById<TextView>(Resource.Id.smart_rule_one_push_button_blind_add_push_button);
            
            shortPressUpOnTop = FindViewById<CheckBox>(Resource.Id.smartRuleOnePushButtonBlindControlShortPressUpOnTopCheckbox);
            shortPressDownOnBottom = FindViewById<CheckBox>(Resource.Id.smartRuleOnePushButtonBlindControlShortPressDownOnBottomCheckbox);
            shortPressUpOnTop.CheckedChange += shortPressUpOnTop_CheckedChange;
            shortPressDownOnBottom.CheckedChange += shortPressDownOnBottom_CheckedChange;
            shortPressDownOnBottom.Checked = smartRule.ShortPressGoesSlightlyDownWhenOnBottom;
            shortPressUpOnTop.Checked = smartRule.ShortPressGoesSlightlyUpWhenOnTop;

			FindViewById(Resource.Id.smart_rule_one_push_button_blind_add_blind).Click += addBlinds_Click;

			// Existing selections are loaded from storage and shown as rows, and UpdateView then
			// hides the matching add control.
			if (smartRule.BlindId.HasValue)
			{
				AddBlinds(inflater, Storage.GetDevice(Storage.InstallationID, (long)(smartRule.BlindId.Value)));
                UpdateView();
			}

			if (smartRule.PushButtonId.HasValue)
			{
                AddButton(inflater, Storage.GetDevice(Storage.InstallationID, (long)(smartRule.PushButtonId.Value)), buttonsList);
                // If neither slot is set, UpdateView is not called and both add controls keep the
                // visibility the layout gives them.
                UpdateView();
			}

			addButton.Click += addButton_Click;
        }

        /// <summary>
        /// Each checkbox handler writes its flag into the trigger, marks the rule dirty and
        /// refreshes visibility.
        /// </summary>
        void shortPressDownOnBottom_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            smartRule.ShortPressGoesSlightlyDownWhenOnBottom = e.IsChecked;
            SetDirty();
            UpdateView();
        }

        void shortPressUpOnTop_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            smartRule.ShortPressGoesSlightlyUpWhenOnTop = e.IsChecked;
            SetDirty();
            UpdateView();
        }

        private void addBlinds_Click(object sender, EventArgs e)
        {
            // Opens the picker in single-device mode, limited to AdvancedBlinds, with the current
            // blind ID if there is one or else an empty array.
            var i = DeviceListActivity.NewInstance(Context, BlindSelectTag, DeviceListActivity.Behaviour.PickSingleDevice,
                smartRule.BlindId.HasValue ? new[] {smartRule.BlindId.Value} : new long[] {},
                typeof(AdvancedBlinds).Name);
            ((Activity)Context).StartActivityForResult(i, 10000);
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            // Same pattern for the button slot, limited to PushButton.
            var i = DeviceListActivity.NewInstance(Context, ButtonSelectTag, DeviceListActivity.Behaviour.PickSingleDevice,
                smartRule.PushButtonId.HasValue ? new[] { smartRule.PushButtonId.Value } : new long[] { },
                typeof(PushButton).Name);
            ((Activity)Context).StartActivityForResult(i, 10000);
        }

        private void AddButton(LayoutInflater inflater, Device dev, LinearLayout list)
        {
            ViewHelper.AddDeviceToLayout(list, inflater, dev, (s, e) =>
            {
                // The slot is cleared only if it still holds this device; the ID leaves
                // InputDeviceIDs either way.
                if (smartRule.PushButtonId == dev.ID)
                {
                    smartRule.PushButtonId = null;
                }
                smartRule.InputDeviceIDs.Remove(dev.ID);

                SetDirty();
                UpdateView();
            });
        }

        private void AddBlinds(LayoutInflater inflater, Device dev)
        {
            ViewHelper.AddDeviceToLayout(blindsList, inflater, dev, (s, e) =>
            {
                if (smartRule.BlindId == dev.ID)
                {
                    smartRule.BlindId = null;
                }
                smartRule.InputDeviceIDs.Remove(dev.ID);

                SetDirty();
                UpdateView();
            });
        }

        public void OnDeviceListResult(DeviceListActivity.ResultList e)
        {
            switch (e.RequestTag)
            {
                case BlindSelectTag:
                    {
                        // An empty selection returns without changing the rule.
                        if (e.SelectedDevices.Length == 0)
                        {
                            return;
                        }

                        var inflater = LayoutInflater.From(Context);

                        // Each picked device adds a row and overwrites BlindId, so with IDs [3, 8]
                        // both rows appear and BlindId ends as 8.
                        foreach (var dev in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)))
                        {
                            AddBlinds(inflater, dev);
                            smartRule.BlindId = dev.ID;
                            smartRule.InputDeviceIDs.Add(dev.ID);
                        }

                        SetDirty();
                        UpdateView();
                        break;
                    }

                case ButtonSelectTag:
                    {
                        if (e.SelectedDevices.Length == 0)
                        {
                            return;
                        }

                        var inflater = LayoutInflater.From(Context);

                        // IDs that resolve to no device are skipped; otherwise this matches the
                        // blind case, with the last pick filling PushButtonId.
                        foreach (var dev in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)).Where(dev => dev != null))
                        {
                            AddButton(inflater, dev, buttonsList);
                            smartRule.PushButtonId = dev.ID;
                            smartRule.InputDeviceIDs.Add(dev.ID);
                        }

                        SetDirty();
                        UpdateView();
                        break;
                    }

            }
        }

        /// <summary>
        /// This view has no phase selection, so the result is ignored.
        /// </summary>
        public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e)
        {
        }
    }
}
