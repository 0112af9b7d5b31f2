/*
 * Binds a presence-simulation trigger to an inflated settings layout inside its hosting
 * SmartRuleActivity. Initialize loads the rule into the controls. Device additions, removals and
 * intensity are written into the rule at once. The away checkbox, time range and sunset checkbox
 * are copied back only when UpdateSmartRule runs. Every edit sets the activity's dirty flag, and
 * picked devices arrive through OnDeviceListResult, matched by request tag.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;
using System.Linq;
using Android.Support.V7.App;
using Switch = TorsaRex.Core.Lib.Model.Switch;

namespace Com.TorsaRex.Android.Views.SmartRules
{
	/// <summary>
	/// Settings dialog triggers of presence simulation smart rule.
	/// </summary>
	public class SmartRuleDetailPresenceSimulation : FrameLayout, SmartRuleActivity.ISmartRuleUpdater
	{
		/// <summary>
		/// Request tags that tell OnDeviceListResult which picker a result belongs to, since both
		/// pickers use the same request code 10000.
		/// </summary>
		const string KeyAddLight = "KeyAddLight";
		const string KeyAddBlinds = "KeyAddBlinds";

		PresenceSimulationTrigger smartRule;

		RangeSeekBar rangeSeek;
		LinearLayout lightsList;
		LinearLayout blindsList;
		CheckBox checkAway;

		public SmartRuleDetailPresenceSimulation (Context context, PresenceSimulationTrigger smartRule) : base (context)
		{
			this.smartRule = smartRule;
			Initialize ();
		}

		protected void Initialize ()
		{
			LayoutInflater.From (Context).Inflate (Resource.Layout.SmartRuleDetailPresenceSimulationSettings, this, true);

			// The context is cast to SmartRuleActivity here and in SetDirty, so this view must be
			// created with that activity as its context or the cast throws.
			var currentDevice = ( (SmartRuleActivity)Context ).ActiveDevice;

			// A rule with no devices yet is seeded with the activity's active device, which counts
			// as a change.
			if (currentDevice != null && smartRule.DeviceIDs.Count == 0)
			{
				smartRule.DeviceIDs.Add (currentDevice.ID);
				SetDirty ();
			}

			rangeSeek = FindViewById<RangeSeekBar> (Resource.Id.smartRuleDetailPresence_range);

			lightsList = FindViewById<LinearLayout> (Resource.Id.smartRuleDetailPresence_lights);
			blindsList = FindViewById<LinearLayout> (Resource.Id.smartRuleDetailPresence_blinds);

			checkAway = FindViewById<CheckBox> (Resource.Id.smartRuleDetailPresence_checkAway);
			// With no away-mode device the checkbox keeps its layout default, and UpdateSmartRule
			// skips it too.
			var away = Storage.GetAwayMode ();
			if (away != null)
				checkAway.Checked = smartRule.InputDeviceIDs.Contains (away.ID);

			checkAway.CheckedChange += (s, e) => SetDirty ();

			rangeSeek.NotifyWhileDragging = true;
			// The seek bar works in 15-minute steps: a wake-up time of 07:30 is 450 minutes, so
			// step 30; integer division drops the remainder, so 07:40 also lands on step 30 and is
			// saved back as 07:30.
			rangeSeek.SelectedMinValue = (int)( smartRule.WakeUpTime.TotalMinutes ) / 15;
			rangeSeek.SelectedMaxValue = (int)( smartRule.SleepTime.TotalMinutes ) / 15;
			rangeSeek.RangeChanged += (sender, e) => {
				SetDirty ();
				UpdateRangeInfo (e.MinValue * 15, e.MaxValue * 15);
			};
			// Fills the time labels once so they show the rule's stored times before the first
			// drag.
			UpdateRangeInfo (rangeSeek.SelectedMinValue * 15, rangeSeek.SelectedMaxValue * 15);

			FindViewById (Resource.Id.smartRuleDetailPresence_actionsLightsAdd).Click += addLight_Click;
			// Both visible lists are built from the one DeviceIDs list filtered by interface; ids
			// whose device is missing or fits neither group stay in the rule but are not shown.
			foreach (var device in smartRule.DeviceIDs.Select (id => Storage.GetDevice (Storage.InstallationID, id)).Where (d => d != null && ( d.IsInterface (typeof (PushButton)) || d.IsInterface (typeof (Switch)) || d.IsInterface (typeof (Dimmer)) || d.IsInterface (typeof (HueBulb)) )))
				AddDevice (device, lightsList);

			FindViewById (Resource.Id.smartRuleDetailPresence_actionsBlindsAdd).Click += addBlinds_Click;
			foreach (var device in smartRule.DeviceIDs.Select (id => Storage.GetDevice (Storage.InstallationID, id)).Where (d => d != null && ( d.IsInterface (typeof (Blinds)) || d.IsInterface (typeof (Slide)) || d.IsInterface(typeof(AdvancedBlinds)) )))
				AddDevice (device, blindsList);


			FindViewById<CheckBox> (Resource.Id.smartRuleDetailFragment_blindsDownAfterSunset).Checked = smartRule.BlindsDownAfterSunset;

			FindViewById (Resource.Id.smartRuleDetailPresence_intensityValue).Click += intensity_Click;
			UpdateIntensityInfo ();
		}

		/// <summary>
		/// Opens the picker for light-type interfaces, passing the current ids; the selection
		/// returns through OnDeviceListResult under KeyAddLight.
		/// </summary>
		void addLight_Click (object sender, EventArgs e)
		{
			var intent = DeviceListActivity.NewInstance (
				Context,
				KeyAddLight,
				DeviceListActivity.Behaviour.None,
				smartRule.DeviceIDs,
				typeof (PushButton).Name,
				typeof (Switch).Name,
				typeof (Dimmer).Name,
				typeof (HueBulb).Name);

			( (Activity)Context ).StartActivityForResult (intent, 10000);
		}

		void addBlinds_Click (object sender, EventArgs e)
		{
			var intent = DeviceListActivity.NewInstance (
				Context,
				KeyAddBlinds,
				DeviceListActivity.Behaviour.None,
				smartRule.DeviceIDs,
				typeof (Blinds).Name,
				typeof (Slide).Name,
				typeof (AdvancedBlinds).Name);

			( (Activity)Context ).StartActivityForResult (intent, 10000);
		}

		void AddDevice (Device dev, LinearLayout parent)
		{
			// The callback handed to ViewHelper removes the id from the shared DeviceIDs and marks
			// the rule dirty, whichever list shows the device.
			ViewHelper.AddDeviceToLayout (parent, LayoutInflater.From (Context), dev, (s, e) => {
				smartRule.DeviceIDs.Remove (dev.ID);
				SetDirty ();
			});
		}

		void UpdateIntensityInfo ()
		{
			// The intensity enum value is used as an index into the intensities string array, so
			// the enum order must match the array order.
			FindViewById<TextView> (Resource.Id.smartRuleDetailPresence_intensityValue).Text = Context.Resources.GetStringArray (Resource.Array.SmartRuleDetail_SimulationIntensities) [(int)smartRule.Intensity];
		}

		void intensity_Click (object sender, EventArgs args)
		{
			new global::Android.Support.V7.App.AlertDialog.Builder (Context)
				.SetTitle (Resource.String.SmartRuleDetail_SimulationIntensity)
				.SetItems (Resource.Array.SmartRuleDetail_SimulationIntensities, (s, e) => {
					// The tapped row index from the same array is cast back to the enum, the
					// reverse of UpdateIntensityInfo, and stored in the rule at once.
					smartRule.Intensity = (PresenceSimulationTrigger.SimulationIntensity)e.Which;
					UpdateIntensityInfo ();

					SetDirty ();
				})
				.Show ();
		}

		void UpdateRangeInfo (int minMinutes, int maxMinutes)
		{
			FindViewById<TextView> (Resource.Id.smartRuleDetailPresence_valueFrom).Text = string.Format ("{0:00}:{1:00}", minMinutes / 60, minMinutes % 60);
			FindViewById<TextView> (Resource.Id.smartRuleDetailPresence_valueDo).Text = string.Format ("{0:00}:{1:00}", maxMinutes / 60, maxMinutes % 60);
		}

		void SetDirty ()
		{
			( (SmartRuleActivity)Context ).SmartRuleDirty = true;
		}

		/// <summary>
		/// The away input is added or removed to match the checkbox without duplicates, the clock
		/// input is added if absent, and the time range and sunset flag overwrite the stored
		/// values. The sr argument is unused; the constructor's rule is the one updated.
		/// </summary>
		public virtual void UpdateSmartRule (Trigger sr)
		{
			var away = Storage.GetAwayMode ();
			if (away != null)
			{
				bool isThere = smartRule.InputDeviceIDs.Contains (away.ID);
				if (checkAway.Checked && !isThere)
					smartRule.InputDeviceIDs.Add (away.ID);
				else if (!checkAway.Checked && isThere)
					smartRule.InputDeviceIDs.Remove (away.ID);
			}

			var clock = Storage.GetTorsaRexClock ();
			if (!smartRule.InputDeviceIDs.Contains (clock.ID))
				smartRule.InputDeviceIDs.Add (clock.ID);

			smartRule.WakeUpTime = TimeSpan.FromMinutes (rangeSeek.SelectedMinValue * 15);
			smartRule.SleepTime = TimeSpan.FromMinutes (rangeSeek.SelectedMaxValue * 15);
			smartRule.BlindsDownAfterSunset = FindViewById<CheckBox> (Resource.Id.smartRuleDetailFragment_blindsDownAfterSunset).Checked;
		}

		public void OnDeviceListResult (DeviceListActivity.ResultList e)
		{
			var tag = e.RequestTag;

			if (tag == KeyAddLight)
			{
				if (e.SelectedDevices.Length == 0)
					return;

				// Each picked device gets a row and its id is appended to DeviceIDs, with one
				// dirty mark after the loop; an empty selection returns before anything changes.
				foreach (var device in e.SelectedDevices.Select (id => Storage.GetDevice (Storage.InstallationID, id)))
				{
					AddDevice (device, lightsList);
					smartRule.DeviceIDs.Add (device.ID);
				}

				SetDirty ();
			}
			else if (tag == KeyAddBlinds)
			{
				if (e.SelectedDevices.Length == 0)
					return;

				foreach (var device in e.SelectedDevices.Select (id => Storage.GetDevice (Storage.InstallationID, id)))
				{
					AddDevice (device, blindsList);
					smartRule.DeviceIDs.Add (device.ID);
				}

				SetDirty ();
			}
		}

		public void OnAlarmPhaseResult (PhaseActivity.ResultPhase e)
		{
		}
	}

}
