/*
 * On/off relay tile: assigning a Device shows its icon with the image level set from the State
 * value, and a tap on the action area sends a switch request with the inverted state. Only a 2xx
 * reply stores the new state, which reassigns Device and so redraws the tile; a detail click opens
 * SwitchFragment.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using System;
using TorsaRex.Commons;
using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.Model;

namespace Com.TorsaRex.Android.Widgets
{
	public class SwitchWidget : DeviceWidget
	{
		private DeviceIcon currentImageIcon;
		private ImageView image;

		public SwitchWidget (Context context) : base (context)
		{
			InitSwitchWidget ();
		}

		public SwitchWidget (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			InitSwitchWidget ();
		}

		public SwitchWidget (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
		{
			InitSwitchWidget ();
		}

		protected SwitchWidget (IntPtr handle, JniHandleOwnership owner) : base (handle, owner)
		{
		}

		private void InitSwitchWidget ()
		{
			// Starting at Relay means a device with the Relay icon keeps the layout's drawable
			// without a resource lookup.
			currentImageIcon = DeviceIcon.Relay;
			image = FindViewById<ImageView> (Resource.Id.imageView_device);
		}

		public override Device Device {
			set {
				base.Device = value;

				if (currentImageIcon != value.Icon) {
					currentImageIcon = value.Icon;
					var resourceImage = Context.Resources.GetIdentifier(string.Format("widget_icon{0:00}", (int)value.Icon), "drawable", Context.PackageName);
					if (resourceImage == default(int))
						resourceImage = Resource.Drawable.widget_icon00;
					image.SetImageResource (resourceImage);
				}

				var state = (int)value.GetValue (ValueLogType.State, 0);
				image.SetImageLevel (state);

				// For status values below 3, state 0 marks the tile off; any higher status clears
				// it.
				if ((int)value.Status < 3)
					IsOff = state == 0;
				else
					IsOff = false;
			}
		}

		private bool State {
			get { return Device.GetValue (ValueLogType.State, 0) == 1; }
			// The result of PutDeviceValue is assigned back to Device, re-running the setter so
			// icon level and off state follow.
			set { Device = Storage.PutDeviceValue (Storage.InstallationID, Device, ValueLogType.State, value ? 1 : 0); }
		}

		protected override void OnActionClick ()
		{
			ShowProgress = true;

			// Computed before the request, so the reply applies the state that was actually sent,
			// e.g. true when the stored State was 0.
			var toBeState = !State;

			new Api (Api.Command.Devices).PutAsync (Device.ID.ToString (), response => 
				{
					ShowProgress = false;
					bool showMessage = true;
					if(response.Code / 100 == 2)
					{
						showMessage = false;
						State = toBeState;
					}
					HandleApiResponse (response.Code, response.Content, showMessage);
				}, "action", "switch", "state", toBeState);
		}

		protected override void OnDetailClick ()
		{
			DetailsActivity.ShowDetailsFragment (Context, Device, typeof(SwitchFragment));
		}

		public override int LayoutResource {
			get { return Resource.Layout.view_widget_switch; }
		}
	}
}
