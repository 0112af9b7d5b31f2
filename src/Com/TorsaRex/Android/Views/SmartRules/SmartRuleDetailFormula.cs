/*
 * Shows and edits a FormulaTrigger: its evaluation formula text plus two lists of device
 * variables, the inputs the formula reads and the outputs. Each edit is written straight into the
 * trigger passed to the constructor and flags the hosting SmartRuleActivity dirty. Adding a
 * variable opens a device picker tagged with a request key. OnDeviceListResult then uses that key
 * to ask for one property of the picked interface and appends one variable per selected device.
 * UpdateSmartRule later rebuilds the trigger's InputDeviceIDs from the input variables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Support.V7.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using TorsaRex.Core.Lib.IFTTT;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;
using Android.App;
using Android.Util;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Com.TorsaRex.Android.Views.SmartRules
{
	public class SmartRuleDetailFormula : LinearLayout, SmartRuleActivity.ISmartRuleUpdater
	{
		readonly FormulaTrigger smartRule;
		VariableListView variablesList;
		VariableListView outputVariablesList;
		TextView textFormula;

		/// <summary>
		/// Request tags sent to the device picker, so that OnDeviceListResult knows which list the
		/// picked devices belong to.
		/// </summary>
		const string KeyVariables = "KeyVariables";
		const string KeyOutput = "KeyOutput";

		/// <summary>
		/// Interface type names the picker accepts for input variables, compared by the type's
		/// short Name rather than the full type.
		/// </summary>
		static readonly string[] SupportInterfaces =
		{
			typeof (TiltSensor).Name,
			typeof (GenericSensor).Name,
			typeof (MotionSensor).Name,
			typeof (MotionAndBrightnessSensor).Name,
			typeof (WindowSensor).Name,
			typeof (FloodSensor).Name,
			typeof (SmokeSensor).Name,
			typeof (TemperatureSensor).Name,
			typeof (WindSpeedSensor).Name,
			typeof (BrightnessSensor).Name,
			typeof (WeatherSensor).Name,
			typeof (global::TorsaRex.Core.Lib.Model.Switch).Name,
			typeof (Dimmer).Name,
			typeof (Thermostat).Name,
			typeof (ConvectorThermostat).Name,
			typeof (global::TorsaRex.Core.Lib.Model.Blinds).Name,
			typeof (AdvancedBlinds).Name,
			typeof (Slide).Name,
			typeof (HueBulb).Name,
			typeof (Alarm).Name,
			typeof (AtmosphericPressureSensor).Name,
			typeof (Co2Sensor).Name,
			typeof (NoiseSensor).Name,
			typeof (RainCounterSensor).Name,
			typeof (WeatherForecast).Name,
		};

		/// <summary>
		/// Output variables can only use this narrower set of interfaces, all of which also appear
		/// in the input set.
		/// </summary>
		static readonly string[] SupportOutputInterfaces =
			{
				typeof (global::TorsaRex.Core.Lib.Model.Switch).Name,
				typeof (Dimmer).Name,
				typeof (Thermostat).Name,
				typeof (global::TorsaRex.Core.Lib.Model.Blinds).Name,
				typeof (AdvancedBlinds).Name,
				typeof (Slide).Name,
				typeof (HueBulb).Name,
			};

		public SmartRuleDetailFormula(Context context, FormulaTrigger smartRule) : base(context)
		{
			this.smartRule = smartRule;

			LayoutInflater inflater = LayoutInflater.From(Context);
			// Attaching to this view is what lets the FindViewById calls below find the layout's
			// children.
			inflater.Inflate(Resource.Layout.detailsFormula, this, true);

			textFormula = FindViewById<TextView>(Resource.Id.formulaText);
			textFormula.Click += FormulaClicked;

			var labelVariables = FindViewById<TextView>(Resource.Id.formulaVariablesLabel);
			labelVariables.Text = Context.GetString(Resource.String.input_variables);

			var labelOutput = FindViewById<TextView>(Resource.Id.formulaOutputLabel);
			// Hardcoded to match the "LastState" key that FormulaClicked binds when it validates
			// the formula.
			labelOutput.Text = "LastState";

			textFormula.Text = smartRule.EvaluationFormula;

			// Later edits change smartRule.Variables directly and then call NotifyDataSetChanged
			// on this view.
			variablesList = new VariableListView(Context, smartRule.Variables, true);
			variablesList.AddClick += AddVariableClicked;
			variablesList.VariableClick += VariableClicked;
			View labelV = FindViewById(Resource.Id.labelFormulaVariables);
			ViewGroup parent = (ViewGroup) labelV.Parent;
			// Inserted two positions after the labelFormulaVariables view in its parent, while the
			// output list below goes right after its label.
			parent.AddView(variablesList, parent.IndexOfChild(labelV) + 2, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));


			outputVariablesList = new VariableListView(Context, smartRule.OutputVariables, false);
			outputVariablesList.AddClick += AddVariableClicked;
			outputVariablesList.VariableClick += VariableClicked;
			View l = FindViewById(Resource.Id.formulaOutputVariablesLabel);
			ViewGroup p = (ViewGroup) l.Parent;
			p.AddView(outputVariablesList, p.IndexOfChild(l) + 1, new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
		}

		void FormulaClicked(object sender, EventArgs e)
		{
			View formulaDialog = LayoutInflater.From(Context).Inflate(Resource.Layout.dialogSmartRuleFormula, null);
			var editEquation = formulaDialog.FindViewById<EditText>(Resource.Id.editEquation);
			editEquation.Text = smartRule.EvaluationFormula;

			// Both buttons get null handlers here. A default button handler would close the dialog
			// even when validation fails, so the real save handler is attached after the dialog is
			// shown.
			AlertDialog dialog = new AlertDialog.Builder(Context)
				.SetTitle(Resource.String.formula_dialog_title)
				.SetView(formulaDialog)
				.SetPositiveButton(Resource.String.save, (EventHandler<DialogClickEventArgs>) null)
				.SetNeutralButton(Resource.String.cancel, (EventHandler<DialogClickEventArgs>) null)
				.Create();
			dialog.ShowEvent += (s1, e1) =>
			{
				// GetButton only returns the button once the dialog is shown, which is why the
				// handler is attached inside ShowEvent.
				dialog.GetButton((int) DialogButtonType.Positive).Click += (s2, e2) =>
				{
					// The formula is built against the current input variables with LastState
					// bound to false. A FormulaException shows its error and leaves the dialog
					// open with the text unsaved.
					try
					{
						// Try to evaluate, the result doesn't matter.
						Formula formula = new Formula(((View)this).GetApp(), editEquation.Text, smartRule.Variables,
							new Dictionary<string, object> {{"LastState", false}});
					}
					catch (FormulaException ex)
					{
						Toast.MakeText(this.Context, ex.Error, ToastLength.Short).Show();
						return;
					}
					smartRule.EvaluationFormula = editEquation.Text;
					textFormula.Text = smartRule.EvaluationFormula;
					SetDirty();
					dialog.Dismiss();
				};
			};
			// Opens the soft keyboard together with the dialog so the equation can be typed at
			// once.
			dialog.Window.SetSoftInputMode(SoftInput.StateVisible);
			dialog.Show();
		}


		void VariableClicked(object sender, VariableListView.VariableEventArgs e)
		{
			new AlertDialog.Builder(Context)
				.SetTitle(Resource.String.formula_variable_title)
				.SetMessage(Context.GetString(Resource.String.formula_variable_remove, e.Variable.Abbr))
				.SetPositiveButton(Resource.String.remove, delegate
				{
					// The sender tells which list was tapped, and anything other than the input
					// list is treated as the output list.
					if (sender == variablesList)
					{
						smartRule.Variables.Remove(e.Variable);
						variablesList.NotifyDataSetChanged();
					}
					else
					{
						smartRule.OutputVariables.Remove(e.Variable);
						outputVariablesList.NotifyDataSetChanged();
					}
					SetDirty();
				})
				.SetNeutralButton(Resource.String.cancel, (EventHandler<DialogClickEventArgs>)null)
				.Show();
		}

		void AddVariableClicked(object sender, EventArgs e)
		{
            // The tag and the allowed interfaces both follow from which list's add button was
            // pressed; request code 10000 is the same one the blinds view uses.
            Intent intent = DeviceListActivity.NewInstance(Context, sender == variablesList
																	 ? KeyVariables
																	 : KeyOutput, DeviceListActivity.Behaviour.PickSingleInterface, null, sender == variablesList
																																			  ? SupportInterfaces
																																			  : SupportOutputInterfaces);
			((Activity)Context).StartActivityForResult(intent, 10000);
        }

		/// <summary>
		/// Adds one input variable per device, named by the first two letters of the chosen
		/// property's display name with diacritics removed and a counter appended until the name is
		/// unique. Example: "Temperature" with an existing "Te" gives "Te1", and a second device
		/// gives "Te2", because appendNumber is not reset between devices.
		/// </summary>
		void AddVariablesToInput(string[] items, int which, long[] devices, List<DeviceProperty> props)
		{
			string abbreviation = (items[which].Substring(0, 2)).RemoveDiacritics();
			string newAbbreviation = abbreviation;
			int appendNumber = 0;
			foreach (long dev in devices)
			{
				// The index into props is the same as the index into items, since items was built
				// from props in the same order.
				DeviceVariable newVar = new DeviceVariable { ID = dev, Variable = props[which].Name };
				bool addNumber;
				do
				{
					addNumber = false;
					if (appendNumber != 0) newAbbreviation = abbreviation + appendNumber;
					foreach (DeviceVariable var in smartRule.Variables)
					{
						if (var.Abbr == newAbbreviation)
						{
							addNumber = true;
							break;
						}
					}
					appendNumber++;
				} while (addNumber);
				newVar.Abbr = newAbbreviation;
				smartRule.Variables.Add(newVar);
			}
			variablesList.NotifyDataSetChanged();
		}
		/// <summary>
		/// Marks the whole rule as changed on the hosting activity, which Context is assumed to be.
		/// </summary>
		protected void SetDirty()
		{
			(Context as SmartRuleActivity).SmartRuleDirty = true;
		}

		/// <summary>
		/// The parameter is not used; InputDeviceIDs is rebuilt from this view's own trigger, one
		/// entry per input variable, and output variables do not contribute.
		/// </summary>
		public virtual void UpdateSmartRule(Trigger sr)
		{
			smartRule.InputDeviceIDs.Clear();
			foreach (DeviceVariable v in smartRule.Variables)
			{
				smartRule.InputDeviceIDs.Add(v.ID);
			}
		}

		public void OnDeviceListResult(DeviceListActivity.ResultList e)
		{
			string requestTag = e.RequestTag;
			if (requestTag == KeyVariables || requestTag == KeyOutput)
			{
				// A chosen interface with no known properties ends here with a message, without
				// opening a dialog or changing the rule.
				var props = DeviceProperties.GetProperties(e.Interface);
				if (props == null || props.Count == 0)
				{
					Toast.MakeText(Context, Resource.String.formula_device_no_props, ToastLength.Short).Show();
					return;
				}
				// Display names for the property dialog, where position i corresponds to props[i].
				string[] items = props.Select(t => VariableListView.GetVariableName(Context, t.Name)).ToArray();
				AlertDialog.Builder builder = new AlertDialog.Builder(Context);
				builder.SetTitle(Resource.String.device_variable_dialog_title);
				builder.SetItems(items, (s3, e3) =>
				{
					if (e.RequestTag == KeyVariables)
					{
						AddVariablesToInput(items, e3.Which, e.SelectedDevices, props);
					}
					else
					{
						// Output variables get an empty abbreviation and no uniqueness check; one
						// is added for each selected device.
						smartRule.OutputVariables.AddRange(e.SelectedDevices.Select(id => new DeviceVariable
						{
							ID = id,
							Variable = props[e3.Which].Name,
							Abbr = String.Empty
						}));
						outputVariablesList.NotifyDataSetChanged();
					}
					SetDirty();
				});
				builder.Show();
			}
		}

		/// <summary>
		/// Nothing to do here; this view never requests an alarm phase.
		/// </summary>
		public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e)
		{
		}
	}
}
