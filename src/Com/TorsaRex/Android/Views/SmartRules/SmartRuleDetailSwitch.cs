/*
 * Edits a switch trigger's three action lists, for switching on, switching off and toggling, each
 * shown under its own section header as an ActionListView built from the trigger's ChildActions
 * list. Adding is a round trip: the add click starts DeviceListActivity tagged with the list's
 * key, the result comes back through OnDeviceListResult, and that opens an action dialog whose OK
 * appends one action per picked device. Clicking an existing action opens its edit dialog to
 * replace or remove it. Each change flags the SmartRuleActivity dirty, and UpdateSmartRule does
 * nothing here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.IFTTT.Triggers;

namespace Com.TorsaRex.Android.Views.SmartRules
{
	public class SmartRuleDetailSwitch : LinearLayout, SmartRuleActivity.ISmartRuleUpdater
	{
		/// <summary>
		/// Request tags that tell OnDeviceListResult which list a device pick belongs to.
		/// </summary>
		const string KeyActionOn = "KeyActionOn";
		const string KeyActionOff = "KeyActionOff";
		const string KeyActionToggle = "KeyActionToggle";

		private SwitchTrigger smartRule;
		private ActionListView onActionsList;
		private ActionListView offActionsList;
		private ActionListView toggleActionsList;

		public SmartRuleDetailSwitch(Context c, SwitchTrigger smartRule)
			: base(c)
		{
			this.smartRule = smartRule;
			Initialize();
		}

		private void Initialize()
		{
			Orientation = Orientation.Vertical;

			TextView tv = new TextView(Context);
			tv.Text = Context.GetString(Resource.String.SmartRules_UsedInputDevices);
			tv.SetTextColor(Context.Resources.GetColor(Resource.Color.theme_color_lightText));
			// 10dp converted to pixels and rounded.
			int p = (int)Math.Round(Context.Resources.DisplayMetrics.Density * 10);
			tv.SetPadding(p, p, p, 0);
			AddView(tv, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

			var inflater = LayoutInflater.From(Context);
			OnInitializeOnActions(inflater);
			OnInitializeOffActions(inflater);
			OnInitializeToggleActions(inflater);
		}

		private void SetDirty()
		{
			(Context as SmartRuleActivity).SmartRuleDirty = true;
		}

		protected virtual void OnInitializeOnActions(LayoutInflater inflater)
		{
			View categoryView = inflater.Inflate(Resource.Layout.smart_rule_section, this, false);
			categoryView.FindViewById<TextView>(global::Android.Resource.Id.Text1).Text = Context.GetString(Resource.String.SmartRules_OnAction);

			onActionsList = new ActionListView(Context, smartRule.OnActions.ChildActions);
			onActionsList.ActionClick += actionsList_ActionClick;
			onActionsList.AddClick += actionsList_AddClick;

			AddView(categoryView, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			AddView(onActionsList, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
		}

		protected virtual void OnInitializeOffActions(LayoutInflater inflater)
		{
			View categoryView = inflater.Inflate(Resource.Layout.smart_rule_section, this, false);
			categoryView.FindViewById<TextView>(global::Android.Resource.Id.Text1).Text = Context.GetString(Resource.String.SmartRules_OffAction);

			offActionsList = new ActionListView(Context, smartRule.OffActions.ChildActions);
			offActionsList.ActionClick += actionsList_ActionClick;
			offActionsList.AddClick += actionsList_AddClick;

			AddView(categoryView, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			AddView(offActionsList, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
		}

		protected virtual void OnInitializeToggleActions(LayoutInflater inflater)
		{
			View categoryView = inflater.Inflate(Resource.Layout.smart_rule_section, this, false);
			categoryView.FindViewById<TextView>(global::Android.Resource.Id.Text1).Text = Context.GetString(Resource.String.SmartRules_ToggleAction);

			toggleActionsList = new ActionListView(Context, smartRule.ToggleActions.ChildActions);
			toggleActionsList.ActionClick += actionsList_ActionClick;
			toggleActionsList.AddClick += actionsList_AddClick;

			AddView(categoryView, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			AddView(toggleActionsList, ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
		}

		/// <summary>
		/// The sender picks the tag; the picker is limited to one interface and the supported
		/// action type names, and is given the devices already used in this list. Request code
		/// 10000 goes to StartActivityForResult.
		/// </summary>
		void actionsList_AddClick(object sender, System.EventArgs e)
		{
			var dlgIntent = DeviceListActivity.NewInstance(Context,
				sender == onActionsList ? KeyActionOn : (sender == offActionsList ? KeyActionOff : KeyActionToggle),
				DeviceListActivity.Behaviour.PickSingleInterface,
				(sender as ActionListView).Actions.SelectMany(a => a.OutputDeviceIDs),
				SmartRuleActivity.SupportedActionTypes.Select(t => t.Name).ToArray());
			(Context as Activity).StartActivityForResult(dlgIntent, 10000);
		}

		void actionsList_ActionClick(object sender, ActionListView.ActionEventArgs e)
		{
			var actionListView = sender as ActionListView;
			ActionPicker.AbsActionDialog dlg = ActionPicker.GetActionEditDialog(e.Action, false);
			if (dlg != null)
			{
				// Replaces the edited action at its old position; the index is read before
				// removal, so e.Action must still be in the list.
				dlg.OK += (a, b) =>
				{
					var list = actionListView.Actions;
					int index = list.IndexOf(e.Action);

					list.Remove(e.Action);
					list.Insert(index, dlg.Action);

					actionListView.NotifyDataSetChanged();
					SetDirty();
				};
				dlg.Remove += (a, b) =>
				{
					actionListView.Actions.Remove(e.Action);
					actionListView.NotifyDataSetChanged();
					SetDirty();
				};

				dlg.Show(Context as Activity);
			}
		}

		public void UpdateSmartRule(Trigger smartRule)
		{
		}

		public void OnDeviceListResult(DeviceListActivity.ResultList e)
		{
			// Any tag other than On or Off maps to the toggle list, but the switch below acts only
			// on the three known tags.
			var actionListView = e.RequestTag == KeyActionOn ? onActionsList : (e.RequestTag == KeyActionOff ? offActionsList : toggleActionsList);
			switch (e.RequestTag)
			{
				case KeyActionOn:
				case KeyActionOff:
				case KeyActionToggle:
					ActionPicker.AbsActionDialog dlg = ActionPicker.GetActionEditDialog(e.Interface, e.SelectedDevices);
					if (dlg != null)
					{
						dlg.OK += (a, b) =>
						{
							// The dialog's action is cloned per selected device, each clone
							// getting that device added, e.g. picking three devices appends three
							// actions.
							foreach (var deviceId in e.SelectedDevices)
							{
								BaseAction action = dlg.Action.CloneAction();
								action.OutputDeviceIDs.Add(deviceId);
								actionListView.Actions.Add(action);
							}

							actionListView.NotifyDataSetChanged();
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
