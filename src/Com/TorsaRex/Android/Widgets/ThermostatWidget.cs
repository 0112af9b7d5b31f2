namespace Com.TorsaRex.Android.Widgets
{
    using System;

    using global::Android.Content;
    using global::Android.Runtime;
    using global::Android.Util;
    using global::Android.Widget;
    using global::TorsaRex.Core.Lib.Model;

    /// <summary>
    /// <see cref="DeviceWidget"/> for displaying current and desired temperatures.
    /// </summary>
    public class ThermostatWidget : DeviceWidget
    {        
        /// <summary>
        /// Initializes a new instance of the <see cref="ThermostatWidget"/> class.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        public ThermostatWidget(Context context) : base(context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThermostatWidget"/> class.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <param name="attrs">
        /// The attrs.
        /// </param>
        public ThermostatWidget(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThermostatWidget"/> class.
        /// </summary>
        /// <param name="context">
        /// The context.
        /// </param>
        /// <param name="attrs">
        /// The attrs.
        /// </param>
        /// <param name="defStyle">
        /// The def style.
        /// </param>
        public ThermostatWidget(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ThermostatWidget"/> class.
        /// </summary>
        /// <param name="handle">
        /// The native handle.
        /// </param>
        /// <param name="owner">
        /// The handle ownership.
        /// </param>
        protected ThermostatWidget(IntPtr handle, JniHandleOwnership owner) : base(handle, owner)
        {
        }

        /// <summary>
        /// Sets the device, populate <see cref="ThermostatWidget"/>
        /// </summary>
        public override Device Device
        {
            set
            {
                // The base setter must store the value first, because the checks below read it
                // back through this.Device.
                base.Device = value;

                // if we have current situation
                if (!double.IsNaN(this.Device.GetValue(ValueLogType.DesiredTemperature, double.NaN))
                    && this.Device.Status < DeviceStatus.Pending)
                {
                    // Reached only when a desired temperature is logged and the status is ordered
                    // before Pending. NaN marks an absent value, so a 0.0 set point still counts.
                    // "F1" keeps one decimal in the current culture, e.g. 21.46 shows as 21.5.
                    this.DeviceValue = this.Device.GetValue(ValueLogType.DesiredTemperature, default(double)).ToString("F1");
                    this.FindViewById<TextView>(Resource.Id.detail).Text =
                        this.Device.GetValue(ValueLogType.RealTemperature, default(double)).ToString("F1");
                }
                else
                {
                    // Both fields are cleared, so a tile that is given another device never keeps
                    // the previous readings.
                    this.DeviceValue = string.Empty;
                    this.FindViewById<TextView>(Resource.Id.detail).Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets the layout resource id.
        /// </summary>
        public override int LayoutResource
        {
            get
            {
                // This layout must contain a TextView with id detail, which the Device setter
                // looks up.
                return Resource.Layout.widget_thermostat;
            }
        }

        /// <summary>
        /// Fire on <see cref="DeviceWidget.ActionPlate"/> click.
        /// </summary>
        protected override void OnActionClick()
        {
            // Both plates open the same detail screen.
            this.ShowThermostatActivity();
        }

        /// <summary>
        /// Fire on <see cref="DeviceWidget.DetailsPlate"/> click.
        /// </summary>
        protected override void OnDetailClick()
        {
            this.ShowThermostatActivity();
        }

        private void ShowThermostatActivity()
        {
            DetailsActivity.ShowDetailsFragment(this.Context, this.Device, typeof(ThermostatFragment));
        }
    }
}
