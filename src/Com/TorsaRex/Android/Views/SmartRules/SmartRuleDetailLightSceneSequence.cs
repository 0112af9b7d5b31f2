/*
 * Builds the Android editor for a light scene sequence trigger. It shows two lists of push
 * buttons, "next" and "previous", plus a list of light scene actions, and it writes edits directly
 * into the trigger's collections. The constructor runs Initialize right away. Every picker starts
 * with request code 10000 and a tag, and OnDeviceListResult routes each result by that tag.
 * UpdateSmartRule leaves the trigger unchanged.
 */
using System;
using Android.Content;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using System.Linq;
using TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT.Actions;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;

namespace Com.TorsaRex.Android.Views.SmartRules
{
	public class SmartRuleDetailLightSceneSequence : global::Android.Widget.FrameLayout, SmartRuleActivity.ISmartRuleUpdater
	{
		const string KeyAddPrev = "KeyAddPrev";
		const string KeyAddNext = "KeyAddNext";
		const string KeyAddLight = "KeyAddLight";

		readonly LightSceneSequenceTrigger smartRule;

		ActionListView lightSceneActionsList;
		LinearLayout nextDeviceList, prevDeviceList;
		View addNextDevice, addPrevDevice;

		public SmartRuleDetailLightSceneSequence (global::Android.Content.Context c, LightSceneSequenceTrigger smartRule) : base (c)
		{
			this.smartRule = smartRule;
			this.Initialize();
		}

		private void Initialize()
		{
			// On a rule with no next buttons, the activity's active device is pre-added as a next
			// button when it is already one of the rule's inputs.
			if (this.smartRule.NextButtonIds.Count == 0)
			{
				var d = ((SmartRuleActivity)Context).ActiveDevice;
				if (d != null && smartRule.InputDeviceIDs.Contains(d.ID))
				{
					this.smartRule.NextButtonIds.Add(d.ID);
					this.smartRule.InputDeviceIDs.Add(d.ID);
					SetDirty();
				}
			}
			LayoutInflater inflater = LayoutInflater.From (Context);
			inflater.Inflate(Resource.Layout.detail_lightsceneseq, this, true);
			this.nextDeviceList = FindViewById<LinearLayout>(Resource.Id.button_next);
			this.prevDeviceList = FindViewById<LinearLayout>(Resource.Id.button_prev);
			this.addNextDevice = FindViewById(Resource.Id.add_button_next);
			this.addPrevDevice = FindViewById(Resource.Id.add_button_prev);

			addNextDevice.Click += this.addSensor_Click;
			// Both add buttons share one handler, and the sender decides whether the picker tag is
			// KeyAddNext or KeyAddPrev.
			addPrevDevice.Click += this.addSensor_Click;

			// Only IDs that resolve to stored push buttons get a row; any other IDs stay in the
			// lists but are not shown.
			foreach (var button in this.smartRule.NextButtonIds.Select(id => Storage.GetDevice(Storage.InstallationID, id)).Where(d => d != null && d.IsInterface(typeof(PushButton))))
				AddSensor(inflater, button, this.nextDeviceList);
			foreach (var button in this.smartRule.PrevButtonIds.Select(id => Storage.GetDevice(Storage.InstallationID, id)).Where(d => d != null && d.IsInterface(typeof(PushButton))))
				AddSensor(inflater, button, this.prevDeviceList);

			this.lightSceneActionsList = new ActionListView(base.Context, smartRule.LightSceneActions);
			this.lightSceneActionsList.ActionClick += actionsList_ActionClick;
			this.lightSceneActionsList.AddClick += actionsList_AddClick;
			
			var itemViewContainer = FindViewById(Resource.Id.light_scene_sequence);
			var parent = (ViewGroup)itemViewContainer.Parent;
			// Inserts the action list directly after the light_scene_sequence view within that
			// view's parent, filling the parent's width.
			parent.AddView(this.lightSceneActionsList, parent.IndexOfChild(itemViewContainer) + 1, 
				new FrameLayout.LayoutParams(FrameLayout.LayoutParams.MatchParent, FrameLayout.LayoutParams.WrapContent));
		}

		private void addSensor_Click(object sender, EventArgs e)
		{
			// Passes the rule's input and output IDs together and limits the picker to push
			// buttons.
			var i = DeviceListActivity.NewInstance(Context, sender == this.addNextDevice ? KeyAddNext : KeyAddPrev,
				DeviceListActivity.Behaviour.None, smartRule.InputDeviceIDs.Concat(smartRule.OutputDeviceIDs), typeof(PushButton).Name);
			((global::Android.App.Activity)Context).StartActivityForResult(i, 10000);
		}

		void AddSensor (LayoutInflater inflater, Device dev, LinearLayout list)
		{
			// Removal clears the device from both button lists and from the inputs, whichever list
			// it was shown in.
			ViewHelper.AddDeviceToLayout(list, inflater, dev, (s, e) => 
			{
				this.smartRule.NextButtonIds.Remove(dev.ID);
				this.smartRule.PrevButtonIds.Remove(dev.ID);
				this.smartRule.InputDeviceIDs.Remove(dev.ID);
				this.SetDirty();

			});
		}

		void actionsList_AddClick (object sender, EventArgs e)
		{
			// Uses DisableOtherInterfaces with the PushButton name, passing the output and input
			// IDs, and returns under KeyAddLight.
			var i = DeviceListActivity.NewInstance(Context, KeyAddLight, DeviceListActivity.Behaviour.DisableOtherInterfaces,
				this.smartRule.OutputDeviceIDs.Concat(this.smartRule.InputDeviceIDs), typeof(PushButton).Name);
			((global::Android.App.Activity)Context).StartActivityForResult(i, 10000);
		}

		void actionsList_ActionClick (object sender, ActionListView.ActionEventArgs e)
		{
			var dlg = ActionPicker.GetActionEditDialog(e.Action, false);
			if (dlg != null)
			{
				dlg.OK += (a, b) =>
				{
					// The edited action is replaced at its old index so the order is kept; for
					// example, an action at index 2 is removed and its edit is inserted at 2.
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
				dlg.Show((global::Android.App.Activity)Context);
			}
		}

		private void SetDirty()
		{
			((SmartRuleActivity)Context).SmartRuleDirty = true;
		}

		public void UpdateSmartRule(global::TorsaRex.Core.Lib.IFTTT.Triggers.Trigger smartRule)
		{
		}

		public void OnDeviceListResult(DeviceListActivity.ResultList e)
		{
			var tag = e.RequestTag;
			if (tag == KeyAddNext || tag == KeyAddPrev)
			{
				if (e.SelectedDevices.Length == 0)
					return;

				var inflater = LayoutInflater.From(Context);
				foreach (var d in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)))
				{
					if (d != null)
					{
						// The request tag decides the list, and in both cases the device is also
						// added to the inputs.
						if (e.RequestTag == KeyAddNext)
						{
							AddSensor(inflater, d, this.nextDeviceList);
							smartRule.NextButtonIds.Add(d.ID);
						}
						else
						{
							AddSensor(inflater, d, this.prevDeviceList);
							smartRule.PrevButtonIds.Add(d.ID);
						}
						smartRule.InputDeviceIDs.Add(d.ID);
					}
				}
				SetDirty();
			}
			else if (tag == KeyAddLight)
			{
				// One dialog edits a template action for the chosen interface. On OK, each
				// selected device gets its own clone with that device added as an output, so three
				// lamps yield three actions.
				var dlg = ActionPicker.GetActionEditDialog(e.Interface, e.SelectedDevices);
				if (dlg != null)
				{
					dlg.OK += (a, b) =>
					{
						foreach (var otherAction in e.SelectedDevices)
						{
							var c = dlg.Action.CloneAction();
							c.OutputDeviceIDs.Add(otherAction);
							this.lightSceneActionsList.Actions.Add(c);
						}
						this.lightSceneActionsList.NotifyDataSetChanged();
						SetDirty();
					};
					dlg.Show((global::Android.App.Activity)Context);
				}
			}
		}

		/// <summary>
		/// This editor ignores alarm phase results.
		/// </summary>
		public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e)
		{
		}
	}
}
