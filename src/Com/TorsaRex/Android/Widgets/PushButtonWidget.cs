/*
 * Shows a push-button device as a tile and forwards taps to the server. A normal tap and a long
 * press each send a push-button action with the ClickKind as an int. Hold start and release send
 * push-button-held with the held flag. Progress is cleared in each request callback, and errors go
 * to HandleApiResponse; no local device value is stored after success. The Device setter reloads
 * the icon only when its DeviceIcon changes.
 */
namespace Com.TorsaRex.Android.Widgets
{
	using System;

	using global::Android.Content;
	using global::Android.Runtime;
	using global::Android.Util;
	using global::Android.Views;
	using global::Android.Widget;

	using Com.TorsaRex.Android;

	using global::TorsaRex.Commons;
	using global::TorsaRex.Core.Lib;
	using global::TorsaRex.Core.Lib.Model;

	public class PushButtonWidget : DeviceWidget
	{
		/// <summary>
		/// Last icon applied to image; it starts at PushButton, so a device with that icon triggers
		/// no reload.
		/// </summary>
		private DeviceIcon currentImageIcon;

		private ImageView image;

		public PushButtonWidget(Context context) : base(context)
		{
			this.InitPushButtonWidget();
		}

		public PushButtonWidget(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			this.InitPushButtonWidget();
		}

		public PushButtonWidget(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			this.InitPushButtonWidget();
		}

		protected PushButtonWidget(IntPtr handle, JniHandleOwnership owner) : base(handle, owner) {}

		private void InitPushButtonWidget()
		{
			this.currentImageIcon = DeviceIcon.PushButton;
			this.image = this.FindViewById<ImageView>(Resource.Id.widgetImage);
		}

		public override Device Device
		{
			set
			{
				base.Device = value;

				if (this.currentImageIcon != value.Icon)
				{
					this.currentImageIcon = value.Icon;

					// Drawables are named widget_icon plus the enum value as two digits, so value
					// 7 looks up widget_icon07; GetIdentifier returns 0 when none exists, which
					// falls back to widget_icon04.
					var resId = Context.Resources.GetIdentifier(string.Format("widget_icon" + ((int)value.Icon).ToString("00")), "drawable", Context.PackageName);
					if (resId == 0)
					{
						resId = Resource.Drawable.widget_icon04; // push button
					}

					image.SetImageResource(resId);
				}
			}
		}

		protected override void OnActionClick()
		{
			this.ShowProgress = true;
			this.SendClick(ClickKind.Normal);
		}

		protected override void OnActionLongClick()
		{
			this.ShowProgress = true;
			this.PerformHapticFeedback(FeedbackConstants.LongPress);
			this.SendClick(ClickKind.Long);
		}

		/// <summary>
		/// On hold start only the request goes out; on release, haptic feedback and progress are
		/// shown first, and the callback of either request clears progress.
		/// </summary>
		protected override void OnActionHeld(bool held)
		{
			if (!held)
			{
				this.PerformHapticFeedback(FeedbackConstants.LongPress);
				this.ShowProgress = true;
			}

			this.SendHeld(held);
		}

		private void SendHeld(bool held)
		{
			new Api(Api.Command.Devices).PutAsync(this.Device.ID.ToString(), response =>
			{
				this.ShowProgress = false;
				var error = false;
				// Any status outside 200–299 is reported as an error; the device itself is not
				// updated either way.
				if ((response.Code / 100) != 2)
				{
					error = true;
				}

				this.HandleApiResponse(response.Code, response.Content, error);
			}, "action", "push-button-held", "state", held);
		}

		private void SendClick(ClickKind kind)
		{
			new Api(Api.Command.Devices).PutAsync(this.Device.ID.ToString(), response =>
			{
				this.ShowProgress = false;
				var error = false;
				if ((response.Code / 100) != 2)
				{
					error = true;
				}

				this.HandleApiResponse(response.Code, response.Content, error);
			}, "action", "push-button", "state", (int) kind);
		}

		protected override void OnDetailClick()
		{
			DetailsActivity.ShowDetailsFragment(Context, this.Device, typeof (PushButtonFragment));
		}

		public override int LayoutResource
		{
			get { return Resource.Layout.pushbutton_widget; }
		}
	}
}
