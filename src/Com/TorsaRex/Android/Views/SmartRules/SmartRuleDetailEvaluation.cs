/*
 * Edits an evaluation trigger in place: a formula, optional minimum and maximum durations and a
 * grace period chosen from fixed step tables, a list of device variables, and separate action
 * lists for the true and false outcomes. Every user edit writes straight into the trigger object
 * and then marks the hosting SmartRuleActivity dirty. Adding variables or actions starts
 * DeviceListActivity for a result with a string tag. OnDeviceListResult reads that tag back to
 * decide whether to create variables or actions, and for which list. UpdateSmartRule rebuilds the
 * trigger's input device IDs from the clock and the current variables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using TorsaRex.Core.Lib.Model;
using TorsaRex.Core.Lib.IFTTT;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.IFTTT.Actions;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    public class SmartRuleDetailEvaluation : LinearLayout, SmartRuleActivity.ISmartRuleUpdater
    {
		/// <summary>
		/// Request tags are sent to DeviceListActivity and matched in OnDeviceListResult. The tag
		/// is the only thing that tells results apart, since every request here uses the same
		/// request code 10000.
		/// </summary>
		private const string KeyTrueActions = "KeyTrueActions";
		private const string KeyFalseActions = "KeyFalseActions";
		private const string KeyVariables = "KeyVariables";

		private readonly EvaluationTrigger smartRule;

		private ActionListView actionsList;
		private ActionListView actionsFalseList;
		private VariableListView variablesList;
		private global::Android.Widget.TextView textFormula;
		private TextView textDurationStart;
		private TextView textDurationEnd;
		private TextView textGracePeriod;
		private SeekBar seekDurationMin;
		private SeekBar seekDurationMax;
		private SeekBar seekGracePeriod;
		private global::Android.Widget.CheckBox checkDurationMin;
		private global::Android.Widget.CheckBox checkDurationMax;
		private global::Android.Widget.CheckBox checkGracePeriod;

		/// <summary>
		/// Step table for both duration seek bars, with 24 entries from zero to 12 hours. The seek
		/// bar progress is the index, so progress 10 means one hour.
		/// </summary>
		private static readonly global::System.TimeSpan[] AdjustmentMapDuration = new[] {
			global::System.TimeSpan.Zero,
			global::System.TimeSpan.FromMinutes(1),
			global::System.TimeSpan.FromMinutes(2),
			global::System.TimeSpan.FromMinutes(3),
			global::System.TimeSpan.FromMinutes(4),
			global::System.TimeSpan.FromMinutes(5),
			global::System.TimeSpan.FromMinutes(10),
			global::System.TimeSpan.FromMinutes(15),
			global::System.TimeSpan.FromMinutes(30),
			global::System.TimeSpan.FromMinutes(45),
			global::System.TimeSpan.FromHours(1),
			global::System.TimeSpan.FromHours(1.5d),
			global::System.TimeSpan.FromHours(2),
			global::System.TimeSpan.FromHours(2.5d),
			global::System.TimeSpan.FromHours(3),
			global::System.TimeSpan.FromHours(4),
			global::System.TimeSpan.FromHours(5),
			global::System.TimeSpan.FromHours(6),
			global::System.TimeSpan.FromHours(7),
			global::System.TimeSpan.FromHours(8),
			global::System.TimeSpan.FromHours(9),
			global::System.TimeSpan.FromHours(10),
			global::System.TimeSpan.FromHours(11),
			global::System.TimeSpan.FromHours(12)
		};

		/// <summary>
		/// Grace period steps are the same first 24 entries as the duration table, then two-hour
		/// steps up to 24 hours, 30 entries in all.
		/// </summary>
		private static readonly global::System.TimeSpan[] AdjustmentMapGrace = new[]{
			global::System.TimeSpan.Zero,
			global::System.TimeSpan.FromMinutes(1),
			global::System.TimeSpan.FromMinutes(2),
			global::System.TimeSpan.FromMinutes(3),
			global::System.TimeSpan.FromMinutes(4),
			global::System.TimeSpan.FromMinutes(5),
			global::System.TimeSpan.FromMinutes(10),
			global::System.TimeSpan.FromMinutes(15),
			global::System.TimeSpan.FromMinutes(30),
			global::System.TimeSpan.FromMinutes(45),
			global::System.TimeSpan.FromHours(1),
			global::System.TimeSpan.FromHours(1.5d),
			global::System.TimeSpan.FromHours(2),
			global::System.TimeSpan.FromHours(2.5d),
			global::System.TimeSpan.FromHours(3),
			global::System.TimeSpan.FromHours(4),
			global::System.TimeSpan.FromHours(5),
			global::System.TimeSpan.FromHours(6),
			global::System.TimeSpan.FromHours(7),
			global::System.TimeSpan.FromHours(8),
			global::System.TimeSpan.FromHours(9),
			global::System.TimeSpan.FromHours(10),
			global::System.TimeSpan.FromHours(11),
			global::System.TimeSpan.FromHours(12),
			global::System.TimeSpan.FromHours(14),
			global::System.TimeSpan.FromHours(16),
			global::System.TimeSpan.FromHours(18),
			global::System.TimeSpan.FromHours(20),
			global::System.TimeSpan.FromHours(22),
			global::System.TimeSpan.FromHours(24)
		};

		/// <summary>
		/// Type names passed to the device picker as the interfaces a variable may be read from.
		/// </summary>
		private static readonly string[] SupportInterfaces = new[] {
			typeof(TiltSensor).Name,
			typeof(GenericSensor).Name,
			typeof(MotionSensor).Name,
			typeof(MotionAndBrightnessSensor).Name,
			typeof(WindowSensor).Name,
			typeof(FloodSensor).Name,
			typeof(SmokeSensor).Name,
			typeof(TemperatureSensor).Name,
			typeof(WindSpeedSensor).Name,
			typeof(BrightnessSensor).Name,
			typeof(WeatherSensor).Name,

			typeof(global::TorsaRex.Core.Lib.Model.Switch).Name,
			typeof(Dimmer).Name,
			typeof(Thermostat).Name,
			typeof(ConvectorThermostat).Name,
			typeof(Blinds).Name,
			typeof(AdvancedBlinds).Name,
			typeof(Slide).Name,
			typeof(HueBulb).Name,
			typeof(Alarm).Name,

			typeof(AtmosphericPressureSensor).Name,
			typeof(Co2Sensor).Name,
			typeof(NoiseSensor).Name,
			typeof(RainCounterSensor).Name,
			typeof(WeatherForecast).Name
		};

        public SmartRuleDetailEvaluation(Context context, EvaluationTrigger smartRule)
            : base(context)
        {
			this.smartRule = smartRule;

			// Attaches the inflated layout to this view, so the FindViewById calls below search
			// it.
			LayoutInflater.From(Context).Inflate(Resource.Layout.smart_rule_detail_evaluation, this, true);

			checkDurationMin = FindViewById<global::Android.Widget.CheckBox>(Resource.Id.check_duration_min);
			checkDurationMax = FindViewById<global::Android.Widget.CheckBox>(Resource.Id.check_duration_max);
			checkGracePeriod = FindViewById<global::Android.Widget.CheckBox>(Resource.Id.check_grace_period);
			textDurationStart = FindViewById<TextView>(Resource.Id.textMinDuration);
			textDurationEnd = FindViewById<TextView>(Resource.Id.textMaxDuration);
			textGracePeriod = FindViewById<TextView>(Resource.Id.textGracePeriod);
			seekDurationMin = FindViewById<SeekBar>(Resource.Id.seek_duration_min);
			seekDurationMax = FindViewById<SeekBar>(Resource.Id.seek_duration_max);
			seekGracePeriod = FindViewById<SeekBar>(Resource.Id.seek_grace_period);

			textFormula = FindViewById<global::Android.Widget.TextView>(Resource.Id.textFormula);
			textFormula.Click += FormulaClicked;

			FindViewById<TextView>(Resource.Id.textSectionVariablesTitle).Text = Context.GetString(Resource.String.SmartRule_Detail_Variables);
			// The label carries the same name that FormulaClicked supplies as an extra value when
			// checking a formula.
			FindViewById<TextView>(Resource.Id.textLastState).Text = "LastState";

			// Maps each stored time to the first table step at or above it. For example, 7 minutes
			// gives index 6 (10 minutes), while the label still shows the stored 0:07 until the
			// bar is moved. A value above the table's last step yields -1, and that bar starts at
			// 0.
			var indexMin = Array.FindIndex(AdjustmentMapDuration, t => t >= smartRule.DurationMin);
			var indexMax = Array.FindIndex(AdjustmentMapDuration, t => t >= smartRule.DurationMax);
			var indexGrc = Array.FindIndex(AdjustmentMapGrace, t => t >= smartRule.GracePeriod);

			seekDurationMin.Max = AdjustmentMapDuration.Length - 1;
			seekDurationMax.Max = AdjustmentMapDuration.Length - 1;
			seekGracePeriod.Max = AdjustmentMapGrace.Length - 1;

			// Progress is set before the ProgressChanged handlers are attached, so positioning the
			// bars here neither writes table values back into the trigger nor marks it dirty.
			seekDurationMin.Progress = indexMin < 0 ? 0 : indexMin;
			seekDurationMax.Progress = indexMax < 0 ? 0 : indexMax;
			seekGracePeriod.Progress = indexGrc < 0 ? 0 : indexGrc;

			seekDurationMin.ProgressChanged += (s, e) => UpdateDurationMin(e.Progress);
			seekDurationMax.ProgressChanged += (s, e) => UpdateDurationMax(e.Progress);
			seekGracePeriod.ProgressChanged += (s, e) =>
			{
				smartRule.GracePeriod = AdjustmentMapGrace[e.Progress];
				textGracePeriod.Text = GetDurationString(smartRule.GracePeriod);
				SetDirty();
			};

			checkDurationMin.Checked = smartRule.HasDurationMin;
			checkDurationMax.Checked = smartRule.HasDurationMax;
			checkGracePeriod.Checked = smartRule.HasGracePeriod;

			seekDurationMin.Enabled = smartRule.HasDurationMin;
			seekDurationMax.Enabled = smartRule.HasDurationMax;
			seekGracePeriod.Enabled = smartRule.HasGracePeriod;

			textDurationStart.Text = GetDurationString(smartRule.DurationMin);
			textDurationEnd.Text = GetDurationString(smartRule.DurationMax);
			textGracePeriod.Text = GetDurationString(smartRule.GracePeriod);
			textFormula.Text = smartRule.EvaluationFormula;

			// Re-checking a duration box writes the bar's current step back into the trigger,
			// since the stored value may not match a step or may break the min-max order.
			// Unchecking only clears the flag and keeps the last value.
			checkDurationMin.CheckedChange += (sender, e) =>
			{
				smartRule.HasDurationMin = e.IsChecked;
				seekDurationMin.Enabled = e.IsChecked;

				if (e.IsChecked)
					UpdateDurationMin(seekDurationMin.Progress);

				SetDirty();
			};

			checkDurationMax.CheckedChange += (sender, e) =>
			{
				smartRule.HasDurationMax = e.IsChecked;
				seekDurationMax.Enabled = e.IsChecked;

				if (e.IsChecked)
					UpdateDurationMax(seekDurationMax.Progress);

				SetDirty();
			};

			// Unlike the duration boxes, toggling the grace period leaves its stored value as it
			// is.
			checkGracePeriod.CheckedChange += (sender, e) =>
			{
				smartRule.HasGracePeriod = e.IsChecked;
				seekGracePeriod.Enabled = e.IsChecked;

				SetDirty();
			};

			variablesList = new VariableListView(Context, smartRule.Variables, true);
			variablesList.AddClick += AddVariableClicked;
			variablesList.VariableClick += VariableClicked;

			var variablesPlaceholder = FindViewById(Resource.Id.placeholderVariables);
			var pvgp = (ViewGroup)variablesPlaceholder.Parent;
			// LayoutParams(-1, -2) means match parent width and wrap content height. The variable
			// list goes two places after its placeholder, and each action list one place after its
			// own.
			pvgp.AddView(variablesList, pvgp.IndexOfChild(variablesPlaceholder) + 2, new LinearLayout.LayoutParams(-1, -2));

			actionsList = new ActionListView(Context, smartRule.TrueActions);
			actionsList.ActionClick += actionsList_ActionClick;
			actionsList.AddClick += actionsList_AddClick;

			var actionsPlaceholder = FindViewById(Resource.Id.placeholderActions);
			var gp = (ViewGroup)actionsPlaceholder.Parent;
			gp.AddView(actionsList, gp.IndexOfChild(actionsPlaceholder) + 1, new LinearLayout.LayoutParams(-1, -2));

			// Both action lists share the same click handlers, which tell them apart by the
			// sender.
			actionsFalseList = new ActionListView(Context, smartRule.FalseActions);
			actionsFalseList.ActionClick += actionsList_ActionClick;
			actionsFalseList.AddClick += actionsList_AddClick;

			var actionsFalsePlaceholder = FindViewById(Resource.Id.placeholderActionsFalse);
			var gpFalse = (ViewGroup)actionsFalsePlaceholder.Parent;
			gpFalse.AddView(actionsFalseList, gpFalse.IndexOfChild(actionsFalsePlaceholder) + 1, new LinearLayout.LayoutParams(-1, -2));
		}

		/// <summary>
		/// Keeps min at or below max while the maximum is enabled. If max sits at index 5 and min
		/// is dragged to 8, the bar is pushed back to 5 and the method returns. Setting Progress
		/// raises ProgressChanged again, and that second call, now passing the check, stores the
		/// 5-minute value.
		/// </summary>
		void UpdateDurationMin(int progress)
		{
			if (checkDurationMax.Checked && seekDurationMin.Progress > seekDurationMax.Progress)
			{
				seekDurationMin.Progress = seekDurationMax.Progress;
				return;
			}

			smartRule.DurationMin = AdjustmentMapDuration[progress];
			textDurationStart.Text = GetDurationString(smartRule.DurationMin);
			SetDirty();
		}

		/// <summary>
		/// Mirrors UpdateDurationMin: while the minimum is enabled, a max dragged below min is
		/// pushed back up to min. The value is then stored by the ProgressChanged call this
		/// triggers.
		/// </summary>
		void UpdateDurationMax(int progress)
		{
			if (checkDurationMin.Checked && seekDurationMin.Progress > seekDurationMax.Progress)
			{
				seekDurationMax.Progress = seekDurationMin.Progress;
				return;
			}

			smartRule.DurationMax = AdjustmentMapDuration[progress];
			textDurationEnd.Text = GetDurationString(smartRule.DurationMax);
			SetDirty();
		}

		/// <summary>
		/// Formats as whole hours and two-digit minutes, with hours not wrapped at a day: 90
		/// minutes gives "1:30" and 24 hours gives "24:00". Seconds are dropped.
		/// </summary>
		private static string GetDurationString(TimeSpan adjustment)
		{
			return string.Format("{0}:{1:00}", (int)adjustment.TotalHours, adjustment.Minutes);
		}

		void FormulaClicked(object sender, EventArgs e)
		{
			var wrap = LayoutInflater.From(Context).Inflate(Resource.Layout.smart_rule_detail_evaluation_dlg, null);
			var editEquation = wrap.FindViewById<global::Android.Widget.EditText>(Resource.Id.editEquation);
			editEquation.Text = smartRule.EvaluationFormula;

			// The positive button gets a null listener here, and its real handler is attached once
			// the dialog is shown, because GetButton has no button before then. Handling the click
			// directly keeps the dialog open when validation fails.
			var dialog = new global::Android.Support.V7.App.AlertDialog.Builder(Context)
				.SetTitle(Resource.String.SmartRule_Detail_Formula_Dlg)
				.SetView(wrap)
				.SetPositiveButton(Resource.String.Ok, (EventHandler<DialogClickEventArgs>)null)
				.SetNeutralButton(Resource.String.Cancel, (EventHandler<DialogClickEventArgs>)null)
				.Create();

			dialog.ShowEvent += (s1, e1) =>
			{
				dialog.GetButton((int)DialogButtonType.Positive).Click += (s2, e2) =>
				{
					try
					{
						// Used for validation only: a Formula is built from the typed text, the
						// trigger's variables and LastState set to false, then discarded. A
						// FormulaException shows its message and leaves both the dialog and the
						// stored formula unchanged.
						new Formula(this.GetApp(), editEquation.Text, smartRule.Variables, new Dictionary<string, object> { { "LastState", false } });
					}
					catch (FormulaException err)
					{
						Toast.MakeText(Context, err.Error, ToastLength.Short).Show();
						return;
					}

					// Only a formula that parsed is stored, shown and marked dirty before the
					// dialog closes.
					smartRule.EvaluationFormula = editEquation.Text;
					textFormula.Text = smartRule.EvaluationFormula;
					SetDirty();
					dialog.Dismiss();
				};
			};

			// Requests the soft keyboard when the dialog opens, so the equation field can be typed
			// into at once.
			dialog.Window.SetSoftInputMode(SoftInput.StateVisible);
			dialog.Show();
		}

		/// <summary>
		/// Asks for confirmation before removing the tapped variable. The list is refreshed from
		/// the same Variables collection the trigger holds.
		/// </summary>
		void VariableClicked(object sender, VariableListView.VariableEventArgs e)
		{
			new global::Android.Support.V7.App.AlertDialog.Builder(Context)
				.SetTitle(Resource.String.SmartRule_VariableDelete_Dlg_Title)
				.SetMessage(Context.GetString(Resource.String.SmartRule_VariableDelete_Dlg_Text, e.Variable.Abbr))
				.SetPositiveButton(Resource.String.Remove, (s2, e2) =>
				{
					smartRule.Variables.Remove(e.Variable);
					variablesList.NotifyDataSetChanged();
					SetDirty();
				})
				.SetNeutralButton(Resource.String.Cancel, (EventHandler<DialogClickEventArgs>)null)
				.Show();
		}

		void AddVariableClicked(object sender, EventArgs e)
		{
			// Requests devices filtered to SupportInterfaces, with no device IDs passed along. The
			// result comes back tagged KeyVariables.
			var intent = DeviceListActivity.NewInstance(Context, KeyVariables, DeviceListActivity.Behaviour.PickSingleInterface, null, SupportInterfaces);
			((Activity)Context).StartActivityForResult(intent, 10000);
		}

		void actionsList_AddClick(object sender, EventArgs e)
		{
			// The tag records which list asked, and the distinct output device IDs already used by
			// that list's actions go with the request.
			var intent = DeviceListActivity.NewInstance(Context, (sender == actionsList ? KeyTrueActions : KeyFalseActions), DeviceListActivity.Behaviour.PickSingleInterface, ((ActionListView)sender).Actions.SelectMany(a => a.OutputDeviceIDs).Distinct(), SmartRuleActivity.SupportedActionTypes.Select(t => t.Name).ToArray());
			((Activity)Context).StartActivityForResult(intent, 10000);
		}

		/// <summary>
		/// Edits an action in either list. OK replaces the old action with the edited one at the
		/// same index, so list order is kept, and Remove deletes it. Nothing happens if the dialog
		/// helper returns null.
		/// </summary>
		void actionsList_ActionClick(object sender, ActionListView.ActionEventArgs e)
		{
			var dlg = ActionPicker.GetActionEditDialog(e.Action, false);
			if (dlg == null)
				return;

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

		/// <summary>
		/// Ignores its argument and rebuilds the input device IDs from scratch: the clock device
		/// first, then one entry per variable, so a device used by two variables is listed twice.
		/// </summary>
		public virtual void UpdateSmartRule(Trigger sr)
		{
			// add input device: clock
			var clock = global::TorsaRex.Commons.Storage.GetTorsaRexClock();
			smartRule.InputDeviceIDs.Clear();
			smartRule.InputDeviceIDs.Add(clock.ID);

			// variables
			foreach (var v in smartRule.Variables)
				smartRule.InputDeviceIDs.Add(v.ID);
		}

		#endregion

		#region IActivityExtender

		public void OnDeviceListResult(DeviceListActivity.ResultList e)
		{
			// Chosen before the switch. Any tag other than KeyTrueActions, including KeyVariables,
			// selects the false list, which only the action cases use.
			var list = e.RequestTag == KeyTrueActions ? actionsList : actionsFalseList;

			switch (e.RequestTag)
			{
				case KeyVariables:
					// set variable
					var props = DeviceProperties.GetProperties(e.Interface);

					// An interface with no readable properties cannot supply a variable, so the
					// user is told and nothing is added.
					if (props == null || props.Count == 0)
					{
						Toast.MakeText(Context, Resource.String.SmartRule_ActionError_NoProperties, ToastLength.Short).Show();
						break;
					}

					var items = props.Select(t => VariableListView.GetVariableName(Context, t.Name)).ToArray();

					var variablesBuilder = new global::Android.Support.V7.App.AlertDialog.Builder(Context);
					variablesBuilder.SetTitle(Resource.String.SmartRule_Detail_Selector_DlgNew);

					variablesBuilder.SetItems(items, (s3, e3) =>
					{
						// Builds an abbreviation from the first two characters of the chosen
						// property's display name, with diacritics removed. The first free name in
						// the series abbr, abbr1, abbr2 and so on is used. Because count is shared
						// across the selected devices, with "Te" already taken, two devices get
						// "Te1" and "Te2".
						string abbr = items[e3.Which].Substring(0, 2).RemoveDiacritics();
						string prefix = abbr;
						int count = 0;

						foreach (var id in e.SelectedDevices)
						{
							var sv = new DeviceVariable();
							sv.ID = id;
							// props[e3.Which] matches items[e3.Which] because items is built from
							// props in the same order.
							sv.Variable = props[e3.Which].Name;

							bool found = true;
							while (found)
							{
								found = false;

								if (count > 0)
									prefix = abbr + count;

								foreach (var variable in smartRule.Variables)
								{
									if (variable.Abbr == prefix)
									{
										found = true;
										break;
									}
								}

								count++;
							}

							sv.Abbr = prefix;
							// Each new variable is added at once, so the uniqueness check for the
							// next device already sees it.
							smartRule.Variables.Add(sv);
						}

						variablesList.NotifyDataSetChanged();
						SetDirty();
					});

					variablesBuilder.Show();
					break;

				case KeyTrueActions:
				case KeyFalseActions:
					// add action
					var dlg = ActionPicker.GetActionEditDialog(e.Interface, e.SelectedDevices);
					if (dlg != null)
					{
						dlg.OK += (a, b) =>
						{
							foreach (var id in e.SelectedDevices)
							{
								var action = dlg.Action.CloneAction();
								action.OutputDeviceIDs.Add(id);
								list.Actions.Add(action);
							}

							list.NotifyDataSetChanged();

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
