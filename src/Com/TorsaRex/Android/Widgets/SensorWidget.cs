/*
 * Renders sensor devices in a two-row tile, choosing per sensor interface which texts, rows and
 * alarm image appear, and opens the sensor details screen on either tap. The Device setter reads
 * the State value once, branches on the first matching interface, then sets the main icon, a state
 * text looked up by icon and on/off, and the icon level. Row 1 and row 2 hold children with the
 * same IDs, and IsValueVisible and IsValue2Visible switch each row between its value and its state
 * view. The currentImageIcon fields remember each row's last icon so drawables reload only on
 * change.
 */
namespace Com.TorsaRex.Android.Widgets
{
	using System;

	using global::Android.Content;
	using global::Android.Graphics.Drawables;
	using global::Android.Runtime;
	using global::Android.Util;
	using global::Android.Views;
	using global::Android.Widget;

	using global::TorsaRex.Commons;
	using global::TorsaRex.Core.Lib;
	using Com.TorsaRex.Android;
	using global::TorsaRex.Core.Lib.Model;

	public class SensorWidget : DeviceWidget
	{
		/// <summary>
		/// Both start as WindowSensor, so a device with that icon keeps the image the layout
		/// already shows.
		/// </summary>
		DeviceIcon currentImageIcon;
		DeviceIcon currentImageIcon2;

		ImageView alarmImage;
		ImageView image;
		ImageView image2;

		global::Android.Views.View viewValue;
		global::Android.Views.View viewValue2;
		global::Android.Views.View viewState;
		global::Android.Views.View viewState2;
		
		LinearLayout viewLayout;
		LinearLayout viewLayout2;

		public SensorWidget(Context context) : base(context)
		{
			InitSensorWidget();
		}

		public SensorWidget(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			InitSensorWidget();
		}

		public SensorWidget(Context context, IAttributeSet attrs, int defStyle) : base(context , attrs, defStyle)
		{
			InitSensorWidget();
		}

		protected SensorWidget(IntPtr handle, JniHandleOwnership owner) : base(handle, owner)
		{
		}

		private void InitSensorWidget()
		{
			this.currentImageIcon = DeviceIcon.WindowSensor;
			this.currentImageIcon2 = DeviceIcon.WindowSensor;

			this.alarmImage = this.FindViewById<ImageView>(Resource.Id.alarmImage);

			this.viewLayout = this.FindViewById<LinearLayout>(Resource.Id.widgetLayout1);
			// The rows share child IDs, so children are looked up inside widgetLayout1 and
			// widgetLayout2 rather than the whole widget.
			this.image = this.viewLayout.FindViewById<ImageView>(Resource.Id.widgetImage);
			this.viewValue = this.viewLayout.FindViewById(Resource.Id.widgetValue);
			this.viewState = this.viewLayout.FindViewById(Resource.Id.widgetState);

			this.viewLayout2 = this.FindViewById<LinearLayout>(Resource.Id.widgetLayout2);
			this.image2 = this.viewLayout2.FindViewById<ImageView>(Resource.Id.widgetImage);
			this.viewValue2 = this.viewLayout2.FindViewById(Resource.Id.widgetValue);
			this.viewState2 = this.viewLayout2.FindViewById(Resource.Id.widgetState);
		}

		/// <summary>
		/// Value and state views are exclusive: true shows the value with the row laid out
		/// horizontally, false shows the state with it vertical.
		/// </summary>
		private bool IsValueVisible
		{
			get { return this.viewValue.Visibility == global::Android.Views.ViewStates.Visible; }

			set
			{
				this.viewValue.Visibility = value ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
				this.viewState.Visibility = !value ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
				this.viewLayout.Orientation = value ? Orientation.Horizontal : Orientation.Vertical;
			}
		}

		private bool IsValue2Visible
		{
			get { return this.viewValue2.Visibility == global::Android.Views.ViewStates.Visible; }

			set
			{
				this.viewValue2.Visibility = value ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
				this.viewState2.Visibility = !value ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
				this.viewLayout2.Orientation = value ? Orientation.Horizontal : Orientation.Vertical;
			}
		}

		public override Device Device
		{
			set
			{
				base.Device = value;

				// Only the motion branch sets this; when non-null it replaces the looked-up state
				// text at the end.
				var valueString = (string) null;
				
				// Read once with default 0 and reused by every branch and by the icon text and
				// level steps below.
				var value1 = value.GetValue(ValueLogType.State, 0D);
				// Reset on each assignment because the temperature branch may have hidden row 1
				// for a previous device.
				this.viewLayout.Visibility = ViewStates.Visible;
				if (this.Device.IsInterface(typeof(TemperatureSensor)) || this.Device.IsInterface(typeof(WeatherSensor)))
				{
					this.alarmImage.Visibility = ViewStates.Gone;
					
					this.IsValueVisible = true;
					// Row 1 is hidden when the state equals -300; otherwise the value resource is
					// formatted with it.
					this.viewLayout.Visibility = value1 == -300D ? ViewStates.Gone : ViewStates.Visible;
					if (value1 != -300D)
					{
						this.DeviceValue = this.Context.GetString(Resource.String.sensor_widget_value1, value1);
					}
					
					this.IsValue2Visible = true;
					// Humidity defaults to -300, so a sensor without it hides row 2; with a value,
					// row 2 gets the formatted humidity and the Humidity icon.
					var value2 = value.GetValue(ValueLogType.Humidity, -300D);
					this.viewLayout2.Visibility = value2 == -300D ? ViewStates.Gone : ViewStates.Visible;
					if (value2 != -300D)
					{
						((TextView)this.viewValue2).Text = this.Context.GetString(Resource.String.sensor_widget_value2, value2);

						this.SetIcon(ref this.currentImageIcon2, DeviceIcon.Humidity, this.image2);
					}
				}
				else if (this.Device.IsInterface(typeof(WindSpeedSensor)))
				{
					// Wind speed, CO2 and rain counter branches hide both value views and show
					// their reading as state text, so row 1 lies vertical.
					this.IsValueVisible = false;
					this.IsValue2Visible = false;

					this.viewLayout2.Visibility = ViewStates.Gone;

					this.DeviceState = this.Context.GetString(Resource.String.sensor_widget_windspeed, value1);

					this.alarmImage.Visibility = ViewStates.Gone;
				}
				else if (this.Device.IsInterface(typeof(BrightnessSensor)))
				{
					// Brightness alone uses row 1's value view instead of the state text.
					this.IsValueVisible = true;
					this.IsValue2Visible = false;

					this.viewLayout2.Visibility = ViewStates.Gone;

					this.DeviceValue = this.Context.GetString(Resource.String.sensor_widget_brightness, value1);

					this.alarmImage.Visibility = ViewStates.Gone;
				}
				else if (this.Device.IsInterface(typeof(Co2Sensor)))
				{
					this.IsValueVisible = false;
					this.IsValue2Visible = false;

					this.viewLayout2.Visibility = ViewStates.Gone;

					this.DeviceState = this.Context.GetString(Resource.String.sensor_widget_co2, value1);

					this.alarmImage.Visibility = ViewStates.Gone;
				}
				else if (this.Device.IsInterface(typeof(RainCounterSensor)))
				{
					this.IsValueVisible = false;
					this.IsValue2Visible = false;

					this.viewLayout2.Visibility = ViewStates.Gone;

					this.DeviceState = this.Context.GetString(Resource.String.sensor_widget_raincounter, value1);

					this.alarmImage.Visibility = ViewStates.Gone;
				}
				else if (this.Device.IsInterface(typeof(FloodSensor)))
				{
					this.IsValueVisible = false;
					this.IsValue2Visible = false;

					this.viewLayout2.Visibility = ViewStates.Gone;
					// IsValueVisible = false made the state view visible, so it is hidden again
					// here; flood and smoke sensors show only the alarm image, whenever the state
					// is non-zero.
					this.viewState.Visibility = ViewStates.Gone;

					this.alarmImage.Visibility = value1 == 0 ? ViewStates.Gone : ViewStates.Visible;
				}
				else if (this.Device.IsInterface(typeof(SmokeSensor)))
				{
					this.IsValueVisible = false;
					this.IsValue2Visible = false;

					this.viewLayout2.Visibility = ViewStates.Gone;
					this.viewState.Visibility = ViewStates.Gone;

					this.alarmImage.Visibility = value1 == 0 ? ViewStates.Gone : ViewStates.Visible;
				}
				else if (this.Device.IsInterface(typeof(MotionSensor)) || this.Device.IsInterface(typeof(MotionAndBrightnessSensor)))
				{
					this.IsValueVisible = false;
					this.IsValue2Visible = false;

					this.viewLayout2.Visibility = ViewStates.Gone;

					this.alarmImage.Visibility = ViewStates.Gone;

					// The last change time is looked up only when motion has stopped (state 0); it
					// is shown with the short time pattern "t" if it falls on today's local date,
					// else with "g" (date and short time).
					var valueChanged = value1 == 0 ? value.GetValueChanged(ValueLogType.State) : null;
					if (valueChanged != null)
					{
						var localtime = valueChanged.Value.ToLocalTimeX();
						valueString = Resources.GetString(Resource.String.widget_text18_last,
							localtime.ToString(localtime.Date == DateTime.UtcNow.ToLocalTimeX().Date ? "t" : "g"));
					}
				}
				else
				{
					this.IsValueVisible = false;
					this.IsValue2Visible = false;

					this.viewLayout2.Visibility = ViewStates.Gone;

					this.alarmImage.Visibility = ViewStates.Gone;
				}

				// Runs after every branch, so row 1's icon always follows the device icon.
				this.SetIcon(ref this.currentImageIcon, value.Icon, this.image);

				// The state text resource is named from the icon and whether the state equals 1:
				// icon 3 with state 1 looks up widget_text03_on, any other value uses _off. If no
				// resource exists, the branch's state text stays and the motion time is not shown.
				var resId = Context.Resources.GetIdentifier("widget_text" + ((int) value.Icon).ToString("00") + "_" + (value1 == 1 ? "on" : "off"), "string", Context.PackageName);
				if (resId != 0)
				{
					this.DeviceState = valueString ?? Context.GetString(resId);
				}

				// States above -1 set the icon level, truncated to int; -300 and other values at
				// or below -1 leave the level unchanged.
				if (value1 > -1)
				{
					this.image.SetImageLevel((int) value1);
				}
			}
		}


		/// <summary>
		/// Shared by both rows: the ref parameter updates the matching field, and the drawable is
		/// swapped only when the icon differs, falling back to widget_icon00 when no drawable
		/// matches the two-digit name.
		/// </summary>
		private void SetIcon(ref DeviceIcon currentIcon, DeviceIcon newIcon, ImageView image)
		{
			if (currentIcon != newIcon)
			{
				currentIcon = newIcon;

				var resId = Context.Resources.GetIdentifier(string.Format("widget_icon" + ((int)newIcon).ToString("00")), "drawable", Context.PackageName);
				if (resId == 0)
				{
					resId = Resource.Drawable.widget_icon00;
				}

				image.SetImageResource(resId);
			}
		}
		protected override void OnActionClick()
		{
			this.ShowSensorActivity();
		}

		protected override void OnDetailClick()
		{
			this.ShowSensorActivity();
		}

		/// <summary>
		/// Both action and detail taps open the same SensorFragment for this device.
		/// </summary>
		private void ShowSensorActivity()
		{
			DetailsActivity.ShowDetailsFragment(Context, this.Device, typeof (SensorFragment));
		}

		public override int LayoutResource
		{
			get { return Resource.Layout.sensor_widget; }
		}
	}
}
