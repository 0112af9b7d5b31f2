/*
 * Shows a Hue bulb as a tile: the bulb colour tints a mask image, brightness sets the image and
 * mask opacity and the percentage label, and an action tap toggles the switch state. The Device
 * setter decodes the packed HueValue through HueConverter.IntToHsv into hue, saturation and
 * brightness. OnActionClick sends the inverted state. On a 2xx reply it stores that state and
 * reassigns Device so the setter redraws.
 */
namespace Com.TorsaRex.Android.Widgets
{
	using System;

	using global::Android.Content;
	using global::Android.Runtime;
	using global::Android.Util;
	using global::Android.Widget;

	using Com.TorsaRex.Android;

	using global::TorsaRex.Commons;
	using global::TorsaRex.Core.Lib;
	using global::TorsaRex.Core.Lib.Model;

	public class HueBulbWidget : DeviceWidget
	{
		private ImageView image;
		private ImageView mask;

		public HueBulbWidget(Context context) : base(context)
		{
			this.InitHueWidget();
		}

		public HueBulbWidget(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			this.InitHueWidget();
		}

		public HueBulbWidget(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			this.InitHueWidget();
		}

		protected HueBulbWidget(IntPtr handle, JniHandleOwnership owner) : base(handle, owner) {}

		private void InitHueWidget()
		{
			this.image = this.FindViewById<ImageView>(Resource.Id.widgetImage);
			this.mask = this.FindViewById<ImageView>(Resource.Id.widgetMask);
		}

		public override Device Device
		{
			set
			{
				base.Device = value;

				// The cast truncates, so any state below 1 counts as 0 here.
				var stateValue = (int)Device.GetValue(ValueLogType.State, 0);
				ushort hue;
				byte saturation, brightness;
				HueConverter.IntToHsv((int)Device.GetValue(ValueLogType.HueValue, 0), out hue, out saturation, out brightness);

				// Stays 0 for NotPaired or higher statuses, which makes both image and mask fully
				// transparent.
				var brightness2 = 0;
				if ((int)Device.Status < (int)DeviceStatus.NotPaired)
				{
					// A zero state or zero brightness both count as off; brightness 128 shows as
					// "50%" (100*128/255 = 50.2, rounded).
					var offState = stateValue == 0 || brightness == 0;
					this.DeviceValue = offState ? Context.GetString(Resource.String.misc_off) : string.Format("{0}%", (int)Math.Round(100D * brightness / 255D));
					this.IsOff = offState;
					brightness2 = offState ? 0 : brightness;
				}
				else
				{
					this.IsOff = false;
					this.DeviceValue = string.Empty;
				}

				// Image opacity falls as saturation rises: brightness 255 with saturation 200
				// gives (255/255)*(255-200) = 55.
				this.image.SetAlpha((int)(brightness2 / 255D * (255 - saturation)));

				// The mask colour uses full value 255, so only hue and saturation tint it; its
				// opacity is 30% of brightness, e.g. 255 gives 76.
				this.mask.SetColorFilter(HueConverter.ColorFromHue(hue, saturation, 255));
				this.mask.SetAlpha((int)(brightness2 * 0.3));
			}
		}

		protected override void OnActionClick()
		{
			var instId = Storage.InstallationID;
			this.ShowProgress = true;
			// State is read before the request; the sent flag is true when the bulb was off, and
			// on success the stored state becomes 1 if it was 0, otherwise 0.
			var state = (int)Device.GetValue(ValueLogType.State, 0);
			new Api(Api.Command.Devices).PutAsync(this.Device.ID.ToString(), response =>
			{
				this.ShowProgress = false;
				var error = true;
				if ((response.Code / 100) == 2)
				{
					error = false;
					this.Device = Storage.PutDeviceValue(instId, this.Device, ValueLogType.State, state == 0 ? 1 : 0);
				}

				this.HandleApiResponse(response.Code, response.Content, error);
			}, "action", "switch", "state", state == 0);
		}

		protected override void OnDetailClick()
		{
			DetailsActivity.ShowDetailsFragment(Context, this.Device, typeof (HueBulbFragment));
		}

		public override int LayoutResource
		{
			get { return Resource.Layout.huebulb_widget; }
		}
	}
}
