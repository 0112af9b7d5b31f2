using Android.App;
using Android.OS;
using Android.Views;

namespace Com.TorsaRex.Android.Views
{
    /// <summary>
    /// Spinner shown on the dashboard after a device was added, until that device first reports
    /// (DashboardActivity.OnDeviceValueChanged closes it).
    /// </summary>
    public class AddDeviceWaitingDialog : ThemedDialog
    {
        public long DeviceID { get; set; }

        protected override Dialog OnCreateThemedDialog(ContextThemeWrapper c, Bundle savedInstanceState)
        {
            var dialog = new ProgressDialog(c);
            dialog.SetTitle(Resource.String.adddevice_devicedialog_title);
            dialog.Indeterminate = true;
            return dialog;
        }
    }
}
