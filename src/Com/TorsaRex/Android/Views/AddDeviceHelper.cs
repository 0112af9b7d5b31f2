using System;
using Android.App;
using Android.Views;
using Android.Widget;
using TorsaRex.Commons;
using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.Model;
using Newtonsoft.Json;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Com.TorsaRex.Android.Views
{
    /// <summary>
    /// Adds a device of a type chosen in the device settings: asks for its name, asks the server
    /// to create it in the current installation and raises DeviceAdded with the new device.
    /// </summary>
    public class AddDeviceHelper
    {
        public event EventHandler<Device> DeviceAdded;

        private readonly Activity activity;
        private readonly Toast toast;

        public AddDeviceHelper(Activity activity, Toast toast)
        {
            this.activity = activity;
            this.toast = toast;
        }

        /// <summary>
        /// deviceTypeKey is the preference key of the device type; the server is sent it as the type.
        /// </summary>
        public void OnDeviceClicked(string deviceTypeKey)
        {
            var dialogView = LayoutInflater.From(activity).Inflate(Resource.Layout.add_device_dialog, null);
            var edit = dialogView.FindViewById<EditText>(global::Android.Resource.Id.Text1);
            new AlertDialog.Builder(activity)
                .SetTitle(Resource.String.adddevice_devicedialog_title)
                .SetView(dialogView)
                .SetPositiveButton(global::Android.Resource.String.Ok, (s, e) => AddDevice(deviceTypeKey, edit.Text))
                .SetNegativeButton(global::Android.Resource.String.Cancel, (s, e) => { })
                .Show();
        }

        private void AddDevice(string type, string name)
        {
            new Api(Api.Command.Devices).PostAsync(Storage.InstallationID.ToInvariantString(), r =>
            {
                if (r.Code == 201)
                {
                    if (DeviceAdded != null)
                        DeviceAdded(this, JsonConvert.DeserializeObject<Device>(r.Content));
                    return;
                }
                toast.SetText(r.Code == 409 ? activity.Resources.GetText(Resource.String.installMode_blocked) : r.Content);
                toast.Show();
            }, "type", type, "name", name);
        }
    }
}
