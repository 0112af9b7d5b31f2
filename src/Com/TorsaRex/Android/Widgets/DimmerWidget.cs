/*
 * Shows a dimmer device as a tile with its level as a percentage, fades the max overlay by that
 * level, and toggles the dimmer fully on or off on an action tap. The Device setter only renders.
 * OnActionClick sends the new level. On a 2xx reply it writes the level into Storage and feeds the
 * returned device back through the setter so the tile redraws.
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

	public class DimmerWidget : DeviceWidget
	{
		public ImageView max;

		public DimmerWidget(Context context) : base(context)
		{
			this.InitDimmerWidget();
		}

		public DimmerWidget(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			this.InitDimmerWidget();
		}

		public DimmerWidget(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			this.InitDimmerWidget();
		}

		protected DimmerWidget(IntPtr handle, JniHandleOwnership owner) : base(handle, owner) {}

		private void InitDimmerWidget()
		{
			this.max = this.FindViewById<ImageView>(Resource.Id.widgetMax);
		}

		public override Device Device
		{
			set
			{
				base.Device = value;

				// Statuses ordered below NotPaired show the level; NotPaired or above clears the
				// value, the off flag and the overlay.
				if ((int)Device.Status < (int)DeviceStatus.NotPaired)
				{
					var dimLevel1 = Device.GetValue(ValueLogType.State, 0);
					// A level of 0.456 shows as "46%" and gives overlay alpha (int)(0.456*255) =
					// 116.
					this.DeviceValue = string.Format("{0}%", (int)Math.Round(dimLevel1 * 100));
					this.IsOff = dimLevel1 == 0;
					this.max.SetAlpha((int)(dimLevel1 * 255));
				}
				else
				{
					this.IsOff = false;
					this.DeviceValue = string.Empty;
					this.max.SetAlpha(0);
				}
			}
		}

		public override int LayoutResource
		{
			get { return Resource.Layout.dimmer_widget; }
		}

		protected override void OnActionClick()
		{
			// Read before the async call, so the stored value goes to the installation current at
			// tap time.
			var instId = Storage.InstallationID;

			// Levels at or below 0.1 count as off, so the tap sends 1 (full on); anything higher
			// sends 0.
			var dimLevel = Device.GetValue(ValueLogType.State, 0);
			
			// aktueller wert beim start des senden
			dimLevel = dimLevel <= 0.1f ? 1 : 0;

			this.ShowProgress = true;
			new Api(Api.Command.Devices).PutAsync(this.Device.ID.ToString(), response =>
			{
				this.ShowProgress = false;
				var error = true;
				// Integer division maps any 2xx status to 2; other codes leave error set and the
				// local value unchanged.
				if ((response.Code / 100) == 2)
				{
					error = false;
					this.Device = Storage.PutDeviceValue(instId, this.Device, ValueLogType.State, dimLevel);
				}

				this.HandleApiResponse(response.Code, response.Content, error);
			}, "action", "dim-level", "level", dimLevel);
		}

		protected override void OnDetailClick()
		{
			DetailsActivity.ShowDetailsFragment(Context, this.Device, typeof (DimmerFragment));
		}
	}
}
