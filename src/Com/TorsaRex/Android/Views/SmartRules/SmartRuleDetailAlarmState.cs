/*
 * Builds a vertical editor for an alarm-state trigger: a description line, then two
 * header-plus-list pairs, one over the trigger's ArmedActions child actions and one over its
 * DisarmedActions. Tapping an action opens an edit dialog that replaces it in place or removes it.
 * Tapping add starts the device picker activity, tagged with the list that asked. The result comes
 * back through OnDeviceListResult, which opens an edit dialog and appends one cloned action per
 * selected device. Every edit marks the hosting SmartRuleActivity dirty, so the Context must be
 * that activity.
 */
using System;
using Android.Content;
using Android.Widget;
using Com.TorsaRex.Android.Views;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;
using System.Linq;
using Android.Views;
using System.Collections.Generic;

namespace Com.TorsaRex.Android.Views.SmartRules
{
	public class SmartRuleDetailAlarmState : LinearLayout, SmartRuleActivity.ISmartRuleUpdater
	{
		private AlarmStateTrigger smartRule;
		private ActionListView armedActionsList;
		private ActionListView disarmedActionsList;

		const string KeyArmedActions = "KeyArmedActions";
		const string KeyDisarmedActions = "KeyDisarmedActions";

		public SmartRuleDetailAlarmState(Context c, AlarmStateTrigger smartRule) :
		base(c)
		{
			this.smartRule = smartRule;

			Initialize();
		}
		
		private void Initialize()
		{
			Orientation = global::Android.Widget.Orientation.Vertical;

			TextView tv = new TextView (Context);
			tv.Text = Context.GetString (Resource.String.SmartRule_Description_AlarmState);
			tv.SetTextColor (Context.Resources.GetColor (Resource.Color.TextBlue));
			// Ten density-independent pixels converted to pixels, e.g. density 1.5 gives 15 px. It
			// is applied to left, top and right, with no bottom padding.
			int p = (int)Math.Round (Context.Resources.DisplayMetrics.Density * 10);
			tv.SetPadding (p, p, p, 0);
			AddView (tv, LayoutParams.MatchParent, LayoutParams.WrapContent);

			var inflater = LayoutInflater.From (Context);

			OnInitializeArmedActions (inflater);
			OnInitializeDisarmedActions (inflater);
		}

		void SetDirty()
		{
			((SmartRuleActivity)Context).SmartRuleDirty = true;
		}

		void OnInitializeArmedActions(LayoutInflater inflater)
		{
			var header = inflater.Inflate (Resource.Layout.DetailGroup, this, false);
			header.FindViewById<TextView> (global::Android.Resource.Id.Text1).Text = Context.GetString(Resource.String.SmartRule_Header_AlarmStateArmed);

			// The list view is built over the armed trigger's ChildActions collection, and its
			// Actions are what the click handlers below edit.
			armedActionsList =  new ActionListView(Context, smartRule.ArmedActions.ChildActions);
			armedActionsList.ActionClick += actionsList_ActionClick;
			armedActionsList.AddClick += actionsList_AddClick;

			AddView (header, LayoutParams.MatchParent, LayoutParams.WrapContent);
			AddView (armedActionsList, LayoutParams.MatchParent, LayoutParams.WrapContent);
		}

		void OnInitializeDisarmedActions(LayoutInflater inflater)
		{
			var header = inflater.Inflate (Resource.Layout.DetailGroup, this, false);
			header.FindViewById<TextView> (global::Android.Resource.Id.Text1).Text = Context.GetString(Resource.String.SmartRule_Header_AlarmStateDisarmed);

			disarmedActionsList =  new ActionListView(Context, smartRule.DisarmedActions.ChildActions);
			disarmedActionsList.ActionClick += actionsList_ActionClick;
			disarmedActionsList.AddClick += actionsList_AddClick;
			AddView (header, LayoutParams.MatchParent, LayoutParams.WrapContent);
			AddView (disarmedActionsList, LayoutParams.MatchParent, LayoutParams.WrapContent);
		}

		void actionsList_AddClick (object sender, EventArgs e)
		{
			// The request tag tells OnDeviceListResult which list to extend. The picker also gets
			// the output device IDs already used by that list's actions and the names of the
			// supported action types.
			Intent intent = DeviceListActivity.NewInstance (Context,sender == armedActionsList ? KeyArmedActions : KeyDisarmedActions, DeviceListActivity.Behaviour.PickSingleInterface, ((ActionListView)sender).Actions.SelectMany (a => a.OutputDeviceIDs), SmartRuleActivity.SupportedActionTypes.Select (t => t.Name).ToArray());

			((global::Android.App.Activity)Context).StartActivityForResult (intent, 10000);
		}

		void actionsList_ActionClick (object sender, ActionListView.ActionEventArgs e)
		{
			var dlg = ActionPicker.GetActionEditDialog (e.Action, false);
			if (dlg != null) 
			{
				dlg.OK += (a,b) => {

					var list = ((ActionListView)sender).Actions;
					// The index is read before removal so the edited action goes back into the
					// same position.
					var i = list.IndexOf(e.Action);
					list.Remove(e.Action);
					list.Insert(i, dlg.Action);

					((ActionListView)sender).NotifyDataSetChanged ();
					SetDirty ();
				};
				dlg.Remove += (a, b) => {
					((ActionListView)sender).Actions.Remove(e.Action);
					((ActionListView)sender).NotifyDataSetChanged ();
					SetDirty ();
				};
				dlg.Show ((global::Android.App.Activity)Context);
			}
		}

		/// <summary>
		/// Nothing to copy back here, because every edit is applied to the action lists as it
		/// happens.
		/// </summary>
		public void UpdateSmartRule (global::TorsaRex.Core.Lib.IFTTT.Triggers.Trigger smartRule)
		{
		}

		public void OnDeviceListResult (DeviceListActivity.ResultList e)
		{
			// Any tag other than the armed key selects the disarmed list. The switch below then
			// ignores tags that match neither key.
			ActionListView list = e.RequestTag == KeyArmedActions ? armedActionsList : disarmedActionsList;

			switch (e.RequestTag) {
				case KeyArmedActions:
				case KeyDisarmedActions:
				{
					var dlg = ActionPicker.GetActionEditDialog (e.Interface, e.SelectedDevices);

					if(dlg != null)
					{
						dlg.OK += (a,b) => {
							// One clone per selected device, each with only that device added to
							// its outputs. For example, three selected devices append three
							// actions built from the same dialog settings.
							foreach(var id in e.SelectedDevices)
							{
								var action = dlg.Action.CloneAction();
								action.OutputDeviceIDs.Add(id);
								list.Actions.Add(action);
							}
							list.NotifyDataSetChanged ();
							SetDirty ();
						};

						dlg.Show ((global::Android.App.Activity)Context);
					}
					break;
				}
			}
		}

		/// <summary>
		/// This editor has no alarm phases to receive.
		/// </summary>
		public void OnAlarmPhaseResult (PhaseActivity.ResultPhase e)
		{
		}
	}
}
