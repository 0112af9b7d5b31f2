/*
 * Shows a blinds device as a tile whose icon reflects slat slope and position, and opens the blind
 * details screen on either tap. Setting Device pushes two values into the icon: the slope as the
 * outer image level (0–100) and the state as the level of the current inner drawable (0–10000).
 */
namespace Com.TorsaRex.Android.Widgets
{
	using System;

	using global::Android.Content;
	using global::Android.Runtime;
	using global::Android.Util;
	using global::Android.Widget;

	using Com.TorsaRex.Android;
	using global::TorsaRex.Core.Lib.Model;

	public class BlindWidget : DeviceWidget
	{
		private ImageView blindsIcon;

		public BlindWidget(Context context) : base(context)
		{
			this.InitBlindWidget();
		}

		public BlindWidget(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			this.InitBlindWidget();
		}

		public BlindWidget(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			this.InitBlindWidget();
		}

		protected BlindWidget(IntPtr handle, JniHandleOwnership owner) : base(handle, owner) {}

		private void InitBlindWidget()
		{
			this.blindsIcon = this.FindViewById<ImageView>(Resource.Id.widgetBlindsIcon);
		}

		public override Device Device
		{
			set
			{
				base.Device = value;
				
				// Devices without the Blinds interface keep slope 100; for one with it, a stored
				// slope of 0.35 becomes level 35.
				var slope = 100;
				if (this.Device.IsInterface(typeof (Blinds)))
				{
					slope = (int)Math.Round(Device.GetValue(ValueLogType.BlindsSlope, 0) * 100);
				}
				
				blindsIcon.SetImageLevel(slope);
				// Skips any running drawable transition before Drawable.Current is read, so the
				// state level is applied to the drawable showing now.
				blindsIcon.JumpDrawablesToCurrentState();
				// State 0..1 is scaled to 0..10000, the range Android drawable levels use; 0.5
				// gives 5000.
				var level = (int)Math.Round(Device.GetValue(ValueLogType.State, 0) * 10000);
				blindsIcon.Drawable.Current?.SetLevel(level);
			}
		}

		protected override void OnActionClick()
		{
			DetailsActivity.ShowDetailsFragment(Context, this.Device, typeof (BlindFragment));
		}

		protected override void OnDetailClick()
		{
			DetailsActivity.ShowDetailsFragment(Context, this.Device, typeof (BlindFragment));
		}

		public override int LayoutResource
		{
			get { return Resource.Layout.blind_widget; }
		}
	}
}
