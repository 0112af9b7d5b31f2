/*
 * Shows and edits an OpenBlindsOnSensorTrigger, made of a list of sensors, a list of blinds and an
 * optional roll-down delay picked on a seek bar from a fixed table of steps. Initialize may seed
 * the blinds with the activity's active device, then syncs the controls with the trigger and lists
 * the stored devices. The add buttons open a device picker; OnDeviceListResult adds the picked
 * devices to both the screen and the trigger. The remove callbacks take their IDs back off the
 * trigger, and every change flags the hosting activity dirty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Widget;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;
using Android.Views;
using Android.Util;

namespace Com.TorsaRex.Android.Views.SmartRules
{
	public class SmartRuleDetailOpenBlindsOnSensor : LinearLayout, SmartRuleActivity.ISmartRuleUpdater
	{
		readonly OpenBlindsOnSensorTrigger smartRule;
		LinearLayout sensorsList;
		LinearLayout blindsList;

		TextView textDelay;
		SeekBar seekDelay;
		CheckBox checkDelay;

		static readonly Type[] SupportedBlindsTypes = new[]
		{
			typeof (Slide),
			typeof (global::TorsaRex.Core.Lib.Model.Blinds),
			typeof (AdvancedBlinds)
		};

		static readonly Type[] SupportedSensorTypes =
		{
			typeof (GenericSensor)
		};

		/// <summary>
		/// The seek bar position indexes this table: 17 steps, from 1 minute at position 0 to 12
		/// hours at position 16.
		/// </summary>
		static readonly TimeSpan[] DelayMap =
		{
			TimeSpan.FromMinutes(1),
			TimeSpan.FromMinutes(2),
			TimeSpan.FromMinutes(3),
			TimeSpan.FromMinutes(5),
			TimeSpan.FromMinutes(10),
			TimeSpan.FromMinutes(15),
			TimeSpan.FromMinutes(20),
			TimeSpan.FromMinutes(40),
			TimeSpan.FromHours(1),
			TimeSpan.FromHours(2),
			TimeSpan.FromHours(3),
			TimeSpan.FromHours(4),
			TimeSpan.FromHours(5),
			TimeSpan.FromHours(6),
			TimeSpan.FromHours(8),
			TimeSpan.FromHours(10),
			TimeSpan.FromHours(12)
		};

		const string KeyAddBlinds = "KeyAddBlinds";
		const string KeyAddSensor = "KeyAddSensor";

		public SmartRuleDetailOpenBlindsOnSensor(Context context, OpenBlindsOnSensorTrigger smartRule) : base(context)
		{
			this.smartRule = smartRule;
			Initialize();
		}

		void Initialize()
		{

			// A rule with no blinds yet is pre-filled with the activity's active device when that
			// device implements a supported blinds type, and counts as changed right away.
			if (!smartRule.BlindsIds.Any())
			{
				Device activeDevice = ((SmartRuleActivity) Context).ActiveDevice;
				if (activeDevice != null && SupportedBlindsTypes.Any(activeDevice.IsInterface))
				{
					smartRule.BlindsIds.Add(activeDevice.ID);
					SetDirty();
				}
			}

			var inflater = LayoutInflater.From(Context);
			inflater.Inflate(Resource.Layout.smartRuleDetailSensorsBlinds, this, true);

			sensorsList = FindViewById<LinearLayout>(Resource.Id.sensorsList);
			blindsList = FindViewById<LinearLayout>(Resource.Id.blindsList);
			textDelay = FindViewById<TextView>(Resource.Id.delayProgress);
			seekDelay = FindViewById<SeekBar>(Resource.Id.delaySeek);
			checkDelay = FindViewById<CheckBox>(Resource.Id.hasTimeLimit);

			// Picks the first step at or above the stored delay. A stored 7 minutes selects the
			// 10-minute step at index 4, while the text still shows 0:07. A delay beyond 12 hours
			// gives -1 and falls back to position 0.
			int delayProgress = Array.FindIndex(DelayMap, t => t >= smartRule.RolldownDelay);

			seekDelay.Max = DelayMap.Length - 1;
			seekDelay.Progress = delayProgress < 0 ? 0 : delayProgress;
			checkDelay.Checked = smartRule.HasRolldownDelay;
			textDelay.Text = GetDurationString(smartRule.RolldownDelay);
			seekDelay.Enabled = smartRule.HasRolldownDelay;

			// Subscribed only after the initial Progress is set, so loading the view does not
			// overwrite RolldownDelay or mark the rule dirty.
			seekDelay.ProgressChanged += (s, e) =>
			{
				smartRule.RolldownDelay = DelayMap[e.Progress];
				textDelay.Text = GetDurationString(smartRule.RolldownDelay);
				SetDirty();
			};
			checkDelay.CheckedChange += (sender, e) =>
			{
				smartRule.HasRolldownDelay = e.IsChecked;
				seekDelay.Enabled = e.IsChecked;
				SetDirty();
			};
			FindViewById(Resource.Id.addSensor).Click += (sender, args) => addDevice_Click(sensorsList);
			FindViewById(Resource.Id.addBlinds).Click += (sender, args) => addDevice_Click(blindsList);

			// IDs that no longer resolve, or whose device is not a GenericSensor, are not shown
			// but stay in the trigger.
			var sensors = smartRule.InputDeviceIDs.Select(id => Storage.GetDevice(Storage.InstallationID, id)).Where(d => d != null && SupportedSensorTypes.Any(d.IsInterface));
			foreach (Device dev in sensors)
			{
				AddDevice(inflater, dev, sensorsList);
			}
			var blinds = smartRule.BlindsIds.Select(id => Storage.GetDevice(Storage.InstallationID, id)).Where(d => d != null && SupportedBlindsTypes.Any(d.IsInterface));
			foreach (Device dev in blinds)
			{
				AddDevice(inflater, dev, blindsList);
			}
		}

		void addDevice_Click(LinearLayout list)
		{
			var interfaces = list == sensorsList ? SupportedSensorTypes : SupportedBlindsTypes;
			// The IDs already in the chosen list are passed to the picker together with its
			// behaviour flags.
			var selectedDevices = list == sensorsList ? smartRule.InputDeviceIDs.AsEnumerable() : smartRule.BlindsIds;
			Intent intent = DeviceListActivity.NewInstance(Context, list == sensorsList
																  ? KeyAddSensor
																  : KeyAddBlinds, DeviceListActivity.Behaviour.DisableOtherInterfaces | DeviceListActivity.Behaviour.CloseOnFirstClick | DeviceListActivity.Behaviour.CheckDisabledIds, selectedDevices, null, interfaces.Select(t => t.Name).ToArray());
			((Activity) Context).StartActivityForResult(intent, 10000);
		}

		private void AddDevice(LayoutInflater inflater, Device dev, LinearLayout list)
		{
			ViewHelper.AddDeviceToLayout(list, inflater, dev, delegate
			{
				if (list == sensorsList)
				{
					// Only the trigger is changed here; the callback does not touch the other
					// list.
					smartRule.InputDeviceIDs.Remove(dev.ID);
				}
				else
				{
					smartRule.BlindsIds.Remove(dev.ID);
				}
				SetDirty();
			});
		}

		static string GetDurationString(TimeSpan adjustment)
		{
			// Total whole hours and zero-padded minutes, so 90 minutes becomes "1:30" and 12 hours
			// becomes "12:00".
			return String.Format("{0}:{1:00}", (int) adjustment.TotalHours, adjustment.Minutes);
		}

		protected void SetDirty()
		{
			(Context as SmartRuleActivity).SmartRuleDirty = true;
		}

		/// <summary>
		/// This works on the trigger passed in, not the field. It adds the clock device's ID to its
		/// inputs once, and the Contains check stops repeats on later calls.
		/// </summary>
		public void UpdateSmartRule(Trigger smartRule)
		{
			Device torsaRexClock = Storage.GetTorsaRexClock();
			if (!smartRule.InputDeviceIDs.Contains(torsaRexClock.ID))
			{
				smartRule.InputDeviceIDs.Add(torsaRexClock.ID);
			}
		}

		public void OnDeviceListResult(DeviceListActivity.ResultList e)
		{
			// Any tag other than KeyAddSensor maps to the blinds list, but the check below ignores
			// unrelated tags.
			LinearLayout layout = e.RequestTag == KeyAddSensor ? sensorsList : blindsList;
			string requestTag = e.RequestTag;
			if (requestTag == KeyAddBlinds || requestTag == KeyAddSensor)
			{
				// An empty selection returns without changing anything or marking the rule dirty.
				if (e.SelectedDevices.Length == 0) return;

                // Selected IDs that don't resolve to a stored device are dropped.
                var devices = e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)).Where(dev => dev != null);

                LayoutInflater inflater = LayoutInflater.From(Context);
                foreach (var dev in devices)
                {
                    AddDevice(inflater, dev, layout);
                    if (layout == sensorsList)
                    {
	                    smartRule.InputDeviceIDs.Add(dev.ID);
                    }
                    else
                    {
                        smartRule.BlindsIds.Add(dev.ID);
                    }
                }

                SetDirty();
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
