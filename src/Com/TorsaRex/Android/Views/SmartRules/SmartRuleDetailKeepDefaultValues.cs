/*
 * Edits a keep-default-values trigger, which holds a single action list. Adding an action opens
 * DeviceListActivity tagged KeyActions, and OnDeviceListResult turns the chosen interface and
 * devices into one cloned action per device. Each edit marks the hosting SmartRuleActivity dirty,
 * and UpdateSmartRule makes sure the clock is among the trigger's input devices.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using TorsaRex.Core.Lib.Model;
using TorsaRex.Core.Lib.IFTTT.Triggers;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    public class SmartRuleDetailKeepDefaultValues : LinearLayout, SmartRuleActivity.ISmartRuleUpdater
    {
		private const string KeyActions = "KeyActions";
		private readonly KeepDefaultValuesTrigger smartRule;

		private ActionListView actionsList;

        public SmartRuleDetailKeepDefaultValues(Context context, KeepDefaultValuesTrigger smartRule)
            : base(context)
        {
			this.smartRule = smartRule;

			LayoutInflater.From(Context).Inflate(Resource.Layout.smart_rule_detail_keep_default_values, this, true);

			// actions
			actionsList = new ActionListView(Context, smartRule.Actions);
			actionsList.ActionClick += actionsList_ActionClick;
			actionsList.AddClick += actionsList_AddClick;

			var actionsPlaceholder = FindViewById(Resource.Id.placeholderActions);
			var gp = (ViewGroup)actionsPlaceholder.Parent;
			gp.AddView(actionsList, gp.IndexOfChild(actionsPlaceholder) + 1, new LinearLayout.LayoutParams(-1, -2));
		}

		void actionsList_AddClick(object sender, EventArgs e)
		{
			// Passes the trigger's own output device IDs with the request rather than IDs gathered
			// from the actions.
			var intent = DeviceListActivity.NewInstance(Context, KeyActions, DeviceListActivity.Behaviour.PickSingleInterface, smartRule.OutputDeviceIDs, SmartRuleActivity.SupportedActionTypes.Select(t => t.Name).ToArray());
			((Activity)Context).StartActivityForResult(intent, 10000);
		}

		void actionsList_ActionClick(object sender, ActionListView.ActionEventArgs e)
		{
			var dlg = ActionPicker.GetActionEditDialog(e.Action, false);
			if (dlg == null)
				return;

			// Puts the edited action back at the old action's index so list order is kept.
			dlg.OK += (a, b) =>
			{
				var actions = ((ActionListView)sender).Actions;
				var index = actions.IndexOf(e.Action);

				actions.Remove(e.Action);
				actions.Insert(index, dlg.Action);

				((ActionListView)sender).NotifyDataSetChanged();

				SetDirty();
			};

			dlg.Remove += (a, b) =>
			{
				((ActionListView)sender).Actions.Remove(e.Action);
				((ActionListView)sender).NotifyDataSetChanged();

				SetDirty();
			};

			dlg.Show((Activity)Context);
		}

		/// <summary>
		/// Requires the hosting context to be a SmartRuleActivity.
		/// </summary>
		protected void SetDirty()
		{
			(Context as SmartRuleActivity).SmartRuleDirty = true;
		}

		#region ISmartRuleUpdater Members

		public virtual void UpdateSmartRule(Trigger sr)
		{
			// Adds the clock only when one exists and is not already listed, and keeps every other
			// input ID.
			var clock = global::TorsaRex.Commons.Storage.GetTorsaRexClock();
			if (clock != null && !smartRule.InputDeviceIDs.Contains(clock.ID))
				smartRule.InputDeviceIDs.Add(clock.ID);
		}

		#endregion

		#region IActivityExtender

		public void OnDeviceListResult(DeviceListActivity.ResultList e)
		{
			switch (e.RequestTag)
			{
				case KeyActions:
					var dlg = ActionPicker.GetActionEditDialog(e.Interface, e.SelectedDevices);
					if (dlg != null)
					{
						dlg.OK += (a, b) =>
						{
							// Creates one clone per selected device, each with that device's ID
							// added to its outputs.
							foreach (var id in e.SelectedDevices)
							{
								var action = dlg.Action.CloneAction();
								action.OutputDeviceIDs.Add(id);
								actionsList.Actions.Add(action);
							}

							actionsList.NotifyDataSetChanged();

							SetDirty();
						};

						dlg.Show((Activity)Context);
					}
					break;
			}
		}

		public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e)
		{
		}

		#endregion
	}
}
