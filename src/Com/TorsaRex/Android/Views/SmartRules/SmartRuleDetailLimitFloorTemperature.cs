/*
 * Edits a floor-temperature limit trigger with one input temperature sensor, a list of output
 * switches or dimmers, and a maximum-temperature slider, all placed in a FrameLayout. Each change
 * is written straight into the trigger object, and the hosting SmartRuleActivity is then flagged
 * dirty. Sensor and device pickers run as DeviceListActivity screens, and their results come back
 * through OnDeviceListResult, told apart by a request tag. ViewHelper builds the shared pieces:
 * device rows with a delete confirmation and a trailing divider, and seek-bar sections that are
 * either found in the layout or newly inflated.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using TorsaRex.Commons;

using TorsaRex.Core.Lib.Model;

using TorsaRex.Core.Lib.IFTTT.Actions;

using TorsaRex.Core.Lib.IFTTT.Triggers;

using Android.OS;

using Android.Content;
using Android.Widget;
using Android.Views;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V7.App;

namespace Com.TorsaRex.Android.Views.SmartRules
{
	public class SmartRuleDetailLimitFloorTemperature : FrameLayout, SmartRuleActivity.ISmartRuleUpdater
	{
		/// <summary>
		/// Only these types may serve as the input sensor; the list is also passed to the picker as
		/// type-name filters.
		/// </summary>
		private static readonly Type[] SupportedTemperatureTypes = new[] { typeof(TemperatureSensor), };
		private static readonly Type[] SupportedDeviceTypes = new[] { typeof(global::TorsaRex.Core.Lib.Model.Switch), typeof(Dimmer) };

		/// <summary>
		/// Request tags echoed back in DeviceListActivity.ResultList.RequestTag; both pickers use
		/// request code 10000, so only these tags tell the results apart.
		/// </summary>
		private const string KeyAddDevice = "KeyAddDevice";
		private const string KeySetTemperature = "KeySetTemperature";

		private LimitFloorTemperatureTrigger smartRule;

		private View viewTemperature;

		private LinearLayout deviceList;

		private TextView textTemperature;
		private TextView textTemperatureItem;

		private TextView textTemperatureValue;

		private SeekBar seekTemperature;

		public SmartRuleDetailLimitFloorTemperature(global::Android.Content.Context c, LimitFloorTemperatureTrigger smartRule)
			: base(c)
		{
			this.smartRule = smartRule;

			this.Initialize();
		}

		private void Initialize()
		{
			LayoutInflater i = LayoutInflater.From(this.Context);
			i.Inflate(Resource.Layout.SmartRuleDetailLimitFloorTemperature, this, true);

			this.deviceList = this.FindViewById<LinearLayout>(Resource.Id.list_devices);

			this.textTemperatureItem = this.FindViewById<TextView>(Resource.Id.text_temperature);

			this.textTemperatureValue = this.FindViewById<TextView>(Resource.Id.text_temperature_value);

			TextView textDeviceInfo = this.FindViewById<TextView>(Resource.Id.TextDeviceInfo);

			this.FindViewById(Resource.Id.add_device).Click += addDevice_Click;

			this.viewTemperature = this.FindViewById(Resource.Id.text_setTemperature);
			this.viewTemperature.Click += this.setTemperature_Click;

			// The context must be a SmartRuleActivity. If it has an active device, that device
			// fills whichever empty slot it fits, input first: a temperature sensor with no input
			// set becomes the input, otherwise a switch or dimmer with no outputs set becomes an
			// output.
			Device device = ((SmartRuleActivity)this.Context).ActiveDevice;
			if (device != null)
			{
				if (smartRule.InputDeviceIDs.Count == 0 && SupportedTemperatureTypes.Any(arg => device.IsInterface(arg)))
				{
					smartRule.InputDeviceIDs.Add(device.ID);
					this.SetDirty();
				}
				else if (smartRule.OutputDeviceIDs.Count == 0 && SupportedDeviceTypes.Any(arg => device.IsInterface(arg)))
				{
					smartRule.OutputDeviceIDs.Add(device.ID);
					this.SetDirty();
				}
			}

			// If no input ID is set, the lookup gets the default ID; SetSensor(null) then shows
			// the pick-sensor prompt in place of the sensor row.
			Device dev = Storage.GetDevice(Storage.InstallationID, this.smartRule.InputDeviceIDs.FirstOrDefault());
			this.SetSensor(dev);

			// Tapping the chosen sensor offers Edit, which reopens the single-sensor picker, or
			// Delete, which empties the input list and shows the prompt again.
			this.textTemperatureItem.Click += (a, b) =>
				{
					new AlertDialog.Builder(this.Context).SetTitle(Resource.String.DeleteSensorTitle).SetMessage(this.Context.GetString(Resource.String.DeleteSensorBody))
					   .SetPositiveButton(Resource.String.Edit, (c, d) => { this.setTemperature_Click(null, null); })
					   .SetNegativeButton(Resource.String.Delete, (e, g) =>
						   {
							   this.smartRule.InputDeviceIDs.Clear();
							   this.SetDirty();

							   this.SetSensor(null);
						   })
					   .SetNeutralButton(Resource.String.Cancel, (EventHandler<DialogClickEventArgs>)null)
					   .Show();
				};

			ViewHelper.SetupSmartRuleSeekbar(this, out this.textTemperature, out this.seekTemperature, Resource.Id.TemperatureView, Resource.String.Temperature);

			// Each step is 0.5 degrees. For example, a MaxTemperature of 22.5 gives progress (22.5
			// - 10) * 2 = 25, and progress 25 maps back to 10 + 25 / 2.0 = 22.5.
			this.seekTemperature.Max = 70; // 10C to 45C
			this.seekTemperature.Progress = (int)((this.smartRule.MaxTemperature - 10) * 2);

			this.textTemperature.Text = this.Context.GetString(Resource.String.TemperatureValueString, this.smartRule.MaxTemperature);
			textDeviceInfo.Text = this.Context.GetString(Resource.String.ActionLimitFloorTemperatureLabel, this.smartRule.MaxTemperature);

			// Dragging updates the rule at once and refreshes both labels; textDeviceInfo is a
			// local captured by this handler.
			this.seekTemperature.ProgressChanged += (sender, e) =>
				{
					this.smartRule.MaxTemperature = 10.0 + (e.Progress / 2.0);

					this.textTemperature.Text = this.Context.GetString(Resource.String.TemperatureValueString, this.smartRule.MaxTemperature);
					textDeviceInfo.Text = this.Context.GetString(Resource.String.ActionLimitFloorTemperatureLabel, this.smartRule.MaxTemperature);

					this.SetDirty();
				};

			// Rebuilds the output rows from the stored IDs, skipping IDs with no stored device and
			// devices of unsupported types.
			foreach (Device d in this.smartRule.OutputDeviceIDs.Select(id => Storage.GetDevice(Storage.InstallationID, id)).Where(d => d != null && SupportedDeviceTypes.Any(t => d.IsInterface(t))))
				this.AddDevice(i, d);
		}

		private void addDevice_Click(object sender, EventArgs e)
		{
			// Passes the current output IDs and the supported type names to the picker; the
			// selection returns via OnDeviceListResult with KeyAddDevice.
			Intent intent = DeviceListActivity.NewInstance(this.Context, KeyAddDevice, DeviceListActivity.Behaviour.None, this.smartRule.OutputDeviceIDs, SupportedDeviceTypes.Select(t => t.Name).ToArray());

			((global::Android.App.Activity)this.Context).StartActivityForResult(intent, 10000);
		}

		private void setTemperature_Click(object sender, EventArgs e)
		{
			// Single-device picker limited to temperature sensors, with no preset ID list.
			Intent intent = DeviceListActivity.NewInstance(this.Context, KeySetTemperature, DeviceListActivity.Behaviour.PickSingleDevice, null, SupportedTemperatureTypes.Select(t => t.Name).ToArray());

			((global::Android.App.Activity)this.Context).StartActivityForResult(intent, 10000);
		}

		/// <summary>
		/// Shows the sensor row or the pick prompt, never both. A device that is not a
		/// TemperatureSensor still gets the row, but its current value is shown as 0.
		/// </summary>
		private void SetSensor(Device dev)
		{
			this.textTemperatureItem.Visibility = (dev == null) ? ViewStates.Gone : ViewStates.Visible;
			this.viewTemperature.Visibility = (dev == null) ? ViewStates.Visible : ViewStates.Gone;
			if (dev != null)
			{
				Double value = 0;
				if (dev.IsInterface(typeof(TemperatureSensor)))
					value = dev.GetValue(ValueLogType.State, 0);
				this.textTemperatureValue.Text = this.Context.GetString(Resource.String.TemperatureCurrentValue, value);

				ViewHelper.SetDeviceToTextView(this.textTemperatureItem, dev);
			}
			else
				this.textTemperatureValue.Text = this.Context.GetString(Resource.String.TemperatureInfo);
		}

		/// <summary>
		/// The row's delete callback removes only the ID from the rule; ViewHelper removes the
		/// row's views itself.
		/// </summary>
		private void AddDevice(LayoutInflater inflater, Device dev)
		{
			ViewHelper.AddDeviceToLayout(this.deviceList, inflater, dev, (s, e) =>
				{
					this.smartRule.OutputDeviceIDs.Remove(dev.ID);
					this.SetDirty();
				});
		}

		public void UpdateSmartRule(Trigger smartRule)
		{
		}

		/// <summary>
		/// Casts the context to SmartRuleActivity, so this view only works inside that activity.
		/// </summary>
		private void SetDirty()
		{
			((this.Context) as SmartRuleActivity).SmartRuleDirty = true;
		}

		/// <summary>
		/// An empty selection leaves the rule unchanged and does not mark it dirty.
		/// </summary>
		public void OnDeviceListResult(DeviceListActivity.ResultList e)
		{
			switch(e.RequestTag)
			{
				case KeySetTemperature:
                    {
				    	if (e.SelectedDevices.Length == 0)
						    return;
					    // The first selected ID replaces any existing input, so the rule holds at
					    // most one sensor from this path.
					    Device dev = Storage.GetDevice(Storage.InstallationID, e.SelectedDevices[0]);
					    this.smartRule.InputDeviceIDs.Clear();
					    this.smartRule.InputDeviceIDs.Add(dev.ID);
					    this.SetDirty();

					    this.SetSensor(dev);
                    }
                    break;
                 
				case KeyAddDevice:
                    {
						if (e.SelectedDevices.Length == 0)
							return;
                        
                        LayoutInflater inflater = LayoutInflater.From(this.Context);
                        
                        // Each selected device gets a visible row and its ID is appended to the
                        // outputs; SetDirty runs once after the loop.
                        foreach(Device d in e.SelectedDevices.Select(id => Storage.GetDevice(Storage.InstallationID, id)))
					    {
                            this.AddDevice(inflater, d);
	                        
                            this.smartRule.OutputDeviceIDs.Add(d.ID);
					    }
						this.SetDirty();
                    }
                    break;
            }
		}

		public void OnAlarmPhaseResult(PhaseActivity.ResultPhase e)
		{
		}
	}

	/// <summary>
	/// Shared view builders for smart rule detail screens.
	/// </summary>
	public static class ViewHelper

	{

		/// <summary>
		/// Same as the five-argument overload with no settings view.
		/// </summary>
		public static void AddDeviceToLayout(LinearLayout layout, LayoutInflater inflater, Device dev, EventHandler removeHandler)

		{
			AddDeviceToLayout(layout, inflater, dev, null, removeHandler);

		}

		public static void AddDeviceToLayout(LinearLayout parent, LayoutInflater inflater, Device dev, View settingsView, EventHandler removeHandler)
		{
			// The name is captured now, so the delete dialog shows the name the device had when
			// the row was built.
			string itemName = dev.Name;

			View layout = inflater.Inflate(Resource.Layout.SmartRuleActionDeviceItem, parent, false);

			TextView deviceItem = layout.FindViewById<TextView>(global::Android.Resource.Id.Text1);

			SetDeviceToTextView(deviceItem, dev);

			deviceItem.Click += (s, e) =>
				{
					new AlertDialog.Builder(layout.Context)
						.SetTitle(Resource.String.DeleteDeviceTitle).SetMessage(layout.Context.GetString(Resource.String.DeleteDeviceBody, itemName))
						.SetPositiveButton(Resource.String.Delete, (c, d) =>
						{
							{

								// Children sit in the order row, optional settings view, divider.
								// After the row is removed, the next child slides into its index,
								// so one RemoveViewAt removes the divider, or two remove the
								// settings view and then the divider.
								if (removeHandler != null)

									removeHandler(null, null);

								int index = parent.IndexOfChild(layout);

								parent.RemoveView(layout);

								if (settingsView != null)

								{

									parent.RemoveViewAt(index);

								}

								parent.RemoveViewAt(index);
							}

						})

						.SetNeutralButton(Resource.String.Cancel, (EventHandler<DialogClickEventArgs>)null)

						.Show();

				};

			int count = parent.ChildCount;

			// The new row goes after the last row and its divider (the lists hold device rows only).
			parent.AddView(layout, count);

			if (settingsView != null)

			{

				int sidePadding = inflater.Context.Resources.GetDimensionPixelSize(Resource.Dimension.Border_Device_List_Side);

				settingsView.SetPadding(sidePadding, 0, sidePadding, 0);

				// The settings view goes directly under its row, padded on the sides only.
				parent.AddView(settingsView, count + 1, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent));

			}

			// The divider goes right after the row (and its settings view), where the delete
			// handler above removes it.
			parent.AddView(CreateDivider(layout.Context), parent.IndexOfChild(layout) + (settingsView != null ? 2 : 1), new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, ComputeDeviderHeight(layout.Context)));
		}

		public static void SetDeviceToTextView(TextView deviceItem, Device dev)

		{

			deviceItem.Text = dev.Name;

			global::Android.Graphics.Drawables.Drawable[] drawables = deviceItem.GetCompoundDrawables();

			// Replaces only the start (left) drawable and keeps the other three. It picks the icon
			// by adding the Icon enum value to DeviceIcons, which relies on the icon drawables
			// having consecutive resource IDs.
			drawables[0] = deviceItem.Context.Resources.GetDrawable(Resource.Drawable.DeviceIcons + (int)dev.Icon);

			deviceItem.SetCompoundDrawablesWithIntrinsicBounds(drawables[0], drawables[1], drawables[2], drawables[3]);

		}

		public static View CreateDivider(global::Android.Content.Context context)
		{
			View view = new View(context);
			view.SetBackgroundResource(Resource.Drawable.DividerDeviceItemDelete);
			return view;
		}

		public static int ComputeDeviderHeight(global::Android.Content.Context context)
		{
			// Density rounded to whole pixels, at least 1: density 0.75 gives 1, and 2.625 gives
			// 3.
			return (int)Math.Max((Math.Round(context.Resources.DisplayMetrics.Density)), 1);
		}

		/// <summary>
		/// Finds an existing range section by resId inside parent rather than inflating one;
		/// NotifyWhileDragging reports changes during the drag.
		/// </summary>
		public static View SetupSmartRuleRangeSeekbar(View parent, out TextView textMin, out TextView textMax, out RangeSeekBar seekbar, int resId, int titleId)

		{
			View view = parent.FindViewById(resId);

			textMin = view.FindViewById<TextView>(Resource.Id.TextMin);

			textMax = view.FindViewById<TextView>(Resource.Id.TextMax);

			seekbar = view.FindViewById<RangeSeekBar>(Resource.Id.RangeSeekbar);

			seekbar.NotifyWhileDragging = true;
			
			view.FindViewById<TextView>(Resource.Id.label).Text = parent.Context.GetString(titleId);

			return view;

		}



		/// <summary>
		/// Same lookup for a single-value seek bar; it reuses the RangeSeekbar ID for a plain
		/// SeekBar.
		/// </summary>
		public static View SetupSmartRuleSeekbar(View parent, out TextView textValue, out SeekBar seekbar, int resId, int titleId)

		{
			View view = parent.FindViewById(resId);

			textValue = view.FindViewById<TextView>(Resource.Id.TextValue);

			seekbar = view.FindViewById<SeekBar>(Resource.Id.RangeSeekbar);

			view.FindViewById<TextView>(Resource.Id.label).Text = parent.Context.GetString(titleId);

			return view;

		}



		/// <summary>
		/// Inflates a new section without attaching it (attachToRoot false); the caller must add
		/// the returned view to a parent.
		/// </summary>
		public static View CreateSmartRuleSeekbar(LayoutInflater inflater, ViewGroup parent, out TextView textValue, out SeekBar seekbar, int titleId)

		{
			View view = inflater.Inflate(Resource.Layout.SmartRuleSeekBar, parent, false);

			textValue = view.FindViewById<TextView>(Resource.Id.TextValue);

			seekbar = view.FindViewById<SeekBar>(Resource.Id.RangeSeekbar);

			view.FindViewById<TextView>(Resource.Id.label).Text = inflater.Context.GetString(titleId);

			return view;

		}



		/// <summary>
		/// A titleId of 0 hides the label instead of loading a string.
		/// </summary>
		public static View CreateSmartRuleRangeSeekbar(LayoutInflater inflater, ViewGroup parent, out TextView textMin, out TextView textMax, out RangeSeekBar seekbar, int titleId)

		{
			View view = inflater.Inflate(Resource.Layout.SmartRuleRangeSeekbar, parent, false);

			textMin = view.FindViewById<TextView>(Resource.Id.TextMin);

			textMax = view.FindViewById<TextView>(Resource.Id.TextMax);

			seekbar = view.FindViewById<RangeSeekBar>(Resource.Id.RangeSeekbar);

			seekbar.NotifyWhileDragging = true;

			TextView textLabel = view.FindViewById<TextView>(Resource.Id.label);

			if (titleId != 0)

				textLabel.Text = inflater.Context.GetString(titleId);

			else

				textLabel.Visibility = ViewStates.Gone;

			return view;

		}

	}
}
