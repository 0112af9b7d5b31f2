/*
 * Binds a week-schedule trigger's zoom, input-mode and output-device settings to an inflated
 * layout. Radio clicks write zoom and mode straight into the rule, and the rule's InputModeChanged
 * event re-checks the mode radio that matches its InputMode. The output device list is the
 * caller's List<long>, changed in place on add or remove, so UpdateSmartRule has nothing to copy
 * back. New devices come from DeviceListActivity through OnDeviceListResult.
 */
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
using System;
using System.Linq;
using Android.Support.V7.App;

namespace Com.TorsaRex.Android.Views.SmartRules
{
	/// <summary>
	/// Settings dialog triggers of week schedule trigger smart rule.
	/// </summary>
	public class SmartRuleDetailScheduleSettings : FrameLayout, SmartRuleActivity.ISmartRuleUpdater
	{
		const string KeyAddDevice = "KeyAddDevice";

		readonly WeekScheduleTrigger smartRule;

		readonly RadioButton radioButton_zoomCondensed;
		readonly RadioButton radioButton_zoomMedium;
		readonly RadioButton radioButton_zoomDetailed;

		readonly RadioButton radioButton_modeFull;
		readonly RadioButton radioButton_modeWeekend;
		readonly RadioButton radioButton_modeSimple;

		/// <summary>
		/// Held by reference, not copied: additions and removals made here are seen by whoever
		/// passed the list in.
		/// </summary>
		readonly List<long> outputDevices;
		readonly LinearLayout deviceList;

		public SmartRuleDetailScheduleSettings (Context context, WeekScheduleTrigger smartRule, List<long> outputDevices) : base (context)
		{
			this.smartRule = smartRule;
			this.outputDevices = outputDevices;

			var inflater = LayoutInflater.From (Context);
			inflater.Inflate (Resource.Layout.SmartRuleDetailScheduleSettings, this, true);

			radioButton_zoomCondensed = FindViewById<RadioButton> (Resource.Id.smartRuleDetailSchedule_zoomCondensed);
			radioButton_zoomCondensed.Click += OnRadioZoomChanged;
			radioButton_zoomMedium = FindViewById<RadioButton> (Resource.Id.smartRuleDetailSchedule_zoomMedium);
			radioButton_zoomMedium.Click += OnRadioZoomChanged;
			radioButton_zoomDetailed = FindViewById<RadioButton> (Resource.Id.smartRuleDetailSchedule_zoomDetailed);
			radioButton_zoomDetailed.Click += OnRadioZoomChanged;

			radioButton_modeFull = FindViewById<RadioButton> (Resource.Id.smartRuleDetailSchedule_modeFull);
			radioButton_modeFull.Click += OnRadioModeChanged;
			radioButton_modeWeekend = FindViewById<RadioButton> (Resource.Id.smartRuleDetailSchedule_modeWeekend);
			radioButton_modeWeekend.Click += OnRadioModeChanged;
			radioButton_modeSimple = FindViewById<RadioButton> (Resource.Id.smartRuleDetailSchedule_modeSimple);
			radioButton_modeSimple.Click += OnRadioModeChanged;

			//init
			var checkedRadioButton = smartRule.InputZoom == WeekScheduleInputZoom.Condensed ? radioButton_zoomCondensed :
				smartRule.InputZoom == WeekScheduleInputZoom.Medium ? radioButton_zoomMedium :
				radioButton_zoomDetailed;
			checkedRadioButton.Checked = true;
			// Called directly once with a null sender so the mode radio matches the current
			// InputMode before the event subscription takes over.
			OnInputModeChanged (null, EventArgs.Empty);
			smartRule.InputModeChanged += OnInputModeChanged;

			// devices
			deviceList = FindViewById<LinearLayout> (Resource.Id.smartRuleDetailSchedule_devices);

			// Ids whose device cannot be found are left out of the view but stay in outputDevices.
			foreach (var device in outputDevices.Select (id => Storage.GetDevice (Storage.InstallationID, id)).Where (d => d != null))
				AddDevice (inflater, device);

			FindViewById (Resource.Id.smartRuleDetailSchedule_addDevice).Click += add_Click;
		}

		/// <summary>
		/// Returns the interface of the first output device that resolves, or null when the list is
		/// empty or none resolve.
		/// </summary>
		string GetCurrentInterface ()
		{
			return outputDevices
				.Select (id => Storage.GetDevice (Storage.InstallationID, id))
				.Where (d => d != null)
				.Select (d => d.Interface)
				.FirstOrDefault ();
		}

		void add_Click (object sender, EventArgs e)
		{
			var currentInterface = GetCurrentInterface ();
			var intent = DeviceListActivity.NewInstance (
				Context,
				KeyAddDevice,
				DeviceListActivity.Behaviour.PickSingleInterface,
				outputDevices,
				currentInterface != null ? new [] { currentInterface } : SmartRuleActivity.SupportedActionTypes.Select (t => t.Name).ToArray ());

			( (Activity)Context ).StartActivityForResult (intent, 10000);
		}

		void AddDevice (LayoutInflater inflater, Device dev)
		{
			// The callback handed to ViewHelper removes the id from the shared list and marks the
			// rule dirty.
			ViewHelper.AddDeviceToLayout (deviceList, inflater, dev, (s, e) => {
				outputDevices.Remove (dev.ID);
				SetDirty ();
			});


		}

		void SetDirty ()
		{
			( Context as SmartRuleActivity ).SmartRuleDirty = true;
		}

		void OnRadioZoomChanged (object sender, EventArgs e)
		{
			// Any sender other than the condensed or medium button maps to Detailed.
			smartRule.InputZoom = sender == radioButton_zoomCondensed ? WeekScheduleInputZoom.Condensed :
				sender == radioButton_zoomMedium ? WeekScheduleInputZoom.Medium :
				WeekScheduleInputZoom.Detailed;
		}

		void OnRadioModeChanged (object sender, EventArgs e)
		{
			// Any sender other than the full or weekend button maps to Simple.
			smartRule.InputMode = sender == radioButton_modeFull ? WeekScheduleInputMode.Full :
				sender == radioButton_modeWeekend ? WeekScheduleInputMode.WorkdaysWeekends :
				WeekScheduleInputMode.Simple;
		}

		void OnInputModeChanged (object sender, EventArgs e)
		{
			var checkedRadioButton = smartRule.InputMode == WeekScheduleInputMode.Full ? radioButton_modeFull :
				smartRule.InputMode == WeekScheduleInputMode.WorkdaysWeekends ? radioButton_modeWeekend :
				radioButton_modeSimple;
			checkedRadioButton.Checked = true;
		}

		/// <summary>
		/// Left empty because every setting in this view is written into the rule or the shared
		/// device list as soon as it changes.
		/// </summary>
		public void UpdateSmartRule (Trigger smartRule)
		{
		}

		public void OnDeviceListResult (DeviceListActivity.ResultList e)
		{
			var tag = e.RequestTag;

			if (tag == KeyAddDevice)
			{
				if (e.SelectedDevices.Length == 0)
					return;

				var inflater = LayoutInflater.From (Context);

				// Each picked id gets a row and is appended to outputDevices, with one dirty mark
				// after the loop; an empty selection changes nothing.
				foreach (var device in e.SelectedDevices.Select (id => Storage.GetDevice (Storage.InstallationID, id)))
				{
					AddDevice (inflater, device);
					outputDevices.Add (device.ID);
				}

				SetDirty ();
			}
		}

		public void OnAlarmPhaseResult (PhaseActivity.ResultPhase e)
		{
		}
	}

}
