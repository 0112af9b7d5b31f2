/*
 * Edits a push-button rule through two action lists, one for a short push and one for
 * push-and-hold, each an ActionListView built over the trigger's matching ChildActions. Pressing
 * add in either list opens a device picker tagged with that list. The selection comes back through
 * OnDeviceListResult, which opens an action dialog and on OK appends one configured copy per
 * chosen device. Tapping an existing action opens its edit dialog, which can replace or remove it
 * in place. Each change marks the hosting SmartRuleActivity dirty, and Context must be that
 * activity.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using TorsaRex.Core.Lib.Model;
using Device = TorsaRex.Core.Lib.Model.Device;
using Commons = TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.IFTTT.Triggers;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    public class SmartRuleDetailPush : LinearLayout, SmartRuleActivity.ISmartRuleUpdater
    {
        private const string KeyPushList = "KeyPushList";
        private const string KeyLongList = "KeyLongList";

        private PushButtonTrigger smartRule;
        private ActionListView pushActionsList;
        private ActionListView longActionsList;

        public SmartRuleDetailPush(Context c, PushButtonTrigger smartRule)
            : base(c)
        {
            this.smartRule = smartRule;
            Initialize();
            // Set after Initialize, but it is read only when an add button is clicked, so this
            // order is sufficient.
            SupportedDeviceInterfaces = SmartRuleActivity.SupportedActionTypes.Select(t => t.Name).ToArray();
        }

        private void Initialize()
        {
            Orientation = Orientation.Vertical;
            var headerText = new TextView(Context);
            headerText.Text = Context.GetString(Resource.String.push_action_bottom);
            headerText.SetTextColor(Context.Resources.GetColor(Resource.Color.gray));
            // Converts 10 dp to pixels, so a density of 2.0 gives 20 px. The header has no bottom
            // padding.
            var padd = (int)Math.Round(Context.Resources.DisplayMetrics.Density * 10);
            headerText.SetPadding(padd, padd, padd, 0);

            AddView(headerText, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

            var inflater = LayoutInflater.From(Context);
            OnInitializePushActions(inflater);
            OnInitializeLongActions(inflater);
        }

        private void SetDirty()
        {
            (Context as SmartRuleActivity).SmartRuleDirty = true;
        }

        /// <summary>
        /// Virtual so a subclass can change or drop this section. Each section adds a title row,
        /// then its list.
        /// </summary>
        protected virtual void OnInitializePushActions(LayoutInflater inflater)
        {
            var titleView = inflater.Inflate(Resource.Layout.sub_section_separator, this, false);
            titleView.FindViewById<TextView>(global::Android.Resource.Id.Text1).Text = Context.GetString(Resource.String.push_action);
            pushActionsList = new ActionListView(Context, smartRule.PushActions.ChildActions);
            pushActionsList.ActionClick += actionsList_ActionClick;
            pushActionsList.AddClick += actionsList_AddClick;
            AddView(titleView, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            AddView(pushActionsList, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        }

        protected virtual void OnInitializeLongActions(LayoutInflater inflater)
        {
            var titleView = inflater.Inflate(Resource.Layout.sub_section_separator, this, false);
            titleView.FindViewById<TextView>(global::Android.Resource.Id.Text1).Text = Context.GetString(Resource.String.push_and_hold_action);
            longActionsList = new ActionListView(Context, smartRule.LongPushActions.ChildActions);
            longActionsList.ActionClick += actionsList_ActionClick;
            longActionsList.AddClick += actionsList_AddClick;
            AddView(titleView, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            AddView(longActionsList, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
        }

        protected string[] SupportedDeviceInterfaces { get; set; }

        void actionsList_AddClick(object sender, EventArgs e)
        {
            // The sender decides which tag travels with the request, and OnDeviceListResult uses
            // that tag to pick the target list. No ID list is passed to the picker.
            var intentLeft = DeviceListActivity.NewInstance(Context, sender == pushActionsList ? KeyPushList : KeyLongList, DeviceListActivity.Behaviour.PickSingleInterface, null,
                SupportedDeviceInterfaces);
            (Context as Activity).StartActivityForResult(intentLeft, 10000);
        }

        void actionsList_ActionClick(object sender, ActionListView.ActionEventArgs e)
        {
            // A null dialog means nothing opens and the action stays unchanged.
            var dlg = ActionPicker.GetActionEditDialog(e.Action, false);

            if (dlg != null)
            {
                dlg.OK += (a, b) =>
                {
                    var list = (sender as ActionListView).Actions;
                    // Putting the edited action back at the old index keeps the list's order.
                    var index = list.IndexOf(e.Action);
                    list.Remove(e.Action);
                    list.Insert(index, dlg.Action);
                    (sender as ActionListView).NotifyDataSetChanged();
                    SetDirty();
                };
                dlg.Remove += (a, b) =>
                {
                    (sender as ActionListView).Actions.Remove(e.Action);
                    (sender as ActionListView).NotifyDataSetChanged();
                    SetDirty();
                };
                dlg.Show(Context as Activity);
            }
        }

        /// <summary>
        /// No extra changes to the rule are needed before it is saved.
        /// </summary>
        public void UpdateSmartRule(Trigger smartRule)
        {
        }

        public void OnDeviceListResult(DeviceListActivity.ResultList e)
        {
            // Any tag other than KeyPushList selects the long-press list, but the switch below
            // acts only on the two known tags.
            ActionListView list = e.RequestTag == KeyPushList ? pushActionsList : longActionsList;
            switch (e.RequestTag)
            {
                case KeyPushList:
                case KeyLongList:
                    var dlg = ActionPicker.GetActionEditDialog(e.Interface, e.SelectedDevices);

                    if (dlg != null)
                    {
                        dlg.OK += (a, b) =>
                        {
                            // Each selected device gets its own clone of the dialog's action with
                            // that device added as an output. The dialog's own action is never
                            // inserted.
                            foreach (long deviceID in e.SelectedDevices)
                            {
                                var action = dlg.Action.CloneAction();
                                action.OutputDeviceIDs.Add(deviceID);
                                list.Actions.Add(action);
                            }

                            list.NotifyDataSetChanged();
                            SetDirty();
                        };
                        dlg.Show(Context as Activity);
                    }

                    break;
            }
        }

        public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e)
        {
            
        }
    }
}
