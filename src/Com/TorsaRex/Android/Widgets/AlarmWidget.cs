/*
 * Alarm panel tile: when a Device is assigned, it shows the device icon, tints it by alarm mode,
 * writes the alarm state as the zone text, shows the number of active devices or an OK label, and
 * marks the tile off in Home mode. Both action and detail clicks open the AlarmFragment details
 * screen.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using TorsaRex.Core.Lib.Model;

namespace Com.TorsaRex.Android.Widgets
{
	public class AlarmWidget : DeviceWidget
	{
		private DeviceIcon currentImageIcon;
		private ImageView image;
		private ImageView alarmImage;
		private TextView statusText;

		public AlarmWidget (Context context) : base (context)
		{
			InitAlarmWidget ();
		}

		public AlarmWidget (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			InitAlarmWidget ();
		}

		public AlarmWidget (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
		{
			InitAlarmWidget ();
		}

		protected AlarmWidget (IntPtr handle, JniHandleOwnership owner) : base (handle, owner)
		{
		}

		private void InitAlarmWidget ()
		{
			// Starting at Alarm means a device whose icon is Alarm keeps the layout's own drawable
			// and never triggers the resource lookup.
			currentImageIcon = DeviceIcon.Alarm;

			image = FindViewById<ImageView> (Resource.Id.imageView_device);
			alarmImage = FindViewById<ImageView> (Resource.Id.alarm_icon);
			statusText = FindViewById<TextView> (Resource.Id.alarm_status_device);
		}

		public override Device Device {
			set {
				base.Device = value;

				if (currentImageIcon != value.Icon) {
					currentImageIcon = value.Icon;
					// Builds a two-digit drawable name, e.g. icon 7 gives widget_icon07;
					// GetIdentifier returns 0 when no such drawable exists, which falls back to
					// widget_icon00.
					var resourceImage = Context.Resources.GetIdentifier(string.Format("widget_icon{0:00}", (int)value.Icon), "drawable", Context.PackageName);
					if (resourceImage == default(int)) 
						resourceImage = Resource.Drawable.widget_icon00;
					image.SetImageResource (resourceImage);
				}

				var alarmMode = (AlarmMode)value.GetValue (ValueLogType.AlarmMode, 0);
				var alarmState = (AlarmState)value.GetValue (ValueLogType.AlarmState, 0);
				var activeDevicesCount = (int)value.GetValue (ValueLogType.AlarmActiveDeviceCount, 0);

				image.SetImageLevel ((int)alarmMode);
				// Picks the string resource by offset from alarm_state_idle, so the state strings
				// must have consecutive ids in AlarmState order.
				DeviceZone = Context.GetString (Resource.String.alarm_state_idle + (int)alarmState);

				statusText.Text = activeDevicesCount == 0 ? Context.GetString (Resource.String.title_ok) : activeDevicesCount.ToString ();
				statusText.Background.SetLevel (activeDevicesCount);

				alarmImage.Visibility = alarmState == AlarmState.Active ? ViewStates.Visible : ViewStates.Gone;

				// Only status values below 3 can show the tile as off; any higher status clears
				// the off state.
				if ((int)value.Status < 3)
					IsOff = alarmMode == AlarmMode.Home;
				else
					IsOff = false;
			}
		}

		protected override void OnActionClick ()
		{
			ShowAlarmActivity ();
		}

		protected override void OnDetailClick ()
		{
			ShowAlarmActivity ();
		}

		private void ShowAlarmActivity ()
		{
			DetailsActivity.ShowDetailsFragment (Context, Device, typeof(AlarmFragment));
		}

		public override int LayoutResource {
			get { return Resource.Layout.view_widget_alarm; }
		}
	}
}
