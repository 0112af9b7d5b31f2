/*
 * Edits a sun event trigger through two seek bars and two action lists. The bars pick sunrise and
 * sunset offsets from a fixed table of 23 steps between -6 h and +6 h. Each bar move writes the
 * offset straight into the trigger, refreshes the displayed next sunrise and sunset times, and
 * marks the hosting SmartRuleActivity dirty. Action edits made through dialogs also mark it dirty.
 * New actions come from the device picker, and the request tag tells OnDeviceListResult which list
 * to fill. UpdateSmartRule makes sure the clock device is listed as an input of the trigger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    /// <summary>
    /// SetDirty reads Context as a SmartRuleActivity, and the dialogs and the picker cast Context
    /// to Activity.
    /// </summary>
    public class SmartRuleDetailSunEvent : FrameLayout, SmartRuleActivity.ISmartRuleUpdater
    {
        /// <summary>
        /// These are the request tags sent to the device picker and compared in OnDeviceListResult
        /// to choose the sunrise or sunset list.
        /// </summary>
        private const string KeySunrise = "KeySunrise";
        private const string KeySunset = "KeySunset";

        private SunEventTrigger smartRule;
        private ActionListView sunriseActionsList;
        private ActionListView sunsetActionsList;

        private TextView sunriseAdjustInfo;
        private TextView sunsetAdjustInfo;
        private SeekBar seekSunrise;
        private SeekBar seekSunset;
        private TextView sunriseInfo;
        private TextView sunsetInfo;

        public SmartRuleDetailSunEvent(Context c, SunEventTrigger smartRule)
            : base(c)
        {
            this.smartRule = smartRule;
            this.Initialize();
        }

        /// <summary>
        /// The offsets are sorted ascending with TimeSpan.Zero at index 11, and each seek bar's
        /// progress is an index into this array.
        /// </summary>
        static readonly TimeSpan[] AdjustmentMap = new[]
        {
            TimeSpan.FromHours(-6),
            TimeSpan.FromHours(-5),
            TimeSpan.FromHours(-4),
            TimeSpan.FromHours(-3),
            TimeSpan.FromHours(-2.5),
            TimeSpan.FromHours(-2),
            TimeSpan.FromHours(-1.5),
            TimeSpan.FromHours(-1),
            TimeSpan.FromMinutes(-45),
            TimeSpan.FromMinutes(-30),
            TimeSpan.FromMinutes(-15),
            TimeSpan.Zero,
            TimeSpan.FromMinutes(15),
            TimeSpan.FromMinutes(30),
            TimeSpan.FromMinutes(45),
            TimeSpan.FromHours(1),
            TimeSpan.FromHours(1.5),
            TimeSpan.FromHours(2),
            TimeSpan.FromHours(2.5),
            TimeSpan.FromHours(3),
            TimeSpan.FromHours(4),
            TimeSpan.FromHours(5),
            TimeSpan.FromHours(6)
        };

        private void Initialize()
        {
            // Inflating with attachToRoot true lets FindViewById on this view find the layout's
            // children.
            LayoutInflater.From(Context).Inflate(Resource.Layout.SmartRuleDetailSunEvent, this, true);

            sunriseInfo = FindViewById<TextView>(Resource.Id.sunriseEvent);
            sunsetInfo = FindViewById<TextView>(Resource.Id.sunsetEvent);

            UpdateSunEventTimes();

            ViewHelper.SetupSmartRuleSeekbar(
                this,
                out sunsetAdjustInfo,
                out seekSunset,
                Resource.Id.seekbarForSunsetAdjust,
                Resource.String.sunEvents_sunsetAdjustText);

            ViewHelper.SetupSmartRuleSeekbar(
                this,
                out sunriseAdjustInfo,
                out seekSunrise,
                Resource.Id.seekbarForSunriseAdjust,
                Resource.String.sunEvents_sunriseAdjustText);

            // (23 - 1) / 2 = 11, which is the index of TimeSpan.Zero in the symmetric table.
            var adjustZeroIndex = (AdjustmentMap.Length - 1) / 2;

            // Takes the first step not below the stored offset, so an offset between steps rounds
            // up: 20 min maps to index 13 (30 min). An offset above +6 h finds nothing and gives
            // -1.
            var indexSunrise = Array.FindIndex(
                AdjustmentMap,
                t => t >= smartRule.SunriseAdjustment);

            var indexSunset = Array.FindIndex(
                AdjustmentMap,
                t => t >= smartRule.SunsetAdjustment);

            seekSunrise.Max
                = seekSunset.Max
                = AdjustmentMap.Length - 1;

            // Progress is set before the ProgressChanged handlers are attached, so this initial
            // positioning neither rewrites the offsets nor marks the rule dirty. A result of -1
            // shows the zero step.
            seekSunrise.Progress = indexSunrise < 0
                ? adjustZeroIndex
                : indexSunrise;

            seekSunset.Progress = indexSunset < 0
                ? adjustZeroIndex
                : indexSunset;

            seekSunrise.ProgressChanged += (s, e) =>
                {
                    // Moving the bar snaps the trigger's offset to the table value.
                    smartRule.SunriseAdjustment = AdjustmentMap[e.Progress];

                    sunriseAdjustInfo.Text = GetDurationString(
                        smartRule.SunriseAdjustment);

                    UpdateSunEventTimes();
                    SetDirty();
                };

            seekSunset.ProgressChanged += (s, e) =>
                {
                    smartRule.SunsetAdjustment = AdjustmentMap[e.Progress];

                    sunsetAdjustInfo.Text = GetDurationString(
                        smartRule.SunsetAdjustment);

                    UpdateSunEventTimes();
                    SetDirty();
                };

            // The labels show the stored offsets, which can differ from the snapped bar position.
            sunriseAdjustInfo.Text = GetDurationString(smartRule.SunriseAdjustment);
            sunsetAdjustInfo.Text = GetDurationString(smartRule.SunsetAdjustment);

            // Both lists share the same handlers, which tell them apart by sender.
            this.sunriseActionsList = new ActionListView(Context, smartRule.SunriseActions);
            this.sunriseActionsList.ActionClick += this.actionsList_ActionClick;
            this.sunriseActionsList.AddClick += this.actionsList_AddClick;

            this.sunsetActionsList = new ActionListView(Context, smartRule.SunsetActions);
            this.sunsetActionsList.ActionClick += this.actionsList_ActionClick;
            this.sunsetActionsList.AddClick += this.actionsList_AddClick;

            var sunriseRoot = this.FindViewById(Resource.Id.layoutSunriseActions);
            var sunsetRoot = this.FindViewById(Resource.Id.layoutSunsetActions);

            var rootParent1 = (ViewGroup)sunriseRoot.Parent;

            // Each list is added after its placeholder's index. The sunset index is computed after
            // the sunrise list is added, so it reflects that insertion.
            rootParent1.AddView(this.sunriseActionsList, rootParent1.IndexOfChild(sunriseRoot) + 1, new FrameLayout.LayoutParams(-1, -2));
            rootParent1.AddView(this.sunsetActionsList, rootParent1.IndexOfChild(sunsetRoot) + 1, new FrameLayout.LayoutParams(-1, -2));
        }

        /// <summary>
        /// Gets the next adjusted sunrise and sunset for the installation location and converts
        /// both to local time. Each is labelled today, tomorrow or a short date, relative to the
        /// current local date.
        /// </summary>
        private void UpdateSunEventTimes()
        {
            // may use today or tomorrow

            var d = DateTime.Now.Date;
            var season = Storage.InstallationLocation;
            DateTime sunriseTime, sunsetTime;
            smartRule.GetNextAdjustedTimes(season, out sunriseTime, out sunsetTime);

            // ToLocalTime treats values of Utc or Unspecified kind as UTC, and the date checks
            // below compare local dates.
            var sunriseCorrectedLoc = sunriseTime.ToLocalTime();
            var sunsetCorrectedLoc = sunsetTime.ToLocalTime();

            var strRise = sunriseCorrectedLoc.Date == d
                ? Context.GetString(Resource.String.sunEvents_today)
                : sunriseCorrectedLoc.Date == d.AddDays(1)
                    ? Context.GetString(Resource.String.sunEvents_tomorrow)
                    : sunriseCorrectedLoc.ToShortDateString();

            var strSet = sunsetCorrectedLoc.Date == d
                ? Context.GetString(Resource.String.sunEvents_today)
                : sunsetCorrectedLoc.Date == d.AddDays(1)
                    ? Context.GetString(Resource.String.sunEvents_tomorrow)
                    : sunsetCorrectedLoc.ToShortDateString();

            this.sunriseInfo.Text = Context.GetString(
                Resource.String.sunEvents_sunriseAt,
                strRise,
                sunriseCorrectedLoc.ToShortTimeString());

            this.sunsetInfo.Text = Context.GetString(
                Resource.String.sunEvents_sunsetAt,
                strSet,
                sunsetCorrectedLoc.ToShortTimeString());
        }

        /// <summary>
        /// TimeSpan custom formats carry no sign, so the sign is added by hand: -1.5 h gives
        /// "-1:30", +15 min gives "+0:15" and zero gives "0:00".
        /// </summary>
        private static string GetDurationString(TimeSpan adjustment)
        {
            return (adjustment > TimeSpan.Zero
                ? "+"
                : adjustment < TimeSpan.Zero
                    ? "-"
                    : string.Empty)
                + adjustment.ToString("h\\:mm");
        }

        /// <summary>
        /// The tag is KeySunrise for the sunrise list and KeySunset for any other sender, and
        /// request code 10000 goes to the hosting activity.
        /// </summary>
        private void actionsList_AddClick(object sender, EventArgs e)
        {
            var intent = DeviceListActivity.NewInstance(
                    this.Context,
                    sender == this.sunriseActionsList ? KeySunrise : KeySunset,
                    DeviceListActivity.Behaviour.PickSingleInterface,
                    null,
                    SmartRuleActivity.SupportedActionTypes.Select(t => t.Name).ToArray());

            ((Activity)this.Context).StartActivityForResult(intent, 10000);
        }

        /// <summary>
        /// Replaces the edited action at its old index or removes it, and marks the rule dirty
        /// either way.
        /// </summary>
        private void actionsList_ActionClick(object sender, ActionListView.ActionEventArgs e)
        {
            var dlg = ActionPicker.GetActionEditDialog(e.Action, false);
            if (dlg != null)
            {
                dlg.OK += (a, b) =>
                    {
                        var actions = ((ActionListView)sender).Actions;
                        var i = actions.IndexOf(e.Action);
                        actions.Remove(e.Action);
                        actions.Insert(i, dlg.Action);
                        ((ActionListView)sender).NotifyDataSetChanged();
                        this.SetDirty();
                    };

                dlg.Remove += (a, b) =>
                    {
                        ((ActionListView)sender).Actions.Remove(e.Action);
                        ((ActionListView)sender).NotifyDataSetChanged();
                        this.SetDirty();
                    };

                dlg.Show((Activity)this.Context);
            }
        }

        /// <summary>
        /// Flags the hosting activity that the trigger has unsaved changes.
        /// </summary>
        private void SetDirty()
        {
            var smartRuleActivity = this.Context as SmartRuleActivity;
            smartRuleActivity.SmartRuleDirty = true;
        }

        // ######################################## ISmartRuleUpdater implementation

        public void UpdateSmartRule(Trigger smartR)
        {
            // The Contains check keeps the clock ID in the inputs at most once, however often this
            // runs.
            var clock = Storage.GetTorsaRexClock();
            if (!this.smartRule.InputDeviceIDs.Contains(clock.ID))
            {
                this.smartRule.InputDeviceIDs.Add(clock.ID);
            }
        }

        public void OnDeviceListResult(DeviceListActivity.ResultList e)
        {
            // Any tag other than KeySunrise selects the sunset list, and the switch ignores tags
            // that are neither key.
            var list = e.RequestTag == KeySunrise ? this.sunriseActionsList : this.sunsetActionsList;

            switch (e.RequestTag)
            {
                case KeySunset:
                case KeySunrise:
                    var dlg2 = ActionPicker.GetActionEditDialog(e.Interface, e.SelectedDevices);
                    if (dlg2 != null)
                    {
                        dlg2.OK += (a, b) =>
                        {
                            // Adds one cloned action per selected device, each with that device's
                            // ID added to its outputs.
                            foreach (var id in e.SelectedDevices)
                            {
                                var action = dlg2.Action.CloneAction();
                                action.OutputDeviceIDs.Add(id);
                                list.Actions.Add(action);
                            }

                            list.NotifyDataSetChanged();
                            this.SetDirty();
                        };

                        dlg2.Show((Activity)this.Context);
                    }
                    break;
            }
        }

        public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e)
        {
        }
    }
}
