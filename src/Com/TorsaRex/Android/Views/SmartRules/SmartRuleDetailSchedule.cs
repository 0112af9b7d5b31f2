/*
 * Edits a week schedule trigger as eight horizontal rows: an hour ruler followed by seven day
 * rows, each holding one view per scheduled action placed at its minute of the day. The
 * constructor reads the trigger's Minutes map (absolute minute of the week to an index into
 * Actions.ChildActions) into those views. UpdateSmartRule later writes the views back into the
 * same map, so while editing the views, not the trigger, hold the schedule. Zoom and input-mode
 * events resize the rows and show or hide day groups. In the grouped modes CopyEntries mirrors day
 * 1 (and day 6) into the other days after each edit, drop or accepted mode change, and each change
 * flags the hosting SmartRuleActivity dirty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.TorsaRex.Android.Utils;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;
using Android.Support.V7.App;
using static Android.Views.ViewGroup;

namespace Com.TorsaRex.Android.Views.SmartRules
{
	public class SmartRuleDetailSchedule : LinearLayout, SmartRuleActivity.ISmartRuleUpdater
	{
		private readonly WeekScheduleTrigger smartRule;
		/// <summary>
		/// Output devices that every edited or saved action is pointed at; it is the caller's list,
		/// and the constructor may add the active device to it.
		/// </summary>
		private readonly List<long> outputDevices;
		/// <summary>
		/// Mode before the latest change, used to spot a real change and to restore the mode when
		/// the clear warning is cancelled.
		/// </summary>
		private WeekScheduleInputMode lastMode;

		public SmartRuleDetailSchedule(Context context, WeekScheduleTrigger smartRule, List<long> outputDevices) : base(context)
		{
			this.smartRule = smartRule;
			this.lastMode = smartRule.InputMode;
			this.outputDevices = outputDevices;
			Device torsaRex = (Context as SmartRuleActivity).ActiveDevice;
			// Falls back to the activity's active device when no output devices were given; this
			// mutates the caller's list.
			if (torsaRex != null && outputDevices.Count == 0)
				outputDevices.Add(torsaRex.ID);
			LayoutInflater.From(Context).Inflate(Resource.Layout.smart_rule_day_scheduler, this, true);

			var paddingSize = Context.Resources.GetDimension(Resource.Dimension.smart_rule_step);
			// Row 0 is the hour ruler and rows 1–7 are the days; the IDs smart_rule_dso through
			// smart_rule_dso+7 must be consecutive resource IDs.
			for (int i = 0; i < 8; i++)
			{
				var sv = FindViewById<DailyScheduleView>(Resource.Id.smart_rule_dso + i);
				sv.SetPadding((int)paddingSize / 2, 0, (int)paddingSize / 2, 0);

				if (i == 0)
				{
					for (int hour = 0; hour < 24; hour++)
					{
						var tv = new TextView(Context);
						// Ruler labels sit at hour*60, the same minute-of-day unit the day entries
						// use, so labels and entries line up.
						tv.LayoutParameters = new DailyScheduleView.LayoutParams(hour * 60);
						tv.Text = hour.ToString();
						tv.SetTextColor(Context.Resources.GetColor(Resource.Color.theme_color_lightText));
						tv.TextSize = 12;
						sv.AddView(tv);
					}
					sv.Enabled = false;
				}
				else
				{
					sv.Tap += OnEditScheduleEntry;
					sv.Drag += OnDragScheduleEntry;

					// Scans the day's 96 quarter-hour slots in week minutes, e.g. row 2, hour 30,
					// min 2 gives m = 1830, placed at 1830 % 1440 = 390 (06:30); keys off a
					// 15-minute boundary or mapped to -1 are not shown.
					for (int hour = (i - 1) * 24; hour < i * 24; hour++)
					{
						for (int min = 0; min < 4; min++)
						{
							int m = hour * 60 + (min * 15);
							if (smartRule.Minutes.ContainsKey(m) && smartRule.Minutes[m] != -1)
							{
								BaseAction action = smartRule.Actions.ChildActions[smartRule.Minutes[m]];
								var v = GetView(action);

								v.LayoutParameters = new DailyScheduleView.LayoutParams(m % (24 * 60));
								// The tag carries the action itself; AreDaysEqual, CopyEntries and
								// UpdateSmartRule all read the schedule back from these tags.
								v.Tag = new JavaObjectWrapper<BaseAction>(action);
								UpdateView(v);
								sv.AddView(v);
							}
						}
					}
				}
			}

			var hsv = FindViewById<HorizontalScrollView>(Resource.Id.smart_rule_hsv);
			// Deferred until after layout, because OnZoomChanged and the scroll read view widths,
			// which are zero before the first layout pass; the inner post waits again for the
			// resized rows.
			hsv.Post(new Action(() =>
			{
				smartRule.InputZoomChanged += OnZoomChanged;
				smartRule.InputModeChanged += OnModeChanged;
				OnZoomChanged(this, EventArgs.Empty);
				OnModeChanged(this, EventArgs.Empty);

				hsv.Post(new Action(() =>
				{
					hsv.SmoothScrollTo((int)FindViewById(Resource.Id.smart_rule_dso).Width / 3, 0);
				}));
			}));
		}

		/// <summary>
		/// Easy shrinks the zoomed step to 60% and Detailed doubles it, but a row is never narrower
		/// than the scroll view, so a day always fills the screen. Only DailyScheduleView children
		/// of the entries column are resized, and the rule is flagged dirty even on the first call
		/// from the constructor.
		/// </summary>
		private void OnZoomChanged(object sender, EventArgs e)
		{
			float cellSize = Context.Resources.GetDimension(Resource.Dimension.smart_rule_step_zoomed);
			if (smartRule.InputZoom == WeekScheduleInputZoom.Easy) cellSize *= 0.6f;
			else if (smartRule.InputZoom == WeekScheduleInputZoom.Detailed) cellSize *= 2f;

			cellSize = Math.Max(cellSize, FindViewById(Resource.Id.smart_rule_hsv).Width);

			var line = FindViewById<ViewGroup>(Resource.Id.smart_rule_day_entries);
			for (int i = 0; i < line.ChildCount; i++)
			{
				if (line.GetChildAt(i) is DailyScheduleView)
					line.GetChildAt(i).LayoutParameters.Width = (int)cellSize;
			}
			SetDirty();
		}

		/// <summary>
		/// Switching to a grouped mode overwrites days with the group's first day, so it warns
		/// first when those days currently differ; Hourly never warns. OK applies the mode and
		/// copies entries, Cancel puts the previous mode back.
		/// </summary>
		private void OnModeChanged(object sender, EventArgs e)
		{
			bool showMessage = false;
			if (smartRule.InputMode == WeekScheduleInputMode.WorkdaysWeekends)
			{
				showMessage = !AreDaysEqual(Resource.Id.smart_rule_dso1, Resource.Id.smart_rule_dso2) ||
					 !AreDaysEqual(Resource.Id.smart_rule_dso1, Resource.Id.smart_rule_dso3) ||
					 !AreDaysEqual(Resource.Id.smart_rule_dso1, Resource.Id.smart_rule_dso4) ||
					 !AreDaysEqual(Resource.Id.smart_rule_dso1, Resource.Id.smart_rule_dso5) ||
					 !AreDaysEqual(Resource.Id.smart_rule_dso6, Resource.Id.smart_rule_dso7);
			}
			else if (smartRule.InputMode == WeekScheduleInputMode.SingleDay)
			{
				showMessage = !AreDaysEqual(Resource.Id.smart_rule_dso1, Resource.Id.smart_rule_dso2) ||
					!AreDaysEqual(Resource.Id.smart_rule_dso1, Resource.Id.smart_rule_dso3) ||
					!AreDaysEqual(Resource.Id.smart_rule_dso1, Resource.Id.smart_rule_dso4) ||
					!AreDaysEqual(Resource.Id.smart_rule_dso1, Resource.Id.smart_rule_dso5) ||
					!AreDaysEqual(Resource.Id.smart_rule_dso1, Resource.Id.smart_rule_dso6) ||
					!AreDaysEqual(Resource.Id.smart_rule_dso1, Resource.Id.smart_rule_dso7);
			}

			// No dialog is shown once the activity is finishing; the else branch then applies the
			// mode without copying entries.
			if (showMessage && !(Context as Activity).IsFinishing)
			{
				var device = Storage.GetDevice(Storage.InstallationID, smartRule.OutputDeviceIDs.FirstOrDefault());

				new global::Android.Support.V7.App.AlertDialog.Builder(Context)
					.SetTitle(smartRule.Name)
					.SetMessage(Resource.String.SmartRule_SchedulerClearWarning)
					.SetPositiveButton(global::Android.Resource.String.Ok, (sender2, e2) =>
					{
						UpdateInputMode();
						CopyEntries();
						SetDirty();
					})
					.SetNegativeButton(global::Android.Resource.String.Cancel, (sender2, e2) =>
					{
						smartRule.InputMode = lastMode;
					})
					.Show();
			}
			else
			{
				// Reached when no warning is needed, because the mode keeps all days or they
				// already match.
				if (smartRule.InputMode != lastMode)
					SetDirty();
				UpdateInputMode();
			}
		}

		/// <summary>
		/// Children of the label and entry columns come in pairs, so i / 2 is the row: indexes 0–1
		/// are the ruler, 2–3 day 1 and 12–13 day 6. The ruler stays visible; Hourly shows all
		/// days, SingleDay only day 1, WorkdaysWeekends days 1 and 6, whose labels are renamed for
		/// their groups. The entry column needs at least as many children as the label column.
		/// </summary>
		private void UpdateInputMode()
		{
			var vg1 = FindViewById<ViewGroup>(Resource.Id.smart_rule_day_labels);
			var vg2 = FindViewById<ViewGroup>(Resource.Id.smart_rule_day_entries);

			for (int i = 0; i < vg1.ChildCount; i++)
			{
				var view = vg1.GetChildAt(i);
				ViewStates state = i / 2 == 0 || smartRule.InputMode == WeekScheduleInputMode.Hourly ||
					(smartRule.InputMode == WeekScheduleInputMode.SingleDay && i / 2 == 1) ||
					(smartRule.InputMode == WeekScheduleInputMode.WorkdaysWeekends && (i / 2 == 1 || i / 2 == 6))
					? ViewStates.Visible : ViewStates.Gone;

				view.Visibility = state;
				vg2.GetChildAt(i).Visibility = state;
			}

			if (smartRule.InputMode == WeekScheduleInputMode.Hourly)
			{
				(vg1.GetChildAt(2) as TextView).Text = Context.GetString(Resource.String.SmartRules_Monday);
				(vg1.GetChildAt(12) as TextView).Text = Context.GetString(Resource.String.SmartRules_Saturday);
			}
			else if (smartRule.InputMode == WeekScheduleInputMode.WorkdaysWeekends)
			{
				(vg1.GetChildAt(2) as TextView).Text = Context.GetString(Resource.String.SmartRules_Workdays);
				(vg1.GetChildAt(12) as TextView).Text = Context.GetString(Resource.String.SmartRules_Weekend);
			}
			else
				(vg1.GetChildAt(2) as TextView).Text = string.Empty;

			// Recorded only once applied, so a cancelled warning restores the mode the view
			// actually shows.
			lastMode = smartRule.InputMode;
		}

		/// <summary>
		/// A tap on an entry (e.View set) edits its action; a tap on empty space starts a default
		/// action for the first resolvable output device and does nothing if none resolves.
		/// </summary>
		private void OnEditScheduleEntry(object sender, DailyScheduleEventArgs e)
		{
			BaseAction action;
			if (e.View != null)
			{
				action = ((e.View.Tag as JavaObjectWrapper<BaseAction>).Value);
			}
			else
			{
				action = CreateNewAction();
			}
			if (action == null) return;

			// The action is retargeted at the current output devices, replacing whatever it
			// pointed at before.
			action.OutputDeviceIDs.Clear();
			foreach (var d in outputDevices)
			{
				action.OutputDeviceIDs.Add(d);
			}

			var actionDlg = ActionPicker.GetActionEditDialog(action, e.View == null);
			actionDlg.OK += (sender1, e1) =>
			{
				// A new entry gets its view only on OK, placed at the tapped minute in the tapped
				// row.
				if (e.View == null)
				{
					e.View = GetView(actionDlg.Action);
					e.View.LayoutParameters = new DailyScheduleView.LayoutParams(e.Minute);
					(sender as DailyScheduleView).AddView(e.View);
				}

				e.View.Tag = new JavaObjectWrapper<BaseAction>(actionDlg.Action);
				UpdateView(e.View);
				// Mirrors day 1 (and day 6) into the days they stand for; in Hourly mode this
				// copies nothing.
				CopyEntries();
				(Context as SmartRuleActivity).SmartRuleDirty = true;
			};
			actionDlg.Remove += (sender1, e1) =>
			{
				((ViewGroup)e.View.Parent).RemoveView(e.View);
				CopyEntries();
				(Context as SmartRuleActivity).SmartRuleDirty = true;
			};

			actionDlg.Show(Context as Activity);
		}

		/// <summary>
		/// Skips output devices Storage can't resolve and returns null when none resolves or the
		/// list is empty.
		/// </summary>
		private BaseAction CreateNewAction()
		{
			return outputDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id))
				.Where(d => d != null)
				.Select(d => BaseAction.GetDefaultAction(d.Interface))
				.FirstOrDefault();
		}

		/// <summary>
		/// While dragging, a time badge is moved to the top of the row being dragged in and shows
		/// e.Minute as HH:MM, e.g. 390 gives 06:30. The drop mirrors rows, hides the badge and
		/// flags the rule dirty.
		/// </summary>
		private void OnDragScheduleEntry(object sender, DailyScheduleEventArgs e)
		{
			if (e.Dragging)
			{
				TextView tv = FindViewById<TextView>(Resource.Id.smart_rule_dso_time);
				var mlp = (MarginLayoutParams)tv.LayoutParameters;
				mlp.TopMargin = (e.View.Parent as ViewGroup).Top;
				tv.Visibility = ViewStates.Visible;
				tv.Text = string.Format("{0:00}:{1:00}", e.Minute / 60, e.Minute % 60);
			}
			else
			{
				CopyEntries();
				FindViewById(Resource.Id.smart_rule_dso_time).Visibility = ViewStates.Gone;
				(Context as SmartRuleActivity).SmartRuleDirty = true;
			}
		}

		/// <summary>
		/// Builds an empty view per action type, with paddings in dp scaled by display density;
		/// UpdateView fills in temperature or state afterwards. Other action types give null.
		/// </summary>
		private View GetView(BaseAction action)
		{
			if (action is ThermostatAction)
			{
				TextView textView = new TextView(Context);
				textView.SetBackgroundDrawable(Context.Resources.GetDrawable(Resource.Drawable.smart_rule_thermo_bg));
				textView.Gravity = GravityFlags.Center;
				textView.SetTextColor(Context.Resources.GetColor(Resource.Color.theme_color_lightText));
				textView.Typeface = Typeface.Create(Typeface.Default, global::Android.Graphics.TypefaceStyle.Bold);
				textView.SetPadding(0, 0, 0, (int)(Context.Resources.DisplayMetrics.Density * 3));
				return textView;
			}
			else if (action is BlindsAction)
			{
				ImageView img = new ImageView(Context);
				img.SetBackgroundDrawable(Context.Resources.GetDrawable(Resource.Drawable.smart_rule_shading_bg));
				img.SetImageResource(Resource.Drawable.smart_rule_shading_l);
				var paddingSize = Context.Resources.DisplayMetrics.Density;
				img.SetPadding((int)(6 * paddingSize), (int)(4 * paddingSize), (int)(6 * paddingSize), (int)(4 * paddingSize));
				return img;
			}
			else if (action is PushButtonAction || action is SwitchAction || action is DimmerAction || action is HueAction)
			{
				ImageView img = new ImageView(Context);
				img.SetImageResource((action is PushButtonAction) ? Resource.Drawable.smart_rule_pushbutton_on :
					((action is DimmerAction) ? Resource.Drawable.smart_rule_dimmer_on : ((action is HueAction) ? Resource.Drawable.smart_rule_hue_on : Resource.Drawable.smart_rule_switch_on)));
				return img;
			}
			return null;
		}

		private void UpdateView(View v)
		{
			BaseAction action = ((JavaObjectWrapper<BaseAction>)v.Tag).Value;
			if (action is ThermostatAction)
			{
				var ta = action as ThermostatAction;
				var tv = v as TextView;
				(v as TextView).Text = ta.DesiredTemperature.ToString();
				// Whole temperatures show at 16sp and fractional ones at 13sp, e.g. 21 versus
				// 21.5, so the longer text fits.
				tv.SetTextSize(ComplexUnitType.Sp, ta.DesiredTemperature == (int)ta.DesiredTemperature ? 16 : 13);
				return;
			}
			else if (action is BlindsAction)
			{
				var ba = action as BlindsAction;

				ImageView imageView = v as ImageView;
				// Slope is scaled by 100 and position by 10000, the drawable level range, e.g.
				// position 0.25 gives 2500; a missing slope or level action shows as 100 or 10000.
				int slope = ba.SlopeAction == BlindsAction.SlopeActionType.NA || ba.SlopeAction == BlindsAction.SlopeActionType.NoAction ?
					100 : (int)Math.Round(ba.Slope * 100);
				int level = ba.LevelAction == BlindsAction.LevelActionType.NoAction ? 10000 : (int)Math.Round(ba.Position * 10000);

				imageView.SetImageLevel(slope);

				// The image level set from the slope selects the drawable; Current then receives
				// the position as its own level.
				imageView.JumpDrawablesToCurrentState();
				var drawable = imageView.Drawable.Current;
				if (drawable != null)
					drawable.SetLevel(level);
			}
			else if (action is SwitchAction)
			{
				// Other action types keep the icon GetView chose.
				var sa = action as SwitchAction;
				(v as ImageView).SetImageResource(sa.ActionType == SwitchAction.SwitchActionType.On ? Resource.Drawable.smart_rule_switch_on :
					sa.ActionType == SwitchAction.SwitchActionType.Off ? Resource.Drawable.smart_rule_switch_off : Resource.Drawable.smart_rule_switch_toggle);
			}
		}

		/// <summary>
		/// Compares rows child by child in view order: same count, then same minute and
		/// ActionEquals at each position, so the same entries in a different order count as
		/// different.
		/// </summary>
		private bool AreDaysEqual(int idDay1, int idDay2)
		{
			var dsv1 = FindViewById<DailyScheduleView>(idDay1);
			var dsv2 = FindViewById<DailyScheduleView>(idDay2);

			if (dsv1.ChildCount != dsv2.ChildCount)
				return false;

			for (int i = 0; i < dsv1.ChildCount; i++)
			{
				var v1 = dsv1.GetChildAt(i);
				var v2 = dsv2.GetChildAt(i);

				if (((DailyScheduleView.LayoutParams)v1.LayoutParameters).minute != ((DailyScheduleView.LayoutParams)v2.LayoutParameters).minute)
					return false;
				if (!((JavaObjectWrapper<BaseAction>)(v1.Tag)).Value.ActionEquals(((JavaObjectWrapper<BaseAction>)(v2.Tag)).Value))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Day 1 is the source for every other day in SingleDay, and for days 2–5 in
		/// WorkdaysWeekends, where day 6 feeds day 7; Hourly copies nothing.
		/// </summary>
		private void CopyEntries()
		{
			if (smartRule.InputMode == WeekScheduleInputMode.SingleDay)
			{
				var container1 = FindViewById<DailyScheduleView>(Resource.Id.smart_rule_dso1);
				CopyEntries(container1, FindViewById<DailyScheduleView>(Resource.Id.smart_rule_dso2));
				CopyEntries(container1, FindViewById<DailyScheduleView>(Resource.Id.smart_rule_dso3));
				CopyEntries(container1, FindViewById<DailyScheduleView>(Resource.Id.smart_rule_dso4));
				CopyEntries(container1, FindViewById<DailyScheduleView>(Resource.Id.smart_rule_dso5));
				CopyEntries(container1, FindViewById<DailyScheduleView>(Resource.Id.smart_rule_dso6));
				CopyEntries(container1, FindViewById<DailyScheduleView>(Resource.Id.smart_rule_dso7));
			}
			else if (smartRule.InputMode == WeekScheduleInputMode.WorkdaysWeekends)
			{
				var container1 = FindViewById<DailyScheduleView>(Resource.Id.smart_rule_dso1);
				var container2 = FindViewById<DailyScheduleView>(Resource.Id.smart_rule_dso6);
				CopyEntries(container1, FindViewById<DailyScheduleView>(Resource.Id.smart_rule_dso2));
				CopyEntries(container1, FindViewById<DailyScheduleView>(Resource.Id.smart_rule_dso3));
				CopyEntries(container1, FindViewById<DailyScheduleView>(Resource.Id.smart_rule_dso4));
				CopyEntries(container1, FindViewById<DailyScheduleView>(Resource.Id.smart_rule_dso5));
				CopyEntries(container2, FindViewById<DailyScheduleView>(Resource.Id.smart_rule_dso7));
			}
		}

		/// <summary>
		/// Reuses target views by position, creates missing ones and trims extras, so the target
		/// ends with the source's count and minutes.
		/// </summary>
		private void CopyEntries(DailyScheduleView dsvFrom, DailyScheduleView dsvTo)
		{
			for (int i = 0; i < dsvFrom.ChildCount; i++)
			{
				var src = dsvFrom.GetChildAt(i);
				var ba = ((JavaObjectWrapper<BaseAction>)src.Tag).Value;

				var dest = (i < dsvTo.ChildCount) ? dsvTo.GetChildAt(i) : null;
				if (dest == null)
				{
					dest = GetView(ba as BaseAction);
					dest.LayoutParameters = new DailyScheduleView.LayoutParams(src.LayoutParameters);
					dsvTo.AddView(dest);
				}
				dest.LayoutParameters = new DailyScheduleView.LayoutParams(src.LayoutParameters);
				// The tag wrapper is shared, not copied, so both rows hold the same action object,
				// which UpdateSmartRule then stores once.
				dest.Tag = src.Tag;
				UpdateView(dest);
			}

			if (dsvFrom.ChildCount < dsvTo.ChildCount)
				dsvTo.RemoveViews(dsvFrom.ChildCount, dsvTo.ChildCount - dsvFrom.ChildCount);
		}

		private void SetDirty()
		{
			(Context as SmartRuleActivity).SmartRuleDirty = true;
		}

		/// <summary>
		/// Rebuilds the trigger from the rows: Minutes is cleared and refilled with d*1440 +
		/// minute, e.g. day index 1 at 390 gives 1830, the key the constructor reads back. IndexOf
		/// deduplicates actions so rows sharing one (see CopyEntries) share one index.
		/// </summary>
		public void UpdateSmartRule(Trigger sr)
		{
			var thc = global::TorsaRex.Commons.Storage.GetTorsaRexClock();
			// Adds the clock device to the trigger's inputs once.
			if (thc != null && !smartRule.InputDeviceIDs.Contains(thc.ID))
				smartRule.InputDeviceIDs.Add(thc.ID);

			smartRule.Minutes.Clear();
			smartRule.Actions.ChildActions.Clear();

			for (int d = 0; d < 7; d++)
			{
				var dsv = FindViewById<DailyScheduleView>(Resource.Id.smart_rule_dso1 + d);
				for (int i = 0; i < dsv.ChildCount; i++)
				{
					var ba = ((JavaObjectWrapper<BaseAction>)dsv.GetChildAt(i).Tag).Value;

					int index = smartRule.Actions.ChildActions.IndexOf(ba);
					if (index == -1)
					{
						// Only first-seen actions are retargeted at the current output devices
						// before being appended.
						ba.OutputDeviceIDs.Clear();
						foreach (var id in outputDevices)
						{
							ba.OutputDeviceIDs.Add(id);
						}

						smartRule.Actions.ChildActions.Add(ba);
						index = smartRule.Actions.ChildActions.Count - 1;
					}

					smartRule.Minutes[d * 24 * 60 + ((DailyScheduleView.LayoutParams)dsv.GetChildAt(i).LayoutParameters).minute] = index;
				}
			}
		}

		public void OnDeviceListResult(DeviceListActivity.ResultList e)
		{
		}

		public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e)
		{
		}
	}
}
